/*
 * Drives a form opened from a CALLAZA_FDPDPH parent. On load it copies the parent's values and
 * result rows into its items, and finishes an SQL string read from an XML source by filling its
 * placeholders step by step. When an edited field changes, formulas from a stored procedure's
 * table are run as SQL in waves, and each output that changes starts the next wave. A snapshot
 * table of old values, refreshed after each pass, gives the formulas the values from before the
 * edit. Buttons switch panes, open a child form or print document lists, and closing the form runs
 * the finished SQL once more with action 3.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;
using SAPbouiCOM;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FDDPHPL : CALLAZA_Form
    {
        /// <summary>
        /// Resets the string fields, stores the add-on, then resolves the parent and loads the SQL
        /// template. The add-on must be stored before the two calls, because both reach it through
        /// CALLAZA_p_AddOn and CALLAZA_p_Bussiness.
        /// </summary>
        public CALLAZA_FDDPHPL(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
    //Clean Global Variables
        callaza_i_sErrMsg = string.Empty;
        callaza_i_TemplateDphDir = "";
        callaza_i_OutputFdfDir = "";
        callaza_i_sCasovaZnacka = "";
        callaza_i_sMenaSablony = "";
        callaza_i_sDatumOd = "";
        callaza_i_sDatumDo = "";
        callaza_i_sRiadok = "";
        callaza_i_sPrepocetCM = "";
        callaza_i_sZdanObdob = "";
        // Emptied here and refilled by CALLAZA_m_SettingFormSelects below; its other placeholders
        // are replaced in CALLAZA_m_LoadForm and on close.
        callaza_i_sSelectExecDPHCM = "";

            callaza_i_clsAddOn = callaza_a_clsAddOn;

            CALLAZA_m_SettingParentForms();
            CALLAZA_m_SettingFormSelects();
        }
        #region CALLAZA_p_Properties

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// Null unless the object passed as parent has the exact type
        /// CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH; set only by CALLAZA_m_SettingParentForms.
        /// </summary>
        public CALLAZA_FDPDPH CALLAZA_p_ParentFormFDPDPH
        {
            get { return callaza_i_clsFDPDPH; }
        }

        /// <summary>
        /// Empty until CALLAZA_m_LoadForm copies the value from the parent form; CALLAZA_p_DatumDo
        /// works the same way.
        /// </summary>
        public string CALLAZA_p_DatumOd
        {
            get { return callaza_i_sDatumOd; }
        }

        public string CALLAZA_p_DatumDo
        {
            get { return callaza_i_sDatumDo; }
        }

        /// <summary>
        /// Set just before CALLAZA_FZDDPH is opened with this form as its parent, and cleared by
        /// presses on other items whose UIDs have six or more characters.
        /// </summary>
        public string CALLAZA_p_Riadok
        {
            get { return callaza_i_sRiadok; }
        }

        /// <summary>
        /// Holds Y or N after load, taken from the parent's CALLAZA_p_PrepocetCM flag; only the
        /// CALLAZA_BZD print passes it on.
        /// </summary>
        public string CALLAZA_p_PrepocetCM
        {
            get { return callaza_i_sPrepocetCM; }
        }

        public string CALLAZA_p_ZdanObdobie
        {
            get { return callaza_i_sZdanObdob; }
        }

        public string CALLAZA_p_Mesiac
        {
            get
            {
                string mesic = "";
                return mesic;
            }
        }

        /// <summary>
        /// Returns the item's CALLAZA_p_ValueConverted, as CALLAZA_p_Rok does, while
        /// CALLAZA_p_NazovFirmy and CALLAZA_p_Adresa use the raw CALLAZA_p_Value.
        /// </summary>
        public string CALLAZA_p_Kvartal
        {
            get
            {
                return CALLAZA_p_Items.Item("CALLAZA_EZOS").CALLAZA_p_ValueConverted;
            }
        }

        public string CALLAZA_p_Rok
        {
            get { return CALLAZA_p_Items.Item("CALLAZA_EZOR").CALLAZA_p_ValueConverted; }
        }

        public string CALLAZA_p_NazovFirmy
        {
            get { return CALLAZA_p_Items.Item("CALLAZA_ECN").CALLAZA_p_Value; }
        }

        /// <summary>
        /// Joins four raw item values as EUL ECUL, EPSC EOBEC. Values A, 5, 123 and B give "A 5,
        /// 123 B". An empty item still leaves its separators, so an empty ECUL gives "A , 123 B".
        /// </summary>
        public string CALLAZA_p_Adresa
        {
            get { return CALLAZA_p_Items.Item("CALLAZA_EUL").CALLAZA_p_Value + " " + CALLAZA_p_Items.Item("CALLAZA_ECUL").CALLAZA_p_Value + "," + " " + CALLAZA_p_Items.Item("CALLAZA_EPSC").CALLAZA_p_Value + " " + CALLAZA_p_Items.Item("CALLAZA_EOBEC").CALLAZA_p_Value; }
        }

        public string CALLAZA_p_CasovaZnacka
        {
            get { return callaza_i_sCasovaZnacka; }
        }
        
        public int CALLAZA_p_FormNumber
        {
            get {
                return callaza_i_iFormNumber;
            }
        }
        /// <summary>
        /// Copied from the parent on load and compared with the add-on's local currency to pick the
        /// procedure name and whether CALLAZA_BZPD is shown.
        /// </summary>
        public string CALLAZA_p_MenaSablony
        {
            get { return callaza_i_sMenaSablony; }
        }

        #endregion CALLAZA_p_Properties

        /// <summary>
        /// Items are filled by CALLAZA_m_LoadForm before the base load handling runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Runs the finished SQL with callaza_Akcia set to 3 and ignores the returned table. Its
        /// other placeholders were already filled in CALLAZA_m_LoadForm.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectExecDPHCM.Replace("callaza_Akcia", "3"));
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Switches panes for the two tab buttons. For any UID starting with CALLAZA_BP, it stores
        /// the text from index 9 to the end in callaza_i_sRiadok and opens CALLAZA_FZDDPH with this
        /// form as parent. Errors go to a message box instead of propagating, and the finally block
        /// makes sure the base handler runs and BubbleEvent is assigned even after an error.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case ("CALLAZA_FDPH1"):
                        CALLAZA_p_SboForm.PaneLevel = 1;
                        break;

                    case ("CALLAZA_FDPH2"):
                        CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                }
                if (pVal.ItemUID.Length >= 6)
                {
                    if (pVal.ItemUID.StartsWith("CALLAZA_BP"))
                    {
                        callaza_i_sRiadok = pVal.ItemUID.Substring(9, pVal.ItemUID.Length - 9);
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDDPH", this, true);
                    }
                    else
                    {
                        // Keeps CALLAZA_p_Riadok non-empty only while the last press on a long
                        // enough UID was on a CALLAZA_BP button.
                        callaza_i_sRiadok = "";
                    }
                }
            }
            catch (Exception error)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(error.Message, 1);
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// The print buttons act after the press has been handled. CALLAZA_BZPD is only visible and
        /// enabled when CALLAZA_m_LoadForm chose the DPH_1 procedure.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case ("CALLAZA_BZD"):
                    CALLAZA_m_PrintZoznamDokladov();
                    break;

                case ("CALLAZA_BZPD"):
                    CALLAZA_m_PrintZoznamPrepocDokladov();
                    break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Every validated item is flagged as changed, whether or not its value actually
            // changed.
            CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueChanged = true;

            // The & operator evaluates both sides. Recalculation only starts when the UID contains
            // CALLAZA_EP and the event reports the item as changed.
            if (pVal.ItemUID.IndexOf("CALLAZA_EP", 0) > -1 & pVal.ItemChanged == true)
            {
                try
                {
                    // Acts as a filter: the parsed value is discarded, and a UID whose character
                    // at index 6 is not a digit throws into the empty catch, so no recalculation
                    // happens. CALLAZA_m_NacitanieHodnot uses the same filter to pick the items it
                    // snapshots. Any error thrown inside CALLAZA_m_PrepocetHodnot is also
                    // swallowed here.
                    int.Parse(pVal.ItemUID.Substring(6, 1));
                    CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                }
                catch {}
            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        private void CALLAZA_m_SettingParentForms()
        {
            // Compares the full type name as a string; any other parent, or none, leaves
            // callaza_i_clsFDPDPH null.
            if (CALLAZA_p_ParentObject != null && CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH")
            {
                callaza_i_clsFDPDPH = (CALLAZA_FDPDPH)CALLAZA_p_ParentObject;
            }
        }

        private void CALLAZA_m_SettingFormSelects()
        {
            // Takes select number 1 from the form's SQL source file and replaces
            // PrefixNamespaceAddOnCode with the add-on prefix followed by its code.
            // callaza_Znacka, callaza_FormNumber, callazaProcName and callaza_Akcia are filled
            // later.
            callaza_i_sSelectExecDPHCM = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
        }

        /// <summary>
        /// Loads the form from its parent in this order: toolbar icons off, parent values copied,
        /// SQL placeholders filled, accuracy and CM flags set, first-row results copied into items,
        /// old values snapshotted, formula table loaded, and finally the parent's second result set
        /// applied. Exceptions are rethrown to the caller.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                callaza_i_iFormNumber = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_FormNumber;
                callaza_i_sCasovaZnacka = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_CasovaZnacka;
                callaza_i_sMenaSablony = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_MenaSablony;
                callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_FormNumber", callaza_i_iFormNumber + "");
                
                // The procedure name put into the SQL is DPH_1 when callaza_i_sMenaSablony equals
                // the local currency, and DPHCM_1 otherwise. CALLAZA_BZPD is shown and enabled
                // only in the first case.
                if (callaza_i_sMenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPH_1");
                    //Enable Items
                    CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", true);
                    CALLAZA_p_Items.Item("CALLAZA_BZPD").CALLAZA_p_SboItem.Visible = true;
                }
                else
                {
                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPHCM_1");
                    CALLAZA_p_Items.Item("CALLAZA_BZPD").CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);
                }
                DataRow objResultRowSqlDPH = null;

                callaza_i_TemplateDphDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                if (CALLAZA_p_ParentFormFDPDPH != null)
                {
                    // When the parent's CALLAZA_p_Zaokruhlovanie is false, the accuracy comes from
                    // the TotalsAccuracy admin setting, parsed as an integer so a non-numeric
                    // value throws, and CALLAZA_BXML is disabled. Otherwise the accuracy is fixed
                    // at 2.
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie == false)
                    {
                        string totalsAccuracy = "";
                        CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref totalsAccuracy);
                        callaza_i_iTotalsAccuracy = int.Parse(totalsAccuracy);
                        CALLAZA_p_Items.Item("CALLAZA_BXML").CALLAZA_p_SboItem.Enabled = false;
                    }
                    else
                    {
                        callaza_i_iTotalsAccuracy = 2;
                    }
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_PrepocetCM == false)
                    {
                        callaza_i_sPrepocetCM = "N";
                    }
                    else
                    {
                        callaza_i_sPrepocetCM = "Y";
                    }

                    callaza_i_sDatumOd = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumDo;
                   
                    CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH;
                    // Read back from the item, so the stored procedure and both print calls get
                    // whatever CALLAZA_ESAB holds after the assignment.
                    callaza_i_sTemplateDPHNazovProc = CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value;
                    callaza_i_sZdanObdob= CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ZdanObdobie;

                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH != null)
                    {
                        if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows.Count > 0)
                        {
                            objResultRowSqlDPH = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows[0];
                            // Copies each column of the first row into the item with the same UID.
                            // Columns without a matching item are skipped, and a null or empty
                            // result leaves the items untouched.
                            foreach (DataColumn objColumn in objResultRowSqlDPH.Table.Columns)
                            {
                                if (CALLAZA_p_Items.CALLAZA_m_Contains(objColumn.ColumnName))
                                {
                                    CALLAZA_p_Items.Item(objColumn.ColumnName).CALLAZA_p_ValueConverted = objResultRowSqlDPH[objColumn.ColumnName].ToString();
                                }
                            }
                        }
                    }
                }

                // Must exist before CALLAZA_m_NacitanieHodnot, which clears and fills it with one
                // row per filtered item, holding its UID and converted value.
                callaza_i_dtValuesItemsOld = new DataTable("ValuesItemsOld");
                callaza_i_dtValuesItemsOld.Columns.Add("ItemUID", typeof(string));
                callaza_i_dtValuesItemsOld.Columns.Add("Value", typeof(string));

                CALLAZA_m_NacitanieHodnot();

                // The formula table is fetched at most once per form. If the procedure reports an
                // error, the flag stays false and CALLAZA_m_PrepocetHodnot tries again on the next
                // edit.
                if (callaza_i_bValuesPtab == false)
                {
                    CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);
                }
                
                // Applied after the snapshot, so the snapshot keeps the values from before these
                // overrides until the next recalculation refreshes it.
                if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2 != null)
                {
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows.Count > 0)
                    {
                        objResultRowSqlDPH = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows[0];
                        // Walks every row of the table, not only the row taken above. Kolonka
                        // names the item and Hodnota its value, so Kolonka 12 writes Hodnota into
                        // CALLAZA_E12 if that item exists.
                        foreach (DataRow objRow in objResultRowSqlDPH.Table.Rows)
                        {
                            if (CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_E" + objRow["Kolonka"].ToString()))
                            {
                                CALLAZA_p_Items.Item("CALLAZA_E" + objRow["Kolonka"].ToString()).CALLAZA_p_ValueConverted = objRow["Hodnota"].ToString();
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Runs the procedure named sp_ plus the add-on prefix and code plus _DPH_Ptab, with the
        /// template name as its only parameter. On success the table is cached and the flag set,
        /// which makes callers skip later fetches. On error the description is shown and nothing is
        /// cached.
        /// </summary>
        private void CALLAZA_m_GetValuesPtab(string callaza_a_sTemplateDPH)
        {
            try
            {
                ArrayList objParams = new ArrayList();
                objParams.Add(callaza_a_sTemplateDPH);

                CALLAZA_ResultSP objResult = (CALLAZA_ResultSP)CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DPH_Ptab", objParams);
                if (objResult.CALLAZA_p_IsError == false)
                {
                    callaza_i_dtValuesPtab = objResult.CALLAZA_p_ResultTable;
                    callaza_i_bValuesPtab = true;
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(objResult.CALLAZA_p_ErrorDescription, 1);
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Shows a loading message, then has CALLAZA_Vykazy generate fdf output for the template in
        /// CALLAZA_ESAB, passing the templates and reports directories captured at load. The status
        /// bar is cleared in finally, even when generation fails.
        /// </summary>
        private void CALLAZA_m_PrintDPH()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy objVykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                objVykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir);
            }
            catch (Exception exception)
            {
                throw exception;
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Fills a CALLAZA_TlacDPHZoznamDokladov with the template, CALLAZA_p_NazovFirmy,
        /// CALLAZA_p_Adresa, the text PL, form number and time stamp. It then prints with the
        /// loaded dates, procedure name, callaza_i_sPrepocetCM, the period, month, quarter and year
        /// properties and the text PLN.
        /// </summary>
        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                CALLAZA_TlacDPHZoznamDokladov objZoznamDokladov = new CALLAZA_TlacDPHZoznamDokladov(CALLAZA_p_Bussiness);
                objZoznamDokladov.CALLAZA_p_TemplateDPH = CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value;
                objZoznamDokladov.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
                objZoznamDokladov.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
                objZoznamDokladov.CALLAZA_p_StatSablony = "PL";
                objZoznamDokladov.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                objZoznamDokladov.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;

                objZoznamDokladov.CALLAZA_m_TlacDPHZoznamDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, callaza_i_sPrepocetCM, CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok, "PLN","");
                
            }
            catch (Exception exception)
            {
                throw exception;
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Prepares the same values as CALLAZA_m_PrintZoznamDokladov, but uses
        /// CALLAZA_TlacDPHZoznamPrepocDokladov, and its call takes no callaza_i_sPrepocetCM
        /// argument.
        /// </summary>
        private void CALLAZA_m_PrintZoznamPrepocDokladov()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                CALLAZA_TlacDPHZoznamPrepocDokladov objZoznamDokladov = new CALLAZA_TlacDPHZoznamPrepocDokladov(CALLAZA_p_Bussiness);
                objZoznamDokladov.CALLAZA_p_TemplateDPH = CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value;
                objZoznamDokladov.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
                objZoznamDokladov.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
                objZoznamDokladov.CALLAZA_p_StatSablony = "PL";
                objZoznamDokladov.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                objZoznamDokladov.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;

                objZoznamDokladov.CALLAZA_m_TlacDPHZoznamPrepocDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok, "PLN", "");
            }
            catch (Exception exception)
            {
                throw exception;
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Rebuilds the old-values snapshot: clears it, switches the add-on culture, then adds one
        /// row for each item whose UID contains CALLAZA_EP and whose character at index 6 parses as
        /// a digit. Items that fail the parse are skipped by the empty catch, so the snapshot holds
        /// the same UIDs that the validate handler lets through.
        /// </summary>
        private void CALLAZA_m_NacitanieHodnot()
        {
            try
            {
                callaza_i_dtValuesItemsOld.Clear();

                // Runs before any converted value is read, so the values stored here and parsed
                // later in CALLAZA_m_PrepocetHodnot use the culture this call sets.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                foreach (CALLAZA_Item objItem in CALLAZA_p_Items)
                {
                    if (objItem.CALLAZA_p_SboItem.UniqueID.IndexOf("CALLAZA_EP") > -1)
                    {
                        try
                        {
                            int.Parse(objItem.CALLAZA_p_SboItem.UniqueID.Substring(6, 1));
                            DataRow objValuesRow = callaza_i_dtValuesItemsOld.NewRow();
                            objValuesRow["ItemUID"] = objItem.CALLAZA_p_SboItem.UniqueID;
                            objValuesRow["Value"] = objItem.CALLAZA_p_ValueConverted;
                            callaza_i_dtValuesItemsOld.Rows.Add(objValuesRow);
                        }
                        catch { }
                    }
                }
            }
            catch (Exception error)
            {
                throw error;
            }
        }

        /// <summary>
        /// Recalculates dependent fields breadth first after one item changes. Each wave is a list
        /// of UIDs, and every formula row whose ItemIN is in the wave is run in IDRiadku order.
        /// Each output whose new value differs from its snapshot value joins the next wave, and the
        /// loop ends when a wave produces no changed output.
        /// </summary>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            ArrayList objBXArray = new ArrayList();
            ArrayList objNewArray = new ArrayList();
            
            string sItemOUT = "";
            string sVzorec = string.Empty;
            string sINold = string.Empty;
            string sOUTold = string.Empty;
            string sINZold = string.Empty;

            bool bItemINEmpty = false;

            try
            {
                // Fetches the formula table here as well, in case the fetch at load failed.
                if (callaza_i_bValuesPtab == false)
                {
                    CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);
                }

                if (callaza_i_dtValuesPtab != null)
                {
                    if (callaza_i_dtValuesPtab.Rows.Count > 0)
                    {
                        CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                        // The form stays frozen while items are rewritten, and is unfrozen and
                        // redrawn after the loop.
                        CALLAZA_p_SboForm.Freeze(true);

                        objBXArray.Add(callaza_a_sItemUID);

                        while (objBXArray.Count > 0)
                        {
                            objNewArray.Clear();
                            foreach (object objItem in objBXArray)
                            {
                                // The empty UID stands for formula rows with no input item. Noting
                                // it stops a second empty wave from being queued below.
                                if (objItem.ToString().Equals(string.Empty))
                                {
                                    bItemINEmpty = true;
                                }
                                // Each matching row gives an output item in ItemOUT, an SQL
                                // formula in Vzorec and up to five extra item names in Subst1 to
                                // Subst5. Rows with an empty Vzorec are skipped.
                                foreach (DataRow objRow in callaza_i_dtValuesPtab.Select("ItemIN='" + objItem.ToString() + "'", "IDRiadku"))
                                {
                                    sItemOUT = objRow["ItemOUT"].ToString();

                                    if (!objRow["Vzorec"].ToString().Equals(string.Empty))
                                    {
                                        sINold = string.Empty;
                                        sOUTold = string.Empty;
                                        sINZold = string.Empty;
                                        if (!objItem.ToString().Equals(string.Empty))
                                        {
                                            // Indexing with [0] requires the input and output UIDs
                                            // to be in the snapshot. Otherwise an
                                            // IndexOutOfRangeException ends the recalculation.
                                            sINold = callaza_i_dtValuesItemsOld.Select("ItemUID='" + objItem.ToString() + "'")[0]["Value"].ToString();
                                        }
                                        sOUTold = callaza_i_dtValuesItemsOld.Select("ItemUID='" + sItemOUT + "'")[0]["Value"].ToString();

                                        sVzorec = objRow["Vzorec"].ToString();
                                        // For an empty input item, the ItemIN placeholders stay in
                                        // the formula text unchanged.
                                        if (!objItem.ToString().Equals(string.Empty))
                                        {
                                            // Placeholders are replaced longest first because the
                                            // shorter ones are prefixes of the longer: ItemINZold,
                                            // ItemINold, ItemINZ, ItemIN, then ItemOUTold before
                                            // ItemOUT. Replacing ItemIN first would turn ItemINold
                                            // into the current value followed by old.
                                            if (sVzorec.IndexOf("ItemINZold") > -1)
                                            {
                                                // The Z companion is the input UID with Z appended
                                                // unless it already ends in Z, so X1 and X1Z both
                                                // map to X1Z.
                                                sINZold = callaza_i_dtValuesItemsOld.Select("ItemUID='" + objItem.ToString() + (objItem.ToString().EndsWith("Z") == false ? "Z" : "") + "'")[0]["Value"].ToString();
                                                sVzorec = sVzorec.Replace("ItemINZold", sINZold);
                                            }
                                            sVzorec = sVzorec.Replace("ItemINold", sINold);

                                            if (sVzorec.IndexOf("ItemINZ") > -1)
                                            {
                                                sVzorec = sVzorec.Replace("ItemINZ", CALLAZA_p_Items.Item(objItem.ToString() + (objItem.ToString().EndsWith("Z") == false ? "Z" : "")).CALLAZA_p_ValueConverted);
                                            }
                                            sVzorec = sVzorec.Replace("ItemIN", CALLAZA_p_Items.Item(objItem.ToString()).CALLAZA_p_ValueConverted);
                                        }
                                        // Output placeholders are replaced for every row with a
                                        // formula, including rows with an empty input.
                                        sVzorec = sVzorec.Replace("ItemOUTold", sOUTold);
                                        sVzorec = sVzorec.Replace("ItemOUT", CALLAZA_p_Items.Item(sItemOUT).CALLAZA_p_ValueConverted);

                                        //Substitution
                                        for (int i = 1; i <= 5; i++)
                                        {
                                            // Each non-empty SubstN is an item UID whose text in
                                            // the formula is replaced by that item's current
                                            // value. Its Z companion is replaced first, since a
                                            // name X is a prefix of XZ.
                                            if (!objRow["Subst" + i.ToString()].ToString().Equals(string.Empty))
                                            {
                                                if (sVzorec.IndexOf(objRow["Subst" + i.ToString()].ToString() + "Z") > -1)
                                                {
                                                    sVzorec = sVzorec.Replace(objRow["Subst" + i.ToString()].ToString() + "Z", CALLAZA_p_Items.Item(objRow["Subst" + i.ToString()].ToString() + "Z").CALLAZA_p_ValueConverted);
                                                }
                                                sVzorec = sVzorec.Replace(objRow["Subst" + i.ToString()].ToString(), CALLAZA_p_Items.Item(objRow["Subst" + i.ToString()].ToString()).CALLAZA_p_ValueConverted);
                                            }
                                        }

                                        // Runs the formula as SQL; its first row may carry
                                        // OutValue and Message. With no row, the output item is
                                        // left untouched and the new value equals the old one, so
                                        // nothing propagates.
                                        DataTable dtRS1 = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sVzorec);
                                        // Compares with the snapshot, not the item's current
                                        // value. A snapshot value of 100 and an OutValue of 120
                                        // put the output into the next wave. An OutValue of 100
                                        // stops the chain there, even if an earlier wave of this
                                        // pass already changed the item.
                                        double dOutOLD = double.Parse(sOUTold);
                                        double dOutNEW = dtRS1.Rows.Count > 0 ? double.Parse(dtRS1.Rows[0]["OutValue"].ToString()) : dOutOLD;
                                        if (dtRS1.Rows.Count > 0)
                                        {
                                            if (!dtRS1.Rows[0]["Message"].ToString().Equals(string.Empty))
                                            {
                                                // A non-empty Message is shown in a message box
                                                // before the output value is written.
                                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(dtRS1.Rows[0]["Message"].ToString(), 1);
                                            }
                                            CALLAZA_p_Items.Item(sItemOUT).CALLAZA_p_ValueConverted = dtRS1.Rows[0]["OutValue"].ToString();
                                        }
                                        if (dOutOLD != dOutNEW)
                                        {
                                            objNewArray.Add(sItemOUT);
                                        }
                                    }
                                }
                            }
                            // The next wave is a copy of the changed outputs, because objNewArray
                            // is cleared at the start of every wave.
                            objBXArray.Clear();

                            objBXArray = (ArrayList)objNewArray.Clone();

                            // When the chain runs dry, rows with an empty ItemIN get one wave of
                            // their own, queued only if the empty input has not yet run in this
                            // call. Their changed outputs can then start further waves.
                            if (objBXArray.Count == 0 & bItemINEmpty == false & callaza_i_dtValuesPtab.Select("ItemIN=''", "IDRiadku").GetLength(0) > 0)
                            {
                                objBXArray.Add("");
                            }
                        }

                        CALLAZA_p_SboForm.Freeze(false);
                        CALLAZA_p_SboForm.Update();

                        CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                    }
                }
                // Refreshed after the pass so the old values used by later formulas reflect the
                // state after this edit. This also runs when there is no formula table.
                CALLAZA_m_NacitanieHodnot();
            }
            catch (Exception error)
            {
                throw error;
            }
        }        
    }
}
