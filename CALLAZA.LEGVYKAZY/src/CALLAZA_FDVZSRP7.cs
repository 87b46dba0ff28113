/*
 * Shows, edits, recalculates, prints and exchanges as XML one result row owned by a parent
 * CALLAZA_FDPVZS form. CALLAZA_m_LoadForm copies that row into items of the same name and sets
 * which value cells are enabled and visible from the parent's flags. It also fills account and
 * description items from an XML file beside the templates and mirrors the first-page header into
 * callaza_i_htPrvaStrana. Edits to CALLAZA_E0/CALLAZA_E1 items run CALLAZA_m_PrepocetHodnot, which
 * walks the ItemIN/ItemOUT table from a stored procedure and rewrites dependent totals in both the
 * items and the row. Print reads the row, the hashtable and the descriptions, while XML save and
 * load run on STA threads that raise callaza_i_bThread so the form will not close.
 */
using System;
using System.Threading;
using System.Collections;
using System.Data;

using SAPbobsCOM;
using SAPbouiCOM;

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;


namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Every override below except the close handler hands the event to its base version after its
    /// own work. The close handler calls the base only when closing is allowed.
    /// </summary>
    public class CALLAZA_FDVZSRP7 : CALLAZA_Form
    {
        #region Members

        /// <summary>
        /// The add-on passed to the constructor. CALLAZA_p_AddOn and CALLAZA_p_Bussiness read
        /// through it.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;

        /// <summary>
        /// A reusable holder for localized texts from CALLAZA_Lang. It holds the CALLAZA_EODD
        /// prefix during load and the missing-directory message in the load thread.
        /// </summary>
        private string callaza_i_sErrMsg = String.Empty;

        /// <summary>
        /// Copied from the add-on in CALLAZA_m_LoadForm. Both save threads pass these copies to
        /// CALLAZA_m_GenerujVykaz as template and output directories.
        /// </summary>
        private string callaza_i_TemplateDir = "";
        private string callaza_i_OutputDir = "";
        /// <summary>
        /// Maps first-page item UIDs to string values for printing. Keys are added once by
        /// CALLAZA_m_PrvaStrana(true). Whether a UID is a key decides whether the validate, combo
        /// and click handlers write here or into callaza_i_drResultVykazZiSt.
        /// </summary>
        private Hashtable callaza_i_htPrvaStrana = new Hashtable();
        /// <summary>
        /// Becomes true only after the stored procedure returns without error. Until then each
        /// recalculation tries the load again.
        /// </summary>
        private bool callaza_i_bValuesPVZS;
        /// <summary>
        /// Taken from the parent on load and re-read from CALLAZA_HZAO by
        /// CALLAZA_m_PrvaStrana(false). It is handed to the printer and to both XML loaders.
        /// </summary>
        private bool callaza_i_bZaokruhlovanie;
        /// <summary>
        /// The full stored-procedure result. CALLAZA_m_PrepocetHodnot filters it by the ItemIN,
        /// ItemOUT and Operacia columns.
        /// </summary>
        private DataTable callaza_i_dtValuesPVZS;
        /// <summary>
        /// Same schema as callaza_i_dtValuesPVZS, keeping one row per run of equal values in column
        /// index 2. CALLAZA_m_LoadForm uses it to tell which row prefixes are outputs.
        /// </summary>
        private DataTable callaza_i_dtDistinctPVZS;

        /// <summary>
        /// Set only when the parent's full type name matches. Otherwise it stays null.
        /// </summary>
        private CALLAZA_FDPVZS callaza_i_clsFDPVZS;

        /// <summary>
        /// The template name taken from the parent's CALLAZA_p_TemplateVZS. It selects the
        /// description file, the "2009" texts and whether the CALLAZA_EM key exists.
        /// </summary>
        private string callaza_i_sTemplateVZS = "";
        /// <summary>
        /// Raised and cleared by the three worker methods. The close handler checks it.
        /// </summary>
        private bool callaza_i_bThread;
        /// <summary>
        /// Filled by ReadXml from "&lt;template&gt;_p.xml". Its "Popisy" table supplies item texts
        /// on load and goes to the printer.
        /// </summary>
        private DataSet callaza_i_dsUctyPopisy = new DataSet();
        /// <summary>
        /// Rows[0] of the parent's CALLAZA_p_ResultVZS. It is the same DataRow object, so every
        /// write here changes the parent's table too. It stays null when the parent has no result
        /// rows.
        /// </summary>
        private DataRow callaza_i_drResultVykazZiSt;

        #endregion

        #region Constructors

        /// <summary>
        /// callaza_i_clsAddOn is assigned before the parent lookup. A parent of any other type
        /// leaves callaza_i_clsFDPVZS null, and CALLAZA_m_LoadForm then loads nothing.
        /// </summary>
        public CALLAZA_FDVZSRP7(CALLAZA_AddOn callaza_a_clsAddOn, String callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            CALLAZA_m_SettingParentForms();
        }

        #endregion

        #region Functions

        private void CALLAZA_m_SettingParentForms()
        {
            // The parent is matched by full type name, so a subclass of CALLAZA_FDPVZS is not
            // recognised and the parent stays null.
            if (CALLAZA_p_ParentObject != null)
            {
                string callaza_l_typeOfParent = CALLAZA_p_ParentObject.GetType().FullName;
                if (callaza_l_typeOfParent == "CALLAZA.LEGVYKAZY.CALLAZA_FDPVZS")
                {
                    callaza_i_clsFDPVZS = (CALLAZA_FDPVZS)CALLAZA_p_ParentObject;
                }
            }
        }

        #endregion

        #region Properties

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Read through the add-on on every access rather than cached.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// CALLAZA_m_PrvaStrana, CALLAZA_m_PrepocetHodnot and CALLAZA_m_LoadVykazZSVV read this
        /// directly, so they need it to be set.
        /// </summary>
        public CALLAZA_FDPVZS CALLAZA_p_ParentFormFDPVZS
        {
            get { return callaza_i_clsFDPVZS; }
        }

        #endregion

        #region EventHandlers

        /// <summary>
        /// Items are filled before the base load handling runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Maps the page tabs to pane levels 1 to 7. The second page has two tabs (levels 2 and 3),
        /// so from the third page on the level is the page number plus one. Any error is shown in a
        /// message box, and the base call sits in finally so BubbleEvent, an out parameter, is
        /// assigned on every path.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FS1": // 1. strana
                        CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FS21": // 2. strana dolezite udaje
                        CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                    case "CALLAZA_FS22": // 2. strana konstantne symboly
                        CALLAZA_p_SboForm.PaneLevel = 3;
                        break;
                    case "CALLAZA_FS3": // 3. strana
                        CALLAZA_p_SboForm.PaneLevel = 4;
                        break;
                    case "CALLAZA_FS4": // 4. strana
                        CALLAZA_p_SboForm.PaneLevel = 5;
                        break;
                    case "CALLAZA_FS5": // 5. strana
                        CALLAZA_p_SboForm.PaneLevel = 6;
                        break;
                    case "CALLAZA_FS6": // 6. strana
                        CALLAZA_p_SboForm.PaneLevel = 7;
                        break;
                }
            }
            catch (Exception callaza_l_exc)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_exc.Message);
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        /// <summary>
        /// Runs after the press. Print works synchronously. The save and load buttons only start
        /// worker threads and return at once, so the base call here runs before their work ends.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BPRNT"://buttonPrint
                    CALLAZA_m_PrintVykazZS();
                    break;
                case "CALLAZA_BUS"://buttonSaveXMLVZS
                    CALLAZA_m_SaveVykazZS();
                    break;
                case "CALLAZA_BNS"://buttonSet
                    CALLAZA_m_LoadVykazZS();
                    break;
                case "CALLAZA_BUPO"://buttonSaveVV
                    CALLAZA_m_SaveVykazZSVV();
                    break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Precondition: callaza_i_drResultVykazZiSt must be set. Any changed item that is neither
        /// a CALLAZA_E0/E1 item nor a hashtable key must name a column of that row, because the
        /// DataRow indexer throws for an unknown column.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemChanged)
            {
                // IndexOf with start 0 matches the text anywhere in the UID. CALLAZA_E9 items,
                // which CALLAZA_m_LoadForm can also enable, fall to the else branch and are stored
                // without recalculation.
                if (pVal.ItemUID.IndexOf("CALLAZA_E0", 0) > -1 || pVal.ItemUID.IndexOf("CALLAZA_E1", 0) > -1)
                {
                    // The recalculation stores the edited value in the row itself.
                    CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                }
                else
                {
                    if (callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
                    {
                        // The hashtable receives CALLAZA_p_Value, while the row below receives
                        // CALLAZA_p_ValueConverted.
                        callaza_i_htPrvaStrana[pVal.ItemUID] = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
                    }
                    else
                    {
                        callaza_i_drResultVykazZiSt[pVal.ItemUID] = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted;
                    }
                }
            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// For hashtable keys the combo's description, not its value, becomes the printed text.
        /// Changes to other combos are not recorded here.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemChanged)
            {
                if (callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
                {
                    callaza_i_htPrvaStrana[pVal.ItemUID] = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ComboDescription;
                }
            }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Keeps the two option entries as opposite "1"/"0" strings on every click, whether or not
        /// ItemChanged is set. Both keys exist after CALLAZA_m_PrvaStrana(true), so the indexer
        /// only overwrites them.
        /// </summary>
        protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_OUZR":
                        callaza_i_htPrvaStrana["CALLAZA_OUZR"] = "1";
                        callaza_i_htPrvaStrana["CALLAZA_OUZM"] = "0";
                        break;
                    case "CALLAZA_OUZM":
                        callaza_i_htPrvaStrana["CALLAZA_OUZR"] = "0";
                        callaza_i_htPrvaStrana["CALLAZA_OUZM"] = "1";
                        break;
                }
            }
            base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// BubbleEvent starts true, so closing is allowed unless a worker is running. When closing
        /// is blocked, the base handler is not called at all.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            try
            {
                // Callaza_i_bThread is set inside the worker, not before Start. A close right
                // after the click can still pass this check.
                if (callaza_i_bThread == true)
                {
                    BubbleEvent = false;
                }
            }
            catch { }

            if (BubbleEvent == true)
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region Methods

        /// <summary>
        /// LoadForm
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            // The order of steps matters. CALLAZA_m_PrvaStrana(true) sets callaza_i_sTemplateVZS,
            // which the description-file path below needs. CALLAZA_m_PrvaStrana(false) runs last
            // to pick up the texts written in between. The description part runs even when the
            // parent has no result rows, and in that case callaza_i_drResultVykazZiSt stays null.
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // These directories are captured once. Later changes to the add-on paths do not
                // reach the save threads.
                callaza_i_TemplateDir = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                // Without a CALLAZA_FDPVZS parent nothing is loaded and every field stays empty.
                if (CALLAZA_p_ParentFormFDPVZS != null)
                {
                    // Must run only once per form, since it adds hashtable keys.
                    CALLAZA_m_PrvaStrana(true);

                    if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS != null && CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS.Rows.Count > 0)
                    {
                        // The dependency table is fetched here only when updates are allowed.
                        // Otherwise callaza_i_dtDistinctPVZS stays null, and the non-"Y" branch
                        // below enables nothing.
                        if (callaza_i_bValuesPVZS == false && CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena == true)
                        {
                            CALLAZA_m_GetValuesPVZS(CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS);
                        }

                        callaza_i_drResultVykazZiSt = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS.Rows[0];

                        // Only columns with an item of the same UID are shown. ToString turns
                        // DBNull into an empty string.
                        foreach (DataColumn callaza_l_colres in callaza_i_drResultVykazZiSt.Table.Columns)
                        {
                            if (CALLAZA_p_Items.CALLAZA_m_Contains(callaza_l_colres.ColumnName))
                            {
                                CALLAZA_p_Items[callaza_l_colres.ColumnName].CALLAZA_p_ValueConverted = callaza_i_drResultVykazZiSt[callaza_l_colres.ColumnName].ToString();

                                // The enable and visibility rules apply only to columns whose
                                // names contain CALLAZA_E0, CALLAZA_E1 or CALLAZA_E9.
                                if (callaza_l_colres.ColumnName.IndexOf("CALLAZA_E0", 0) > -1 || callaza_l_colres.ColumnName.IndexOf("CALLAZA_E1", 0) > -1 ||
                                   callaza_l_colres.ColumnName.IndexOf("CALLAZA_E9", 0) > -1)
                                {
                                    if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena == true)
                                    {
                                        // With "Y" every such cell is enabled. Otherwise only
                                        // cells whose 12-character prefix is not an ItemOUT are
                                        // enabled, so cells that hold computed totals stay as
                                        // designed. Example: a column named CALLAZA_E0121 has
                                        // prefix CALLAZA_E012 and is enabled only if no distinct
                                        // row has that ItemOUT.
                                        if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                        {
                                            CALLAZA_p_Items[callaza_l_colres.ColumnName].CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena;
                                        }
                                        else
                                        {
                                            if (callaza_i_dtDistinctPVZS != null && callaza_i_dtDistinctPVZS.Rows.Count > 0)
                                            {
                                                if (callaza_i_dtDistinctPVZS.Select("ItemOUT ='" + callaza_l_colres.ColumnName.Substring(0, 12) + "'").Length == 0)
                                                {
                                                    CALLAZA_p_Items[callaza_l_colres.ColumnName].CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena;
                                                }
                                            }
                                        }
                                    }

                                    // The last character of the column name picks the value
                                    // column. Columns 3 and 4 appear when CALLAZA_p_FiremnaMena is
                                    // set, and are widened to 178 when they are the only extra
                                    // columns.
                                    if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                                    {
                                        string s = callaza_l_colres.ColumnName.Substring(callaza_l_colres.ColumnName.Length - 1, 1);
                                        if (s == "3" || s == "4")
                                        {
                                            CALLAZA_p_Items[callaza_l_colres.ColumnName].CALLAZA_p_SboItem.Visible = true;
                                            if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena == false)
                                            {
                                                CALLAZA_p_Items[callaza_l_colres.ColumnName].CALLAZA_p_SboItem.Width = 178;
                                            }
                                        }
                                    }

                                    // Columns 9 and A appear when CALLAZA_p_SystemovaMena is set.
                                    // Without CALLAZA_p_FiremnaMena they are moved 90 left and
                                    // widened to 178, taking the place of the hidden 3/4 columns.
                                    if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                                    {
                                        string s = callaza_l_colres.ColumnName.Substring(callaza_l_colres.ColumnName.Length - 1, 1);
                                        if (s == "9" || s == "A")
                                        {
                                            CALLAZA_p_Items[callaza_l_colres.ColumnName].CALLAZA_p_SboItem.Visible = true;
                                            if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena == false)
                                            {
                                                CALLAZA_p_Items[callaza_l_colres.ColumnName].CALLAZA_p_SboItem.Left = CALLAZA_p_Items[callaza_l_colres.ColumnName].CALLAZA_p_SboItem.Left - 90;
                                                CALLAZA_p_Items[callaza_l_colres.ColumnName].CALLAZA_p_SboItem.Width = 178;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // With CALLAZA_p_SystemovaMena set, all four action buttons end up
                        // disabled by this block and the next one, so XML save, XML load and print
                        // are available only without it.
                        if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                        {
                            CALLAZA_p_Items["CALLAZA_BUPO"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items["CALLAZA_BUS"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items["CALLAZA_BNS"].CALLAZA_p_SboItem.Enabled = false;
                        }

                        if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                        {
                            CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = false;
                        }

                        // The CALLAZA_EM31/32/41/42 items follow the same flags. Both flags show
                        // all four, CALLAZA_p_SystemovaMena alone shows the "2" pair, and
                        // CALLAZA_p_FiremnaMena alone shows and widens the "1" pair. With neither
                        // flag none is made visible here.
                        if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena && CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                        {
                            CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Visible = true;
                        }
                        else
                        {
                            if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                            {
                                CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Visible = true;
                                CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Visible = true;
                            }

                            if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                            {
                                CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Visible = true;
                                CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Visible = true;
                                CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Width = 178;
                                CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Width = 178;
                            }
                        }

                        // When the parent's CALLAZA_p_UdajePO is "3" and it names a file, the
                        // "_VV" data is loaded at once on this thread, unlike the button load,
                        // which uses a worker.
                        if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_UdajePO == "3" && !CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_File.Equals(String.Empty))
                        {
                            CALLAZA_m_LoadVykazZSVV();
                        }

                        CALLAZA_p_SboForm.PaneLevel = 1;
                    }

                    // The path is the templates directory, joined without a separator, plus the
                    // template name with "2009" replaced by "2007" and "_p.xml". So
                    // vykazZiStROPO2009sk_1 reads vykazZiStROPO2007sk_1_p.xml. The file must
                    // contain a "Popisy" table.
                    callaza_i_dsUctyPopisy.ReadXml(CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath + callaza_i_sTemplateVZS.Replace("2009", "2007") + "_p.xml");
                    foreach (DataRow callaza_l_drPopis in callaza_i_dsUctyPopisy.Tables["Popisy"].Rows)
                    {
                        string uct = callaza_l_drPopis["UcetItem"].ToString();
                        string pop = callaza_l_drPopis["PopisItem"].ToString();

                        // An empty UcetItem or PopisItem skips that part. A non-empty one must
                        // name an item on this form.
                        if (uct != "")
                        {
                            CALLAZA_p_Items[uct].CALLAZA_p_Value = callaza_l_drPopis["Ucet"].ToString();
                        }
                        if (pop != "")
                        {
                            CALLAZA_p_Items[pop].CALLAZA_p_Value = callaza_l_drPopis["Popis"].ToString();
                        }
                    }
                    // Each load appends the suffix to whatever CALLAZA_EOM1 already holds at that
                    // point.
                    if (callaza_i_clsFDPVZS.CALLAZA_p_Stredisko != "")
                    {
                        CALLAZA_p_Items["CALLAZA_EOM1"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_EOM1"].CALLAZA_p_Value + " - Stredisko: " + callaza_i_clsFDPVZS.CALLAZA_p_StrediskoPopis;
                    }

                    // The first-page snapshot is refreshed after descriptions and the cost-centre
                    // suffix change CALLAZA_EOM1.
                    CALLAZA_m_PrvaStrana(false);
                    CALLAZA_p_SboForm.PaneLevel = 1;
                }
            }
            catch (Exception callaza_l_exc)
            {
                // Exceptions go up to the load event caller. Items set before the failure keep
                // their new values.
                throw callaza_l_exc;
            }
        }
        
        /// <summary>
        /// Loads the dependency table used by CALLAZA_m_LoadForm and CALLAZA_m_PrepocetHodnot. Each
        /// row links an input row prefix (ItemIN) to an output prefix (ItemOUT) with an Operacia
        /// sign.
        /// </summary>
        private void CALLAZA_m_GetValuesPVZS(string callaza_a_sTemplateVZS)
        {
            try
            {
                ArrayList callaza_l_alZadane = new ArrayList();
                DataRow[] callaza_l_arrDataRows;
                string callaza_l_sItemOUT = "";

                callaza_l_alZadane.Add(callaza_a_sTemplateVZS);

                // The template name is the only procedure parameter. On error the message is shown
                // and callaza_i_bValuesPVZS stays false, so the load is tried again on the next
                // edit.
                CALLAZA.Base.StoredProcs.CALLAZA_ResultSP callaza_l_srKonstanty = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure(
                        "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_vykazZiSt2003sk_1_Ptab", callaza_l_alZadane, false);

                if (callaza_l_srKonstanty.CALLAZA_p_IsError == false)
                {
                    callaza_i_dtValuesPVZS = callaza_l_srKonstanty.CALLAZA_p_ResultTable;
                    // Clone copies only the schema, so the distinct table starts empty.
                    callaza_i_dtDistinctPVZS = callaza_i_dtValuesPVZS.Clone();

                    // Only adjacent duplicates collapse, so the result relies on the procedure's
                    // row order. Example: column-2 values X, X, Y, X give three rows X, Y, X.
                    // Because the tracker starts as "", a first row whose value is empty is
                    // skipped.
                    callaza_l_arrDataRows = callaza_i_dtValuesPVZS.Select();
                    for (int i = 0; i < callaza_l_arrDataRows.Length; i++)
                    {
                        if (callaza_l_sItemOUT != callaza_l_arrDataRows[i].ItemArray[2].ToString())
                        {
                            callaza_i_dtDistinctPVZS.ImportRow(callaza_l_arrDataRows[i]);
                            callaza_l_sItemOUT = callaza_l_arrDataRows[i].ItemArray[2].ToString();
                        }
                    }
                    // Set only on success, so a failed load is tried again on the next
                    // recalculation.
                    callaza_i_bValuesPVZS = true;
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_srKonstanty.CALLAZA_p_ErrorDescription);
                }
            }
            catch (Exception callaza_l_exc)
            {
                throw callaza_l_exc;
            }
        }

        /// <summary>
        /// Mirrors the first-page header fields into callaza_i_htPrvaStrana, which printing uses.
        /// With true it fills the fields from the parent and adds the keys. Hashtable.Add throws on
        /// duplicates, so the true branch may run only once per form. With false it reads the
        /// current field values back into the existing keys.
        /// </summary>
        private void CALLAZA_m_PrvaStrana(bool callaza_a_bLoadForm)
        {
            if (callaza_a_bLoadForm == true)
            {
                // The template comes from the parent and is shown read-only.
                // CALLAZA_m_ThreadLoadVykazZS briefly enables it.
                CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS;
                CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = false;
                callaza_i_sTemplateVZS = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                callaza_i_bZaokruhlovanie = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie;
                // Stored as "TRUE" or "FALSE". The false branch below treats only the exact text
                // "Y" as true.
                CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_Value = callaza_i_bZaokruhlovanie.ToString().ToUpper();
                // These four header values are copied from the parent's items of the same UIDs,
                // then mirrored into the hashtable.
                CALLAZA_p_Items["CALLAZA_CMOO"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_CMOO"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value;
                callaza_i_htPrvaStrana.Add("CALLAZA_CMOO", CALLAZA_p_Items["CALLAZA_CMOO"].CALLAZA_p_Value);
                callaza_i_htPrvaStrana.Add("CALLAZA_CROO", CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_Value);
                callaza_i_htPrvaStrana.Add("CALLAZA_CMOD", CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value);
                callaza_i_htPrvaStrana.Add("CALLAZA_CROD", CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value);
            }
            else
            {
                callaza_i_bZaokruhlovanie = CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_Value == "Y" ? true : false;
                callaza_i_htPrvaStrana["CALLAZA_CMOO"] = CALLAZA_p_Items["CALLAZA_CMOO"].CALLAZA_p_Value;
                callaza_i_htPrvaStrana["CALLAZA_CROO"] = CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_Value;
                callaza_i_htPrvaStrana["CALLAZA_CMOD"] = CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value;
                callaza_i_htPrvaStrana["CALLAZA_CROD"] = CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value;
            }

            if (callaza_a_bLoadForm == true)
            {
                // The parent's CALLAZA_CUZ value "2" selects CALLAZA_OUZM, and any other value
                // selects CALLAZA_OUZR. The hashtable then records the Selected state of both
                // buttons as "1" or "0".
                string strOUCT = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_CUZ"].CALLAZA_p_Value;
                if (strOUCT == "2")
                {
                    CALLAZA_p_Items["CALLAZA_OUZM"].CALLAZA_p_SboOptionButton.Selected = true;
                }
                else
                {
                    CALLAZA_p_Items["CALLAZA_OUZR"].CALLAZA_p_SboOptionButton.Selected = true;
                }
                callaza_i_htPrvaStrana.Add("CALLAZA_OUZR", CALLAZA_p_Items["CALLAZA_OUZR"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0");
                callaza_i_htPrvaStrana.Add("CALLAZA_OUZM", CALLAZA_p_Items["CALLAZA_OUZM"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0");
            }
            else
            {
                callaza_i_htPrvaStrana["CALLAZA_OUZR"] = CALLAZA_p_Items["CALLAZA_OUZR"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0";
                callaza_i_htPrvaStrana["CALLAZA_OUZM"] = CALLAZA_p_Items["CALLAZA_OUZM"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0";
            }

            if (callaza_a_bLoadForm == true)
            {
                // The localized prefix is followed by the caption of the parent option that
                // CALLAZA_p_iTypOdDo names. Any value other than 1, 2 or 3 leaves CALLAZA_EODD
                // unchanged, but its key is still added.
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_02");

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

                callaza_i_htPrvaStrana.Add("CALLAZA_EODD", CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value);
            }
            else
            {
                callaza_i_htPrvaStrana["CALLAZA_EODD"] = CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value;
            }

            if (callaza_a_bLoadForm == true)
            {
                // These keys take whatever the form's own items hold at load time, not values from
                // the parent.
                callaza_i_htPrvaStrana.Add("CALLAZA_CD", CALLAZA_p_Items["CALLAZA_CD"].CALLAZA_p_Value);
                callaza_i_htPrvaStrana.Add("CALLAZA_CM", CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value);
                callaza_i_htPrvaStrana.Add("CALLAZA_CR", CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value);

                callaza_i_htPrvaStrana.Add("CALLAZA_EOM2", CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value);
                // CALLAZA_EM exists only for this template, so its key is added and updated only
                // when this template is active.
                if (this.callaza_i_sTemplateVZS == "vykazZiStROPO2007sk_1")
                {
                    callaza_i_htPrvaStrana.Add("CALLAZA_EM", CALLAZA_p_Items["CALLAZA_EM"].CALLAZA_p_Value);
                }
                callaza_i_htPrvaStrana.Add("CALLAZA_CDZ", CALLAZA_p_Items["CALLAZA_CDZ"].CALLAZA_p_Value);
                callaza_i_htPrvaStrana.Add("CALLAZA_CMZ", CALLAZA_p_Items["CALLAZA_CMZ"].CALLAZA_p_Value);
                callaza_i_htPrvaStrana.Add("CALLAZA_CRZ", CALLAZA_p_Items["CALLAZA_CRZ"].CALLAZA_p_Value);
            }
            else
            {
                callaza_i_htPrvaStrana["CALLAZA_CD"] = CALLAZA_p_Items["CALLAZA_CD"].CALLAZA_p_Value;
                callaza_i_htPrvaStrana["CALLAZA_CM"] = CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value;
                callaza_i_htPrvaStrana["CALLAZA_CR"] = CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value;

                callaza_i_htPrvaStrana["CALLAZA_EOM2"] = CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value;
                if (this.callaza_i_sTemplateVZS == "vykazZiStROPO2007sk_1")
                {
                    callaza_i_htPrvaStrana["CALLAZA_EM"] = CALLAZA_p_Items["CALLAZA_EM"].CALLAZA_p_Value;
                }
                callaza_i_htPrvaStrana["CALLAZA_CDZ"] = CALLAZA_p_Items["CALLAZA_CDZ"].CALLAZA_p_Value;
                callaza_i_htPrvaStrana["CALLAZA_CMZ"] = CALLAZA_p_Items["CALLAZA_CMZ"].CALLAZA_p_Value;
                callaza_i_htPrvaStrana["CALLAZA_CRZ"] = CALLAZA_p_Items["CALLAZA_CRZ"].CALLAZA_p_Value;
            }

            if (callaza_a_bLoadForm == true)
            {
                // Four localized texts are possible. Templates containing "2009" replace the first
                // choice with texts 07 or 04, each depending on the parent's
                // CALLAZA_p_Zaokruhlovanie.
                if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie == true)
                {
                    CALLAZA_p_Items["CALLAZA_EZAO"].CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(
                            CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_06");
                }
                else
                {
                    CALLAZA_p_Items["CALLAZA_EZAO"].CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(
                            CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_05");
                }

                if (this.callaza_i_sTemplateVZS.IndexOf("2009") > -1)
                {
                    if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie == true)
                    {
                        CALLAZA_p_Items["CALLAZA_EZAO"].CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(
                                CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_07");
                    }
                    else
                    {
                        CALLAZA_p_Items["CALLAZA_EZAO"].CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(
                                CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_04");
                    }
                }
                callaza_i_htPrvaStrana.Add("CALLAZA_EZAO", CALLAZA_p_Items["CALLAZA_EZAO"].CALLAZA_p_Value);
            }
            else
            {
                callaza_i_htPrvaStrana["CALLAZA_EZAO"] = CALLAZA_p_Items["CALLAZA_EZAO"].CALLAZA_p_Value;
            }

            // EOM1 uses the indexer rather than Add, because CALLAZA_m_LoadForm appends the
            // cost-centre suffix after the first call.
            callaza_i_htPrvaStrana["CALLAZA_EOM1"] = CALLAZA_p_Items["CALLAZA_EOM1"].CALLAZA_p_Value;
        }

        /// <summary>
        /// Runs synchronously on the event thread. The printer gets the current template,
        /// callaza_i_bZaokruhlovanie, the row, the header hashtable and the "Popisy" table. The
        /// finally block clears the status bar even when printing fails.
        /// </summary>
        private void CALLAZA_m_PrintVykazZS()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(
                    CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"),
                        BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Success);

                // A new printer object is built for each print, so no printer state carries over
                // between prints.
                CALLAZA_TlacVykazZiStROPO7 callaza_l_clsTlac = new CALLAZA_TlacVykazZiStROPO7(CALLAZA_p_Bussiness);

                callaza_l_clsTlac.CALLAZA_p_TemplateVZS = this.callaza_i_sTemplateVZS;
                callaza_l_clsTlac.CALLAZA_p_Zaokruhlovanie = this.callaza_i_bZaokruhlovanie;

                callaza_l_clsTlac.CALLAZA_m_TlacVykazZiStROPO7(this.callaza_i_drResultVykazZiSt,
                    this.callaza_i_htPrvaStrana, this.callaza_i_dsUctyPopisy.Tables["Popisy"]);
            }
            catch (Exception callaza_l_exc)
            {
                throw callaza_l_exc;
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("",
                    BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// SetApartmentState must be called before Start. Only errors from creating or starting the
        /// thread reach this catch, because the worker handles its own.
        /// </summary>
        private void CALLAZA_m_SaveVykazZS()
        {
            try
            {
                Thread callaza_l_trdWorkList = new Thread(CALLAZA_m_ThreadSaveVykazZS);
                callaza_l_trdWorkList.SetApartmentState(ApartmentState.STA);
                callaza_l_trdWorkList.Start();
            }
            catch (Exception callaza_l_exc)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveVykazZS :: " + callaza_l_exc.Message);
            }
        }
        /// <summary>
        /// Generates the XML using the template name currently in CALLAZA_ESAB, not
        /// callaza_i_sTemplateVZS. The form itself is passed, so the generator reads item values
        /// directly.
        /// </summary>
        private void CALLAZA_m_ThreadSaveVykazZS()
        {
            try
            {
                this.callaza_i_bThread = true;
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_SaveVykazZS_01"),
                    BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Success);

                CALLAZA_Vykazy callaza_l_Vykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                callaza_l_Vykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this,
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, this.callaza_i_TemplateDir,
                    this.callaza_i_OutputDir, "", true, false);
            }
            catch (Exception callaza_l_exc)
            {
                CALLAZA_p_SboApplication.MessageBox(
                    CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveVykazZS :: " + callaza_l_exc.Message, 1,
                    CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            finally
            {
                // The flag is cleared in finally, so a failed save does not keep the form from
                // closing.
                this.callaza_i_bThread = false;

                CALLAZA_p_SboApplication.StatusBar.SetText("",
                    BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Same thread pattern as CALLAZA_m_SaveVykazZS, but the worker writes the "_VV" variant.
        /// </summary>
        private void CALLAZA_m_SaveVykazZSVV()
        {
            try
            {
                Thread callaza_l_trdWorkList = new Thread(CALLAZA_m_ThreadSaveVykazZSVV);
                callaza_l_trdWorkList.SetApartmentState(ApartmentState.STA);
                callaza_l_trdWorkList.Start();
            }
            catch (Exception callaza_l_exc)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveVykazZSVV :: " + callaza_l_exc.Message);
            }
        }
        private void CALLAZA_m_ThreadSaveVykazZSVV()
        {
            // The "_VV" template variant is the one CALLAZA_m_LoadVykazZSVV reads. Unlike the
            // other save, this one shows no status text.
            string callaza_l_sTemplateVZSVV = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";

            try
            {
                this.callaza_i_bThread = true;

                CALLAZA_Vykazy callaza_l_Vykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                callaza_l_Vykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this,
                    callaza_l_sTemplateVZSVV, this.callaza_i_TemplateDir,
                    this.callaza_i_OutputDir, "", true, false);
            }
            catch (Exception callaza_l_exc)
            {
                CALLAZA_p_SboApplication.MessageBox(
                    CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveVykazZSVV :: " + callaza_l_exc.Message, 1,
                        CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            finally
            {
                this.callaza_i_bThread = false;
            }
        }

        /// <summary>
        /// Returns as soon as the thread starts. The file choice and the load happen on the worker.
        /// </summary>
        private void CALLAZA_m_LoadVykazZS()
        {
            try
            {
                Thread callaza_l_trdWorkList = new Thread(CALLAZA_m_ThreadLoadVykazZS);    // vytvor vlakno
                callaza_l_trdWorkList.SetApartmentState(ApartmentState.STA);
                callaza_l_trdWorkList.Start();                                   // spusti vlakno

            }
            catch (Exception callaza_l_exc)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadVykazZS :: " + callaza_l_exc.Message);
            }
        }
        /// <summary>
        /// Picks the start folder for the file dialog. An empty output directory falls back to the
        /// reports directory. A configured directory is used only if it exists; otherwise a message
        /// replaces "%par1%" with the path, no file is chosen, and nothing is loaded.
        /// </summary>
        private void CALLAZA_m_ThreadLoadVykazZS()
        {
            string callaza_l_FileFD = String.Empty;
            string callaza_l_File = String.Empty;
            try
            {
                this.callaza_i_bThread = true;

                callaza_l_FileFD = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

                if (callaza_l_FileFD.Equals(String.Empty))
                {
                    callaza_l_File = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath,
                                CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_FileFD))
                    {
                        callaza_l_File = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_l_FileFD + "\\",
                                CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                    }
                    else
                    {
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_l_FileFD));
                    }
                }

                // An empty result from the dialog skips the load, but the finally block still runs
                // its item clicks and clean-up.
                if (!callaza_l_File.Equals(String.Empty))
                {
                    // Switches to page 1 and enables CALLAZA_ESAB only for the load. The finally
                    // block disables it again.
                    this.CALLAZA_p_Items["CALLAZA_FS1"].CALLAZA_m_Click();
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = true;
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_m_Click();

                    CALLAZA_p_SboApplication.StatusBar.SetText(
                        CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadVykazZS_01"),
                            BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Success);

                    CALLAZA_Vykazy callaza_l_Vykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                    // The loader gets callaza_i_bZaokruhlovanie with
                    // CALLAZA_p_ZaokruhlovanieKontrola set, and uses the template text from
                    // CALLAZA_ESAB.
                    callaza_l_Vykaz.CALLAZA_p_Zaokruhlovanie = this.callaza_i_bZaokruhlovanie;
                    callaza_l_Vykaz.CALLAZA_p_ZaokruhlovanieKontrola = true;
                    callaza_l_Vykaz.CALLAZA_m_LoadVykaz(this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_l_File);

                    // After the loader writes the items, the hashtable and
                    // callaza_i_bZaokruhlovanie are refreshed from them. Then each item whose UID
                    // is a row column copies its converted value into the shared row.
                    CALLAZA_m_PrvaStrana(false);

                    foreach (CALLAZA_Item callaza_l_clsItem in this.CALLAZA_p_Items)
                    {
                        if (callaza_i_drResultVykazZiSt.Table.Columns.Contains(callaza_l_clsItem.CALLAZA_p_ItemUID))
                        {
                            callaza_i_drResultVykazZiSt[callaza_l_clsItem.CALLAZA_p_ItemUID] = callaza_l_clsItem.CALLAZA_p_ValueConverted;
                        }
                    }
                }
            }
            catch (Exception callaza_l_exc)
            {
                CALLAZA_p_SboApplication.MessageBox(
                    CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadVykazZS :: " + callaza_l_exc.Message, 1,
                        CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            finally
            {
                // Clearing the flag first lets the form close even if the clean-up clicks below
                // throw.
                this.callaza_i_bThread = false;

                this.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();
                this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = false;
                this.CALLAZA_p_SboForm.Update();

                CALLAZA_p_SboApplication.StatusBar.SetText("",
                    BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Runs on the caller's thread and reads the parent's CALLAZA_p_File with the "_VV"
        /// template. It does not refresh the hashtable, but when called from CALLAZA_m_LoadForm the
        /// later CALLAZA_m_PrvaStrana(false) does.
        /// </summary>
        private void CALLAZA_m_LoadVykazZSVV()
        {
            string callaza_l_sTemplateVZSVV = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";
            try
            {
                string callaza_l_File = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_File;

                this.CALLAZA_p_Items["CALLAZA_FS1"].CALLAZA_m_Click();
                // The form stays frozen while the loader writes many items. The finally block
                // unfreezes it even if the load throws.
                this.CALLAZA_p_SboForm.Freeze(true);

                CALLAZA_Vykazy callaza_l_Vykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                callaza_l_Vykaz.CALLAZA_p_Zaokruhlovanie = this.callaza_i_bZaokruhlovanie;
                callaza_l_Vykaz.CALLAZA_p_ZaokruhlovanieKontrola = true;
                callaza_l_Vykaz.CALLAZA_m_LoadVykaz(this, callaza_l_sTemplateVZSVV, callaza_l_File);

                // The loader may change callaza_i_bZaokruhlovanie; it is written back as
                // "TRUE"/"FALSE", which CALLAZA_m_PrvaStrana(false) reads as false.
                this.CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_Value = callaza_i_bZaokruhlovanie.ToString().ToUpper();

                // Copies every loaded item that has a matching column back into the shared row, as
                // the threaded load does.
                foreach (CALLAZA_Item callaza_l_clsItem in this.CALLAZA_p_Items)
                {
                    if (callaza_i_drResultVykazZiSt.Table.Columns.Contains(callaza_l_clsItem.CALLAZA_p_ItemUID))
                    {
                        callaza_i_drResultVykazZiSt[callaza_l_clsItem.CALLAZA_p_ItemUID] = callaza_l_clsItem.CALLAZA_p_ValueConverted;
                    }
                }
            }
            catch (Exception callaza_l_exc)
            {
                throw callaza_l_exc;
            }
            finally
            {
                this.CALLAZA_p_SboForm.Freeze(false);
                this.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();
                this.CALLAZA_p_SboForm.Update();
            }
        }

        /// <summary>
        /// The last UID character picks the value column and the first 12 characters give the row
        /// prefix. The edited value goes into the row first. For column 1 or 2 of a row that is no
        /// ItemOUT, that row's own total is refreshed. Then totals spread breadth-first: each pass
        /// finds outputs fed by the current prefixes, recomputes them from all their inputs, and
        /// queues them for the next pass.
        /// </summary>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            ArrayList callaza_l_arrD = new ArrayList();
            ArrayList callaza_l_arrItems = new ArrayList();
            // Example: CALLAZA_E0121 gives column "1" and prefix CALLAZA_E012.
            string callaza_l_strZ = callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);
            string callaza_l_strItem = "";
            // callaza_l_dCastka9 sums the edited column and callaza_l_dCastka4 sums the companion
            // column chosen below.
            double callaza_l_dCastka9 = 0;
            double callaza_l_dCastka4 = 0;
            string callaza_l_sZ1 = String.Empty;
            // Tracks whether the finally block still has to unfreeze the form.
            bool callaza_l_bFreeze = false;
            try
            {
                // If the load fails, callaza_i_dtValuesPVZS can stay null, and then only the
                // edited value is stored below.
                if (this.callaza_i_bValuesPVZS == false)
                {
                    CALLAZA_m_GetValuesPVZS(CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS);
                }
                callaza_i_drResultVykazZiSt[callaza_a_sItemUID] = CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_ValueConverted;

                if (callaza_i_dtValuesPVZS != null && callaza_i_dtValuesPVZS.Rows.Count > 0)
                {
                    CALLAZA_p_SboApplication.StatusBar.SetText(
                        CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"),
                            BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Success);

                    // If anything throws, the finally block releases the freeze.
                    CALLAZA_p_SboForm.Freeze(true);
                    callaza_l_bFreeze = true;

                    // Edits in any other column still freeze and unfreeze the form but recalculate
                    // nothing.
                    if (callaza_l_strZ == "1" || callaza_l_strZ == "2" || callaza_l_strZ == "3" || callaza_l_strZ == "4" || callaza_l_strZ == "9" || callaza_l_strZ == "A")
                    {
                        // Item UIDs are a 12-character row prefix followed by one column
                        // character. The prefix is what ItemIN and ItemOUT in the PVZS table refer
                        // to.
                        callaza_l_arrD.Add(callaza_a_sItemUID.Substring(0, 12));

                        // The row's own total comes from columns 1 and 2. Example: 100 and 50 put
                        // 150 into column 3 with CALLAZA_p_FiremnaMena, otherwise into column 9.
                        if (callaza_l_strZ == "1" || callaza_l_strZ == "2")
                        {
                            if (callaza_i_dtValuesPVZS.Select("ItemOUT='" + callaza_l_arrD[0].ToString() + "'").Length == 0)
                            {
                                if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                                {
                                    callaza_l_dCastka9 = this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_a_sItemUID.Substring(0, 12) + "1"].CALLAZA_p_ValueConverted) +
                                            this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_a_sItemUID.Substring(0, 12) + "2"].CALLAZA_p_ValueConverted);

                                    CALLAZA_p_Items[callaza_a_sItemUID.Substring(0, 12) + "3"].CALLAZA_p_ValueConverted = callaza_l_dCastka9.ToString();
                                    callaza_i_drResultVykazZiSt[callaza_a_sItemUID.Substring(0, 12) + "3"] = callaza_l_dCastka9;
                                }
                                else
                                {
                                    callaza_l_dCastka9 = this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_a_sItemUID.Substring(0, 12) + "1"].CALLAZA_p_ValueConverted) +
                                            this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_a_sItemUID.Substring(0, 12) + "2"].CALLAZA_p_ValueConverted);

                                    CALLAZA_p_Items[callaza_a_sItemUID.Substring(0, 12) + "9"].CALLAZA_p_ValueConverted = callaza_l_dCastka9.ToString();
                                    callaza_i_drResultVykazZiSt[callaza_a_sItemUID.Substring(0, 12) + "9"] = callaza_l_dCastka9;
                                }
                            }
                        }

                        // This picks the companion column that receives absolute-value totals.
                        // Company currency maps 1/2/3 to "3", system currency maps 1/2/9 to "9",
                        // and "4" and "A" map to themselves. With no match it stays empty, and the
                        // lookup then uses the bare 12-character prefix.
                        if ((callaza_l_strZ == "1" || callaza_l_strZ == "2" || callaza_l_strZ == "3") && CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                        {
                            callaza_l_sZ1 = "3";
                        }
                        else if ((callaza_l_strZ == "1" || callaza_l_strZ == "2" || callaza_l_strZ == "9") && CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                        {
                            callaza_l_sZ1 = "9";
                        }
                        else if (callaza_l_strZ == "4")
                        {
                            callaza_l_sZ1 = "4";
                        }
                        else if (callaza_l_strZ == "A")
                        {
                            callaza_l_sZ1 = "A";
                        }

                        // Each pass replaces the input prefixes with the outputs it just
                        // recomputed. The loop ends only when a pass queues nothing, so no chain
                        // of ItemIN/ItemOUT rows may lead back to an earlier prefix.
                        while (callaza_l_arrD.Count > 0)
                        {
                            foreach (object callaza_l_strD in callaza_l_arrD)
                            {
                                // An output fed by several queued prefixes is recomputed once for
                                // each of them, with the same result each time.
                                foreach (DataRow callaza_l_drsuma in callaza_i_dtValuesPVZS.Select("ItemIN='" + callaza_l_strD.ToString() + "'"))
                                {
                                    // CALLAZA_E994 and CALLAZA_E995 are recomputed here but never
                                    // queued as inputs for a further pass, so nothing above them
                                    // is recalculated from them.
                                    if (callaza_l_drsuma["ItemOUT"].ToString() != "CALLAZA_E994" && callaza_l_drsuma["ItemOUT"].ToString() != "CALLAZA_E995")
                                    {
                                        callaza_l_arrItems.Add(callaza_l_drsuma["ItemOUT"]);
                                    }

                                    // The output cell is the ItemOUT prefix plus the edited column
                                    // character, so the result lands in the same column that was
                                    // edited.
                                    callaza_l_strItem = callaza_l_drsuma["ItemOUT"].ToString() + callaza_l_strZ;
                                    callaza_l_dCastka9 = 0;

                                    // The output is always rebuilt from all of its inputs, not
                                    // adjusted by the change. Example: inputs P with "+" and Q
                                    // with "-" holding 100 and 30 give 70. Operacia values other
                                    // than "+" and "-" are ignored.
                                    foreach (DataRow callaza_l_drdpvzs in callaza_i_dtValuesPVZS.Select("ItemOUT='" + callaza_l_drsuma["ItemOUT"].ToString() + "'"))
                                    {
                                        if (callaza_l_drdpvzs["Operacia"].ToString() == "+")
                                        {
                                            // For CALLAZA_E994 and CALLAZA_E995, added inputs are
                                            // summed by absolute value, so a negative input still
                                            // raises the total. Example: inputs -30 and 50 give
                                            // 80, not 20.
                                            if (callaza_l_drsuma["ItemOUT"].ToString() == "CALLAZA_E994" || callaza_l_drsuma["ItemOUT"].ToString() == "CALLAZA_E995")
                                            {
                                                callaza_l_dCastka9 += Math.Abs(this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_drdpvzs["ItemIN"].ToString() + callaza_l_strZ].CALLAZA_p_ValueConverted));
                                                callaza_l_dCastka4 += Math.Abs(this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_drdpvzs["ItemIN"].ToString() + callaza_l_sZ1].CALLAZA_p_ValueConverted));
                                            }
                                            else
                                            {
                                                callaza_l_dCastka9 += this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_drdpvzs["ItemIN"].ToString() + callaza_l_strZ].CALLAZA_p_ValueConverted);
                                                callaza_l_dCastka4 += this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_drdpvzs["ItemIN"].ToString() + callaza_l_sZ1].CALLAZA_p_ValueConverted);
                                            }
                                        }
                                        else if (callaza_l_drdpvzs["Operacia"].ToString() == "-")
                                        {
                                            callaza_l_dCastka9 -= this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_drdpvzs["ItemIN"].ToString() + callaza_l_strZ].CALLAZA_p_ValueConverted);
                                            // Callaza_l_dCastka4 is only reset when the companion
                                            // column differs from the edited one. When they match,
                                            // the running value carries into the next output row.
                                            callaza_l_dCastka4 -= this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_drdpvzs["ItemIN"].ToString() + callaza_l_sZ1].CALLAZA_p_ValueConverted);
                                        }
                                    }

                                    // The item and the shared row get the same total, so printing
                                    // and XML save see it.
                                    CALLAZA_p_Items[callaza_l_strItem].CALLAZA_p_ValueConverted = callaza_l_dCastka9.ToString();
                                    callaza_i_drResultVykazZiSt[callaza_l_strItem] = callaza_l_dCastka9;
                                    callaza_l_dCastka9 = 0;
                                    // When the companion column is the edited one, its total is
                                    // already written above, so only a different companion column
                                    // is written here.
                                    if (callaza_l_strZ != callaza_l_sZ1)
                                    {
                                        CALLAZA_p_Items[callaza_l_drsuma["ItemOUT"].ToString() + callaza_l_sZ1].CALLAZA_p_ValueConverted = callaza_l_dCastka4.ToString();
                                        callaza_i_drResultVykazZiSt[callaza_l_drsuma["ItemOUT"].ToString() + callaza_l_sZ1] = callaza_l_dCastka4;
                                        callaza_l_dCastka4 = 0;
                                    }
                                }
                            }
                            // Clone makes a shallow copy, so clearing callaza_l_arrItems
                            // afterwards does not empty the next pass's inputs.
                            callaza_l_arrD.Clear();
                            callaza_l_arrD = (ArrayList)callaza_l_arrItems.Clone();
                            callaza_l_arrItems.Clear();
                        }
                    }
                    // On the normal path the flag is cleared after unfreezing, so the finally
                    // block does not unfreeze a second time.
                    CALLAZA_p_SboForm.Freeze(false);
                    callaza_l_bFreeze = false;
                    CALLAZA_p_SboForm.Update();

                    CALLAZA_p_SboApplication.StatusBar.SetText("",
                        BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }
            }
            catch (Exception callaza_l_exc)
            {
                throw callaza_l_exc;
            }
            finally
            {
                // Reached only when an exception left the form frozen.
                if (callaza_l_bFreeze)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                }
            }
        }

        #endregion
    }

}
