/*
 * Runs a DPH form for the CZ template in the SAP Business One UI. It copies the period, template,
 * currency and result data from its parent CALLAZA_FDPDPH form and fills its items from the
 * parent's result tables. When a user edits a CALLAZA_ER item, it recalculates dependent rows. The
 * constructor prepares two SQL texts from the add-on's XML source file, and the load and close
 * paths then fill further placeholders in the first. Recalculation follows a link table returned
 * by a stored procedure and compares against a snapshot of CALLAZA_ER values taken before each
 * edit. Buttons print document lists, open a row form, or write XML on a separate STA thread, and
 * the form cannot close while that thread's flag is set.
 */
namespace CALLAZA.LEGVYKAZY
{
    using System;
    using System.Collections;
    using System.Data;
    using System.Globalization;
    using System.Resources;
    using System.Xml.Schema;
    using System.Windows.Forms;
    using System.Threading;

    using Views = SAPbouiCOM;
    using Items = SAPbouiCOM;
    using CALLAZA.Base;
    using CALLAZA.Base.Func;
    using CALLAZA.Base.Form;
    using CALLAZA.Base.AddOn;
    using CALLAZA.Base.DataLib;
    using CALLAZA.Base.StoredProcs;

    public partial class CALLAZA_FDDPHCZ : CALLAZA_Form
    {   // konštruktor formulára
        /// <summary>
        /// Every text field starts empty except the output encoding, which starts as UTF8 and later
        /// goes to the XML writer. The add-on field is stored before the two setup calls because
        /// CALLAZA_m_SettingFormSelects reads it through CALLAZA_p_AddOn.
        /// </summary>
        public CALLAZA_FDDPHCZ(CALLAZA_AddOn callaza_a_clsAddOn,
            string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName,
            callaza_a_ParentObject)
        {
            this.callaza_i_sErrMsg = String.Empty;
            this.callaza_i_TemplateDphDir = "";
            this.callaza_i_OutputFdfDir = "";
            this.callaza_i_sTypVystupu = "UTF8";
            this.callaza_i_sCasovaZnacka = "";
            this.callaza_i_sMenaSablony = "";
            this.callaza_i_sDatumOd = "";
            this.callaza_i_sDatumDo = "";
            this.callaza_i_sRiadok = "";
            this.callaza_i_sPrepocetCM = "";
            this.callaza_i_sZdanObdob = "";
            this.callaza_i_sSelectExecDPHCM = "";
            this.callaza_i_sSelectKonstanty = "";
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
            this.CALLAZA_m_SettingParentForms();
            // This must run before CALLAZA_m_LoadForm, which replaces further placeholders in the
            // select built here.
            this.CALLAZA_m_SettingFormSelects();
        }

        /// <summary>
        /// The parent is kept only when its runtime type name is exactly
        /// CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH. For any other parent, or a null one, the field stays
        /// null and CALLAZA_p_ParentFormFDPDPH returns null.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        { // Zistenie vložiť do variálbie vlastnosti parent formu
            if (this.CALLAZA_p_ParentObject != null)
            {
                if (this.CALLAZA_p_ParentObject.GetType().FullName ==
                    "CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH")
                {
                   this.callaza_i_clsFDPDPH = (CALLAZA_FDPDPH)this.CALLAZA_p_ParentObject;
                }
            }
        }

        /// <summary>
        /// Reads selects 1 and 2 from the form's SQL source file. Only the first select has its
        /// PrefixNamespaceAddOnCode placeholder replaced here, by prefix and add-on code joined:
        /// prefix X_ and code ABC give X_ABC. Its callaza_Znacka, callaza_FormNumber and
        /// callazaProcName placeholders are filled in CALLAZA_m_LoadForm, and callaza_Akcia when
        /// the form closes. The second select runs unchanged in the XML thread to fetch constants.
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            this.callaza_i_sSelectExecDPHCM =
                this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
            this.callaza_i_sSelectExecDPHCM =
                this.callaza_i_sSelectExecDPHCM.Replace("PrefixNamespaceAddOnCode", this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            this.callaza_i_sSelectKonstanty =
                this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
        }

