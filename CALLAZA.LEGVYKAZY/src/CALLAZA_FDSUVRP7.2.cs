/*
 * Shows and edits one row of amounts that the parent CALLAZA_FDPSUV form has already computed,
 * spread over nine panes, with a header map for the first page kept beside it. CALLAZA_m_LoadForm
 * runs when the form loads: it fills the header through CALLAZA_m_PrvaStrana, may fetch the
 * definition tables through CALLAZA_m_GetValuesPSU, copies each column of the parent's first
 * result row into the item of the same UID, and lays out the currency columns. After that, edits
 * to amount items go through CALLAZA_m_PrepocetHodnot, which rewrites the dependent totals both on
 * screen and in that shared row. Save and load run CALLAZA_Vykazy on their own STA threads, and
 * callaza_i_bThread keeps the form open while one of them runs; printing hands the row, the header
 * map and the description table to CALLAZA_TlacSuvahaROPO7. The row and the map are set in
 * CALLAZA_m_LoadForm, so the button and edit handlers rely on it having run first.
 */
using System;
using System.IO;
using System.Collections;
using System.Threading;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;
using System.Data;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Trieda Å¡PECIÃLNYCH FUNKCIÃ formulÃ¡ra CALLAZA_FDSUV (RÃTANCOVÃ PRVOK Ãda PODSÃ®STAVY RÃTANCOVÃCH PRVKOV)
    /// </summary>
    public partial class CALLAZA_FDSUVRP7 : CALLAZA_Form
    {
        #region Constructors

        /// <summary>
        /// A new form starts with empty template and directory paths and an empty first-page map.
        /// CALLAZA_m_LoadForm fills them in.
        /// </summary>
        public CALLAZA_FDSUVRP7(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Holds the most recently fetched localized message; CALLAZA_m_PrvaStrana and
            // CALLAZA_m_ThreadLoadSuvaha overwrite it before each use.
            callaza_i_sErrMsg = string.Empty;

            // The two directories are read from the add-on in CALLAZA_m_LoadForm. The template
            // name is set from the parent by CALLAZA_m_PrvaStrana and stays empty when there is no
            // parent form.
            callaza_i_TemplateDir = "";
            callaza_i_OutputDir = "";
            callaza_i_sTemplateSuvaha = "";

            // Keyed by item UID. CALLAZA_m_PrvaStrana(true) adds the keys with Add, and the event
            // handlers update only keys already present, so an item not added there is never
            // tracked by them.
            callaza_i_htPrvaStrana = new Hashtable();

            // Receives the row designations and descriptions from the template's "_p.xml" file in
            // CALLAZA_m_LoadForm.
            callaza_i_dsOznaceniaPopisy = new DataSet();

            // CALLAZA_p_AddOn and CALLAZA_p_Bussiness read through this field, so it must be set
            // before any of the form's methods use them.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Must run after the base constructor, because it reads the parent object that the
            // base stored.
            CALLAZA_m_SettingParentForms();
        }

        /// <summary>
        /// The parent link is set only when the opener is exactly a CALLAZA_FDPSUV. With any other
        /// opener it stays null, and CALLAZA_m_LoadForm then skips all value loading and layout
        /// setup.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            if (base.CALLAZA_p_ParentObject != null)
            {
                if (base.CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPSUV")
                {
                    callaza_i_clsFDPSUV = (CALLAZA_FDPSUV)base.CALLAZA_p_ParentObject;
                }
            }
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Exposes the add-on passed to the constructor; the form uses it for the SBO application,
        /// the directory paths and the add-on code.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Read through the add-on on each access, so it returns whatever business object the
        /// add-on holds at that moment.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// Hodnota vlastnosti callaza_i_clsFDPSUV
        /// </summary>
        public CALLAZA_FDPSUV CALLAZA_p_ParentFormFDPSUV
        {
            // Null unless the opener was a CALLAZA_FDPSUV. CALLAZA_m_LoadForm checks it before
            // use, while CALLAZA_m_PrepocetHodnot and CALLAZA_m_LoadSuvahaVV dereference it
            // directly, so those paths require a parent.
            get { return callaza_i_clsFDPSUV; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Loads this form's content before the base handler runs; an exception from
        /// CALLAZA_m_LoadForm propagates, and the base handler is then not reached.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Switches the visible pane for the tab items CALLAZA_FSUV1 to CALLAZA_FSUV9, each to the
        /// pane of the same number. BubbleEvent is assigned only by the base call in finally, so
        /// that call has to stay on every path, including after a failure.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FSUV1":
                        base.CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FSUV2":
                        base.CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                    case "CALLAZA_FSUV3":
                        base.CALLAZA_p_SboForm.PaneLevel = 3;
                        break;
                    case "CALLAZA_FSUV4":
                        base.CALLAZA_p_SboForm.PaneLevel = 4;
                        break;
                    case "CALLAZA_FSUV5":
                        base.CALLAZA_p_SboForm.PaneLevel = 5;
                        break;
                    case "CALLAZA_FSUV6":
                        base.CALLAZA_p_SboForm.PaneLevel = 6;
                        break;
                    case "CALLAZA_FSUV7":
                        base.CALLAZA_p_SboForm.PaneLevel = 7;
                        break;
                    case "CALLAZA_FSUV8":
                        base.CALLAZA_p_SboForm.PaneLevel = 8;
                        break;
                    case "CALLAZA_FSUV9":
                        base.CALLAZA_p_SboForm.PaneLevel = 9;
                        break;
                }
            }
            catch (Exception ex)
            {
                // A failure is shown in a message box instead of being thrown, so the base handler
                // in finally still runs and the event continues.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Dispatches the four buttons after the press: print, save, load and the save of the _VV
        /// file. Save and load only start a thread and return at once; the base call then assigns
        /// BubbleEvent.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BPRNT":
                    CALLAZA_m_PrintSuvaha();
                    break;
                case "CALLAZA_BUS":
                    CALLAZA_m_SaveSuvaha();
                    break;
                case "CALLAZA_BNS":
                    CALLAZA_m_LoadSuvaha();
                    break;
                case "CALLAZA_BUPO":
                    CALLAZA_m_SaveSuvahaVV();
                    break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Edits to amount cells whose UID contains "CALLAZA_E0" or "CALLAZA_E1" trigger a
        /// recalculation of the dependent totals. Any other changed item is stored in the
        /// first-page map if it has a key there; otherwise it is written to the result-row column
        /// of the same name, which throws if no such column exists.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemChanged)
            {
                // IndexOf from position 0 tests whether the text occurs anywhere in the UID, so
                // this acts as a contains check, not a prefix check.
                if ((pVal.ItemUID.IndexOf("CALLAZA_E0", 0) > -1) || (pVal.ItemUID.IndexOf("CALLAZA_E1", 0) > -1))
                {
                    // The recalculation writes the edited value into the result row itself, so
                    // this branch needs no direct write to the row.
                    CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                }
                else
                {
                    // Header fields keep the raw item value, while amount fields go into the row
                    // in converted form.
                    if (callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
                        callaza_i_htPrvaStrana[pVal.ItemUID] = base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
                    else
                        callaza_i_drResultSuvaha[pVal.ItemUID] = base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted;
                }
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// For a combo that is part of the header, the map stores the description shown in the
        /// combo, not its key value; combos outside the map are ignored.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemChanged)
            {
                if (callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
                        callaza_i_htPrvaStrana[pVal.ItemUID] = base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ComboDescription;
            }

            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Keeps the option buttons CALLAZA_OUZR and CALLAZA_OUZM mutually exclusive in the header
        /// map: clicking one stores "1" for it and "0" for the other. Nothing happens until
        /// CALLAZA_m_PrvaStrana(true) has added both keys.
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
        /// Refuses to close while a save or load thread has callaza_i_bThread set, so the form
        /// stays open until that thread's finally clears the flag; the base handler runs only when
        /// closing is allowed.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            try
            {
                if (callaza_i_bThread == true)
                    BubbleEvent = false;

            }
            catch{}

            if (BubbleEvent == true)
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// NaÄÃ­tanie formulÃ¡ra
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            // The order below matters: the header sets the template name and rounding flag, the
            // values and layout come next, and the description file is read last using that
            // template name.
            try
            {
                //zobrazÃ­ a skryje ikony v ToolBar-e
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                //Adresar sablon
                callaza_i_TemplateDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;

                //Directory s vystupmi
                callaza_i_OutputDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                // Without a parent the header, the values, the layout and the _VV load are all
                // skipped, and only the descriptions below are read.
                if (CALLAZA_p_ParentFormFDPSUV != null)
                {
                    // Must come first, because it sets callaza_i_sTemplateSuvaha and the rounding
                    // flag, which the description path and CALLAZA_m_LoadSuvahaVV use.
                    CALLAZA_m_PrvaStrana(true);

                    // A null or empty result table leaves the amount items unfilled and skips
                    // their layout, but the button and heading setup below still runs.
                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha != null)
                    {
                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha.Rows.Count > 0)
                        {
                            // The definition tables are fetched here only when updates are
                            // allowed; otherwise an amount edit fetches them later through
                            // CALLAZA_m_PrepocetHodnot. The flag prevents a second fetch.
                            if ((callaza_i_bValuesPSU == false) && (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena == true))
                                CALLAZA_m_GetValuesPSU(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha);

                            // Rows[0] returns the row that belongs to the parent's table, so every
                            // later write to this field also changes the parent's result.
                            callaza_i_drResultSuvaha = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha.Rows[0];
                            foreach (DataColumn DataCol in callaza_i_drResultSuvaha.Table.Columns)
                            {
                                // Only columns with an item of the same UID are shown; columns
                                // without one stay in the row and are still passed to printing.
                                if (base.CALLAZA_p_Items.CALLAZA_m_Contains(DataCol.ColumnName))
                                {
                                    // The column value is handed to the item as its ToString()
                                    // text.
                                    base.CALLAZA_p_Items[DataCol.ColumnName].CALLAZA_p_ValueConverted = callaza_i_drResultSuvaha[DataCol.ColumnName].ToString();
                                    // Only items whose UID contains one of these four texts get
                                    // the enabling and the currency layout below; other matched
                                    // columns are just filled.
                                    if ((DataCol.ColumnName.IndexOf("CALLAZA_E0", 0) > -1) || (DataCol.ColumnName.IndexOf("CALLAZA_E1", 0) > -1) ||
                                        (DataCol.ColumnName.IndexOf("CALLAZA_E9", 0) > -1) || (DataCol.ColumnName.IndexOf("CALLAZA_E8", 0) > -1))
                                    {
                                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena == true)
                                        {
                                            // With "Y" every such item becomes editable. Otherwise
                                            // an item is enabled only when definitions are loaded,
                                            // no definition row has an ItemOUT equal to the item's
                                            // first eight characters, and its ninth character is
                                            // neither 3 nor 7. Items that fail these tests keep
                                            // the enabled state they already had.
                                            if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                            {
                                                base.CALLAZA_p_Items[DataCol.ColumnName].CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena;
                                            }
                                            else
                                            if ((callaza_i_dtDistinctPSU != null) && (callaza_i_dtDistinctPSU.Rows.Count > 0) && 
                                                (callaza_i_dtDistinctPSU.Select("ItemOUT ='" + DataCol.ColumnName.Substring(0, 8) + "'").Length == 0) &&
                                                (DataCol.ColumnName.Substring(8, 1) != "3") && (DataCol.ColumnName.Substring(8, 1) != "7"))
                                            {
                                                base.CALLAZA_p_Items[DataCol.ColumnName].CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena;
                                            }
                                        }

                                        // The last character of the UID selects the currency
                                        // column. With the firm currency shown, suffixes 3 and 4
                                        // and suffixes 5 and 6 become visible; when the system
                                        // currency is not shown they are also narrowed, to
                                        // (int)(172 * 0.993) = 170 and (int)(253 * 0.993) = 251,
                                        // while their position stays.
                                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena == true)
                                        {
                                            switch (DataCol.ColumnName.Substring(DataCol.ColumnName.Length - 1, 1))
                                            {
                                                case "3":
                                                case "4":
                                                    base.CALLAZA_p_Items[DataCol.ColumnName].CALLAZA_p_SboItem.Visible = true;
                                                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena == false)
                                                        base.CALLAZA_p_Items[DataCol.ColumnName].CALLAZA_p_SboItem.Width = (int)(172 * 0.993);
                                                    break;
                                                case "5":
                                                case "6":
                                                    base.CALLAZA_p_Items[DataCol.ColumnName].CALLAZA_p_SboItem.Visible = true;
                                                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena == false)
                                                        base.CALLAZA_p_Items[DataCol.ColumnName].CALLAZA_p_SboItem.Width = (int)((253 * 0.993));
                                                    break;
                                            }
                                        }

                                        // With the system currency shown, suffixes 7 and 8 and
                                        // suffixes 9 and a become visible. If the firm currency is
                                        // hidden they also move left, by 86 or by 126, and take
                                        // the widths 170 and 251.
                                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena == true)
                                        {
                                            switch (DataCol.ColumnName.Substring(DataCol.ColumnName.Length - 1, 1))
                                            {
                                                case "7":
                                                case "8":
                                                    base.CALLAZA_p_Items[DataCol.ColumnName].CALLAZA_p_SboItem.Visible = true;
                                                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena == false)
                                                    {
                                                        // The shift is relative to the item's current Left,
                                                        // so the result depends on the position the item has
                                                        // when this runs.
                                                        base.CALLAZA_p_Items[DataCol.ColumnName].CALLAZA_p_SboItem.Left -= 86;
                                                        base.CALLAZA_p_Items[DataCol.ColumnName].CALLAZA_p_SboItem.Width = (int)((172 * 0.993));
                                                    }
                                                    break;
                                                case "9":
                                                case "a":
                                                    base.CALLAZA_p_Items[DataCol.ColumnName].CALLAZA_p_SboItem.Visible = true;
                                                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena == false)
                                                    {
                                                        base.CALLAZA_p_Items[DataCol.ColumnName].CALLAZA_p_SboItem.Left -= 126;
                                                        base.CALLAZA_p_Items[DataCol.ColumnName].CALLAZA_p_SboItem.Width = (int)(253 * 0.993);
                                                    }
                                                    break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // With the system currency shown, save, load and the _VV save are disabled,
                    // and the next statement also disables print, so these actions are available
                    // only when the system currency is not shown.
                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena == true)
                    {
                        base.CALLAZA_p_Items["CALLAZA_BUPO"].CALLAZA_p_SboItem.Enabled = false;
                        base.CALLAZA_p_Items["CALLAZA_BUS"].CALLAZA_p_SboItem.Enabled  = false;
                        base.CALLAZA_p_Items["CALLAZA_BNS"].CALLAZA_p_SboItem.Enabled = false;
                    }
                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena == true)
                        base.CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = false;

                    // The items CALLAZA_EM31 to CALLAZA_EM62 follow the same rule as the amount
                    // items: those ending in 1 are shown with the firm currency and those ending
                    // in 2 with the system currency. When both are shown, their sizes stay as
                    // defined.
                    if ((CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena == true) && (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena == true))
                    {
                        base.CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Visible = true;
                        base.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Visible = true;
                        base.CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Visible = true;
                        base.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Visible = true;
                        base.CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Visible = true;
                        base.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Visible = true;
                        base.CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Visible = true;
                        base.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Visible = true;
                    }
                    else
                    {
                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena == true)
                        {
                            base.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Visible = true;

                            // CALLAZA_EM32 and CALLAZA_EM42 take the 86 shift and width 170, and
                            // CALLAZA_EM52 and CALLAZA_EM62 the 126 shift and width 251, the same
                            // values the amount suffixes 7, 8 and 9, a get above.
                            base.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Left -= 86;
                            base.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Width = (int)(172 * 0.993);

                            base.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Left -= 86;
                            base.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Width = (int)(172 * 0.993);

                            base.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Left -= 126;
                            base.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Width = (int)(253 * 0.993);

                            base.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Left -= 126;
                            base.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Width = (int)(253 * 0.993);
                        }

                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena == true)
                        {
                            base.CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Visible = true;

                            // Only the width changes here, since the firm-currency items stay in
                            // place when they are shown alone.
                            base.CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Width = (int)(172 * 0.993);
                            base.CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Width = (int)(172 * 0.993);
                            base.CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Width = (int)(253 * 0.993);
                            base.CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Width = (int)(253 * 0.993);
                        }
                    }

                    // Loads the _VV file when the parent's CALLAZA_p_UdajePO is "3" and it has a
                    // file set; this loads over the values just copied from the row and then
                    // copies the item values back into the row.
                    if ((CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_UdajePO == "3") && (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_File != string.Empty))
                        this.CALLAZA_m_LoadSuvahaVV();

                    // Shows the first pane whether or not the _VV load ran.
                    base.CALLAZA_p_SboForm.PaneLevel = 1;
                }

                // The description file is chosen from the template name with "2009" replaced by
                // "2007", so both share one file; for example template suvahaROPO2009sk_1 reads
                // suvahaROPO2007sk_1_p.xml from the templates directory. Without a parent the
                // template name is empty and the path ends in just _p.xml.
                callaza_i_dsOznaceniaPopisy.ReadXml(CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath + callaza_i_sTemplateSuvaha.Replace("2009", "2007") +  "_p.xml");

                string callaza_l_sOznacItem;
                string callaza_l_sPopisItem;

                // Each Popisy row names up to two items: a non-empty OznacItem receives the row's
                // Oznac text and a non-empty PopisItem receives its Popis text. The same table is
                // later passed to printing.
                foreach (DataRow DataR in callaza_i_dsOznaceniaPopisy.Tables["Popisy"].Rows)
                {
                    callaza_l_sOznacItem = DataR["OznacItem"].ToString();
                    callaza_l_sPopisItem = DataR["PopisItem"].ToString();

                    if (callaza_l_sOznacItem != "")
                        base.CALLAZA_p_Items[callaza_l_sOznacItem].CALLAZA_p_Value = DataR["Oznac"].ToString();
                    if (callaza_l_sPopisItem != "")
                        base.CALLAZA_p_Items[callaza_l_sPopisItem].CALLAZA_p_Value = DataR["Popis"].ToString();
                }
            }
            catch (Exception ex)
            {
                // Prefixes the form and method name to the message; only the message of the
                // original exception is carried over.
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);
            }
        }

        /// <summary>
        /// Runs the stored procedure whose name is built as "sp_" + namespace prefix + add-on code
        /// + "_Suvaha2003sk_1_Ptab", with the template name as its only argument. From the result
        /// it builds the definition tables that CALLAZA_m_PrepocetHodnot and the enabling logic in
        /// CALLAZA_m_LoadForm depend on. callaza_i_bValuesPSU is set only on success, so after an
        /// error the fetch is tried again on the next use.
        /// </summary>
        private void CALLAZA_m_GetValuesPSU(string callaza_a_sTemplateSuvaha)
        {
            try
            {
                ArrayList Alist = new ArrayList();

                DataRow[] drs;
                string sItemINAkt1 = "";

                // The template name is the procedure's only parameter, so the definitions differ
                // from one template to another.
                Alist.Add(callaza_a_sTemplateSuvaha);

                CALLAZA_ResultSP callaza_l_CALLAZA_ResultSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace +
                    CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_Suvaha2003sk_1_Ptab", Alist, false);

                // On error only a message box is shown and the fields keep their previous values,
                // which are null on the first call; CALLAZA_m_LoadForm and
                // CALLAZA_m_PrepocetHodnot check for null before using them.
                if (!callaza_l_CALLAZA_ResultSP.CALLAZA_p_IsError)
                {
                    callaza_i_dtValuesPSU = callaza_l_CALLAZA_ResultSP.CALLAZA_p_ResultTable;

                    // Clone copies only the columns, so each derived table starts empty with the
                    // same schema and ImportRow can fill it.
                    callaza_i_dtDistinctPSU = callaza_i_dtValuesPSU.Clone();

                    drs = callaza_i_dtValuesPSU.Select();

                    // Keeps the first row of each run of equal values in column 2. For keys A, A,
                    // B, A this keeps A, B, A, so the table holds one row per key only when the
                    // result is ordered by that column.
                    for (int i = 0; i < drs.Length; i++)
                    {
                        if (sItemINAkt1 != drs[i].ItemArray[2].ToString())
                        {
                            callaza_i_dtDistinctPSU.ImportRow(drs[i]);
                            sItemINAkt1 = drs[i].ItemArray[2].ToString();
                        }
                    }

                    // Akt1, Akt2 and Pas5 hold the rows whose ItemINAkt1, ItemINAkt2 or ItemINPas5
                    // column is not empty; CALLAZA_m_PrepocetHodnot sums over these subsets
                    // instead of the whole result.
                    callaza_i_dtValuesAkt1 = callaza_i_dtValuesPSU.Clone();
                    drs = callaza_i_dtValuesPSU.Select("ItemINAkt1 <>''");
                    for (int i = 0; i < drs.Length; i++)
                    {
                        callaza_i_dtValuesAkt1.ImportRow(drs[i]);
                    }

                    callaza_i_dtValuesAkt2 = callaza_i_dtValuesPSU.Clone();
                    drs = callaza_i_dtValuesPSU.Select("ItemINAkt2 <>''");
                    for (int i = 0; i < drs.Length; i++)
                    {
                        callaza_i_dtValuesAkt2.ImportRow(drs[i]);
                    }

                    callaza_i_dtValuesPas5 = callaza_i_dtValuesPSU.Clone();
                    drs = callaza_i_dtValuesPSU.Select("ItemINPas5 <>''");
                    for (int i = 0; i < drs.Length; i++)
                    {
                        callaza_i_dtValuesPas5.ImportRow(drs[i]);
                    }

                    callaza_i_bValuesPSU = true;
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_CALLAZA_ResultSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            catch (Exception ex)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPSU :: " + ex.Message);
            }
        }

        /// <summary>
        /// Fills the first-page header (template, rounding flag, period, identification, place and
        /// dates) and copies it into callaza_i_htPrvaStrana. With true, it takes the values from
        /// the parent and adds the keys with Add, which throws on a second call, so true is used
        /// only once per form instance. With false, it re-reads the screen into keys that already
        /// exist, as after loading a file.
        /// </summary>
        private void CALLAZA_m_PrvaStrana(bool callaza_a_bLoadForm)
        {
            #region  VÄ¾avom hornom Äasti

            #region Pole so templatom suvahy

            if (callaza_a_bLoadForm == true)
            {
                // The template field is filled from the parent, and the field's own value is then
                // used as this form's template name.
                base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha;
                callaza_i_sTemplateSuvaha = base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

                // The rounding flag is shown in CALLAZA_HZAO as bool.ToString().ToUpper(), that is
                // TRUE or FALSE.
                callaza_i_bZaokruhlovanie = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie;
                base.CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_Value = callaza_i_bZaokruhlovanie.ToString().ToUpper();

                #region Identifikacne udaje

                // The four period fields are copied from the parent's items of the same UID and
                // then stored in the map as read back from this form.
                base.CALLAZA_p_Items["CALLAZA_CMOO"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_CMOO"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value;

                callaza_i_htPrvaStrana.Add("CALLAZA_CMOO", base.CALLAZA_p_Items["CALLAZA_CMOO"].CALLAZA_p_Value);
                callaza_i_htPrvaStrana.Add("CALLAZA_CROO", base.CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_Value);
                callaza_i_htPrvaStrana.Add("CALLAZA_CMOD", base.CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value);
                callaza_i_htPrvaStrana.Add("CALLAZA_CROD", base.CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value);

                //typy vytvarania uctovnky
                callaza_i_htPrvaStrana.Add("CALLAZA_OUZR", (base.CALLAZA_p_Items["CALLAZA_OUZR"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0"));
                // The option buttons are stored as "1" for selected and "0" otherwise; the click
                // handler keeps these two entries in step afterwards.
                callaza_i_htPrvaStrana.Add("CALLAZA_OUZM", (base.CALLAZA_p_Items["CALLAZA_OUZM"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0"));

                #endregion Identifikacne udaje

            }

            #endregion Pole so templatom suvahy

            else
            {
                // After a file load only "Y" in CALLAZA_HZAO sets the rounding flag; any other
                // value clears it.
                callaza_i_bZaokruhlovanie = base.CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_Value == "Y" ? true : false;

                //Identifikacne udaje
                callaza_i_htPrvaStrana["CALLAZA_CMOO"] = base.CALLAZA_p_Items["CALLAZA_CMOO"].CALLAZA_p_Value;
                callaza_i_htPrvaStrana["CALLAZA_CROO"] = base.CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_Value;
                callaza_i_htPrvaStrana["CALLAZA_CMOD"] = base.CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value;
                callaza_i_htPrvaStrana["CALLAZA_CROD"] = base.CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value;

                //typy vytvarania uctovnky
                callaza_i_htPrvaStrana["CALLAZA_OUZR"] = (base.CALLAZA_p_Items["CALLAZA_OUZR"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0");
                callaza_i_htPrvaStrana["CALLAZA_OUZM"] = (base.CALLAZA_p_Items["CALLAZA_OUZM"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0");
            }

            #region Ãdaje k obdobiu

            if (callaza_a_bLoadForm == true)
            {
                // The period text is a localized prefix followed by the caption of the parent's
                // option button picked by CALLAZA_p_iTypOdDo 1, 2 or 3. Any other value leaves
                // CALLAZA_EODD as it is, and that value is still added to the map.
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_02");
                switch (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_iTypOdDo)
                {
                    case 1:
                        base.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_OUCT"].CALLAZA_p_SboOptionButton.Caption;
                        break;
                    case 2:
                        base.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_ODOK"].CALLAZA_p_SboOptionButton.Caption;
                        break;
                    case 3:
                        base.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_ODPH"].CALLAZA_p_SboOptionButton.Caption;
                        break;
                }

                callaza_i_htPrvaStrana.Add("CALLAZA_EODD", base.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value);
            }
            else
            {
                callaza_i_htPrvaStrana["CALLAZA_EODD"] = base.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value;
            }



            #endregion Ãdaje k obdobiu


            //Miesto vypisu
            if (callaza_a_bLoadForm == true)
            {
                // CALLAZA_CD, CALLAZA_CM and CALLAZA_CR start empty in the map whatever the screen
                // shows; only the false branch reads them from their items.
                callaza_i_htPrvaStrana.Add("CALLAZA_CD", string.Empty);
                callaza_i_htPrvaStrana.Add("CALLAZA_CM", string.Empty);
                callaza_i_htPrvaStrana.Add("CALLAZA_CR", string.Empty);
                callaza_i_htPrvaStrana.Add("CALLAZA_EOM2", base.CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value);

                // CALLAZA_EMA exists only for this one template, so the key is added and updated
                // only for it.
                if (callaza_i_sTemplateSuvaha == "suvahaROPO2007sk_1")
                    callaza_i_htPrvaStrana.Add("CALLAZA_EMA", base.CALLAZA_p_Items["CALLAZA_EMA"].CALLAZA_p_Value);

                callaza_i_htPrvaStrana.Add("CALLAZA_CDZ", base.CALLAZA_p_Items["CALLAZA_CDZ"].CALLAZA_p_Value);
                callaza_i_htPrvaStrana.Add("CALLAZA_CMZ", base.CALLAZA_p_Items["CALLAZA_CMZ"].CALLAZA_p_Value);
                callaza_i_htPrvaStrana.Add("CALLAZA_CRZ", base.CALLAZA_p_Items["CALLAZA_CRZ"].CALLAZA_p_Value);
            }
            else
            {
                callaza_i_htPrvaStrana["CALLAZA_CD"] = base.CALLAZA_p_Items["CALLAZA_CD"].CALLAZA_p_Value;
                callaza_i_htPrvaStrana["CALLAZA_CM"] = base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value;
                callaza_i_htPrvaStrana["CALLAZA_CR"] = base.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value;
                callaza_i_htPrvaStrana["CALLAZA_EOM2"] = base.CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value;
                if (callaza_i_sTemplateSuvaha == "suvahaROPO2007sk_1")
                    callaza_i_htPrvaStrana["CALLAZA_EMA"] = base.CALLAZA_p_Items["CALLAZA_EMA"].CALLAZA_p_Value;

                callaza_i_htPrvaStrana["CALLAZA_CDZ"] = base.CALLAZA_p_Items["CALLAZA_CDZ"].CALLAZA_p_Value;
                callaza_i_htPrvaStrana["CALLAZA_CMZ"] = base.CALLAZA_p_Items["CALLAZA_CMZ"].CALLAZA_p_Value;
                callaza_i_htPrvaStrana["CALLAZA_CRZ"] = base.CALLAZA_p_Items["CALLAZA_CRZ"].CALLAZA_p_Value;
            }


            //PlatnosÅ¥ zatvorenÃ©ho ÃºÄtovnÃ©ho obdobia
            if (callaza_a_bLoadForm == true)
            {
                // CALLAZA_EZAO gets one of two localized texts chosen by the rounding flag; a
                // template whose name contains "2009" replaces it with one of two other texts,
                // again chosen by the flag.
                if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie == true)
                    base.CALLAZA_p_Items["CALLAZA_EZAO"].CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
                        "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_06");
                else
                    base.CALLAZA_p_Items["CALLAZA_EZAO"].CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
                        "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_05");

                if (callaza_i_sTemplateSuvaha.IndexOf("2009") > -1)
                {
                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie == true)
                        base.CALLAZA_p_Items["CALLAZA_EZAO"].CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
                            "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_07");
                    else
                        base.CALLAZA_p_Items["CALLAZA_EZAO"].CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
                            "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_04");
                }

                callaza_i_htPrvaStrana.Add("CALLAZA_EZAO", base.CALLAZA_p_Items["CALLAZA_EZAO"].CALLAZA_p_Value);
            }
            else
            {
                callaza_i_htPrvaStrana["CALLAZA_EZAO"] = base.CALLAZA_p_Items["CALLAZA_EZAO"].CALLAZA_p_Value;
            }

            #endregion

        }

        /// <summary>
        /// VytlaÅ¡enie SÃºvahy
        /// </summary>
        private void CALLAZA_m_PrintSuvaha()
        {
            try
            {
                // A status text is shown while printing and cleared in finally, also after a
                // failure.
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD",
                    "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                // The printer gets the template name and rounding flag first, then the shared
                // result row, the header map and the Popisy descriptions, so it prints the form's
                // current state, including header edits already stored in the map.
                CALLAZA_TlacSuvahaROPO7 callaza_l_TlacSuvahaROPO7 = new CALLAZA_TlacSuvahaROPO7(CALLAZA_p_Bussiness);
                callaza_l_TlacSuvahaROPO7.CALLAZA_p_TemplateSuvaha = callaza_i_sTemplateSuvaha;
                callaza_l_TlacSuvahaROPO7.CALLAZA_p_Zaokruhlovanie = callaza_i_bZaokruhlovanie;

                callaza_l_TlacSuvahaROPO7.CALLAZA_m_TlacSuvahaROPO7(callaza_i_drResultSuvaha, callaza_i_htPrvaStrana, 
                    callaza_i_dsOznaceniaPopisy.Tables["Popisy"]);
            }
            catch (Exception ex)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_PrintSuvaha :: " + ex.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// UloÅ¾enie SÃºvahy
        /// </summary>
        private void CALLAZA_m_SaveSuvaha()
        {
            try
            {
                // The save runs on a new thread with a single-threaded apartment, which has to be
                // set before Start; this handler returns at once and does not wait for the result.
                Thread callaza_l_oThread = new Thread(new ThreadStart(CALLAZA_m_ThreadSaveSuvaha));
                callaza_l_oThread.SetApartmentState(ApartmentState.STA);
                callaza_l_oThread.Start();
            }
            catch (Exception ex)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_SaveSuvaha :: " + ex.Message);
            }
        }

        /// <summary>
        /// UloÅ¾enie SÃºvahy
        /// </summary>
        private void CALLAZA_m_ThreadSaveSuvaha()
        {
            try
            {
                // Set first so the close handler refuses to close while this thread works; finally
                // clears it on every path.
                callaza_i_bThread = true;

                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_SaveSuvaha_01"), 
                    BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy callaza_l_Vykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);

                // Saves as XML under the template name from CALLAZA_ESAB, into the reports
                // directory.
                callaza_l_Vykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDir, 
                    callaza_i_OutputDir, "", true, false);
            }
            catch (Exception ex)
            {
                // Errors are shown from this thread, because no caller is waiting on it to catch
                // them.
                CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveSuvaha :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                callaza_i_bThread = false;
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }


        /// <summary>
        /// UloÅ¾enie VnÃºtopodnikovÃ©ho vyhotovenia SÃºvahy
        /// </summary>
        private void CALLAZA_m_SaveSuvahaVV()
        {
            try
            {
                // Same threading as CALLAZA_m_SaveSuvaha, used for the _VV file.
                Thread callaza_l_oThread = new Thread(new ThreadStart(CALLAZA_m_ThreadSaveSuvahaVV));
                callaza_l_oThread.SetApartmentState(ApartmentState.STA);
                callaza_l_oThread.Start();
            }
            catch (Exception ex)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_SaveSuvahaVV :: " + ex.Message);
            }
        }

        /// <summary>
        /// UloÅ¾enie VnÃºtopodnikovÃ©ho vyhotovenia SÃºvahy
        /// </summary>
        private void CALLAZA_m_ThreadSaveSuvahaVV()
        {

            // The file name is the template name plus _VV, for example suvahaROPO2007sk_1_VV;
            // CALLAZA_m_LoadSuvahaVV builds the same name to read it back.
            string callaza_l_sFileName = base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";

            try
            {
                // Unlike the plain save, no status text is shown or cleared here.
                callaza_i_bThread = true;

                CALLAZA_Vykazy callaza_l_Vykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);

                callaza_l_Vykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, callaza_l_sFileName, callaza_i_TemplateDir, callaza_i_OutputDir, "", true, false);
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveSuvahaVV :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                callaza_i_bThread = false;
            }
        }

        /// <summary>
        /// NaÄÃ­tanie SÃºvahy
        /// </summary>
        private void CALLAZA_m_LoadSuvaha()
        {
            try
            {
                // Runs the load on an STA thread, from which the file dialog is opened; this
                // handler does not wait for it.
                Thread callaza_l_oThread = new Thread(new ThreadStart(CALLAZA_m_ThreadLoadSuvaha));
                callaza_l_oThread.SetApartmentState(ApartmentState.STA);
                callaza_l_oThread.Start();
            }
            catch (Exception ex)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_LoadSuvaha :: " + ex.Message);
            }
        }

        /// <summary>
        /// NaÄÃ­tanie SÃºvahy
        /// </summary>
        private void CALLAZA_m_ThreadLoadSuvaha()
        {
            string callaza_l_sDir = string.Empty;
            string callaza_l_sFileName = string.Empty;

            try
            {
                callaza_i_bThread = true;

                //Directory
                callaza_l_sDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

                // An empty configured directory opens the dialog in the add-on's reports
                // directory. A configured one is used only if it exists, with a backslash
                // appended. A missing one shows a message with %par1% replaced by the path, and
                // nothing is loaded because the file name stays empty.
                if (callaza_l_sDir.Equals(string.Empty))
                {
                    // The dialog's default name is a localized text with .xml appended, and the
                    // dialog filters on xml.
                    callaza_l_sFileName = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath,
                        CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", 
                        "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sDir))
                    {
                        callaza_l_sFileName = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_l_sDir + @"\",
                            CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog",
                            "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog",
                            "CALLAZA_m_ThreadSetFile_02");

                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_l_sDir), 1, "", "", "");
                    }
                }

                // An empty name skips the load; finally still moves the focus, disables
                // CALLAZA_ESAB and redraws the form.
                if (!callaza_l_sFileName.Equals(string.Empty))
                {
                    // Switches to the first pane and enables and focuses CALLAZA_ESAB, because
                    // loading fills the form's items, including the template field.
                    base.CALLAZA_p_Items["CALLAZA_FSUV1"].CALLAZA_m_Click();
                    base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = true;
                    base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_m_Click();

                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", 
                        "CALLAZA_m_LoadSuvaha_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                    CALLAZA_Vykazy callaza_l_Vykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                    // The load applies the form's current rounding flag and turns on its rounding
                    // check.
                    callaza_l_Vykazy.CALLAZA_p_Zaokruhlovanie = callaza_i_bZaokruhlovanie;
                    callaza_l_Vykazy.CALLAZA_p_ZaokruhlovanieKontrola = true;

                    // Reads the chosen file into this form's items, with the current template name
                    // as the second argument.
                    callaza_l_Vykazy.CALLAZA_m_LoadVykaz(this, base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_l_sFileName);

                    // Re-reads the header from the screen, so the map holds what the load put into
                    // the header fields.
                    CALLAZA_m_PrvaStrana(false);

                    // Copies every item whose UID is a column of the result row back into that
                    // row, so printing and later recalculations use the loaded values; since the
                    // row is the parent's, the parent's table changes too.
                    foreach (CALLAZA_Item item in base.CALLAZA_p_Items)
                    {
                        if (callaza_i_drResultSuvaha.Table.Columns.Contains(item.CALLAZA_p_ItemUID))
                        {
                            callaza_i_drResultSuvaha[item.CALLAZA_p_ItemUID] = item.CALLAZA_p_ValueConverted;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadSuvaha :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                callaza_i_bThread = false;
                // Moves focus to CALLAZA_EICO before CALLAZA_ESAB is disabled again, because the
                // focused item cannot be disabled. This runs even when no file was chosen.
                base.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();
                base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = false;
                base.CALLAZA_p_SboForm.Update();
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// NaÄÃ­tanie VnÃºtrojpodnikovÃ©ho vyhotovenia SÃºvahy
        /// </summary>
        private void CALLAZA_m_LoadSuvahaVV()
        {
            // Reads the _VV file written by CALLAZA_m_ThreadSaveSuvahaVV from the location in the
            // parent's CALLAZA_p_File. Unlike the other load it runs on the calling thread and
            // opens no dialog.
            string callaza_l_sFileName = base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";

            try
            {
                string callaza_l_sDir = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_File;


                // Switches to the first pane before the form is frozen.
                base.CALLAZA_p_Items["CALLAZA_FSUV1"].CALLAZA_m_Click();

                // The form is frozen during the load and unfrozen in finally, so an error does not
                // leave it frozen.
                base.CALLAZA_p_SboForm.Freeze(true);

                CALLAZA_Vykazy callaza_l_Vykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                callaza_l_Vykazy.CALLAZA_p_Zaokruhlovanie = callaza_i_bZaokruhlovanie;
                callaza_l_Vykazy.CALLAZA_p_ZaokruhlovanieKontrola = true;

                callaza_l_Vykazy.CALLAZA_m_LoadVykaz(this, callaza_l_sFileName, callaza_l_sDir);
                // CALLAZA_HZAO is reset to the form's own rounding flag after the load, so a value
                // from the file does not remain there; the header map is not re-read here.
                base.CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_Value = callaza_i_bZaokruhlovanie.ToString().ToUpper();
                foreach (CALLAZA_Item item in base.CALLAZA_p_Items)
                {
                    if (callaza_i_drResultSuvaha.Table.Columns.Contains(item.CALLAZA_p_ItemUID))
                    {
                        callaza_i_drResultSuvaha[item.CALLAZA_p_ItemUID] = item.CALLAZA_p_ValueConverted;
                    }
                }
                
            }
            catch (Exception ex)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_LoadSuvahaVV :: " + ex.Message);
            }
            finally
            {
                base.CALLAZA_p_SboForm.Freeze(false);
                // Focus moves to CALLAZA_EICO and the form is redrawn, as at the end of the
                // dialog-based load.
                base.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();
                base.CALLAZA_p_SboForm.Update();
            }
        }

        /// <summary>
        /// Recalculates the totals that depend on the edited item, pass by pass. Each pass looks at
        /// the UIDs queued by the previous one, starting with the edited one, finds definition rows
        /// whose input key occurs in a queued UID, rebuilds their output as a signed sum of inputs,
        /// writes it to the item and the result row, and queues that output for the next pass.
        /// Column 3 gives the sign, and the edited item's last character picks the suffixes. The
        /// loop ends when a pass queues nothing, so an output must not feed back into its own
        /// inputs.
        /// </summary>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            ArrayList Alist = new ArrayList();
            ArrayList nextList = new ArrayList();
            // The edited UID's last character. It is appended to the keys read and written in the
            // same column, so an edit to an item ending in 2 sums inputs ending in 2 into outputs
            // ending in 2, unless a mapping below names another suffix.
            string kontrolnyRID = callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);

            Int16 iColIndex = 0;
            string sNewItemOUT = "";
            string sItemINAkt1 = "";
            string sItemINAkt2 = "";
            // Each total is accumulated in dHodnotaAkt, which is reset to zero before every sum.
            double dHodnotaAkt = 0;
            string sFirstItemOUT = "";
            string sFirstItemPAS = "";
            string sPas5RID = "";


            // Records whether this call froze the form, so the catch undoes only its own freeze.
            bool callaza_l_bFrozen = false;
            try
            {
                // The definition tables are loaded lazily, so an edit made before
                // CALLAZA_m_LoadForm fetched them still works. If the stored procedure reports an
                // error, the tables stay empty and the block below is skipped, so no total is
                // recalculated.
                if (callaza_i_bValuesPSU == false)
                    CALLAZA_m_GetValuesPSU(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha);

                // The edited value reaches the result row here even when no definitions exist and
                // nothing else is recalculated.
                callaza_i_drResultSuvaha[callaza_a_sItemUID] =  base.CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_ValueConverted;

                // Without definitions nothing is frozen and no status text is shown.
                if (callaza_i_dtValuesPSU != null && callaza_i_dtValuesPSU.Rows.Count > 0)
                {

                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
                        "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    base.CALLAZA_p_SboForm.Freeze(true);
                    callaza_l_bFrozen = true;

                    // The edited UID seeds the first pass.
                    Alist.Add(callaza_a_sItemUID);

                    string sItemOUT;

                    // sItemOUT is the edited UID's first eight characters. When its ninth
                    // character is 1 or 2 and no definition has that ItemOUT, the item with suffix
                    // 3, or 7 when the parent does not show the firm currency, gets suffix 1 minus
                    // suffix 2, for example 1000 - 250 = 750.
                    sItemOUT = callaza_a_sItemUID.Substring(0, 8);
                    if (((callaza_a_sItemUID.Substring(8, 1) == "1") || (callaza_a_sItemUID.Substring(8, 1) == "2")) &&
                        (callaza_i_dtValuesPSU.Select("ItemOUT='" + sItemOUT + "'").Length == 0))
                    {
                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena == true)
                        {
                            dHodnotaAkt = CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[sItemOUT + "1"].CALLAZA_p_ValueConverted) -
                                              CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[sItemOUT + "2"].CALLAZA_p_ValueConverted);

                            base.CALLAZA_p_Items[sItemOUT + "3"].CALLAZA_p_ValueConverted = dHodnotaAkt.ToString();
                            // The row receives the value as a double, while the item receives its
                            // text form.
                            callaza_i_drResultSuvaha[sItemOUT + "3"] = (double)dHodnotaAkt;
                        }
                        else
                        {
                            dHodnotaAkt = CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[sItemOUT + "1"].CALLAZA_p_ValueConverted) -
                                              CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[sItemOUT + "2"].CALLAZA_p_ValueConverted);

                            base.CALLAZA_p_Items[sItemOUT + "7"].CALLAZA_p_ValueConverted = dHodnotaAkt.ToString();
                            callaza_i_drResultSuvaha[sItemOUT + "7"] = (double)dHodnotaAkt;
                        }
                    }

                    // Each pass empties nextList, fills it from the current queue, and nextList
                    // then becomes the next queue.
                    while (Alist.Count > 0)
                    {
                        nextList.Clear();
                        foreach (object Aitem in Alist)
                        {
                            // Reset for each queued UID, so a key skipped as a repeat for one UID
                            // can still match for the next.
                            dHodnotaAkt = 0;
                            sFirstItemOUT = "";
                            sFirstItemPAS = "";
                            // The branch is chosen by the edited UID's suffix on every pass, not
                            // by the queued UID's suffix, so outputs queued with suffix 5 or 9 are
                            // still matched by the column rules of the edited suffix.
                            switch (callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1))
                            {
                                case "1": //AKTÃVA
                                case "2": //AKTÃVA

                                    #region AKTÃVA

                                    // Totals written to CALLAZA_E888 are not propagated any
                                    // further on the asset side.
                                    if (Aitem.ToString().IndexOf("CALLAZA_E888") ==-1)
                                    {
                                        // Suffix 1 or 2 becomes the column offset, so inputs are
                                        // read from column 4 or 5 of each definition row.
                                        iColIndex = Convert.ToInt16(callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1));

                                        foreach (DataRow DataRowFirst in callaza_i_dtValuesPSU.Rows)
                                        {
                                            // A row matches when its input key is not empty,
                                            // occurs anywhere in the queued UID, and its output
                                            // differs from the last matched output. The last test
                                            // only skips repeats that follow each other, so it
                                            // relies on rows being grouped by output.
                                            if (DataRowFirst.ItemArray[3 + iColIndex].ToString() != "" &&
                                                (Aitem.ToString().IndexOf(DataRowFirst.ItemArray[3 + iColIndex].ToString()) > -1) &&
                                                (DataRowFirst.ItemArray[2].ToString() != sFirstItemOUT))
                                            {
                                                sFirstItemOUT = DataRowFirst.ItemArray[2].ToString();
                                                sNewItemOUT = DataRowFirst.ItemArray[2].ToString();
                                                // The output is queued with the edited suffix, so
                                                // its own dependants are recalculated in the next
                                                // pass.
                                                nextList.Add(sNewItemOUT + kontrolnyRID);
                                                dHodnotaAkt = 0;

                                                switch (callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1))
                                                {
                                                    case "1": //AKTÃVA

                                                        #region AKTÃVA

                                                        // Sums every Akt1 row with this output: each input
                                                        // key gets the edited suffix appended and column 3
                                                        // gives the sign, so inputs 400 with "+" and 150
                                                        // with "-" give 250.
                                                        foreach (System.Data.DataRow DataRowAkt1 in callaza_i_dtValuesAkt1.Rows)
                                                        {
                                                            if (DataRowAkt1.ItemArray[2].ToString() == DataRowFirst.ItemArray[2].ToString())
                                                            {
                                                                sItemINAkt1 = DataRowAkt1.ItemArray[3 + iColIndex].ToString() + kontrolnyRID;
                                                                switch (DataRowAkt1.ItemArray[3].ToString())
                                                                {
                                                                    case "+":
                                                                        // Inputs that feed CALLAZA_E888 are added as
                                                                        // absolute values, so a negative input still raises
                                                                        // that total. For example, inputs -200 and 300 give
                                                                        // 500, not 100.
                                                                        if (DataRowAkt1["ItemOUT"].ToString() == "CALLAZA_E888")                                                                        
                                                                            dHodnotaAkt += Math.Abs(CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[sItemINAkt1].CALLAZA_p_ValueConverted));
                                                                        else
                                                                            dHodnotaAkt += CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[sItemINAkt1].CALLAZA_p_ValueConverted);
                                                                        break;
                                                                    case "-":
                                                                        // A "-" row subtracts the input as it is, with no
                                                                        // absolute value, also for CALLAZA_E888.
                                                                        dHodnotaAkt -= CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[sItemINAkt1].CALLAZA_p_ValueConverted);
                                                                        break;
                                                                }
                                                            }
                                                        }

                                                        break;

                                                        #endregion AKTÃVA

                                                    case "2": //AKTÃVA

                                                        #region AKTÃVA

                                                        // The same sum over the Akt2 rows, for edits whose
                                                        // suffix is 2.
                                                        foreach (System.Data.DataRow DataRowAkt2 in callaza_i_dtValuesAkt2.Rows)
                                                        {
                                                            if (DataRowAkt2.ItemArray[2].ToString() == DataRowFirst.ItemArray[2].ToString())
                                                            {
                                                                sItemINAkt2 = DataRowAkt2.ItemArray[3 + iColIndex].ToString() + kontrolnyRID;
                                                               
                                                                switch (DataRowAkt2.ItemArray[3].ToString())
                                                                {
                                                                    case "+":
                                                                        if (DataRowAkt2["ItemOUT"].ToString() == "CALLAZA_E888")                                                                        
                                                                            dHodnotaAkt += Math.Abs(CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[sItemINAkt2].CALLAZA_p_ValueConverted));
                                                                        else
                                                                            dHodnotaAkt += CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[sItemINAkt2].CALLAZA_p_ValueConverted);
                                                                        break;
                                                                    case "-":
                                                                        dHodnotaAkt -= CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[sItemINAkt2].CALLAZA_p_ValueConverted);
                                                                        break;
                                                                }
                                                            }
                                                        }

                                                        break;

                                                        #endregion AKTÃVA

                                                }


                                                // The new total replaces the output both on screen
                                                // and in the shared row before later rows or passes
                                                // read it.
                                                base.CALLAZA_p_Items[sNewItemOUT + kontrolnyRID].CALLAZA_p_ValueConverted = dHodnotaAkt.ToString();
                                                callaza_i_drResultSuvaha[sNewItemOUT + kontrolnyRID] = (double)dHodnotaAkt;

                                                dHodnotaAkt = 0;



                                                // A second total for the same output is then rebuilt
                                                // in suffix 3 when the parent shows the firm
                                                // currency, otherwise 7, from the ItemINAkt1 inputs
                                                // of that suffix, whichever suffix was edited.
                                                string sItemINPas5;

                                                if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                    sItemINPas5 = "3";
                                                else
                                                    sItemINPas5 = "7";


                                                foreach (System.Data.DataRow DataRowAkt1 in callaza_i_dtValuesAkt1.Rows)
                                                {
                                                    if (DataRowAkt1["ItemOUT"].ToString() == DataRowFirst.ItemArray[2].ToString())
                                                    {
                                                        sItemINAkt1 = DataRowAkt1["ItemINAkt1"].ToString() + sItemINPas5;

                                                        switch (DataRowAkt1.ItemArray[3].ToString())
                                                        {
                                                            case "+":
                                                                // The absolute value applies when the output itself
                                                                // is CALLAZA_E888; since only rows with this output
                                                                // are summed, this matches the per-row ItemOUT test
                                                                // used above.
                                                                if (sNewItemOUT == "CALLAZA_E888")                                                                    
                                                                    dHodnotaAkt += Math.Abs(CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[sItemINAkt1].CALLAZA_p_ValueConverted));
                                                                else
                                                                    dHodnotaAkt += CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[sItemINAkt1].CALLAZA_p_ValueConverted);
                                                                break;
                                                            case "-":
                                                                dHodnotaAkt -= CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[sItemINAkt1].CALLAZA_p_ValueConverted);
                                                                break;
                                                        }
                                                    }
                                                }


                                                // Written to the item and the row but not queued, so
                                                // no later pass starts from this total.
                                                base.CALLAZA_p_Items[sNewItemOUT + sItemINPas5].CALLAZA_p_ValueConverted = dHodnotaAkt.ToString();
                                                callaza_i_drResultSuvaha[sNewItemOUT + sItemINPas5] = (double)dHodnotaAkt;
                                            }

                                            //operÃ¡cie v PASÃVE
                                            if (DataRowFirst.ItemArray[6].ToString() != "" &&
                                                (Aitem.ToString().IndexOf(DataRowFirst.ItemArray[6].ToString()) > -1) &&
                                                (DataRowFirst.ItemArray[2].ToString() != sFirstItemPAS))
                                            {
                                                sFirstItemPAS = DataRowFirst.ItemArray[2].ToString();

                                                if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                    sPas5RID = "5";
                                                else
                                                    sPas5RID = "9";

                                                // Here the output key already carries its suffix and
                                                // is queued as it is, while the asset part appends
                                                // the suffix only when queuing.
                                                sNewItemOUT = DataRowFirst.ItemArray[2].ToString() + sPas5RID;

                                                nextList.Add(sNewItemOUT);
                                                dHodnotaAkt = 0;

                                                #region AKTÃVA



                                                foreach (System.Data.DataRow DataRowPas5 in callaza_i_dtValuesPas5.Rows)
                                                {
                                                    if (DataRowPas5.ItemArray[2].ToString() == DataRowFirst.ItemArray[2].ToString())
                                                    {
                                                        // The three characters from index 5 of each column 6
                                                        // input are read as a number: below 65 the input is
                                                        // taken from suffix 3 or 7, otherwise from the same
                                                        // suffix as the output. A shorter key, or one not
                                                        // numeric there, throws and ends the recalculation
                                                        // through the catch.
                                                        if (Convert.ToInt16(DataRowPas5.ItemArray[6].ToString().Substring(5, 3)) < 65)
                                                        {
                                                            if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                                sItemINAkt1 = DataRowPas5.ItemArray[6].ToString() + "3";
                                                            else
                                                                sItemINAkt1 = DataRowPas5.ItemArray[6].ToString() + "7";
                                                        }
                                                        else
                                                            sItemINAkt1 = string.Concat(DataRowPas5.ItemArray[6].ToString(), sPas5RID);

                                                        switch (DataRowPas5.ItemArray[3].ToString())
                                                        {
                                                            case "+":
                                                                // Inputs that feed CALLAZA_E999 are added as
                                                                // absolute values, as with CALLAZA_E888 on the asset
                                                                // side.
                                                                if (DataRowPas5["ItemOUT"].ToString() == "CALLAZA_E999")
                                                                    dHodnotaAkt += Math.Abs(CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[sItemINAkt1].CALLAZA_p_ValueConverted));
                                                                else
                                                                    dHodnotaAkt += CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[sItemINAkt1].CALLAZA_p_ValueConverted);
                                                                break;
                                                            case "-":
                                                                dHodnotaAkt -= CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[sItemINAkt1].CALLAZA_p_ValueConverted);
                                                                break;
                                                        }
                                                    }
                                                }

                                                #endregion AKTÃVA



                                                base.CALLAZA_p_Items[sNewItemOUT].CALLAZA_p_ValueConverted = dHodnotaAkt.ToString();
                                                callaza_i_drResultSuvaha[sNewItemOUT] = (double)dHodnotaAkt;

                                                dHodnotaAkt = 0;

                                            }
                                        }

                                    }
                                    break;

                                    #endregion AKTÃVA

                                // For edits with suffix 3, 7, 4 or 8 the asset inputs come from
                                // column 4 with the edited suffix appended, and the passive totals
                                // go to a suffix mapped from it.
                                case "3": //PASÃVA
                                case "7":
                                case "4":
                                case "8":

                                    #region PASÃVA

                                    foreach (DataRow DataRowFirst in callaza_i_dtValuesPSU.Rows)
                                        {
                                            #region AKTÃVA

                                            // Column 4 is the input column here, the same column
                                            // that a suffix 1 edit uses on the asset side.
                                            if (DataRowFirst.ItemArray[4].ToString() != "" &&
                                               (Aitem.ToString().IndexOf(DataRowFirst.ItemArray[4].ToString()) > -1) &&
                                               (DataRowFirst.ItemArray[2].ToString() != sFirstItemOUT))
                                            {


                                                sFirstItemOUT = DataRowFirst.ItemArray[2].ToString();
                                                sNewItemOUT = DataRowFirst.ItemArray[2].ToString() + kontrolnyRID;
                                                nextList.Add(sNewItemOUT);
                                                dHodnotaAkt = 0;

                                                foreach (DataRow DataRowAkt1 in callaza_i_dtValuesAkt1.Rows)
                                                {
                                                    if (DataRowAkt1.ItemArray[2].ToString() == DataRowFirst.ItemArray[2].ToString())
                                                    {
                                                        sItemINAkt1 = DataRowAkt1.ItemArray[4].ToString() + kontrolnyRID;

                                                        switch (DataRowAkt1.ItemArray[3].ToString())
                                                        {
                                                            case "+":
                                                                if (DataRowAkt1["ItemOUT"].ToString() == "CALLAZA_E888")                                                                    
                                                                    dHodnotaAkt += Math.Abs(CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[sItemINAkt1].CALLAZA_p_ValueConverted));
                                                                else
                                                                    dHodnotaAkt += CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[sItemINAkt1].CALLAZA_p_ValueConverted);
                                                                break;
                                                            case "-":
                                                                dHodnotaAkt -= CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[sItemINAkt1].CALLAZA_p_ValueConverted);
                                                                break;
                                                        }
                                                    }
                                                }

                                                base.CALLAZA_p_Items[sNewItemOUT].CALLAZA_p_ValueConverted = dHodnotaAkt.ToString();
                                                callaza_i_drResultSuvaha[sNewItemOUT] = (double)dHodnotaAkt;
                                                dHodnotaAkt = 0;
                                            }

                                            #endregion AKTÃVA

                                            #region PASÃVA

                                            if (DataRowFirst.ItemArray[6].ToString() != "" &&
                                                (Aitem.ToString().IndexOf(DataRowFirst.ItemArray[6].ToString()) > -1) &&
                                                (DataRowFirst.ItemArray[2].ToString() != sFirstItemPAS))
                                            {


                                                sFirstItemPAS = DataRowFirst.ItemArray[2].ToString();

                                                // Maps the edited suffix to the passive output
                                                // suffix: 3 to 5, 7 to 9, 4 to 6 and 8 to a.
                                                switch (callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1))
                                                {
                                                    case "3":
                                                        sPas5RID = "5";
                                                        break;
                                                    case "7":
                                                        sPas5RID = "9";
                                                        break;
                                                    case "4":
                                                        sPas5RID = "6";
                                                        break;
                                                    case "8":
                                                        sPas5RID = "a";
                                                        break;
                                                }

                                                    sNewItemOUT = DataRowFirst.ItemArray[2].ToString() + sPas5RID;

                                                nextList.Add(sNewItemOUT);
                                                dHodnotaAkt = 0;

                                                #region PASÃVA



                                                foreach (System.Data.DataRow DataRowPas5 in callaza_i_dtValuesPas5.Rows)
                                                {
                                                    if (DataRowPas5.ItemArray[2].ToString() == DataRowFirst.ItemArray[2].ToString())
                                                    {
                                                        // Inputs below 65 keep the edited suffix and the
                                                        // others take the mapped one, so for an edit ending
                                                        // in 4 an input below 65 is read with suffix 4 and
                                                        // the rest with suffix 6.
                                                        if (Convert.ToInt16(DataRowPas5.ItemArray[6].ToString().Substring(5, 3)) < 65)
                                                        {
                                                            sItemINAkt1 = string.Concat(DataRowPas5.ItemArray[6].ToString(), kontrolnyRID);
                                                        }
                                                        else
                                                            sItemINAkt1 = string.Concat(DataRowPas5.ItemArray[6].ToString(), sPas5RID);

                                                        switch (DataRowPas5.ItemArray[3].ToString())
                                                        {
                                                            case "+":
                                                                if (DataRowPas5["ItemOUT"].ToString() == "CALLAZA_E999")                                                                    
                                                                    dHodnotaAkt += Math.Abs(CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[sItemINAkt1].CALLAZA_p_ValueConverted));
                                                                else
                                                                    dHodnotaAkt += CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[sItemINAkt1].CALLAZA_p_ValueConverted);
                                                                break;
                                                            case "-":
                                                                dHodnotaAkt -= CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[sItemINAkt1].CALLAZA_p_ValueConverted);
                                                                break;
                                                        }
                                                    }
                                                }


                                                #endregion PASÃVA

                                                base.CALLAZA_p_Items[sNewItemOUT].CALLAZA_p_ValueConverted = dHodnotaAkt.ToString();
                                                callaza_i_drResultSuvaha[sNewItemOUT] = (double)dHodnotaAkt;

                                                dHodnotaAkt = 0;
                                            }
                                            #endregion PASÃVA

                                        }

                                    break;
                                #endregion PASÃVA

                                case "5": //PasÃ­va - ÄasÅ¥ 5
                                case "6":
                                case "9":
                                case "a":
                                    #region PASÃ­va - ÄasÅ¥ 5

                                    // For edits with suffix 5, 6, 9 or a only the Pas5 rows are
                                    // scanned, and the output keeps the edited suffix.
                                    foreach (DataRow DataRowPas5 in callaza_i_dtValuesPas5.Rows)
                                    {


                                        if (DataRowPas5.ItemArray[6].ToString() != "" &&
                                            (Aitem.ToString().IndexOf(DataRowPas5.ItemArray[6].ToString()) > -1)
                                            && (DataRowPas5.ItemArray[2].ToString() != sFirstItemPAS))
                                        {


                                            sFirstItemPAS = DataRowPas5.ItemArray[2].ToString();
                                            sNewItemOUT = DataRowPas5.ItemArray[2].ToString() + kontrolnyRID;
                                            nextList.Add(sNewItemOUT);
                                            dHodnotaAkt = 0;


                                            #region PASÃ­va - ÄasÅ¥ 5



                                            // Sums all Pas5 rows of the matched output. Inputs
                                            // below 65 are read from the paired suffix, 3 for 5, 4
                                            // for 6, 7 for 9 and 8 for a; the rest use the edited
                                            // suffix itself.
                                            foreach (System.Data.DataRow DataRowPas51 in callaza_i_dtValuesPas5.Rows)
                                            {
                                                if (DataRowPas51.ItemArray[2].ToString() == DataRowPas5.ItemArray[2].ToString())
                                                {
                                                    if (Convert.ToInt16(DataRowPas51.ItemArray[6].ToString().Substring(5, 3)) < 65)
                                                    {
                                                        switch (kontrolnyRID)
                                                        {
                                                            case "5":
                                                                sItemINAkt1 = string.Concat(DataRowPas51.ItemArray[6].ToString(), "3");
                                                                break;
                                                            case "6":
                                                                sItemINAkt1 = string.Concat(DataRowPas51.ItemArray[6].ToString(), "4");
                                                                break;
                                                            case "9":
                                                                sItemINAkt1 = string.Concat(DataRowPas51.ItemArray[6].ToString(), "7");
                                                                break;
                                                            case "a":
                                                                sItemINAkt1 = string.Concat(DataRowPas51.ItemArray[6].ToString(), "8");
                                                                break;
                                                        }
                                                    }
                                                    else
                                                        sItemINAkt1 = string.Concat(DataRowPas51.ItemArray[6].ToString(), kontrolnyRID);

                                                    switch (DataRowPas51.ItemArray[3].ToString())
                                                    {
                                                        case "+":
                                                            if (DataRowPas51["ItemOUT"].ToString() == "CALLAZA_E999")                                                                
                                                                dHodnotaAkt += Math.Abs(CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[sItemINAkt1].CALLAZA_p_ValueConverted));
                                                            else
                                                                dHodnotaAkt += CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[sItemINAkt1].CALLAZA_p_ValueConverted);
                                                            break;
                                                        case "-":
                                                            dHodnotaAkt -= CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[sItemINAkt1].CALLAZA_p_ValueConverted);
                                                            break;
                                                    }
                                                }
                                            }


                                            #endregion PASÃ­va - ÄasÅ¥ 5



                                            base.CALLAZA_p_Items[sNewItemOUT].CALLAZA_p_ValueConverted = dHodnotaAkt.ToString();
                                            callaza_i_drResultSuvaha[sNewItemOUT] = (double)dHodnotaAkt;

                                            dHodnotaAkt = 0;
                                        }
                                    }

                                    break;
                                    #endregion PASÃ­va - ÄasÅ¥ 5



                            }

                        }
                        // nextList is cloned rather than assigned, because the next pass clears
                        // nextList at its start; sharing one list would empty the queue before
                        // that pass reads it.
                        Alist.Clear();
                        Alist = (ArrayList)nextList.Clone();
                    }

                    // The form is unfrozen and redrawn only after all passes. If an exception is
                    // thrown, the catch unfreezes it.
                    base.CALLAZA_p_SboForm.Freeze(false);
                    callaza_l_bFrozen = false;
                    base.CALLAZA_p_SboForm.Update();
                    CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }
            }
            catch (Exception ex)
            {
                // Only a freeze made by this call is undone, and the status text is cleared with
                // it; the error is then rethrown with the form and method name prefixed.
                if (callaza_l_bFrozen)
                {
                    base.CALLAZA_p_SboForm.Freeze(false);
                    CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + ex.Message);
            }
        }

        #endregion Methods
    }
}
