/*
 * Shows values taken from its parent CALLAZA_FDPDPH form and recalculates dependent amounts when
 * the user edits them. An SQL command text read from the add-on's XML source gets its placeholders
 * filled in stages: prefix and add-on code at construction, time stamp, form number and procedure
 * name on load, and the action value only on close. Loading copies the parent's settings and
 * result tables into fields and items, and fetches the formula table by stored procedure. Edits to
 * CALLAZA_EP items drive CALLAZA_m_PrepocetHodnot, which works against a snapshot of old values;
 * buttons print document lists or open CALLAZA_FZDDPH for one line.
 */
namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FDDPHPL14 : CALLAZA.Base.Form.CALLAZA_Form
    {
        public CALLAZA_FDDPHPL14(CALLAZA.LEGVYKAZY.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Every text field starts as an empty string, so the public properties return ""
            // rather than null until CALLAZA_m_LoadForm fills them.
            this.callaza_i_sErrMsg = string.Empty;
            this.callaza_i_TemplateDphDir = "";
            this.callaza_i_OutputFdfDir = "";
            this.callaza_i_sCasovaZnacka = "";
            this.callaza_i_sMenaSablony = "";
            this.callaza_i_sDatumOd = "";
            this.callaza_i_sDatumDo = "";
            this.callaza_i_sRiadok = "";
            this.callaza_i_sPrepocetCM = "";
            this.callaza_i_sZdanObdob = "";
            this.callaza_i_sSelectExecDPHCM = "";
            // The add-on must be stored before CALLAZA_m_SettingFormSelects runs, because
            // CALLAZA_p_AddOn and CALLAZA_p_Bussiness both read it through this field.
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
            // The parent is resolved here so that CALLAZA_m_LoadForm can read its settings and
            // result tables later.
            this.CALLAZA_m_SettingParentForms();
            this.CALLAZA_m_SettingFormSelects();
        }

        // <summary>
        // Setting parent forms
        // </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            // settings parent forms
            if (this.CALLAZA_p_ParentObject != null)
            {
                // The parent is recognised by its full type name. Any other parent leaves
                // callaza_i_clsFDPDPH null, and loading the form then fails at the first access to
                // it.
                if (this.CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH")
                {
                    this.callaza_i_clsFDPDPH = (CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH)this.CALLAZA_p_ParentObject;
                }
            }
        }

        /// <summary>
        /// Setting SQL commands
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            // Reads SQL text number 1 from the form's XML source. The text is kept as a template
            // whose placeholders are filled later, and it is not run here.
            this.callaza_i_sSelectExecDPHCM = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
            // For example, a prefix namespace X and add-on code Y turn each
            // PrefixNamespaceAddOnCode in the text into XY.
            this.callaza_i_sSelectExecDPHCM = this.callaza_i_sSelectExecDPHCM.Replace("PrefixNamespaceAddOnCode", this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
        }

        /// <summary>
        /// p_AddOn
        /// </summary>
        public CALLAZA.LEGVYKAZY.CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return this.callaza_i_clsAddOn; }
        }

        /// <summary>
        /// p_Bussiness
        /// </summary>
        public CALLAZA.LEGVYKAZY.CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        public CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH CALLAZA_p_ParentFormFDPDPH
        {
            get { return this.callaza_i_clsFDPDPH; }
        }

        public string CALLAZA_p_DatumOd
        {
            get { return this.callaza_i_sDatumOd; }
        }

        public string CALLAZA_p_DatumDo
        {
            get { return this.callaza_i_sDatumDo; }
        }

        public string CALLAZA_p_Riadok
        {
            get { return this.callaza_i_sRiadok; }
        }

        public string CALLAZA_p_PrepocetCM
        {
            get { return this.callaza_i_sPrepocetCM; }
        }

        public string CALLAZA_p_ZdanObdobie
        {
            get { return this.callaza_i_sZdanObdob; }
        }

        /// <summary>
        /// Always empty; it is passed as the month argument to both document-list prints, next to
        /// the quarter and year read from the form.
        /// </summary>
        public string CALLAZA_p_Mesiac
        {
            get { return ""; }
        }

        /// <summary>
        /// Read from the CALLAZA_EZOS item at each call, so a print uses the value shown at that
        /// moment.
        /// </summary>
        public string CALLAZA_p_Kvartal
        {
            get
            {
                return base.CALLAZA_p_Items.Item("CALLAZA_EZOS").CALLAZA_p_ValueConverted;
            }
        }

        public string CALLAZA_p_Rok
        {
            get
            {
                return base.CALLAZA_p_Items.Item("CALLAZA_EZOR").CALLAZA_p_ValueConverted;
            }
        }

        public string CALLAZA_p_NazovFirmy
        {
            get { return base.CALLAZA_p_Items.Item("CALLAZA_ECN").CALLAZA_p_Value; }
        }

        /// <summary>
        /// Always empty; the prints receive it as the address.
        /// </summary>
        public string CALLAZA_p_Adresa
        {
            get { return ""; }
        }

        public string CALLAZA_p_CasovaZnacka
        {
            get { return this.callaza_i_sCasovaZnacka; }
        }

        public int CALLAZA_p_FormNumber
        {
            get { return this.callaza_i_iFormNumber; }
        }

        public string CALLAZA_p_MenaSablony
        {
            get { return this.callaza_i_sMenaSablony; }
        }

        // <summary>
        // inicializacia formulara
        // event FormLoad
        // </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            this.CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// event FormClose
        /// action "FALSE" - after procedure
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="BubbleEvent"></param>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Uvolni zaznam o aktualnom stave dokladov. Tym sa povoli prepocet o pracovnici danych dokladov pre iny pripad.
            string sSelect = this.callaza_i_sSelectExecDPHCM;
            // The match includes the closing quote, so DPH_1 becomes DPH_13 and DPHCM_1 becomes
            // DPHCM_13 only where the name ends right before a quote. If loading stopped before
            // callazaProcName was replaced, neither call changes anything.
            sSelect = sSelect.Replace("DPH_1\"", "DPH_13\"");
            sSelect = sSelect.Replace("DPHCM_1\"", "DPHCM_13\"");
            // The replacements work on a local copy, so callaza_i_sSelectExecDPHCM keeps its
            // callaza_Akcia placeholder. In the shown code the command runs only here, with action
            // value 3, and its returned table is not used.
            this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect.Replace("callaza_Akcia", "3"));

            // An exception from the command propagates before the base close handler runs.
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // The two tab buttons switch the pane. They then reach the prefix check below,
                // which clears the line id because their UIDs do not start with CALLAZA_BP.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FDPH1":
                        base.CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FDPH2":
                        base.CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                }

                /* Zistenie, ci je stlačeny button CALLAZA_BP */
                if (pVal.ItemUID.Length >= 6)
                {
                    if (pVal.ItemUID.StartsWith("CALLAZA_BP"))
                    {
                        // The line id taken from the button UID becomes CALLAZA_p_Riadok and is
                        // read by the child form opened next. Any other button clears it.
                        this.callaza_i_sRiadok = pVal.ItemUID.Substring(9, pVal.ItemUID.Length - 9);
                        this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDDPH", this, true);
                    }
                    else
                    {
                        // Ak je hodnota pes mimo buttonu CALLAZA_BP, tak sa hodnota je vynulovana
                        this.callaza_i_sRiadok = "";
                    }
                }

            }
            catch (System.Exception callaza_Error)
            {
                // Errors, including those from creating the child form, end as a message box
                // instead of propagating.
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_Error.Message);
            }
            finally
            {
                // Run in finally so that BubbleEvent is always assigned and the base handler runs
                // whether or not the switch or the form creation failed.
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        // <summary>
        // Zachytenie udalosti o stlačení tlačítok
        // CALLAZA_BZD : tlač zoznamu dokladov
        // CALLAZA_BZPD : tlač zoznamu prepočítaných dokladov
        // </summary>
        // <param name="pVal"></param>
        // <param name="BubbleEvent"></param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Printing runs after the press has been handled. Exceptions from either print are not
            // caught here and skip the base call below.
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BZD":
                    this.CALLAZA_m_PrintZoznamDokladov();
                    break;
                case "CALLAZA_BZPD":
                    this.CALLAZA_m_PrintZoznamPrepocDokladov();
                    break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// VALVIDATE event
        /// After user action "FALSE"
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="BubbleEvent"></param>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Every validated item is flagged as changed, whether or not it takes part in
            // recalculation.
            this.CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueChanged = true;
            // The UID only has to contain CALLAZA_EP somewhere. Recalculation is attempted only
            // when the value actually changed.
            if (pVal.ItemUID.IndexOf("CALLAZA_EP", 0) > -1 && pVal.ItemChanged)
            {
                // The empty catch discards any exception in this block, including those rethrown
                // by CALLAZA_m_PrepocetHodnot. No message appears, the base handler still runs,
                // and by then the recalculation has already unfrozen the form.
                try
                {
                    int iCislo = int.Parse(pVal.ItemUID.Substring(6, 1));

                    this.CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                }
                catch
                {
                }
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #region metody triedy

        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar icons are switched off for this form.
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // These three parent values fill the placeholders below and are also passed to the
                // document-list prints.
                this.callaza_i_iFormNumber = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_FormNumber;
                this.callaza_i_sCasovaZnacka = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_CasovaZnacka;
                this.callaza_i_sMenaSablony = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_MenaSablony;
                // For example, a form number of 3 turns each callaza_FormNumber in the command
                // text into 3.
                this.callaza_i_sSelectExecDPHCM = this.callaza_i_sSelectExecDPHCM.Replace("callaza_Znacka", this.callaza_i_sCasovaZnacka);
                this.callaza_i_sSelectExecDPHCM = this.callaza_i_sSelectExecDPHCM.Replace("callaza_FormNumber", this.callaza_i_iFormNumber.ToString());
                // The procedure name depends on the parent's MenaSablony value. If it equals the
                // add-on's local currency, the name is DPH_1 and CALLAZA_BZPD is shown and
                // enabled. Any other value gives DPHCM_1 and hides and disables it. These are the
                // two names the close handler later swaps.
                if (this.callaza_i_sMenaSablony == this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    this.callaza_i_sSelectExecDPHCM = this.callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPH_1");
                    this.CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", true);
                    this.CALLAZA_p_Items.Item("CALLAZA_BZPD").CALLAZA_p_SboItem.Visible = true;
                }
                else
                {
                    this.callaza_i_sSelectExecDPHCM = this.callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPHCM_1");
                    this.CALLAZA_p_Items.Item("CALLAZA_BZPD").CALLAZA_p_SboItem.Visible = false;
                    this.CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);
                }

                System.Data.DataRow rowDPH = null;

                // Nastavenie udajov pre formular
                this.callaza_i_TemplateDphDir = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;

                this.callaza_i_OutputFdfDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                if (this.CALLAZA_p_ParentFormFDPDPH != null)
                {
                    // When the parent's rounding flag is off, the precision comes from the admin
                    // setting TotalsAccuracy and CALLAZA_BXML is disabled. When it is on,
                    // precision is fixed at 2 and CALLAZA_BXML keeps its state.
                    if (!this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie)
                    {
                        string sValue = "";

                        // Nacitanie zakladneho nastavenia pre zaokruhlovanie
                        this.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref sValue);
                        // int.Parse throws on a non-numeric setting, which aborts the load through
                        // the rethrow below.
                        this.callaza_i_iTotalsAccuracy = int.Parse(sValue);
                        this.CALLAZA_p_Items.Item("CALLAZA_BXML").CALLAZA_p_SboItem.Enabled = false;
                    }
                    else
                    {
                        this.callaza_i_iTotalsAccuracy = 2;
                    }

                    // Nacitanie zakladneho nastavenia pre prepocet DPH
                    if (!this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_PrepocetCM)
                    {
                        this.callaza_i_sPrepocetCM = "N";
                    }
                    else
                    {
                        this.callaza_i_sPrepocetCM = "Y";
                    }

                    this.callaza_i_sDatumOd = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumOd;
                    this.callaza_i_sDatumDo = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumDo;

                    this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH;
                    // The name is read back from the item after assignment, so it holds whatever
                    // the item stores. It becomes the parameter of the formula-table procedure and
                    // of the prints.
                    this.callaza_i_sTemplateDPHNazovProc = this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value;
                    this.callaza_i_sZdanObdob = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ZdanObdobie;

                    if (this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH != null)
                    {
                        // Only the first result row is used. Each column whose name equals an item
                        // UID sets that item; for example, a column named CALLAZA_E10 fills item
                        // CALLAZA_E10. Columns without a matching item are ignored.
                        if (this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows.Count > 0)
                        {
                            rowDPH = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows[0];
                            foreach (System.Data.DataColumn dtCol in rowDPH.Table.Columns)
                            {
                                if (this.CALLAZA_p_Items.CALLAZA_m_Contains(dtCol.ColumnName))
                                {
                                    this.CALLAZA_p_Items.Item(dtCol.ColumnName).CALLAZA_p_ValueConverted = rowDPH[dtCol.ColumnName].ToString();
                                }
                            }
                        }
                    }
                }

                // The old-values table must exist before CALLAZA_m_NacitanieHodnot and
                // CALLAZA_m_PrepocetHodnot run, because both read or write it.
                this.callaza_i_dtValuesItemsOld = new System.Data.DataTable("ValuesItemsOld");
                this.callaza_i_dtValuesItemsOld.Columns.Add("ItemUID", typeof(string));
                this.callaza_i_dtValuesItemsOld.Columns.Add("Value", typeof(string));

                /* Naplnanie hodnot do data table */
                this.CALLAZA_m_NacitanieHodnot();

                // The formula table is fetched once per form. If the procedure failed,
                // CALLAZA_m_PrepocetHodnot tries again on the next edit.
                if (!this.callaza_i_bValuesPtab)
                {
                    /* Nacitanie hodnot do data table pre vypocty */
                    this.CALLAZA_m_GetValuesPtab(this.callaza_i_sTemplateDPHNazovProc);
                }

                // Kontrola, ci nejake udaje existuju pre detail pre prvy riadok, Ak ano, napln formulár
                if (this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2 != null)
                {
                    if (this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows.Count > 0)
                    {
                        rowDPH = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows[0];
                        // Every row of the detail table is applied, not only the first. Kolonka
                        // gives the line number, so the target item is "CALLAZA_E" plus that
                        // value.
                        foreach (System.Data.DataRow row in rowDPH.Table.Rows)
                        {
                            // A row with Kolonka P5 and Hodnota 120 sets item CALLAZA_EP5 to 120.
                            // Rows whose Kolonka matches no item are skipped.
                            if (this.CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_E" + row["Kolonka"].ToString()))
                            {
                                this.CALLAZA_p_Items.Item("CALLAZA_E" + row["Kolonka"].ToString()).CALLAZA_p_ValueConverted = row["Hodnota"].ToString();
                            }
                        }
                    }
                }
            }
            catch (System.Exception callaza_Error)
            {
                // Any failure while loading is passed on to the caller of the load event.
                throw callaza_Error;
            }
        }

        private void CALLAZA_m_GetValuesPtab(string callaza_a_sTemplateDPH)
        {
            try
            {
                System.Collections.ArrayList lstParameters = new System.Collections.ArrayList();
                lstParameters.Add(callaza_a_sTemplateDPH);
                // The procedure name is sp_ followed by the prefix namespace, the add-on code and
                // _DPH_Ptab. Its only parameter is the template name.
                var clsResult = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DPH_Ptab", lstParameters, false);

                if (!clsResult.CALLAZA_p_IsError)
                {
                    this.callaza_i_dtValuesPtab = clsResult.CALLAZA_p_ResultTable;
                    // The flag is set only on success, so a failed call leaves
                    // callaza_i_dtValuesPtab unchanged and allows a retry.
                    this.callaza_i_bValuesPtab = true;
                }
                else
                {
                    // The error is shown but not thrown, so the caller continues.
                    // CALLAZA_m_PrepocetHodnot then finds no formula table and only refreshes the
                    // snapshot.
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsResult.CALLAZA_p_ErrorDescription);
                }
            }
            catch (System.Exception callaza_Error)
            {
                throw callaza_Error;
            }
        }

        /// <summary>
        /// Generates the fdf report from the template named in CALLAZA_ESAB. It passes this form
        /// itself, with the add-on's templates directory as source and its reports directory as
        /// output.
        /// </summary>
        private void CALLAZA_m_PrintDPH()
        {
            try
            {
                // The status text is shown before the report work and cleared in the finally
                // block, even when generation fails.
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                var tlcVykazy = new CALLAZA.LEGVYKAZY.CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                tlcVykazy.CALLAZA_m_GenerujVykaz(CALLAZA.LEGVYKAZY.CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, this.callaza_i_TemplateDphDir, this.callaza_i_OutputFdfDir);
            }
            catch (System.Exception callaza_Error)
            {
                throw callaza_Error;
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                var tlcMsc = new CALLAZA.LEGVYKAZY.CALLAZA_TlacDPHZoznamDokladov(this.CALLAZA_p_Bussiness);
                tlcMsc.CALLAZA_p_TemplateDPH = this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value;
                tlcMsc.CALLAZA_p_NazovFirmy = this.CALLAZA_p_NazovFirmy;
                tlcMsc.CALLAZA_p_Adresa = this.CALLAZA_p_Adresa;
                // Both document-list prints use the fixed values PL here and PLN in the call
                // below.
                tlcMsc.CALLAZA_p_StatSablony = "PL";
                tlcMsc.CALLAZA_p_FormNumber = this.callaza_i_iFormNumber;
                tlcMsc.CALLAZA_p_CasovaZnacka = this.callaza_i_sCasovaZnacka;
                // Dates, the procedure name and the period come from values copied at load.
                // Quarter and year are read from the form at this moment, and the month and the
                // last argument are empty.
                tlcMsc.CALLAZA_m_TlacDPHZoznamDokladov(this.callaza_i_sDatumOd, this.callaza_i_sDatumDo, this.callaza_i_sTemplateDPHNazovProc
                    , this.callaza_i_sPrepocetCM, this.CALLAZA_p_ZdanObdobie, this.CALLAZA_p_Mesiac, this.CALLAZA_p_Kvartal, this.CALLAZA_p_Rok, "PLN", "");
            }
            catch (System.Exception callaza_Error)
            {
                throw callaza_Error;
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        private void CALLAZA_m_PrintZoznamPrepocDokladov()
        {
            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                // Same set-up as CALLAZA_m_PrintZoznamDokladov, except that the print call takes
                // no PrepocetCM argument.
                var tlcMsc = new CALLAZA.LEGVYKAZY.CALLAZA_TlacDPHZoznamPrepocDokladov(this.CALLAZA_p_Bussiness);
                tlcMsc.CALLAZA_p_TemplateDPH = this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value;
                tlcMsc.CALLAZA_p_NazovFirmy = this.CALLAZA_p_NazovFirmy;
                tlcMsc.CALLAZA_p_Adresa = this.CALLAZA_p_Adresa;
                tlcMsc.CALLAZA_p_StatSablony = "PL";
                tlcMsc.CALLAZA_p_FormNumber = this.callaza_i_iFormNumber;
                tlcMsc.CALLAZA_p_CasovaZnacka = this.callaza_i_sCasovaZnacka;
                tlcMsc.CALLAZA_m_TlacDPHZoznamPrepocDokladov(this.callaza_i_sDatumOd, this.callaza_i_sDatumDo, this.callaza_i_sTemplateDPHNazovProc
                     , this.CALLAZA_p_ZdanObdobie, this.CALLAZA_p_Mesiac, this.CALLAZA_p_Kvartal, this.CALLAZA_p_Rok, "PLN", "");
            }
            catch (System.Exception callaza_Error)
            {
                throw callaza_Error;
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Refills the old-values table from the current item values. CALLAZA_m_PrepocetHodnot
        /// reads it as ItemINold, ItemINZold and ItemOUTold and compares new results against it.
        /// </summary>
        private void CALLAZA_m_NacitanieHodnot()
        {
            try
            {
                // Clearing first means each call replaces the whole snapshot instead of adding
                // duplicate rows for the same UID.
                this.callaza_i_dtValuesItemsOld.Clear();
                this.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                System.Data.DataRow dtRow;
                foreach (CALLAZA.Base.Form.CALLAZA_Item item in this.CALLAZA_p_Items)
                {
                    // Only items whose UID contains CALLAZA_EP are considered, the same filter the
                    // validate handler uses. The inner catch skips a failure for one item and the
                    // loop moves on.
                    if (item.CALLAZA_p_SboItem.UniqueID.IndexOf("CALLAZA_EP") > -1)
                    {
                        try
                        {
                            int n = int.Parse(item.CALLAZA_p_SboItem.UniqueID.Substring(6, 1));

                            dtRow = this.callaza_i_dtValuesItemsOld.NewRow();
                            dtRow["ItemUID"] = item.CALLAZA_p_SboItem.UniqueID;
                            dtRow["Value"] = item.CALLAZA_p_ValueConverted;
                            this.callaza_i_dtValuesItemsOld.Rows.Add(dtRow);
                        }
                        catch 
                        {
                        }
                    }
                }
            }
            catch (System.Exception callaza_Error)
            {
                throw callaza_Error;
            }        
        }

        /// <summary>
        /// Recalculates, round by round, every item that depends on callaza_a_sItemUID. Each round
        /// takes a list of input UIDs and runs the formula rows whose ItemIN matches, writing each
        /// result to its ItemOUT. Each output whose value differs from the snapshot goes into the
        /// next round's list. The loop ends only when a round queues nothing.
        /// </summary>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            System.Collections.ArrayList alItems = new System.Collections.ArrayList();
            System.Collections.ArrayList alItemsNew = new System.Collections.ArrayList();
            string sItemOUT = "";
            string sFormul = string.Empty;
            string sItemINold = string.Empty;
            string sItemINZ = string.Empty;
            string sItemOUTold = string.Empty;
            double dblReturn;
            double dblValue;
            bool blUpdate = false;
            bool blFrozen = false;

            try
            {
                // Fetched here as well in case the load-time call failed.
                if (!this.callaza_i_bValuesPtab)
                {
                    /* Nacitanie hodnot do data table pre vypocty */
                    this.CALLAZA_m_GetValuesPtab(this.callaza_i_sTemplateDPHNazovProc);
                }

                if (this.callaza_i_dtValuesPtab != null)
                {
                    if (this.callaza_i_dtValuesPtab.Rows.Count > 0)
                    {
                        this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                        // Freezing lets the form redraw once after many item writes. blFrozen
                        // records the freeze so that the catch knows whether to unfreeze.
                        this.CALLAZA_p_SboForm.Freeze(true);
                        blFrozen = true;
                        /* Naplnenie item kolekcie aktualnou hodnotou */
                        alItems.Add(callaza_a_sItemUID);
                        while (alItems.Count > 0)
                        {
                            alItemsNew.Clear();
                            foreach (string sItemIN in alItems)
                            {
                                // The empty UID stands for the rows with no input item. Processing
                                // it sets blUpdate, so that pass happens at most once per call.
                                if (sItemIN.Equals(string.Empty))
                                {
                                    blUpdate = true;
                                }
                                /* Priradenie Vzorca k number itemu - prva while */
                                foreach (System.Data.DataRow itemptab in this.callaza_i_dtValuesPtab.Select("ItemIN='" + sItemIN + "'", "IDRiadku"))
                                {
                                    sItemOUT = itemptab["ItemOUT"].ToString();
                                    if (!itemptab["Vzorec"].ToString().Equals(string.Empty))
                                    {
                                        sItemINold = string.Empty;
                                        sItemOUTold = string.Empty;
                                        sItemINZ = string.Empty;
                                        if (!sItemIN.Equals(string.Empty))
                                        {
                                            // Each UID used as input or output needs a row in the
                                            // old-values table. Otherwise indexing [0] throws and
                                            // the catch aborts the whole recalculation.
                                            sItemINold = this.callaza_i_dtValuesItemsOld.Select("ItemUID='" + sItemIN + "'")[0]["Value"].ToString();
                                        }
                                        sItemOUTold = this.callaza_i_dtValuesItemsOld.Select("ItemUID='" + sItemOUT + "'")[0]["Value"].ToString();
                                        sFormul = itemptab["Vzorec"].ToString();
                                        // For rows without an input item, the ItemIN tokens stay
                                        // in the formula text unreplaced.
                                        if (!sItemIN.Equals(string.Empty))
                                        {
                                            // Longer tokens are replaced before the ones they
                                            // begin with: ItemINZold before ItemINZ and ItemIN,
                                            // ItemINold before ItemIN, and ItemOUTold before
                                            // ItemOUT. Replacing ItemIN first would turn ItemINold
                                            // into the value followed by old.
                                            if (sFormul.IndexOf("ItemINZold") > -1)
                                            {
                                                // The paired "Z" item is the input's own UID with Z
                                                // added, unless the UID already ends with a Z. So P5
                                                // pairs with P5Z, while P5Z pairs with itself.
                                                sItemINZ = this.callaza_i_dtValuesItemsOld.Select("ItemUID='" + sItemIN + (sItemIN.EndsWith("Z") == false ? "Z" : "") + "'")[0]["Value"].ToString();
                                                sFormul = sFormul.Replace("ItemINZold", CALLAZA_m_NumericLiteral(sItemINZ));
                                            }
                                            sFormul = sFormul.Replace("ItemINold", CALLAZA_m_NumericLiteral(sItemINold));
                                            if (sFormul.IndexOf("ItemINZ") > -1)
                                            {
                                                sFormul = sFormul.Replace("ItemINZ", CALLAZA_m_NumericLiteral(this.CALLAZA_p_Items.Item(sItemIN + (sItemIN.EndsWith("Z") == false ? "Z" : "")).CALLAZA_p_ValueConverted));
                                            }
                                            sFormul = sFormul.Replace("ItemIN", CALLAZA_m_NumericLiteral(this.CALLAZA_p_Items.Item(sItemIN).CALLAZA_p_ValueConverted));
                                        }
                                        sFormul = sFormul.Replace("ItemOUTold", CALLAZA_m_NumericLiteral(sItemOUTold));
                                        sFormul = sFormul.Replace("ItemOUT", CALLAZA_m_NumericLiteral(this.CALLAZA_p_Items.Item(sItemOUT).CALLAZA_p_ValueConverted));
                                        // Up to five extra item UIDs, held in columns Subst1 to
                                        // Subst5, are replaced by the current values of those
                                        // items. Empty columns are skipped.
                                        for (int cyklPoc = 1; cyklPoc <= 5; cyklPoc++)
                                        {
                                            if (!itemptab["Subst" + cyklPoc.ToString()].ToString().Equals(string.Empty))
                                            {
                                                // The "Z" form of a Subst token is replaced first,
                                                // because the bare token is its prefix. Only the
                                                // Z item's own value is put in its place.
                                                if (sFormul.IndexOf(itemptab["Subst" + cyklPoc.ToString()].ToString() + "Z") > -1)
                                                {
                                                    sFormul = sFormul.Replace(itemptab["Subst" + cyklPoc.ToString()].ToString() + "Z", CALLAZA_m_NumericLiteral(this.CALLAZA_p_Items.Item(itemptab["Subst" + cyklPoc.ToString()].ToString() + "Z").CALLAZA_p_ValueConverted));
                                                }
                                                sFormul = sFormul.Replace(itemptab["Subst" + cyklPoc.ToString()].ToString(), CALLAZA_m_NumericLiteral(this.CALLAZA_p_Items.Item(itemptab["Subst" + cyklPoc.ToString()].ToString()).CALLAZA_p_ValueConverted));
                                            }
                                        }

                                        // Take a formula such as SELECT ItemOUTold + ItemIN -
                                        // ItemINold AS OutValue, '' AS Message, with old input 10,
                                        // new input 15 and old output 100. The SQL run is SELECT
                                        // 100 + 15 - 10 ..., giving 105. Because 105 differs from
                                        // 100, the output is queued for the next round.
                                        var datRes = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sFormul);
                                        dblValue = double.Parse(sItemOUTold);
                                        // With no returned row the old output value is kept, so
                                        // the item is left unchanged and nothing is queued.
                                        dblReturn = datRes.Rows.Count > 0 ? double.Parse(datRes.Rows[0]["OutValue"].ToString()) : dblValue;
                                        if (datRes.Rows.Count > 0)
                                        {
                                            // A non-empty Message is shown to the user, but the
                                            // OutValue is still written.
                                            if (!datRes.Rows[0]["Message"].ToString().Equals(string.Empty))
                                            {
                                                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(datRes.Rows[0]["Message"].ToString());
                                            }
                                            this.CALLAZA_p_Items.Item(sItemOUT).CALLAZA_p_ValueConverted = datRes.Rows[0]["OutValue"].ToString();
                                        }
                                        // The comparison is against the snapshot taken before this
                                        // call, not against a value computed earlier in the same
                                        // call.
                                        if (dblValue != dblReturn)
                                        {
                                            alItemsNew.Add(sItemOUT);
                                        }
                                    }
                                }
                            }
                            alItems.Clear();
                            // A copy is taken because alItemsNew is cleared at the start of the
                            // next round.
                            alItems = (System.Collections.ArrayList)alItemsNew.Clone();
                            // When the chain of changed items runs out, one extra round with the
                            // empty UID runs the rows that have no input item. Their outputs can
                            // then start further rounds.
                            if (alItems.Count == 0 && !blUpdate && this.callaza_i_dtValuesPtab.Select("ItemIN=''", "IDRiadku").GetLength(0) > 0)
                            {
                                alItems.Add("");
                            }
                        }
                        // The form is unfrozen here on the normal path. An exception thrown inside
                        // the loop unfreezes it in the catch below.
                        this.CALLAZA_p_SboForm.Freeze(false);
                        blFrozen = false;
                        // Update redraws the form with all the values written while it was frozen.
                        this.CALLAZA_p_SboForm.Update();
                        this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
                    }
                }
                // The snapshot is refreshed after every recalculation, even when there was no
                // formula table, so the next edit is compared against the values now shown.
                this.CALLAZA_m_NacitanieHodnot();
            }
            catch (System.Exception callaza_Error)
            {
                // Unfreezes only if this call froze the form, then rethrows.
                if (blFrozen)
                {
                    this.CALLAZA_p_SboForm.Freeze(false);
                    this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
                }
                throw callaza_Error;
            }
        }

        /// <summary>
        /// Normalises a value into an invariant-culture number before it is pasted into SQL text.
        /// Null or empty is returned as is, which leaves nothing in place of the token. Text that
        /// is not a number throws FormatException and aborts the recalculation. For example, "
        /// 1,234.50 " becomes 1234.50 and -7 stays -7.
        /// </summary>
        private static string CALLAZA_m_NumericLiteral(string callaza_a_sValue)
        {
            if (string.IsNullOrEmpty(callaza_a_sValue))
            {
                return callaza_a_sValue;
            }
            decimal dValue;
            if (!decimal.TryParse(callaza_a_sValue.Trim(), System.Globalization.NumberStyles.Number | System.Globalization.NumberStyles.AllowExponent, System.Globalization.CultureInfo.InvariantCulture, out dValue))
            {
                throw new System.FormatException(callaza_a_sValue);
            }
            return dValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        #endregion
    }
}