        // property
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return this.callaza_i_clsAddOn; }
        }
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // This is reached through the add-on, so it works only after the constructor has
            // stored the add-on field.
            get { return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }
        public CALLAZA_FDPDPH CALLAZA_p_ParentFormFDPDPH
        {
            get { return callaza_i_clsFDPDPH; }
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
        /// Month, quarter and year are read from the items' converted values each time they are
        /// asked for, so the print methods get what is on screen.
        /// </summary>
        public string CALLAZA_p_Mesiac
        {
            get { return this.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_ValueConverted; }
        }
        public string CALLAZA_p_Kvartal
        {
            get { return this.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_ValueConverted; }
        }
        public string CALLAZA_p_Rok
        {
            get { return this.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_ValueConverted; }
        }
        public string CALLAZA_p_NazovFirmy
        {
            get { return this.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value; }
        }
        public string CALLAZA_p_Adresa
        {
            get
            {
                // Joins four item values as "A B, C D". For example, values Main, 5, 11000 and
                // Town give "Main 5, 11000 Town". Empty items still leave their spaces and comma
                // behind.
                return this.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " +
                       this.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + "," + " " +
                       this.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " +
                       this.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
            }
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
        /// <summary>
        /// The form is filled from the parent before the base load runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {   // Načítanie formu
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }
        /// <summary>
        /// After the form closes, this runs the first select with callaza_Akcia set to 3 and
        /// ignores the returned table. By then the select already holds the timestamp, form number
        /// and procedure name that CALLAZA_m_LoadForm put in.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref Items.ItemEvent pVal, out bool BubbleEvent)
        {   // po zatvorení formu
            this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectExecDPHCM.
                Replace("callaza_Akcia", "3"));
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref Items.ItemEvent pVal, out bool BubbleEvent)
        {   // pred stlačením prvku 
            try
            {
                // The two tab buttons set the form's pane level, which decides which pane's items
                // are shown.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FDPH1":
                        this.CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FDPH2":
                        this.CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                }
                // Row buttons are recognised by their UID prefix. The text after the prefix
                // becomes the row key that the CALLAZA_FZDDPH child form reads through
                // CALLAZA_p_Riadok. Any other press of a long UID clears that key.
                if (pVal.ItemUID.Length >= 6)
                {
                    if (pVal.ItemUID.StartsWith("CALLAZA_BR", StringComparison.Ordinal))
                    {
                        // The substring starts at index 9, which is the R at the end of the
                        // prefix, so CALLAZA_BR12 gives the key R12. The key is stored before the
                        // form is created with this form as its parent.
                        this.callaza_i_sRiadok = pVal.ItemUID.Substring(9, pVal.ItemUID.Length - 9);
                        this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDDPH", this, true);
                    }
                    else
                    {
                        this.callaza_i_sRiadok = "";
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are shown to the user and not thrown, so the press still reaches the base
                // handler.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            finally
            {
                // Called in finally so the out parameter BubbleEvent is assigned on every path,
                // including after an error.
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref Items.ItemEvent pVal, out bool BubbleEvent)
        {   // po stlačení prvku 
            // Print and export actions run after the press has been handled. The print methods
            // rethrow their errors, and no catch here stops them, so the base handler below is
            // skipped when one fails.
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BZD":
                    CALLAZA_m_PrintZoznamDokladov();
                    break;
                case "CALLAZA_BZPD":
                    CALLAZA_m_PrintZoznamPrepocDokladov();
                    break;
                case "CALLAZA_BXML":
                    CALLAZA_m_SaveToXML();
                    break;
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref Items.ItemEvent pVal, out bool BubbleEvent)
        {   // po validácii prvku - vstupnej hodnoty
            // Every validated item is marked as changed. Recalculation starts only for CALLAZA_ER
            // items whose value really changed.
            this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
            // IndexOf finds CALLAZA_ER anywhere in the UID, not only as a prefix.
            if ((pVal.ItemUID.IndexOf("CALLAZA_ER", 0) > -1) && pVal.ItemChanged)
            {
                this.CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref Items.ItemEvent pVal, out bool BubbleEvent)
        {   // pred zatvorením formu
            BubbleEvent = true;
            try
            {
                // Setting BubbleEvent to false cancels the close, and the base handler is then not
                // called, so the form stays open while the XML thread runs.
                if (callaza_i_bThread)
                {
                    BubbleEvent = false;
                }
            }
            catch
            {
            }
            if (BubbleEvent)
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Copies the form number, timestamp and template currency from the parent and finishes the
        /// first select. It then takes rounding, conversion flag, dates and template from the
        /// parent, fills items from both result tables, takes the first snapshot and loads the link
        /// table. Any failure is rethrown with the form and method names in front of the message.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {   // vstupné načítanie formu DPH a predvyplnenie údajov
            try
            {
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // These three reads use the parent before the null check below, so they need
                // CALLAZA_m_SettingParentForms to have found a CALLAZA_FDPDPH parent.
                this.callaza_i_iFormNumber = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_FormNumber;
                this.callaza_i_sCasovaZnacka = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_CasovaZnacka;
                this.callaza_i_sMenaSablony = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_MenaSablony;
                callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_Znacka", this.callaza_i_sCasovaZnacka);
                callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_FormNumber", this.callaza_i_iFormNumber.ToString());

                // If the template currency equals the add-on's local currency, the select uses
                // DPH_1 and the CALLAZA_BZPD button is shown and enabled. Otherwise it uses
                // DPHCM_1 and the button is hidden and disabled.
                if (this.callaza_i_sMenaSablony == this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPH_1");
                    this.CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", true);
                    this.CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = true;
                }
                else
                {
                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPHCM_1");
                    this.CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = false;
                    this.CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);
                }

                DataRow drRow = null;

                this.callaza_i_TemplateDphDir = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                this.callaza_i_OutputFdfDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;


                if (this.CALLAZA_p_ParentFormFDPDPH != null)
                {
                    // Without the parent's rounding flag, precision comes from the TotalsAccuracy
                    // admin setting and the XML button is disabled. With the flag, precision is
                    // fixed at 2. Int32.Parse throws if the setting is not an integer, and that
                    // fails the whole load.
                    if (!this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie)
                    {
                        string sZaokruhlovanie = "";
                        this.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref sZaokruhlovanie);
                        this.callaza_i_iTotalsAccuracy = Int32.Parse(sZaokruhlovanie);
                        this.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                    }
                    else
                    {
                        this.callaza_i_iTotalsAccuracy = 2;
                    }

                    // Stored as the text Y or N because the document list print takes it as a
                    // string.
                    if (!this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_PrepocetCM)
                    {
                        this.callaza_i_sPrepocetCM = "N";
                    }
                    else
                    {
                        this.callaza_i_sPrepocetCM = "Y";
                    }

                    this.callaza_i_sDatumOd = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumOd;
                    this.callaza_i_sDatumDo = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumDo;
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH;
                    // The template value is also kept as the name passed to the link-table stored
                    // procedure and to the print methods.
                    this.callaza_i_sTemplateDPHNazovProc = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    this.callaza_i_sZdanObdob = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ZdanObdobie;

                    // Nacitanie tlačív DPH
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH != null)
                        if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows.Count > 0)
                        {
                            // Nacitanie tlaciva DPH
                            drRow = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows[0];
                            // Only columns whose name equals an item UID are copied, and other
                            // columns are ignored. Values are written through
                            // CALLAZA_p_ValueConverted, the same accessor the recalculation reads.
                            foreach (DataColumn dcColumn in drRow.Table.Columns)
                            {
                                if (CALLAZA_p_Items.CALLAZA_m_Contains(dcColumn.ColumnName))
                                {
                                    CALLAZA_p_Items[dcColumn.ColumnName].CALLAZA_p_ValueConverted = drRow[dcColumn.ColumnName].ToString();
                                }
                            }

                            // The current user name is split at its first space only when the
                            // oUsers permission check passes. For "A B C", the first item gets "A"
                            // and the second gets "B C". A name with no space goes whole to the
                            // first item. With only a trailing space, just the first item is set.
                            if (CALLAZA_p_Bussiness.CALLAZA_m_ObjectPermission("oUsers", true))
                            {
                                string sMeno = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentUserName();
                                int iPriezvisko = sMeno.IndexOf(" ");
                                if (iPriezvisko > -1)
                                {
                                    CALLAZA_p_Items["CALLAZA_EZSM"].CALLAZA_p_Value = sMeno.Substring(0, iPriezvisko);
                                    if (sMeno.Length > iPriezvisko + 1)
                                        CALLAZA_p_Items["CALLAZA_EZSP"].CALLAZA_p_Value = sMeno.Substring(iPriezvisko + 1, sMeno.Length - (iPriezvisko + 1));
                                }
                                else
                                {
                                    CALLAZA_p_Items["CALLAZA_EZSM"].CALLAZA_p_Value = sMeno;
                                }
                            }
                        }
                }

                // The snapshot table must exist before CALLAZA_m_NacitanieHodnot, which clears and
                // refills it.
                callaza_i_dtValuesItemsOld = new DataTable("ValuesItemsOld");
                callaza_i_dtValuesItemsOld.Columns.Add("ItemUID", Type.GetType("System.String"));
                callaza_i_dtValuesItemsOld.Columns.Add("Value", Type.GetType("System.String"));

                // The first snapshot is taken after row 0 of the first result is copied but before
                // the second result is applied below. Values from the second result therefore
                // enter the snapshot only when it is next retaken.
                CALLAZA_m_NacitanieHodnot();

                // Zistenie či už bola načítaná tabuľka prepojenia hodnôt
                if (!callaza_i_bValuesPtab)
                { // nebola načítaná
                    // Načítanie údajov o prepojení riadkov tlačiva
                    CALLAZA_m_GetValuesPtab(this.callaza_i_sTemplateDPHNazovProc);
                }

                // Nacitanie tlaciva DPH 2 vazby
                if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2 != null)
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows.Count > 0)
                    {
                        // This row is taken only to reach its Table.
                        drRow = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows[0];
                        // Every row of the second result, not just row 0, maps Kolonka to the item
                        // "CALLAZA_E" + Kolonka. Rows without a matching item are skipped.
                        foreach (DataRow drRowT in drRow.Table.Rows)
                        {
                            // Kolonka 12 maps to item CALLAZA_E12, and Hodnota is written through
                            // the converted value. A later row with the same Kolonka overwrites an
                            // earlier one.
                            if (CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_E" + drRowT["Kolonka"].ToString()))
                            {
                                CALLAZA_p_Items["CALLAZA_E" + drRowT["Kolonka"].ToString()].CALLAZA_p_ValueConverted = drRowT["Hodnota"].ToString();
                            }
                        }
                    }
            }
            catch (Exception ex)
            {   // chybová hláška
                // The new exception carries text only: form name, method name and the inner
                // message.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);
            }
        }

        /// <summary>
        /// Loads the link table that drives recalculation. Each of its rows ties an input item to
        /// an output item, with an optional formula and up to five substitution items.
        /// </summary>
        private void CALLAZA_m_GetValuesPtab(string callaza_a_sTemplateDPH)
        {   // dofukne množinu hodnôt danej šablony
            try
            {
                ArrayList alValues = new ArrayList();
                alValues.Add(callaza_a_sTemplateDPH);

                // The procedure name is sp_ followed by prefix, add-on code and _DPH_Ptab. The
                // template name is its only parameter.
                CALLAZA_ResultSP callaza_dSP = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure(
                    "sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode +
                    "_DPH_Ptab", alValues, false);

                // On error the flag stays false, so CALLAZA_m_PrepocetHodnot asks again on the
                // next edit.
                if (!callaza_dSP.CALLAZA_p_IsError)
                {
                    this.callaza_i_dtValuesPtab = callaza_dSP.CALLAZA_p_ResultTable;
                    this.callaza_i_bValuesPtab = true;
                }
                else
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_dSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }

            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPtab :: " + ex.Message);
            }
        }

        /// <summary>
        /// Generates fdf output for the template in CALLAZA_ESAB, reading from the template
        /// directory and writing to the reports directory. A loading message is shown first, and
        /// the status bar is cleared in finally whether generation worked or failed.
        /// </summary>
        private void CALLAZA_m_PrintDPH()
        {   // vypise DPH
            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                CALLAZA_Vykazy callaza_VypisDPH = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                callaza_VypisDPH.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value,
                    this.callaza_i_TemplateDphDir, this.callaza_i_OutputFdfDir);
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintDPH :: " + ex.Message);
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);

            }
        }

        /// <summary>
        /// Gives the list printer the template, company name, address, the CZ state code, form
        /// number and timestamp. It then starts the printer with the period dates, template, the Y
        /// or N conversion flag, tax period, month, quarter, year, the fixed currency CZK and an
        /// empty last argument.
        /// </summary>
        private void CALLAZA_m_PrintZoznamDokladov()
        {   // vypise Zoznam DokladovDPH
            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                CALLAZA_TlacDPHZoznamDokladov callaza_TlacDPHZoznamDokladov = new CALLAZA_TlacDPHZoznamDokladov(
                    this.CALLAZA_p_Bussiness);
                callaza_TlacDPHZoznamDokladov.CALLAZA_p_TemplateDPH = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                callaza_TlacDPHZoznamDokladov.CALLAZA_p_NazovFirmy = this.CALLAZA_p_NazovFirmy;
                callaza_TlacDPHZoznamDokladov.CALLAZA_p_Adresa = this.CALLAZA_p_Adresa;
                callaza_TlacDPHZoznamDokladov.CALLAZA_p_StatSablony = "CZ";
                callaza_TlacDPHZoznamDokladov.CALLAZA_p_FormNumber = this.callaza_i_iFormNumber;
                callaza_TlacDPHZoznamDokladov.CALLAZA_p_CasovaZnacka = this.callaza_i_sCasovaZnacka;

                callaza_TlacDPHZoznamDokladov.CALLAZA_m_TlacDPHZoznamDokladov(this.callaza_i_sDatumOd,
                    this.callaza_i_sDatumDo, this.callaza_i_sTemplateDPHNazovProc, this.callaza_i_sPrepocetCM,
                    this.CALLAZA_p_ZdanObdobie, this.CALLAZA_p_Mesiac, this.CALLAZA_p_Kvartal, this.CALLAZA_p_Rok,
                    "CZK", "");
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + ex.Message);
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Set up like CALLAZA_m_PrintZoznamDokladov, but the print call takes no conversion flag.
        /// Its button is enabled only when the template currency equals the local currency.
        /// </summary>
        private void CALLAZA_m_PrintZoznamPrepocDokladov()
        {   // vypise Zoznam PrepocDokladov
            try
            {               
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                CALLAZA_TlacDPHZoznamPrepocDokladov callaza_TlacDPHZoznamPrepocDokladov = 
                    new CALLAZA_TlacDPHZoznamPrepocDokladov(this.CALLAZA_p_Bussiness);
                callaza_TlacDPHZoznamPrepocDokladov.CALLAZA_p_TemplateDPH = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                callaza_TlacDPHZoznamPrepocDokladov.CALLAZA_p_NazovFirmy = this.CALLAZA_p_NazovFirmy;
                callaza_TlacDPHZoznamPrepocDokladov.CALLAZA_p_Adresa = this.CALLAZA_p_Adresa;
                callaza_TlacDPHZoznamPrepocDokladov.CALLAZA_p_StatSablony = "CZ";
                callaza_TlacDPHZoznamPrepocDokladov.CALLAZA_p_FormNumber = this.callaza_i_iFormNumber;
                callaza_TlacDPHZoznamPrepocDokladov.CALLAZA_p_CasovaZnacka = this.callaza_i_sCasovaZnacka;

                callaza_TlacDPHZoznamPrepocDokladov.CALLAZA_m_TlacDPHZoznamPrepocDokladov(this.callaza_i_sDatumOd,
                    this.callaza_i_sDatumDo, this.callaza_i_sTemplateDPHNazovProc, 
                    this.CALLAZA_p_ZdanObdobie, this.CALLAZA_p_Mesiac, this.CALLAZA_p_Kvartal, this.CALLAZA_p_Rok,
                    "CZK", "");
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamPrepocDokladov :: " + ex.Message);
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Rebuilds the before-edit snapshot from the current CALLAZA_ER item values. It is called
        /// at load and after each recalculation, so formulas compare against the values that stood
        /// before the latest edit. Clearing first leaves one row per matching item.
        /// </summary>
        private void CALLAZA_m_NacitanieHodnot()
        {   // načítanie hodnôt z aktuálneho formu
            try
            {
                this.callaza_i_dtValuesItemsOld.Clear();
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                DataRow drRow;

                foreach (CALLAZA_Item callaza_Item in this.CALLAZA_p_Items)
                {
                    // This uses the same contains test as the validate handler, so every item that
                    // can start a recalculation has a snapshot row.
                    if (callaza_Item.CALLAZA_p_SboItem.UniqueID.IndexOf("CALLAZA_ER") > -1)
                    {
                        drRow = callaza_i_dtValuesItemsOld.NewRow();
                        drRow["ItemUID"] = callaza_Item.CALLAZA_p_SboItem.UniqueID;
                        drRow["Value"] = callaza_Item.CALLAZA_p_ValueConverted;

                        callaza_i_dtValuesItemsOld.Rows.Add(drRow);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_NacitanieHodnot :: " + ex.Message);
            }
        }


        /// <summary>
        /// Spreads an edit through the link table in waves. The first wave holds only the edited
        /// UID. For each UID in a wave, every link row with that ItemIN and a formula is filled in,
        /// run as SQL, and its OutValue written to ItemOUT. Each ItemOUT whose value changed joins
        /// the next wave. For example, if editing CALLAZA_ER1 changes CALLAZA_ER5 from 10 to 12,
        /// the next wave runs the rows whose ItemIN is CALLAZA_ER5. The loop ends when a wave
        /// changes nothing, after one last wave for rows with an empty ItemIN.
        /// </summary>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {   // prepočíta predvypočítané hodnoty a hodnoty závislé na aktuálne 
            // zvolenej hodnotu

            ArrayList alSubstitution = new ArrayList();
            ArrayList alHodnoty = new ArrayList();

            string sItemOUT = "";
            string sVzorec = string.Empty;
            string sItemINZold = string.Empty;
            string sItemINold = string.Empty;
            string sItemOUTold = string.Empty;

            double dIzolovanaHodnota;

            bool bKoniec = false;
            bool bZmrazeny = false;

            try
            {
                // The link table is also loaded here on demand, in case the load-time attempt
                // failed.
                if (!callaza_i_bValuesPtab)
                { // nebola načítaná
                    // Načítanie údajov o prepojení riadkov tlačiva
                    CALLAZA_m_GetValuesPtab(this.callaza_i_sTemplateDPHNazovProc);
                }

                // With no link rows nothing is recalculated, and the form is neither frozen nor
                // given a status message. The snapshot is still retaken at the end.
                if ((this.callaza_i_dtValuesPtab != null) && (this.callaza_i_dtValuesPtab.Rows.Count > 0))
                {
                    this.CALLAZA_p_SboApplication.StatusBar.SetText(
                        CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"),
                        SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                    // The form stays frozen while the waves run, so the many item writes redraw
                    // once. An exception unfreezes the form in the catch block and is rethrown.
                    base.CALLAZA_p_SboForm.Freeze(true);
                    bZmrazeny = true;
                    alHodnoty.Add(callaza_a_sItemUID);

                    // bKoniec becomes true during the wave that handles the empty entry, so that
                    // wave is the last one.
                    while ((alHodnoty.Count > 0) && (!bKoniec))
                    {
                        alSubstitution.Clear();
                        foreach (object oItem in alHodnoty)
                        {   // loop pre vsetky nové hodnoty

                            // The empty entry stands for link rows with no input item, and
                            // reaching it marks the final wave.
                            if (oItem.ToString().Equals(string.Empty)) bKoniec = true;

                            // Rows for one input item run in IDRiadku order. A later row therefore
                            // sees values that an earlier row has just written.
                            foreach (DataRow dr in callaza_i_dtValuesPtab.Select(
                                "ItemIN='" + oItem.ToString() + "'", "IDRiadku"))
                            {   // loop pre vsetky vzorce na danú hodnotu
                                sItemOUT = dr["ItemOUT"].ToString();

                                // Rows without a formula are skipped and never add to the next
                                // wave.
                                if (!dr["Vzorec"].ToString().Equals(string.Empty))
                                {   // je definovaný vzorec pre danú hodnotu

                                    sItemINold = string.Empty;
                                    sItemOUTold = string.Empty;
                                    sItemINZold = string.Empty;
                                    if (!oItem.ToString().Equals(string.Empty))
                                    {
                                        // The old values come from the snapshot taken before the
                                        // edit (callaza_i_dtValuesItemsOld). That snapshot holds
                                        // only items whose UID contains CALLAZA_ER. If ItemIN or
                                        // ItemOUT is missing from it, indexing [0] throws, and the
                                        // whole recalculation fails with the wrapped message.
                                        sItemINold = callaza_i_dtValuesItemsOld.Select(
                                            "ItemUID='" + oItem.ToString() + "'")[0]["Value"].ToString();
                                    }

                                    // ItemOUTold is read in every wave, including the one for the
                                    // empty entry, so every ItemOUT needs a snapshot row.
                                    sItemOUTold = callaza_i_dtValuesItemsOld.Select("ItemUID='" + sItemOUT + "'")[0]["Value"].ToString();

                                    sVzorec = dr["Vzorec"].ToString();

                                    if (!oItem.ToString().Equals(string.Empty))
                                    {
                                        // Placeholders are replaced from the longest name to the
                                        // shortest: ItemINZold, then ItemINold, then ItemINZ, then
                                        // ItemIN. Replacing ItemIN first would corrupt the longer
                                        // names.
                                        if (sVzorec.IndexOf("ItemINZold") > -1)
                                        {
                                            // The paired "Z" item is the input UID with "Z"
                                            // appended, unless the UID already ends with a Z. For
                                            // example, CALLAZA_ER40 pairs with CALLAZA_ER40Z.
                                            sItemINZold = callaza_i_dtValuesItemsOld.Select(
                                                "ItemUID='" + oItem.ToString() +
                                                ((oItem.ToString().EndsWith("Z") == false) ? "Z" : "") +
                                                "'")[0]["Value"].ToString();
                                            sVzorec = sVzorec.Replace("ItemINZold", CALLAZA_m_CiselnaHodnota(sItemINZold));
                                        }

                                        sVzorec = sVzorec.Replace("ItemINold", CALLAZA_m_CiselnaHodnota(sItemINold));

                                        if (sVzorec.IndexOf("ItemINZ") > -1)
                                        {
                                            sVzorec = sVzorec.Replace("ItemINZ",
                                                CALLAZA_m_CiselnaHodnota(this.CALLAZA_p_Items[oItem.ToString() +
                                                ((oItem.ToString().EndsWith("Z") == false) ? "Z" : "")].CALLAZA_p_ValueConverted));
                                        }
                                        // ItemIN and ItemOUT use the current item values, while
                                        // the old forms use the snapshot. If the edited item went
                                        // from 100 to 150, ItemIN becomes 150 and ItemINold
                                        // becomes 100. A formula ItemOUTold+ItemIN-ItemINold then
                                        // adds the difference of 50 to the old output.
                                        sVzorec = sVzorec.Replace("ItemIN", CALLAZA_m_CiselnaHodnota(this.CALLAZA_p_Items[oItem.ToString()].CALLAZA_p_ValueConverted));
                                    }

                                    // ItemOUTold is replaced before ItemOUT for the same reason
                                    // the input names are replaced longest first.
                                    sVzorec = sVzorec.Replace("ItemOUTold", CALLAZA_m_CiselnaHodnota(sItemOUTold));
                                    sVzorec = sVzorec.Replace("ItemOUT", CALLAZA_m_CiselnaHodnota(this.CALLAZA_p_Items[sItemOUT].CALLAZA_p_ValueConverted));

                                    // Up to five more item UIDs per row, held in columns Subst1 to
                                    // Subst5, are replaced by their current values. Empty columns
                                    // are skipped.
                                    for (int i = 1; i <= 5; i++)
                                    {   // Substitution zoznam premenných vo výraze
                                        if (!dr["Subst" + i.ToString()].ToString().Equals(string.Empty))
                                        {
                                            // A Subst item's "Z" form is replaced first.
                                            // Otherwise, replacing the
                                            // bare name would leave a dangling "Z" after the
                                            // number.
                                            if (sVzorec.IndexOf(dr["Subst" + i.ToString()].ToString() + "Z") > -1)
                                            {
                                                sVzorec = sVzorec.Replace(dr["Subst" + i.ToString()].ToString() + "Z",
                                                    CALLAZA_m_CiselnaHodnota(this.CALLAZA_p_Items[dr["Subst" + i.ToString()].ToString() + "Z"].CALLAZA_p_ValueConverted));
                                            }
                                            sVzorec = sVzorec.Replace(dr["Subst" + i.ToString()].ToString(),
                                                CALLAZA_m_CiselnaHodnota(this.CALLAZA_p_Items[dr["Subst" + i.ToString()].ToString()].CALLAZA_p_ValueConverted));
                                        }
                                    }

                                    // The finished formula runs as SQL and must return a row with
                                    // OutValue and Message columns. Every value spliced into it
                                    // passes CALLAZA_m_CiselnaHodnota first, so only numbers or
                                    // empty text reach the statement.
                                    DataTable dtValues = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sVzorec);

                                    // Both values are parsed with Double.Parse under the culture
                                    // that CALLAZA_m_NacitanieHodnot set to US. The result is
                                    // compared with the value shown before this formula ran,
                                    // not with the old snapshot.
                                    dIzolovanaHodnota = Double.Parse(this.CALLAZA_p_Items[sItemOUT].CALLAZA_p_ValueConverted);
                                    // If the statement returns no row, the new value equals the
                                    // shown one, so the item keeps its value and does not join the
                                    // next wave. An empty item value makes Double.Parse throw,
                                    // which fails the recalculation.
                                    double dNovaHodnota = dtValues.Rows.Count > 0 ? Double.Parse(dtValues.Rows[0]["OutValue"].ToString()) : dIzolovanaHodnota;

                                    if (dtValues.Rows.Count > 0)
                                    {
                                        // A non-empty Message is shown before the value is
                                        // written, and it does not stop the calculation.
                                        if (!dtValues.Rows[0]["Message"].ToString().Equals(string.Empty))
                                        {
                                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(dtValues.Rows[0]["Message"].ToString(),
                                                1, "", "", "");
                                        }
                                        this.CALLAZA_p_Items[sItemOUT].CALLAZA_p_ValueConverted = dtValues.Rows[0]["OutValue"].ToString();
                                    }

                                    // If two rows change the same ItemOUT in one wave, it is added
                                    // twice and its formulas run twice in the next wave.
                                    if (dIzolovanaHodnota != dNovaHodnota)
                                    {
                                        alSubstitution.Add(sItemOUT);//hodnoty novými hodnotamy
                                    }
                                }
                            }
                        }

                        alHodnoty.Clear();
                        // The next wave gets a copy because alSubstitution is cleared at the start
                        // of each wave.
                        alHodnoty = (ArrayList)alSubstitution.Clone();

                        // Once a wave adds nothing, one extra wave with the empty entry runs the
                        // link rows that have no ItemIN. This happens only if such rows exist and
                        // that wave has not run yet.
                        if ((alHodnoty.Count == 0) && (!bKoniec) && (callaza_i_dtValuesPtab.Select("ItemIN=''", "IDRiadku").GetLength(0) > 0))
                        { alHodnoty.Add(""); }
                    }

                    base.CALLAZA_p_SboForm.Freeze(false);
                    bZmrazeny = false;
                    // Update redraws the form once, after all the writes made while it was frozen.
                    base.CALLAZA_p_SboForm.Update();
                    this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
                }

                // The snapshot is retaken after all waves, so the next edit's old values are these
                // results.
                CALLAZA_m_NacitanieHodnot();
            }
            catch (Exception ex)
            {
                // Unfreezing here leaves the form usable after a formula fails. The error is then
                // rethrown with the form and method names.
                if (bZmrazeny) base.CALLAZA_p_SboForm.Freeze(false);
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + ex.Message);
            }
        }

        /// <summary>
        /// Checks that the text reads as a number under the invariant culture, allowing sign,
        /// decimal point, exponent and thousands separators. It returns the original text, not the
        /// parsed number. Null and empty text pass through unchanged. For example, -1.5e3 passes,
        /// while 12a throws a FormatException whose message is that text.
        /// </summary>
        private static string CALLAZA_m_CiselnaHodnota(string callaza_a_sHodnota)
        {   // hodnota vkladaná do vzorca musí byť číslo
            if (String.IsNullOrEmpty(callaza_a_sHodnota))
                return callaza_a_sHodnota;
            double dHodnota;
            if (!Double.TryParse(callaza_a_sHodnota, NumberStyles.Float | NumberStyles.AllowThousands,
                CultureInfo.InvariantCulture, out dHodnota))
                throw new FormatException(callaza_a_sHodnota);
            return callaza_a_sHodnota;
        }

        private void CALLAZA_m_SaveToXML()
        {   // generuje XML do adresara !!! konkretne CZ
            try
            {
                // The export runs on its own STA thread and this method returns at once. The close
                // handler keeps the form open while the thread's flag is set.
                Thread oThread = new Thread(new ThreadStart(this.CALLAZA_m_ThreadSaveToXML));
                oThread.SetApartmentState(ApartmentState.STA);
                oThread.Start();
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + ex.Message);
            }
        }

        private void CALLAZA_m_ThreadSaveToXML()
        {   // vlakno pre vypis DPH do XML
            try
            {
                // Set when the thread starts and cleared in finally, whether the export works or
                // fails.
                callaza_i_bThread = true;

                DataTable dtKonstanty = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectKonstanty);

                DataSet dsRadky = new DataSet();
                // Only the schema is read, so the DataSet has tables and columns but no rows. The
                // path joins schema directory, prefix, template value and schema extension with no
                // separator: directory D/, prefix P and template T give D/PT plus the extension.
                dsRadky.ReadXmlSchema(this.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath +
                    this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value +
                    this.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

                CALLAZA_Vykazy callaza_VykazDPH =
                    new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);

                // The encoding is the UTF8 set in the constructor, and nothing here changes it.
                callaza_VykazDPH.CALLAZA_p_Encoding = this.callaza_i_sTypVystupu;
                callaza_VykazDPH.CALLAZA_m_GenerujXMLFromDataSet(this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value,
                    this.callaza_i_TemplateDphDir, this.callaza_i_OutputFdfDir, dsRadky, dtKonstanty, false);
            }
            catch (Exception ex)
            {
                // The error is shown in a message box from this thread because no caller waits to
                // receive a rethrown exception. The button text comes from
                // CALLAZA_p_MessageCancel.
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + ex.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                callaza_i_bThread = false;
            }
        }
    }
}
