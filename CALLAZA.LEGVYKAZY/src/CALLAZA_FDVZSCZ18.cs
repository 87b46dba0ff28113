/*
 * Drives a SAP Business One form that shows report rows handed over by its parent parameter form,
 * lets the user edit amounts in a matrix, and writes the report out as FDF or XML or reads it back
 * from an XML file. On load, the parent's result table fills the header items and the matrix. The
 * parent's flags decide which amount columns show, which rows can be edited and which buttons
 * work. Each changed matrix cell starts a recalculation that walks a row-to-total mapping, loaded
 * through a stored procedure, and rewrites the dependent total rows level by level. Loading from a
 * chosen file and saving XML each run on their own STA thread, and a shared flag keeps the form
 * from closing while either runs.
 */
using System;
using System.Threading;
using System.Data;
using System.Collections;

using SAPbobsCOM;
using SAPbouiCOM;

using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.Matrix;
using CALLAZA.Base.StoredProcs;

namespace CALLAZA.LEGVYKAZY
{
    #region CALLAZA_Vykaz2_003
    /// <summary>
    /// Most of what the form shows and allows is read from the parent form's properties during
    /// load. The matrix CALLAZA_MVZS is the report body that the print, XML, file-load and
    /// recalculation paths all work on.
    /// </summary>
    public class CALLAZA_FDVZSCZ18 : CALLAZA_Form
    {
        #region Global Variables

        /// <summary>
        /// Add-on reference used for directories, message boxes, the status bar, language texts
        /// and, through its business object, stored procedures.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;

        /// <summary>
        /// True once CALLAZA_m_GetValuesPSU has filled the mapping tables. It stops the stored
        /// procedure from running again on every cell edit.
        /// </summary>
        private bool callaza_i_bValuesP = false;
        /// <summary>
        /// Copied from the parent's rounding flag at load. When false, printing asks for
        /// confirmation first, and the XML and file-load buttons are disabled.
        /// </summary>
        private bool callaza_i_bZaokruhlovanie = false;
        /// <summary>
        /// Set by the background load and save threads for their whole run and cleared in their
        /// finally blocks. While it is true the form refuses to close.
        /// </summary>
        private bool callaza_i_bThread = false;

        /// <summary>
        /// Full mapping returned by the stored procedure. Recalculation reads its third, fourth and
        /// fifth columns by position as total row, sign and source row.
        /// </summary>
        private System.Data.DataTable callaza_i_dtValuesPVZS = null;
        /// <summary>
        /// Same schema as the mapping, with repeats of the third column collapsed when adjacent.
        /// Load looks up ItemOUT in it to decide which matrix rows get editable cells.
        /// </summary>
        private System.Data.DataTable callaza_i_dtDistinctPVZS = null;
        /// <summary>
        /// Mapping rows whose ItemIN is not empty, filled together with the other two tables.
        /// </summary>
        private System.Data.DataTable callaza_i_dtValuesVZS = null;

        /// <summary>
        /// Wrapper of the matrix CALLAZA_MVZS, taken from the form's matrix collection at load.
        /// </summary>
        private CALLAZA_Matrix callaza_i_clsMatrixMVZS = null;

        /// <summary>
        /// Scratch holder for the current language text; several methods overwrite it just before
        /// they use it.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;

        /// <summary>
        /// Parent parameter form, or null when the form was opened from anything else.
        /// </summary>
        private CALLAZA_FDPVZSCZ callaza_i_clsFDPVZSCZ = null;

        /// <summary>
        /// Template and output directories of the add-on, captured at load and passed to the report
        /// generator for both FDF and XML output.
        /// </summary>
        private string callaza_i_TemplateDir = "";
        private string callaza_i_OutputDir = "";

        /// <summary>
        /// Passed to the XML generator as its encoding.
        /// </summary>
        private string callaza_i_sTypVystupu = "";

        #endregion

        #region Constructor

        /// <summary>
        /// The parent object is set up by the base constructor, so CALLAZA_m_SettingParentForms is
        /// called after it. The form load later depends on the link it sets.
        /// </summary>
        public CALLAZA_FDVZSCZ18(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            CALLAZA_m_SettingParentForms();
        }


        #endregion

        /// <summary>
        /// Links this form to its parent only when the parent is the parameter form
        /// CALLAZA_FDPVZSCZ. For any other parent the reference stays null, and the form load then
        /// skips filling the form.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            if (this.CALLAZA_p_ParentObject != null)
            {
                String retClass = this.CALLAZA_p_ParentObject.GetType().FullName;

                if (retClass == "CALLAZA.LEGVYKAZY.CALLAZA_FDPVZSCZ")
                {
                    this.callaza_i_clsFDPVZSCZ = (CALLAZA_FDPVZSCZ)this.CALLAZA_p_ParentObject;
                }
            }
        }

        #region CALLAZA MEMBERS

        /// <summary>
        /// Obtain the AddOn reference.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return this.callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Obtain the Bussiness reference.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return this.callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        #endregion

