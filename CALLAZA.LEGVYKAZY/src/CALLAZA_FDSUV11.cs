/*
 * Fills a report form from the first result row of its CALLAZA_FDPSUV parent, shows the currency
 * columns that parent selects, and keeps dependent fields consistent when the user edits one. The
 * constructor resolves the parent. The load event copies values and lazily runs a stored procedure
 * whose rows are split into rule tables, and CALLAZA_m_PrepocetHodnot walks those tables pass by
 * pass to rewrite every output fed by the edited field. Buttons print, export, save and load
 * through CALLAZA_Vykazy, most of them on a background STA thread, and the shared
 * callaza_i_bThread flag blocks closing the form while such a thread runs.
 */
using System;
using System.IO;
using System.Linq;
using CALLAZA.Base;
using CALLAZA.Base.Form;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Form class built on the inherited CALLAZA_Form. It reaches items through the inherited
    /// CALLAZA_p_Items and overrides the item-press, validate, close and load handlers.
    /// </summary>
    public class CALLAZA_FDSUV11 : CALLAZA_Form
    {
        
        /// <summary>
        /// Kept separately so the hiding CALLAZA_p_AddOn property below returns the add-on passed
        /// to the constructor.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Becomes true only after CALLAZA_m_GetValuesPSU succeeds. CALLAZA_m_LoadForm and
        /// CALLAZA_m_PrepocetHodnot both test it, so the procedure runs once per form after a
        /// success, and a failed run is retried on the next edit.
        /// </summary>
        private Boolean callaza_i_bValuesPSU = false;
        /// <summary>
        /// Copied from the parent in CALLAZA_m_LoadForm. While it is false, printing first asks for
        /// confirmation, and the parent's matching flag also disables the save, load and export
        /// buttons.
        /// </summary>
        private Boolean callaza_i_bZaokruhlovanie = false;
        /// <summary>
        /// Raw rows from the stored procedure, read by position. Index 2 is an output item prefix
        /// (compared with the ItemOUT column), index 3 the sign "+" or "-", indexes 4 and 5 the
        /// input prefixes for suffix keys 1 and 2, and index 6 the input prefix for the Pas5 rules.
        /// </summary>
        private System.Data.DataTable callaza_i_dtValuesPSU;
        /// <summary>
        /// Same schema, keeping the first row of each run of equal index-2 values. It tells
        /// CALLAZA_m_LoadForm whether a field prefix is the output of some rule.
        /// </summary>
        private System.Data.DataTable callaza_i_dtDistinctPSU;
        /// <summary>
        /// Rows whose ItemINAkt1 column is not empty. They are summed for outputs with suffix 1, 3,
        /// 4, 7 and 8, and for the extra 3 or 7 total written when the key is 1 or 2.
        /// </summary>
        private System.Data.DataTable callaza_i_dtValuesAkt1;
        /// <summary>
        /// Rows whose ItemINAkt2 column is not empty; read only when the edited key is 2.
        /// </summary>
        private System.Data.DataTable callaza_i_dtValuesAkt2;
        /// <summary>
        /// Rows whose ItemINPas5 column is not empty; they drive the outputs with suffix 5, 6, 9
        /// and a.
        /// </summary>
        private System.Data.DataTable callaza_i_dtValuesPas5;
        /// <summary>
        /// True while a worker thread started by a save, load or export button runs. The close
        /// handler refuses to close the form meanwhile, and each worker resets the flag in its
        /// finally block.
        /// </summary>
        private Boolean callaza_i_bThread = false;
        /// <summary>
        /// Stays null unless the parent object's full type name is exactly
        /// CALLAZA.LEGVYKAZY.CALLAZA_FDPSUV. CALLAZA_m_LoadForm skips all filling when it is null.
        /// </summary>
        private CALLAZA_FDPSUV callaza_i_clsFDPSUV;

        
        /// <summary>
        /// Scratch holder for localized messages, overwritten before each use.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;
        
        /// <summary>
        /// Both directories are filled in CALLAZA_m_LoadForm from the add-on and handed to every
        /// CALLAZA_Vykazy generation call; they are empty before the form loads.
        /// </summary>
        private string callaza_i_TemplateDir = "";
        private string callaza_i_OutputDir = "";
        
        /// <summary>
        /// Passed to CALLAZA_Vykazy as CALLAZA_p_Encoding by the XML export worker.
        /// </summary>
        private string callaza_i_sTypVystupu = "";


        /// <summary>
        /// Passes the arguments to the base form, keeps the add-on, and resolves the parent at
        /// once, so CALLAZA_p_ParentFormFDPSUV is already set when the load event reads it.
        /// </summary>
        public CALLAZA_FDSUV11(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {

            callaza_i_clsAddOn = callaza_a_clsAddOn;

            this.CALLAZA_m_SettingParentForms();
        }

        /// <summary>
        /// Casts the parent only when its runtime type name matches by string. A parent of any
        /// other type, a subclass included, leaves callaza_i_clsFDPSUV null.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            if (this.CALLAZA_p_ParentObject != null)
            {
                string callaza_l_sNameParent = this.CALLAZA_p_ParentObject.GetType().FullName;

                if (callaza_l_sNameParent == "CALLAZA.LEGVYKAZY.CALLAZA_FDPSUV")
                {
                    this.callaza_i_clsFDPSUV = (CALLAZA_FDPSUV)this.CALLAZA_p_ParentObject;
                }
            }
        }

        /// <summary>
        /// Hidden with `new`, so callers typed as this class get the stored add-on, while callers
        /// typed as CALLAZA_Form still reach the base member.
        /// </summary>
        public new CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return this.callaza_i_clsAddOn; }

        }

        /// <summary>
        /// Also hidden with `new`; it reads the business object through the stored add-on on every
        /// access.
        /// </summary>
        public new CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return this.callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        public CALLAZA_FDPSUV CALLAZA_p_ParentFormFDPSUV
        {
            get { return this.callaza_i_clsFDPSUV; }
        }

        /// <summary>
        /// The fields are filled before the base load handler runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
           
            this.CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        //Before Action = True
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Maps folder tab presses to pane levels. After tab 5 the pane number no longer
            // follows the item name: CALLAZA_FSUV61 opens pane 6, CALLAZA_FSUV62 pane 7,
            // CALLAZA_FSUV7 pane 8 and CALLAZA_FSUV8 pane 9. Other UIDs leave the pane unchanged.
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FSUV1":
                        this.CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FSUV2":
                        this.CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                    case "CALLAZA_FSUV3":
                        this.CALLAZA_p_SboForm.PaneLevel = 3;
                        break;
                    case "CALLAZA_FSUV4":
                        this.CALLAZA_p_SboForm.PaneLevel = 4;
                        break;
                    case "CALLAZA_FSUV5":
                        this.CALLAZA_p_SboForm.PaneLevel = 5;
                        break;
                    case "CALLAZA_FSUV61":
                        this.CALLAZA_p_SboForm.PaneLevel = 6;
                        break;
                    case "CALLAZA_FSUV62":
                        this.CALLAZA_p_SboForm.PaneLevel = 7;
                        break;
                    case "CALLAZA_FSUV7":
                        this.CALLAZA_p_SboForm.PaneLevel = 8;
                        break;
                    case "CALLAZA_FSUV8":
                        this.CALLAZA_p_SboForm.PaneLevel = 9;
                        break;

                }
            }
            catch (Exception Ex)
            {
                // Errors are shown in a one-button message box and are not rethrown.
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(Ex.Message, 1, "", "", "");
            }
            finally
            {
                // Calling the base handler in finally means the out parameter BubbleEvent is
                // assigned on every path, even after an exception.
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        //Before Action = False
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Dispatches button presses after the event has been handled. Unknown UIDs go straight
            // to the base handler.
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BPRNT":
                    // Starts at 1, so printing goes ahead without a prompt when
                    // callaza_i_bZaokruhlovanie is true.
                    int callaza_l_iResult = 1;

                    if (!callaza_i_bZaokruhlovanie)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        // MessageBox returns the 1-based number of the clicked button, so 1 means
                        // the first, CALLAZA_p_MessageYes, button. Choosing the second skips
                        // printing.
                        callaza_l_iResult = this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "");
                    }

                    if (callaza_l_iResult == 1)
                    {
                        CALLAZA_m_PrintSuvahaFDF();
                    }
                    break;

                case "CALLAZA_BXML":
                
                    // Returns at once, because the export runs on its own thread.
                    CALLAZA_m_SaveToXML();
                    break;

                // The save, load and "_VV" save buttons each freeze the form and start a worker
                // that unfreezes it when done.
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

        //Before Action = False
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // IndexOf finds the text anywhere in the UID, so any item whose UID contains
            // CALLAZA_E0 or CALLAZA_E1 triggers a recalculation. This happens only when its value
            // really changed.
            if (pVal.ItemUID.IndexOf("CALLAZA_E0", 0) > -1 || pVal.ItemUID.IndexOf("CALLAZA_E1", 0) > -1)
            {
                if (pVal.ItemChanged)
                {
                    this.CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                }
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        //Before Action = True
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Closing is allowed by default and vetoed while a worker thread runs. The base close
            // handler runs only when closing was not vetoed; otherwise BubbleEvent stays false.
            BubbleEvent = true;
            try
            {
                if (callaza_i_bThread) BubbleEvent = false;
            }
            catch { }
            if (BubbleEvent) base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Copies the parent's settings and first result row into the fields, decides which fields
        /// are editable and which currency columns show, then selects pane 1. The Left changes
        /// below are relative to each item's current position, so every run moves those items
        /// again.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar flags are turned off.
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                
                //set directories
                callaza_i_TemplateDir = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                

                // Without a CALLAZA_FDPSUV parent nothing is filled and the pane level is not set.
                if (this.CALLAZA_p_ParentFormFDPSUV != null)
                {

                    // CALLAZA_ESAB holds the template name read later by printing, saving, loading
                    // and export. Some of these append "_VV" or "_E" to pick a variant.
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha;

                    //Flag Zaokruhlovanie
                    callaza_i_bZaokruhlovanie = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie;

                    // When the flag is off, the notice text goes into CALLAZA_EOM2 and both
                    // CALLAZA_EOM2 and CALLAZA_EUL are locked.
                    if (!callaza_i_bZaokruhlovanie)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_01");
                        this.CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value = callaza_i_sErrMsg;
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2", false);
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_EUL", false);
                    }
                   
                    // Localized prefix, followed by the caption of the parent's option button that
                    // matches CALLAZA_p_iTypOdDo 1, 2 or 3. Any other value leaves CALLAZA_EODD as
                    // it was.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_02");

                    switch (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_iTypOdDo)
                    {
                        case 1:
                            this.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_OUCT"].CALLAZA_p_SboOptionButton.Caption;
                            break;

                        case 2:
                            this.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_ODOK"].CALLAZA_p_SboOptionButton.Caption;
                            break;

                        case 3:
                            this.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_ODPH"].CALLAZA_p_SboOptionButton.Caption;
                            break;
                    }

                    // Reads the parent's flag again rather than the copied field; both hold the
                    // same value at this point.
                    if (!this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie)
                    {
                        this.CALLAZA_p_Items["CALLAZA_LZAO"].CALLAZA_p_SboStaticText.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_04");
                    }

                    // Values and editability are set only when the parent has at least one result
                    // row. The layout steps after this block run either way.
                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha != null && this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha.Rows.Count > 0)
                    {
                        //Get values PSU for Suvaha
                        if (!callaza_i_bValuesPSU && this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena)
                        {
                            // Fetched before the loop because the enable decision below needs
                            // callaza_i_dtDistinctPSU. It is skipped when the parent forbids
                            // updates, which leaves that table null.
                            this.CALLAZA_m_GetValuesPSU(this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha);
                        }

                        // Only the first row is used; any further rows are ignored.
                        System.Data.DataRow callaza_l_ResultSuvaha = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha.Rows[0];

                        //Set Values to fields
                        foreach (System.Data.DataColumn callaza_l_Column in callaza_l_ResultSuvaha.Table.Columns)
                        {
                            // Each column is matched to an item by name, and columns with no item
                            // of that UID are skipped.
                            if (this.CALLAZA_p_Items.CALLAZA_m_Contains(callaza_l_Column.ColumnName))
                            {
                                // The cell is written as text; a DBNull cell becomes the empty
                                // string through ToString.
                                this.CALLAZA_p_Items[callaza_l_Column.ColumnName].CALLAZA_p_ValueConverted = callaza_l_ResultSuvaha[callaza_l_Column.ColumnName].ToString();

                                // Only CALLAZA_E0 and CALLAZA_E1 fields get editability and layout
                                // changes. Their UIDs are read as a 12-character prefix plus a
                                // one-character suffix: CALLAZA_E0011 has prefix CALLAZA_E001 and
                                // suffix 1.
                                if (callaza_l_Column.ColumnName.IndexOf("CALLAZA_E0", 0) > -1 || 
                                    callaza_l_Column.ColumnName.IndexOf("CALLAZA_E1", 0) > -1)
                                {
                                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena)
                                    {
                                        // With "Y", every such field is enabled, rule outputs
                                        // included.
                                        if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                        {
                                            // Assigns the parent's flag, which is true inside this
                                            // branch.
                                            this.CALLAZA_p_Items[callaza_l_Column.ColumnName].CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena;
                                        }
                                        else
                                        {
                                            // If the distinct table is null or empty, this step
                                            // enables no field.
                                            if (callaza_i_dtDistinctPSU != null && callaza_i_dtDistinctPSU.Rows.Count > 0)
                                            {
                                                // Otherwise a field is enabled only if its prefix is
                                                // no rule's output and its suffix is neither 3 nor
                                                // 7. CALLAZA_E0011 qualifies when no row has ItemOUT
                                                // = 'CALLAZA_E001'; CALLAZA_E0013 never does.
                                                if (callaza_i_dtDistinctPSU.Select("ItemOUT ='" + callaza_l_Column.ColumnName.Substring(0, 12) + "'").Length == 0 &&
                                                    callaza_l_Column.ColumnName.Substring(12, 1) != "3" && 
                                                    callaza_l_Column.ColumnName.Substring(12, 1) != "7")
                                                {
                                                    this.CALLAZA_p_Items[callaza_l_Column.ColumnName].CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena;
                                                }
                                            }
                                        }
                                    }

                                    // Suffixes 3 to 6 become visible under CALLAZA_p_FiremnaMena.
                                    // They are widened to 170 or 251 only when
                                    // CALLAZA_p_SystemovaMena is off.
                                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                    {
                                        switch (callaza_l_Column.ColumnName.Substring(callaza_l_Column.ColumnName.Length - 1, 1))
                                        {
                                            case "3":
                                            case "4":
                                                this.CALLAZA_p_Items[callaza_l_Column.ColumnName].CALLAZA_p_SboItem.Visible = true;
                                                if (!this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                                {
                                                    this.CALLAZA_p_Items[callaza_l_Column.ColumnName].CALLAZA_p_SboItem.Width = 170;
                                                }
                                                break;

                                            case "5":
                                            case "6":
                                                this.CALLAZA_p_Items[callaza_l_Column.ColumnName].CALLAZA_p_SboItem.Visible = true;
                                                if (!this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                                {
                                                    this.CALLAZA_p_Items[callaza_l_Column.ColumnName].CALLAZA_p_SboItem.Width = 251;
                                                }
                                                break;
                                        }
                                    }

                                    // Suffixes 7, 8, 9 and a become visible under
                                    // CALLAZA_p_SystemovaMena. When CALLAZA_p_FiremnaMena is off
                                    // they are also shifted left by 86 or 126 and given the same
                                    // widths of 170 or 251.
                                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                    {
                                        switch (callaza_l_Column.ColumnName.Substring(callaza_l_Column.ColumnName.Length - 1, 1))
                                        {
                                            case "7":
                                            case "8":
                                                this.CALLAZA_p_Items[callaza_l_Column.ColumnName].CALLAZA_p_SboItem.Visible = true;
                                                if (!this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                {
                                                    // Left is changed relative to its current value, so
                                                    // each call moves the item again.
                                                    this.CALLAZA_p_Items[callaza_l_Column.ColumnName].CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items[callaza_l_Column.ColumnName].CALLAZA_p_SboItem.Left - 86;
                                                    this.CALLAZA_p_Items[callaza_l_Column.ColumnName].CALLAZA_p_SboItem.Width = 170;
                                                }
                                                break;

                                            case "9":
                                            case "a":
                                                this.CALLAZA_p_Items[callaza_l_Column.ColumnName].CALLAZA_p_SboItem.Visible = true;
                                                if (!this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                {
                                                    this.CALLAZA_p_Items[callaza_l_Column.ColumnName].CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items[callaza_l_Column.ColumnName].CALLAZA_p_SboItem.Left - 126;
                                                    this.CALLAZA_p_Items[callaza_l_Column.ColumnName].CALLAZA_p_SboItem.Width = 251;
                                                }
                                                break;
                                        }
                                    }
                                }
                            }//END If Column exists in form
                        }

                    }

                    // Saving, loading, the "_VV" save and XML export are all disabled if
                    // CALLAZA_p_SystemovaMena is on or the parent's CALLAZA_p_Zaokruhlovanie is
                    // off.
                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena || !this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie)
                    {
                        this.CALLAZA_p_Items["CALLAZA_BUPO"].CALLAZA_p_SboItem.Enabled = false;

                        this.CALLAZA_p_Items["CALLAZA_BUS"].CALLAZA_p_SboItem.Enabled = false;
                        this.CALLAZA_p_Items["CALLAZA_BNS"].CALLAZA_p_SboItem.Enabled = false;
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_BXML", false);
                    }

                    // Printing is disabled only by CALLAZA_p_SystemovaMena. With only
                    // CALLAZA_p_Zaokruhlovanie off it stays available behind the confirmation
                    // prompt.
                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                    {
                        this.CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = false;
                    }

                    // The EM items follow the same scheme as the value columns. With both flags
                    // set, all eight show without moving; with one flag, only the x1 or x2 set
                    // shows.
                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena && this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                    {
                        this.CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Visible = true;
                    }
                    else
                    {
                        if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                        {
                            this.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Visible = true;

                            // Same offsets and widths as the 7/8 and 9/a value columns above: 86
                            // with width 170, and 126 with width 251.
                            this.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Left - 86;
                            this.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Width = 170;

                            this.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Left - 86;
                            this.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Width = 170;

                            this.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Left - 126;
                            this.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Width = 251;

                            this.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Left - 126;
                            this.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Width = 251;
                        }

                        if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                        {
                            this.CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Visible = true;

                            // The x1 set keeps its position and only gets the widths used for
                            // single-currency columns.
                            this.CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Width = 170;
                            this.CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Width = 170;
                            this.CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Width = 251;
                            this.CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Width = 251;

                        }



                    }

                    
                    // When the parent's CALLAZA_p_UdajePO is "3" and it names a file, that file is
                    // loaded at once through the "_VV" template.
                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_UdajePO == "3" && !this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_File.Equals(string.Empty))
                    {
                        this.CALLAZA_m_LoadSuvahaVV();
                    }


                    // Set last, after the optional load, which itself clicks the first tab.
                    this.CALLAZA_p_SboForm.PaneLevel = 1;
                }
              
            }
            catch (Exception Ex)
            {
                // Rewraps the error with the form and method name; only the message text is
                // carried over.
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + Ex.Message);
            }
        }

        //Get values from external tables
        private void CALLAZA_m_GetValuesPSU(string callaza_a_sTemplateSuvaha)
        {
            try
            {
                System.Collections.ArrayList callaza_l_ParametersSP = new System.Collections.ArrayList();
                System.Data.DataRow[] callaza_l_RowsDT;

                string callaza_l_sItemOUT = "";

                callaza_l_ParametersSP.Add(callaza_a_sTemplateSuvaha);

                CALLAZA.Base.StoredProcs.CALLAZA_ResultSP callaza_l_ResultSP = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_Suvaha2003sk_1_Ptab", callaza_l_ParametersSP, false);

                // On failure the error text is shown, the flag stays false and existing tables are
                // kept, so the next call tries again.
                if (!callaza_l_ResultSP.CALLAZA_p_IsError)
                {

                    callaza_i_dtValuesPSU = callaza_l_ResultSP.CALLAZA_p_ResultTable;
                    // Clone copies only the schema; rows are imported below.
                    callaza_i_dtDistinctPSU = callaza_i_dtValuesPSU.Clone();

                    //Create Distinct Validation Table
                    callaza_l_RowsDT = callaza_i_dtValuesPSU.Select();

                    // Removes only adjacent duplicates of index 2: output values A, A, B, A give
                    // A, B, A. The result is distinct only if the procedure returns rows grouped
                    // by output.
                    for (int i = 0; i < callaza_l_RowsDT.Length; i++)
                    {
                        if (callaza_l_sItemOUT != callaza_l_RowsDT[i].ItemArray[2].ToString())
                        {
                            callaza_i_dtDistinctPSU.ImportRow(callaza_l_RowsDT[i]);
                            // Updated only on a change, so it always holds the last kept output
                            // prefix.
                            callaza_l_sItemOUT = callaza_l_RowsDT[i].ItemArray[2].ToString();
                        }
                    }

                    //Actualization Table 1
                    callaza_i_dtValuesAkt1 = callaza_i_dtValuesPSU.Clone();
                    // Select with this filter returns rows whose column differs from the empty
                    // string. Each subset keeps the full column layout, so the positional reads in
                    // the recalculation stay valid.
                    callaza_l_RowsDT = callaza_i_dtValuesPSU.Select("ItemINAkt1 <> ''");

                    for (int i = 0; i < callaza_l_RowsDT.Length; i++)
                    {
                        callaza_i_dtValuesAkt1.ImportRow(callaza_l_RowsDT[i]);
                    }

                    //Actualization Table 2
                    callaza_i_dtValuesAkt2 = callaza_i_dtValuesPSU.Clone();
                    callaza_l_RowsDT = callaza_i_dtValuesPSU.Select("ItemINAkt2 <> ''");

                    for (int i = 0; i < callaza_l_RowsDT.Length; i++)
                    {
                        callaza_i_dtValuesAkt2.ImportRow(callaza_l_RowsDT[i]);
                    }

                    //Table Pas5
                    callaza_i_dtValuesPas5 = callaza_i_dtValuesPSU.Clone();
                    callaza_l_RowsDT = callaza_i_dtValuesPSU.Select("ItemINPas5 <> ''");

                    for (int i = 0; i < callaza_l_RowsDT.Length; i++)
                    {
                        callaza_i_dtValuesPas5.ImportRow(callaza_l_RowsDT[i]);
                    }

                    // Set only after all four tables are built.
                    callaza_i_bValuesPSU = true;

                }
                else
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_ResultSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            catch (Exception Ex)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPSU :: " + Ex.Message);
            }

        }


        /// <summary>
        /// Builds the FDF output on the UI thread. The status bar shows a loading notice until
        /// finally clears it.
        /// </summary>
        private void CALLAZA_m_PrintSuvahaFDF()
        {
            

            try
            {
                

                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy callaza_l_clsVykaz = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                callaza_l_clsVykaz.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save;



                // Passes the template from CALLAZA_ESAB, both directories and the CALLAZA_CTVJ
                // value. Exceptions are rethrown to the press handler.
                callaza_l_clsVykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir, this.CALLAZA_p_Items["CALLAZA_CTVJ"].CALLAZA_p_Value);



            }
            catch (Exception Ex)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_PrintSuvahaFDF :: " + Ex.Message);
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }


        /// <summary>
        /// Freezes the form and returns. The worker started here unfreezes it in its finally block,
        /// so the form stays frozen for the whole save.
        /// </summary>
        private void CALLAZA_m_SaveSuvaha()
        {
            try
            {
                

                this.CALLAZA_p_SboForm.Freeze(true);

                System.Threading.Thread oThread = new System.Threading.Thread(new System.Threading.ThreadStart(CALLAZA_m_ThreadSaveSuvaha));
                // The apartment state must be set before Start, since SetApartmentState on a
                // started thread throws.
                oThread.SetApartmentState(System.Threading.ApartmentState.STA);
                oThread.Start();

                

            }
            catch (Exception Ex)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_SaveSuvaha :: " + Ex.Message);
            }
        }

        /// <summary>
        /// Worker for the save button. It sets the busy flag, shows a notice and writes the xml
        /// output for the CALLAZA_ESAB template; flag, freeze and status are reset in finally.
        /// </summary>
        private void CALLAZA_m_ThreadSaveSuvaha()
        {


            try
            {
                callaza_i_bThread = true;

                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_SaveSuvaha_01"), SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy callaza_l_clsVykaz = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                callaza_l_clsVykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir, "", true, false);



            }
            catch (Exception Ex)
            {
                // Errors go to a message box because an exception escaping a thread's start method
                // would end the process rather than reach the button handler.
                this.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveSuvaha :: " + Ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // These steps run on the worker thread, after any error box has been dismissed.
                callaza_i_bThread = false;
                this.CALLAZA_p_SboForm.Freeze(false);

                this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Same freeze-and-thread pattern for the "_VV" variant; its worker shows no status text.
        /// </summary>
        private void CALLAZA_m_SaveSuvahaVV()
        {
            try
            {
                this.CALLAZA_p_SboForm.Freeze(true);

                System.Threading.Thread oThread = new System.Threading.Thread(new System.Threading.ThreadStart(CALLAZA_m_ThreadSaveSuvahaVV));
                oThread.SetApartmentState(System.Threading.ApartmentState.STA);
                oThread.Start();

            }
            catch (Exception Ex)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_SaveSuvahaVV :: " + Ex.Message);
            }
        }

        private void CALLAZA_m_ThreadSaveSuvahaVV()
        {
            // The "_VV" suffix selects the variant template: an CALLAZA_ESAB value T becomes T_VV.
            string callaza_l_sTemplateSuvaha = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";

            try
            {
                callaza_i_bThread = true;
                CALLAZA_Vykazy callaza_l_clsVykaz = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                callaza_l_clsVykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, callaza_l_sTemplateSuvaha, callaza_i_TemplateDir, callaza_i_OutputDir, "", true, false);
            }
            catch (Exception Ex)
            {
                this.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveSuvahaVV :: " + Ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                callaza_i_bThread = false;
                this.CALLAZA_p_SboForm.Freeze(false);
            }

        }

        /// <summary>
        /// Same freeze-and-thread pattern as saving; the worker unfreezes the form.
        /// </summary>
        private void CALLAZA_m_LoadSuvaha()
        {
            try
            {

                this.CALLAZA_p_SboForm.Freeze(true);

                System.Threading.Thread oThread = new System.Threading.Thread(new System.Threading.ThreadStart(CALLAZA_m_ThreadLoadSuvaha));
                oThread.SetApartmentState(System.Threading.ApartmentState.STA);
                oThread.Start();



            }
            catch (Exception Ex)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_LoadSuvaha :: " + Ex.Message);
            }
        }

        

        /// <summary>
        /// Worker for the load button. It asks for an XML file and loads it into the form through
        /// the CALLAZA_ESAB template. Focus, freeze and status are restored in finally whether or
        /// not a file was chosen.
        /// </summary>
        private void CALLAZA_m_ThreadLoadSuvaha()
        {
            string callaza_l_sDirectory = string.Empty;
            string callaza_l_sFilePath = string.Empty;

            try
            {
                // Set before the dialog opens, so the form cannot be closed while the dialog is
                // shown.
                callaza_i_bThread = true;

                // An empty output directory makes the dialog open in the add-on's reports folder.
                // A configured directory is used only if it exists.
                callaza_l_sDirectory = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();


                //Open file dialog
                if (callaza_l_sDirectory.Equals(string.Empty))
                {
                    callaza_l_sFilePath = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");

                }
                else
                {
                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sDirectory))
                    {
                        // A directory separator is appended to the configured path before the
                        // dialog opens.
                        callaza_l_sFilePath = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_l_sDirectory + Path.DirectorySeparatorChar, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");

                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        // A missing directory is reported with %par1% replaced by its path. The
                        // file path stays empty, so nothing is loaded.
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_l_sDirectory), 1, "", "", "");
                    }

                }

                // An empty path skips loading, while the finally block still runs.
                if (!callaza_l_sFilePath.Equals(string.Empty))
                {

                    // Switches to the first tab and puts focus on CALLAZA_ESAB, which is enabled
                    // only for this load and disabled again in finally.
                    this.CALLAZA_p_Items["CALLAZA_FSUV1"].CALLAZA_m_Click();
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = true;
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_m_Click();

                    this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadSuvaha_01"), SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                    CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                    // CALLAZA_m_LoadVykaz receives the form itself, the template and the chosen
                    // path.
                    callaza_l_clsVykazy.CALLAZA_m_LoadVykaz(this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_l_sFilePath);

                }

                
            }
            catch (Exception Ex)
            {
                this.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadSuvaha :: " + Ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // Clears the flag and unfreezes; focus moves to CALLAZA_EICO before CALLAZA_ESAB
                // is disabled again.
                callaza_i_bThread = false;

                this.CALLAZA_p_SboForm.Freeze(false);
                this.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();
                this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = false;

                // Redraws the items changed while the form was frozen.
                this.CALLAZA_p_SboForm.Update();

                this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Loads the parent's chosen file into the form through the "_VV" template. It runs
        /// synchronously during CALLAZA_m_LoadForm.
        /// </summary>
        private void CALLAZA_m_LoadSuvahaVV()
        {
            string callaza_l_sTemplateSuvaha = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";

            try
            {
                string callaza_l_sFileLoad = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_File;

                // The first tab is clicked before the form is frozen.
                this.CALLAZA_p_Items["CALLAZA_FSUV1"].CALLAZA_m_Click();

                this.CALLAZA_p_SboForm.Freeze(true);

                CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                callaza_l_clsVykazy.CALLAZA_m_LoadVykaz(this, callaza_l_sTemplateSuvaha, callaza_l_sFileLoad);
            }
            catch (Exception Ex)
            {
                // Errors reach CALLAZA_m_LoadForm, which wraps them a second time.
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_LoadSuvahaVV :: " + Ex.Message);
            }
            finally
            {
                // Unfreezes, moves focus to CALLAZA_EICO and redraws whether or not the load
                // succeeded.
                this.CALLAZA_p_SboForm.Freeze(false);

                this.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();

                this.CALLAZA_p_SboForm.Update();
            }

        }


        /// <summary>
        /// After an edit, recomputes every field that depends on it. The rule tables map input
        /// prefixes to output prefixes with a sign. Each pass of the while loop finds the outputs
        /// fed by the UIDs changed in the previous pass, rewrites them and queues their UIDs, so
        /// changes ripple up until a pass finds no dependent output. The loop ends only if the
        /// rules form no cycle.
        /// </summary>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            System.Collections.ArrayList callaza_l_Values = new System.Collections.ArrayList();
            System.Collections.ArrayList callaza_l_GroupValues = new System.Collections.ArrayList();

            // The key is the edited UID's last character. It stays fixed for all passes, even when
            // later passes carry UIDs with other suffixes.
            string callaza_l_key = callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);
            int callaza_l_key_out = 0;
            string callaza_l_ItemOUTcm = "";
            string callaza_l_ItemOUT = "";
            string callaza_l_ItemIN = "";
            string callaza_l_sItemOUTBL = "";
            double callaza_l_dValueOUT = 0;
            string callaza_l_ifItemOUTcm = "";
            string callaza_l_ifItemOUTBL = "";
            string callaza_l_sKeyValue = string.Empty;

            // Records whether the form was frozen, so the catch block unfreezes only then.
            bool callaza_l_bFrozen = false;
            try
            {

                // Loads the rule tables on first use. If that fails they stay null and nothing is
                // recalculated.
                if (!callaza_i_bValuesPSU)
                {
                    CALLAZA_m_GetValuesPSU(this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha);
                }

                // With no rule rows nothing is recomputed, not even the difference below.
                if (callaza_i_dtValuesPSU != null && callaza_i_dtValuesPSU.Rows.Count > 0)
                {

                    this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                    this.CALLAZA_p_SboForm.Freeze(true);
                    callaza_l_bFrozen = true;

                    callaza_l_Values.Add(callaza_a_sItemUID);
                    // The first 12 characters form the row prefix shared by all suffix columns of
                    // one line.
                    callaza_l_sItemOUTBL = callaza_a_sItemUID.Substring(0, 12);

                    // For an edited suffix 1 or 2 on a line that is no rule's output, another
                    // column of the line is set to column 1 minus column 2. For example, 1000 in
                    // CALLAZA_E0011 and 250 in CALLAZA_E0012 give 750. This test reads the
                    // character at index 12, not the last character.
                    if ((callaza_a_sItemUID.Substring(12, 1) == "1" || callaza_a_sItemUID.Substring(12, 1) == "2") && callaza_i_dtValuesPSU.Select("ItemOUT='" + callaza_l_sItemOUTBL + "'").Length == 0)
                    {

                        // Both branches compute the same difference; only the target column
                        // differs, 3 with CALLAZA_p_FiremnaMena and 7 without.
                        if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                        {
                            callaza_l_dValueOUT = this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_sItemOUTBL + "1"].CALLAZA_p_ValueConverted) - this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_sItemOUTBL + "2"].CALLAZA_p_ValueConverted);
                            this.CALLAZA_p_Items[callaza_l_sItemOUTBL + "3"].CALLAZA_p_ValueConverted = callaza_l_dValueOUT.ToString();
                        }
                        else
                        {
                            callaza_l_dValueOUT = this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_sItemOUTBL + "1"].CALLAZA_p_ValueConverted) - this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_sItemOUTBL + "2"].CALLAZA_p_ValueConverted);
                            this.CALLAZA_p_Items[callaza_l_sItemOUTBL + "7"].CALLAZA_p_ValueConverted = callaza_l_dValueOUT.ToString();
                        }

                    }

                    // Each pass reads callaza_l_Values and fills callaza_l_GroupValues. An empty
                    // group ends the loop, which happens at once when the key is not a handled
                    // suffix.
                    while (callaza_l_Values.Count > 0)
                    {

                        callaza_l_GroupValues.Clear();

                        foreach (object callaza_l_strValue in callaza_l_Values)
                        {
                            // Per-UID resets. The two markers hold the last output prefix handled,
                            // so consecutive rule rows for the same output compute its sum only
                            // once.
                            callaza_l_dValueOUT = 0;
                            callaza_l_ifItemOUTcm = "";
                            callaza_l_ifItemOUTBL = "";

                            switch (callaza_l_key)
                            {
                                case "1":
                                case "2":
                                    // Key 1 reads index 4 and key 2 reads index 5, the input
                                    // prefix columns for these keys.
                                    callaza_l_key_out = Convert.ToInt16(callaza_l_key);

                                    foreach (System.Data.DataRow callaza_l_RowPSU in callaza_i_dtValuesPSU.Rows)
                                    {
                                        // A row matches when its input prefix occurs anywhere in
                                        // the current UID, by substring rather than equality;
                                        // input CALLAZA_E001 matches CALLAZA_E0011.
                                        if (callaza_l_RowPSU.ItemArray[3 + callaza_l_key_out].ToString() != "" && callaza_l_strValue.ToString().IndexOf(callaza_l_RowPSU.ItemArray[3 + callaza_l_key_out].ToString()) > -1 && callaza_l_RowPSU.ItemArray[2].ToString() != callaza_l_ifItemOUTcm)
                                        {
                                            callaza_l_ifItemOUTcm = callaza_l_RowPSU.ItemArray[2].ToString();

                                            callaza_l_ItemOUT = callaza_l_RowPSU.ItemArray[2].ToString();
                                            // Queued with the edited key, so the next pass
                                            // propagates to whatever this output feeds.
                                            callaza_l_GroupValues.Add(callaza_l_ItemOUT + callaza_l_key);


                                            callaza_l_dValueOUT = 0;

                                            // If no Akt row carries this output, the sum stays 0
                                            // and 0 is written.
                                            switch (callaza_l_key)
                                            {
                                                case "1":
                                                    //Get value from template for "Old Period"
                                                    foreach (System.Data.DataRow callaza_l_RowAkt1 in callaza_i_dtValuesAkt1.Rows)
                                                    {
                                                        // Sums every Akt1 row for this output: "+" adds and
                                                        // "-" subtracts the input field with the same key,
                                                        // and other signs are ignored. Rows +A and -B with
                                                        // A1 = 100 and B1 = 30 give 70.
                                                        if (callaza_l_RowAkt1.ItemArray[2].ToString() == callaza_l_RowPSU.ItemArray[2].ToString())
                                                        {
                                                            callaza_l_ItemIN = callaza_l_RowAkt1.ItemArray[3 + callaza_l_key_out].ToString() + callaza_l_key;

                                                            switch (callaza_l_RowAkt1.ItemArray[3].ToString())
                                                            {
                                                                case "+":
                                                                    callaza_l_dValueOUT += this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_ItemIN].CALLAZA_p_ValueConverted);
                                                                    break;
                                                                case "-":
                                                                    callaza_l_dValueOUT -= this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_ItemIN].CALLAZA_p_ValueConverted);
                                                                    break;
                                                            }
                                                        }
                                                    }
                                                    break;
                                                case "2":
                                                    //Get value from Template for "Actual Period"
                                                    foreach (System.Data.DataRow callaza_l_RowAkt2 in callaza_i_dtValuesAkt2.Rows)
                                                    {
                                                        // Same sum for key 2, but over the Akt2 table and
                                                        // its index-5 inputs.
                                                        if (callaza_l_RowAkt2.ItemArray[2].ToString() == callaza_l_RowPSU.ItemArray[2].ToString())
                                                        {
                                                            callaza_l_ItemIN = callaza_l_RowAkt2.ItemArray[3 + callaza_l_key_out].ToString() + callaza_l_key;

                                                            switch (callaza_l_RowAkt2.ItemArray[3].ToString())
                                                            {
                                                                case "+":
                                                                    callaza_l_dValueOUT += this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_ItemIN].CALLAZA_p_ValueConverted);
                                                                    break;
                                                                case "-":
                                                                    callaza_l_dValueOUT -= this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_ItemIN].CALLAZA_p_ValueConverted);
                                                                    break;
                                                            }
                                                        }
                                                    }
                                                    break;
                                                    
                                            }

                                            //Set value to changed combined item
                                            this.CALLAZA_p_Items[callaza_l_ItemOUT + callaza_l_key].CALLAZA_p_ValueConverted = callaza_l_dValueOUT.ToString();

                                            //Setting header in BL hlavicka (sum of BL1 blc3 - Cisty zisk alebo strata) - Akt 1
                                            callaza_l_dValueOUT = 0;
                                            // After the key-specific output, the same output's 3
                                            // column (7 without CALLAZA_p_FiremnaMena) is
                                            // recomputed from the Akt1 rows' ItemINAkt1 inputs,
                                            // whatever the key. This value is written but not
                                            // queued.
                                            if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                            {
                                                callaza_l_sKeyValue = "3";
                                            }
                                            else
                                            {
                                                callaza_l_sKeyValue = "7";
                                            }

                                            foreach (System.Data.DataRow callaza_l_RowAkt1 in callaza_i_dtValuesAkt1.Rows)
                                            {
                                                if (callaza_l_RowAkt1["ItemOUT"].ToString() == callaza_l_RowPSU.ItemArray[2].ToString())
                                                {

                                                    callaza_l_ItemIN = callaza_l_RowAkt1["ItemINAkt1"].ToString() + callaza_l_sKeyValue;

                                                    switch (callaza_l_RowAkt1.ItemArray[3].ToString())
                                                    {
                                                        case "+":
                                                            callaza_l_dValueOUT += this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_ItemIN].CALLAZA_p_ValueConverted);
                                                            break;
                                                        case "-":
                                                            callaza_l_dValueOUT -= this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_ItemIN].CALLAZA_p_ValueConverted);
                                                            break;
                                                    }

                                                }
                                            }
                                            // Written even when no Akt1 row matched, in which case
                                            // it becomes 0.
                                            this.CALLAZA_p_Items[callaza_l_ItemOUT + callaza_l_sKeyValue].CALLAZA_p_ValueConverted = callaza_l_dValueOUT.ToString();

                                        }



                                        //Setting "Kapitalove fondy"
                                        if (callaza_l_RowPSU.ItemArray[6].ToString() != "" && callaza_l_strValue.ToString().IndexOf(callaza_l_RowPSU.ItemArray[6].ToString()) > -1 && callaza_l_RowPSU.ItemArray[2].ToString() != callaza_l_ifItemOUTBL)
                                        {
                                            // A Pas5 input found in the current UID rewrites its
                                            // output's 5 column (9 without CALLAZA_p_FiremnaMena)
                                            // and queues it. callaza_l_ItemOUTcm keeps that suffix
                                            // for the input choice below.
                                            callaza_l_ifItemOUTBL = callaza_l_RowPSU.ItemArray[2].ToString();

                                            if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                            {
                                                callaza_l_ItemOUTcm = "5";
                                            }
                                            else
                                            {
                                                callaza_l_ItemOUTcm = "9";
                                            }

                                            callaza_l_ItemOUT = callaza_l_RowPSU.ItemArray[2].ToString() + callaza_l_ItemOUTcm;
                                            callaza_l_GroupValues.Add(callaza_l_ItemOUT);


                                            callaza_l_dValueOUT = 0;

                                            foreach (System.Data.DataRow callaza_l_RowPas5 in callaza_i_dtValuesPas5.Rows)
                                            {
                                                // Sums the Pas5 rows of this output by sign.
                                                // Characters 9 to 11 of the input prefix are parsed
                                                // as a number: below 65 or equal to 888, the input
                                                // is read from its 3 or 7 column, otherwise from the
                                                // output's own suffix. CALLAZA_E012 gives 12, so
                                                // suffix 3 or 7; CALLAZA_E070 gives 70, so 5 or 9.
                                                // Non-numeric characters make Convert.ToInt16 throw
                                                // and abort the recalculation.
                                                if (callaza_l_RowPas5.ItemArray[2].ToString() == callaza_l_RowPSU.ItemArray[2].ToString())
                                                {

                                                    //check BLfirma or BL operat
                                                    if (Convert.ToInt16(callaza_l_RowPas5.ItemArray[6].ToString().Substring(9, 3)) < 65 || Convert.ToInt16(callaza_l_RowPas5.ItemArray[6].ToString().Substring(9, 3)) == 888)
                                                    {
                                                        //BL firma a BL spolu
                                                        if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                        {
                                                            callaza_l_ItemIN = callaza_l_RowPas5.ItemArray[6].ToString() + "3";
                                                        }
                                                        else
                                                        {
                                                            callaza_l_ItemIN = callaza_l_RowPas5.ItemArray[6].ToString() + "7";
                                                        }

                                                    }
                                                    else
                                                    {
                                                        // Other inputs are read with the same suffix as the
                                                        // output, 5 or 9.
                                                        callaza_l_ItemIN = callaza_l_RowPas5.ItemArray[6].ToString() + callaza_l_ItemOUTcm;
                                                    }


                                                    switch (callaza_l_RowPas5.ItemArray[3].ToString())
                                                    {
                                                        case "+":
                                                            callaza_l_dValueOUT += this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_ItemIN].CALLAZA_p_ValueConverted);
                                                            break;
                                                        case "-":
                                                            callaza_l_dValueOUT -= this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_ItemIN].CALLAZA_p_ValueConverted);
                                                            break;
                                                    }

                                                }
                                            }
                                            this.CALLAZA_p_Items[callaza_l_ItemOUT].CALLAZA_p_ValueConverted = callaza_l_dValueOUT.ToString();

                                            callaza_l_dValueOUT = 0;

                                        }
                                    }

                                    break;
                                
                                case "3":
                                case "7":
                                case "4":
                                case "8":
                                    
                                    
                                    // For keys 3, 4, 7 and 8 the Akt1 input prefix at index 4 is
                                    // matched, and the output gets the same key as the edited
                                    // field.
                                    foreach (System.Data.DataRow callaza_l_RowPSU in callaza_i_dtValuesPSU.Rows)
                                    {
                                        if (callaza_l_RowPSU.ItemArray[4].ToString() != "" && callaza_l_strValue.ToString().IndexOf(callaza_l_RowPSU.ItemArray[4].ToString()) > -1 && callaza_l_RowPSU.ItemArray[2].ToString() != callaza_l_ifItemOUTcm)
                                        {
                                            callaza_l_ifItemOUTcm = callaza_l_RowPSU.ItemArray[2].ToString();

                                            callaza_l_ItemOUT = callaza_l_RowPSU.ItemArray[2].ToString() + callaza_l_key;
                                            callaza_l_GroupValues.Add(callaza_l_ItemOUT);

                                            //Get value from template for "Actual Period"
                                            callaza_l_dValueOUT = 0;

                                            // Inputs come from the Akt1 table even for keys 4 and
                                            // 8, read with the edited key as suffix.
                                            foreach (System.Data.DataRow callaza_l_RowAkt1 in callaza_i_dtValuesAkt1.Rows)
                                            {
                                                if (callaza_l_RowAkt1.ItemArray[2].ToString() == callaza_l_RowPSU.ItemArray[2].ToString())
                                                {
                                                    callaza_l_ItemIN = callaza_l_RowAkt1.ItemArray[4].ToString() + callaza_l_key;

                                                    switch (callaza_l_RowAkt1.ItemArray[3].ToString())
                                                    {
                                                        case "+":
                                                            callaza_l_dValueOUT += this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_ItemIN].CALLAZA_p_ValueConverted);
                                                            
                                                            break;
                                                        case "-":
                                                            callaza_l_dValueOUT -= this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_ItemIN].CALLAZA_p_ValueConverted);
                                                            break;
                                                    }


                                                }
                                            }

                                            //Set value to changed combined item
                                            this.CALLAZA_p_Items[callaza_l_ItemOUT].CALLAZA_p_ValueConverted = callaza_l_dValueOUT.ToString();
                                            
                                            // Reset so the Pas5 sum below starts from zero.
                                            callaza_l_dValueOUT = 0;

                                        }

                                        //Get value from template for "Capital Finds" Setting "Kapitalove fondy"
                                        if (callaza_l_RowPSU.ItemArray[6].ToString() != "" && callaza_l_strValue.ToString().IndexOf(callaza_l_RowPSU.ItemArray[6].ToString()) > -1 && callaza_l_RowPSU.ItemArray[2].ToString() != callaza_l_ifItemOUTBL)
                                        {
                                            // The Pas5 output column follows from the key: 3 gives
                                            // 5, 7 gives 9, 4 gives 6 and 8 gives a.
                                            callaza_l_ifItemOUTBL = callaza_l_RowPSU.ItemArray[2].ToString();

                                            switch (callaza_l_key)
                                            {
                                                case "3":
                                                    callaza_l_ItemOUTcm = "5";
                                                    break;
                                                case "7":
                                                    callaza_l_ItemOUTcm = "9";
                                                    break;
                                                case "4":
                                                    callaza_l_ItemOUTcm = "6";
                                                    break;
                                                case "8":
                                                    callaza_l_ItemOUTcm = "a";
                                                    break;
                                            }

                                            callaza_l_ItemOUT = callaza_l_RowPSU.ItemArray[2].ToString() + callaza_l_ItemOUTcm;
                                            callaza_l_GroupValues.Add(callaza_l_ItemOUT);


                                            callaza_l_dValueOUT = 0;

                                            foreach (System.Data.DataRow callaza_l_RowPas5 in callaza_i_dtValuesPas5.Rows)
                                            {
                                                // Same prefix test as above. Inputs parsed below 65
                                                // or equal to 888 are read with the edited key,
                                                // others with the mapped output suffix.
                                                if (callaza_l_RowPas5.ItemArray[2].ToString() == callaza_l_RowPSU.ItemArray[2].ToString())
                                                {

                                                    //check BLfirma or BL operat
                                                    if (Convert.ToInt16(callaza_l_RowPas5.ItemArray[6].ToString().Substring(9, 3)) < 65 || Convert.ToInt16(callaza_l_RowPas5.ItemArray[6].ToString().Substring(9, 3)) == 888)
                                                    {
                                                        //BL firma a BL spolu
                                                        callaza_l_ItemIN = callaza_l_RowPas5.ItemArray[6].ToString() + callaza_l_key;

                                                    }
                                                    else
                                                    {
                                                        // For example, with key 4, a CALLAZA_E070 input is
                                                        // read from its 6 column.
                                                        callaza_l_ItemIN = callaza_l_RowPas5.ItemArray[6].ToString() + callaza_l_ItemOUTcm;
                                                    }


                                                    switch (callaza_l_RowPas5.ItemArray[3].ToString())
                                                    {
                                                        case "+":
                                                            callaza_l_dValueOUT += this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_ItemIN].CALLAZA_p_ValueConverted);
                                                            break;
                                                        case "-":
                                                            callaza_l_dValueOUT -= this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_ItemIN].CALLAZA_p_ValueConverted);
                                                            break;
                                                    }

                                                }
                                            }
                                            // Written even if no Pas5 row matched, giving 0.
                                            this.CALLAZA_p_Items[callaza_l_ItemOUT].CALLAZA_p_ValueConverted = callaza_l_dValueOUT.ToString();

                                            callaza_l_dValueOUT = 0;
                                        }
                                    }
                                    break;
                                // For an edited 5, 6, 9 or a column only Pas5 rules apply. They
                                // are matched on index 6 of the Pas5 table itself, and the output
                                // keeps the edited key.
                                case "5":
                                case "6":
                                case "9":
                                case "a":

                                    //Setting "Kapitalove fondy"
                                    foreach (System.Data.DataRow callaza_l_RowPas5 in callaza_i_dtValuesPas5.Rows)
                                    {
                                        if (callaza_l_RowPas5.ItemArray[6].ToString() != "" && callaza_l_strValue.ToString().IndexOf(callaza_l_RowPas5.ItemArray[6].ToString()) > -1 && callaza_l_RowPas5.ItemArray[2].ToString() != callaza_l_ifItemOUTBL)
                                        {
                                            callaza_l_ifItemOUTBL = callaza_l_RowPas5.ItemArray[2].ToString();

                                            // Queued with the edited key for the next pass.
                                            callaza_l_ItemOUT = callaza_l_RowPas5.ItemArray[2].ToString() + callaza_l_key;
                                            callaza_l_GroupValues.Add(callaza_l_ItemOUT);


                                            callaza_l_dValueOUT = 0;

                                            foreach (System.Data.DataRow callaza_l_RowPas5i in callaza_i_dtValuesPas5.Rows)
                                            {
                                                // Sums all Pas5 rows of this output. For inputs
                                                // parsed below 65 or equal to 888 the key maps back:
                                                // 5 to 3, 6 to 4, 9 to 7 and a to 8; other inputs
                                                // use the key itself.
                                                if (callaza_l_RowPas5i.ItemArray[2].ToString() == callaza_l_RowPas5.ItemArray[2].ToString())
                                                {

                                                    //check BLfirma or BL operat
                                                    if (Convert.ToInt16(callaza_l_RowPas5i.ItemArray[6].ToString().Substring(9, 3)) < 65 || Convert.ToInt16(callaza_l_RowPas5i.ItemArray[6].ToString().Substring(9, 3)) == 888)
                                                    {
                                                        //BL firma a BL spolu
                                                        switch (callaza_l_key)
                                                        {
                                                            case "5":
                                                                callaza_l_ItemIN = callaza_l_RowPas5i.ItemArray[6].ToString() + "3";
                                                                break;
                                                            case "6":
                                                                callaza_l_ItemIN = callaza_l_RowPas5i.ItemArray[6].ToString() + "4";
                                                                break;
                                                            case "9":
                                                                callaza_l_ItemIN = callaza_l_RowPas5i.ItemArray[6].ToString() + "7";
                                                                break;
                                                            case "a":
                                                                callaza_l_ItemIN = callaza_l_RowPas5i.ItemArray[6].ToString() + "8";
                                                                break;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        callaza_l_ItemIN = callaza_l_RowPas5i.ItemArray[6].ToString() + callaza_l_key;
                                                    }


                                                    switch (callaza_l_RowPas5i.ItemArray[3].ToString())
                                                    {
                                                        case "+":
                                                            callaza_l_dValueOUT += this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_ItemIN].CALLAZA_p_ValueConverted);
                                                            break;
                                                        case "-":
                                                            callaza_l_dValueOUT -= this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_ItemIN].CALLAZA_p_ValueConverted);
                                                            break;
                                                    }

                                                }
                                            }
                                            this.CALLAZA_p_Items[callaza_l_ItemOUT].CALLAZA_p_ValueConverted = callaza_l_dValueOUT.ToString();

                                            callaza_l_dValueOUT = 0;

                                        }
                                    }
                                    break;

                            }

                        }

                        // The next pass works on a copy. callaza_l_GroupValues is cleared at the
                        // start of each pass, so sharing that list would empty the work queue;
                        // Clone gives an independent list.
                        callaza_l_Values.Clear();
                        callaza_l_Values = (System.Collections.ArrayList)callaza_l_GroupValues.Clone();

                    }


                    // Redraw stays suspended from the first write to the last, then the form is
                    // updated once.
                    this.CALLAZA_p_SboForm.Freeze(false);
                    callaza_l_bFrozen = false;
                    this.CALLAZA_p_SboForm.Update();

                    this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);

                }





            }
            catch (Exception Ex)
            {
                // Unfreezes only if the freeze happened, then rethrows with the method name to the
                // validate handler.
                if (callaza_l_bFrozen)
                {
                    this.CALLAZA_p_SboForm.Freeze(false);
                    this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
                }
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + Ex.Message);
            }
        }


        //Event for save xml
        
        private void CALLAZA_m_SaveToXML()
        {
            // Unlike the other buttons, export does not freeze the form; it starts the STA thread
            // and returns.
            try
            {
                System.Threading.Thread oThread = new System.Threading.Thread(new System.Threading.ThreadStart(CALLAZA_m_ThreadSaveToXML));
                oThread.SetApartmentState(System.Threading.ApartmentState.STA);
                oThread.Start();


            }
            catch (Exception Ex)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + Ex.Message);
            }

        }

        /// <summary>
        /// Export worker. It uses the "_E" template, the xml1 output type and the
        /// callaza_i_sTypVystupu encoding, clears the busy flag in finally, and shows errors
        /// instead of throwing them, as the other workers do.
        /// </summary>
        private void CALLAZA_m_ThreadSaveToXML()
        {

            try
            {
                callaza_i_bThread = true;

                CALLAZA_Vykazy callaza_l_clsVykaz = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                callaza_l_clsVykaz.CALLAZA_p_Encoding = callaza_i_sTypVystupu;

                callaza_l_clsVykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml1, this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_E", callaza_i_TemplateDir, callaza_i_OutputDir, "", true, false);

                
            }
            catch (Exception Ex)
            {
                this.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + Ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                callaza_i_bThread = false;
                

            }
        }


    }
}
