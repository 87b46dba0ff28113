/*
 * Drives a SAP Business One form that shows a statement opened from a parent CALLAZA_FDPVZS form,
 * fills its items from the parent's first result row and keeps calculated rows up to date. On
 * load, the parent supplies the template name, the rounding and currency flags and the row values.
 * Template rows fetched by a stored procedure describe which items add up into which. Editing a
 * value item starts a recalculation that walks those rows outward from the changed item until no
 * further sum depends on it. Buttons hand the whole form to CALLAZA_Vykazy to print it as FDF,
 * save it or its VV part to XML, or load either back from an XML file.
 */
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FDVZS : CALLAZA_Form
    {
        /// <summary>
        /// Stores the add-on and clears the message and directory fields, then links the parent
        /// form; the two directories stay empty until the form loads.
        /// </summary>
        public CALLAZA_FDVZS(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject) : base((CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sErrMsg = string.Empty;
            callaza_i_TemplateDir = String.Empty;
            callaza_i_OutputDir = String.Empty;
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // CALLAZA_m_LoadForm and the recalculation reach the parent only through
            // CALLAZA_p_ParentFormFDPVZS, which returns the field set by this call.
            CALLAZA_m_SettingParentForms();
        }

        /// <summary>
        /// Priradenie Rodica formulara CALLAZA_FDPVZS
        /// </summary>
        void CALLAZA_m_SettingParentForms()
        {
            // The parent is recognised by its full type name. Any other parent leaves
            // callaza_i_clsFDPVZS null, and CALLAZA_m_LoadForm then fills nothing.
            if (CALLAZA_p_ParentObject?.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPVZS")
            {
                callaza_i_clsFDPVZS = (CALLAZA_FDPVZS)CALLAZA_p_ParentObject;
            }
        }
        /// <summary>
        /// Property na CALLAZA_AddOn triedu.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }
        /// <summary>
        /// Property na CALLAZA_Bussiness triedu
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Read through the add-on on every access rather than cached in this form.
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }
        /// <summary>
        /// Property na formulár CALLAZA_FDPVZS
        /// </summary>
        public CALLAZA_FDPVZS CALLAZA_p_ParentFormFDPVZS
        {
            // Null unless the form was opened from a CALLAZA_FDPVZS parent.
            get { return callaza_i_clsFDPVZS;}
        }
        /// <summary>
        /// SAP Form_Load
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The items are filled before the base load handling runs; an error here stops the
            // base handling too.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Clicking one of the four folder tabs switches the form to that tab's pane, so only that
        /// pane's items show; any other item passes straight to the base handler.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FS1": CALLAZA_p_SboForm.PaneLevel = 1; break;
                    case "CALLAZA_FS2": CALLAZA_p_SboForm.PaneLevel = 2; break;
                    case "CALLAZA_FS3": CALLAZA_p_SboForm.PaneLevel = 3; break;
                    case "CALLAZA_FS4": CALLAZA_p_SboForm.PaneLevel = 4; break;
                }
            }
            catch (Exception ex)
            {
                // A failure while switching panes is shown to the user instead of being thrown.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message);
            }
            finally
            {
                // Placed in finally so the base handler runs even after an error; BubbleEvent is
                // an out parameter and is assigned only by this call.
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        /// <summary>
        /// Each handled button runs its action after the click has been processed; all other items
        /// go to the base handler unchanged.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BPRNT":
                    int err;
                    // Without rounding the user is asked with a Yes/No box whose second button is
                    // the default; MessageBox returns 1 for the first (Yes) button, so printing
                    // runs only on Yes. With rounding, err is set to 1 and printing runs without
                    // asking.
                    if (!callaza_i_bZaokruhlovanie)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");

                        err = CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg,2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo);  
                    }
                    else
                        err = 1;

                    
                    if (err == 1)
                        CALLAZA_m_PrintVykazZSFDF();
                    break;
                // Save writes the whole form to XML with the template in CALLAZA_ESAB, load reads
                // one back, and CALLAZA_BUPO saves only the VV part.
                case "CALLAZA_BUS":
                    CALLAZA_m_SaveVykazZS();
                    break;
                case "CALLAZA_BNS":
                    CALLAZA_m_LoadVykazZS();
                    break;
                case "CALLAZA_BUPO":
                    CALLAZA_m_SaveVykazZSVV();
                    break;
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out Boolean BubbleEvent)
        {
            // Only items whose ID contains "CALLAZA_E0" and whose value really changed start a
            // recalculation.
            if(pVal.ItemUID.IndexOf("CALLAZA_E0", 0) > -1 && pVal.ItemChanged)
            {
                // The full item ID is passed; its last character chooses the currency column used
                // for the whole recalculation.
                CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Načítanie formuláru
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar switches are turned off for this form.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // The directories are read once here and later used by print, save and VV save.
                callaza_i_TemplateDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                // Everything else in this method needs the parent; without it the items keep their
                // designed values.
                if (CALLAZA_p_ParentFormFDPVZS != null)
                {
                    // The template name is shown and locked; print, save and load all take their
                    // template from this field.
                    CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS;
                    CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = false;
                    // The print button checks this local copy of the rounding flag.
                    callaza_i_bZaokruhlovanie = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie;
                    if (!callaza_i_bZaokruhlovanie)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_01");

                        CALLAZA_p_Items.Item("CALLAZA_EOM2").CALLAZA_p_Value = callaza_i_sErrMsg;
                        // Without rounding, the message is shown in CALLAZA_EOM2, and both
                        // CALLAZA_EOM2 and CALLAZA_EUL are locked.
                        CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2", false);
                        CALLAZA_m_SwitchItemEnable("CALLAZA_EUL", false);
                    }

                    // One prefix text serves all three period types, followed by the caption of
                    // the parent's matching option button. For type 2, it becomes the prefix plus
                    // the caption of CALLAZA_ODOK. A type other than 1, 2 or 3 leaves CALLAZA_EODD
                    // untouched.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_02");
                    switch (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_iTypOdDo)
                    {
                        case 1: CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_OUCT").CALLAZA_p_SboOptionButton.Caption; break;
                        case 2: CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_ODOK").CALLAZA_p_SboOptionButton.Caption; break;
                        case 3: CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_ODPH").CALLAZA_p_SboOptionButton.Caption; break;
                    }

                    if (!CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie)
                    {
                        // Without rounding, the label CALLAZA_LZAO gets its caption from the
                        // language table instead of the designed one.
                        CALLAZA_p_Items.Item("CALLAZA_LZAO").CALLAZA_p_SboStaticText.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_05");
                    }
                    
                    // Values come only from the first row of the parent's result; a null or empty
                    // result leaves items, buttons and pane as designed.
                    if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS != null && CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS.Rows.Count > 0)
                    {
                        // Template rows are loaded here only when updates are allowed, because the
                        // distinct target list below decides which items may be edited; otherwise
                        // they load at the first recalculation.
                        if(!callaza_i_bValuesPVZS && CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena)
                        {
                            CALLAZA_m_GetValuesPVZS(CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS);
                        }
                        DataRow dataRow = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS.Rows[0];

                        foreach (DataColumn dtCol in dataRow.Table.Columns)
                        {
                            // Result columns with no matching form item are skipped.
                            if (CALLAZA_p_Items.CALLAZA_m_Contains(dtCol.ColumnName))
                            {
                                CALLAZA_p_Items.Item(dtCol.ColumnName).CALLAZA_p_ValueConverted = dataRow[dtCol.ColumnName].ToString();

                                // Only value items, whose IDs contain CALLAZA_E0, get the enabling
                                // and currency handling below.
                                if (dtCol.ColumnName.IndexOf("CALLAZA_E0", 0)> -1)
                                {
                                    if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena)
                                    {
                                        // With summary rows updatable ("Y"), every value item is
                                        // enabled. Otherwise an item is enabled only when its ID
                                        // without the last, currency character is not a target in
                                        // the distinct template rows, so calculated sums stay
                                        // read-only. If no template rows are loaded, none is
                                        // enabled on this branch.
                                        if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                        {
                                            CALLAZA_p_Items.Item(dtCol.ColumnName).CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena;
                                        }
                                        else if (callaza_i_dtDistinctPVZS != null && callaza_i_dtDistinctPVZS.Rows.Count > 0 &&
                                            callaza_i_dtDistinctPVZS.Select("ItemOUT ='" + dtCol.ColumnName.Substring(0, dtCol.ColumnName.Length - 1) + "'").Length == 0)
                                        {
                                            CALLAZA_p_Items.Item(dtCol.ColumnName).CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena;
                                        }
                                    }
                                    // Podla firemnej meny
                                    if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                                    {
                                        // The last character of the column name marks its
                                        // currency: 1 and 2 are shown for the company currency,
                                        // and 3 and 4 for the system currency.
                                        string sCurrency = dtCol.ColumnName.Substring(dtCol.ColumnName.Length - 1, 1);
                                        if(sCurrency == "1" || sCurrency == "2")
                                        {
                                            CALLAZA_p_Items.Item(dtCol.ColumnName).CALLAZA_p_SboItem.Visible = true;
                                            if (!CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                                            {
                                                // With only the company currency, the shown column
                                                // is widened to 180.
                                                CALLAZA_p_Items.Item(dtCol.ColumnName).CALLAZA_p_SboItem.Width = 180;
                                            }
                                        }
                                    }
                                    // Podla systemovej meny
                                    if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                                    {
                                        string sCurrency = dtCol.ColumnName.Substring(dtCol.ColumnName.Length - 1, 1);
                                        if (sCurrency == "3" || sCurrency == "4")
                                        {
                                            CALLAZA_p_Items.Item(dtCol.ColumnName).CALLAZA_p_SboItem.Visible = true;
                                            if (!CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                                            {
                                                // With only the system currency, the column moves 93
                                                // to the left and is widened to 180.
                                                CALLAZA_p_Items.Item(dtCol.ColumnName).CALLAZA_p_SboItem.Left = CALLAZA_p_Items.Item(dtCol.ColumnName).CALLAZA_p_SboItem.Left - 93;
                                                CALLAZA_p_Items.Item(dtCol.ColumnName).CALLAZA_p_SboItem.Width = 180;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Saving, loading and saving the VV part are locked when the statement is
                        // in the system currency or is not rounded.
                        if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena || !CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie)
                        {
                            
                            CALLAZA_p_Items.Item("CALLAZA_BUPO").CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items.Item("CALLAZA_BUS").CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items.Item("CALLAZA_BNS").CALLAZA_p_SboItem.Enabled = false;
                        }
                        // Skrytie tlače ak je výkaz v systémovej mene
                        if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                        {
                            
                            CALLAZA_p_Items.Item("CALLAZA_BPRNT").CALLAZA_p_SboItem.Enabled = false;
                            
                        }
                        // The header items follow the same currency rule: CALLAZA_EM11 and
                        // CALLAZA_EM21 belong to the company currency, and CALLAZA_EM12 and
                        // CALLAZA_EM22 to the system currency. With only the company currency, its
                        // two items are widened.
                        if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena && CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                        {
                            CALLAZA_p_Items.Item("CALLAZA_EM11").CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items.Item("CALLAZA_EM12").CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items.Item("CALLAZA_EM21").CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items.Item("CALLAZA_EM22").CALLAZA_p_SboItem.Visible = true;
                        }
                        else
                        {
                            if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                            {
                                
                                CALLAZA_p_Items.Item("CALLAZA_EM12").CALLAZA_p_SboItem.Visible = true;
                                CALLAZA_p_Items.Item("CALLAZA_EM22").CALLAZA_p_SboItem.Visible = true;

                            }
                            if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                            {
                                CALLAZA_p_Items.Item("CALLAZA_EM11").CALLAZA_p_SboItem.Visible = true;
                                CALLAZA_p_Items.Item("CALLAZA_EM21").CALLAZA_p_SboItem.Visible = true;
                                CALLAZA_p_Items.Item("CALLAZA_EM11").CALLAZA_p_SboItem.Width = 180;
                                CALLAZA_p_Items.Item("CALLAZA_EM21").CALLAZA_p_SboItem.Width = 180;
                            }
                        }

                        // When the parent's CALLAZA_p_UdajePO is "3" and it names a file, the VV
                        // part is loaded from that file straight away.
                        if(CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_UdajePO == "3" && !CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_File.Equals(string.Empty))
                        {
                            CALLAZA_m_LoadVykazZSVV();
                        }
                        // After filling, the first tab is shown.
                        CALLAZA_p_SboForm.PaneLevel = 1;
                    }
                }

            }catch(Exception ex)
            {
                // Errors are not handled here; they reach CALLAZA_m_FormLoadEvent before its base
                // call runs.
                throw ex;
            }
        }
        /// <summary>
        /// Natiahnutie hodnôt z Template VZS, potrebné pre prepočítavanie formuláru FDVZS
        /// </summary>
        /// <param name="callaza_a_sTemplateVZS"></param>
        private void CALLAZA_m_GetValuesPVZS(string callaza_a_sTemplateVZS)
        {
            try
            {
                // The stored procedure gets a parameter list holding only the template name.
                ArrayList callaza_l_TemplatePVZS = new ArrayList();
                DataRow[] drRow;
                string sCompareValue = "";
                callaza_l_TemplatePVZS.Add(callaza_a_sTemplateVZS);

                // The procedure name is built from the add-on's namespace prefix and code. The
                // result rows are read by position: column 2 holds the target item, 3 the sign and
                // 4 the input item, both IDs without their currency character.
                CALLAZA_ResultSP resultSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_vykazZiSt2003sk_1_Ptab", callaza_l_TemplatePVZS, false);

                if(!resultSP.CALLAZA_p_IsError)
                {
                    callaza_i_dtValuesPVZS = resultSP.CALLAZA_p_ResultTable;
                    // Clone copies only the columns, so the distinct table starts empty. A row is
                    // imported whenever its target differs from the previous row's, so repeats are
                    // dropped only when adjacent: targets A, A, B, A give A, B, A.
                    callaza_i_dtDistinctPVZS = callaza_i_dtValuesPVZS.Clone();
                    drRow = callaza_i_dtValuesPVZS.Select();
                    for (int i = 0; i < drRow.Length; i++)
                    {
                        if(sCompareValue != drRow[i].ItemArray[2].ToString())
                        {
                            callaza_i_dtDistinctPVZS.ImportRow(drRow[i]);
                            sCompareValue = drRow[i].ItemArray[2].ToString();
                        }
                    }
                    // Set only on success, so a failed call is tried again at the next load or
                    // recalculation.
                    callaza_i_bValuesPVZS = true;
                }
                else
                {
                    // On failure, both tables keep their earlier contents, which are null if they
                    // were never loaded.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(resultSP.CALLAZA_p_ErrorDescription);
                }


            }catch(Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Tlač Výkazu ZS vo formáte FDF (PDF)
        /// </summary>
        private void CALLAZA_m_PrintVykazZSFDF()
        {
            try
            {
                // A progress text is shown while the FDF is generated.
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                // The statement is generated from this form's items with the template in
                // CALLAZA_ESAB. The status text is cleared in finally, even if generation fails.
                CALLAZA_Vykazy clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir);
                
            }
            catch(Exception ex)
            {
                throw ex;
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }
        /// <summary>
        /// Uloženie podkladov z formulára do súboru
        /// </summary>
        private void CALLAZA_m_SaveVykazZS()
        {
            try
            {
                // The XML is generated from the form's items with the template in CALLAZA_ESAB and
                // the directories read at load, while the status bar shows a progress text that
                // finally clears.
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_SaveVykazZS_01"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                // Zapisuej vykaz
                CALLAZA_Vykazy clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }
        /// <summary>
        /// Uloženie výkazu podkladov k VV 
        /// </summary>
        private void CALLAZA_m_SaveVykazZSVV()
        {
            // The VV part uses the template name with "_VV" appended; for example, template "T"
            // becomes "T_VV". Unlike the full save, no status text is shown.
            string sSablona = CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_VV";
            try
            {
                CALLAZA_Vykazy clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, sSablona, callaza_i_TemplateDir, callaza_i_OutputDir);
            }catch(Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Načítanie výkazu z *.XML súboru
        /// </summary>
        private void CALLAZA_m_LoadVykazZS()
        {
            string callaza_l_OutDir = string.Empty;
            string callaza_l_FilePath = string.Empty;
            try
            {
                // The business output directory comes first. If it is empty, the dialog starts in
                // the add-on's report directory. If it names a folder that does not exist, the
                // user is told and no file is loaded.
                callaza_l_OutDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                if (callaza_l_OutDir.Equals(string.Empty))
                {
                    // The dialog filter text is taken from the language table with ".xml"
                    // appended.
                    callaza_l_FilePath = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml", null);
                }
                else if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_OutDir))
                {
                    callaza_l_FilePath = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_l_OutDir + "\\", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml", null);           
                }
                else
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                    // The %par1% placeholder in the message is replaced with the missing
                    // directory.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_l_OutDir));
                }

                if (!callaza_l_FilePath.Equals(string.Empty))
                {
                    // Pane 1 is selected and the template field is enabled and focused before
                    // loading, so the items can take values. The finally block moves focus to
                    // CALLAZA_EICO and disables the template field again, even when no file was
                    // chosen.
                    CALLAZA_p_Items.Item("CALLAZA_FS1").CALLAZA_m_Click();
                    CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_m_Click();
                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadVykazZS_01"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                    // The form stays frozen while CALLAZA_Vykazy writes the file's values into the
                    // items.
                    CALLAZA_p_SboForm.Freeze(true);
                    CALLAZA_Vykazy clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                    clsVykazy.CALLAZA_m_LoadVykaz(this, CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_l_FilePath);
                }
                
                // The finally block still runs after this return.
                return;

            }catch(Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Unfreezing runs even when the form was never frozen, for example when no file
                // was chosen.
                CALLAZA_p_SboForm.Freeze(false);
                CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_m_Click();
                CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = false;
                CALLAZA_p_SboForm.Update();
                CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }
        /// <summary>
        /// Výber súboru z adresára CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath
        /// </summary>
        /// <param name="callaza_a_sDirectoryPath"></param>
        /// <returns></returns>
        private string CALLAZA_m_GetFile(string callaza_a_sDirectoryPath)
        {
            string callaza_l_sFilePath = "";
            string filePath;
            try
            {
   
                // The filter text is fixed here instead of coming from the language table; the
                // dialog's result is returned as given, and errors pass to the caller.
                filePath = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_a_sDirectoryPath, "Súbory typu .XML", "xml", null);

                callaza_l_sFilePath = filePath;

            }catch(Exception ex)
            {
                throw ex;
            }

            return callaza_l_sFilePath;
        }
        /// <summary>
        /// Načítanie výkazu k VV z *.XML súboru
        /// </summary>
        private void CALLAZA_m_LoadVykazZSVV()
        {
            // This is the same "_VV" template name used by CALLAZA_m_SaveVykazZSVV, so a saved
            // file loads into the same fields.
            string sSablona = CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_VV";
            try
            {
                // The file comes from the parent form instead of a dialog; CALLAZA_m_LoadForm
                // calls this only when that path is not empty.
                string sFilePath = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_File;
                CALLAZA_p_Items.Item("CALLAZA_FS1").CALLAZA_m_Click();
                CALLAZA_p_SboForm.Freeze(true);
                CALLAZA_Vykazy clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // Unlike CALLAZA_m_LoadVykazZS, the template field is not enabled or clicked
                // first, and the finally block leaves its enabled state alone.
                clsVykazy.CALLAZA_m_LoadVykaz(this, sSablona, sFilePath);
            }catch(Exception ex)
            {
                throw ex;
            }
            finally
            {
                CALLAZA_p_SboForm.Freeze(false);
                CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_m_Click();
                CALLAZA_p_SboForm.Update();
            }
        }
        /// <summary>
        /// Prepočítanie hodnôt
        /// </summary>
        /// <param name="callaza_a_sItemUID"></param>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            ArrayList alItemIN = new ArrayList();
            ArrayList alResult = new ArrayList();

            // The whole chain is recalculated in the currency of the edited item. For an edited ID
            // ending in "3", each target found gets "3" appended to form the item to set.
            string sCurrency = callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);
            string sValueToSet = "";
            string sValueToAdd = "";
            double callaza_l_dValue = 0;
            string sValueInCompare = "";
            bool bFreeze = false;
            try
            {
                // The template rows may not be loaded yet, for example when the form opened
                // without the update step in CALLAZA_m_LoadForm. If loading fails or returns no
                // rows, the check below skips the recalculation and the form stays as it is.
                if(!callaza_i_bValuesPVZS)
                {
                    CALLAZA_m_GetValuesPVZS(CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS);
                }
                if(callaza_i_dtValuesPVZS != null && callaza_i_dtValuesPVZS.Rows.Count > 0)
                {
                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                    // The form is frozen so the many value writes repaint only once. An error
                    // while recalculating is unfrozen by the finally block.
                    CALLAZA_p_SboForm.Freeze(true);
                    bFreeze = true;
                    alItemIN.Add(callaza_a_sItemUID);
                    // This is a breadth-first walk: alItemIN holds the items changed in the last
                    // round, and alResult collects the targets recalculated from them, which
                    // become the next round's inputs. The loop stops when a round finds no row
                    // whose input occurs in any of them.
                    while (alItemIN.Count > 0)
                    {
                        alResult.Clear();
                        foreach (object IN in alItemIN)
                        {
                            sValueInCompare = "";
                            foreach(DataRow oItemOUT in callaza_i_dtValuesPVZS.Rows)
                            {
                                // A row matches when its input ID occurs within the current item
                                // ID; the edited ID still carries its currency character, while
                                // later IDs do not. sValueInCompare skips a target just handled
                                // when the next matching row has the same target.
                                if (IN.ToString().IndexOf(oItemOUT.ItemArray[4].ToString()) > -1 && oItemOUT.ItemArray[2].ToString() != sValueInCompare)
                                {
                                    sValueInCompare = oItemOUT.ItemArray[2].ToString();
                                    sValueToSet = oItemOUT.ItemArray[2].ToString() + sCurrency;
                                    alResult.Add(oItemOUT.ItemArray[2].ToString());
                                    callaza_l_dValue = 0;

                                    // The target is rebuilt from all of its template rows, not
                                    // adjusted by the change. For example, rows T = +A and T = -B
                                    // with A1 = 10 and B1 = 4 set T1 to 6; a sign other than + or
                                    // - adds nothing.
                                    foreach(DataRow oItem in callaza_i_dtValuesPVZS.Rows)
                                    {
                                        if (oItem.ItemArray[2].ToString() == oItemOUT.ItemArray[2].ToString())
                                        {
                                            sValueToAdd = oItem.ItemArray[4].ToString() + sCurrency;
                                            switch (oItem.ItemArray[3].ToString())
                                            {
                                                case "+":
                                                    // Only for CALLAZA_E099 are the added inputs taken
                                                    // as absolute values. For example, inputs -5 and 3
                                                    // give 8 there, but -2 for any other sum.
                                                    if(oItemOUT["ItemOUT"].ToString() == "CALLAZA_E099")
                                                    {
                                                        callaza_l_dValue = callaza_l_dValue + Math.Abs(CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(sValueToAdd).CALLAZA_p_ValueConverted));
                                                    }
                                                    else
                                                    {
                                                        callaza_l_dValue = callaza_l_dValue + CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(sValueToAdd).CALLAZA_p_ValueConverted);
                                                    }
                                                  
                                                    break;
                                                case "-":
                                                    callaza_l_dValue = callaza_l_dValue - CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(sValueToAdd).CALLAZA_p_ValueConverted);
                                                    break;
                                            }
                                        }

                                    }
                                    CALLAZA_p_Items.Item(sValueToSet).CALLAZA_p_ValueConverted = callaza_l_dValue.ToString();
                                    callaza_l_dValue = 0;
                                }
                            }
                        }
                        alItemIN.Clear();
                        alItemIN = (ArrayList)alResult.Clone();
                    }
                    // bFreeze is cleared after unfreezing, so the finally block does not unfreeze
                    // a second time.
                    CALLAZA_p_SboForm.Freeze(false);
                    bFreeze = false;
                    CALLAZA_p_SboForm.Update();
                    CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
                }
            }catch(Exception ex)
            {
                // Errors reach the validate handler; on that path the status text is not cleared.
                throw ex;
            }
            finally
            {
                if (bFreeze)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                }
            }
        }
    }
}
