/*
 * Shows a statement form filled from a parent CALLAZA_FDPVZS form, lets the user edit its value
 * fields, keeps the dependent sum rows up to date, and prints, saves or loads the statement
 * through CALLAZA_Vykazy. The constructor links the parent, and the form load copies the parent's
 * first result row into the items with matching UIDs, sets which value fields can be edited and
 * shows the currency columns. The recalculation rules come from a stored procedure and are read
 * once into callaza_i_dtValuesPVZS and callaza_i_dtDistinctPVZS; callaza_i_bValuesPVZS records
 * that they are loaded. Both the load step and each validated edit use these tables. Button
 * presses in the SAP Business One UI API events lead to the print, save and load methods, and
 * folder presses switch the pane level.
 */
namespace CALLAZA.LEGVYKAZY
{
	using System;
    using System.Data;
    using System.Collections;
    using CALLAZA.Base.StoredProcs;
    using CALLAZA.LEGVYKAZY;
	
	/// <summary>
	/// Modal form for balance presentation
	/// <para>
	/// Modálny formulár pre prezentáciu výkazu
	/// </para>
	/// </summary>
	public partial class CALLAZA_FDVZS7 : CALLAZA.Base.Form.CALLAZA_Form
	{
        /// <summary>
        /// Constructor
        /// <para>
        /// Konštruktor
        /// </para>
        /// </summary>
        /// <param name="callaza_a_clsAddOn">instance of AddOn/inštancia AddOn</param>
        /// <param name="callaza_a_sFormName">form name/názov formulára</param>
        /// <param name="callaza_a_ParentObject">parent form/predchádzajúci formulár</param>
        public CALLAZA_FDVZS7(CALLAZA.LEGVYKAZY.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // The directories start empty and are filled only in CALLAZA_m_LoadForm, so printing
            // or saving before the form load would pass empty paths to CALLAZA_Vykazy.
            callaza_i_sErrMsg = string.Empty;
            callaza_i_TemplateDir = "";
            callaza_i_OutputDir = "";
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // The parent has to be resolved here, before the form load event, because
            // CALLAZA_m_LoadForm and the recalculation read it through CALLAZA_p_ParentFormFDPVZS.
            CALLAZA_m_SettingParentForms();
        }

        /// <summary>
        /// Setting parent forms
        /// <para>
        /// Nastavenie parent formulárov
        /// </para>
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            // The parent is kept only when its runtime type's full name is exactly
            // CALLAZA.LEGVYKAZY.CALLAZA_FDPVZS. For a null or any other parent the field is not
            // assigned here, and CALLAZA_m_LoadForm then skips all of its filling.
            if (CALLAZA_p_ParentObject != null)
            {
                if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPVZS")
                {
                    callaza_i_clsFDPVZS = (CALLAZA.LEGVYKAZY.CALLAZA_FDPVZS)CALLAZA_p_ParentObject;
                }
            }
        }