        /// <summary>
        /// The form is filled before the base load handling runs; an exception from
        /// CALLAZA_m_LoadForm skips the base call.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            this.CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Folder items CALLAZA_F1 and CALLAZA_F2 switch the form pane, which decides which items
        /// show. The base handler runs in finally, so BubbleEvent is always assigned, even after an
        /// error message.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case ("CALLAZA_F1"):
                        this.CALLAZA_p_SboForm.PaneLevel = 1;
                        break;

                    case ("CALLAZA_F2"):
                        this.CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                }



            }
            catch (Exception ex)
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message);
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// CALLAZA_BPRNT prints FDF, CALLAZA_BXML saves XML and CALLAZA_BNS loads values from an
        /// XML file. Any other item goes straight to the base handler.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case ("CALLAZA_BPRNT"):
                    {
                        // Suvaha 2 CZ

                        int iOdpoved = 1;

                        // iOdpoved starts at 1, the value the message box returns for its first
                        // button. With rounding on, printing goes ahead without a question; with
                        // rounding off, only the Yes answer prints.
                        if (this.callaza_i_bZaokruhlovanie == false)
                        {
                            this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                            iOdpoved = base.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "");
                        }

                        if (iOdpoved == 1)
                        {
                            CALLAZA_m_PrintSuvahaFDF();
                        }

                        break;
                    }
                case ("CALLAZA_BXML"):
                    {
                        // Suvaha 2 CZ XML   

                        this.CALLAZA_m_SaveToXML();

                        break;
                    }
                case ("CALLAZA_BNS"):
                    {
                        CALLAZA_m_LoadSuvaha();

                        break;
                    }
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Only items whose UID starts with CALLAZA_M and only real changes start a recalculation.
        /// CALLAZA_m_PrepocetHodnot itself acts only on CALLAZA_MVZS.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemUID.StartsWith("CALLAZA_M"))
            {
                if (pVal.ItemChanged)
                {
                    CALLAZA_m_PrepocetHodnot(pVal.ItemUID, pVal.Row, pVal.ColUID);
                }
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Closing is cancelled while a background thread runs, because those threads still use the
        /// form's items in their cleanup. The base handler runs only when closing is allowed.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            try
            {
                if (this.callaza_i_bThread == true)
                {
                    BubbleEvent = false;
                }
            }
            catch { }

            if (BubbleEvent)
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);

        }


        /// <summary>
        /// Runs once at form load. All toolbar icons are switched off and the directories and
        /// matrix are captured. Everything after that depends on the parent form being present.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                this.callaza_i_TemplateDir = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                this.callaza_i_OutputDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;


                // This must happen before any recalculation, which reads and writes cells through
                // this wrapper.
                this.callaza_i_clsMatrixMVZS = this.CALLAZA_p_Matrixes["CALLAZA_MVZS"];

                if (this.callaza_i_clsFDPVZSCZ != null)
                {
                    ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_ESAB"]).CALLAZA_p_Value = this.callaza_i_clsFDPVZSCZ.CALLAZA_p_Template;

                    this.callaza_i_bZaokruhlovanie = this.callaza_i_clsFDPVZSCZ.CALLAZA_p_Zaokruhlovanie;

                    // Without rounding, a language text is shown in CALLAZA_EOM2, and both that
                    // item and CALLAZA_EUL are disabled.
                    if (this.callaza_i_bZaokruhlovanie == false)
                    {
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_01");

                        ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_EOM2"]).CALLAZA_p_Value = this.callaza_i_sErrMsg;
                        base.CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2", false);
                        base.CALLAZA_m_SwitchItemEnable("CALLAZA_EUL", false);
                    }

                    // The same language text prefixes the caption of the parent's option button
                    // that matches period type 1, 2 or 3. Any other value leaves CALLAZA_EODD
                    // unchanged.
                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_02");

                    switch (this.callaza_i_clsFDPVZSCZ.CALLAZA_p_iTypOdDo)
                    {
                        case (1):
                            ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_EODD"]).CALLAZA_p_Value = this.callaza_i_sErrMsg + ((CALLAZA_OptionButton)this.callaza_i_clsFDPVZSCZ.CALLAZA_p_Items["CALLAZA_OUCT"]).CALLAZA_p_SboOptionButton.Caption;
                            break;

                        case (2):
                            ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_EODD"]).CALLAZA_p_Value = this.callaza_i_sErrMsg + ((CALLAZA_OptionButton)this.callaza_i_clsFDPVZSCZ.CALLAZA_p_Items["CALLAZA_ODOK"]).CALLAZA_p_SboOptionButton.Caption;
                            break;

                        case (3):
                            ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_EODD"]).CALLAZA_p_Value = this.callaza_i_sErrMsg + ((CALLAZA_OptionButton)this.callaza_i_clsFDPVZSCZ.CALLAZA_p_Items["CALLAZA_ODPH"]).CALLAZA_p_SboOptionButton.Caption;
                            break;
                    }


                    // Without rounding, the caption of CALLAZA_LZAO is cleared.
                    if (this.callaza_i_clsFDPVZSCZ.CALLAZA_p_Zaokruhlovanie == false)
                    {
                        ((CALLAZA_StaticText)this.CALLAZA_p_Items["CALLAZA_LZAO"]).CALLAZA_p_SboStaticText.Caption = "";
                    }


                    // Filling needs a non-null result with at least one row. An empty result
                    // leaves the header and matrix untouched, but the button and item settings
                    // below still apply.
                    if (this.callaza_i_clsFDPVZSCZ.CALLAZA_p_ResultVZS != null)
                    {
                        if (this.callaza_i_clsFDPVZSCZ.CALLAZA_p_ResultVZS.Rows.Count > 0)
                        {
                            // The mapping is loaded here only when updates are allowed. Otherwise
                            // it is loaded on the first cell edit of CALLAZA_MVZS.
                            if (this.callaza_i_bValuesP == false)
                            {
                                if (this.callaza_i_clsFDPVZSCZ.CALLAZA_p_AktualizaciaPovolena == true)
                                {
                                    this.CALLAZA_m_GetValuesPSU(this.callaza_i_clsFDPVZSCZ.CALLAZA_p_Template);
                                }
                            }

                            // Only the first row carries header values. Each column whose name
                            // matches a form item UID is written to that item through its
                            // converted value, and other columns are ignored.
                            DataRow dtrHeader = this.callaza_i_clsFDPVZSCZ.CALLAZA_p_ResultVZS.Rows[0];

                            foreach (System.Data.DataColumn dtcHead in dtrHeader.Table.Columns)
                            {
                                if (this.CALLAZA_p_Items.CALLAZA_m_Contains(dtcHead.ColumnName))
                                {
                                    this.CALLAZA_p_Items[dtcHead.ColumnName].CALLAZA_p_ValueConverted = dtrHeader[dtcHead.ColumnName].ToString();
                                }
                            }

                            // The matrix gets only rows with a non-empty ColZSC, sorted by Riadok.
                            // Matrix row numbers follow this order, and the row numbers in the
                            // mapping are used as matrix rows.
                            this.callaza_i_clsMatrixMVZS.CALLAZA_m_SetMatrixFromDataRows(this.callaza_i_clsFDPVZSCZ.CALLAZA_p_ResultVZS.Select("ColZSC<>''", "Riadok"), false);

                            // Positions 4 to 7 are the four amount columns; both loops below treat
                            // them as an inclusive range.
                            int[] iColumny = new int[2] { 4, 7 }; // stlpce

                            // Maps each amount column UID to the number used for it, which is its
                            // position plus one: position 4 gives 5 (ColZSE1), 5 gives 6
                            // (ColZSE3), 6 gives 7 (ColZSE2) and 7 gives 8 (ColZSE4).
                            Hashtable htbItems = new Hashtable();
                            htbItems.Add("ColZSE1", 5);
                            htbItems.Add("ColZSE3", 6);
                            htbItems.Add("ColZSE2", 7);
                            htbItems.Add("ColZSE4", 8);

                            // Nastavenie matrix-a editovnalny a needitovatelny cesky, sposob aktualizacie hodnot
                            if (this.callaza_i_clsFDPVZSCZ.CALLAZA_p_AktualizaciaPovolena == true)
                            {
                                bool bnajdenyPSU = false;

                                // For each matrix row, counted from 1, the four amount cells are
                                // made editable when the row's ColZSC is not among the ItemOUT
                                // values of the distinct mapping. No other code here changes the
                                // editability of rows that are found.
                                for (int i = 1; i <= this.callaza_i_clsMatrixMVZS.CALLAZA_m_RowsCount(); i++)
                                {
                                    bnajdenyPSU = false;

                                    // Without a loaded mapping nothing counts as found, so every
                                    // row becomes editable.
                                    if ((this.callaza_i_dtDistinctPVZS != null) && (this.callaza_i_dtDistinctPVZS.Rows.Count > 0))
                                    {
                                        string sItemOut = this.callaza_i_clsMatrixMVZS.CALLAZA_m_GetCellValue("ColZSC", i);

                                        // Single quotes are doubled so a value that contains one
                                        // cannot break the DataTable filter expression.
                                        DataRow[] drRows = this.callaza_i_dtDistinctPVZS.Select("ItemOUT ='" + (sItemOut ?? "").Replace("'", "''") + "'");

                                        if (drRows.Length > 0)
                                        {
                                            bnajdenyPSU = true;
                                        }
                                    }

                                    // A parent setting of "Y" for updating summary rows makes
                                    // found rows editable as well.
                                    if ((bnajdenyPSU == false) || (this.callaza_i_clsFDPVZSCZ.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y"))
                                    {
                                        for (int x = iColumny[0]; x <= iColumny[1]; x++)
                                        {
                                            this.callaza_i_clsMatrixMVZS.CALLAZA_p_SboMatrix.CommonSetting.SetCellEditable(i, x, true);
                                        }
                                    }
                                }
                            }

                            // Widths change only when exactly one currency flag is true. With only
                            // the company currency, ColZSE1 and ColZSE2 widen to 305 and ColZSE3
                            // and ColZSE4 shrink to 0; with only the system currency it is the
                            // reverse. For example, position 4 gives "5", which is ColZSE1, so
                            // ColZSE1 is widened and ColZSE3 hidden.
                            for (int j = iColumny[0]; j <= iColumny[1]; j++)
                            {
                                int iCisloStlpca = j + 1;

                                string sCisloStlpca = iCisloStlpca.ToString();

                                // plati len pre eurovyapinanie
                                if (this.callaza_i_clsFDPVZSCZ.CALLAZA_p_FiremnaMena == true)
                                {
                                    if ((sCisloStlpca == htbItems["ColZSE1"].ToString()) || (sCisloStlpca == htbItems["ColZSE2"].ToString()))
                                    {
                                        SAPbouiCOM.Column colViditelny = this.callaza_i_clsMatrixMVZS.CALLAZA_p_SboMatrix.Columns.Item(sCisloStlpca == htbItems["ColZSE1"].ToString() ? "ColZSE1" : "ColZSE2");
                                        SAPbouiCOM.Column colSkryty = this.callaza_i_clsMatrixMVZS.CALLAZA_p_SboMatrix.Columns.Item(sCisloStlpca == htbItems["ColZSE1"].ToString() ? "ColZSE3" : "ColZSE4");
                                        if (this.callaza_i_clsFDPVZSCZ.CALLAZA_p_SystemovaMena == false)
                                        {
                                            colViditelny.Width = 305;
                                            colSkryty.Width = 0;
                                        }
                                    }
                                }

                                // plati len pre systemovu menu
                                if (this.callaza_i_clsFDPVZSCZ.CALLAZA_p_SystemovaMena == true)
                                {
                                    if ((sCisloStlpca == htbItems["ColZSE3"].ToString()) || (sCisloStlpca == htbItems["ColZSE4"].ToString()))
                                    {
                                        SAPbouiCOM.Column colViditelny = this.callaza_i_clsMatrixMVZS.CALLAZA_p_SboMatrix.Columns.Item(sCisloStlpca == htbItems["ColZSE3"].ToString() ? "ColZSE3" : "ColZSE4");
                                        SAPbouiCOM.Column colSkryty = this.callaza_i_clsMatrixMVZS.CALLAZA_p_SboMatrix.Columns.Item(sCisloStlpca == htbItems["ColZSE3"].ToString() ? "ColZSE1" : "ColZSE2");
                                        if (this.callaza_i_clsFDPVZSCZ.CALLAZA_p_FiremnaMena == false)
                                        {
                                            colViditelny.Width = 305;
                                            colSkryty.Width = 0;
                                        }
                                    }
                                }

                            }
                        }
                    }

                    // Without rounding, or with the system currency, both CALLAZA_BNS and
                    // CALLAZA_BXML are disabled. The system currency also disables printing.
                    if ((this.callaza_i_clsFDPVZSCZ.CALLAZA_p_SystemovaMena == true) || (this.callaza_i_clsFDPVZSCZ.CALLAZA_p_Zaokruhlovanie == false))
                    {
                        this.CALLAZA_p_Items["CALLAZA_BNS"].CALLAZA_p_SboItem.Enabled = false;
                        base.CALLAZA_m_SwitchItemEnable("CALLAZA_BXML", false);
                    }


                    if (this.callaza_i_clsFDPVZSCZ.CALLAZA_p_SystemovaMena == true)
                    {
                        this.CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = false;
                    }

                    // With both currencies, all four items show at their form positions. With one
                    // currency, that currency's pair shows at width 304, and the system pair is
                    // also moved 153 to the left.
                    if ((this.callaza_i_clsFDPVZSCZ.CALLAZA_p_FiremnaMena == true) && (this.callaza_i_clsFDPVZSCZ.CALLAZA_p_SystemovaMena == true))
                    {
                        this.CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Visible = true;
                    }
                    else
                    {
                        if (this.callaza_i_clsFDPVZSCZ.CALLAZA_p_SystemovaMena == true)
                        {
                            this.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Left - 153;
                            this.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Width = 304;
                            this.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Left - 153;
                            this.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Width = 304;
                        }
                        if (this.callaza_i_clsFDPVZSCZ.CALLAZA_p_FiremnaMena == true)
                        {
                            this.CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Width = 304;
                            this.CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Width = 304;
                        }

                    }

                    // A file named by the parent is loaded at once. UdajePO "3" uses the PP suffix
                    // and "4" uses AP; other values load nothing.
                    if (this.callaza_i_clsFDPVZSCZ.CALLAZA_p_File.Equals(string.Empty) == false)
                    {
                        switch (callaza_i_clsFDPVZSCZ.CALLAZA_p_UdajePO)
                        {
                            case "3":
                                CALLAZA_m_LoadSuvahaVV("PP");
                                break;
                            case "4":
                                CALLAZA_m_LoadSuvahaVV("AP");
                                break;
                            default:
                                break;
                        }
                    }

                    // A non-empty Stredisko appends a language text, keyed by this form's own
                    // name, and the Stredisko description to the current text of CALLAZA_EOM1.
                    if (this.callaza_i_clsFDPVZSCZ.CALLAZA_p_Stredisko != "")
                    {
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_LoadForm_01");
                        ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_EOM1"]).CALLAZA_p_Value = ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_EOM1"]).CALLAZA_p_Value + this.callaza_i_sErrMsg + this.callaza_i_clsFDPVZSCZ.CALLAZA_p_StrediskoPopis;
                    }

                    this.CALLAZA_p_SboForm.PaneLevel = 1;
                }
            }
            catch (Exception ex)
            {
                // Errors are rethrown with the form and method name in front, so the caller sees
                // where loading failed.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);
            }
            finally
            {
            }

        }

        /// <summary>
        /// Loads the mapping of accounts and rows to total rows for the given template through a
        /// stored procedure named from the add-on prefix and code. On success it fills three tables
        /// and marks the values as loaded. On failure it only shows the error, so
        /// callaza_i_bValuesP stays false and a later edit tries again.
        /// </summary>
        private void CALLAZA_m_GetValuesPSU(string callaza_a_sTemplateSuvaha)
        {
            try
            {
                ArrayList alPars = new ArrayList();

                string itemOUT = "";

                alPars.Add(callaza_a_sTemplateSuvaha);


                // The procedure name is built from the add-on prefix and code; for example, prefix
                // "X" and code "Y" give sp_XY_VZS_Ptab_CZ. The template is its only parameter.
                CALLAZA_ResultSP clsResSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VZS_Ptab_CZ", alPars, false);

                if (!clsResSP.CALLAZA_p_IsError)
                {

                    this.callaza_i_dtValuesPVZS = clsResSP.CALLAZA_p_ResultTable;

                    // Clone copies only the schema, so the distinct table starts empty.
                    this.callaza_i_dtDistinctPVZS = this.callaza_i_dtValuesPVZS.Clone();

                    DataRow[] drDistinct = this.callaza_i_dtValuesPVZS.Select();

                    // A row is kept when its third column differs from the last kept row, so only
                    // adjacent repeats collapse: the values A, A, B, A keep three rows. Repeats
                    // that are not adjacent only add extra matches to the later ItemOUT lookup.
                    for (int i = 0; i < drDistinct.Length; i++)
                    {
                        if (itemOUT != drDistinct[i].ItemArray[2].ToString())
                        {
                            this.callaza_i_dtDistinctPVZS.ImportRow(drDistinct[i]);

                            itemOUT = drDistinct[i].ItemArray[2].ToString();
                        }
                    }


                    this.callaza_i_dtValuesVZS = this.callaza_i_dtValuesPVZS.Clone();

                    // Only rows whose ItemIN is not empty are copied.
                    DataRow[] dr = this.callaza_i_dtValuesPVZS.Select("ItemIN <> ''");

                    for (int i = 0; i < dr.Length; i++)
                    {
                        this.callaza_i_dtValuesVZS.ImportRow(dr[i]);
                    }

                    // The flag is set only on success, so a failed load is tried again later.
                    this.callaza_i_bValuesP = true;
                }
                else
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsResSP.CALLAZA_p_ErrorDescription);
                }


            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPSU :: " + ex.Message);
            }
            finally
            {
            }

        }

        /// <summary>
        /// Exports the matrix as FDF through CALLAZA_Vykazy in save2 mode, using the template code
        /// from CALLAZA_ESAB with spaces removed. The status bar shows a loading text meanwhile and
        /// is cleared in finally, even after an error.
        /// </summary>
        private void CALLAZA_m_PrintSuvahaFDF()
        {
            try
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy vyk = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                vyk.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save2;
                vyk.CALLAZA_m_GenerujVykazZMatrixu4(CALLAZA_Vykazy.callaza_TypVykazu.fdf,
                                                this,
                                                ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_ESAB"]).CALLAZA_p_Value.Replace(" ", ""),
                                                this.callaza_i_TemplateDir,
                                                this.callaza_i_OutputDir
                                               , false,false
                                               , "");

            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintSuvahaFDF :: " + ex.Message);
            }
            finally
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(string.Empty, BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Freezes the form, starts the file load on a new thread and returns at once; the thread
        /// unfreezes the form in its finally block. The apartment state is set before Start, the
        /// only point at which .NET allows it.
        /// </summary>
        private void CALLAZA_m_LoadSuvaha()
        {
            try
            {
                this.CALLAZA_p_SboForm.Freeze(true);

                Thread threadSetFile = new Thread(this.CALLAZA_m_ThreadLoadSuvaha);
                threadSetFile.SetApartmentState(ApartmentState.STA);
                threadSetFile.Start();

            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadSuvaha :: " + ex.Message);
            }
            finally
            {
            }

        }

        private void CALLAZA_m_ThreadLoadSuvaha()
        {
            string sDocDir = string.Empty;
            string sFileName = string.Empty;

            try
            {
                this.callaza_i_bThread = true;

                // The business layer's output directory decides where the dialog opens. An empty
                // value means the add-on reports directory, and an existing directory is used with
                // a trailing backslash. A missing directory shows a message with %par1% replaced
                // by its path and opens no dialog.
                sDocDir = this.CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

                if (sDocDir.Equals(string.Empty))
                    sFileName = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, (CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml"), "xml");
                else
                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(sDocDir))
                    sFileName = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(sDocDir + "\\", (CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml"), "xml");
                else
                {
                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg.Replace("%par1%", sDocDir));
                }

                // An empty file name skips loading, but the finally block still runs.
                if (sFileName.Equals(String.Empty) == false)
                {

                    // Pane 1 is shown, and CALLAZA_ESAB is enabled and clicked before loading; the
                    // finally block disables it again.
                    this.CALLAZA_p_Items["CALLAZA_F1"].CALLAZA_m_Click();

                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = true;

                    ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_ESAB"]).CALLAZA_m_Click();

                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_LoadSuvaha_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                    CALLAZA_Vykazy vyk = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                    // The file is read into this form under the template code without spaces.
                    // CALLAZA_m_NastavenieHodnot(false) then splits the loaded full year and date
                    // values into their parts.
                    vyk.CALLAZA_m_LoadVykaz2x(this, ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_ESAB"]).CALLAZA_p_Value.Replace(" ", ""), sFileName, "", "ucPod1Suvaha");

                    CALLAZA_m_NastavenieHodnot(false);
                }


            }
            catch (Exception ex)
            {
                // Errors are shown rather than rethrown, because nothing would catch them on this
                // background thread.
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadSuvaha :: " + ex.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            finally
            {
                // The busy flag is cleared first so the form can close again. The block then
                // unfreezes the form, moves the click to CALLAZA_EICO, disables CALLAZA_ESAB and
                // refreshes, whether or not loading worked.
                this.callaza_i_bThread = false;

                this.CALLAZA_p_SboForm.Freeze(false);

                ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_EICO"]).CALLAZA_m_Click();

                this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = false;

                this.CALLAZA_p_SboForm.Update();

                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(string.Empty, BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);

            }
        }

        /// <summary>
        /// Loads the parent's file into the form under an id made of the template code and a
        /// suffix. Unlike CALLAZA_m_LoadSuvaha, it runs on the calling thread, asks for no file and
        /// does not split the year and date values afterwards.
        /// </summary>
        private void CALLAZA_m_LoadSuvahaVV(string callaza_a_sVstup)
        {
            // The id is the template code without spaces plus "_" and the suffix: template "AB 1"
            // with "PP" gives "AB1_PP". It is built before try, so an error here is not wrapped
            // with the method name.
            string sFormId = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value.Replace(" ", "") + "_" + callaza_a_sVstup;

            try
            {
                string sFileName = this.callaza_i_clsFDPVZSCZ.CALLAZA_p_File;

                // Pane 1 is shown before the form is frozen.
                this.CALLAZA_p_Items["CALLAZA_F1"].CALLAZA_m_Click();

                this.CALLAZA_p_SboForm.Freeze(true);

                CALLAZA_Vykazy vyk = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                vyk.CALLAZA_m_LoadVykaz2x(this, sFormId, sFileName, "", "ucPod1Suvaha");

            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadSuvahaVV :: " + ex.Message);
            }
            finally
            {
                // Runs even after an error: it unfreezes the form, moves the click to CALLAZA_EICO
                // and refreshes.
                this.CALLAZA_p_SboForm.Freeze(false);

                ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_EICO"]).CALLAZA_m_Click();

                this.CALLAZA_p_SboForm.Update();
            }
        }

        #region PREPOCET HODNOT

        /// <summary>
        /// Recalculates total rows in the same amount column after a cell of CALLAZA_MVZS changes.
        /// In the mapping, the third column holds a total's row number, the fourth a sign and the
        /// fifth a source row number. A total is the signed sum of its source cells.
        /// </summary>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID, int callaza_a_iRow, string callaza_a_sCol)
        {
            ArrayList alLevel1 = new ArrayList();
            ArrayList alLevel2 = new ArrayList();

            // Only the last character of the column UID is kept, so ColZSE3 gives "3" and all
            // cells read and written are in ColZSE3. This works only for amount column UIDs that
            // end in a single digit.
            string sColonka = callaza_a_sCol.Substring(callaza_a_sCol.Length - 1, 1);

            string itemOUTp = "";
            string itemOUT = "";
            double dPocetnostSuvaha = 0;

            bool bEnableFreeze = false;

            string sZSCp = "";

            string colPrefix = "ColZSE";

            try
            {
                // The mapping is loaded on the first edit if load did not already fetch it.
                if ((this.callaza_i_bValuesP == false) && (callaza_a_sItemUID == "CALLAZA_MVZS"))
                {
                    //Vypocty suvahy Ucet -> Riadok podla pseudo tabulky
                    // v pseudo tabulke je naviazanost vypoctu c. Riadku na ucty
                    CALLAZA_m_GetValuesPSU(callaza_i_clsFDPVZSCZ.CALLAZA_p_Template);
                }

                // PREPOCET Suvaha matrix
                if (callaza_a_sItemUID == "CALLAZA_MVZS")
                {
                    // Nothing is recalculated when the mapping failed to load or is empty.
                    if ((this.callaza_i_dtValuesPVZS != null) && (this.callaza_i_dtValuesPVZS.Rows.Count > 0))
                    {

                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                        this.CALLAZA_p_SboForm.Freeze(true);
                        // The flag records the freeze so the finally block can unfreeze the form
                        // after an error.
                        bEnableFreeze = true;

                        // Prvky najnizsej urovne v hierarchi

                        alLevel1.Add(callaza_a_iRow);

                        // The walk goes level by level. Level one holds the edited row; each pass
                        // recomputes every total that has a current-level row as a source, and
                        // those totals become the next level, until a pass finds none. Example:
                        // with mappings (10, +, 5), (10, -, 6) and (20, +, 10), editing row 5 sets
                        // row 10 to row 5 minus row 6, then row 20 to row 10.
                        while (alLevel1.Count > 0)
                        {
                            alLevel2.Clear();

                            foreach (object item in alLevel1)
                            {
                                // sZSCp resets for each level item and skips a total only when it
                                // repeats in consecutive mapping rows. A total met again later is
                                // recomputed, with the same result.
                                sZSCp = "";

                                foreach (DataRow dr in this.callaza_i_dtValuesPVZS.Rows)
                                {

                                    // Level one holds the row as an int and later levels hold
                                    // strings, so both are compared through ToString.
                                    if ((item.ToString() == dr.ItemArray[4].ToString()) && (dr.ItemArray[2].ToString() != sZSCp))
                                    {
                                        sZSCp = dr.ItemArray[2].ToString();
                                        itemOUTp = dr.ItemArray[2].ToString();

                                        alLevel2.Add(dr.ItemArray[2].ToString());  // Zoznam prvkov najsych prav, ktore sa nebudu vypocitavat

                                        dPocetnostSuvaha = 0;

                                        // Every mapping row of this total adds or subtracts its
                                        // source cell, read as converted text and parsed with
                                        // CALLAZA_m_ParseDouble. Signs other than + or - add
                                        // nothing.
                                        foreach (DataRow drInner in this.callaza_i_dtValuesPVZS.Rows)
                                        {
                                            if (drInner.ItemArray[2].ToString() == dr.ItemArray[2].ToString())
                                            {
                                                // Int32.Parse throws on a non-numeric row number,
                                                // which ends the walk through the catch below.
                                                itemOUT = drInner.ItemArray[4].ToString();               // Riadok matrixu

                                                if (drInner.ItemArray[3].ToString() == "+")
                                                {
                                                    dPocetnostSuvaha = dPocetnostSuvaha + this.CALLAZA_m_ParseDouble(this.callaza_i_clsMatrixMVZS.CALLAZA_m_GetCellValueConverted(colPrefix + sColonka, Int32.Parse(itemOUT)));
                                                }
                                                else
                                                    if (drInner.ItemArray[3].ToString() == "-")
                                                {
                                                    dPocetnostSuvaha = dPocetnostSuvaha - this.CALLAZA_m_ParseDouble(this.callaza_i_clsMatrixMVZS.CALLAZA_m_GetCellValueConverted(colPrefix + sColonka, Int32.Parse(itemOUT)));
                                                }
                                            }
                                        }

                                        // The sum goes through the business layer's SQL-to-SAP
                                        // number conversion and is written into the total's own
                                        // row.
                                        this.callaza_i_clsMatrixMVZS.CALLAZA_m_SetCellValue(colPrefix + sColonka, Int32.Parse(itemOUTp), this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(dPocetnostSuvaha.ToString()));

                                        dPocetnostSuvaha = 0;
                                    }

                                }
                            }

                            alLevel1.Clear();

                            // Prilepim vypocitane prvky prave urovne na novu, pre dalsiu interaciu (az kym nebudem mat vsetky prvky prepocitane)
                            alLevel1 = (ArrayList)alLevel2.Clone();

                        }

                        // Odomkne sa zaznam:
                        this.CALLAZA_p_SboForm.Freeze(false);
                        bEnableFreeze = false;

                        // Potvrdi sa posledna editacia v matrixu:           
                        this.CALLAZA_p_SboForm.Update();

                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(string.Empty, BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is rethrown with the method name, and the finally block unfreezes the
                // form if the walk stopped midway.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + ex.Message);
            }
            finally
            {
                if (bEnableFreeze)
                    this.CALLAZA_p_SboForm.Freeze(false);
            }

        }
        #endregion

        /// <summary>
        /// Builds the full year and date fields on the UI thread before the STA thread starts, so
        /// the XML generator reads the combined values.
        /// </summary>
        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                this.CALLAZA_m_NastavenieHodnot(true);

                Thread threadSetFile = new Thread(this.CALLAZA_m_ThreadSaveToXML);
                threadSetFile.SetApartmentState(ApartmentState.STA);
                threadSetFile.Start();
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + ex.Message);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Generates xml1 output in save mode with the form's encoding field. Errors show in a
        /// message box instead of being rethrown, and the busy flag is cleared in finally.
        /// </summary>
        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                this.callaza_i_bThread = true;

                CALLAZA_Vykazy vyk = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                vyk.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save;
                vyk.CALLAZA_p_Encoding = this.callaza_i_sTypVystupu;
                vyk.CALLAZA_m_GenerujVykazZMatrixu4(CALLAZA_Vykazy.callaza_TypVykazu.xml1,
                                                this,
                                                ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_ESAB"]).CALLAZA_p_Value.Replace(" ", ""),
                                                this.callaza_i_TemplateDir,
                                                this.callaza_i_OutputDir
                                               , false, false
                                               , "");

            }
            catch (Exception ex)
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + ex.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            finally
            {
                this.callaza_i_bThread = false;
            }
        }

        /// <summary>
        /// Moves year and date values between full edit fields and their parts. With true, each
        /// full year becomes its label caption followed by the two-digit part, and each date
        /// becomes day, ".", month, ".", the year label caption and the two-digit year. With false,
        /// the parts are taken back out of the full fields.
        /// </summary>
        private void CALLAZA_m_NastavenieHodnot(bool callaza_a_bSetEditTexty)
        {
            try
            {
                if (callaza_a_bSetEditTexty == true)
                {
                    ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_ER"]).CALLAZA_p_Value = ((CALLAZA_StaticText)this.CALLAZA_p_Items["CALLAZA_LR"]).CALLAZA_p_SboStaticText.Caption + ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_CR"]).CALLAZA_p_Value;
                    ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_EROO"]).CALLAZA_p_Value = ((CALLAZA_StaticText)this.CALLAZA_p_Items["CALLAZA_LROO"]).CALLAZA_p_SboStaticText.Caption + ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_CROO"]).CALLAZA_p_Value;
                    ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_EROD"]).CALLAZA_p_Value = ((CALLAZA_StaticText)this.CALLAZA_p_Items["CALLAZA_LROD"]).CALLAZA_p_SboStaticText.Caption + ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_CROD"]).CALLAZA_p_Value;
                    ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_ERPO"]).CALLAZA_p_Value = ((CALLAZA_StaticText)this.CALLAZA_p_Items["CALLAZA_LRPO"]).CALLAZA_p_SboStaticText.Caption + ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_CRPO"]).CALLAZA_p_Value;
                    ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_ERPD"]).CALLAZA_p_Value = ((CALLAZA_StaticText)this.CALLAZA_p_Items["CALLAZA_LRPD"]).CALLAZA_p_SboStaticText.Caption + ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_CRPD"]).CALLAZA_p_Value;
                    ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_EDATZ"]).CALLAZA_p_Value = ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_CDZ"]).CALLAZA_p_Value + "." + ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_CMZ"]).CALLAZA_p_Value + "." + ((CALLAZA_StaticText)this.CALLAZA_p_Items["CALLAZA_LRZ"]).CALLAZA_p_SboStaticText.Caption + ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_CRZ"]).CALLAZA_p_Value;
                    ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_EDATS"]).CALLAZA_p_Value = ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_CDS"]).CALLAZA_p_Value + "." + ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_CMS"]).CALLAZA_p_Value + "." + ((CALLAZA_StaticText)this.CALLAZA_p_Items["CALLAZA_LRS"]).CALLAZA_p_SboStaticText.Caption + ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_CRS"]).CALLAZA_p_Value;
                }
                else
                {
                    // A year field is split only when it is exactly four characters long, keeping
                    // its last two. A date is split only when it is exactly ten long: positions
                    // 0-1 give the day, 3-4 the month and 8-9 the year's last two digits. Other
                    // lengths leave the parts unchanged.
                    string sDatum = "";

                    if (((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_ER"]).CALLAZA_p_Value.Length == 4)
                    {
                        ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_CR"]).CALLAZA_p_Value = ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_ER"]).CALLAZA_p_Value.Substring(2, 2);
                    }
                    if (((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_EROO"]).CALLAZA_p_Value.Length == 4)
                    {
                        ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_CROO"]).CALLAZA_p_Value = ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_EROO"]).CALLAZA_p_Value.Substring(2, 2);
                    }
                    if (((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_EROD"]).CALLAZA_p_Value.Length == 4)
                    {
                        ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_CROD"]).CALLAZA_p_Value = ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_EROD"]).CALLAZA_p_Value.Substring(2, 2);
                    }
                    if (((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_ERPO"]).CALLAZA_p_Value.Length == 4)
                    {
                        ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_CRPO"]).CALLAZA_p_Value = ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_ERPO"]).CALLAZA_p_Value.Substring(2, 2);
                    }
                    if (((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_ERPD"]).CALLAZA_p_Value.Length == 4)
                    {
                        ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_CRPD"]).CALLAZA_p_Value = ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_ERPD"]).CALLAZA_p_Value.Substring(2, 2);
                    }
                    if (((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_EDATZ"]).CALLAZA_p_Value.Length == 10)
                    {
                        sDatum = ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_EDATZ"]).CALLAZA_p_Value;
                        ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_CDZ"]).CALLAZA_p_Value = sDatum.Substring(0, 2);
                        ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_CMZ"]).CALLAZA_p_Value = sDatum.Substring(3, 2);
                        ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_CRZ"]).CALLAZA_p_Value = sDatum.Substring(8, 2);
                    }
                    if (((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_EDATS"]).CALLAZA_p_Value.Length == 10)
                    {
                        sDatum = ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_EDATS"]).CALLAZA_p_Value;
                        ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_CDS"]).CALLAZA_p_Value = sDatum.Substring(0, 2);
                        ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_CMS"]).CALLAZA_p_Value = sDatum.Substring(3, 2);
                        ((CALLAZA_EditText)this.CALLAZA_p_Items["CALLAZA_CRS"]).CALLAZA_p_Value = sDatum.Substring(8, 2);
                    }
                }


            }
            catch (Exception ex)
            {
                // Errors are shown, not rethrown, so CALLAZA_m_SaveToXML still starts its thread
                // and the load thread still runs its cleanup.
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_NastavenieHodnot :: " + ex.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            finally
            {
            }
        }

    }

    #endregion

}
