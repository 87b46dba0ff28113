using System;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.Record;

namespace CALLAZA.BANKA
{
    ///<summary>
    ///Formulář pro obsluhu číselníku.
    ///</summary> 
    public partial class CALLAZA_FZCIS : CALLAZA_Form
    {
        // Fields of the form (the state its constructor and event handlers keep).
        private CALLAZA_AddOn callaza_i_clsAddOn;
        private CALLAZA_SAPMENU callaza_i_clsSAPMENU;
        private bool callaza_i_bPressed_ADD, callaza_i_bPressed_MODIFY;
        private string callaza_i_sIDCiselnik, callaza_i_sKODCiselnik, callaza_i_sKODCiselnik2, callaza_i_sKODCiselnik3, callaza_i_sKODCiselnik4, callaza_i_sKodCiselnika,
           callaza_i_sMtxUID, callaza_i_sNameSpace, callaza_i_sPriznakCALLAZA, callaza_i_sSelectExistUdaje, callaza_i_sSelectMatrix, callaza_i_sSelectUpdateOther;

        #region Constructors
        ///CALLAZA_FZCIS
        public CALLAZA_FZCIS(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base((CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sFormName = "CALLAZA_FZCIS";
            callaza_i_sErrMsg = string.Empty;

            callaza_i_sUserTableName = "";
            callaza_i_sNameSpace = "WELRILIO_";
            callaza_i_sKodCiselnika = "";
            callaza_i_sMtxUID = "";
            callaza_i_sIDCiselnik = "";
            callaza_i_sKODCiselnik = "";
            callaza_i_sKODCiselnik2 = "";
            callaza_i_sKODCiselnik3 = "";
            callaza_i_sKODCiselnik4 = "";
            callaza_i_sSelectMatrix = "";
            callaza_i_sSelectExistUdaje = "";
            callaza_i_sSelectUpdateOther = "";
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            this.CALLAZA_m_SettingParentObjects();
            this.CALLAZA_m_SettingFormSelects();
        }
        #endregion Constructors
        #region MembersFunction
        /// <summary>
        ///Nastavuje proměnné v závislosti na parent objektu, který jej vyvolá.
        ///</summary>   
        private void CALLAZA_m_SettingParentObjects()
        {
            if (base.CALLAZA_p_ParentObject != null)
            {
                // The parent is matched by its full type name. Any other caller leaves the SAPMENU
                // reference null, and the form then loads no queries and no data.
                if (base.CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.BANKA.CALLAZA_SAPMENU")
                {
                    callaza_i_clsSAPMENU = (CALLAZA_SAPMENU)base.CALLAZA_p_ParentObject;
                }
            }
        }

        /// <summary>
        ///Nastavuje SELECT dotazy, atp. v závislosti na parent objektu volajícím formulář.
        ///</summary>   
        private void CALLAZA_m_SettingFormSelects()
        {
            if (callaza_i_clsSAPMENU != null)
            {
                callaza_i_sKodCiselnika = CALLAZA_p_ParentObjectSAPMENU.CALLAZA_p_KodCiselnika;
                // The queries are read from the SQL source by index only for the PYM code list.
                // For any other code they stay empty strings.
                if (callaza_i_sKodCiselnika == "PYM")
                {
                    callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
                    callaza_i_sSelectExistUdaje = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
                    callaza_i_sSelectUpdateOther = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
                }
            }
        }
        #endregion MembersFunction
        #region Properties
        /// <summary>
        ///Vrací (readOnly) třídu, kde jsou funkce vyvolávající obsluhu událostî.
        ///</summary>  
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        ///Vrací (readOnly) třídu, kde jsou business funkce.
        ///</summary>  
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }
        ///<summary>
        ///Vrací objekt SAPMENU v závislostin a zavolání formuláře.
        ///</summary>   
        public CALLAZA_SAPMENU CALLAZA_p_ParentObjectSAPMENU
        {
            get { return callaza_i_clsSAPMENU; }
        }

        /// <summary>
        ///Vrací kód číselníku v závislostin a zavolání formuláře.
        ///</summary>   
        public string CALLAZA_p_KodCiselnika
        {
            get { return callaza_i_sKodCiselnika; }
        }

        /// <summary>
        ///Nastavuje / vrací id vybraného číselníku.
        ///</summary>   
        public string CALLAZA_p_IDCiselnik
        {
            set { callaza_i_sIDCiselnik = value; }
            get { return callaza_i_sIDCiselnik; }
        }

        /// <summary>
        ///Nastavuje / vrací callaza_i_bPressed_ADD.
        ///</summary>   
        public bool CALLAZA_p_PressedADD
        {
            set { callaza_i_bPressed_ADD = value; }
            get { return callaza_i_bPressed_ADD; }
        }

        /// <summary>
        ///Nastavuje / vrací callaza_i_bPressed_MODIFY.
        ///</summary>   
        public bool CALLAZA_p_PressedMODIFY
        {
            set { callaza_i_bPressed_MODIFY = value; }
            get { return callaza_i_bPressed_MODIFY; }
        }
        #endregion Properties

        #region Events
        /// <summary>
        ///Funkce se provede při načtení formuláře.
        ///</summary> 
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // Components are set up before the base load event runs.
            this.CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        ///Funkce se provede před akcí CLICK pokud není výchozí akce nastavena na false. Vždy po provedení funkce se provede 
        ///funkce CALLAZA_m_CLICK_BeforeActionTRUE.
        ///</summary>  
        ///<param name="pVal">ItemEvent parametr.</param>  	
        ///<param name="BubbleEvent">Jestli se BubbleEvent má provést, pokud je nastaveno na false.<para>Default: true</para></param>  
        protected override void CALLAZA_m_CLICK_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Row 0 is the header, so only data rows are read. Errors here are ignored so the
                // base handler still runs.
                if ((pVal.ItemUID == "CALLAZA_MPYM") && (pVal.Row > 0))
                {
                    if (pVal.ColUID == "Col0")
                    {
                        callaza_i_sIDCiselnik = CALLAZA_p_Matrixes.Item(pVal.ItemUID).CALLAZA_m_GetCellValue("Col1", pVal.Row);
                        callaza_i_sKODCiselnik = CALLAZA_p_Matrixes.Item(pVal.ItemUID).CALLAZA_m_GetCellValue("Col2", pVal.Row);
                        callaza_i_sKODCiselnik2 = CALLAZA_p_Matrixes.Item(pVal.ItemUID).CALLAZA_m_GetCellValue("Col3", pVal.Row);
                        callaza_i_sKODCiselnik3 = CALLAZA_p_Matrixes.Item(pVal.ItemUID).CALLAZA_m_GetCellValue("Col5", pVal.Row);
                        // The fourth code is always empty, so placeholder 4 is always replaced by
                        // an empty string.
                        callaza_i_sKODCiselnik4 = "";
                        // The flag is read with the ID and the codes, so all of them come from
                        // the same row.
                        callaza_i_sPriznakCALLAZA = CALLAZA_p_Matrixes.Item(pVal.ItemUID).CALLAZA_m_GetCellValue("Col8", pVal.Row);
                    }
                }
            }
            catch
            {
            }
            // The base handler is always called, also after an ignored exception, so BubbleEvent
            // is always assigned.
            base.CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        ///Funkce se provede před akcí DOUBLE_CLICK pokud je výchozí akce nastavena na false. Vždy po provedení funkce se provede 
        ///funkce CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE.
        ///</summary>  
        ///<param name="pVal">ItemEvent parametr.</param>  	
        ///<param name="BubbleEvent">Jestli se BubbleEvent má provést, pokud je nastaveno na false.<para>Default: true</para></param>  
        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if ((pVal.ItemUID == "CALLAZA_MPYM") && (pVal.Row > 0) && (pVal.ColUID == "Col0"))
                {
                    CALLAZA_Matrix callaza_l_Matrix = CALLAZA_p_Matrixes.Item(pVal.ItemUID);
                    // The selection is cleared so that the row double-clicked is the one edited.
                    callaza_l_Matrix.CALLAZA_p_SboMatrix.ClearSelections();

                    callaza_i_sIDCiselnik = callaza_l_Matrix.CALLAZA_m_GetCellValue("Col1", pVal.Row);

                    CALLAZA_m_MODIFYCiselnik();
                }
            }
            catch
            {
            }
            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        ///Funkce se provede před akcí ITEM_PRESSED pokud není výchozí akce nastavena na false. Vždy po provedení funkce se provede 
        ///funkce CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE.
        ///</summary>  
        ///<param name="pVal">ItemEvent parametr.</param>  	
        ///<param name="BubbleEvent">Jestli se BubbleEvent má provést, pokud je nastaveno na false.<para>Default: true</para></param>  
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    // Tlačítko Nový
                    case "6":
                        {
                            // The flags tell the detail form to open in add mode. They are the
                            // reverse of the ones set in CALLAZA_m_MODIFYCiselnik.
                            callaza_i_bPressed_ADD = true;
                            callaza_i_bPressed_MODIFY = false;
                            // Passing this form as parent lets the detail form read its
                            // properties.
                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDCIS", this);
                            break;
                        }
                    // Tlačítko Smazat
                    case "5":
                        {
                            CALLAZA_m_DELETECiselnik();
                            break;
                        }
                }
            }
            catch
            {
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
        #endregion Events
        #region MembersFunction
        /// <summary>
        ///Nastaví komponenty a proměnné formuláře.
        ///</summary>  
        private void CALLAZA_m_LoadForm()
        {
            //----------  nastavení stavu dlaždic
            this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
            if (CALLAZA_p_ParentObjectSAPMENU != null)
            {
                if (callaza_i_sKodCiselnika == "PYM")
                {
                    CALLAZA_p_Items.Item("CALLAZA_ECIS").CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_01");
                    // Pane level 1 shows the matrix pane.
                    CALLAZA_p_SboForm.PaneLevel = 1;
                    // Col2 and Col7 get their valid values from the database for this form and
                    // matrix.
                    this.CALLAZA_m_SetColumnValidValuesDB(CALLAZA_p_Matrixes.Item("CALLAZA_MPYM").CALLAZA_p_SboMatrix, "Col2", callaza_i_sFormName, "CALLAZA_MPYM", false);
                    this.CALLAZA_m_SetColumnValidValuesDB(CALLAZA_p_Matrixes.Item("CALLAZA_MPYM").CALLAZA_p_SboMatrix, "Col7", callaza_i_sFormName, "CALLAZA_MPYM", false);
                }
                // The user table name is the namespace, the add-on prefix and the code list code,
                // e.g. "WELRILIO_" + prefix + "PYM". The matrix UID "CALLAZA_M" + "PYM" gives
                // "CALLAZA_MPYM", the UID the event handlers check.
                callaza_i_sUserTableName = callaza_i_sNameSpace + CALLAZA_p_AddOn.CALLAZA_p_AddOnPrefix + callaza_i_sKodCiselnika;
                callaza_i_sMtxUID = "CALLAZA_M" + callaza_i_sKodCiselnika;
                // The form settings matrix can be set only when form settings are enabled.
                if (CALLAZA_p_SboForm.Settings.Enabled)
                {
                    CALLAZA_p_SboForm.Settings.MatrixUID = callaza_i_sMtxUID;
                }
                CALLAZA_Matrix callaza_l_Matrix1 = CALLAZA_p_Matrixes.Item(callaza_i_sMtxUID);
                CALLAZA_m_Refresh();
            }
        }

        /// <summary>
        ///Provede úpravu číselníku
        ///</summary>  
        private void CALLAZA_m_MODIFYCiselnik()
        {
            callaza_i_bPressed_MODIFY = true;
            callaza_i_bPressed_ADD = false;
            // The primary key is cleared first, so an empty ID leaves no stale key for the detail
            // form.
            CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = "";
            if (callaza_i_sIDCiselnik != "")
            {

                CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = callaza_i_sIDCiselnik;

                // The detail form reads the MODIFY flag and the primary key set above from this
                // form.
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDCIS", this);
            }
            else
            {
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MODIFYCiselnik_01");
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            }
        }

        /// <summary>
        ///Zdvojí apostrofy v hodnotě vkládané do SQL dotazu.
        ///</summary> 
        private static string CALLAZA_m_EscapeSql(string callaza_a_sValue)
        {
            // Null passes through unchanged. Only apostrophes are doubled, e.g. O'Neil becomes
            // O''Neil.
            return callaza_a_sValue == null ? null : callaza_a_sValue.Replace("'", "''");
        }

        /// <summary>
        ///Provede smazání číselníku
        ///</summary> 
        private void CALLAZA_m_DELETECiselnik()
        {
            CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = "";
            // All three must come from a click on a Col0 cell of the matrix. The flag is null
            // until such a click, because it is set with the ID and cleared after each delete
            // attempt.
            if ((callaza_i_sIDCiselnik != "") && (callaza_i_sKODCiselnik != "") && (callaza_i_sPriznakCALLAZA != null))
            {
                try
                {
                    CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = callaza_i_sIDCiselnik;

                    bool callaza_l_IsDelete = false;
                    // Each code is escaped before it is put into the SQL text, so an apostrophe in
                    // a code cannot end the string literal. Placeholders 1 to 4 map to Col2, Col3,
                    // Col5 and an always empty fourth code.
                    string callaza_l_FindSql = callaza_i_sSelectExistUdaje.Replace("callaza_parameter1", CALLAZA_m_EscapeSql(callaza_i_sKODCiselnik));
                    callaza_l_FindSql = callaza_l_FindSql.Replace("callaza_parameter2", CALLAZA_m_EscapeSql(callaza_i_sKODCiselnik2));
                    callaza_l_FindSql = callaza_l_FindSql.Replace("callaza_parameter3", CALLAZA_m_EscapeSql(callaza_i_sKODCiselnik3));
                    callaza_l_FindSql = callaza_l_FindSql.Replace("callaza_parameter4", CALLAZA_m_EscapeSql(callaza_i_sKODCiselnik4));
                    CALLAZA_DataSupply callaza_l_DataSupply = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_l_FindSql);
                    // The first column of the first row is read as a usage count. A result with no
                    // rows, or the text "0", counts as unused. Either way the user is asked to
                    // confirm, and only the first button (Yes, return value 1) continues.
                    if ((callaza_l_DataSupply.CALLAZA_p_Rows.Count > 0) && (callaza_l_DataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns[0].CALLAZA_p_Value != "0"))
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DELETECiselnik_01");
                        callaza_l_IsDelete = (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo,"") == 1);
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DELETECiselnik_02");
                        callaza_l_IsDelete = (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1);
                    }
                    if (callaza_l_IsDelete)
                    {
                        CALLAZA_RecordResult callaza_l_RecordResult;
                        // A row flagged "CALLAZA" is not removed. Instead its U_WELRILIO_CALLAZA
                        // field is updated with the value "DFD". Every other row is deleted from
                        // the user table.
                        if (callaza_i_sPriznakCALLAZA == "CALLAZA")
                        {
                            CALLAZA_p_AdditiveValues.Clear();
                            CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_CALLAZA", callaza_i_sUserTableName, "U_" + callaza_i_sNameSpace + "CALLAZA", "DFD");
                            callaza_l_RecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value, null, CALLAZA_p_AdditiveValues);
                        }
                        else
                        {
                            callaza_l_RecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(callaza_i_sUserTableName, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value);
                        }
                        
                        if (callaza_l_RecordResult.CALLAZA_p_IsError)
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_RecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                        }
                        else
                        {
                            // Ošetřim provedení akce u specifických číselníků
                            if (callaza_i_sKodCiselnika == "PYM") // Platební metody
                            {
                                // The two codes are joined with the literal "XXX", Col5 value
                                // first. For example, "A" and "B" become "AXXXB". This runs only
                                // after the update or delete succeeded, so linked records change
                                // only when the entry itself changed.
                                string callaza_l_Parameter = callaza_i_sKODCiselnik3 + "XXX" + callaza_i_sKODCiselnik2;
                                // The plain "callaza_parameter" placeholder is replaced in the
                                // third select. The value is escaped like the lookup parameters.
                                callaza_l_FindSql = callaza_i_sSelectUpdateOther.Replace("callaza_parameter", CALLAZA_m_EscapeSql(callaza_l_Parameter));
                                CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_FindSql);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from the lookup, the record change or the SQL command go up to
                    // the caller. The ITEM_PRESSED handler ignores them.
                    throw (ex);
                }
            }
            else
            {
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DELETECiselnik_03");
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            }
            // Both success and the error message paths end here. The list is reloaded and the
            // selection is cleared, so a second delete needs a new click. An exception from the
            // block above skips this reset.
            CALLAZA_m_Refresh();
            callaza_i_sIDCiselnik = "";
            callaza_i_sKODCiselnik = "";
            callaza_i_sKODCiselnik2 = "";
            callaza_i_sKODCiselnik3 = "";
            callaza_i_sKODCiselnik4 = "";
            callaza_i_sPriznakCALLAZA = null;
        }
        
        ///<summary>
        /// Podprogram naplní matici daty a zformátuje ji.
        ///</summary>
        public void CALLAZA_m_Refresh()
        {
            bool callaza_l_IsError = false;
            CALLAZA_Matrix callaza_l_Matrix = null;
            try
            {
                //Load matrix
                callaza_l_Matrix = CALLAZA_p_Matrixes.Item(callaza_i_sMtxUID);
                CALLAZA_p_SboForm.Freeze(true);
                // This is true only while the form is frozen, so the catch unfreezes it and pushes
                // the matrix update. Without it, a failing query would leave the form frozen.
                callaza_l_IsError = true;
                callaza_l_Matrix.CALLAZA_m_Clear();
                callaza_l_Matrix.CALLAZA_m_SetMatrixFromDataSupply(callaza_i_sSelectMatrix);
                // The form is unfrozen before Update and AutoResizeColumns, so the redraw happens
                // once on the filled data.
                CALLAZA_p_SboForm.Freeze(false);
                callaza_l_Matrix.CALLAZA_m_Update();
                callaza_l_Matrix.CALLAZA_p_SboMatrix.AutoResizeColumns();
                callaza_l_IsError = false;

            }
            catch (Exception ex)
            {
                if (callaza_l_IsError)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                    callaza_l_Matrix.CALLAZA_m_Update();
                }
                throw (ex);
            }
        }
        #endregion MembersFunction
    }
}
