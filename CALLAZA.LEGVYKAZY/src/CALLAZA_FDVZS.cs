/*
 * Runs a SAP Business One form that shows one report's values, taken from the parent
 * CALLAZA_FDPVZS form. The constructor resolves that parent, and the load event copies into this
 * form the parent's template name, its rounding flag, its period caption and the first row of its
 * result table. Fields are then enabled, shown or resized from the parent's currency and update
 * flags. Buttons create an fdf or XML output through CALLAZA_Vykazy, or read a saved XML file back
 * into the form. When a changed CALLAZA_E0 field is validated, the sum fields that depend on it
 * are recalculated from rows that a stored procedure returns; these rows are loaded once and kept
 * in two cached tables.
 */
using System;
using System.Data;
using System.Collections;
using System.Windows.Forms;
using Lang = CALLAZA.Base.CALLAZA_Lang;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.Menu;
using CALLAZA.Base.StoredProcs;
using CALLAZA.Base.AddOn;

#region DEV

//*** ********************************************************** ***
//*** Vytvaranie formulara pre pridanie / update Vykazov 2003 SK1 ***
//*** ********************************************************** ***

#endregion

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Almost everything past setting the directories depends on the parent form being a
    /// CALLAZA_FDPVZS. With any other parent, or none, the parent field stays null and the load and
    /// recalculation steps find no source data.
    /// </summary>
    public class CALLAZA_FDVZS : CALLAZA.Base.Form.CALLAZA_Form
    {
        #region DECLARE_VARIABLE
        //*** *********************** ***
        //*** Declaration variables ***
        //*** *********************** ***
        private CALLAZA_AddOn callaza_i_clsAddOn = null;

        // Premenne pre PVZS
        private Boolean callaza_i_bValuesPVZS = false;
        /// <summary>
        /// Copied from the parent during load. When it is false, the print button asks for
        /// confirmation first and the XML and load buttons are disabled.
        /// </summary>
        private Boolean callaza_i_bZaokruhlovanie = false;
        /// <summary>
        /// Stored procedure result, read by column position: index 2 holds the sum field code (the
        /// same column is also read by the name ItemOUT), index 3 holds the sign "+" or "-", and
        /// index 4 holds the summand field code. In both codes the trailing column digit is left
        /// off.
        /// </summary>
        private DataTable callaza_i_dtValuesPVZS = null;
        /// <summary>
        /// Same schema as callaza_i_dtValuesPVZS, but with only the first row of each run of equal
        /// column 2 codes. Load uses it to find which fields are calculated sums.
        /// </summary>
        private DataTable callaza_i_dtDistinctPVZS = null;

        // Ostatne
        private string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// Read from the add-on at load and passed to every report generation call. It stays empty
        /// if load does not run.
        /// </summary>
        private string callaza_i_TemplateDir = "";
        private string callaza_i_OutputDir = "";

        // Parent forms
        private CALLAZA_FDPVZS callaza_i_clsFDPVZS = null;
        #endregion

        #region FORM
        /// <summary>
        /// The add-on is stored before the parent is resolved, and the parent is resolved once,
        /// here. CALLAZA_p_ParentFormFDPVZS then returns the same reference for the whole life of
        /// the form.
        /// </summary>
        public CALLAZA_FDVZS(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) :
                 base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            //***************************************************************** 
            //* Vstup do formulara 'PridanieZostavy'
            //*****************************************************************
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            CALLAZA_m_SettingParentForms();
        }

        /// <summary>
        /// Keeps the parent only when its runtime type name matches exactly. A subclass of
        /// CALLAZA_FDPVZS has a different FullName, so callaza_i_clsFDPVZS would stay null for it.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            //***************************************************************** 
            //* Umiestnenie premennych formularoch
            //*****************************************************************

            string callaza_l_sObjectType;

            //*** Zistenie typu nadradeneho objektu ***
            if (CALLAZA_p_ParentObject != null)
            {
                //*** Ulozenie objektu nadradeneho formulara ***

                //*** Form If this is object CALLAZA_Form ***
                callaza_l_sObjectType = CALLAZA_p_ParentObject.GetType().FullName;

                if (callaza_l_sObjectType == "CALLAZA.LEGVYKAZY.CALLAZA_FDPVZS")
                {
                    callaza_i_clsFDPVZS = (CALLAZA_FDPVZS)CALLAZA_p_ParentObject;
                }

            }

        }

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return (callaza_i_clsAddOn); }
        }

        /// <summary>
        /// Read through the add-on on every access; this form holds no reference of its own.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return (callaza_i_clsAddOn.CALLAZA_p_Bussiness);
            }
        }

        public CALLAZA_FDPVZS CALLAZA_p_ParentFormFDPVZS
        {
            get
            {
                return callaza_i_clsFDPVZS;
            }
        }

        /// <summary>
        /// The form is filled before the base load handler runs. If filling throws, the exception
        /// propagates and the base handler is skipped.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            //*** ******************************** ***
            //*** Invokes event form load of form  ***
            //*** ******************************** ***
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }
        #endregion

        #region EVENTS
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            //*** ********************************************* ***
            //*** Invokes event ITEM_PRESSED of form  Before  ***
            //*** ********************************************* ***
            try
            {
                // Pane switching applies only while the form's TypeCount is 0. Otherwise the
                // pressed folder changes nothing here.
                if (CALLAZA_p_SboForm.TypeCount == 0)
                {
                    //*** Selecting panel ***
                    switch (pVal.ItemUID)
                    {
                        // Each folder item maps to one pane level, 1 to 4. Any other item leaves
                        // the pane unchanged.
                        case "CALLAZA_FS1":
                            CALLAZA_p_SboForm.PaneLevel = 1;
                            break;
                        case "CALLAZA_FS2":
                            CALLAZA_p_SboForm.PaneLevel = 2;
                            break;
                        case "CALLAZA_FS3":
                            CALLAZA_p_SboForm.PaneLevel = 3;
                            break;
                        case "CALLAZA_FS4":
                            CALLAZA_p_SboForm.PaneLevel = 4;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are shown to the user and not rethrown, so the finally block still runs.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message);
            }
            finally
            {
                // Running in finally guarantees that the base handler assigns the out parameter
                // BubbleEvent on every path, including after an error.
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }

        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            //*** ********************************************** ***
            //*** Invokes event ITEM_PRESSED of form  Before_000 ***
            //*** ********************************************** ***
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BPRNT": //Tlac
                    // Printing without rounding needs confirmation. With rounding, the print goes
                    // ahead directly.
                    if (!callaza_i_bZaokruhlovanie)
                    {
                        // Pridat upozornenie
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        // Potvrdenie
                        int CALLAZA_l_iRetVal = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo);

                        // MessageBox returns the number of the button pressed. 1 is the first
                        // button, the Yes caption, so any other result skips printing. Example:
                        // pressing No returns 2, and the case breaks before
                        // CALLAZA_m_PrintVykazZSFDF.
                        if (CALLAZA_l_iRetVal != 1) // ak tlacidlo je ine ako "Yes", chcem sa este rozhodnut (aj ak je tlacidlo cancel)
                        {
                            break;
                        }
                    }
                    CALLAZA_m_PrintVykazZSFDF();
                    break;

                // Generates the XML output with the template named in CALLAZA_ESAB.
                case "CALLAZA_BUS":
                    CALLAZA_m_SaveVykazZS();
                    break;

                // Asks for a saved XML file and reads it back into the form fields.
                case "CALLAZA_BNS":
                    CALLAZA_m_LoadVykazZS();
                    break;

                // Writes XML with the template name plus "_VV". CALLAZA_m_LoadVykazZSVV reads that
                // format back.
                case "CALLAZA_BUPO":
                    CALLAZA_m_SaveVykazZSVV();
                    break;
            }

            // Reached only if the chosen action did not throw. The handlers above have no try
            // block, so an exception skips this base call.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Recalculation runs only when the value really changed, so tabbing through a field
        /// without editing it costs nothing.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            //*** Invokes event VALIDATE of form Before_000 ***
            if ((pVal.ItemUID.IndexOf("CALLAZA_E0", 0) > -1) && (pVal.ItemChanged))
            {
                // IndexOf matches "CALLAZA_E0" anywhere in the UID, not only at its start.
                CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region LOAD_FORM
        private void CALLAZA_m_LoadForm()
        {
            //***************************************************************** 
            //* Vykreslenie formulara 'PridanieZostavy'
            //*****************************************************************
            try
            {
                // All six toolbar switches are turned off, because this form has no record
                // navigation.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                //*** Nac.Adresare so sablonami a vystupmni priecinkami ***
                callaza_i_TemplateDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                // Both paths are taken before the parent check, so they are set even without a
                // parent form.
                callaza_i_OutputDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                if (CALLAZA_p_ParentFormFDPVZS != null)
                {
                    // Nazov sablony
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS;
                    // The template name comes from the parent and is locked. Loading an XML file
                    // unlocks it for a moment and locks it again.
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = false;

                    // Nastavenia pre zaokruhlovanie
                    callaza_i_bZaokruhlovanie = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie;

                    // Without rounding, a fixed message is put into CALLAZA_EOM2, and both that
                    // field and CALLAZA_EUL are disabled.
                    if (!callaza_i_bZaokruhlovanie)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_01");

                        CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value = callaza_i_sErrMsg;

                        CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2", false);
                        CALLAZA_m_SwitchItemEnable("CALLAZA_EUL", false);
                    }


                    // Zobrazenie obdobia
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_02");

                    // The period text is the localized prefix plus the caption of the option
                    // button the parent has for that type. Example: type 2 uses the caption of
                    // CALLAZA_ODOK. Values other than 1 to 3 leave CALLAZA_EODD unchanged.
                    switch (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_iTypOdDo)
                    {
                        case 1:
                            CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_OUCT"].CALLAZA_p_SboOptionButton.Caption;
                            break;
                        case 2:
                            CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_ODOK"].CALLAZA_p_SboOptionButton.Caption;
                            break;
                        case 3:
                            CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_ODPH"].CALLAZA_p_SboOptionButton.Caption;
                            break;
                    }


                    // Zaokruhlovanie
                    if (!CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie)
                    {
                        // Same condition as callaza_i_bZaokruhlovanie, read again from the parent
                        // to relabel CALLAZA_LZAO.
                        CALLAZA_p_Items["CALLAZA_LZAO"].CALLAZA_p_SboStaticText.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_05");
                    }

                    #region AKTUALIZACIA ZOSTAVY
                    // The whole value and layout block needs at least one row in the parent's
                    // result. Without one, the fields keep their designed state.
                    if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS != null && CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS.Rows.Count > 0)
                    {
                        // The PVZS tables are loaded here only when updating is allowed. Otherwise
                        // callaza_i_dtDistinctPVZS may stay null, and no field gets enabled
                        // through the distinct-table branch.
                        if (!callaza_i_bValuesPVZS && CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena)
                        {
                            CALLAZA_m_GetValuesPVZS(CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS);
                        }


                        // Only the first row is shown. Every column whose name equals an item UID
                        // fills that item, and columns without a matching item are skipped.
                        DataRow l_drRow = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS.Rows[0];
                        foreach (DataColumn column in l_drRow.Table.Columns)
                        {
                            if (CALLAZA_p_Items.CALLAZA_m_Contains(column.ColumnName))
                            {
                                CALLAZA_p_Items[column.ColumnName].CALLAZA_p_ValueConverted = l_drRow[column.ColumnName].ToString();

                                // Only CALLAZA_E0 value fields get the enabling and currency
                                // handling below. Other matched items are just filled.
                                if (column.ColumnName.IndexOf("CALLAZA_E0", 0) > -1)
                                {
                                    //Povolim editaciu len tym polickam, ktore maju ucet priradeny!
                                    if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena)
                                    {
                                        // With "Y", every value field, sum lines included, becomes
                                        // editable. Otherwise only fields that are not sum targets
                                        // do.
                                        if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                        {
                                            CALLAZA_p_Items[column.ColumnName].CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena;
                                        }
                                        else
                                        {
                                            if (callaza_i_dtDistinctPVZS != null && callaza_i_dtDistinctPVZS.Rows.Count > 0)
                                            {
                                                // The first 12 characters of the column name form
                                                // the row code without its column digit. Example:
                                                // CALLAZA_E0123 is checked as CALLAZA_E012, and if
                                                // that code appears as an ItemOUT, the field is a
                                                // computed sum and is not enabled. This expects
                                                // column names of at least 12 characters.
                                                if (callaza_i_dtDistinctPVZS.Select("ItemOUT ='" + column.ColumnName.Substring(0, 12) + "'").Length == 0)
                                                {
                                                    CALLAZA_p_Items[column.ColumnName].CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena;
                                                }
                                            }
                                        }
                                    }


                                    #region CURRENCY
                                    if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                                    {
                                        // The last character of the field UID is the column digit.
                                        // Digits 1 and 2 belong to CALLAZA_p_FiremnaMena, and
                                        // digits 3 and 4 to CALLAZA_p_SystemovaMena.
                                        switch (column.ColumnName.Substring(column.ColumnName.Length - 1, 1))
                                        {
                                            case "1":
                                            case "2":
                                                CALLAZA_p_Items[column.ColumnName].CALLAZA_p_SboItem.Visible = true;

                                                if (!CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                                                {
                                                    // When only the first currency is chosen, its
                                                    // columns are widened to 180 so that a single column
                                                    // fills the row.
                                                    CALLAZA_p_Items[column.ColumnName].CALLAZA_p_SboItem.Width = 180; // Zmena pri PLN len jednej colony
                                                }
                                                break;
                                        }
                                    }

                                    if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena) // Ak je vybrana systemova mena, 
                                    {
                                        switch (column.ColumnName.Substring(column.ColumnName.Length - 1, 1))
                                        {
                                            case "3":
                                            case "4":
                                                CALLAZA_p_Items[column.ColumnName].CALLAZA_p_SboItem.Visible = true;

                                                //Preskalovanie poli len v systemovej mene
                                                if (!CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                                                {
                                                    // When only the system currency is chosen, columns 3
                                                    // and 4 move 93 to the left and widen to 180,
                                                    // because columns 1 and 2 are not made visible in
                                                    // this case.
                                                    CALLAZA_p_Items[column.ColumnName].CALLAZA_p_SboItem.Left = CALLAZA_p_Items[column.ColumnName].CALLAZA_p_SboItem.Left - 93;
                                                    CALLAZA_p_Items[column.ColumnName].CALLAZA_p_SboItem.Width = 180; // Zmena pri EUR len jednej colony
                                                }
                                                break;
                                        }
                                    }
                                    #endregion
                                }
                            }
                        }


                        //Forms settings
                        if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena || !CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie)
                        {
                            // Update, save and load of saved values are blocked when the system
                            // currency is shown or rounding is off.
                            CALLAZA_p_Items["CALLAZA_BUPO"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items["CALLAZA_BUS"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items["CALLAZA_BNS"].CALLAZA_p_SboItem.Enabled = false;
                        }
                        if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                        {
                            // Printing is blocked only for the system currency. With rounding off,
                            // printing stays available behind the confirmation in the ITEM_PRESSED
                            // handler.
                            CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = false;
                        }

                        if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena && CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                        {
                            // The header fields follow the data columns: EM11 and EM21 belong to
                            // the first currency, and EM12 and EM22 to the system currency.
                            CALLAZA_p_Items["CALLAZA_EM11"].CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items["CALLAZA_EM12"].CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items["CALLAZA_EM21"].CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items["CALLAZA_EM22"].CALLAZA_p_SboItem.Visible = true;
                        }
                        else
                        {
                            if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena) // Ak je vybrana systemova mena, 
                            {
                                CALLAZA_p_Items["CALLAZA_EM12"].CALLAZA_p_SboItem.Visible = true;
                                CALLAZA_p_Items["CALLAZA_EM22"].CALLAZA_p_SboItem.Visible = true;
                            }

                            if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                            {
                                CALLAZA_p_Items["CALLAZA_EM11"].CALLAZA_p_SboItem.Visible = true;
                                CALLAZA_p_Items["CALLAZA_EM21"].CALLAZA_p_SboItem.Visible = true;
                                // With only the first currency, its headers are widened to 180 to
                                // match the widened data columns.
                                CALLAZA_p_Items["CALLAZA_EM11"].CALLAZA_p_SboItem.Width = 180; // Zmena pri EUR len jednej colony
                                CALLAZA_p_Items["CALLAZA_EM21"].CALLAZA_p_SboItem.Width = 180; // Zmena pri EUR len jednej colony
                            }
                        }



                        //*** EXIST VALUES ***
                        if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_UdajePO == "3" && !CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_File.Equals(string.Empty))
                        {
                            // Runs only when the parent chose data source "3" and gave a file
                            // name. The values saved through CALLAZA_BUPO then replace the values
                            // just copied from the parent row.
                            CALLAZA_m_LoadVykazZSVV();
                        }

                        // The form always opens on the first pane after being filled.
                        CALLAZA_p_SboForm.PaneLevel = 1;
                    }

                    #endregion

                }
            }
            catch (Exception ex)
            {
                // Errors go to the caller, so the load event gives up at the first failure.
                throw (ex);
            }

        }

        /// <summary>
        /// The template name is the only stored procedure parameter. The procedure name is built
        /// from the add-on prefix and code plus a fixed suffix.
        /// </summary>
        private void CALLAZA_m_GetValuesPVZS(string callaza_a_sTemplateVZS)
        {
            //***************************************************************** 
            //* Funkcia na nacitanie hodnot z PVZS
            //*****************************************************************
            try
            {
                ArrayList l_alParams = new ArrayList();
                DataRow[] l_drrows;
                string l_sSearch = "";

                l_alParams.Add(callaza_a_sTemplateVZS);

                CALLAZA_ResultSP callaza_l_clsRsVykaz = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_vykazZiSt2003sk_1_Ptab", l_alParams, false); //Vykaz FDF

                // On error the message is shown, and callaza_i_bValuesPVZS stays false, so the
                // next call tries again. The cached tables keep whatever they held before.
                if (!callaza_l_clsRsVykaz.CALLAZA_p_IsError)
                {

                    callaza_i_dtValuesPVZS = callaza_l_clsRsVykaz.CALLAZA_p_ResultTable;
                    // Clone copies only the schema, so the distinct table starts empty and is
                    // filled by ImportRow below.
                    callaza_i_dtDistinctPVZS = callaza_i_dtValuesPVZS.Clone();

                    l_drrows = callaza_i_dtValuesPVZS.Select();

                    for (int i = 0; i < l_drrows.Length; i++)
                    {
                        //Criteria to filter by
                        if (l_sSearch != l_drrows[i].ItemArray[2].ToString())
                        {
                            callaza_i_dtDistinctPVZS.ImportRow(l_drrows[i]);
                            l_sSearch = l_drrows[i].ItemArray[2].ToString();
                        }
                    }

                    // Set only after both tables are filled. Load and recalculation test this flag
                    // to avoid a second procedure call.
                    callaza_i_bValuesPVZS = true;
                }
                else
                {
                    //Message to user
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsRsVykaz.CALLAZA_p_ErrorDescription);
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Creates the fdf output from the template named in CALLAZA_ESAB. This form is passed as
        /// the data source.
        /// </summary>
        private void CALLAZA_m_PrintVykazZSFDF()
        {
            //***************************************************************** 
            //* Tlac  
            //*             
            //***************************************************************** 
            try
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy callaza_l_clsVykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);

                callaza_l_clsVykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir);


            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The status text is cleared in finally, so the wait message disappears even when
                // generation fails.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Same flow as printing, but with the xml output type.
        /// </summary>
        private void CALLAZA_m_SaveVykazZS()
        {
            //***************************************************************** 
            //* Generovanie XML 
            //*             
            //***************************************************************** 
            try
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_SaveVykazZS_01"), SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                CALLAZA_Vykazy callaza_l_clsVykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);

                callaza_l_clsVykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Example: template X becomes X_VV. Unlike the other generators, no status text is set.
        /// </summary>
        private void CALLAZA_m_SaveVykazZSVV()
        {
            //***************************************************************** 
            //* Funkcia na prepis hodnot napr vykazu PO
            //*****************************************************************
            string l_sSabVV = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";

            try
            {
                CALLAZA_Vykazy callaza_l_clsVykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);

                callaza_l_clsVykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, l_sSabVV, callaza_i_TemplateDir, callaza_i_OutputDir);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The start folder of the dialog comes from the business output directory. If that is
        /// empty, the add-on reports directory is used. If it is set but missing, the user is told
        /// and no dialog opens.
        /// </summary>
        private void CALLAZA_m_LoadVykazZS()
        {
            //***************************************************************** 
            //* Otvorenie xml suboru s vykazom
            //*****************************************************************
            string l_sDirectoryPath = string.Empty;
            string l_sFilename = string.Empty;

            try
            {
                l_sDirectoryPath = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

                if (l_sDirectoryPath.Equals(string.Empty))
                {
                    l_sFilename = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");

                }
                else if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(l_sDirectoryPath))
                {
                    l_sFilename = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(l_sDirectoryPath + @"\", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                    // The localized message contains the placeholder %par1%, which is replaced by
                    // the missing path.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", l_sDirectoryPath));
                }


                // Without a file name nothing is loaded, but the finally block still runs its
                // clean-up.
                if (!l_sFilename.Equals(string.Empty))
                {
                    // Switches to the first pane before the fields are filled.
                    CALLAZA_p_Items["CALLAZA_FS1"].CALLAZA_m_Click();

                    // The template field is enabled so that it can be clicked and take focus
                    // during the load. Finally disables it again.
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_m_Click();

                    // Nastavenie statusbaru Vyplnovanie tabulky prebieha, cakajte prosim
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadVykazZS_01"), SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                    // Freezing stops redraws while many fields are written. Finally unfreezes the
                    // form on every path.
                    CALLAZA_p_SboForm.Freeze(true);

                    CALLAZA_Vykazy callaza_l_clsVykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                    // The template currently in CALLAZA_ESAB decides how the file is mapped onto
                    // the form fields.
                    callaza_l_clsVykaz.CALLAZA_m_LoadVykaz(this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, l_sFilename);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CALLAZA_p_SboForm.Freeze(false);

                // Focus is moved to CALLAZA_EICO before the template field is disabled again, so
                // the field is not disabled while it has focus.
                CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();

                CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = false;
                CALLAZA_p_SboForm.Update();

                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Opens the add-on file dialog in the given folder with an XML filter and returns what it
        /// returns. Exceptions are passed on.
        /// </summary>
        private string CALLAZA_m_GetFile(string callaza_a_sDirectoryPath)
        {
            //***************************************************************** 
            //* Vyber XML suboru
            //*****************************************************************        
            string l_sFilename = "";
            try
            {
                l_sFilename = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_a_sDirectoryPath, "Súbory typu .XML", "xml");
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return l_sFilename;
        }

        /// <summary>
        /// Called only from load, inside the check for a non-null parent, which this method needs
        /// because it reads CALLAZA_p_File.
        /// </summary>
        private void CALLAZA_m_LoadVykazZSVV()
        {
            //***************************************************************** 
            //* Otvorenie xml suboru s vykazom
            //*****************************************************************
            string l_sSabVV = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";

            try
            {
                // The file comes from the selection screen, and the "_VV" template is used to read
                // it. This mirrors the save done by the CALLAZA_BUPO button.
                string l_sFilename = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_File;

                // The pane is switched before freezing, so the switch is drawn.
                CALLAZA_p_Items["CALLAZA_FS1"].CALLAZA_m_Click();

                CALLAZA_p_SboForm.Freeze(true);

                CALLAZA_Vykazy callaza_l_clsVykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                callaza_l_clsVykaz.CALLAZA_m_LoadVykaz(this, l_sSabVV, l_sFilename);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Unfreezing in finally keeps the form usable even when reading the file fails.
                CALLAZA_p_SboForm.Freeze(false);

                CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();

                //Form refresh
                CALLAZA_p_SboForm.Update();
            }
        }

        /// <summary>
        /// The sum fields depending on the edited field are recalculated level by level. A sum that
        /// changes is queued, so sums built from it are recalculated in the next pass.
        /// </summary>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            //***************************************************************** 
            //* Prepocet suctovych hodnot podla PVZS
            //*****************************************************************
            ArrayList l_alITEMUID = new ArrayList();
            ArrayList l_alITEMUID_sc = new ArrayList(); //Subitems
            // The last character of the edited UID is the column digit, and it is reused for every
            // summand and sum. Example: CALLAZA_E0051 gives "1".
            string l_sOutput = callaza_a_sItemUID.Substring((callaza_a_sItemUID.Length - 1), 1);
            string l_sSumValue = "";
            string l_sCsValue = "";
            double l_dNumericValue = 0;
            string l_sOUTTEMP = "";

            bool l_bFreeze = false;
            try
            {
                // The PVZS rows are loaded on first use when load did not already load them.
                if (!callaza_i_bValuesPVZS)
                {
                    CALLAZA_m_GetValuesPVZS(CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS);
                }


                // With no PVZS rows nothing is recalculated, and the form is never frozen.
                if (callaza_i_dtValuesPVZS != null && callaza_i_dtValuesPVZS.Rows.Count > 0)
                {
                    // Nastavenie statusbaru Vyplnovanie tabulky prebieha, cakajte prosim
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                    CALLAZA_p_SboForm.Freeze(true);
                    l_bFreeze = true;


                    // The queue starts with the full edited UID. Later passes queue the sum codes
                    // without their column digit.
                    l_alITEMUID.Add(callaza_a_sItemUID);

                    // Each pass handles every queued UID and collects the sum codes it touched as
                    // the next queue. The loop ends when a pass touches no sum, which requires
                    // that no sum depends on itself, directly or through other sums.
                    while (l_alITEMUID.Count > 0)
                    {
                        l_alITEMUID_sc.Clear();
                        foreach (object callaza_l_oITEMUID in l_alITEMUID)
                        {
                            // Reset for each queued UID, so repeated rows are skipped only within
                            // one scan, and a sum reached from two UIDs is calculated twice.
                            l_sOUTTEMP = "";
                            //viacnasobný refresh
                            foreach (DataRow dr in callaza_i_dtValuesPVZS.Rows)
                            {
                                // The match is a substring test. The edited CALLAZA_E0051 contains
                                // the summand code CALLAZA_E005, and a queued sum code without its
                                // digit matches itself exactly.
                                if (callaza_l_oITEMUID.ToString().IndexOf(dr.ItemArray[4].ToString()) > -1 && dr.ItemArray[2].ToString() != l_sOUTTEMP)
                                {
                                    l_sOUTTEMP = dr.ItemArray[2].ToString();
                                    // The sum field UID is the column 2 code plus the column
                                    // digit. Example: code CALLAZA_E012 in column 3 gives
                                    // CALLAZA_E0123.
                                    l_sSumValue = dr.ItemArray[2].ToString() + l_sOutput;


                                    // The sum code is queued without its digit, so the next pass
                                    // finds the rows that use this sum as a summand.
                                    l_alITEMUID_sc.Add(dr.ItemArray[2].ToString());
                                    l_dNumericValue = 0;
                                    // The whole table is scanned again to gather every summand row
                                    // with the same sum code, wherever those rows lie.
                                    foreach (DataRow dr2 in callaza_i_dtValuesPVZS.Rows)
                                    {
                                        if (dr2.ItemArray[2].ToString() == dr.ItemArray[2].ToString())
                                        {
                                            l_sCsValue = dr2.ItemArray[4].ToString() + l_sOutput;

                                            // Rows with a sign other than "+" or "-" add nothing.
                                            // Example: rows +A, +B and -C with values 100, 50 and
                                            // 30 in column 1 give 120 for that sum.
                                            switch (dr2.ItemArray[3].ToString())
                                            {
                                                case "+":
                                                    // For CALLAZA_E099 the positive summands are added
                                                    // as absolute values, so a negative entry still
                                                    // increases that total. Example: summands 100 and
                                                    // -30 give 130, not 70.
                                                    if (dr["ItemOUT"].ToString() == "CALLAZA_E099")
                                                    {
                                                        l_dNumericValue += Math.Abs(CALLAZA_m_ParseDouble(CALLAZA_p_Items[l_sCsValue].CALLAZA_p_ValueConverted));
                                                    }
                                                    else
                                                    {
                                                        l_dNumericValue += CALLAZA_m_ParseDouble(CALLAZA_p_Items[l_sCsValue].CALLAZA_p_ValueConverted);
                                                    }
                                                    break;
                                                case "-":
                                                    l_dNumericValue -= CALLAZA_m_ParseDouble(CALLAZA_p_Items[l_sCsValue].CALLAZA_p_ValueConverted);
                                                    break;
                                                default:
                                                    break;
                                            }
                                        }
                                    }

                                    //Set value
                                    CALLAZA_p_Items[l_sSumValue].CALLAZA_p_ValueConverted = Convert.ToString(l_dNumericValue);

                                    l_dNumericValue = 0;
                                }
                            }
                        }
                        l_alITEMUID.Clear();

                        // The next queue is a copy of the collected codes. The collection list is
                        // cleared at the start of the next pass.
                        l_alITEMUID = (ArrayList)l_alITEMUID_sc.Clone();
                    }

                    // The form is unfrozen and the flag cleared before Update, so the finally
                    // block does not unfreeze it a second time.
                    CALLAZA_p_SboForm.Freeze(false);
                    l_bFreeze = false;
                    //Refresh na konci po všetkých prepočtoch
                    CALLAZA_p_SboForm.Update();

                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Unfreezes only when an exception interrupted the loop after freezing. The normal
                // path has already unfrozen the form.
                if (l_bFreeze)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                }
            }
        }
        #endregion

    }

}
