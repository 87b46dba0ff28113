/*
 * Runs a SAP Business One child form that is opened from a CALLAZA_FDPDPH parent form. On load it
 * copies the parent's settings and result tables into the form's items and matrices, and fills
 * placeholders in a SQL template with the parent's timestamp, form number and procedure names.
 * When an item whose UID contains CALLAZA_ER is edited, dependent items are recalculated from
 * formula rows returned by a stored procedure, with old values taken from a snapshot table that
 * CALLAZA_m_NacitanieHodnot rebuilds. Button presses lead to printing, to XML export on a
 * background STA thread, or to a control-statement calculation that can also run on its own
 * thread. Closing the form runs the SQL template with action 3, and closing is refused while the
 * XML thread is running.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Threading;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;
using SAPbouiCOM;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// The form keeps its state in instance fields that load fills from the parent. The event
    /// overrides read those fields, and child forms read them through the public properties.
    /// </summary>
    public class CALLAZA_FDDPHCZ13 : CALLAZA_Form
    {
        #region "callaza_i_ Premenné - Inštančné"

        /// <summary>
        /// Set first in the constructor. CALLAZA_p_AddOn and CALLAZA_p_Bussiness both read this
        /// field, so nothing that touches the business layer works before it is assigned.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn = null;
        /// <summary>
        /// Holds the template value copied into CALLAZA_ESAB during load. It is the only parameter
        /// of the Ptab procedure, replaces callaza_Sablona in the SQL template, and is passed on to
        /// both document-list printouts.
        /// </summary>
        private string callaza_i_sTemplateDPHNazovProc;
        /// <summary>
        /// Set during load: from the admin setting TotalsAccuracy when the parent has rounding off,
        /// otherwise 2.
        /// </summary>
        private int callaza_i_iTotalsAccuracy;
        /// <summary>
        /// Copied from the parent on load. It replaces callaza_FormNumber in the SQL template and
        /// is passed to both printouts and to the control-statement procedure.
        /// </summary>
        private int callaza_i_iFormNumber = 0;
        private string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// Read from the add-on's templates directory during load. Printing and XML export read
        /// their templates from here.
        /// </summary>
        private string callaza_i_TemplateDphDir = "";
        /// <summary>
        /// Read from the add-on's reports directory during load. Printing and XML export write
        /// their output here.
        /// </summary>
        private string callaza_i_OutputFdfDir = "";
        /// <summary>
        /// Passed as the encoding to CALLAZA_Vykazy in the XML thread.
        /// </summary>
        private string callaza_i_sTypVystupu = "UTF8";
        /// <summary>
        /// The parent's timestamp. It replaces callaza_Znacka in the SQL template and is passed to
        /// the printouts and to the control-statement procedure.
        /// </summary>
        private string callaza_i_sCasovaZnacka = "";
        /// <summary>
        /// The parent's template currency. Comparing it with the add-on's local currency picks the
        /// DPH_1 or DPHCM_1 and DPH_KH or DPHCM_KH procedure names.
        /// </summary>
        private string callaza_i_sMenaSablony = "";
        /// <summary>
        /// The UID of the last item pressed, recorded before any other handling. The XML thread
        /// reads it to choose which export to build, so it must already hold the button's UID when
        /// CALLAZA_m_SaveToXML starts the thread.
        /// </summary>
        private string callaza_i_sButtonName = "";
        /// <summary>
        /// Start of the period, copied from the parent and passed to both printouts.
        /// </summary>
        private string callaza_i_sDatumOd = "";
        /// <summary>
        /// End of the period, copied from the parent and passed to both printouts.
        /// </summary>
        private string callaza_i_sDatumDo = "";
        /// <summary>
        /// The suffix of a pressed CALLAZA_BR... button, exposed through CALLAZA_p_Riadok for the
        /// detail form that the button opens.
        /// </summary>
        private string callaza_i_sRiadok = "";
        /// <summary>
        /// Either "Y" or "N", taken from the parent's boolean. It is passed as a string parameter
        /// to the printout and to the control-statement procedure.
        /// </summary>
        private string callaza_i_sPrepocetCM = "";
        private string callaza_i_sZdanObdob = "";

        /// <summary>
        /// True only while CALLAZA_m_ThreadSaveToXML runs. While it is true,
        /// CALLAZA_m_FORM_CLOSE_BeforeActionTRUE refuses to close the form.
        /// </summary>
        private bool callaza_i_bThread = false;
        /// <summary>
        /// The snapshot of every CALLAZA_ER item's value, with columns ItemUID and Value.
        /// Recalculation reads its "old" values from here.
        /// </summary>
        private DataTable callaza_i_dtValuesItemsOld = null;
        /// <summary>
        /// Set only after a successful Ptab call, so a failed call is repeated on the next load or
        /// recalculation.
        /// </summary>
        private bool callaza_i_bValuesPtab = false;
        /// <summary>
        /// The formula rows from the Ptab procedure, read by CALLAZA_m_PrepocetHodnot.
        /// </summary>
        private DataTable callaza_i_dtValuesPtab = null;
        /// <summary>
        /// The result of the last control-statement calculation. When it is false, the synchronous
        /// CALLAZA_BFKH path does not open the control-statement form.
        /// </summary>
        private bool callaza_i_bReturn = true;
        /// <summary>
        /// The parent's rounding flag. It is sent to the control-statement procedure as "Y" or "N",
        /// and it decides whether CALLAZA_BXML is enabled again after a background run.
        /// </summary>
        private bool callaza_i_bZaokruhlovanie = false;
        /// <summary>
        /// Set from CALLAZA_HGKH when CALLAZA_BFKH is pressed. CALLAZA_m_GetValuesDphKH copies it
        /// at its start and clears it in its finally block.
        /// </summary>
        private bool callaza_i_bGenerovatVPozadi = false;

        //paramteter pre parent formy
        private CALLAZA_FDPDPH callaza_i_clsFDPDPH = null;
        #endregion

        #region "callaza_i_ konštanty z SQL"
        //V tabuľke sú Select a jeho typ (zo SQL zdrojového súboru)
        private string callaza_i_sSelectExecDPHCM = "";
        /// <summary>
        /// The OK-mode select. The XML thread runs it to load the constants for the CALLAZA_BXML
        /// export.
        /// </summary>
        private string callaza_i_sSelectKonstanty = "";
        /// <summary>
        /// The EDIT-mode select. Its df_parameter1 placeholder is replaced with "D" or "O" for the
        /// two EVD exports.
        /// </summary>
        private string callaza_i_sSelectKonstantyDPHEVD = "";
        #endregion

        #region "Kontruktor, Pripojenie k eventom formy, Nastavenie Parent formy"

        /// <summary>
        /// The base constructor runs first. The add-on is then stored before the parent and the
        /// selects are resolved, because both of those steps go through properties that read the
        /// stored add-on.
        /// </summary>
        public CALLAZA_FDDPHCZ13(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {

            // This must come before the two calls below, because CALLAZA_p_Bussiness and
            // CALLAZA_p_AddOn return nothing useful until this field is set.
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Runs before load, so CALLAZA_p_ParentFormFDPDPH is already set when
            // CALLAZA_m_LoadForm reads the parent's values.
            this.CALLAZA_m_SettingParentForms();

            //parametrizácia selektov konkrétnej formy zo zoznamu v parent forme
            this.CALLAZA_m_SettingFormSelects();
        }


        /// <summary>
        /// Funkcia na nastavenie potrebných parametrov pre Parent form.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            // parent formy používane v návrate parametrov z child forms, napr pre výpočet atd
            if (this.CALLAZA_p_ParentObject != null)
            {
                // The parent is matched by its full type name. Any other parent leaves
                // callaza_i_clsFDPDPH null, and load then fails.
                string callaza_lsParentForm = CALLAZA_p_ParentObject.GetType().FullName;
                if (callaza_lsParentForm == "CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH")
                {
                    callaza_i_clsFDPDPH = (CALLAZA_FDPDPH)CALLAZA_p_ParentObject;
                }
            }
        }

        /// <summary>
        /// Reads three SQL texts from the form's XML source file, one for each of the ADD, OK and
        /// EDIT form-mode keys.
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            // The ADD text is the main template. Later code replaces its placeholders
            // callaza_Znacka, callaza_FormNumber, callazaProcName, callaza_Sablona and
            // callaza_Akcia. PrefixNamespaceAddOnCode becomes the add-on prefix followed by the
            // add-on code.
            callaza_i_sSelectExecDPHCM = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, CALLAZA.Base.CALLAZA_FormMode.callaza_fm_ADD);
            //nahradíme v query 
            callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("PrefixNamespaceAddOnCode", this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);

            // Unlike the ADD text, this select gets no placeholder replacement and is run as it
            // stands.
            callaza_i_sSelectKonstanty = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, CALLAZA.Base.CALLAZA_FormMode.callaza_fm_OK);
            // The df_parameter1 placeholder is left in place here and replaced separately for each
            // EVD export.
            callaza_i_sSelectKonstantyDPHEVD = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, CALLAZA.Base.CALLAZA_FormMode.callaza_fm_EDIT);
        }

        #endregion

        #region "Obsah vlastných funkcií formy"
        /// <summary>
        /// Akcia na načítanie formy
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            // The order matters here. The parent's values are copied before the template name is
            // known, Ptab is loaded only after that name is set, and the snapshot is taken only
            // after both result tables have written their values into the items.
            try
            {
                // Switchovanie toolbar ikon
                base.CALLAZA_m_SwitchToolBarIcons(false);

                //nastavenie hodnôt
                callaza_i_iFormNumber = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_FormNumber;
                // Copied before the replacements below, which substitute this value into the SQL
                // template.
                callaza_i_sCasovaZnacka = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_CasovaZnacka;
                // Compared with the local currency just below to choose the procedure name.
                callaza_i_sMenaSablony = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_MenaSablony;
                // Later sent to the control-statement procedure, and used to re-enable
                // CALLAZA_BXML after a background run.
                callaza_i_bZaokruhlovanie = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie;

                //nastavereie parametrov v selecte
                callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                // The template is changed in place. Load therefore expects the template to still
                // contain its placeholders, as it does after construction.
                callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());

                // A local-currency template gets DPH_1 and a visible, enabled CALLAZA_BZPD button.
                // Any other currency gets DPHCM_1 and the button is hidden and disabled.
                if (callaza_i_sMenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    // callazaProcName is replaced in the template so that later runs, such as the
                    // one on close, use the matching procedure.
                    this.callaza_i_sSelectExecDPHCM = this.callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPH_1");
                    CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", true);
                    this.CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = true;
                } //if (callaza_i_sMenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                else
                {
                    // The button is hidden before it is disabled; the local branch does these
                    // steps in the opposite order.
                    this.callaza_i_sSelectExecDPHCM = this.callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPHCM_1");
                    this.CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);
                }

                // Reused below for the first row of both parent result tables.
                System.Data.DataRow callaza_lrrResult = null;
                // The folder read when printing and exporting.
                callaza_i_TemplateDphDir = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                // The folder written to when printing and exporting.
                callaza_i_OutputFdfDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                // Nastavenie hodnôt z parent formy
                if (CALLAZA_p_ParentFormFDPDPH != null)
                {
                    // With rounding off, the decimal count comes from the TotalsAccuracy admin
                    // setting through int.Parse, and a non-integer text throws into the catch
                    // below. CALLAZA_BXML is disabled as well. With rounding on, the count is 2
                    // and the button keeps its state.
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie == false)
                    {
                        string callaza_sTotalsAccuracy = "";
                        //načítanie TotalsAccuracy pre počet desatinných miest z nastavenia
                        this.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_sTotalsAccuracy);
                        this.callaza_i_iTotalsAccuracy = int.Parse(callaza_sTotalsAccuracy);

                        //neaktívne tlačidlo na generovanie xml
                        this.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                    } //if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie == false)
                    else
                        this.callaza_i_iTotalsAccuracy = 2;
                    
                    // The boolean is turned into the "Y"/"N" string that the procedures expect.
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_PrepocetCM == false)
                        this.callaza_i_sPrepocetCM = "N";
                    else
                        this.callaza_i_sPrepocetCM = "Y";

                    this.callaza_i_sDatumOd = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumOd;
                    this.callaza_i_sDatumDo = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumDo;
                    // The parent's template is written into CALLAZA_ESAB and read straight back.
                    // From then on, the item value is the source that printing, export and the
                    // properties use.
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH;
                    this.callaza_i_sTemplateDPHNazovProc = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    this.callaza_i_sZdanObdob = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ZdanObdobie;

                    // This is the last placeholder that load fills. callaza_Akcia stays in the
                    // template until the form closes.
                    this.callaza_i_sSelectExecDPHCM = this.callaza_i_sSelectExecDPHCM.Replace("callaza_Sablona", this.callaza_i_sTemplateDPHNazovProc);

                    // Only the first row of the parent's ResultDPH is used. Each column whose name
                    // matches an item UID writes its value into that item, for example a column
                    // CALLAZA_ER1 holding 1500 sets item CALLAZA_ER1 to 1500. Columns without a
                    // matching item are ignored.
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH != null)
                    {
                        if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows.Count > 0)
                        {
                            // An empty table leaves every item as the form definition created it.
                            callaza_lrrResult = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows[0];
                            foreach (DataColumn dc in callaza_lrrResult.Table.Columns)
                            {
                                // The check avoids looking up a missing item, so extra columns do
                                // no harm.
                                if (this.CALLAZA_p_Items.CALLAZA_m_Contains(dc.ColumnName) == true)
                                {
                                    // Written through CALLAZA_p_ValueConverted, the same accessor
                                    // that the snapshot and the formulas later read.
                                    this.CALLAZA_p_Items[dc.ColumnName].CALLAZA_p_ValueConverted = callaza_lrrResult[dc.ColumnName].ToString();
                                }
                            }//foreach (DataColumn dc in vRes.Rows[0].Table.Columns)
                        } //if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows.Count > 0)
                    } //if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH != null)

                    // Sets the report-kind options from the parent's CALLAZA_p_DruhVykazu. B and O
                    // set CALLAZA_ODPR to 1, D and E set CALLAZA_ODPD to 1, and O and E also set
                    // CALLAZA_HDPO to Y.
                    this.CALLAZA_m_NastavHodnoty("CALLAZA_ODPR", this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DruhVykazu);
                }

                // A new snapshot table is created on every load, with two string columns that
                // CALLAZA_m_NacitanieHodnot fills and the formula code queries by ItemUID.
                callaza_i_dtValuesItemsOld = new DataTable("ValuesItemsOld");
                // Holds the item UID, which the recalculation matches by an exact Select filter.
                callaza_i_dtValuesItemsOld.Columns.Add("ItemUID", typeof(string));
                // Holds the item value as text; the recalculation checks it with
                // CALLAZA_m_NumericValue before substituting it.
                callaza_i_dtValuesItemsOld.Columns.Add("Value", typeof(string));

                // natiahnutie opravných informací a konštant pre zdan. obdobie
                if (callaza_i_bValuesPtab == false)
                    CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);

                // CALLAZA_p_ResultDPH2 - načítanie záznamov s prepísaním hodnôt DPH z HE, ak je vyplnená kolonka ucel = KO0 atd
                // načítane z parent formy + upravené záznamy           
                if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2 != null)
                {
                    // Rows[0] is taken only to reach its table, so the loop below visits every row
                    // of ResultDPH2, not just the first one.
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows.Count > 0)
                    {
                        callaza_lrrResult = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows[0];
                        // For example, a row with Kolonka "12" and Hodnota "300" sets item
                        // CALLAZA_E12 to 300. Because this runs after ResultDPH, these rows win
                        // for items that both tables fill.
                        foreach (DataRow dr in callaza_lrrResult.Table.Rows)
                        {
                            // Result rows map to items by the UID CALLAZA_E plus Kolonka. These
                            // overwrite values loaded from the first result.
                            if (this.CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_E" + dr["Kolonka"].ToString()) == true)
                            {
                                this.CALLAZA_p_Items["CALLAZA_E" + dr["Kolonka"].ToString()].CALLAZA_p_ValueConverted = dr["Hodnota"].ToString();
                            }
                        }
                    } //if (CALLAZA_p_ResultDPH2.Rows.Count > 0)
                } //if (CALLAZA_p_ResultDPH2 != null)

                //nacitanie hodnot DPH z tabulkek
                CALLAZA_m_NacitanieHodnot();

                // pred rokom 2016 skryjeme tlačidlá kontrolného hlásenia a zobrazíme opravné informácie
                // od roku 2016 skryjeme záložku s opravnými informáciami
                if (int.Parse(callaza_i_clsFDPDPH.CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_ValueConverted) < 20160101)
                {
                    // The parent's CALLAZA_EOD value is parsed as a yyyyMMdd integer and compared
                    // with 20160101. Smaller values hide the three control-statement items and
                    // fill the correction matrices; 20160101 or later instead hides the
                    // CALLAZA_FDPH4 tab button. The value is read through callaza_i_clsFDPDPH, not
                    // through the property.
                    this.CALLAZA_p_Items["CALLAZA_HGKH"].CALLAZA_p_SboItem.Visible = false;
                    this.CALLAZA_p_Items["CALLAZA_BFKH"].CALLAZA_p_SboItem.Visible = false;
                    this.CALLAZA_p_Items["CALLAZA_BOKH"].CALLAZA_p_SboItem.Visible = false;

                    // CALLAZA_p_ResultDPH3 - načítanie opravných informacii za samostatne zdanitelne obdobie vo formáte EVDD = D
                    // načítane z parent formy
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH3 != null)
                    {
                        // The form is frozen while this matrix is cleared and refilled from
                        // ResultDPH3, and it is unfrozen after the matrix update.
                        CALLAZA_Matrix oMatrix = CALLAZA_p_Matrixes["CALLAZA_MEVDD"];
                        this.CALLAZA_p_SboForm.Freeze(true);
                        oMatrix.CALLAZA_m_Clear();
                        // nastavime hodnoty do matice
                        oMatrix.CALLAZA_m_SetMatrixFromDataTable(CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH3, true);
                        //automatické nastvenie selectionmode
                        oMatrix.CALLAZA_m_SelectionModeAuto();
                        // The matrix is updated before the form is unfrozen, so the new rows are
                        // drawn in one repaint.
                        oMatrix.CALLAZA_m_Update();
                        this.CALLAZA_p_SboForm.Freeze(false);
                    }
                    // CALLAZA_p_ResultDPH4 - načítanie opravných informacii za samostatne zdanitelne obdobie vo formáte EVDD = O
                    // načítane z parent formy
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH4 != null)
                    {
                        // This is the same fill sequence as the block above, for the O-format
                        // matrix and ResultDPH4.
                        CALLAZA_Matrix oMatrix = CALLAZA_p_Matrixes["CALLAZA_MEVDO"];
                        this.CALLAZA_p_SboForm.Freeze(true);
                        oMatrix.CALLAZA_m_Clear();
                        // nastavime hodnoty do matice
                        oMatrix.CALLAZA_m_SetMatrixFromDataTable(CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH4, true);
                        //automatické nastvenie selectionmode
                        oMatrix.CALLAZA_m_SelectionModeAuto();
                        // The matrix is updated before the form is unfrozen, as in the block
                        // above.
                        oMatrix.CALLAZA_m_Update();
                        this.CALLAZA_p_SboForm.Freeze(false);
                    }
                }
                else
                {
                    // Hiding the tab button means the form can no longer be switched to pane 4
                    // through CALLAZA_FDPH4.
                    this.CALLAZA_p_Items["CALLAZA_FDPH4"].CALLAZA_p_SboItem.Visible = false;
                }
            }
            catch (Exception err)
            {
                // Like every method here, it rethrows with the form and method name in front of
                // the message, so a nested failure reads as a chain of these names separated by "
                // :: ".
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + err.Message);
            }
        }


        /// <summary>
        /// Akcia na načítanie Konštánt
        /// </summary>
        /// <param name="callaza_a_sTemplateDPH"></param>
        private void CALLAZA_m_GetValuesPtab(string callaza_a_sTemplateDPH)
        {
            // Calls sp_<prefix><add-on code>_DPH_Ptab with the template name as its only
            // parameter. Its result table must offer ItemIN, ItemOUT, Vzorec, IDRiadku and Subst1
            // to Subst5, the columns that CALLAZA_m_PrepocetHodnot reads.
            try
            {
                CALLAZA_ResultSP callaza_lResultSP;
                ArrayList callaza_alParameters = new ArrayList();
                callaza_alParameters.Add(callaza_a_sTemplateDPH);

                // v CALLAZA_ResultSP sú všetky parametre, ktoré uz metoda naplna automatom pri jej zavolani
                callaza_lResultSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DPH_Ptab", callaza_alParameters);

                if (callaza_lResultSP.CALLAZA_p_IsError == false)
                {
                    // The table is stored even if it has no rows. In that case recalculation does
                    // nothing but refresh the snapshot.
                    callaza_i_dtValuesPtab = callaza_lResultSP.CALLAZA_p_ResultTable;
                    callaza_i_bValuesPtab = true;
                }
                else //if (callaza_lResultSP.CALLAZA_p_IsError == false)
                {
                    // A procedure error is shown in a message box and not thrown. The flag stays
                    // false, so the call is attempted again later.
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lResultSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            catch (Exception err)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPtab :: " + err.Message);
            }
        }

        /// <summary>
        /// Funkcia na tlač priznania k DPH sucasného
        /// </summary>
        private void CALLAZA_m_PrintDPH()
        {
            // CALLAZA_Vykazy is given the form itself, so it reads the items it needs from this
            // form.
            CALLAZA_Vykazy oVykaz = null;
            try
            {
                // The loading message is cleared in the finally block whether or not generation
                // succeeds.
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                oVykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                //parameter, ktorý hovorí, že treba pre DPH ukladať PDF dokumenty
                oVykaz.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save2;
                // Builds an FDF from the CALLAZA_ESAB template, using the template and output
                // folders set during load.
                oVykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir);
            }
            catch (Exception err)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_PrintDPH :: " + err.Message);
            }
            finally
            {
                // Runs on success and on failure, so the warning never stays on the status bar.
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Funkcia na tlač zoznamu dokladov sucasního
        /// </summary>
        private void CALLAZA_m_PrintZoznamDokladov()
        {
            // The printer object receives the company data and identifiers through properties
            // before the print call.
            CALLAZA_TlacDPHZoznamDokladov oZoznamDokladov = null;
            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                oZoznamDokladov = new CALLAZA_TlacDPHZoznamDokladov(CALLAZA_p_Bussiness);
                oZoznamDokladov.CALLAZA_p_TemplateDPH = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                oZoznamDokladov.CALLAZA_p_NazovFirmy = this.CALLAZA_p_NazovFirmy;
                oZoznamDokladov.CALLAZA_p_Adresa = this.CALLAZA_p_Adresa;
                // The country "CZ" and, in the print call, the currency "CZK" are fixed values for
                // this form.
                oZoznamDokladov.CALLAZA_p_StatSablony = "CZ";
                oZoznamDokladov.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                oZoznamDokladov.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;

                // The action flags depend on the current pane. Pane 4 sets Akcia2 to "E". Panes 1
                // to 3 set Akcia2 to " " and Akcia3 to "E" only when CALLAZA_OZDTV1 is "2", and
                // otherwise set neither. Any other pane sets Akcia2 to "". The default label
                // applies only when no other label matches, wherever it is written.
                switch (this.CALLAZA_p_SboForm.PaneLevel)
                {
                    case 4:
                        oZoznamDokladov.CALLAZA_p_Akcia2 = "E";
                        break;
                    default:
                        oZoznamDokladov.CALLAZA_p_Akcia2 = "";
                        break;
                    // This pattern matches the same panes 1 to 3 that the other printout lists as
                    // plain case labels.
                    case var case1 when case1 == 1 || case1 == 2 || case1 == 3:
                        if (this.CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "2")
                        {
                            oZoznamDokladov.CALLAZA_p_Akcia2 = " ";
                            oZoznamDokladov.CALLAZA_p_Akcia3 = "E";
                        }

                        break;
                }

                // Month, quarter and year come from items CALLAZA_EZOM, CALLAZA_EZOS and
                // CALLAZA_EZOR through the properties. The period and the recalculation flag come
                // from the values copied during load.
                oZoznamDokladov.CALLAZA_m_TlacDPHZoznamDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, this.callaza_i_sTemplateDPHNazovProc, callaza_i_sPrepocetCM, this.CALLAZA_p_ZdanObdobie, this.CALLAZA_p_Mesiac,
                                                            this.CALLAZA_p_Kvartal, this.CALLAZA_p_Rok, "CZK", "");
            }
            catch (Exception err)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + err.Message);
            }
            finally
            {
                // Clears the status bar after the print call or after an error.
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Funkcia na tlač zoznamu prepočítaných dokladov
        /// </summary>
        private void CALLAZA_m_PrintZoznamPrepocDokladov()
        {
            // This method mirrors CALLAZA_m_PrintZoznamDokladov, but does not pass the
            // recalculation flag to the print call.
            CALLAZA_TlacDPHZoznamPrepocDokladov oZoznamPrepocDokladov = null;
            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                oZoznamPrepocDokladov = new CALLAZA_TlacDPHZoznamPrepocDokladov(CALLAZA_p_Bussiness);
                oZoznamPrepocDokladov.CALLAZA_p_TemplateDPH = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                oZoznamPrepocDokladov.CALLAZA_p_NazovFirmy = this.CALLAZA_p_NazovFirmy;
                oZoznamPrepocDokladov.CALLAZA_p_Adresa = this.CALLAZA_p_Adresa;
                oZoznamPrepocDokladov.CALLAZA_p_StatSablony = "CZ";
                oZoznamPrepocDokladov.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                oZoznamPrepocDokladov.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;

                // The pane-to-action mapping is the same as in the other document-list printout,
                // written with plain case labels.
                switch (this.CALLAZA_p_SboForm.PaneLevel)
                {
                    case 4:
                        oZoznamPrepocDokladov.CALLAZA_p_Akcia2 = "E";
                        break;
                    default:
                        oZoznamPrepocDokladov.CALLAZA_p_Akcia2 = "";
                        break;
                    case 1:
                    case 2:
                    case 3:
                        if (this.CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "2")
                        {
                            oZoznamPrepocDokladov.CALLAZA_p_Akcia2 = " ";
                            oZoznamPrepocDokladov.CALLAZA_p_Akcia3 = "E";
                        }

                        break;
                }

                // The argument order is the same as in the other printout, minus
                // callaza_i_sPrepocetCM.
                oZoznamPrepocDokladov.CALLAZA_m_TlacDPHZoznamPrepocDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, this.callaza_i_sTemplateDPHNazovProc, this.CALLAZA_p_ZdanObdobie, this.CALLAZA_p_Mesiac,
                                                                        this.CALLAZA_p_Kvartal, this.CALLAZA_p_Rok, "CZK", "");
            }
            catch (Exception err)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamPrepocDokladov :: " + err.Message);
            }
            finally
            {
                // Clears the status bar after the print call or after an error.
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Funkcia na nacitanie všetkých dát pre DPH CZ 
        /// </summary>
        private void CALLAZA_m_NacitanieHodnot()
        {
            // The snapshot takes every item whose UniqueID contains CALLAZA_ER anywhere. This is
            // looser than CALLAZA_m_VynulujUdaje, which zeroes only UIDs that start with it.
            // Values are stored as their converted strings.
            try
            {
                // This snapshot of all CALLAZA_ER items is the old-value source for formulas. It
                // must be rebuilt after every recalculation.
                callaza_i_dtValuesItemsOld.Clear();
                // Called before the values are captured.
                this.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                foreach (CALLAZA_Item oItem in this.CALLAZA_p_Items)
                {
                    // Any output item that a formula names must match this test. Otherwise the
                    // Select(...)[0] lookups in the recalculation throw.
                    if (oItem.CALLAZA_p_SboItem.UniqueID.IndexOf("CALLAZA_ER") > -1)
                    {
                        // One row per item, so each UID can be found by the recalculation's
                        // exact-match Select.
                        DataRow newRow = callaza_i_dtValuesItemsOld.NewRow();
                        newRow["ItemUID"] = oItem.CALLAZA_p_SboItem.UniqueID;
                        newRow["Value"] = oItem.CALLAZA_p_ValueConverted;
                        callaza_i_dtValuesItemsOld.Rows.Add(newRow);
                    }
                }
            }
            catch (Exception err)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_NacitanieHodnot :: " + err.Message);
            }
        }

        /// <summary>
        /// Funkcia na prepocet hodnot na zaklade vzorcov
        /// </summary>
        /// <param name="callaza_a_sItemUID"></param>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            // The items whose change drives the current pass. It starts with the edited item.
            ArrayList callaza_lalValueIN = new ArrayList();
            // The output items whose value changed during the current pass; they become the inputs
            // of the next pass.
            ArrayList callaza_lalValuesOUT = new ArrayList();
            string callaza_lsItemOUT = "";
            string callaza_lsFormula = string.Empty;
            string callaza_lsValueINOld = string.Empty;
            string callaza_lsValueOUTOld = string.Empty;
            string callaza_lsValueINZOld = string.Empty;
            string callaza_lsValueOUTZOld = string.Empty;
            // Despite its name, this flag marks that the final empty-input pass has run. It is not
            // set by a value change.
            bool callaza_lbChanged = false;
            // Records whether this method froze the form, so the catch block unfreezes it only
            // then.
            bool callaza_lbFrozen = false;

            try
            {
                // The formula rows are loaded lazily in case load could not load them.
                if (callaza_i_bValuesPtab == false)
                    this.CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);

                // With no table or no rows, the method only refreshes the snapshot below.
                if (callaza_i_dtValuesPtab != null)
                {
                    // ak su načítané vzorcové konštanty
                    if (callaza_i_dtValuesPtab.Rows.Count > 0)
                    {
                        // The status message is cleared only on the normal path below.
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                        // The form is frozen during recalculation. An exception unfreezes it in
                        // the catch block; the error is rethrown with the method name.
                        this.CALLAZA_p_SboForm.Freeze(true);
                        callaza_lbFrozen = true;
                        // The edited item is the only input of the first pass.
                        callaza_lalValueIN.Add(callaza_a_sItemUID);
                        // This is a breadth-first recalculation: every output item that changed
                        // becomes an input of the next pass. The loop ends when a pass changes
                        // nothing, or after the pass for the empty input, which sets
                        // callaza_lbChanged.
                        while (callaza_lalValueIN.Count > 0 && callaza_lbChanged == false)
                        {
                            // Cleared at the start of each pass, so it collects only the changes
                            // of that pass.
                            callaza_lalValuesOUT.Clear();

                            // Every input of the pass is handled in turn before the changed
                            // outputs move on to the next pass.
                            foreach (object callaza_loItemIN in callaza_lalValueIN)
                            {
                                //prazdny vstup znamena prepocet riadkov bez vstupu, po nom sa cyklus ukonci
                                if (callaza_loItemIN.ToString().Equals(string.Empty))
                                    callaza_lbChanged = true;

                                // Picks the formula rows for this input, ordered by IDRiadku, so
                                // several rows driven by one input run in row order. An earlier
                                // row's result is visible to later rows through the items.
                                foreach (DataRow callaza_lrr in this.callaza_i_dtValuesPtab.Select("ItemIN='" + callaza_loItemIN.ToString() + "'", "IDRiadku"))
                                {
                                    // The item the formula writes to; its current and old values
                                    // are both substituted into the formula.
                                    callaza_lsItemOUT = callaza_lrr["ItemOUT"].ToString();
                                    // Rows with an empty Vzorec are skipped, so they neither
                                    // change their output nor propagate.
                                    if (callaza_lrr["Vzorec"].ToString().Equals(string.Empty) == false)
                                    {
                                        // The per-row values are reset so that a value from the
                                        // previous row cannot leak into this formula.
                                        callaza_lsValueINOld = string.Empty;
                                        callaza_lsValueOUTOld = string.Empty;
                                        callaza_lsValueINZOld = string.Empty;
                                        // For example, an input CALLAZA_ER10 reads its old value
                                        // from the snapshot row whose ItemUID is CALLAZA_ER10.
                                        if (callaza_loItemIN.ToString().Equals(string.Empty) == false) // ak je textovy vstup prazdny riadok tak nenacitavat stare hodnoty vstupu
                                            callaza_lsValueINOld = CALLAZA_m_NumericValue(callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_loItemIN.ToString() + "'")[0]["Value"].ToString());
                                        // The old output value comes from the snapshot taken by
                                        // CALLAZA_m_NacitanieHodnot. Select(...)[0] throws if the
                                        // output item was not captured, meaning its UID does not
                                        // contain CALLAZA_ER.
                                        callaza_lsValueOUTOld = CALLAZA_m_NumericValue(callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_lsItemOUT + "'")[0]["Value"].ToString());
                                        // The raw formula text; each token below is replaced in it
                                        // with a number.
                                        callaza_lsFormula = callaza_lrr["Vzorec"].ToString();

                                        // In the empty-input pass no input tokens are replaced, so
                                        // those formulas may refer only to output and Subst
                                        // tokens.
                                        if (callaza_loItemIN.ToString().Equals(string.Empty) == false)
                                        {

                                            // The ItemINZold and ItemINZ tokens refer to the
                                            // companion item whose UID ends in Z. A Z is appended
                                            // only when the input UID does not end in Z.
                                            if (callaza_lsFormula.IndexOf("ItemINZold") > -1)
                                            {
                                                // The companion UID is the input UID plus Z, so
                                                // CALLAZA_ER5 reads CALLAZA_ER5Z, while CALLAZA_ER5Z
                                                // is read as it is.
                                                callaza_lsValueINZOld = CALLAZA_m_NumericValue(callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_loItemIN.ToString() + ((callaza_loItemIN.ToString().EndsWith("Z") == false) ? "Z" : "") + "'")[0]["Value"].ToString());
                                                callaza_lsFormula = callaza_lsFormula.Replace("ItemINZold", callaza_lsValueINZOld);
                                            }

                                            // The longer tokens are replaced before the shorter
                                            // ones that form their prefix. Replacing ItemIN first
                                            // would turn ItemINold into the current value followed
                                            // by "old".
                                            callaza_lsFormula = callaza_lsFormula.Replace("ItemINold", callaza_lsValueINOld);
                                            //vzorec 3						
                                            if (callaza_lsFormula.IndexOf("ItemINZ") > -1)
                                                callaza_lsFormula = callaza_lsFormula.Replace("ItemINZ", CALLAZA_m_NumericValue(this.CALLAZA_p_Items[callaza_loItemIN.ToString() + ((callaza_loItemIN.ToString().EndsWith("Z") == false) ? "Z" : "")].CALLAZA_p_ValueConverted));
                                            // Example: with an old input of 100, a new input of
                                            // 150 and an old output of 500, the text SELECT
                                            // ItemOUTold + ItemIN - ItemINold AS OutValue, '' AS
                                            // Message becomes SELECT 500 + 150 - 100 AS OutValue,
                                            // '' AS Message.
                                            callaza_lsFormula = callaza_lsFormula.Replace("ItemIN", CALLAZA_m_NumericValue(this.CALLAZA_p_Items[callaza_loItemIN.ToString()].CALLAZA_p_ValueConverted));
                                        }

                                        //vzorec 4
                                        callaza_lsFormula = callaza_lsFormula.Replace("ItemOUTold", callaza_lsValueOUTOld);
                                        // ItemOUTold was replaced on the line before, for the same
                                        // prefix reason as the input tokens.
                                        callaza_lsFormula = callaza_lsFormula.Replace("ItemOUT", CALLAZA_m_NumericValue(this.CALLAZA_p_Items[callaza_lsItemOUT].CALLAZA_p_ValueConverted));

                                        // Substitujeme ak vyskytuje premenna v substitucii a je na to uvedena druha premenna s priponou "Z"
                                        for (int callaza_lis = 1; callaza_lis <= 5; callaza_lis++)
                                            if (callaza_lrr["Subst" + callaza_lis.ToString()].ToString().Equals(string.Empty) == false)
                                            {
                                                // Subst1 to Subst5 name item UIDs. The Z companion
                                                // is replaced before the plain UID because the plain
                                                // UID is its prefix, so CALLAZA_ER7Z takes item
                                                // CALLAZA_ER7Z's value and then CALLAZA_ER7 takes
                                                // item CALLAZA_ER7's value. Both are current values,
                                                // not snapshot ones.
                                                if (callaza_lsFormula.IndexOf(callaza_lrr["Subst" + callaza_lis.ToString()].ToString() + "Z") > -1)
                                                    callaza_lsFormula = callaza_lsFormula.Replace(callaza_lrr["Subst" + callaza_lis.ToString()].ToString() + "Z", CALLAZA_m_NumericValue(this.CALLAZA_p_Items[callaza_lrr["Subst" + callaza_lis.ToString()].ToString() + "Z"].CALLAZA_p_ValueConverted));
                                                // Every substituted value passes through
                                                // CALLAZA_m_NumericValue. A non-numeric value
                                                // throws, which ends the whole recalculation through
                                                // the catch block.
                                                callaza_lsFormula = callaza_lsFormula.Replace(callaza_lrr["Subst" + callaza_lis.ToString()].ToString(), CALLAZA_m_NumericValue(this.CALLAZA_p_Items[callaza_lrr["Subst" + callaza_lis.ToString()].ToString()].CALLAZA_p_ValueConverted));
                                            }

                                        //vzorec 5
                                        DataTable callaza_lFunkciaResult = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_lsFormula);
                                        // The value shown before this formula ran and the new value
                                        // are compared numerically, so a change such as 10 vs 10.00
                                        // does not count. Only real changes propagate. Both values
                                        // are parsed under the culture set by
                                        // CALLAZA_m_SetCultureInfoUS.
                                        double callaza_ldValueIN = double.Parse(this.CALLAZA_p_Items[callaza_lsItemOUT].CALLAZA_p_ValueConverted);
                                        // A result without a row leaves the output as it is.
                                        double callaza_ldValueOUT = callaza_lFunkciaResult.Rows.Count > 0 ? double.Parse(callaza_lFunkciaResult.Rows[0]["OutValue"].ToString()) : callaza_ldValueIN;

                                        if (callaza_lFunkciaResult.Rows.Count > 0)
                                        {
                                            // A non-empty Message is only shown; the recalculation
                                            // goes on, and OutValue is still written.
                                            if (callaza_lFunkciaResult.Rows[0]["Message"].ToString().Equals(string.Empty) == false) //my alway returned one row
                                                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lFunkciaResult.Rows[0]["Message"].ToString(), 1, "", "", "");

                                            //vzorec 6
                                            this.CALLAZA_p_Items[callaza_lsItemOUT].CALLAZA_p_ValueConverted = callaza_lFunkciaResult.Rows[0]["OutValue"].ToString();
                                        }

                                        // prepiseme dalšiu hodnotu riadku iba v prípade ak sa zmenila, inak neprepisujeme zmenene (asi na to aby sa nepreblikalo)
                                        if (callaza_ldValueIN != callaza_ldValueOUT)
                                            callaza_lalValuesOUT.Add(callaza_lsItemOUT);
                                    } //if (callaza_lrr["Vzorec"].ToString().Equals(string.Empty) == false)
                                }
                            }

                            // The outputs that changed become the next inputs. An item changed by
                            // several rows is listed once for each of them.
                            callaza_lalValueIN.Clear();
                            // A clone is taken because callaza_lalValuesOUT is cleared at the
                            // start of the next pass.
                            callaza_lalValueIN = (ArrayList)callaza_lalValuesOUT.Clone();

                            // When propagation dies out, rows with an empty ItemIN are run once
                            // more as a final pass. callaza_lbChanged keeps that pass from being
                            // queued a second time.
                            if (callaza_lalValueIN.Count == 0 && callaza_lbChanged == false && this.callaza_i_dtValuesPtab.Select("ItemIN=''", "IDRiadku").GetLength(0) > 0)
                                callaza_lalValueIN.Add("");
                        }

                        // Reached only after the loop ends. The flag is cleared at once so that a
                        // later error does not unfreeze the form a second time.
                        this.CALLAZA_p_SboForm.Freeze(false);
                        callaza_lbFrozen = false;
                        // Update redraws the form with all the values written while it was frozen.
                        this.CALLAZA_p_SboForm.Update();
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                    }
                }
                // The snapshot is refreshed so the next edit reads its old values as just
                // computed.
                this.CALLAZA_m_NacitanieHodnot();
            }
            catch (Exception err)
            {
                // Unfreezes only if this method froze the form, and then rethrows with the method
                // name added.
                if (callaza_lbFrozen)
                    this.CALLAZA_p_SboForm.Freeze(false);
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + err.Message);
            }
        }



        /// <summary>
        /// Funkcia overí, že hodnota dosadzovaná do vzorca je číslo
        /// </summary>
        /// <param name="callaza_a_sValue"></param>
        private static string CALLAZA_m_NumericValue(string callaza_a_sValue)
        {
            // Accepts only text that parses as a finite number under the invariant culture with
            // NumberStyles.Float. For example "1234.5", "-3" and "1e3" pass, while "1,5", "1 000",
            // "NaN" and "Infinity" throw FormatException.
            double callaza_ldValue;
            // Null or empty text is returned unchanged. Substituting an empty string removes the
            // token from the formula text.
            if (string.IsNullOrEmpty(callaza_a_sValue))
                return callaza_a_sValue;
            if (!double.TryParse(callaza_a_sValue, NumberStyles.Float, CultureInfo.InvariantCulture, out callaza_ldValue) || double.IsNaN(callaza_ldValue) || double.IsInfinity(callaza_ldValue))
                throw new FormatException("Invalid numeric value: " + callaza_a_sValue);
            // The original text is returned, not a reformatted number, so the formula receives
            // exactly what the item held.
            return callaza_a_sValue;
        }

        /// <summary>
        ///  Funkcia volajuca metodu na vytvorenie thredu
        /// </summary>
        private void CALLAZA_m_SaveToXML()
        {
            // Starts the XML export on a new STA thread and returns at once, without waiting for
            // it. The button UID that the thread switches on must already be in
            // callaza_i_sButtonName.
            try
            {
                System.Threading.Thread callaza_stThread;
                callaza_stThread = new System.Threading.Thread(CALLAZA_m_ThreadSaveToXML);
                // The thread is set to STA before Start, because the apartment state cannot be
                // changed once the thread is running.
                callaza_stThread.SetApartmentState(System.Threading.ApartmentState.STA);
                callaza_stThread.Start();
            }
            catch (Exception err)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + err.Message);
            }
        }

        /// <summary>
        /// Funkcia spustajuca tvorbu XML
        /// </summary>
        private void CALLAZA_m_ThreadSaveToXML()
        {
            // Runs on the background thread. Errors are shown here instead of thrown, because no
            // caller is waiting to catch them.
            DataTable callaza_ltData = null;
            DataSet callaza_lsDataSet;

            try
            {
                // Closing is blocked from here until the finally block clears the flag.
                callaza_i_bThread = true;
                callaza_lsDataSet = new DataSet();
                // A new report generator is created for each run, with the encoding set in the
                // field.
                CALLAZA_Vykazy oVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                oVykazy.CALLAZA_p_Encoding = callaza_i_sTypVystupu;

                string callaza_lsSablona = "";
                // Only CALLAZA_BXML, CALLAZA_BEVDD and CALLAZA_BEVDO produce output. Any other UID
                // lets the thread end without work.
                switch (callaza_i_sButtonName)
                {
                    case "CALLAZA_BXML":
                        //načítanie konštánt pre generovanie xml
                        callaza_ltData = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectKonstanty);
                        // The main export uses the CALLAZA_ESAB template. The two EVD exports use
                        // CALLAZA_ESABE.
                        callaza_lsSablona = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                        // The schema path is the schema folder, then the add-on prefix, the
                        // template name and the schema extension, joined with no separators.
                        callaza_lsDataSet.ReadXmlSchema(this.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_lsSablona + this.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                        oVykazy.CALLAZA_m_GenerujXMLFromDataSet(this, callaza_lsSablona, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, callaza_lsDataSet, callaza_ltData, false);
                        break;

                    case "CALLAZA_BEVDD":
                        //najprv sa vytvori vzorec .xml s vygenerovanymi udajmi.
                        //Pri naplnovani sa pouzije .xml schéma a .sql definicia, ktoré existujú pre tlacivo .fdf 
                        //volanie procedurz typu ("CALLAZA_EVDD") parameter "D" - EVD dodatocne
                        string callaza_lsTypeEVD = "D";
                        // The type "D" replaces df_parameter1 in the EVD select and is also passed
                        // to the generator.
                        callaza_ltData = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectKonstantyDPHEVD.Replace("df_parameter1", callaza_lsTypeEVD));
                        callaza_lsSablona = this.CALLAZA_p_Items["CALLAZA_ESABE"].CALLAZA_p_Value;
                        callaza_lsDataSet.ReadXmlSchema(this.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_lsSablona + this.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                        oVykazy.CALLAZA_m_GenerujXMLFromDataSet2(this, callaza_lsSablona, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, callaza_lsDataSet, callaza_ltData, false, callaza_lsTypeEVD);
                        break;

                    case "CALLAZA_BEVDO":
                        //najprv sa vytvori vzorec .xml s vygenerovanymi udajmi.
                        //Pri naplnovani sa pouzije .xml schéma a .sql definicia, ktoré existujú pre tlacivo .fdf 
                        //volanie procedurz typu ("CALLAZA_EVDD") parameter "O"
                        string callaza_lsTypeEVDO = "O";
                        // The same steps as the D export, with type "O" for both the select and
                        // the generator.
                        callaza_ltData = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectKonstantyDPHEVD.Replace("df_parameter1", callaza_lsTypeEVDO));
                        callaza_lsSablona = this.CALLAZA_p_Items["CALLAZA_ESABE"].CALLAZA_p_Value;
                        callaza_lsDataSet.ReadXmlSchema(this.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_lsSablona + this.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                        oVykazy.CALLAZA_m_GenerujXMLFromDataSet2(this, callaza_lsSablona, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, callaza_lsDataSet, callaza_ltData, false, callaza_lsTypeEVDO);
                        break;
                }

            }
            catch (Exception err)
            {
                // The error is shown in a message box, because the thread has no caller to receive
                // an exception.
                this.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + err.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // Clearing the flag here lets the form close again, whatever happened in the
                // export.
                callaza_i_bThread = false;
            }
        }

        /// <summary>
        /// Funkcia na nastavenie hodnoty
        /// </summary>
        /// <param name="callaza_a_sNastavit"></param>
        /// <param name="callaza_a_sHodnota"></param>
        private void CALLAZA_m_NastavHodnoty(string callaza_a_sNastavit, string callaza_a_sHodnota)
        {
            // Each case derives one display item from other items. Unknown item names fall to the
            // default and change nothing.
            string callaza_lsDatum = "";
            try
            {
                switch (callaza_a_sNastavit)
                {
                    case "CALLAZA_EIC2":
                        // The caption of label CALLAZA_LIC is joined directly to CALLAZA_EIC's
                        // value, with no separator.
                        this.CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = this.CALLAZA_p_Items["CALLAZA_LIC"].CALLAZA_p_SboStaticText.Caption + this.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
                        break;

                    case "CALLAZA_EDP2":
                        callaza_lsDatum = this.CALLAZA_p_Items["CALLAZA_EDP"].CALLAZA_p_ValueConverted;
                        if (callaza_lsDatum != "")
                        {
                            // The converted value is read as yyyyMMdd: characters 6–7, then 4–5,
                            // then 0–3 give ddMMyyyy. A value shorter than eight characters throws
                            // into the catch block.
                            this.CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = callaza_lsDatum.Substring(6, 2) + callaza_lsDatum.Substring(4, 2) + callaza_lsDatum.Substring(0, 4);
                        }
                        else
                            this.CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = "";
                        
                        break;

                    case "CALLAZA_ODPRR":
                        // The variable is reused here for the CALLAZA_HDPO flag.
                        callaza_lsDatum = this.CALLAZA_p_Items["CALLAZA_HDPO"].CALLAZA_p_Value;
                        if (callaza_lsDatum == "Y")
                        {
                            // With CALLAZA_HDPO set to Y, CALLAZA_ODPR 1 gives 2 and 2 gives 4.
                            // Without it, 1 gives 1 and 2 gives 3. Any other CALLAZA_ODPR value
                            // leaves CALLAZA_ODPRR as it was. This runs before each XML export.
                            if (this.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "1")
                                this.CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "2";

                            if (this.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "2")
                                this.CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "4";
                        } //if (callaza_lsDatum == "Y")
                        else
                        {
                            if (this.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "1")
                                this.CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "1";

                            if (this.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "2")
                                this.CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "3";
                        } //if (callaza_lsDatum == "Y")

                        break;

                    case "CALLAZA_ODPR":
                    case "CALLAZA_HDPO":

                        // B and O set CALLAZA_ODPR, D and E set CALLAZA_ODPD, and O and E also set
                        // CALLAZA_HDPO to Y. No letter sets it back to N, and other letters change
                        // nothing.
                        switch (callaza_a_sHodnota)
                        {
                            case "B":
                                this.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value = "1";
                                break;
                            case "O":
                                this.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value = "1";
                                this.CALLAZA_p_Items["CALLAZA_HDPO"].CALLAZA_p_Value = "Y";
                                break;
                            case "D":
                                this.CALLAZA_p_Items["CALLAZA_ODPD"].CALLAZA_p_Value = "1";
                                break;
                            case "E":
                                this.CALLAZA_p_Items["CALLAZA_ODPD"].CALLAZA_p_Value = "1";
                                this.CALLAZA_p_Items["CALLAZA_HDPO"].CALLAZA_p_Value = "Y";
                                break;
                            default:
                                break;
                        } //switch (callaza_a_sHodnota)

                        break;

                    case "CALLAZA_EZNMP":
                        // A CALLAZA_CZT value of F joins CALLAZA_EZM and CALLAZA_EZP with a space.
                        // P copies CALLAZA_EZN. Anything else empties the item.
                        if (this.CALLAZA_p_Items["CALLAZA_CZT"].CALLAZA_p_Value == "F")
                        {
                            this.CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = this.CALLAZA_p_Items["CALLAZA_EZM"].CALLAZA_p_Value + " " + this.CALLAZA_p_Items["CALLAZA_EZP"].CALLAZA_p_Value;
                        }
                        else if (this.CALLAZA_p_Items["CALLAZA_CZT"].CALLAZA_p_Value == "P")
                        {
                            this.CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = this.CALLAZA_p_Items["CALLAZA_EZN"].CALLAZA_p_Value;
                        }
                        else
                        {
                            this.CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = "";
                        }
                        break;

                    case "CALLAZA_EZICDE":
                        if (this.CALLAZA_p_Items["CALLAZA_CZT"].CALLAZA_p_Value == "F")
                        {
                            // For F the result is CALLAZA_EZDN reordered from yyyyMMdd to
                            // ddMMyyyy, followed by CALLAZA_EZEC. An empty CALLAZA_EZDN empties
                            // the item and drops CALLAZA_EZEC as well.
                            callaza_lsDatum = this.CALLAZA_p_Items["CALLAZA_EZDN"].CALLAZA_p_ValueConverted;
                            if (callaza_lsDatum != "")
                            {
                                this.CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = callaza_lsDatum.Substring(6, 2) + callaza_lsDatum.Substring(4, 2) + callaza_lsDatum.Substring(0, 4);
                                this.CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = this.CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value + this.CALLAZA_p_Items["CALLAZA_EZEC"].CALLAZA_p_Value;
                            }
                            else
                                this.CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = "";
                        }
                        else if (this.CALLAZA_p_Items["CALLAZA_CZT"].CALLAZA_p_Value == "P")
                        {
                            // For P the item copies CALLAZA_EZIC as it is.
                            this.CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = this.CALLAZA_p_Items["CALLAZA_EZIC"].CALLAZA_p_Value;
                        }
                        else
                        {
                            this.CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = "";
                        }
                        break;
                    default:
                        break;
                } //switch (callaza_a_sNastavit)
            }
            catch (Exception err)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_NastavHodnoty :: " + err.Message);
            }

        }

        /// <summary>
        ///Akcia na vynulovanie udajov
        /// </summary>
        private void CALLAZA_m_VynulujUdaje()
        {
            try
            {
                // The freeze is undone in the finally block even if a write fails.
                this.CALLAZA_p_SboForm.Freeze(true);

                foreach (CALLAZA_Item oItem in this.CALLAZA_p_Items)
                {
                    // Only items whose UID starts with CALLAZA_ER are zeroed, so header and text
                    // fields keep their values.
                    if (oItem.CALLAZA_p_ItemUID.IndexOf("CALLAZA_ER", 0) == 0)
                    {
                        // The value is set directly. This method calls neither
                        // CALLAZA_m_PrepocetHodnot nor CALLAZA_m_NacitanieHodnot, so the snapshot
                        // keeps the values from before zeroing.
                        oItem.CALLAZA_p_ValueConverted = "0";
                    }
                }
            }
            catch (Exception err)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_VynulujUdaje :: " + err.Message);
            }
            finally
            {
                this.CALLAZA_p_SboForm.Freeze(false);
            }
        }


        /// <summary>
        /// Funkcia na tvorbu vlakna
        /// </summary>
        private void CALLAZA_m_GetValuesDphKH0()
        {
            // Runs CALLAZA_m_GetValuesDphKH on a new STA thread and returns at once.
            // callaza_i_bThread is not set for this thread, so the form can still be closed while
            // it runs.
            try
            {
                System.Threading.Thread callaza_stThread;
                callaza_stThread = new System.Threading.Thread(CALLAZA_m_GetValuesDphKH);
                // The apartment state is set before Start, as for the XML thread.
                callaza_stThread.SetApartmentState(System.Threading.ApartmentState.STA);
                callaza_stThread.Start();
            }
            catch (Exception err)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesDphKH0 :: " + err.Message);
            }
        }

        /// <summary>
        /// Akcia na načítanie potrebných hodnôt pre spustenie reportu
        /// </summary>
        private void CALLAZA_m_GetValuesDphKH()
        {
            // The flag is copied first, because the finally block clears the field. Every later
            // check in this run uses the copy.
            bool vGenerovatVPozadi = callaza_i_bGenerovatVPozadi;

            try
            {
                // The template name goes first in the parameter list. The variable is then reused
                // for the procedure-name suffix.
                string vProcedure = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                string callaza_sSablonaTyp = "1";

                // The flag is reset at the start, so only a failure in this run can leave it
                // false.
                callaza_i_bReturn = true;

                if (vGenerovatVPozadi)
                {
                    // A background run disables these three buttons. Re-enabling them later also
                    // enables CALLAZA_BFKH and sets CALLAZA_BXML to the rounding flag.
                    this.CALLAZA_p_Items["CALLAZA_BOKH"].CALLAZA_p_SboItem.Enabled = false;
                    this.CALLAZA_p_Items["CALLAZA_BNH"].CALLAZA_p_SboItem.Enabled = false;
                    this.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                }

                if (callaza_i_bReturn)
                {
                    ArrayList callaza_alTemplate = new ArrayList();
                    callaza_alTemplate.Add(vProcedure);

                    ArrayList callaza_alParameters2 = new ArrayList();
                    // Parameter order: template, timestamp, form number, "1", an empty string,
                    // rounding "Y"/"N", the recalculation flag "Y"/"N", and a final empty string.
                    callaza_alParameters2 = (ArrayList)callaza_alTemplate.Clone();
                    callaza_alParameters2.Add(callaza_i_sCasovaZnacka);
                    callaza_alParameters2.Add(callaza_i_iFormNumber);
                    callaza_alParameters2.Add(callaza_sSablonaTyp);
                    callaza_alParameters2.Add("");
                    callaza_alParameters2.Add(callaza_i_bZaokruhlovanie ? "Y" : "N");
                    callaza_alParameters2.Add(callaza_i_sPrepocetCM);
                    callaza_alParameters2.Add("");

                    // A local-currency template calls DPH_KH and any other currency calls
                    // DPHCM_KH, matching the DPH_1/DPHCM_1 choice made during load.
                    if (CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == callaza_i_sMenaSablony)
                    {
                        //lokalna mena
                        vProcedure = "DPH_KH";
                    }
                    else
                    {
                        //cudzia mena
                        vProcedure = "DPHCM_KH";
                    }

                    // The progress text is cleared in the finally block.
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKH_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                    CALLAZA_ResultSP callaza_lResultSP;

                    // v CALLAZA_ResultSP sú všetky parametre, ktoré uz metoda naplna automatom pri jej zavolani
                    callaza_lResultSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + vProcedure, callaza_alParameters2);

                    if (callaza_lResultSP.CALLAZA_p_IsError == false)
                    {
                        // A result row with VYPOCET_BLOKOVANY=1 stops the calculation.
                        // callaza_i_bReturn then keeps the control-statement form from opening.
                        if (callaza_lResultSP.CALLAZA_p_ResultTable.Columns.Contains("VYPOCET_BLOKOVANY") && callaza_lResultSP.CALLAZA_p_ResultTable.Rows.Count > 0 && callaza_lResultSP.CALLAZA_p_ResultTable.Select("VYPOCET_BLOKOVANY=1").Length > 0)
                        {
                            callaza_i_bReturn = false;
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKH_01_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                        } //if (callaza_lResultSP.CALLAZA_p_ResultTable.Rows.Count > 0 && .....
                    } //if (callaza_lResultSP.CALLAZA_p_IsError == false)
                    else
                    {
                        // A procedure error also blocks opening the follow-up form, and its
                        // description is shown.
                        callaza_i_bReturn = false;
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lResultSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
                    } //if (callaza_lResultSP.CALLAZA_p_IsError == false)

                    // In a background run the buttons come back, and a completion message is shown
                    // even when the calculation was blocked or failed. No form is opened on this
                    // path.
                    if (vGenerovatVPozadi)
                    {
                        this.CALLAZA_p_Items["CALLAZA_BOKH"].CALLAZA_p_SboItem.Enabled = true;
                        this.CALLAZA_p_Items["CALLAZA_BFKH"].CALLAZA_p_SboItem.Enabled = true;
                        this.CALLAZA_p_Items["CALLAZA_BNH"].CALLAZA_p_SboItem.Enabled = true;
                        // CALLAZA_BXML is enabled again only when rounding is on, the same rule
                        // that load applies when it disables the button.
                        this.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = this.callaza_i_bZaokruhlovanie;
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKH_03"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                    }
                } //if (callaza_i_bReturn)
            }
            catch (Exception err)
            {

                // Any exception blocks the follow-up form. In a background run, a message
                // containing "Invalid Form" goes to CALLAZA_m_FormNull with the form instead of a
                // message box.
                callaza_i_bReturn = false;
                if (err.Message.IndexOf("Invalid Form") >= 0 && vGenerovatVPozadi)
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_FormNull(this.CALLAZA_p_SboForm);
                }
                else
                {
                    // Any other error is shown with the method name in front.
                    this.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesDphKH: " + err.Message, 1, "", "", "");
                }
            }
            finally
            {
                // Clears the background flag, so the next press decides it again from
                // CALLAZA_HGKH.
                callaza_i_bGenerovatVPozadi = false;
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Akcia na zobrazenie formy doplnujúcich informacii k výkazu
        /// </summary>
        private void CALLAZA_m_OpenForm()
        {
            try
            {
                // Opens the control-statement form with this form as its parent, so the child can
                // read the public properties below.
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKHDPHCZ", this, false);
            }
            catch (Exception err)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_OpenForm :: " + err.Message);
            }
        }

        #endregion

        #region "Properties"
        /// <summary>
        /// Read-only access to the add-on given to the constructor.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Every access goes through the add-on, so the value is available only after the
        /// constructor stores it.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }
        //vlastnosti obidvoch parentform
        public CALLAZA_FDPDPH CALLAZA_p_ParentFormFDPDPH
        {
            // Null unless the parent's full type name matched in CALLAZA_m_SettingParentForms.
            get { return callaza_i_clsFDPDPH; }
        }


        public string CALLAZA_p_DatumOd
        {
            get { return callaza_i_sDatumOd; }
        }

        public string CALLAZA_p_DatumDo
        {
            get { return callaza_i_sDatumDo; }
        }

        /// <summary>
        /// Empty until a CALLAZA_BR... button is pressed. For example, CALLAZA_BR12 gives R12.
        /// </summary>
        public string CALLAZA_p_Riadok
        {
            get { return callaza_i_sRiadok; }
        }

        /// <summary>
        /// Either "Y" or "N" after load.
        /// </summary>
        public string CALLAZA_p_PrepocetCM
        {
            get { return callaza_i_sPrepocetCM; }
        }

        /// <summary>
        /// The period copied from the parent during load.
        /// </summary>
        public string CALLAZA_p_ZdanObdobie
        {
            get { return callaza_i_sZdanObdob; }
        }

        public string CALLAZA_p_Mesiac
        {
            // Read live from the item, not from a field.
            get { return CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_ValueConverted; }
        }

        public string CALLAZA_p_Kvartal
        {
            // Read live from the item.
            get { return CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_ValueConverted; }
        }

        public string CALLAZA_p_Rok
        {
            // Read live from the item.
            get { return CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_ValueConverted; }
        }

        public string CALLAZA_p_NazovFirmy
        {
            // Read live from the item and passed to both printouts.
            get { return CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value; }
        }

        public string CALLAZA_p_Adresa
        {
            // Built as "<CALLAZA_EUL> <CALLAZA_ECUL>, <CALLAZA_EPSC> <CALLAZA_EMES>". Empty items
            // still leave their spaces and the comma.
            get { return CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + "," + " " + CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value; }
        }

        public string CALLAZA_p_CasovaZnacka
        {
            // The timestamp copied from the parent during load.
            get { return callaza_i_sCasovaZnacka; }
        }

        public int CALLAZA_p_FormNumber
        {
            // The form number copied from the parent during load.
            get { return callaza_i_iFormNumber; }
        }

        public string CALLAZA_p_MenaSablony
        {
            // The template currency copied from the parent during load.
            get { return callaza_i_sMenaSablony; }
        }

        public string CALLAZA_p_TemplateDPH
        {
            // Reads the current CALLAZA_ESAB value, which load sets from the parent.
            get { return CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value; }
        }
        public bool CALLAZA_p_Zaokruhlovanie
        {
            // The rounding flag copied from the parent during load.
            get { return callaza_i_bZaokruhlovanie; }
        }
        #endregion

        #region "Obsah metód, ktoré sú override z CALLAZA_Form"

        /// <summary>
        /// Load runs before the base handler, so the items are filled when base load processing
        /// runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            this.CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Runs the SQL template once more on close, with callaza_Akcia replaced by 3.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            string msSql;

            // By now load has replaced every other placeholder in the template, so only
            // callaza_Akcia is left to fill.
            msSql = callaza_i_sSelectExecDPHCM;

            // zmazeme tmp tabulky pre konkrétneho usera
            this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(msSql.Replace("callaza_Akcia", "3"));

            // The base handler runs after the template, so the SQL runs before the form is closed.
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// The UID is stored before anything else, because the XML thread started in the
        /// after-action handler reads it.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            callaza_i_sButtonName = pVal.ItemUID;
            try
            {
                // knoflíky pre prepnutie Pane levelu
                switch (pVal.ItemUID)
                {
                    // The four tab buttons set the form's pane level. The printouts later read
                    // this level to choose their action flags.
                    case "CALLAZA_FDPH1":
                        this.CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FDPH2":
                        this.CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                    case "CALLAZA_FDPH3":
                        this.CALLAZA_p_SboForm.PaneLevel = 3;
                        break;
                    case "CALLAZA_FDPH4":
                        this.CALLAZA_p_SboForm.PaneLevel = 4;
                        break;
                    default:
                        break;
                }

                // maticové tlačidla na detail dokladov - pre valizáciu
                if (pVal.ItemUID.Length >= 10)
                {
                    // UIDs whose first ten characters are CALLAZA_BR keep everything from index 9,
                    // so CALLAZA_BR12 stores R12. The detail form CALLAZA_FZDDPH is then opened
                    // with this form as its parent. Other UIDs of ten or more characters clear the
                    // value, and shorter ones leave it as it was.
                    if (pVal.ItemUID.Substring(0, 10) == "CALLAZA_BR")
                    {
                        callaza_i_sRiadok = pVal.ItemUID.Substring(9, pVal.ItemUID.Length - 9);
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDDPH", this, true);
                    }
                    else
                        callaza_i_sRiadok = "";
                }
            }
            catch (Exception err)
            {
                // Errors are shown, not thrown. The finally block then still calls the base
                // handler, which assigns BubbleEvent.
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(err.Message, 1, "", "", "");
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Routes button actions after the default handling of the press. The base handler is
        /// always called at the end.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                // The derived display items are filled before printing, so the printout reads
                // their current values.
                case "CALLAZA_BNH":
                    this.CALLAZA_m_NastavHodnoty("CALLAZA_EIC2", "");
                    this.CALLAZA_m_NastavHodnoty("CALLAZA_EDP2", "");
                    this.CALLAZA_m_NastavHodnoty("CALLAZA_EZNMP", "");
                    this.CALLAZA_m_NastavHodnoty("CALLAZA_EZICDE", "");
                    this.CALLAZA_m_PrintDPH();
                    break;

                case "CALLAZA_BZD":
                    this.CALLAZA_m_PrintZoznamDokladov();
                    break;

                case "CALLAZA_BZPD":
                    this.CALLAZA_m_PrintZoznamPrepocDokladov();
                    break;

                case "CALLAZA_BXML":
                    // CALLAZA_ODPRR is derived first, so the export reads a current value.
                    this.CALLAZA_m_NastavHodnoty("CALLAZA_ODPRR", "");
                    this.CALLAZA_m_SaveToXML();
                    break;

                // The export type is chosen on the thread from the stored button UID.
                case "CALLAZA_BEVDD":
                    this.CALLAZA_m_SaveToXML();
                    break;

                case "CALLAZA_BEVDO":
                    this.CALLAZA_m_SaveToXML();
                    break;

                case "CALLAZA_HNDP":
                    // When the checkbox becomes Y, the user is asked to confirm. Answer 1 zeroes
                    // every CALLAZA_ER item; any other answer sets the checkbox back to N.
                    if (this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value == "Y")
                    {
                        if ((this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01"), 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1))
                        {
                            this.CALLAZA_m_VynulujUdaje();
                        }
                        else
                            this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value = "N";
                    } //if (this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value == "Y")
                    break;

                case "CALLAZA_BFKH":
                    // Runs only when module KHDPHCZ is permitted. CALLAZA_HGKH equal to Y starts
                    // the calculation on a thread; otherwise it runs here and the form opens when
                    // callaza_i_bReturn stays true.
                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("KHDPHCZ", false, true))
                    {

                        // hodnota zo šablóny, či sa má kontrolné hlásenie načítať na pozadí
                        // ak je "Y", načítanie hodnôt sa spustí vo vlákne (CALLAZA_m_GetValuesDphKH0)
                        callaza_i_bGenerovatVPozadi = (this.CALLAZA_p_Items["CALLAZA_HGKH"].CALLAZA_p_Value == "Y" ? true : false);
                        if (callaza_i_bGenerovatVPozadi)
                        {
                            CALLAZA_m_GetValuesDphKH0();
                        }
                        else
                        {
                            // The synchronous run sets callaza_i_bReturn, which the next line
                            // checks before opening the form.
                            this.CALLAZA_m_GetValuesDphKH();
                            if (callaza_i_bReturn)
                            {
                                this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKHDPHCZ", this, false);
                            }
                        }
                    } //if (this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("KHDPHCZ", false, true))
                    break;

                case "CALLAZA_BOKH":
                    // Opens the control-statement form without running the calculation first.
                    this.CALLAZA_m_OpenForm();
                    break;

                default:
                    break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Items whose UID contains CALLAZA_M, the matrices, are skipped. Other items are flagged
        /// as changed, and an actual edit to a CALLAZA_ER item starts a recalculation from that
        /// item.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            //nastavenie príznaku zmeny pre položky mimo matíc
            if (pVal.ItemUID.IndexOf("CALLAZA_M", 0) < 0)
            {
                this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;

                // kontrola ci uzivatele neopravil polozky ktore vysvetluje vzorec
                if ((pVal.ItemUID.IndexOf("CALLAZA_ER", 0) > -1) && (pVal.ItemChanged == true))
                {
                    this.CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                }
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Closing is allowed by default. It is refused only while the XML thread is running,
            // and the base handler is skipped in that case.
            BubbleEvent = true;

            try
            {
                if (callaza_i_bThread)
                {
                    BubbleEvent = false;
                }
            }
            catch { }

            if (BubbleEvent)
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);

        }
        #endregion

    }


}
