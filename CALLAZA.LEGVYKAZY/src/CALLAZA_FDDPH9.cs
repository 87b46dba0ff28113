/*
 * Holds a form that shows the figures of one report, lets the user edit its CALLAZA_EK fields and
 * recalculates dependent fields, then prints the report, a confirmation and two document lists. On
 * load it copies the period, the options and the first row of the parent CALLAZA_FDPDPH result
 * into its items, snapshots every CALLAZA_EK value into callaza_i_dtValuesItemsOld, and fetches
 * the linking table callaza_i_dtValuesPtab through a stored procedure. A validated CALLAZA_EK
 * change starts CALLAZA_m_PrepocetHodnot. That method runs each linked SQL formula with item
 * values put in place of its tokens and passes every changed output on as the next input, round
 * after round. It then retakes the snapshot, so the next edit compares against the recalculated
 * values. The print buttons first split the CALLAZA_EK values into integer and decimal display
 * items and then call the report generator or the list printers.
 */
using System;
using System.Collections;
using System.Data;

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;

using SAPbobsCOM;

using SAPbouiCOM;

using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Trieda predstavuje objekt používateľského formulára s informáciami k DPH
    /// </summary>
    public class CALLAZA_FDDPH9 : CALLAZA_Form
    {
        /// <summary>
        /// Read from the add-on in CALLAZA_m_LoadForm and handed, with the output directory below,
        /// to CALLAZA_Vykazy for both FDF printouts.
        /// </summary>
        private string callaza_i_TemplateDphDir = "";
        private string callaza_i_OutputFdfDir = "";

        /// <summary>
        /// Period bounds copied from the parent form at load; they stay empty when the parent is
        /// not a CALLAZA_FDPDPH, and both document-list printouts receive them unchanged.
        /// </summary>
        private string callaza_i_sDatumOd = "";
        private string callaza_i_sDatumDo = "";

        /// <summary>
        /// Name given to the Ptab stored procedure and to both list printouts; with "_Potvrdenie"
        /// appended it also names the confirmation template.
        /// </summary>
        private string callaza_i_sTemplateDPHNazovProc;

        /// <summary>
        /// Two-character row code cut from the UID of the pressed CALLAZA_BK button; the
        /// CALLAZA_FZDDPH form, created with this form as parent, can read it through
        /// CALLAZA_p_Riadok.
        /// </summary>
        private string callaza_i_sRiadok = "";
        /// <summary>
        /// "Y" or "N" after the parent's CALLAZA_p_PrepocetCM flag; passed as a string to the
        /// document-list printout.
        /// </summary>
        private string callaza_i_sPrepocetCM = "";

        /// <summary>
        /// Number of decimal characters kept when values are split into display items: 2 when the
        /// parent's rounding flag is set, otherwise the TotalsAccuracy admin value.
        /// </summary>
        private int callaza_i_iTotalsAccuracy;

        /// <summary>
        /// Snapshot with columns ItemUID and Value, one row per CALLAZA_EK item; sign items (UID
        /// ending in Z) are stored as -1 or 1, the others as their converted text. Formulas read
        /// the "old" values from it, and the validate handler restores bad signs from it.
        /// </summary>
        private DataTable callaza_i_dtValuesItemsOld;
        /// <summary>
        /// Set only after the Ptab procedure succeeds, so a successful load is not repeated; after
        /// an error it stays false and the next recalculation tries again.
        /// </summary>
        private bool callaza_i_bValuesPtab = false;
        /// <summary>
        /// Linking rows read by CALLAZA_m_PrepocetHodnot through the columns ItemIN, ItemOUT,
        /// Vzorec, IDRiadku, Subst1 to Subst5; the result columns read are OutValue, Message and
        /// Znamienko.
        /// </summary>
        private DataTable callaza_i_dtValuesPtab;

        /// <summary>
        /// Objekt hlavného formulára hlavnej ponuky
        /// </summary>
        private CALLAZA_FDPDPH callaza_i_clsFDPDPH;

        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Konštruktor triedy
        /// </summary>
        /// <param name="callaza_a_clsAddOn">Objekt triedy pluginu</param>
        /// <param name="callaza_a_sFormName">Názov používateľského formulára</param>
        /// <param name="callaza_a_ParentObject">Reference volajúceho objektu</param>
        /// <exception cref="Exception"></exception>
        public CALLAZA_FDDPH9(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // Must run after the parent object is stored by the base constructor; any parent type
            // other than CALLAZA_FDPDPH leaves callaza_i_clsFDPDPH null, and CALLAZA_m_LoadForm
            // then skips all parent-based setup.
            CALLAZA_m_SettingParentForms();
        }

        /// <summary>
        /// Nastavenie rodičovských formulárov
        /// </summary>
        /// <exception cref="Exception"></exception>
        private void CALLAZA_m_SettingParentForms()
        {
            if (CALLAZA_p_ParentObject != null)
                switch (CALLAZA_p_ParentObject.GetType().FullName)
                {
                    // Matches the exact full type name, so an object of a derived type would not
                    // match and would leave the parent reference null.
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH":
                        callaza_i_clsFDPDPH = (CALLAZA_FDPDPH)CALLAZA_p_ParentObject;
                        break;
                }
        }

        #region properties
        /// <summary>
        /// Objekt pluginu
        ///
        /// EN:
        /// Addon object
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Objekt obchodnej vrstvy
        ///
        /// EN:
        /// Bussiness object
        /// </summary>
        public new CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Hides the base property and returns the business object held by the add-on.
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// Objekt rodičovského formulára CALLAZA_FDPDPH
        ///
        /// EN:
        /// Object of the parent form CALLAZA_FDPDPH
        /// </summary>
        public CALLAZA_FDPDPH CALLAZA_p_ParentFormFDPDPH
        {
            get { return callaza_i_clsFDPDPH; }
        }

        /// <summary>
        /// Dátum Od
        ///
        /// EN:
        /// Date From
        /// </summary>
        public string CALLAZA_p_DatumOd
        {
            get { return callaza_i_sDatumOd; }
        }

        /// <summary>
        /// Dátum Do
        ///
        /// EN:
        /// Date To
        /// </summary>
        public string CALLAZA_p_DatumDo
        {
            get { return callaza_i_sDatumDo; }
        }

        /// <summary>
        /// Kód riadku
        ///
        /// EN:
        /// Row code
        /// </summary>
        public string CALLAZA_p_Riadok
        {
            get { return callaza_i_sRiadok; }
        }

        /// <summary>
        /// Prepočet CM
        ///
        /// EN:
        /// CM recalculation
        /// </summary>
        public string CALLAZA_p_PrepocetCM
        {
            get { return callaza_i_sPrepocetCM; }
        }

        /// <summary>
        /// Zdaňovacie obdobie
        ///
        /// EN:
        /// Taxable period
        /// </summary>
        public string CALLAZA_p_ZdanObdobie
        {
            // The four period getters read through the parent reference, so with no CALLAZA_FDPDPH
            // parent they throw NullReferenceException; the document-list printouts call them.
            get { return CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ZdanObdobie; }
        }

        /// <summary>
        /// Mesiac
        ///
        /// EN:
        /// Month
        /// </summary>
        public string CALLAZA_p_Mesiac
        {
            get { return CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Mesiac; }
        }

        /// <summary>
        /// Kvartál
        ///
        /// EN:
        /// Quarter
        /// </summary>
        public string CALLAZA_p_Kvartal
        {
            get { return CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Kvartal; }
        }

        /// <summary>
        /// Rok
        ///
        /// EN:
        /// Year
        /// </summary>
        public string CALLAZA_p_Rok
        {
            get { return CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Rok; }
        }
        #endregion

        #region events
        /// <summary>
        /// Udalosť poprísunu nového formu do systému
        ///
        /// EN:
        /// Form new form addition event
        /// </summary>
        /// <exception cref="Exception"></exception>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The fields and items are set up before the base load handler runs.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// 1. etapa obsluhy udalosti odoslania formulára do koša po jej potvrdení systémom
        ///
        /// EN:
        /// Stage 1 of handling the event of sending the form to the trash after its confirmation by the system
        /// </summary>
        /// <param name="pVal">Objekt udalosti</param>
        /// <param name="BubbleEvent">Výstupná pipka udalosti</param>
        /// <exception cref="Exception"></exception>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// 1. etapa obsluhy udalosti stlačenia tlačidla myši
        ///
        /// EN:
        /// Stage 1 of the Mouse Button Press event handler
        /// </summary>
        /// <param name="pVal">Objekt udalosti</param>
        /// <param name="BubbleEvent">Výstupná pipka udalosti</param>
        /// <exception cref="Exception"></exception>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // The two tab buttons switch the visible pane; the check that follows still runs
                // for them.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FDPH1":
                        CALLAZA_p_SboForm.PaneLevel = 1;
                        break;

                    case "CALLAZA_FDPH2":
                        CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                }

                // The length check keeps Substring(0, 10) from throwing on short UIDs; a UID
                // shorter than 10 characters leaves callaza_i_sRiadok as it was.
                if (pVal.ItemUID.Length >= 10)
                {
                    if (pVal.ItemUID.Substring(0, 10) == "CALLAZA_BK")
                    {
                        // E.g. "CALLAZA_BK05" gives "05"; a CALLAZA_BK UID shorter than 12
                        // characters throws here, and the catch below reports it.
                        callaza_i_sRiadok = pVal.ItemUID.Substring(10, 2);
                        // Created only after the row code is stored, so the new child form can
                        // read it through CALLAZA_p_Riadok.
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDDPH", this);
                    }
                    else
                    {
                        // Any other pressed item with a UID of 10 or more characters clears the
                        // row code.
                        callaza_i_sRiadok = "";
                    }
                }
            }
            catch (Exception exc)
            {
                // Errors are shown in a message box instead of propagating; the finally block
                // still calls the base handler, so BubbleEvent is always assigned.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(exc.Message);
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// 2. etapa obsluhy udalosti stlačenia tlačidla myši
        ///
        /// EN:
        /// Stage 2 of the Mouse Button Press event handler
        /// </summary>
        /// <param name="pVal">Objekt udalosti</param>
        /// <param name="BubbleEvent">Výstupná pipka udalosti</param>
        /// <exception cref="Exception"></exception>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Runs after the press has been processed; each print button refreshes the items the
            // report reads before generating it.
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BNH":
                    // The display items CALLAZA_E..1 and CALLAZA_E..2 must be refilled from the
                    // current CALLAZA_EK values before the generator reads the form.
                    CALLAZA_m_NaplnItemsLevel3();
                    CALLAZA_m_PrintDPH();
                    break;

                case "CALLAZA_BZD":
                    CALLAZA_m_PrintZoznamDokladov();
                    break;

                case "CALLAZA_BZPD":
                    CALLAZA_m_PrintZoznamPrepocDokladov();
                    break;

                case "CALLAZA_BNHP":
                    // The order matters: first the combined text items are built, then rows 27 to
                    // 32 are split into one item each, then the confirmation is generated from
                    // those items.
                    CALLAZA_m_NastaveniePrePotvrdenie();
                    CALLAZA_m_NaplnItemsLevel3Potvrdenie();
                    CALLAZA_m_PrintPotvrdenie();
                    break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// 2. etapa obsluhy udalosti potvrdenia hodnoty poľa používateľského formulára systémom
        ///
        /// EN:
        /// Stage 2 of handling the user form field value confirmation event by the system
        /// </summary>
        /// <param name="pVal">Objekt udalosti</param>
        /// <param name="BubbleEvent">Výstupná pipka udalosti</param>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Every validated item is first flagged as changed; an invalid sign entry clears the
            // flag again below.
            CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;

            // Only items whose UID contains CALLAZA_EK and whose value really changed lead to a
            // sign check or a recalculation.
            if (pVal.ItemUID.IndexOf("CALLAZA_EK", 0) > -1 && pVal.ItemChanged)
            {
                // IndexOf with start Length-1 and count 1 tests only the last character. A sign
                // item holding anything other than "+" or "-" is reset from the snapshot: -1 gives
                // "-", any other stored value gives "+". No recalculation runs for it.
                if (pVal.ItemUID.IndexOf("Z", pVal.ItemUID.Length - 1, 1) > -1 && !CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted.Equals("+") && !CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted.Equals("-"))
                {
                    CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted = (callaza_i_dtValuesItemsOld.Select("ItemUID='" + pVal.ItemUID + "'")[0]["Value"].ToString() == "-1" ? "-" : "+");
                    CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = false;
                }
                else
                {
                    // Value items and sign items with a valid "+" or "-" start the chain of
                    // recalculation from this UID.
                    CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                }
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        /// <summary>
        /// Metóda predstavuje obsluhu udalosti načítania formulára
        ///
        /// EN:
        /// Metóda predstavuje obsluhu udalosti načítania formulára
        /// </summary>
        /// <exception cref="Exception"></exception>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar icon switches are turned off for this form.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                callaza_i_TemplateDphDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                if (CALLAZA_p_ParentFormFDPDPH != null)
                {
                    if (!CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie)
                    {
                        string callaza_l_sTotalsAccuracy = "";
                        CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_l_sTotalsAccuracy);
                        // int.Parse throws when the admin value is not an integer; the exception
                        // leaves CALLAZA_m_LoadForm unhandled.
                        callaza_i_iTotalsAccuracy = int.Parse(callaza_l_sTotalsAccuracy);
                    }
                    else
                        callaza_i_iTotalsAccuracy = 2;

                    if (!CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_PrepocetCM)
                    {
                        // Without the CM option the button for the recalculated document list is
                        // disabled.
                        CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Enabled = false;
                        callaza_i_sPrepocetCM = "N";
                    }
                    else
                        callaza_i_sPrepocetCM = "Y";

                    callaza_i_sDatumOd = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumDo;

                    // The template chosen on the parent is shown in CALLAZA_ESAB; the report
                    // printout and both list printers read it back from this item.
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH;
                    callaza_i_sTemplateDPHNazovProc = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

                    callaza_i_sTemplateDPHNazovProc = "dph2009sk_1";

                    if (CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value.Substring(callaza_i_sTemplateDPHNazovProc.IndexOf("_") + 1) != "1")
                    {
                        CALLAZA_p_Items["CALLAZA_LSP"].CALLAZA_p_SboItem.Visible = true;
                        CALLAZA_p_Items["CALLAZA_HSP"].CALLAZA_p_SboItem.Visible = true;
                        CALLAZA_p_SboForm.Items.Item("CALLAZA_RSP").Visible = true;
                    }

                    // The form always opens on the first pane.
                    CALLAZA_p_SboForm.PaneLevel = 1;

                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH != null)
                    {
                        if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows.Count > 0)
                        {
                            // Only the first result row is used: each column whose name matches an
                            // item UID sets that item's converted value, and other columns are
                            // ignored.
                            DataRow dataRow = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows[0];

                            foreach (DataColumn item in dataRow.Table.Columns)
                            {
                                if (CALLAZA_p_Items.CALLAZA_m_Contains(item.ColumnName))
                                    CALLAZA_p_Items[item.ColumnName].CALLAZA_p_ValueConverted = dataRow[item.ColumnName].ToString();
                            }
                        }
                    }
                }

                // The snapshot table is rebuilt on every load and must exist before
                // CALLAZA_m_NacitanieHodnot runs and before any validate event reads it.
                callaza_i_dtValuesItemsOld = new DataTable("ValuesItemsOld");
                callaza_i_dtValuesItemsOld.Columns.Add("ItemUID", typeof(string));
                callaza_i_dtValuesItemsOld.Columns.Add("Value", typeof(string));

                // Taken after the parent values have been placed, so the first edit compares
                // against the loaded figures.
                CALLAZA_m_NacitanieHodnot();


                // On a fresh form the flag is false here, so the linking table is fetched at load;
                // if that fails, CALLAZA_m_PrepocetHodnot retries it.
                if (callaza_i_bValuesPtab == false)
                {
                    CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);
                }
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// Metóda predstavuje obsluhu udalosti získania hodnôt ProvTab
        ///
        /// EN:
        /// The method represents the event handler for obtaining ProvTab values
        /// </summary>
        /// <param name="callaza_a_sTemplateDPH">Šablóna DPH</param>
        /// <exception cref="Exception"></exception>
        private void CALLAZA_m_GetValuesPtab(string callaza_a_sTemplateDPH)
        {
            try
            {
                ArrayList callaza_l_SPParameters = new ArrayList();
                // The procedure takes one parameter: the template name.
                callaza_l_SPParameters.Add(callaza_a_sTemplateDPH);

                // The procedure name is "sp_" followed by the add-on's prefix namespace, its code
                // and "_DPH_Ptab".
                CALLAZA_ResultSP callaza_l_Result = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DPH_Ptab", callaza_l_SPParameters, false);

                if (!callaza_l_Result.CALLAZA_p_IsError)
                {
                    callaza_i_dtValuesPtab = callaza_l_Result.CALLAZA_p_ResultTable;
                    callaza_i_bValuesPtab = true;
                }
                else
                {
                    // On error only a message box is shown; the previous table and the false flag
                    // remain.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_Result.CALLAZA_p_ErrorDescription);
                }
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// Metóda predstavuje obsluhu udalosti tlače formulára DPH
        /// Parametre tlače formulára vychádzajú z nastavenia formulára Generovať výkazy
        ///
        /// EN:
        /// The method represents the print event processing of the VAT form
        /// The print parameters of the form are based on the Generovat vykazy form settings
        /// </summary>
        /// <exception cref="Exception"></exception>
        private void CALLAZA_m_PrintDPH()
        {
            try
            {
                // The status message stays while the report is built; the finally block clears it
                // whether or not generation throws.
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy callaza_l_Vykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // The form itself is passed so the generator can read its items; the template is
                // the CALLAZA_ESAB value and the directories come from the add-on.
                callaza_l_Vykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir);
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Obsluha udalosti tlačidla Print vykaz zoznamu dokladov
        ///
        /// EN:
        /// The method represents the Print button event processing for the Print vykaz zoznamu dokladov
        /// </summary>
        /// <exception cref="Exception"></exception>
        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                CALLAZA_TlacDPHZoznamDokladov callaza_l_TlacGridDokladov = new CALLAZA_TlacDPHZoznamDokladov(CALLAZA_p_Bussiness);
                // The list printer receives the CALLAZA_ESAB template, the period bounds, the
                // procedure name, the CM flag and the parent's period, month, quarter and year.
                callaza_l_TlacGridDokladov.CALLAZA_p_TemplateDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                callaza_l_TlacGridDokladov.CALLAZA_m_TlacDPHZoznamDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc,
                                                                   callaza_i_sPrepocetCM, CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok);
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Metóda predstavuje obsluhu udalosti tlače formulára DPH
        /// Parametre tlače formulára vychádzajú z nastavenia adminitrátorských dát
        ///
        /// EN:
        /// The method represents the event handler for printing the VAT form
        /// The print parameters of the form are based on the administrator data settings
        /// </summary>
        /// <exception cref="Exception"></exception>
        private void CALLAZA_m_PrintZoznamPrepocDokladov()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                CALLAZA_TlacDPHZoznamPrepocDokladov callaza_l_TlacDPHZoznamPrepocDokladov = new CALLAZA_TlacDPHZoznamPrepocDokladov(CALLAZA_p_Bussiness);
                callaza_l_TlacDPHZoznamPrepocDokladov.CALLAZA_p_TemplateDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                // Same arguments as the plain document list except for the CM flag, which this
                // printout does not take.
                callaza_l_TlacDPHZoznamPrepocDokladov.CALLAZA_m_TlacDPHZoznamPrepocDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo,
                                                                   callaza_i_sTemplateDPHNazovProc, CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok);
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Metóda predstavuje obsluhu udalosti tlače formulára Potvrdenia o údajoch v DPH výkaze
        ///
        /// EN:
        /// The method represents the print event processing of the Confirmation of data in the VAT return form
        /// </summary>
        /// <exception cref="Exception"></exception>
        private void CALLAZA_m_PrintPotvrdenie()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy callaza_l_Vykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // The template name is the procedure name plus "_Potvrdenie"; the generator reads
                // the items filled just before by CALLAZA_m_NastaveniePrePotvrdenie and
                // CALLAZA_m_NaplnItemsLevel3Potvrdenie.
                callaza_l_Vykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, callaza_i_sTemplateDPHNazovProc + "_Potvrdenie", callaza_i_TemplateDphDir, callaza_i_OutputFdfDir);
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Metóda predstavuje obsluhu nastavenia prvkov formulára pred načítaním a odoslaním dát do Print_DPH_Potvrdenie.rpt
        ///
        /// EN:
        /// The method is responsible for setting the form elements before loading and sending the data to Print_DPH_Potvrdenie.rpt
        /// </summary>
        /// <exception cref="Exception"></exception>
        private void CALLAZA_m_NastaveniePrePotvrdenie()
        {
            try
            {
                CALLAZA_p_Items["CALLAZA_EULC"].CALLAZA_p_Value = string.Empty;
                // CALLAZA_EULC joins CALLAZA_EUL and CALLAZA_ECUL with a space, e.g. "A" and "5"
                // give "A 5"; when both are empty it holds a single space.
                CALLAZA_p_Items["CALLAZA_EULC"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value;

                CALLAZA_p_Items["CALLAZA_EZOB"].CALLAZA_p_Value = string.Empty;
                // The period label ends in "/" followed by CALLAZA_EZOR; a filled CALLAZA_EZOM
                // takes priority, e.g. month "03" gives "03/" plus that value.
                string callaza_l_sRok = "/" + CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value;
                if (!CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value.Equals(string.Empty))
                    CALLAZA_p_Items["CALLAZA_EZOB"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value + callaza_l_sRok;
                else
                {
                    // Without a month, CALLAZA_EZOS values "1" to "4" become "I" to "IV" before
                    // the "/" part; any other value leaves CALLAZA_EZOB empty.
                    switch (CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value)
                    {
                        case "1":
                            CALLAZA_p_Items["CALLAZA_EZOB"].CALLAZA_p_Value = "I" + callaza_l_sRok;
                            break;

                        case "2":
                            CALLAZA_p_Items["CALLAZA_EZOB"].CALLAZA_p_Value = "II" + callaza_l_sRok;
                            break;

                        case "3":
                            CALLAZA_p_Items["CALLAZA_EZOB"].CALLAZA_p_Value = "III" + callaza_l_sRok;
                            break;

                        case "4":
                            CALLAZA_p_Items["CALLAZA_EZOB"].CALLAZA_p_Value = "IV" + callaza_l_sRok;
                            break;
                    }
                }

                // CALLAZA_EICO takes CALLAZA_EIC when it is filled, otherwise CALLAZA_ERC.
                CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = string.Empty;
                if (!CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value.Equals(string.Empty))
                    CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
                else
                    CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_ERC"].CALLAZA_p_Value;
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// Metóda predstavuje obsluhu načítania hodnôt z formulára
        ///
        /// EN:
        /// The method is responsible for importing values from the form
        /// </summary>
        /// <exception cref="Exception"></exception>
        private void CALLAZA_m_NacitanieHodnot()
        {
            try
            {
                // Cleared before the refill so each CALLAZA_EK item has exactly one row; the
                // recalculation reads Select(...)[0] and relies on this.
                callaza_i_dtValuesItemsOld.Clear();
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                DataRow callaza_l_NewRow;
                foreach (CALLAZA_Item callaza_l_ItemTemp in CALLAZA_p_Items)
                {
                    // Any UID that contains CALLAZA_EK is taken, the sign items ending in Z
                    // included.
                    if (callaza_l_ItemTemp.CALLAZA_p_SboItem.UniqueID.IndexOf("CALLAZA_EK") > -1)
                    {
                        callaza_l_NewRow = callaza_i_dtValuesItemsOld.NewRow();
                        callaza_l_NewRow["ItemUID"] = callaza_l_ItemTemp.CALLAZA_p_SboItem.UniqueID;
                        // Sign items become -1 for "-" and 1 for any other text, an empty one
                        // included; all other items keep their converted text.
                        if (callaza_l_ItemTemp.CALLAZA_p_SboItem.UniqueID.EndsWith("Z"))
                            callaza_l_NewRow["Value"] = callaza_l_ItemTemp.CALLAZA_p_ValueConverted == "-" ? -1 : 1;
                        else
                            callaza_l_NewRow["Value"] = callaza_l_ItemTemp.CALLAZA_p_ValueConverted;

                        callaza_i_dtValuesItemsOld.Rows.Add(callaza_l_NewRow);
                    }
                }
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// Metóda predstavuje obsluhu prepájalcieho vzorca medzi jednotlivými prvkami formulára
        ///
        /// EN:
        /// The method is responsible for the linking formula between the individual form elements
        /// </summary>
        /// <param name="callaza_a_sItemUID">Identifikátor prvku</param>
        /// <exception cref="Exception"></exception>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            // The two lists drive rounds: the items handled in this round, and the outputs whose
            // value or sign changed in it, which become the next round's inputs.
            ArrayList callaza_l_ItemsProccess = new ArrayList();
            ArrayList callaza_l_ItemsNext = new ArrayList();

            string callaza_l_sItemUIDOUT = "";
            string callaza_l_sSQL = string.Empty;
            string callaza_l_sValueIN = string.Empty;
            string callaza_l_sValueINold = string.Empty;
            string callaza_l_sValueINZold = string.Empty;
            string callaza_l_sValueOUTold = string.Empty;
            double callaza_l_dValueOUT;

            // callaza_l_bEmptyItem marks that the round for rows with an empty ItemIN has started;
            // it runs at most once and ends the loop.
            bool callaza_l_bEmptyItem = false;
            bool callaza_l_bFrozen = false;
            try
            {
                // A failed fetch at load is retried here before any formula runs.
                if (callaza_i_bValuesPtab == false)
                {
                    CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);
                }

                // With no linking rows nothing is recalculated, but the snapshot is still retaken
                // at the end.
                if (callaza_i_dtValuesPtab != null && callaza_i_dtValuesPtab.Rows.Count > 0)
                {
                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                    // The form is frozen while many items change; callaza_l_bFrozen tells the
                    // catch block whether it must unfreeze.
                    CALLAZA_p_SboForm.Freeze(true);
                    callaza_l_bFrozen = true;

                    callaza_l_ItemsProccess.Add(callaza_a_sItemUID);

                    // Rounds continue while the previous round changed an output, and stop after
                    // the round with an empty ItemIN.
                    while (callaza_l_ItemsProccess.Count > 0 && callaza_l_bEmptyItem == false)
                    {
                        callaza_l_ItemsNext.Clear();

                        foreach (object objItemUIDIN in callaza_l_ItemsProccess)
                        {
                            // The empty entry is queued only once, at the end, to run the rows
                            // that have no input item.
                            if (objItemUIDIN.ToString().Equals(string.Empty))
                                callaza_l_bEmptyItem = true;

                            // All rows for this input in IDRiadku order, e.g. every row with
                            // ItemIN='CALLAZA_EK03' for an edit of that item.
                            foreach (DataRow callaza_l_Row_Ptab in callaza_i_dtValuesPtab.Select("ItemIN='" + objItemUIDIN.ToString() + "'", "IDRiadku"))
                            {
                                callaza_l_sItemUIDOUT = callaza_l_Row_Ptab["ItemOUT"].ToString();

                                // Rows without a formula are skipped.
                                if (!callaza_l_Row_Ptab["Vzorec"].ToString().Equals(string.Empty))
                                {
                                    callaza_l_sValueINold = string.Empty;
                                    callaza_l_sValueOUTold = string.Empty;
                                    callaza_l_sValueINZold = string.Empty;
                                    // The old values come from the snapshot; Select(...)[0] throws
                                    // when the UID has no snapshot row, for example an ItemOUT
                                    // without CALLAZA_EK in its UID.
                                    if (!objItemUIDIN.ToString().Equals(string.Empty))
                                        callaza_l_sValueINold = callaza_i_dtValuesItemsOld.Select("ItemUID='" + objItemUIDIN.ToString() + "'")[0]["Value"].ToString();

                                    callaza_l_sValueOUTold = callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_sItemUIDOUT + "'")[0]["Value"].ToString();

                                    // The tokens are replaced longest first: ItemINZold,
                                    // ItemINold, ItemINZ, ItemIN, then ItemOUTold, ItemOUT. Each
                                    // shorter token is a prefix of a longer one, so replacing it
                                    // first would break the longer token.
                                    callaza_l_sSQL = callaza_l_Row_Ptab["Vzorec"].ToString();

                                    if (!objItemUIDIN.ToString().Equals(string.Empty))
                                    {
                                        if (callaza_l_sSQL.IndexOf("ItemINZold") > -1)
                                        {
                                            // The sign partner of the input is its UID with "Z"
                                            // appended, unless it already ends in Z: CALLAZA_EK18
                                            // gives CALLAZA_EK18Z, and CALLAZA_EK18Z stays as it
                                            // is.
                                            callaza_l_sValueINZold = callaza_i_dtValuesItemsOld.Select("ItemUID='" + objItemUIDIN.ToString() + (objItemUIDIN.ToString().EndsWith("Z") == false ? "Z" : "") + "'")[0]["Value"].ToString();
                                            callaza_l_sSQL = callaza_l_sSQL.Replace("ItemINZold", callaza_l_sValueINZold);
                                        }

                                        callaza_l_sSQL = callaza_l_sSQL.Replace("ItemINold", callaza_l_sValueINold);


                                        if (callaza_l_sSQL.IndexOf("ItemINZ") > -1)
                                        {
                                            callaza_l_sSQL = callaza_l_sSQL.Replace("ItemINZ", CALLAZA_p_Items[objItemUIDIN.ToString() + (objItemUIDIN.ToString().EndsWith("Z") == false ? "Z" : "")].CALLAZA_p_ValueConverted);
                                        }
                                        // Current values of the input item take the place of the
                                        // tokens; for the empty input this block is skipped, so
                                        // only the output and Subst tokens are filled.
                                        callaza_l_sSQL = callaza_l_sSQL.Replace("ItemIN", CALLAZA_p_Items[objItemUIDIN.ToString()].CALLAZA_p_ValueConverted);
                                    }

                                    callaza_l_sSQL = callaza_l_sSQL.Replace("ItemOUTold", callaza_l_sValueOUTold);

                                    callaza_l_sSQL = callaza_l_sSQL.Replace("ItemOUT", CALLAZA_p_Items[callaza_l_sItemUIDOUT].CALLAZA_p_ValueConverted);

                                    // Each non-empty Subst column names an item whose current
                                    // value replaces that UID in the formula. Its sign partner
                                    // (UID plus "Z") is replaced first with its value plus "1", so
                                    // "-" becomes "-1" and "+" becomes "+1", a numeric factor. It
                                    // must go first because the plain UID is a prefix of it.
                                    for (int i = 1; i <= 5; i++)
                                    {
                                        if (!callaza_l_Row_Ptab["Subst" + i.ToString()].ToString().Equals(string.Empty))
                                        {
                                            if (callaza_l_sSQL.IndexOf(callaza_l_Row_Ptab["Subst" + i.ToString()].ToString() + "Z") > -1)
                                            {
                                                callaza_l_sSQL = callaza_l_sSQL.Replace(callaza_l_Row_Ptab["Subst" + i.ToString()].ToString() + "Z", CALLAZA_p_Items[callaza_l_Row_Ptab["Subst" + i.ToString()].ToString() + "Z"].CALLAZA_p_ValueConverted + "1");
                                            }
                                            callaza_l_sSQL = callaza_l_sSQL.Replace(callaza_l_Row_Ptab["Subst" + i.ToString()].ToString(), CALLAZA_p_Items[callaza_l_Row_Ptab["Subst" + i.ToString()].ToString()].CALLAZA_p_ValueConverted);
                                        }
                                    }

                                    // The finished text runs as a query; its first row gives
                                    // OutValue, Message and Znamienko.
                                    DataTable callaza_l_ResultData = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSQL);

                                    // The output's value before assignment, parsed with the
                                    // current culture, is kept for the change test below.
                                    double callaza_l_DPH = double.Parse(CALLAZA_p_Items[callaza_l_sItemUIDOUT].CALLAZA_p_ValueConverted);
                                    // With no result row the output counts as unchanged.
                                    callaza_l_dValueOUT = callaza_l_ResultData.Rows.Count > 0 ? double.Parse(callaza_l_ResultData.Rows[0]["OutValue"].ToString()) : callaza_l_DPH;
                                    string callaza_l_ZnamienkoOldVypocet = string.Empty;
                                    if (callaza_l_ResultData.Rows.Count > 0)
                                    {
                                        // A non-empty Message is shown to the user before the
                                        // value is written.
                                        if (!callaza_l_ResultData.Rows[0]["Message"].ToString().Equals(string.Empty))
                                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_ResultData.Rows[0]["Message"].ToString());

                                        CALLAZA_p_Items[callaza_l_sItemUIDOUT].CALLAZA_p_ValueConverted = callaza_l_ResultData.Rows[0]["OutValue"].ToString();

                                        // A non-empty Znamienko writes a new sign to the output's
                                        // Z item; the previous sign is kept to detect a change.
                                        if (!callaza_l_ResultData.Rows[0]["Znamienko"].ToString().Equals(string.Empty))
                                        {
                                            callaza_l_ZnamienkoOldVypocet = CALLAZA_p_Items[callaza_l_sItemUIDOUT + "Z"].CALLAZA_p_ValueConverted;
                                            CALLAZA_p_Items[callaza_l_sItemUIDOUT + "Z"].CALLAZA_p_ValueConverted = callaza_l_ResultData.Rows[0]["Znamienko"].ToString();
                                        }
                                    }

                                    // A changed output value queues the output as next round's
                                    // input, e.g. 100 becoming 120. When the value is equal but
                                    // the sign changed, the sign item is queued instead.
                                    if (callaza_l_DPH != callaza_l_dValueOUT)
                                    {
                                        callaza_l_ItemsNext.Add(callaza_l_sItemUIDOUT);
                                    }
                                    else if (callaza_l_ResultData.Rows.Count > 0 && !callaza_l_ResultData.Rows[0]["Znamienko"].ToString().Equals(string.Empty) && callaza_l_ZnamienkoOldVypocet != CALLAZA_p_Items[callaza_l_sItemUIDOUT + "Z"].CALLAZA_p_ValueConverted)
                                    {
                                        callaza_l_ItemsNext.Add(callaza_l_sItemUIDOUT + "Z");
                                    }
                                }
                            }
                        }

                        callaza_l_ItemsProccess.Clear();
                        // The outputs changed in this round become the inputs of the next one.
                        callaza_l_ItemsProccess = (ArrayList)callaza_l_ItemsNext.Clone();

                        // When nothing changed and the final round has not run, "" is queued once,
                        // and only if some rows have an empty ItemIN; otherwise the loop ends
                        // here.
                        if (callaza_l_ItemsProccess.Count == 0 && callaza_l_bEmptyItem == false)
                            if (callaza_i_dtValuesPtab.Select("ItemIN=''", "IDRiadku").GetLength(0) > 0)
                                callaza_l_ItemsProccess.Add("");
                    }

                    CALLAZA_p_SboForm.Freeze(false);
                    callaza_l_bFrozen = false;
                    // The form is unfrozen before Update so the new values are drawn.
                    CALLAZA_p_SboForm.Update();

                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }

                // Retaken after every recalculation, even with no linking rows, so the "old"
                // values in later formulas are the values after this change.
                CALLAZA_m_NacitanieHodnot();
            }
            catch (Exception exp)
            {
                // The form is unfrozen before rethrowing, so a failed formula does not leave it
                // frozen.
                if (callaza_l_bFrozen) { CALLAZA_p_SboForm.Freeze(false); }
                throw exp;
            }
        }

        /// <summary>
        /// Metóda predstavuje obsluhu naplnenie hodnôt formulára
        ///
        /// EN:
        /// The method represents the event handler for filling out the form values
        /// </summary>
        /// <exception cref="Exception"></exception>
        private void CALLAZA_m_NaplnItemsLevel3()
        {
            try
            {
                string callaza_l_sID;
                string callaza_l_sVarZC;
                string callaza_l_sVarC;
                string callaza_l_sZnamienko = "";
                // Rows 1 to 36; the ID from CALLAZA_m_DoplnNaPocetZnakov(i, 2) keys the CALLAZA_EK
                // item, its Z sign item and the two display items CALLAZA_E..1 and CALLAZA_E..2.
                for (int i = 1; i <= 36; i++)
                {
                    callaza_l_sID = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(i, 2);
                    // The converted value is split into two strings, used below as the integer
                    // part and the decimal part.
                    CALLAZA_p_Bussiness.CALLAZA_m_RozdelCisloDecimal(CALLAZA_p_Items["CALLAZA_EK" + callaza_l_sID].CALLAZA_p_ValueConverted, out callaza_l_sVarZC, out callaza_l_sVarC);

                    callaza_l_sZnamienko = "";

                    // Only rows 18, 19, 24 and 25 get a leading "+", and only when their Z sign
                    // item is "+"; every other row gets no prefix.
                    if (i == 18 || i == 19 || i == 24 || i == 25)
                    {
                        if (CALLAZA_p_Items["CALLAZA_EK" + callaza_l_sID + "Z"].CALLAZA_p_ValueConverted == "+")
                        {
                            callaza_l_sZnamienko = "+";
                        }
                    }
                    // An empty integer part becomes "0" and a bare "-" becomes "-0", so the
                    // integer item is never blank or a lone sign.
                    callaza_l_sVarZC = (callaza_l_sVarZC == "" || callaza_l_sVarZC == "-" ? callaza_l_sVarZC + "0" : callaza_l_sVarZC);

                    // When both parts are "0" the two display items are cleared; "-0" differs from
                    // "0", so it is still shown.
                    if (callaza_l_sVarZC != "0" || callaza_l_sVarC != "0")
                    {
                        CALLAZA_p_Items["CALLAZA_E" + callaza_l_sID + "1"].CALLAZA_p_ValueConverted = callaza_l_sZnamienko + callaza_l_sVarZC;
                        // The decimal part is cut, not rounded, to callaza_i_iTotalsAccuracy
                        // characters: "456" with accuracy 2 gives "45", and shorter parts are kept
                        // whole.
                        CALLAZA_p_Items["CALLAZA_E" + callaza_l_sID + "2"].CALLAZA_p_ValueConverted = callaza_l_sVarC.Substring(0, (callaza_l_sVarC.Length < callaza_i_iTotalsAccuracy ? callaza_l_sVarC.Length : callaza_i_iTotalsAccuracy));
                    }
                    else
                    {
                        CALLAZA_p_Items["CALLAZA_E" + callaza_l_sID + "1"].CALLAZA_p_ValueConverted = string.Empty;
                        CALLAZA_p_Items["CALLAZA_E" + callaza_l_sID + "2"].CALLAZA_p_ValueConverted = string.Empty;
                    }
                }
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// Metóda predstavuje obsluhu naplnenia hodnôt pre formulár Potvrdenia o údajoch v DPH výkaze
        ///
        /// EN:
        /// The method is responsible for populating values for the Confirmation of data entered in the VAT return form
        /// </summary>
        /// <exception cref="Exception"></exception>
        private void CALLAZA_m_NaplnItemsLevel3Potvrdenie()
        {
            try
            {
                string callaza_l_sID;
                string callaza_l_sVarZC;
                string callaza_l_sVarC;
                // Only rows 27 to 32; they already have two digits, so i.ToString() gives the same
                // ID form used for the CALLAZA_EK items.
                for (int i = 27; i <= 32; i++)
                {
                    callaza_l_sID = i.ToString(); ;
                    CALLAZA_p_Bussiness.CALLAZA_m_RozdelCisloDecimal(CALLAZA_p_Items["CALLAZA_EK" + callaza_l_sID].CALLAZA_p_ValueConverted, out callaza_l_sVarZC, out callaza_l_sVarC);

                    // The same handling of an empty integer part or a lone "-" as in
                    // CALLAZA_m_NaplnItemsLevel3.
                    callaza_l_sVarZC = (callaza_l_sVarZC == "" || callaza_l_sVarZC == "-" ? callaza_l_sVarZC + "0" : callaza_l_sVarZC);

                    if (callaza_l_sVarZC != "0" || callaza_l_sVarC != "0")
                    {
                        // The two parts go into one item joined by a comma: "12" and "345" with
                        // accuracy 2 give "12,34"; all-zero values clear the item.
                        CALLAZA_p_Items["CALLAZA_E" + callaza_l_sID + "1"].CALLAZA_p_ValueConverted = callaza_l_sVarZC + "," + callaza_l_sVarC.Substring(0, (callaza_l_sVarC.Length < callaza_i_iTotalsAccuracy ? callaza_l_sVarC.Length : callaza_i_iTotalsAccuracy));
                    }
                    else
                    {
                        CALLAZA_p_Items["CALLAZA_E" + callaza_l_sID + "1"].CALLAZA_p_ValueConverted = string.Empty;
                    }
                }
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }
    }
}