        /// <summary>
        /// CALLAZA_p_AddOn Property
        /// <para>
        /// Vlastnosť CALLAZA_p_AddOn
        /// </para>
        /// </summary> 
        public new CALLAZA.LEGVYKAZY.CALLAZA_AddOn CALLAZA_p_AddOn
        {
            // Hides the base property so callers get the add-on typed as
            // CALLAZA.LEGVYKAZY.CALLAZA_AddOn, which exposes the directory paths and the prefix
            // used below.
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// CALLAZA_p_Bussiness Property
        /// <para>
        /// Vlastnosť CALLAZA_p_Bussiness
        /// </para>
        /// </summary> 
        public new CALLAZA.LEGVYKAZY.CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Always read through the stored add-on, so it returns whatever business object the
            // add-on holds at the time of the call.
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// CALLAZA_p_ParentFormFDPVZS Property
        /// <para>
        /// Vlastnosť CALLAZA_p_ParentFormFDPVZS
        /// </para>
        /// </summary> 
        public CALLAZA.LEGVYKAZY.CALLAZA_FDPVZS CALLAZA_p_ParentFormFDPVZS
        {
            // Null when the form was opened from anything other than a CALLAZA_FDPVZS form.
            get { return callaza_i_clsFDPVZS; }
        }

        /// <summary>
        /// Processing Form Load event
        /// <para>
        /// Spracovanie udalosti Form Load
        /// </para>
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form is filled before the base handler runs, so the base load logic sees the
            // items already set.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }


        /// <summary>
        /// Processing of the event SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED (before action = TRUE)
        /// <para>
        /// Spracovanie udalosti SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED (before action = TRUE)
        /// </para>
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {

            try
            {
                // The four folder items each select the pane with the same number. Items on other
                // panes stay hidden until one of them is pressed.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FS1":
                        this.CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FS2":
                        this.CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                    case "CALLAZA_FS3":
                        this.CALLAZA_p_SboForm.PaneLevel = 3;
                        break;
                    case "CALLAZA_FS4":
                        this.CALLAZA_p_SboForm.PaneLevel = 4;
                        break;

                }

            }
            catch (Exception exc)
            {
                // A failure is only shown to the user and is not rethrown, so the base call in
                // finally still runs.
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(exc.Message, 1, "", "", "");
            }
            finally
            {
                // BubbleEvent is an out parameter and must be assigned on every path. Calling the
                // base handler in finally assigns it even after an exception.
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Processing of the event SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED (before action = FALSE)
        /// <para>
        /// Spracovanie udalosti SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED (before action = FALSE)
        /// </para>
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {

            switch (pVal.ItemUID)
            {
                // iRetVal starts at 1, so when rounding is on the print runs without asking.
                // Without rounding the user gets a Yes/No box, and only the first button (Yes,
                // returning 1) goes on to print.
                case "CALLAZA_BPRNT": // Print the balance sheet in a pdf format
                                  // Vyplne vo finančných výkazoch vytlac vo formate pdf
                    int iRetVal = 1;

                    if (!callaza_i_bZaokruhlovanie)
                    {
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        iRetVal = this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "");
                    }
                    if (iRetVal == 1)
                    {
                        CALLAZA_m_PrintVykazZSFDF();
                    }
                    break;
                // The save and load buttons can be disabled by CALLAZA_m_LoadForm, so these cases
                // are reached only when the parent uses rounding and no system currency.
                case "CALLAZA_BUS": // Save balance sheet in xml format
                                // Vylpne vo vykazov ulož vo formate xml
                    CALLAZA_m_SaveVykazZS();
                    break;
                case "CALLAZA_BNS":  // Load balance sheet from xml file
                                 // Vyplne vo vykazov načítaj zo súboru xml
                    CALLAZA_m_LoadVykazZS();
                    break;
                case "CALLAZA_BUPO":  // Save accounting statements in xml format
                                  // Vyplne vo vykazov ulož účtovné výkazy vo formate xml
                    CALLAZA_m_SaveVykazZSVV();
                    break;
            }
            // The base handler runs after the button action and assigns BubbleEvent. An exception
            // from an action skips it, because nothing here catches it.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Processing of the event  event SAPbouiCOM.BoEventTypes.et_VALIDATE (before action = FALSE)
        /// <para>
        /// Spracovanie udalosti SAPbouiCOM.BoEventTypes.et_VALIDATE (before action = FALSE)
        /// </para>
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Only changed value fields (UIDs containing "CALLAZA_E0") trigger recalculation. This
            // avoids recomputing on every focus change.
            if ((pVal.ItemUID.IndexOf("CALLAZA_E0", 0) > -1) && (pVal.ItemChanged))
            {
                // The full UID is passed because its last character chooses the column that the
                // sums are recalculated in.
                CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Load Form
        /// <para>
        /// Spracuj udalosť načítania formulára
        /// </para>
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // Every toolbar icon is switched off for this modal form.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                callaza_i_TemplateDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                // Without a CALLAZA_FDPVZS parent nothing below runs and the form keeps its
                // default contents.
                if (this.CALLAZA_p_ParentFormFDPVZS != null)
                {
                    // The template name is shown but locked, because print, save and load all take
                    // the template from this item.
                    this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS;
                    this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = false;
                    
                    // The rounding flag is copied into a field because the print handler later
                    // checks it to decide whether to ask for confirmation.
                    callaza_i_bZaokruhlovanie = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie;

                    if (!callaza_i_bZaokruhlovanie)
                    {
                        // Without rounding, a localized notice goes into CALLAZA_EOM2, and both
                        // CALLAZA_EOM2 and CALLAZA_EUL are disabled.
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_01");
                        this.CALLAZA_p_Items.Item("CALLAZA_EOM2").CALLAZA_p_Value = callaza_i_sErrMsg;
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2", false);
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_EUL", false);
                    }

                    // The localized text is used as a prefix, and the caption of the option button
                    // chosen on the parent is appended to it.
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_02");

                    // Only the values 1, 2 and 3 set CALLAZA_EODD. Any other value leaves that
                    // item unchanged.
                    switch (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_iTypOdDo)
                    {
                        case 1:
                            this.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_OUCT").CALLAZA_p_SboOptionButton.Caption;
                            break;
                        case 2:
                            this.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_ODOK").CALLAZA_p_SboOptionButton.Caption;
                            break;
                        case 3:
                            this.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_ODPH").CALLAZA_p_SboOptionButton.Caption;
                            break;
                    }
                    if (!this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie)
                    {
                        this.CALLAZA_p_Items.Item("CALLAZA_LZAO").CALLAZA_p_SboStaticText.Caption = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_05"); ;
                    }

                    // A null or empty parent result leaves the values, currency columns and
                    // buttons untouched, and the pane level is not reset.
                    if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS != null && this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS.Rows.Count > 0)
                    {
                        // prvý výber aktuálnych hodnôt
                        if (!callaza_i_bValuesPVZS && this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena)
                        {
                            // The rules are read only once, and only when the parent allows
                            // updates. If updates are not allowed here, CALLAZA_m_PrepocetHodnot
                            // fetches them on the first edit.
                            CALLAZA_m_GetValuesPVZS(this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS);
                        }

                        // Only the first row of the parent result is shown. Columns with no item
                        // of the same UID on this form are skipped.
                        DataRow dr = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS.Rows[0];
                        foreach (DataColumn col in dr.Table.Columns)
                        {
                            if (CALLAZA_p_Items.CALLAZA_m_Contains(col.ColumnName))
                            {
                                CALLAZA_p_Items.Item(col.ColumnName).CALLAZA_p_ValueConverted = dr[col.ColumnName].ToString();
                                if (col.ColumnName.IndexOf("CALLAZA_E0", 0) > -1)
                                {

                                    // povolenie vstupu podľa aktualizácie pre všetky polia
                                    if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena)
                                    {
                                        // With "Y" every value field is enabled. Otherwise a field
                                        // is enabled only when the distinct rule table is loaded
                                        // and has no ItemOUT equal to the field UID minus its last
                                        // character, so a field that receives a computed sum stays
                                        // read-only. For example, CALLAZA_E0121 stays locked if
                                        // ItemOUT holds CALLAZA_E012. An empty or null rule table
                                        // leaves every field locked.
                                        if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                        {
                                            this.CALLAZA_p_Items.Item(col.ColumnName).CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena;
                                        }
                                        else if (callaza_i_dtDistinctPVZS != null && callaza_i_dtDistinctPVZS.Rows.Count > 0 && callaza_i_dtDistinctPVZS.Select("ItemOUT ='" + col.ColumnName.Substring(0, col.ColumnName.Length - 1) + "'").Length == 0)
                                        {
                                            this.CALLAZA_p_Items.Item(col.ColumnName).CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena;
                                        }
                                    }

                                    // podmienka, že existuje zúčtovacia mena 
                                    if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                                    {
                                        // The last UID character gives the column: 1 and 2 show
                                        // the company currency, and 3 and 4 show the system
                                        // currency.
                                        string t = col.ColumnName.Substring(col.ColumnName.Length - 1, 1);

                                        if (t == "1" || t == "2")
                                        {
                                            this.CALLAZA_p_Items.Item(col.ColumnName).CALLAZA_p_SboItem.Visible = true;
                                            
                                            if (!this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                                            {
                                                // With only the company currency, its columns are
                                                // widened to 180 to fill the space left by the
                                                // hidden system columns.
                                                this.CALLAZA_p_Items.Item(col.ColumnName).CALLAZA_p_SboItem.Width = 180;                                                
                                            }
                                        }
                                    }

                                    // podmienka, že existuje systémová mena  
                                    if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                                    {
                                        string t = col.ColumnName.Substring(col.ColumnName.Length - 1, 1);

                                        if (t == "3" || t == "4")
                                        {
                                            this.CALLAZA_p_Items.Item(col.ColumnName).CALLAZA_p_SboItem.Visible = true;

                                            if (!this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                                            {
                                                // With only the system currency, its columns are
                                                // moved 93 to the left and widened to 180 so they
                                                // fill the place of the hidden company columns. This
                                                // runs once per load, because each run shifts Left
                                                // again.
                                                this.CALLAZA_p_Items.Item(col.ColumnName).CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items.Item(col.ColumnName).CALLAZA_p_SboItem.Left - 93;
                                                this.CALLAZA_p_Items.Item(col.ColumnName).CALLAZA_p_SboItem.Width = 180;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // deaktivácia button v prípade nezaokrúhľovania
                        if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena || ! this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie)
                        {
                            // Saving and loading are allowed only in the company currency with
                            // rounding. Printing is blocked only by the system currency flag.
                            this.CALLAZA_p_Items.Item("CALLAZA_BUPO").CALLAZA_p_SboItem.Enabled = false;
                            this.CALLAZA_p_Items.Item("CALLAZA_BUS").CALLAZA_p_SboItem.Enabled = false;
                            this.CALLAZA_p_Items.Item("CALLAZA_BNS").CALLAZA_p_SboItem.Enabled = false;
                        }

                        // len v cudzej mene nie je možné tlačiť
                        if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                        {
                            this.CALLAZA_p_Items.Item("CALLAZA_BPRNT").CALLAZA_p_SboItem.Enabled = false;
                        }

                        // zobrazenie položiek menovo
                        if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena && this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                        {
                            // The four header items follow the same currency flags as the value
                            // columns: EMx1 belongs to the company currency and EMx2 to the system
                            // currency.
                            this.CALLAZA_p_Items.Item("CALLAZA_EM11").CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM12").CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM21").CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM22").CALLAZA_p_SboItem.Visible = true;
                        }
                        else
                        {
                            if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                            {
                                this.CALLAZA_p_Items.Item("CALLAZA_EM12").CALLAZA_p_SboItem.Visible = true;
                                this.CALLAZA_p_Items.Item("CALLAZA_EM22").CALLAZA_p_SboItem.Visible = true;
                            }
                            if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                            {
                                this.CALLAZA_p_Items.Item("CALLAZA_EM11").CALLAZA_p_SboItem.Visible = true;
                                this.CALLAZA_p_Items.Item("CALLAZA_EM21").CALLAZA_p_SboItem.Visible = true;
                                // The company headers are widened to 180 to match the widened
                                // value columns when the company currency is shown alone.
                                this.CALLAZA_p_Items.Item("CALLAZA_EM11").CALLAZA_p_SboItem.Width = 180;
                                this.CALLAZA_p_Items.Item("CALLAZA_EM21").CALLAZA_p_SboItem.Width = 180;
                            }
                        }

                        // When the parent's data source is "3" and it names a file, the "_VV" part
                        // of the statement is loaded from that file at once.
                        if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_UdajePO == "3" && !this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_File.Equals(string.Empty))
                        {
                            CALLAZA_m_LoadVykazZSVV();
                        }
                        
                        // The form always opens on the first pane, even after
                        // CALLAZA_m_LoadVykazZSVV has run.
                        this.CALLAZA_p_SboForm.PaneLevel = 1;
                    }
                }

            }
            catch (Exception exc)
            {
                
                throw exc;
            }

        }

        /// <summary>
        /// Load values of PVZS from SQL
        /// <para>
        /// Načítanie dát PVZS zo SQL
        /// </para>
        /// </summary>
        /// <param name="callaza_a_sTemplateVZS">name of template/názov šablóny</param>
        private void CALLAZA_m_GetValuesPVZS(string callaza_a_sTemplateVZS)
        {
            try
            {
                // The procedure takes a single parameter, the template name.
                ArrayList lstPar = new ArrayList();
                lstPar.Add(callaza_a_sTemplateVZS);

                // The procedure name is built from the add-on's prefix and code, for example "sp_"
                // + prefix + code + "_vykazZiSt2003sk_1_Ptab".
                CALLAZA_ResultSP ResSP = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_vykazZiSt2003sk_1_Ptab", lstPar, false);

                // On failure the tables and callaza_i_bValuesPVZS are left as they were, so the
                // next edit tries the fetch again.
                if (!ResSP.CALLAZA_p_IsError)
                {
                    callaza_i_dtValuesPVZS = ResSP.CALLAZA_p_ResultTable;
                    // Clone copies only the schema, so the distinct table starts empty and
                    // receives rows only through ImportRow below.
                    callaza_i_dtDistinctPVZS = callaza_i_dtValuesPVZS.Clone();

                    DataRow[] foundRows = callaza_i_dtValuesPVZS.Select();
                    string sKeyHodn = "";

                    // A row is imported each time column 2 differs from the row before it. Only
                    // neighbouring duplicates are dropped, so for column 2 values A, A, B, A the
                    // table gets A, B, A. The result is one row per target only when the procedure
                    // returns rows grouped by that column.
                    for (int i = 0; i < foundRows.Length; i++)
                    {
                        if (sKeyHodn != foundRows[i].ItemArray[2].ToString())
                        {
                            callaza_i_dtDistinctPVZS.ImportRow(foundRows[i]);
                            sKeyHodn = foundRows[i].ItemArray[2].ToString();
                        }
                    }

                    // Set only after both tables are filled. CALLAZA_m_LoadForm and
                    // CALLAZA_m_PrepocetHodnot check this flag to avoid a second fetch.
                    callaza_i_bValuesPVZS = true;
                }
                else
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ResSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }

            }
            catch (Exception exc)
            {
                
                throw exc;
            }
        }

        /// <summary>
        /// Print Vykaz ZS to FDF format
        /// <para>
        /// Tlač Výkazu ZS do FDF formatu
        /// </para>
        /// </summary>
        private void CALLAZA_m_PrintVykazZSFDF()
        {
            try
            {
                // The status text stays up while the FDF is generated, and finally clears it on
                // success and on failure.
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy callaza_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                // The template name is read from CALLAZA_ESAB, and the directories are the ones
                // set during the form load.
                callaza_clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Save Vykaz ZS to XML format
        /// <para>
        /// Uloženie Výkazu ZS do XML formatu
        /// </para>
        /// </summary>
        private void CALLAZA_m_SaveVykazZS()
        {
            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_SaveVykazZS_01"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                CALLAZA_Vykazy callaza_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                callaza_clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir);
                
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                // The status bar is cleared even when generation fails, before the exception
                // reaches the button handler.
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Save balance sheet to XML format
        /// <para>
        /// Uloženie účtovných výkazov vo formáte XML
        /// </para>
        /// </summary>
        private void CALLAZA_m_SaveVykazZSVV()
        {
            // The accounting statements use a template named after the main one with "_VV"
            // appended, for example "X" becomes "X_VV". No status text is shown for this export.
            string sTpl = this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_VV";

            try
            {                
                CALLAZA_Vykazy callaza_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                callaza_clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, sTpl, callaza_i_TemplateDir, callaza_i_OutputDir);
                
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Load Vykaz ZS from a xml file
        /// <para>
        /// Načítanie Výkazu ZS zo súboru xml 
        /// </para>
        /// </summary>
        private void CALLAZA_m_LoadVykazZS()
        {
            string sFile = string.Empty;
            string sOutputDir = string.Empty;

            try
            {
                // The dialog opens in the configured output directory when one is set and exists,
                // and in the add-on reports directory when none is set.
                sOutputDir = this.CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                // Vyplne vo vykazov nacitaj zo suboru xml
                if (sOutputDir.Equals(string.Empty))
                {
                    // The suggested file name is a localized text with ".xml" appended, and the
                    // dialog filters on xml.
                    sFile = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml", null);
                }
                else if (this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(sOutputDir))
                {
                    sFile = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(sOutputDir + "\\", CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml", null);
                }
                else
                {
                    // The missing directory is put into the localized message in place of %par1%.
                    // sFile stays empty, so nothing is loaded.
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", sOutputDir), 1, "", "", "");
                }

                // An empty result, from a cancelled dialog or a missing directory, skips loading
                // but still runs the finally block.
                if (!sFile.Equals(string.Empty))
                {
                    // Pressing the first folder brings pane 1 forward before CALLAZA_ESAB is
                    // clicked.
                    this.CALLAZA_p_Items.Item("CALLAZA_FS1").CALLAZA_m_Click();
                    // CALLAZA_ESAB is locked by the form load. It is enabled here so it can take
                    // the click, and it is locked again in finally.
                    this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = true;
                    this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_m_Click();

                    this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadVykazZS_01"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                    // The form is frozen while CALLAZA_Vykazy writes the values, so the screen is
                    // redrawn once in finally instead of after each item.
                    this.CALLAZA_p_SboForm.Freeze(true);

                    CALLAZA_Vykazy callaza_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                    // Loading takes the template from CALLAZA_ESAB, so the file must match the
                    // template shown there.
                    callaza_clsVykazy.CALLAZA_m_LoadVykaz(this, this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, sFile);
                                       
                }

            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                // The finally block runs even when no file was chosen, so focus always ends on
                // CALLAZA_EICO and CALLAZA_ESAB always ends disabled.
                this.CALLAZA_p_SboForm.Freeze(false);
                // Focus is moved away before CALLAZA_ESAB is disabled, because the UI API does not
                // allow disabling the item that has focus.
                this.CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_m_Click();
                this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = false;
                this.CALLAZA_p_SboForm.Update();
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Load Vykaz ZS from a xml file
        /// <para>
        /// Načítanie Výkazu ZS zo súboru xml 
        /// </para>
        /// </summary>
        private void CALLAZA_m_LoadVykazZSVV()
        {
            // Same "_VV" template naming as CALLAZA_m_SaveVykazZSVV. It uses the template the form
            // load has just put into CALLAZA_ESAB.
            string sTpl = this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_VV";

            try
            {
                // The file comes from the parent, so no dialog is shown. CALLAZA_m_LoadForm calls
                // this only when that path is not empty.
                string sFile = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_File;

                this.CALLAZA_p_Items.Item("CALLAZA_FS1").CALLAZA_m_Click();
                this.CALLAZA_p_SboForm.Freeze(true);

                CALLAZA_Vykazy callaza_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                // Loads the file into this form while it is frozen. Any exception is passed on to
                // CALLAZA_m_LoadForm after the finally block.
                callaza_clsVykazy.CALLAZA_m_LoadVykaz(this, sTpl, sFile);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                this.CALLAZA_p_SboForm.Freeze(false);
                // Focus ends on CALLAZA_EICO, as it does after CALLAZA_m_LoadVykazZS.
                this.CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_m_Click();
                this.CALLAZA_p_SboForm.Update();
            }
        }

        /// <summary>
        /// Calculation adjustment
        /// <para>
        /// Prepočet hodnoty
        /// </para>
        /// </summary>
        /// <param name="callaza_a_sItemUID">item name/názov položky</param>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            // lstMember holds the item keys changed at the current level, and lstMemberNext
            // collects the sum targets found at that level.
            ArrayList lstMember = new ArrayList();
            ArrayList lstMemberNext = new ArrayList();
            // The last character of the edited item's UID is kept as a suffix and reused for every
            // row it recalculates. It selects the currency or column variant, so an edit in one
            // column only recalculates sums in that same column. For example, an edit of
            // "CALLAZA_E012" gives the suffix "2".
            string sDiacr = callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);
            string sKeyHodn = "";
            string sItem = "";
            double dbSum = 0;
            // sPredHodn is the last target handled while scanning for one member, so a target
            // matched twice in a row is calculated only once.
            string sPredHodn = "";
            bool bFrozen = false;
            
            try
            {

                // Uses the rules loaded during the form load when they exist, and fetches them
                // otherwise. CALLAZA_p_ParentFormFDPVZS is dereferenced here, so this path expects
                // a parent.
                if (!callaza_i_bValuesPVZS)
                {
                    CALLAZA_m_GetValuesPVZS(this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS);
                }

                // When the fetch failed or returned no rules, the edit is kept as typed and no
                // sums change.
                if (callaza_i_dtValuesPVZS != null && callaza_i_dtValuesPVZS.Rows.Count > 0)
                {
                    this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                    this.CALLAZA_p_SboForm.Freeze(true);
                    bFrozen = true;

                    lstMember.Add(callaza_a_sItemUID);

                    // Breadth-first pass: each level recalculates the sums that depend on the keys
                    // changed at the level before, and the loop stops once a level finds no
                    // target. For example, with rules R10 = +R01 -R02 and R20 = +R10 and suffix 1,
                    // editing R011 first sets R101 = R011 - R021, and the next level then sets
                    // R201 = R101.
                    while (lstMember.Count > 0)
                    {
                        lstMemberNext.Clear();
                        foreach (object objMember in lstMember)
                        {
                            sPredHodn = "";
                            foreach (DataRow drHodnot in callaza_i_dtValuesPVZS.Rows)
                            {
                                // A rule matches when the member string contains the rule's source
                                // key in column 4. The first member is a full UID with its suffix
                                // and later members are bare keys, and containment matches both.
                                if (objMember.ToString().IndexOf(drHodnot.ItemArray[4].ToString()) > -1 && drHodnot.ItemArray[2].ToString() != sPredHodn)
                                {
                                    sPredHodn = drHodnot.ItemArray[2].ToString();
                                    // The sum is written to the target key plus the suffix, so it
                                    // stays in the edited column.
                                    sItem = drHodnot.ItemArray[2].ToString() + sDiacr;
                                    // The target is queued without a suffix, so at the next level
                                    // it is matched against rule source keys like any other key.
                                    lstMemberNext.Add(drHodnot.ItemArray[2].ToString());
                                    dbSum = 0;
                                    // Every rule of this target is summed again from the current
                                    // item values, not only the edited one, so the result does not
                                    // depend on earlier sums. Rules whose sign in column 3 is
                                    // neither + nor - are ignored.
                                    foreach (DataRow drHodnotNext in callaza_i_dtValuesPVZS.Rows)
                                    {
                                        if (drHodnotNext.ItemArray[2].ToString() == drHodnot.ItemArray[2].ToString())
                                        {
                                            sKeyHodn = drHodnotNext.ItemArray[4].ToString() + sDiacr;

                                            switch (drHodnotNext.ItemArray[3].ToString())
                                            {
                                                case "+":
                                                    dbSum = dbSum + base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(sKeyHodn).CALLAZA_p_ValueConverted);
                                                    break;
                                                case "-":
                                                    dbSum = dbSum - base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(sKeyHodn).CALLAZA_p_ValueConverted);
                                                    break;
                                            }
                                        }
                                    }
                                    // Writing the sum before the next level starts lets higher
                                    // sums read the new subtotal.
                                    this.CALLAZA_p_Items.Item(sItem).CALLAZA_p_ValueConverted = dbSum.ToString();
                                    dbSum = 0;
                                }

                            }
                        }
                        lstMember.Clear();
                        // The next level works on a copy of the targets, because lstMemberNext is
                        // cleared at the start of each pass.
                        lstMember = (ArrayList)lstMemberNext.Clone();
                    }

                    // Unfreezing here is skipped if an exception is thrown above; the finally
                    // block then unfreezes the form.
                    this.CALLAZA_p_SboForm.Freeze(false);
                    bFrozen = false;

                    // Update redraws the form once after all levels are written.
                    this.CALLAZA_p_SboForm.Update();
                    this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
                }

            }
            catch (Exception exc)
            {
                
                throw exc;
            }
            finally
            {
                if (bFrozen)
                {
                    this.CALLAZA_p_SboForm.Freeze(false);
                }
            }
        }
    }
}
