/*
 * Partial form class for one statement screen, opened from a CALLAZA_FDPSVDPH parent and filled
 * from that parent's result tables. The constructor loads two SQL texts from the form's SQL
 * source. CALLAZA_m_LoadForm fills the statement query's tokens, copies the parent's first result
 * row into matching form items, and loads two more tables into the matrices MS21 and MS22. Buttons
 * then print the statement to FDF, print two document lists, export XML on a worker thread, or
 * check the VAT IDs of both matrices online on another worker thread, which colours cells and
 * reports progress through the callaza_Inserting event. The flags callaza_i_bThread and
 * callaza_i_bThreadOverenieICDPH are shared between those threads and the close handler, which
 * refuses to close during the export and cancels the ID check; after closing, the statement query
 * runs once more with action 3.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Xml.Serialization;

using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.VatService;
using CALLAZA.Base.ProgressBar;
using SAPbouiCOM;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Signature of the progress event; each raise carries the total number of IDs to check and how
    /// many are done so far.
    /// </summary>
    public delegate void callaza_InsertingEventHandler(object sender, CALLAZA_InsertingEventArgs callaza_EventArgs);
    public partial class CALLAZA_FDSVDPHCZ20 : CALLAZA_Form
    {
        /// <summary>
        /// Has a subscriber only while CALLAZA_m_ThreadOverenieICDPH is checking IDs; it is raised
        /// on that worker thread through CALLAZA_m_OnInserting, so the handler
        /// CALLAZA_m_OnOverenieICDPH also runs there.
        /// </summary>
        public event callaza_InsertingEventHandler callaza_Inserting;

        /// <summary>
        /// The base constructor runs first, then every field gets its start value, and only then
        /// are the parent form and the SQL texts resolved.
        /// </summary>
        public CALLAZA_FDSVDPHCZ20(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sErrMsg = string.Empty;
            callaza_i_TemplateSVDPHDir = "";
            callaza_i_OutputFdfDir = "";
            callaza_i_sDatumOd = "";
            callaza_i_sDatumDo = "";
            callaza_i_sICDPH = "";
            // Encoding name handed to CALLAZA_Vykazy for the XML export; nothing in this class
            // changes it afterwards.
            callaza_i_sTypVystupu = "UTF8";
            // Copied from the parent at load and put in place of the callaza_Znacka token of the
            // statement query.
            callaza_i_sCasovaZnacka = "";
            callaza_i_sMenaSablony = "";
            // Row limit for MS21: CALLAZA_m_PrintSVDPH refuses to print above it, and
            // CALLAZA_m_NastavHodnoty splits it in halves for the two subtotals.
            callaza_i_iRowsCountB = 40;
            // Row limit for MS22, checked only by CALLAZA_m_PrintSVDPH; together with 40 for MS21,
            // the FDF generator receives 45, the larger of the two.
            callaza_i_iRowsCountC = 45;
            // Statement query text; it keeps its placeholder tokens until CALLAZA_m_LoadForm and
            // the close handler replace them.
            callaza_i_sSelectExecSVDPH = "";
            // Constants query, used unchanged by the XML export thread.
            callaza_i_sSelectKonstanty = "";
            //
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            //
            CALLAZA_m_SettingParentForms();
            // Must come after callaza_i_clsAddOn is assigned, because loading the SQL goes through
            // CALLAZA_p_AddOn and CALLAZA_p_Bussiness, which read that field.
            CALLAZA_m_SettingFormSelects();
        }

        #region "Nastavenie Forms"

        /// <summary>
        /// Stores the parent only when its runtime type name is exactly
        /// CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH. A null parent, another form or a subclass leaves
        /// callaza_i_clsFDPSVDPH null, and the load step and list printing need this reference, so
        /// the form must be opened from such a parent.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            if (CALLAZA_p_ParentObject != null)
            {
                if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH")
                {
                    callaza_i_clsFDPSVDPH = (CALLAZA_FDPSVDPH)CALLAZA_p_ParentObject;
                }
            }
        }

        /// <summary>
        /// Query 1 is the statement query; its PrefixNamespaceAddOnCode token becomes prefix plus
        /// add-on code, so prefix X_ and code ABC give X_ABC. Its other tokens (callaza_Znacka,
        /// callaza_FormNumber, callazaProcName, callaza_Sablona, callaza_Akcia) stay for later
        /// steps. Query 2 is used as loaded.
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            callaza_i_sSelectExecSVDPH = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            callaza_i_sSelectKonstanty = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
        }

        #endregion

        #region "Lokalne premenne formulara"

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                // Reached through the add-on object, so it works only once callaza_i_clsAddOn has
                // been set in the constructor.
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        public CALLAZA_FDPSVDPH CALLAZA_p_ParentFormFDPSVDPH
        {
            get
            {
                return callaza_i_clsFDPSVDPH;
            }
        }

        public string CALLAZA_p_DatumOd
        {
            get
            {
                return callaza_i_sDatumOd;
            }
        }

        public string CALLAZA_p_DatumDo
        {
            get
            {
                return callaza_i_sDatumDo;
            }
        }

        /// <summary>
        /// Month, quarter and year read the converted item values live, so they return whatever the
        /// user or the load step left in CALLAZA_EZOM, CALLAZA_EZOS and CALLAZA_EZOR.
        /// </summary>
        public string CALLAZA_p_Mesiac
        {
            get
            {
                return CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_ValueConverted;
            }
        }

        public string CALLAZA_p_Kvartal
        {
            get
            {
                return CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_ValueConverted;
            }
        }

        public string CALLAZA_p_Rok
        {
            get
            {
                return CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_ValueConverted;
            }
        }

        public string CALLAZA_p_ICDPH
        {
            get
            {
                return callaza_i_sICDPH;
            }
        }

        /// <summary>
        /// Returns the raw item value, not the converted one used by the period properties above.
        /// </summary>
        public string CALLAZA_p_NazovFirmy
        {
            get
            {
                return CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
            }
        }

        /// <summary>
        /// Joins five items with fixed separators: street Main, numbers 12 and 3, post code 81101
        /// and town Town give "Main 12/3, 81101 Town". Empty items keep their separators, so an
        /// empty form yields " /,  ".
        /// </summary>
        public string CALLAZA_p_Adresa
        {
            get
            {
                return CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " "
                      + CALLAZA_p_Items["CALLAZA_ECULP"].CALLAZA_p_Value + "/"
                      + CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + ","
                      + " " + CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
            }
        }

        public string CALLAZA_p_CasovaZnacka
        {
            get
            {
                return callaza_i_sCasovaZnacka;
            }
        }

        public int CALLAZA_p_FormNumber
        {
            get
            {
                return callaza_i_iFormNumber;
            }
        }

        public string CALLAZA_p_MenaSablony
        {
            get
            {
                return callaza_i_sMenaSablony;
            }
        }

        /// <summary>
        /// Returns an empty string when the option item CALLAZA_OZDTV1 holds "1" and "E" for any
        /// other value; both list printers receive it as their last argument.
        /// </summary>
        private string CALLAZA_p_TypVystupu
        {
            get
            {
                if (CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "1")
                {
                    return "";
                }
                else
                {
                    return "E";
                }
            }
        }

        /// <summary>
        /// Set to 1 by CALLAZA_BD and to 2 by CALLAZA_BD2 right before CALLAZA_FZDSVDPH is created
        /// with this form passed in; the double-click path leaves it as it was.
        /// </summary>
        public int CALLAZA_p_Pane
        {
            get
            {
                return callaza_i_iPane;
            }
        }

        #endregion

        #region "Virtualne procedury formulara"

        /// <summary>
        /// The form is filled before the base load handling runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Closing is refused while the XML export runs. If only the ID check runs, its flag is
        /// cleared and the close goes on; the empty catch keeps BubbleEvent at its last value, and
        /// the base handler runs only when closing is allowed.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            try
            {
                if (callaza_i_bThread == true)
                {
                    BubbleEvent = false;
                }
                else
                {
                    if (callaza_i_bThreadOverenieICDPH == true)
                    {
                        // The check thread reads this flag between matrices, IDs and rows, so
                        // clearing it is the stop signal for that run.
                        callaza_i_bThreadOverenieICDPH = false;
                    }
                }
            }
            catch { }
            if (BubbleEvent == true)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Runs after the form has closed. The statement query is run once more on a local copy
        /// with callaza_Akcia set to 3, and the procedure name put in at load (SVDPH_1 or
        /// SVDPHCM_1) is rewritten to SVDPH_13 or SVDPHCM_13.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            String callaza_l_sSelect = callaza_i_sSelectExecSVDPH;
            // The match includes the closing double quote, so only the name written as SVDPH_1"
            // changes. The second replace cannot hit the first one's result, because SVDPHCM_1
            // does not contain SVDPH_1.
            callaza_l_sSelect = callaza_l_sSelect.Replace("SVDPH_1\"", "SVDPH_13\"");
            callaza_l_sSelect = callaza_l_sSelect.Replace("SVDPHCM_1\"", "SVDPHCM_13\"");
            CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect.Replace("callaza_Akcia", "3"));
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// The tabs CALLAZA_FDPH1 and CALLAZA_FDPH2 switch the form to pane 1 or 2. Errors go to a
        /// message box, and the base call sits in finally so the out parameter BubbleEvent is
        /// assigned on every path.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FDPH1":
                        CALLAZA_p_SboForm.PaneLevel = 1;
                        break;

                    case "CALLAZA_FDPH2":
                        CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                }
            }
            catch (Exception ex)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Dispatches button presses after SAP has handled them; items not listed fall through, and
        /// the base handler runs for every press.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BNH":
                    // The four computed fields are refreshed before printing, so the FDF
                    // generator, which receives this form, sees the current ID text, the reordered
                    // date and both Col3 subtotals.
                    CALLAZA_m_NastavHodnoty("CALLAZA_EIC2", "");
                    CALLAZA_m_NastavHodnoty("CALLAZA_EDP2", "");
                    CALLAZA_m_NastavHodnoty("CALLAZA_EKSM21", "");
                    CALLAZA_m_NastavHodnoty("CALLAZA_EKSM22", "");
                    CALLAZA_m_PrintSVDPH();
                    break;

                case "CALLAZA_BD":
                    // callaza_i_sICDPH is cleared and the pane set before the detail form is
                    // created; the double-click path instead sets one ID taken from MS21.
                    callaza_i_sICDPH = "";
                    callaza_i_iPane = 1;
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this, true);
                    break;

                case "CALLAZA_BZD":
                    CALLAZA_m_PrintZoznamDokladov();
                    break;

                case "CALLAZA_BXML":
                    CALLAZA_m_SaveToXML();
                    break;

                case "CALLAZA_BZPD":
                    CALLAZA_m_PrintZoznamPrepocDokladov();
                    break;

                case "CALLAZA_BOIC":
                    CALLAZA_m_OverenieICDPH();
                    break;

                case "CALLAZA_BD2":
                    callaza_i_sICDPH = "";
                    callaza_i_iPane = 2;
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this, true);
                    break;

                default:
                    break;
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Only data rows of MS21 react (Row above 0). Col1 and Col2 are joined, so AB and 123
            // give AB123, which is readable through CALLAZA_p_ICDPH when CALLAZA_FZDSVDPH is
            // created.
            if (pVal.ItemUID == "CALLAZA_MS21" && pVal.Row > 0)
            {
                CALLAZA_Matrix CALLAZA_l_sboMS21 = CALLAZA_p_Matrixes["CALLAZA_MS21"];
                callaza_i_sICDPH = CALLAZA_l_sboMS21.CALLAZA_m_GetCellValue("Col1", pVal.Row) + CALLAZA_l_sboMS21.CALLAZA_m_GetCellValue("Col2", pVal.Row);
                // Created without the third argument that the two button paths pass as true.
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this);
            }
            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        
        #endregion

        #region "Procedury pre formular"
        
        /// <summary>
        /// Fills the statement query's remaining tokens from the parent (time stamp, form number,
        /// procedure name by currency, template) and copies the parent's results into the form. Any
        /// exception is rethrown with the form and method names in front of its message.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar icon switches are turned off for this form.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                //
                callaza_i_clsProgressBar = new CALLAZA_ProgressBar(CALLAZA_p_SboForm, "CALLAZA_EPB");
                //
                callaza_i_iFormNumber = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_FormNumber;
                // These three parent values are read before the null check further down, so
                // loading needs the CALLAZA_FDPSVDPH parent stored by
                // CALLAZA_m_SettingParentForms.
                callaza_i_sCasovaZnacka = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_CasovaZnacka;
                callaza_i_sMenaSablony = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_MenaSablony;
                callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
                //
                if (callaza_i_sMenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    // A template in the local currency uses procedure SVDPH_1 and shows and
                    // enables the converted documents button; any other currency uses SVDPHCM_1
                    // and hides and disables that button.
                    callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callazaProcName", "SVDPH_1");
                    CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", true);
                    CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = true;
                }
                else
                {
                    callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callazaProcName", "SVDPHCM_1");
                    CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);
                }
                //                        
                callaza_i_TemplateSVDPHDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                // The template folder and the reports folder serve as input and output folders for
                // the FDF and XML generators.
                callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                //                   
                if (CALLAZA_p_ParentFormFDPSVDPH != null)
                {
                    callaza_i_sDatumOd = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_DatumDo;
                    // The parent's template name goes into CALLAZA_ESAB, is kept as the procedure
                    // name for the list printers, and fills the callaza_Sablona token in the
                    // query.
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_TemplateSVDPH;
                    callaza_i_sTemplateDPHNazovProc = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callaza_Sablona", callaza_i_sTemplateDPHNazovProc);

                    //stiahnutie parametrov zo sablony
                    if (CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH != null && CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Rows.Count > 0)
                    {
                        // Only the first row of the parent's main result is used. Every column
                        // whose name equals an item UID of this form sets that item's converted
                        // value, and other columns are ignored.
                        DataRow dataRow = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Rows[0];

                        foreach (DataColumn callaza_l_Column in CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Columns)
                        {
                            if (CALLAZA_p_Items.CALLAZA_m_Contains(callaza_l_Column.ColumnName))
                            {
                                CALLAZA_p_Items[callaza_l_Column.ColumnName].CALLAZA_p_ValueConverted = dataRow[callaza_l_Column.ColumnName].ToString();
                            }
                        }

                        CALLAZA_Matrix callaza_l_boMS = CALLAZA_p_Matrixes["CALLAZA_MS21"];
                        // The form is frozen while both matrices are cleared and refilled from the
                        // parent's tables ResultSVDPH2 and ResultSVDPH22, and unfrozen after the
                        // second update. This runs only when the main result has at least one row;
                        // otherwise both matrices stay untouched.
                        CALLAZA_p_SboForm.Freeze(true);
                        callaza_l_boMS.CALLAZA_m_Clear();
                        callaza_l_boMS.CALLAZA_m_SetMatrixFromDataTable(CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH2, true);
                        callaza_l_boMS.CALLAZA_m_SelectionModeAuto();
                        callaza_l_boMS.CALLAZA_m_Update();

                        callaza_l_boMS = CALLAZA_p_Matrixes["CALLAZA_MS22"];
                        callaza_l_boMS.CALLAZA_m_Clear();
                        callaza_l_boMS.CALLAZA_m_SetMatrixFromDataTable(CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH22, true);
                        callaza_l_boMS.CALLAZA_m_SelectionModeAuto();
                        callaza_l_boMS.CALLAZA_m_Update();

                        CALLAZA_p_SboForm.Freeze(false);
                    }

                    //Tlac sume prepocetnych dokladov
                    if (CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_PrepocetCM == false)
                    {
                        // Even for a local-currency template the converted documents button ends
                        // up disabled when the parent did no currency conversion.
                        CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Enabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);
            }
        }

        /// <summary>
        /// Nastavi vypocitanu hodnotu do textboxu
        /// </summary>
        /// <param name="callaza_a_sNastavit">nazov prvku ktory bude setovany</param>
        /// <param name="callaza_a_sHodnota">vypocitana hodnota</param>
        private void CALLAZA_m_NastavHodnoty(String callaza_a_sNastavit, String callaza_a_sHodnota)
        {
            String callaza_l_sTemp = "";
            Decimal callaza_l_decTemp = 0;
            int callaza_l_iCounter;
            int callaza_l_iBegin;
            int callaza_l_iEnd;
            try
            {
                // Each case writes the item named by the first argument; names not listed here
                // leave the form unchanged.
                switch (callaza_a_sNastavit)
                {
                    case "CALLAZA_EIC2":
                        // The caption of the static text CALLAZA_LIC is put in front of the value
                        // of CALLAZA_EIC, so a caption AB and a value 123 give AB123.
                        CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_LIC"].CALLAZA_p_SboStaticText.Caption + CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
                        break;

                    case "CALLAZA_EDP2":
                        callaza_l_sTemp = CALLAZA_p_Items["CALLAZA_EDP"].CALLAZA_p_ValueConverted;
                        // The converted EDP value is taken as eight characters and reordered as
                        // characters 7-8, then 5-6, then 1-4, so ABCDEFGH becomes GHEFABCD. A
                        // value shorter than eight characters makes Substring throw, and that
                        // surfaces as the wrapped exception below.
                        CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = callaza_l_sTemp.Substring(6, 2) + callaza_l_sTemp.Substring(4, 2) + callaza_l_sTemp.Substring(0, 4);
                        break;

                    // Rows 1 to 20 of MS21 go into the first subtotal and rows 21 to 40 into the
                    // second, because callaza_i_iRowsCountB is 40. Each loop also stops at the
                    // real row count, so a short matrix gives a partial or zero sum.
                    case "CALLAZA_EKSM21":
                        callaza_l_iBegin = 1;
                        // With 12 rows in MS21, this loop sums rows 1 to 12 and the EKSM22 loop
                        // sums nothing, leaving 0.
                        callaza_l_iEnd = callaza_i_iRowsCountB / 2;
                        for (callaza_l_iCounter = callaza_l_iBegin; callaza_l_iCounter <= CALLAZA_p_Matrixes["CALLAZA_MS21"].CALLAZA_m_RowsCount() && callaza_l_iCounter <= callaza_l_iEnd; callaza_l_iCounter++)
                        {
                            // Each Col3 text is converted from SAP number format to SQL format
                            // before parsing; cells 100, 250.5 and 0 add up to 350.5.
                            callaza_l_decTemp += CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(CALLAZA_p_Matrixes["CALLAZA_MS21"].CALLAZA_m_GetCellValue("Col3", callaza_l_iCounter)));
                        }
                        CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_ValueConverted = callaza_l_decTemp.ToString();
                        break;
                    // The callaza_l_decTemp accumulator is local to each call, and each call
                    // handles only one case, so the two subtotals never add into each other.
                    case "CALLAZA_EKSM22":
                        // Starts at row 21 (40 / 2 + 1), so a 25-row matrix contributes rows 21 to
                        // 25 here.
                        callaza_l_iBegin = (callaza_i_iRowsCountB / 2) + 1;
                        callaza_l_iEnd = callaza_i_iRowsCountB;
                        for (callaza_l_iCounter = callaza_l_iBegin; callaza_l_iCounter <= CALLAZA_p_Matrixes["CALLAZA_MS21"].CALLAZA_m_RowsCount() && callaza_l_iCounter <= callaza_l_iEnd; callaza_l_iCounter++)
                        {
                            callaza_l_decTemp += CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(CALLAZA_p_Matrixes["CALLAZA_MS21"].CALLAZA_m_GetCellValue("Col3", callaza_l_iCounter)));
                        }
                        CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_ValueConverted = callaza_l_decTemp.ToString();
                        break;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NastavHodnoty :: " + ex.Message);
            }
        }

        private void CALLAZA_m_PrintSVDPH()
        {
            try
            {
                // When a matrix is over its limit, a message reports the MS21 limit in %par1% and
                // nothing is generated. The status bar is cleared in finally on both paths, and
                // any exception is rethrown with the form and method names.
                if ((CALLAZA_p_Matrixes["CALLAZA_MS21"].CALLAZA_m_RowsCount() > callaza_i_iRowsCountB) || (CALLAZA_p_Matrixes["CALLAZA_MS22"].CALLAZA_m_RowsCount() > callaza_i_iRowsCountC))
                {
                    CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_PrintSVDPH_01").Replace("%par1%", callaza_i_iRowsCountB.ToString()), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                }
                else
                {
                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    //Generovanie výkazu do FDF
                    CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                    // The generator gets this form, the template name from CALLAZA_ESAB, the
                    // template and output folders, and 45, the larger of the two row limits.
                    callaza_l_clsVykazy.CALLAZA_m_GenerujVykazZMatrixu(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateSVDPHDir, callaza_i_OutputFdfDir, Math.Max(callaza_i_iRowsCountB, callaza_i_iRowsCountC));
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintSVDPH :: " + ex.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Zapis do XML
        /// </summary>
        private void CALLAZA_m_SaveToXML()
        {
            // Only starts the thread; errors during the export surface inside
            // CALLAZA_m_ThreadSaveToXML and are not thrown here.
            try
            {
                // The export runs on its own STA thread so the UI event handler returns straight
                // away. The thread sets callaza_i_bThread, which blocks closing the form.
                Thread callaza_l_Thread = new Thread(new ThreadStart(CALLAZA_m_ThreadSaveToXML));
                // The apartment state can only be set before Start.
                callaza_l_Thread.SetApartmentState(ApartmentState.STA);
                callaza_l_Thread.Start();
            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + ex.Message);
            }
        }

        /// <summary>
        /// Zapis do XML
        /// </summary>
        private void CALLAZA_m_ThreadSaveToXML()
        {
            // Sets callaza_i_bThread after the status text, loads the constants with query 2,
            // reads the template's schema into an empty DataSet, and lets CALLAZA_Vykazy write the
            // XML from it and the constants. The schema path is schema folder + prefix + template
            // + schema extension; for example folder S\, prefix X_, template T1 and extension .xsd
            // give S\X_T1.xsd.
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ThreadSaveToXML_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                callaza_i_bThread = true;

                DataTable dataTable = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectKonstanty);
                DataSet callaza_i_dsData = new DataSet();
                callaza_i_dsData.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                //
                callaza_l_clsVykazy.CALLAZA_p_Encoding = callaza_i_sTypVystupu;
                callaza_l_clsVykazy.CALLAZA_m_GenerujXMLFromDataSet2(this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateSVDPHDir, callaza_i_OutputFdfDir, callaza_i_dsData, dataTable);
            }
            catch (Exception ex)
            {
                // Errors end up in a message box and are not rethrown, because no UI handler is on
                // this thread's stack to catch them.
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // Cleared on every path, so the form can be closed again after a failed export.
                callaza_i_bThread = false;
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Needs the parent reference for the template state. The printer gets the template,
        /// company name, address, template state, form number, time stamp and currency, then prints
        /// for the stored period with the template's procedure name and the output type from
        /// CALLAZA_OZDTV1.
        /// </summary>
        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                CALLAZA_TlacSVDPHZoznamDokladov callaza_l_clsTlacSVDPHZoznamDokladov = new CALLAZA_TlacSVDPHZoznamDokladov(CALLAZA_p_Bussiness);
                callaza_l_clsTlacSVDPHZoznamDokladov.CALLAZA_p_Template = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                callaza_l_clsTlacSVDPHZoznamDokladov.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
                callaza_l_clsTlacSVDPHZoznamDokladov.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
                callaza_l_clsTlacSVDPHZoznamDokladov.CALLAZA_p_StatSablony = callaza_i_clsFDPSVDPH.CALLAZA_p_StatSablony;
                callaza_l_clsTlacSVDPHZoznamDokladov.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                callaza_l_clsTlacSVDPHZoznamDokladov.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
                callaza_l_clsTlacSVDPHZoznamDokladov.CALLAZA_p_MenaSablony = callaza_i_sMenaSablony;
                //
                callaza_l_clsTlacSVDPHZoznamDokladov.CALLAZA_m_TlacZoznamDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, CALLAZA_p_TypVystupu);
            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + ex.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Same steps as CALLAZA_m_PrintZoznamDokladov but with the printer for converted
        /// documents. Its button is visible only for a local-currency template and enabled only
        /// when the parent did a currency conversion.
        /// </summary>
        private void CALLAZA_m_PrintZoznamPrepocDokladov()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                CALLAZA_TlacSVDPHZoznamPrepocDokladov callaza_l_clsTlacSVDPHZoznamPrepocDokladov = new CALLAZA_TlacSVDPHZoznamPrepocDokladov(CALLAZA_p_Bussiness);
                callaza_l_clsTlacSVDPHZoznamPrepocDokladov.CALLAZA_p_Template = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                callaza_l_clsTlacSVDPHZoznamPrepocDokladov.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
                callaza_l_clsTlacSVDPHZoznamPrepocDokladov.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
                callaza_l_clsTlacSVDPHZoznamPrepocDokladov.CALLAZA_p_StatSablony = callaza_i_clsFDPSVDPH.CALLAZA_p_StatSablony;
                callaza_l_clsTlacSVDPHZoznamPrepocDokladov.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                callaza_l_clsTlacSVDPHZoznamPrepocDokladov.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
                callaza_l_clsTlacSVDPHZoznamPrepocDokladov.CALLAZA_p_MenaSablony = callaza_i_sMenaSablony;
                //
                callaza_l_clsTlacSVDPHZoznamPrepocDokladov.CALLAZA_m_TlacZoznamPrepocDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, CALLAZA_p_TypVystupu);
            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamPrepocDokladov :: " + ex.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        private void CALLAZA_m_OverenieICDPH()
        {
            try
            {
                // The question's %par1% becomes a line break. The check starts only when the first
                // button, Yes, is chosen, which MessageBox reports as 1.
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_03");
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
                {
                    // The status field and progress bar are reset, and callaza_i_sboEPS is
                    // bound, before the thread starts, because the thread writes progress into
                    // them.
                    CALLAZA_m_InitItems();
                    // As with the XML export, the STA state is set before Start, because it cannot
                    // be changed afterwards.
                    Thread callaza_l_Thread = new Thread(new ThreadStart(CALLAZA_m_ThreadOverenieICDPH));
                    callaza_l_Thread.SetApartmentState(ApartmentState.STA);
                    callaza_l_Thread.Start();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OverenieICDPH :: " + ex.Message);
            }
        }

        /// <summary>
        /// This method checks each distinct VAT ID once against the online service and then colours
        /// the ID cells: black for valid, blue for IDs starting with EU, orange for IDs the service
        /// could not check, and red for invalid. Clearing callaza_i_bThreadOverenieICDPH stops the
        /// loops early and suppresses the result messages.
        /// </summary>
        private void CALLAZA_m_ThreadOverenieICDPH()
        {
            // Total and current feed the progress event, so after the third of eight IDs the event
            // carries 8 and 3.
            Int64 callaza_l_Total = 0;
            //Progress bar        
            Int64 callaza_l_Current = 0;
            // Queue of distinct IDs to send to the service.
            ArrayList callaza_l_aICDPH = new ArrayList();
            DataTable callaza_l_DataTable;
            // Both matrices are scanned in this order, once for queueing and once for colouring.
            String[] callaza_l_MS = { "CALLAZA_MS21", "CALLAZA_MS22" };
            Item callaza_l_boItem = null;
            Matrix callaza_l_boMatrix;
            String callaza_l_sICDPH = "";
            // These three flags record which colours were used and choose the closing message.
            Boolean callaza_l_bPlatneICDPH = false;
            Boolean callaza_l_bNeplatneICDPH = false;
            Boolean callaza_l_bNeoverenieICDPH = false;
            // IDs the service rejected or that were too short go in the first list, and IDs whose
            // check returned an error go in the second; both are written to the text file if the
            // user agrees.
            ArrayList callaza_l_aNeplatneICDPH = new ArrayList();
            ArrayList callaza_l_aNeoverenieICDPH = new ArrayList();
            // Set before anything else, so the close handler can cancel the run by clearing it.
            callaza_i_bThreadOverenieICDPH = true;
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                //
                CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = false;
                // Both buttons are disabled for the run and re-enabled in finally, but only while
                // the flag is still set.
                CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                //
                String callaza_l_sOutputFile = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + CALLAZA_p_FormName + "_ICDPH_";
                // The failures file path is built from the reports directory and the form name,
                // with the txt extension set by CALLAZA_m_SetPath.
                callaza_l_sOutputFile = CALLAZA_p_Bussiness.CALLAZA_m_SetPath(callaza_l_sOutputFile, "txt");
                //
                for (int i = 0; i < callaza_l_MS.Length; i++)
                {
                    // A matrix whose records come back null is skipped; in this pass the flag is
                    // checked once per matrix.
                    callaza_l_DataTable = CALLAZA_p_Matrixes[callaza_l_MS[i]].CALLAZA_m_GetRecords();
                    if (callaza_l_DataTable != null)
                    {
                        if (callaza_i_bThreadOverenieICDPH == true)
                        {
                            foreach (DataRow callaza_l_dr in callaza_l_DataTable.Rows)
                            {
                                // The ID is Col1 followed by Col2, so AB and 123 give AB123. It is
                                // queued unless it is empty, already in the add-on's valid list
                                // from an earlier check, or already queued, so each distinct ID is
                                // sent at most once.
                                callaza_l_sICDPH = callaza_l_dr["Col1"].ToString() + callaza_l_dr["Col2"].ToString();
                                if (callaza_l_sICDPH != "" && !CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains((callaza_l_sICDPH)) && !callaza_l_aICDPH.Contains(callaza_l_sICDPH))
                                {
                                    callaza_l_aICDPH.Add(callaza_l_sICDPH);
                                }
                                // MS22 rows carry a second ID made of Col1 and Col4. Only this
                                // second ID skips EU-prefixed values; the Col1 plus Col2 ID is
                                // queued even when it begins with EU.
                                if (callaza_l_MS[i] == "CALLAZA_MS22")
                                {
                                    callaza_l_sICDPH = callaza_l_dr["Col1"].ToString() + callaza_l_dr["Col4"].ToString();
                                    if (callaza_l_sICDPH != "" && !CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains((callaza_l_sICDPH)) && !callaza_l_aICDPH.Contains(callaza_l_sICDPH) && !callaza_l_sICDPH.StartsWith("EU"))
                                    {
                                        callaza_l_aICDPH.Add(callaza_l_sICDPH);
                                    }
                                }
                            }
                        }
                    }
                }

                // When nothing is queued (no IDs, or every ID already known to be valid), neither
                // checking nor colouring runs, all three flags stay false, and the run ends with
                // message _06.
                if (callaza_l_aICDPH != null && callaza_l_aICDPH.Count > 0)
                {
                    CALLAZA_VatService callaza_l_clsVatService = new CALLAZA_VatService();
                    String callaza_l_sICDPH1 = "";
                    String callaza_l_sICDPH2 = "";
                    callaza_l_Total = callaza_l_aICDPH.Count;
                    CALLAZA_m_ProgressMessage(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"));
                    // The handler is added only here and removed in finally.
                    callaza_Inserting += new callaza_InsertingEventHandler(CALLAZA_m_OnOverenieICDPH);
                    foreach (Object callaza_l_ObjectICDPH in callaza_l_aICDPH)
                    {
                        if (callaza_i_bThreadOverenieICDPH == false)
                        {
                            break;
                        }

                        // IDs of two characters or fewer count as invalid without a service call.
                        // Longer ones are split after two characters, so AB123 is sent as AB and
                        // 123.
                        if (callaza_l_ObjectICDPH.ToString().Length > 2)
                        {
                            callaza_l_sICDPH1 = callaza_l_ObjectICDPH.ToString().Substring(0, 2);
                            callaza_l_sICDPH2 = callaza_l_ObjectICDPH.ToString().Substring(2, callaza_l_ObjectICDPH.ToString().Length - 2);

                            // A valid ID joins the add-on's valid list, which also spares later
                            // runs. On false, the error text returned through callaza_i_sErrMsg
                            // decides the outcome: a non-empty text means the call itself failed
                            // and the ID counts as not checked, and an empty text means the ID is
                            // invalid.
                            if (callaza_l_clsVatService.m_CheckVatService(callaza_l_sICDPH1, callaza_l_sICDPH2, out callaza_i_sErrMsg))
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Add(callaza_l_ObjectICDPH);
                            }
                            else
                            {
                                //ak pride chyba z invoke 
                                if (callaza_i_sErrMsg != "")
                                {
                                    callaza_l_aNeoverenieICDPH.Add(callaza_l_ObjectICDPH);
                                }
                                else
                                {
                                    callaza_l_aNeplatneICDPH.Add(callaza_l_ObjectICDPH);
                                }
                            }
                        }
                        else
                        {
                            callaza_l_aNeplatneICDPH.Add(callaza_l_ObjectICDPH);
                        }

                        // Progress is raised after every ID, whatever its result, so with 8 IDs
                        // the bar moves from 1 of 8 to 8 of 8.
                        callaza_l_Current += 1;
                        CALLAZA_InsertingEventArgs callaza_l_excArgs = new CALLAZA_InsertingEventArgs(callaza_l_Total, callaza_l_Current);

                        CALLAZA_m_OnInserting(callaza_l_excArgs);
                    }

                    // A cancelled run returns here without colouring or messages; finally still
                    // clears the status bar and removes the handler.
                    if (callaza_i_bThreadOverenieICDPH == false)
                    {
                        return;
                    }

                    // The form stays frozen during colouring and is unfrozen in finally while the
                    // flag is still set.
                    CALLAZA_p_SboForm.Freeze(true);
                    //Odfarbenie v SAP
                    callaza_l_DataTable = null;
                    // Colours are packed as R + (G shifted 8) + (B shifted 16). Black gives 0, red
                    // (255, 0, 0) gives 255, the blue below gives 255 << 16 = 16711680, and orange
                    // (255, 135, 13) gives 255 + 34560 + 851968 = 886783.
                    int callaza_l_iColor = 0;
                    int callaza_l_iColumn = 0;
                    int callaza_l_iColumn2 = 0;
                    for (int i = 0; i < callaza_l_MS.Length && callaza_i_bThreadOverenieICDPH; i++)
                    {
                        callaza_l_DataTable = CALLAZA_p_Matrixes[callaza_l_MS[i]].CALLAZA_m_GetRecords();
                        if (callaza_l_DataTable != null)
                        {
                            // For MS21 the first ID's colour goes to matrix columns 3 and 4, and
                            // for MS22 to columns 1 and 2. Rows are passed as j + 1 because the
                            // data table counts from 0 and matrix rows start at 1.
                            callaza_l_iColumn = (callaza_l_MS[i] == "CALLAZA_MS21" ? 3 : 1);
                            callaza_l_iColumn2 = (callaza_l_MS[i] == "CALLAZA_MS21" ? 4 : 2);

                            callaza_l_boItem = CALLAZA_p_SboForm.Items.Item(callaza_l_MS[i]);
                            callaza_l_boMatrix = (Matrix)callaza_l_boItem.Specific;
                            //
                            callaza_l_sICDPH = "";
                            //
                            for (int j = 0; j < callaza_l_DataTable.Rows.Count; j++)
                            {
                                callaza_l_sICDPH = callaza_l_DataTable.Rows[j]["Col1"].ToString() + callaza_l_DataTable.Rows[j]["Col2"].ToString();
                                if (callaza_l_sICDPH != "")
                                {
                                    if (callaza_i_bThreadOverenieICDPH == false)
                                    {
                                        // This break leaves the row loop, and the outer loop's
                                        // flag check stops the next matrix.
                                        break;
                                    }
                                    // Tests run in this order: known valid is black, EU prefix is
                                    // blue, not checked is orange, and anything else is red. So an
                                    // EU-prefixed ID that the service rejected is still blue, a
                                    // blue cell sets none of the three flags, and an ID never sent
                                    // because it was too short is red.
                                    if (CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_l_sICDPH))
                                    {
                                        callaza_l_bPlatneICDPH = true;
                                        callaza_l_iColor = (Color.Black.R | (Color.Black.G << 8)) | (Color.Black.B << 16);
                                        callaza_l_boMatrix.CommonSetting.SetCellFontColor(j + 1, callaza_l_iColumn, callaza_l_iColor);
                                        callaza_l_boMatrix.CommonSetting.SetCellFontColor(j + 1, callaza_l_iColumn2, callaza_l_iColor);
                                    }
                                    else if (callaza_l_sICDPH.StartsWith("EU"))
                                    {
                                        callaza_l_iColor = (0 | (0 << 8)) | (255 << 16);
                                        callaza_l_boMatrix.CommonSetting.SetCellFontColor(j + 1, callaza_l_iColumn, callaza_l_iColor);
                                        callaza_l_boMatrix.CommonSetting.SetCellFontColor(j + 1, callaza_l_iColumn2, callaza_l_iColor);
                                    }
                                    else if (callaza_l_aNeoverenieICDPH.Contains(callaza_l_sICDPH))
                                    {
                                        callaza_l_bNeoverenieICDPH = true;
                                        callaza_l_iColor = (255 | (135 << 8)) | (13 << 16); //oranzova
                                        callaza_l_boMatrix.CommonSetting.SetCellFontColor(j + 1, callaza_l_iColumn, callaza_l_iColor);
                                        callaza_l_boMatrix.CommonSetting.SetCellFontColor(j + 1, callaza_l_iColumn2, callaza_l_iColor);
                                    }
                                    else
                                    {
                                        callaza_l_bNeplatneICDPH = true;
                                        callaza_l_iColor = (Color.Red.R | (Color.Red.G << 8)) | (Color.Red.B << 16);
                                        callaza_l_boMatrix.CommonSetting.SetCellFontColor(j + 1, callaza_l_iColumn, callaza_l_iColor);
                                        callaza_l_boMatrix.CommonSetting.SetCellFontColor(j + 1, callaza_l_iColumn2, callaza_l_iColor);
                                    }
                                }
                                //CALLAZA_MS22 stlpec c.4
                                if (callaza_l_MS[i] == "CALLAZA_MS22")
                                {
                                    // The second ID in MS22 colours only column 4. An EU ID here
                                    // is never queued, so it is coloured blue as in the first
                                    // pass.
                                    callaza_l_sICDPH = callaza_l_DataTable.Rows[j]["Col1"].ToString() + callaza_l_DataTable.Rows[j]["Col4"].ToString();
                                    if (callaza_l_sICDPH != "")
                                    {
                                        if (callaza_i_bThreadOverenieICDPH == false)
                                        {
                                            break;
                                        }
                                        if (CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_l_sICDPH))
                                        {
                                            callaza_l_bPlatneICDPH = true;
                                            callaza_l_iColor = (Color.Black.R | (Color.Black.G << 8)) | (Color.Black.B << 16);
                                            callaza_l_boMatrix.CommonSetting.SetCellFontColor(j + 1, 4, callaza_l_iColor);
                                        }
                                        else if (callaza_l_sICDPH.StartsWith("EU"))
                                        {
                                            callaza_l_iColor = (0 | (0 << 8)) | (255 << 16);
                                            callaza_l_boMatrix.CommonSetting.SetCellFontColor(j + 1, 4, callaza_l_iColor);
                                        }
                                        else if (callaza_l_aNeoverenieICDPH.Contains(callaza_l_sICDPH))
                                        {
                                            callaza_l_bNeoverenieICDPH = true;
                                            callaza_l_iColor = (255 | (135 << 8)) | (13 << 16); //oranzova
                                            callaza_l_boMatrix.CommonSetting.SetCellFontColor(j + 1, 4, callaza_l_iColor);
                                        }
                                        else
                                        {
                                            callaza_l_bNeplatneICDPH = true;
                                            callaza_l_iColor = (Color.Red.R | (Color.Red.G << 8)) | (Color.Red.B << 16);
                                            callaza_l_boMatrix.CommonSetting.SetCellFontColor(j + 1, 4, callaza_l_iColor);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // The success message needs at least one valid ID, no red or orange cell and no
                // cancellation; blue cells alone lead to message _06 below.
                if (callaza_l_bPlatneICDPH && !callaza_l_bNeplatneICDPH && callaza_i_bThreadOverenieICDPH == true && !callaza_l_bNeoverenieICDPH)
                {
                    CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_02"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK);
                }
                else if ((callaza_l_bNeplatneICDPH || callaza_l_bNeoverenieICDPH) && callaza_i_bThreadOverenieICDPH == true)
                {
                    // %par3% and %par4% get the invalid and not-checked notes only when such IDs
                    // were found, %par1% becomes a line break, and %par2% becomes the path of the
                    // text file. Yes writes the file and opens it in Notepad, and a failed Notepad
                    // start is ignored.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_01");
                    if (callaza_l_bNeplatneICDPH)
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%", CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_07"));
                    }
                    else
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%", "");
                    }
                    if (callaza_l_bNeoverenieICDPH)
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par4%", CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_08"));
                    }
                    else
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par4%", "");
                    }
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", callaza_l_sOutputFile);
                    //
                    if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
                    {
                        CALLAZA_m_ZapisDoSuboruDIC(callaza_l_sOutputFile, ref callaza_l_aNeplatneICDPH, ref callaza_l_aNeoverenieICDPH);
                        try
                        {
                            System.Diagnostics.Process.Start("notepad.exe", "\"" + callaza_l_sOutputFile + "\"");
                        }
                        catch { }
                    }

                    // Clears the status field filled at the start of checking; only this branch
                    // clears it.
                    CALLAZA_m_ProgressMessage("");

                }
                else
                {
                    // Reached when nothing was queued or only blue cells were found; a cancelled
                    // run shows nothing.
                    if (callaza_i_bThreadOverenieICDPH == true)
                    {
                        CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_06"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                    }

                }
            }
            catch (System.Exception ex)
            {
                // This method runs on a worker thread, so errors are shown in a message box and
                // not rethrown.
                CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadOverenieICDPH :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // The freeze is lifted, the flag cleared and both buttons re-enabled only when the
                // run was not cancelled; the status bar text is cleared either way.
                if (callaza_i_bThreadOverenieICDPH == true)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                    callaza_i_bThreadOverenieICDPH = false;
                    CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = true;
                }
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                // Removing a new delegate for the same method and target detaches the one added
                // earlier, because delegates compare by target and method. When nothing was added,
                // the removal has no effect.
                callaza_Inserting -= new callaza_InsertingEventHandler(CALLAZA_m_OnOverenieICDPH);
            }
        }

        private void CALLAZA_m_InitItems()
        {
            try
            {
                // Binds the status field used by CALLAZA_m_ProgressMessage, clears it, and resets
                // the progress bar and its item before the check thread starts.
                callaza_i_sboEPS = (EditText)CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Specific;
                callaza_i_sboEPS.String = "";
                callaza_i_clsProgressBar.CALLAZA_m_Restore();
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EPB", "");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //Progress bar
        private void CALLAZA_m_OnOverenieICDPH(Object sender, CALLAZA_InsertingEventArgs callaza_EventArgs)
        {
            try
            {
                // Copies total and current from the event, for example 8 and 3, into the progress
                // bar and redraws it; this runs on the checking thread.
                callaza_i_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_InsertingProgressMaxValue;
                callaza_i_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_InsertingProgressCurrentValue;
                callaza_i_clsProgressBar.CALLAZA_m_Refresh();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                sender = null;
                GC.Collect();
            }
        }

        /// <summary>
        /// Zobrazenie textu vo vstupnom stavovom poli
        /// </summary>
        /// <param name="callaza_a_sMessage">text spravy</param>
        private void CALLAZA_m_ProgressMessage(String callaza_a_sMessage)
        {
            // Uses the field bound by CALLAZA_m_InitItems, so it works only after that method has
            // run.
            callaza_i_sboEPS.String = callaza_a_sMessage;
        }

        /// <summary>
        /// Zapis chybnych dokladov do textoveho suboru
        /// </summary>
        /// <param name="callaza_a_sOutputFile">zapisovany subor</param>
        /// <param name="callaza_a_alChybne">zoznam s chybnymi dokladmi</param>
        private void CALLAZA_m_ZapisDoSuboruChybne(String callaza_a_sOutputFile, ArrayList callaza_a_alChybne)
        {
            // Writes each entry's text on its own line. The StreamWriter constructor overwrites an
            // existing file, and the writer is closed in finally even after an error.
            StreamWriter callaza_l_srWriter = null;
            try
            {
                callaza_l_srWriter = new StreamWriter(callaza_a_sOutputFile);

                String callaza_l_sVypis;
                for (int callaza_l_iCounter = 0; callaza_l_iCounter < callaza_a_alChybne.Count; callaza_l_iCounter++)
                {
                    callaza_l_sVypis = callaza_a_alChybne[callaza_l_iCounter].ToString();
                    callaza_l_srWriter.WriteLine(callaza_l_sVypis);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("CALLAZA_m_ZapisDoSuboruChybne :: " + ex.Message);
            }
            finally
            {
                if (callaza_l_srWriter != null)
                {
                    callaza_l_srWriter.Close();
                }
            }
        }

        /// <summary>
        /// Zapis neoverenych a neplatnych DIC do textoveho suboru
        /// </summary>
        private void CALLAZA_m_ZapisDoSuboruDIC(String callaza_a_sOutputFile, ref ArrayList callaza_a_alNeplatne, ref ArrayList callaza_a_alNeoverene)
        {
            // Overwrites the file with up to two sections: a heading (_09) and then the invalid
            // IDs, and a heading (_10) and then the not-checked IDs. A section is left out when
            // its list is empty, so 2 invalid and 0 not-checked IDs give three lines.
            StreamWriter callaza_l_srWriter = null;
            try
            {
                callaza_l_srWriter = new StreamWriter(callaza_a_sOutputFile);

                String callaza_l_sVypis;
                if (callaza_a_alNeplatne.Count > 0)
                {
                    callaza_l_sVypis = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_09");
                    callaza_l_srWriter.WriteLine(callaza_l_sVypis);
                }
                for (int callaza_l_iCounter = 0; callaza_l_iCounter < callaza_a_alNeplatne.Count; callaza_l_iCounter++)
                {
                    callaza_l_sVypis = callaza_a_alNeplatne[callaza_l_iCounter].ToString();
                    callaza_l_srWriter.WriteLine(callaza_l_sVypis);
                }
                if (callaza_a_alNeoverene.Count > 0)
                {
                    callaza_l_sVypis = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_10");
                    callaza_l_srWriter.WriteLine(callaza_l_sVypis);
                }
                for (int callaza_l_iCounter = 0; callaza_l_iCounter < callaza_a_alNeoverene.Count; callaza_l_iCounter++)
                {
                    callaza_l_sVypis = callaza_a_alNeoverene[callaza_l_iCounter].ToString();
                    callaza_l_srWriter.WriteLine(callaza_l_sVypis);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("CALLAZA_m_ZapisDoSuboruICDPH :: " + ex.Message);
            }
            finally
            {
                if (callaza_l_srWriter != null)
                {
                    callaza_l_srWriter.Close();
                }
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Raise the Inserting event.
        /// </summary>
        /// <param name="callaza_EventArgs">progress arguments</param>
        private void CALLAZA_m_OnInserting(CALLAZA_InsertingEventArgs callaza_EventArgs)
        {
            // Raises the event with this form as sender, only when a handler is attached; the
            // handler runs synchronously on the calling thread.
            if (callaza_Inserting != null)
            {
                callaza_Inserting(this, callaza_EventArgs);
            }
        }
        #endregion
    }
}
