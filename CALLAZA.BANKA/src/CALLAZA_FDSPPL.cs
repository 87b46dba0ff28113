/*
 * Edits the output settings stored for one payment method. The parent CALLAZA_SAPFORM passes a
 * payment method code, a bank code and a bank name, and these fill SQL templates read from the
 * form's XML source. The templates load the record, fill the CALLAZA_CFrmOu combo box and write
 * changes back. On load the stored value is preselected in the combo box. The CALLAZA_BOut button
 * opens a folder picker on a separate STA thread, and item "1" in update mode validates the fields
 * and runs the update. The shared flag callaza_i_bThread keeps the form from closing while the
 * picker thread runs, and the resize handler keeps the output row anchored to the bottom edge.
 */
using System;
using System.Collections;
using System.IO;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.Form;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_FDSPPL : CALLAZA_Form
    {
        // Fields of the form (the state its constructor and event handlers keep).
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Set only when the parent object is a CALLAZA_SAPFORM; otherwise it stays null and the
        /// three parameter strings keep their empty defaults.
        /// </summary>
        private CALLAZA_SAPFORM callaza_i_clsSAPFORM;
        /// <summary>
        /// The three callaza_i_sSelect strings are SQL templates read once in the constructor; the
        /// other three hold the parameters received from the parent, which are spliced into those
        /// templates after quote escaping.
        /// </summary>
        private string callaza_i_sBankCode, callaza_i_sBankName, callaza_i_sPayMethCod, callaza_i_sSelectOPYM, callaza_i_sSelectUpdateOPYM, callaza_i_sSelectVV_FormCodeO;

        //......................................................................................
        public CALLAZA_FDSPPL(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject)
           : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sFormName  = "CALLAZA_FDSPPL";
            callaza_i_sErrMsg    = string.Empty;

            // Filled on the first resize event with the distances of the output controls from the
            // form edges, then only read on every later resize.
            callaza_i_htResize   = new Hashtable();

            callaza_i_sPayMethCod = "";
            callaza_i_sBankCode	  = "";
            callaza_i_sBankName	  = "";

            callaza_i_sSelectOPYM        = "";
            callaza_i_sSelectUpdateOPYM	 = "";
			callaza_i_sSelectVV_FormCodeO = "";

            callaza_i_clsAddOn = callaza_a_clsAddOn;

            //......................................................................................
            if (callaza_a_ParentObject != null && CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.BANKA.CALLAZA_SAPFORM")
            {
                // Parameters come only from a CALLAZA_SAPFORM parent; any other parent leaves them
                // empty, which later skips the combo box and bank name setup in
                // CALLAZA_m_LoadForm.
                callaza_i_clsSAPFORM = (CALLAZA_SAPFORM)CALLAZA_p_ParentObject;

                // Each key must be present in CALLAZA_p_FormParamsPLPR; a missing one would fail
                // on ToString and stop construction.
                callaza_i_sPayMethCod = callaza_i_clsSAPFORM.CALLAZA_p_FormParamsPLPR[ "PayMethCod" ].ToString();
                callaza_i_sBankCode	  = callaza_i_clsSAPFORM.CALLAZA_p_FormParamsPLPR[ "BankCode"  ].ToString();
                callaza_i_sBankName	  = callaza_i_clsSAPFORM.CALLAZA_p_FormParamsPLPR[ "BankName"  ].ToString();
            }

            // Templates are fetched by their number in CALLAZA_p_SqlSourceFileName: 1 loads the
            // record, 2 is the update command and 91 lists the combo box values, each holding
            // placeholder text that later calls replace.
            callaza_i_sSelectOPYM        = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName,  1);
            callaza_i_sSelectUpdateOPYM	 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName,  2);
            callaza_i_sSelectVV_FormCodeO = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 91);
        }

        //late binding AddOn
		//.....................................................................................
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get 
			{
                return callaza_i_clsAddOn;
            }
		}

        //late binding Bussiness
		//......................................................................................
		public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get 
			{
                // Reads through callaza_i_clsAddOn, which the constructor assigns before its first
                // template lookup; reading this property before that assignment would hit a null
                // field.
                return callaza_i_clsAddOn.CALLAZA_p_Bussiness;
            }
        }

        //Form Load
		//......................................................................................
		protected override void CALLAZA_m_FormLoadEvent()
		{
			// The form is filled with data before the base load step runs.
			this.CALLAZA_m_LoadForm();

			base.CALLAZA_m_FormLoadEvent();
		}

        //.....................................................................................
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // The first resize only records offsets, and every later one applies them. Tops
                // are stored as distances from the bottom edge and the button's Left as a distance
                // from the right edge. For example, with ClientHeight 400 and the label at Top
                // 370, 30 is stored, so a new height of 500 puts the label at 470.
                if (callaza_i_bResize)
                {
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LOut").Top  = base.CALLAZA_p_SboForm.ClientHeight - (int)callaza_i_htResize["CALLAZA_LOut_T"];
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LOut").Left = (int)callaza_i_htResize["CALLAZA_LOut_L"];
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LOut").Width= (int)callaza_i_htResize["CALLAZA_LOut_W"];

                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_BOut").Top  = base.CALLAZA_p_SboForm.ClientHeight - (int)callaza_i_htResize["CALLAZA_BOut_T"];
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_BOut").Left = base.CALLAZA_p_SboForm.ClientWidth  - (int)callaza_i_htResize["CALLAZA_BOut_L"];
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_BOut").Width= (int)callaza_i_htResize["CALLAZA_BOut_W"];

                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_EOut").Top  = base.CALLAZA_p_SboForm.ClientHeight - (int)callaza_i_htResize["CALLAZA_EOut_T"];
                    // The edit box fills the gap between the label's right edge and the button's
                    // left edge: a label at Left 10 with Width 90 and a button at Left 720 give
                    // the box Left 100 and Width 620.
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_EOut").Left = base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LOut").Left + base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LOut").Width;
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_EOut").Width= base.CALLAZA_p_SboForm.Items.Item("CALLAZA_BOut").Left - base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LOut").Left - base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LOut").Width;
                }
                else
                {
                    // Keys are added only on this branch, which callaza_i_bResize guards, because
                    // Hashtable.Add throws on a duplicate key.
                    callaza_i_htResize.Add("CALLAZA_LOut_T", base.CALLAZA_p_SboForm.ClientHeight - base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LOut").Top );
                    callaza_i_htResize.Add("CALLAZA_LOut_L", base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LOut").Left );
                    callaza_i_htResize.Add("CALLAZA_LOut_W", base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LOut").Width );

                    callaza_i_htResize.Add("CALLAZA_EOut_T", base.CALLAZA_p_SboForm.ClientHeight - base.CALLAZA_p_SboForm.Items.Item("CALLAZA_EOut").Top  );

                    callaza_i_htResize.Add("CALLAZA_BOut_T", base.CALLAZA_p_SboForm.ClientHeight - base.CALLAZA_p_SboForm.Items.Item("CALLAZA_BOut").Top  );
                    callaza_i_htResize.Add("CALLAZA_BOut_L", base.CALLAZA_p_SboForm.ClientWidth  - base.CALLAZA_p_SboForm.Items.Item("CALLAZA_BOut").Left );
                    callaza_i_htResize.Add("CALLAZA_BOut_W", base.CALLAZA_p_SboForm.Items.Item("CALLAZA_BOut").Width );

                    callaza_i_bResize = true;
                }
            }
            catch {}

            // Any layout error is swallowed by the empty catch, so the base handler still runs and
            // sets BubbleEvent.
            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        //Item Click - Item Clicking 
        //......................................................................................
        protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Item "1" and item "2" act only in update mode; in any other mode the click
                // passes straight to the base handler.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_BOut":
                        this.CALLAZA_m_GetFolder();
                        break;

                    case "1":
                        if (pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE)
                        {
                            // When CALLAZA_m_UpdateOPYM fails on an exception it has already shown
                            // that exception, so the user then sees two message boxes in a row.
                            if (this.CALLAZA_m_UpdateOPYM() == false)
                            {
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                                base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }                 
                        }
                        break;

                    case "2":
                        if (pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE)
                        {
                            // MessageBox returns the 1-based number of the pressed button, so the
                            // form closes only when the first button, labelled with
                            // CALLAZA_p_MessageOK, is chosen.
                            if (this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "") == 1)
                            {
                                base.CALLAZA_p_SboForm.Close();
                            }                 
                        }
                        break;
                }
            }
            catch {}

            base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        //......................................................................................
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            try
            {
                // While the picker thread runs, clearing BubbleEvent cancels the close and the
                // base handler is skipped, so the form stays open under the thread that still
                // writes into it.
                if (callaza_i_bThread)
                {
                    BubbleEvent = false;
                }
            }
            catch {}

            if (BubbleEvent)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        //......................................................................................
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // Only the placeholder text callaza_parameter is replaced, with the payment method
                // code after its single quotes are doubled; an empty code still runs the query,
                // with an empty value.
                String sSelect = callaza_i_sSelectOPYM.Replace("callaza_parameter", CALLAZA_m_SqlEscape(callaza_i_sPayMethCod));
                base.CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(sSelect);

                base.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();
                // When the query returns a row, the value read into CALLAZA_EStr is copied into
                // the combo box unless it is empty, so an existing setting is preselected.
                if (base.CALLAZA_p_FormDataSupply.CALLAZA_p_RecordCount > 0)
                {
                    String sFrmData = base.CALLAZA_p_Items.Item("CALLAZA_EStr").CALLAZA_p_ValueConverted;
                    if (sFrmData != "")
                    {
                        base.CALLAZA_p_Items.Item("CALLAZA_CFrmOu").CALLAZA_p_ValueConverted = sFrmData;
                    }
                }

                // An empty bank code, as when the parent is not a CALLAZA_SAPFORM, leaves the
                // combo box without database values and the bank name field blank.
                if (callaza_i_sBankCode != "")
                {
                    sSelect = callaza_i_sSelectVV_FormCodeO.Replace("callaza_parameter", CALLAZA_m_SqlEscape(callaza_i_sBankCode));
                    base.CALLAZA_m_SetItemValidValuesDB((ComboBox)base.CALLAZA_p_SboForm.Items.Item("CALLAZA_CFrmOu").Specific, sSelect, false);
                    base.CALLAZA_p_Items.Item("CALLAZA_EBank").CALLAZA_p_ValueConverted = callaza_i_sBankName;
                }

                if (!base.CALLAZA_p_SboForm.Selected)
                {
                    base.CALLAZA_p_SboForm.Select();
                }

                this.CALLAZA_m_ModeOk();
            }
            catch (Exception ex)
            {
                // A failure during loading is only reported in a message box; the form stays open
                // with whatever was filled before the error.
                base.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
        }

        //..... 
        private void CALLAZA_m_GetFolder()
        {
            try
            {                
                // The picker runs on its own thread in an STA apartment, which Windows Forms
                // dialogs require. The flag is raised before Start, so the close handler already
                // blocks closing when the thread begins.
                System.Threading.Thread tsThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.CALLAZA_m_ThreadGetFolder));
                tsThread.SetApartmentState(System.Threading.ApartmentState.STA);
                callaza_i_bThread = true;
                tsThread.Start();
            }
            catch (Exception ex)
            {
                // If creating or starting the thread fails, the flag is cleared again so the form
                // can still close, and the exception goes on to the caller.
                callaza_i_bThread = false;
                throw ex;
            }
        }

        //.....
        private void CALLAZA_m_ThreadGetFolder()
        {
            try
            {
                // The dialog text is localized through CALLAZA_Lang, and the dialog starts at the
                // Desktop folder.
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ThreadGetFolder_01");
                String FolderSelected = CALLAZA_p_AddOn.CALLAZA_m_FolderBrowserDialog(Environment.SpecialFolder.Desktop, callaza_i_sErrMsg, base.CALLAZA_p_SboForm);
                // Any result that is not an existing directory, an empty string included, shows
                // the second localized message and leaves CALLAZA_EOut unchanged.
                if (!Directory.Exists(FolderSelected))
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ThreadGetFolder_02");
                    base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
                else
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EOut", FolderSelected);
                }

                return;
            }
            catch (Exception ex)
            {
                base.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadGetFolder :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                return;
            }
            finally
            {
                // Runs on every path out of the thread method, so closing is allowed again after
                // the picker ends or fails.
                callaza_i_bThread = false;              
            }
        }
        
        //..... 
        private bool CALLAZA_m_UpdateOPYM()
        {
            // Each block below runs only while isOk is still true, so the first failing check
            // stops the chain and no SQL is executed.
            bool isOk = true;

            try
            {
                String sStr		= "";
                String sRestart	= "";
                String sValue   = "";

                // callaza_parameter1 takes the payment method code; the remaining placeholders
                // carry a field name in parentheses and are replaced one at a time below.
                String sSQLCommand = callaza_i_sSelectUpdateOPYM.Replace("callaza_parameter1", CALLAZA_m_SqlEscape(callaza_i_sPayMethCod));

                //.................................................................
                if (isOk)
                {
                    sRestart = base.CALLAZA_p_Items.Item("CALLAZA_CFrmOu").CALLAZA_p_ValueConverted;
                    // An empty combo box selection makes the update fail without touching the
                    // database.
                    if (sRestart == "")                
                    {
                        isOk = false;
                    }
                }

                //.................................................................
                if (isOk)
                {
                    sValue = base.CALLAZA_p_Items.Item("CALLAZA_EOut").CALLAZA_p_ValueConverted;
                    // The folder and the extension are both required; an empty value in either
                    // sets isOk to false.
                    if (sValue != "")
                    {
                        sSQLCommand = sSQLCommand.Replace("callaza_parameter(U_WELRILIO_BOut)", CALLAZA_m_SqlEscape(sValue));
                    }
                    else
                    {
                        isOk = false;
                    }
                }

                //.................................................................
                if (isOk)
                {
                    sValue = base.CALLAZA_p_Items.Item("CALLAZA_EExt").CALLAZA_p_ValueConverted;
                    if (sValue != "")
                    {
                        sSQLCommand = sSQLCommand.Replace("callaza_parameter(U_WELRILIO_BExt)", CALLAZA_m_SqlEscape(sValue));
                    }
                    else
                    {
                        isOk = false;
                    }
                }

                //.................................................................
                if (isOk)
                {
                    // The prefix may be empty, but it must not contain any of the nine characters
                    // Windows forbids in file names (< > : " / \ | ? *). For example, PAY_01
                    // passes and A/B fails.
                    sValue = base.CALLAZA_p_Items.Item("CALLAZA_EPref").CALLAZA_p_ValueConverted;

                    bool isSignOk = true; 
                    if (sValue != "")
                    {
                        // Splitting on ';' yields one single-character string per forbidden
                        // character.
                        String[] arrSign = "<;>;:;\";/;\\;|;?;*".Split(';');
                        for (int i = 0; i < arrSign.Length; i++)
                        {
                            if (sValue.Contains(arrSign[i]))
                            {
                                isSignOk = false;
                                break;
                            }
                        }
                    }

                    if (isSignOk)
                    {
                        sSQLCommand = sSQLCommand.Replace("callaza_parameter(U_WELRILIO_BPref)", CALLAZA_m_SqlEscape(sValue));
                    }
                    else
                    {
                        isOk = false;
                    }
                }

                //..................................................................
                if (isOk)
                {
                    // The combo box value read at the start of the method fills the
                    // callaza_parameter(U_WELRILIO_BStr) placeholder.
                    sStr   = sRestart;
                    sSQLCommand = sSQLCommand.Replace("callaza_parameter(U_WELRILIO_BStr)", CALLAZA_m_SqlEscape(sStr) );

                    // On failure callaza_i_sErrMsg holds the database message, but the caller
                    // shows its own text.
                    isOk = CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sSQLCommand, ref callaza_i_sErrMsg);
                }
            }
            catch (Exception ex)
            {
                // The exception text is shown directly, because the false result alone carries no
                // detail.
                isOk = false;
                base.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }

            return isOk;
        }

        //..... 
        private static string CALLAZA_m_SqlEscape(string callaza_a_sValue)
        {
            // Doubles every single quote so the value can sit inside a single-quoted SQL string
            // literal; for example, O'Brien becomes O''Brien. A null value passes through
            // unchanged.
            return callaza_a_sValue == null ? null : callaza_a_sValue.Replace("'", "''");
        }
    }
}
