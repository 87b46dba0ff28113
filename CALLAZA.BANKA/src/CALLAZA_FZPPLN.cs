/*
 * Lists payment batches in the CALLAZA_MPLN matrix, filtered by the parameters of the parent
 * CALLAZA_FVPPLN form. For the selected batch it can print the batch order, print or e-mail
 * payment advices, cancel the batch, or open its detail form. The constructor loads every SQL
 * template from the form's XML source by number, and later methods fill the placeholders with
 * string Replace before running them. A click on Col0 stores the batch ID and row in fields that
 * the button handlers read. Reports run on STA threads that read shared fields set just before
 * start. Cancelling updates documents in one company transaction and may then build a new batch
 * and a draft from the cancelled advice lines.
 */
namespace CALLAZA.BANKA
{
    #region Using Directives

    using System;
    using SAPbouiCOM;
    using System.Data;
    using DataTable = System.Data.DataTable;

    #endregion

    /// <summary>
    /// Each overridden event handler below wraps its work in try/catch and calls the base version
    /// of the same hook in finally, so the base handler runs and assigns BubbleEvent even when the
    /// work throws.
    /// </summary>
    public class CALLAZA_FZPPLN : CALLAZA.Base.Form.CALLAZA_Form
    {
        // Fields of the form (the state its constructor and event handlers keep).
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Parent form reference, set only when the parent object's full type name is
        /// CALLAZA.BANKA.CALLAZA_FVPPLN. CALLAZA_m_FillMatrix reads all of its filters from this
        /// form's CALLAZA_p_FormParams.
        /// </summary>
        private CALLAZA_FVPPLN callaza_i_clsFVPPLN;
        /// <summary>
        /// Rows returned by template 97 for the current batch. One PDF is exported per row, and the
        /// same rows supply the e-mail recipients. The table is released in the finally block of
        /// the advice branch.
        /// </summary>
        private System.Data.DataTable _dtRptExport;
        /// <summary>
        /// Report parameters read by CALLAZA_m_ThreadTlac. Each print replaces it with a new
        /// Hashtable, so a CardCode key from an advice print never reaches a later batch order
        /// print.
        /// </summary>
        private System.Collections.Hashtable callaza_i_htRptParams;
        /// <summary>
        /// Last advice print thread. CALLAZA_m_TlacPlatAviza and the e-mail step poll IsAlive on it
        /// once a second until it ends. The batch order print uses a local thread that is never
        /// stored here.
        /// </summary>
        private System.Threading.Thread callaza_i_tPrintThread;
        /// <summary>
        /// Read from setting U_WELRILIO_TAS in CALLAZA_m_LoadForm, true only for "Y". When true,
        /// advices are exported to one PDF per result row and may be e-mailed. When false, one
        /// advice report is produced for the whole batch.
        /// </summary>
        private bool _bPAS;
        /// <summary>
        /// Matrix row of the last Col0 click. It is -1 before any selection and after a successful
        /// cancel. The advice and cancel branches use it to read Col9 and Col10.
        /// </summary>
        private int callaza_i_iRow;
        /// <summary>
        /// Report and export state shared with the print thread, the selected batch ID (empty means
        /// nothing selected), series values for the cancel and new-batch steps, and the SQL
        /// templates loaded once in the constructor.
        /// </summary>
        private string _sRptExportFile, _sRptExportFileAvizo, callaza_i_sID, callaza_i_sRptLocation, callaza_i_sRptName, callaza_i_sSelectBABO1Stornovany,
           callaza_i_sSelectDeleteBABO1, callaza_i_sSelectInsertBABO1, callaza_i_sSelectMatrix, callaza_i_sSelectTlacPlatAviza, callaza_i_sSelectTlacPlatAvizaPodpis,
           callaza_i_sSelectUpdateBABO1, callaza_i_sSelectUpdateDoc, callaza_i_sSelectUpdateDoc6, callaza_i_sSelectUpdateJDT1, callaza_i_sSelectUpdatePPL,
           callaza_i_sSelectUpdatePayment, callaza_i_sSer, callaza_i_sSeriesPD, callaza_i_sSeriesStorno;

        #region Constructors

        /// <summary>
        /// Resets every field to empty, -1 or a new Hashtable, keeps the add-on, binds the parent
        /// form when its type matches, and loads all SQL templates. Nothing is loaded into the
        /// matrix here; that happens on form load.
        /// </summary>
        public CALLAZA_FZPPLN(CALLAZA.BANKA.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            //Zapamätanie názvu formulára - nevyhnutné pre CALLAZA_b_Form
            this.callaza_i_sFormName = "CALLAZA_FZPPLN";
            this.callaza_i_sErrMsg = string.Empty;
            this.callaza_i_sSer = "";
            this.callaza_i_sID = "";
            this.callaza_i_iRow = -1;

            this.callaza_i_sRptName = "";
            this.callaza_i_sRptLocation = "";
            this._sRptExportFile = "";
            this._sRptExportFileAvizo = "";
            this.callaza_i_htRptParams = new System.Collections.Hashtable();

            this.callaza_i_sSeriesStorno = "";
            this.callaza_i_sSeriesPD = "";

            this.callaza_i_sSelectMatrix = "";
            this.callaza_i_sSelectUpdateDoc = "";
            this.callaza_i_sSelectUpdateBABO1 = "";
            this.callaza_i_sSelectUpdateJDT1 = "";
            this.callaza_i_sSelectUpdatePayment = "";
            this.callaza_i_sSelectUpdateDoc6 = "";
            this.callaza_i_sSelectUpdatePPL = "";
            this.callaza_i_sSelectTlacPlatAviza = "";
            this.callaza_i_sSelectTlacPlatAvizaPodpis = "";
            this.callaza_i_sSelectBABO1Stornovany = "";
            this.callaza_i_sSelectInsertBABO1 = "";
            this.callaza_i_sSelectDeleteBABO1 = "";

            this.callaza_i_clsAddOn = callaza_a_clsAddOn;

            // A parent of any other type, or no parent, leaves callaza_i_clsFVPPLN null.
            if (callaza_a_ParentObject != null && ((CALLAZA.Base.Form.CALLAZA_Form)this.CALLAZA_p_ParentObject).GetType().FullName == "CALLAZA.BANKA.CALLAZA_FVPPLN")
            {
                this.callaza_i_clsFVPPLN = (CALLAZA.BANKA.CALLAZA_FVPPLN)this.CALLAZA_p_ParentObject;
            }

            // Template numbers: 1 is the matrix query; 2 to 7 are the update statements used by
            // the cancel; 97 and 98 are the advice query and the sender signature query; 8, 10 and
            // 11 serve the new-batch step.
            this.callaza_i_sSelectMatrix = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
            this.callaza_i_sSelectUpdateDoc = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
            this.callaza_i_sSelectUpdateBABO1 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
            this.callaza_i_sSelectUpdateJDT1 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 4);
            this.callaza_i_sSelectUpdatePayment = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 5);
            this.callaza_i_sSelectUpdateDoc6 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 6);
            this.callaza_i_sSelectUpdatePPL = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 7);
            this.callaza_i_sSelectTlacPlatAviza = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 97);
            this.callaza_i_sSelectTlacPlatAvizaPodpis = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 98);
            this.callaza_i_sSelectBABO1Stornovany = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 8);
            this.callaza_i_sSelectInsertBABO1 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 10);
            // The callaza_parameter(UserSign) placeholder is filled once with the logged-in user's
            // signature. Later inserts then only fill the series and ABO1 placeholders.
            this.callaza_i_sSelectInsertBABO1 = this.callaza_i_sSelectInsertBABO1.Replace("callaza_parameter(UserSign)", this.CALLAZA_p_SboCompany.UserSignature.ToString());
            this.callaza_i_sSelectDeleteBABO1 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 11);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Add-on passed to the constructor. CALLAZA_p_Bussiness and the application and company
        /// objects used below are reached through it.
        /// </summary>
        public CALLAZA.BANKA.CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return this.callaza_i_clsAddOn;
            }
        }

        /// <summary>
        /// Business layer of the add-on. Every SQL read, command, stored procedure call and draft
        /// creation in this form goes through it.
        /// </summary>
        public CALLAZA.BANKA.CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        /// <summary>
        /// Batch ID from Col3 of the row last double-clicked. CALLAZA_m_DetailDavky sets it just
        /// before creating CALLAZA_FDPPLN with this form as parent.
        /// </summary>
        public string CALLAZA_p_Ser
        {
            get
            {
                return this.callaza_i_sSer;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The matrix is filled and the PAS flag read before the base load handling runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            this.CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Only data rows (Row &gt; 0) in column Col0 of CALLAZA_MPLN select a batch. Col3 supplies
        /// the batch ID, and the row number is kept for later reads of Col9 and Col10. Clicks
        /// anywhere else leave the previous selection as it was, and any exception is swallowed.
        /// </summary>
        protected override void CALLAZA_m_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.Row > 0)
                {
                    if (pVal.ItemUID == "CALLAZA_MPLN" && pVal.ColUID == "Col0")
                    {
                        this.callaza_i_sID = this.CALLAZA_p_Matrixes["CALLAZA_MPLN"].CALLAZA_m_GetCellValue("Col3", pVal.Row);

                        this.callaza_i_iRow = pVal.Row;
                    }
                }
            }
            catch
            {
            }
            finally
            {
                base.CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// A double-click on any data row of CALLAZA_MPLN, in any column, opens the batch detail.
        /// It does not change callaza_i_sID or callaza_i_iRow. The header row (Row 0) is ignored.
        /// </summary>
        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.Row > 0)
                {
                    if (pVal.ItemUID == "CALLAZA_MPLN")
                    {
                        this.CALLAZA_m_DetailDavky(ref pVal);
                    }
                }
            }
            catch
            {
            }
            finally
            {
                base.CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Runs after a button press. Each of the three buttons needs a batch selected by a Col0
        /// click; an empty callaza_i_sID shows message _02 and nothing else happens. Exceptions
        /// outside the inner handlers are swallowed.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_BT":   //tlac
                        if (this.callaza_i_sID != "")
                        {
                            // An empty type from CALLAZA_m_GetCurrType shows message _05 and
                            // prints nothing.
                            string sDocType = this.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrType(this.callaza_i_sID);

                            if (sDocType != "")
                            {
                                try
                                {
                                    // Resets the shared fields that CALLAZA_m_ThreadTlac reads.
                                    // Otherwise an export path left from an advice run would be
                                    // passed to this report.
                                    this._sRptExportFile = "";

                                    this.callaza_i_sRptName = "";
                                    this.callaza_i_sRptLocation = "";
                                    this.callaza_i_htRptParams = new System.Collections.Hashtable();
                                    this.callaza_i_htRptParams.Add("Schema@", this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.CompanyDB);
                                    this.callaza_i_htRptParams.Add("Series", this.callaza_i_sID);
                                    this.callaza_i_htRptParams.Add("Lng", this.CALLAZA_p_AddOn.CALLAZA_p_MessagesLng);

                                    // Type Z or G selects report PrikazZ; every other non-empty
                                    // type selects PrikazT.
                                    if (sDocType == "Z" || sDocType == "G")
                                    {
                                        this.callaza_i_sRptName = "PrikazZ";
                                    }
                                    else
                                    {
                                        this.callaza_i_sRptName = "PrikazT";
                                    }

                                    // The thread is kept only in a local variable, not in
                                    // callaza_i_tPrintThread, so later advice prints do not wait
                                    // for it. SetApartmentState must be called before Start.
                                    System.Threading.Thread t = new System.Threading.Thread(new System.Threading.ThreadStart(this.CALLAZA_m_ThreadTlac));
                                    t.SetApartmentState(System.Threading.ApartmentState.STA);
                                    t.Start();
                                }
                                catch (Exception e)
                                {
                                    this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + e.Message);
                                }
                            }
                            else
                            {
                                this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_05");
                                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg);
                            }
                        }
                        else
                        {
                            this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_02");
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg);
                        }

                        break;
                    case "CALLAZA_BTA":  //tlac avizo
                        if (this.callaza_i_sID != "")
                        {
                            try
                            {
                                // Advices print only when Col9 of the selected row is "Y"; any
                                // other value shows message _04.
                                if (this.CALLAZA_p_Matrixes["CALLAZA_MPLN"].CALLAZA_m_GetCellValue("Col9", this.callaza_i_iRow) == "Y") //davka ulozena
                                {
                                    this._sRptExportFile = "";

                                    // Export mode. Template 97 gives one row per recipient for the
                                    // batch; a PDF is exported for each row, a summary is shown,
                                    // and the files are mailed to rows that have an e-mail
                                    // address.
                                    if (this._bPAS)
                                    {
                                        try
                                        {
                                            string sSelect = this.callaza_i_sSelectTlacPlatAviza;
                                            // @Series is replaced by the batch ID text as it is.
                                            this._dtRptExport = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect.Replace("@Series", this.callaza_i_sID));

                                            if (this._dtRptExport != null && this._dtRptExport.Rows.Count > 0)
                                            {
                                                this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_07");
                                                this.CALLAZA_p_SboApplication.StatusBar.SetText(this.callaza_i_sErrMsg, BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Warning);

                                                // The file prefix comes from BNAS_TAKOP of the first
                                                // row only: "Y" gives AdviceOfPay, anything else
                                                // gives PlatAvizo. All files of this run share that
                                                // prefix.
                                                this._sRptExportFileAvizo = (this._dtRptExport.Rows[0]["BNAS_TAKOP"].ToString() == "Y" ? "AdviceOfPay" : "PlatAvizo");

                                                string sRptExportFile = "";
                                                string sAvizo = "";

                                                foreach (DataRow row in this._dtRptExport.Rows)
                                                {
                                                    sAvizo = row["AVIZO"].ToString();
                                                    // Example: reports directory R\, prefix PlatAvizo,
                                                    // batch 15, first column C001 and AVIZO 7 give
                                                    // R\PlatAvizo_15_C001_7.pdf. The directory is
                                                    // concatenated as it is, so it must end with a
                                                    // separator.
                                                    sRptExportFile = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + this._sRptExportFileAvizo + "_" + this.callaza_i_sID.ToString() + "_" + row[0].ToString() + "_" + sAvizo + ".pdf";

                                                    // The first column of the row is passed as CardCode.
                                                    // Each call first waits for the previous print
                                                    // thread, so the exports run one after another.
                                                    this.CALLAZA_m_TlacPlatAviza(this.callaza_i_sID, row[0].ToString(), sRptExportFile);
                                                }

                                                // The summary joins text _06, a wildcard pattern of
                                                // the files written and the row count, e.g.
                                                // "...R\PlatAvizo_15_*.pdf (3)".
                                                this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_06");
                                                this.callaza_i_sErrMsg = this.callaza_i_sErrMsg + this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + this._sRptExportFileAvizo + "_" + this.callaza_i_sID.ToString() + "_*.pdf";
                                                this.callaza_i_sErrMsg = this.callaza_i_sErrMsg + " (" + this._dtRptExport.Rows.Count.ToString() + ")";
                                                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg);

                                                //odoslat mail
                                                if (this._dtRptExport.Select("EMAIL<>''").Length > 0)
                                                {
                                                    // The pause and the wait on the last print thread
                                                    // let its PDF be written before it is attached. This
                                                    // mail step runs only when at least one row has a
                                                    // non-empty EMAIL.
                                                    System.Threading.Thread.Sleep(1000);

                                                    if (this.callaza_i_tPrintThread != null)
                                                    {
                                                        while (this.callaza_i_tPrintThread.IsAlive)
                                                        {
                                                            System.Threading.Thread.Sleep(1000);
                                                        }
                                                    }

                                                    int iOkMail = 0;
                                                    int iErrMail = 0;
                                                    string sMailSubject = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_08");
                                                    string sMailBody = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_09");

                                                    sSelect = this.callaza_i_sSelectTlacPlatAvizaPodpis;
                                                    // Template 98 with @UserCode set to the company user
                                                    // name gives the sender signature data. Only its
                                                    // first row is read.
                                                    DataTable dt = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect.Replace("@UserCode", this.CALLAZA_p_SboCompany.UserName));

                                                    // A non-empty PODPIS replaces the body with template
                                                    // _091 carrying that signature. Otherwise template
                                                    // _09 gets the user name, company, phone and e-mail.
                                                    // In both cases %parLN% becomes CRLF.
                                                    if (dt.Rows[0]["PODPIS"].ToString()!="")
                                                    {
                                                        sMailBody = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_091");
                                                        sMailBody = sMailBody.Replace("%parLN%","\r\n").Replace("%podpis%", dt.Rows[0]["PODPIS"].ToString());

                                                    }
                                                    else
                                                    {
                                                        sMailBody = sMailBody.Replace("%parLN%","\r\n").Replace("%podpisName%", dt.Rows[0]["U_NAME"].ToString()).Replace("%podpisFirma%", dt.Rows[0]["FIRMA"].ToString()).Replace("%podpisTel%", dt.Rows[0]["TEL"].ToString()).Replace("%podpisEmail%", dt.Rows[0]["E_MAIL"].ToString());
                                                    }
                                                    
                                                    // ht maps a row's first-column value to its error
                                                    // text. A second failure for the same key overwrites
                                                    // the first, so ht can hold fewer entries than
                                                    // iErrMail counts.
                                                    System.Collections.Hashtable ht = new System.Collections.Hashtable();
                                                    int iMsgId = 0;
                                                    // Only rows with a non-empty EMAIL, selected with a
                                                    // DataTable filter expression.
                                                    foreach (DataRow row in this._dtRptExport.Select("EMAIL<>''"))
                                                    {
                                                        sAvizo = row["AVIZO"].ToString();
                                                        string sMailb = sMailBody.Replace("%par1%", sAvizo);
                                                        // Same file name as the export step built for this
                                                        // row, without the directory, which is passed to
                                                        // m_AddAttachments separately.
                                                        string AddAttachment = this._sRptExportFileAvizo + "_" + this.callaza_i_sID.ToString() + "_" + row[0].ToString() + "_" + sAvizo + ".pdf";

                                                        try
                                                        {
                                                            // When m_AddAttachments returns false, no mail is
                                                            // sent and neither counter changes. The iMsgId it
                                                            // returns links the attachment to the mail.
                                                            if (this.CALLAZA_p_Bussiness.m_AddAttachments(this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, AddAttachment, out iMsgId))
                                                            {
                                                                // %par1% in the subject and body becomes the row's
                                                                // AVIZO. NAME_TO and EMAIL are the recipient, and
                                                                // the first column is passed along with
                                                                // "ContactPerson".
                                                                this.CALLAZA_p_Bussiness.m_SendEMail(sMailSubject.Replace("%par1%", sAvizo), sMailb, row["NAME_TO"].ToString(), row["EMAIL"].ToString(), row[0].ToString(), "ContactPerson", iMsgId);
                                                                iOkMail = iOkMail + 1;
                                                            }
                                                        }
                                                        catch (Exception e)
                                                        {
                                                            iErrMail = iErrMail + 1;
                                                            ht[row[0].ToString()] = e.Message;
                                                        }
                                                    }
                                                    // Builds the result text: line _10 with the success
                                                    // count, then line _11 with the failure count, then
                                                    // up to ten "key:error" lines. When the tenth line
                                                    // is added, "...." follows, even if there are
                                                    // exactly ten.
                                                    this.callaza_i_sErrMsg = "";

                                                    if (iOkMail > 0)
                                                    {
                                                        this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_10").Replace("%par1%", iOkMail.ToString());
                                                    }

                                                    if (iErrMail > 0)
                                                    {
                                                        // A line break is added only when a success line is
                                                        // already present.
                                                        this.callaza_i_sErrMsg = this.callaza_i_sErrMsg + (this.callaza_i_sErrMsg != "" ? "\r\n" : "");
                                                        this.callaza_i_sErrMsg = this.callaza_i_sErrMsg + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_11").Replace("%par1%", iErrMail.ToString());

                                                        int iKolMail = 0;

                                                        foreach (System.Collections.DictionaryEntry de in ht)
                                                        {
                                                            this.callaza_i_sErrMsg = this.callaza_i_sErrMsg + "\r\n";
                                                            this.callaza_i_sErrMsg = this.callaza_i_sErrMsg + de.Key.ToString() + ":" + de.Value.ToString();

                                                            iKolMail = iKolMail + 1;

                                                            if (iKolMail==10)
                                                            {
                                                                this.callaza_i_sErrMsg = this.callaza_i_sErrMsg + "\r\n";
                                                                this.callaza_i_sErrMsg = this.callaza_i_sErrMsg + "....";

                                                                break;
                                                            }
                                                        }
                                                    }

                                                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg);
                                                }
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            this.callaza_i_sErrMsg = e.Message;
                                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg);
                                        }
                                        finally
                                        {
                                            // Runs whether the export succeeded or failed:
                                            // releases the advice table and clears the status bar
                                            // warning set before the export.
                                            this.CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(this._dtRptExport);
                                            this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                                        }
                                    }
                                    else
                                    {
                                        // Without PAS, one advice report is made for the whole
                                        // batch, with an empty CardCode and an empty export path.
                                        this.CALLAZA_m_TlacPlatAviza(this.callaza_i_sID, "", "");
                                    }
                                }
                                else
                                {
                                    this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_04");
                                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg);
                                }
                            }
                            catch (Exception e)
                            {
                                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + e.Message);
                            }
                        }
                        else
                        {
                            this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_02");
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg);
                        }

                        break;
                    case "CALLAZA_BS":   //stornovat davku
                        if (this.callaza_i_sID != "")
                        {
                            this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                            // The cancel runs only if the first button (Yes) of the confirmation
                            // box is chosen.
                            if (this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
                            {
                                // Col10 is read before the cancel, because a successful cancel
                                // refills the matrix and sets callaza_i_iRow to -1.
                                string sAVIZO1 = this.CALLAZA_p_Matrixes["CALLAZA_MPLN"].CALLAZA_m_GetCellValue("Col10", this.callaza_i_iRow);

                                // The ID is kept separately because CALLAZA_m_StornoDavky clears
                                // callaza_i_sID on success.
                                this.callaza_i_sSeriesStorno = this.callaza_i_sID;

                                if (this.CALLAZA_m_StornoDavky(this.callaza_i_sID, out this.callaza_i_sErrMsg))
                                {
                                    this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_03");

                                    // A non-empty Col10 only reports the cancel. An empty one adds
                                    // text _031 (with %par1% turned into a line break) and asks
                                    // whether to build a new batch from the cancelled advice
                                    // lines.
                                    if (sAVIZO1 != "")
                                    {
                                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg);
                                    }
                                    else
                                    {
                                        this.callaza_i_sErrMsg = this.callaza_i_sErrMsg + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_031");
                                        this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                                        if (this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
                                        {
                                            // The CALLAZA_DEMO check must pass before a new batch
                                            // is built; when it fails, its message is shown
                                            // instead.
                                            if (CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, this.CALLAZA_p_Bussiness, out this.callaza_i_sErrMsg))
                                            {
                                                if (this.CALLAZA_m_VytvorPD(this.callaza_i_sSeriesStorno, out this.callaza_i_sErrMsg))
                                                {
                                                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg);
                                                }
                                                else
                                                {
                                                    // When CALLAZA_m_VytvorPD fails after the stored
                                                    // procedure has returned a series, template 11 runs
                                                    // with that series and value 8 before the error is
                                                    // shown.
                                                    if (this.callaza_i_sSeriesPD != "")
                                                    {
                                                        string sSelect = this.callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter1", this.callaza_i_sSeriesPD);
                                                        sSelect = sSelect.Replace("callaza_parameter2", "8");
                                                        this.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sSelect);
                                                    }

                                                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg);
                                                }
                                            }
                                            else
                                            {
                                                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg);
                                }
                            }
                        }
                        else
                        {
                            this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_02");
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg);
                        }
                        break;
                }
            }
            catch
            {
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Disables all six toolbar icons, fills the matrix without freezing the form, then reads
        /// the PAS flag. The flag is used only by the advice button, so reading it after the fill
        /// changes nothing. Errors are rethrown to the form load event.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                this.CALLAZA_m_FillMatrix(false);

                this._bPAS = this.CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_TAS"].ToString() == "Y";
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Builds the matrix query from template 1. Each filter placeholder gets either "1=1" (no
        /// filter) or a condition built from the parent form's parameters, and the status
        /// placeholder gets 9, 8 or 1. It then sets button states and reloads the matrix, freezing
        /// the form only when asked.
        /// </summary>
        private void CALLAZA_m_FillMatrix(bool callaza_a_bFreeze)
        {
            try
            {
                string sSelect = this.callaza_i_sSelectMatrix;

                string sParam = "1=1";

                string sOutputFile = this.callaza_i_clsFVPPLN.CALLAZA_p_FormParams["CALLAZA_EOUTF"].ToString();

                if (sOutputFile == "")
                {
                    sSelect = sSelect.Replace("callaza_parameter(CALLAZA_OUTF)", sParam);
                }
                else
                {
                    // The output file is inserted as an N'...' Unicode literal with single quotes
                    // doubled.
                    sSelect = sSelect.Replace("callaza_parameter(CALLAZA_OUTF)", "\"U_WELRILIO_OutFile\"=N'" + sOutputFile.Replace("'", "''") + "'");
                }

                string sSeries = this.callaza_i_clsFVPPLN.CALLAZA_p_FormParams["CALLAZA_ESER"].ToString();

                if (sSeries == "")
                {
                    sSelect = sSelect.Replace("callaza_parameter(CALLAZA_SER)", sParam);
                }
                else
                {
                    // The series is parsed as an integer with the invariant culture; surrounding
                    // spaces and a sign are accepted. Example: " 42" becomes
                    // "U_WELRILIO_Series"=42. A non-numeric value throws FormatException, which is
                    // rethrown.
                    long lSeries = long.Parse(sSeries, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
                    sSelect = sSelect.Replace("callaza_parameter(CALLAZA_SER)", "\"U_WELRILIO_Series\"=" + lSeries.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }

                string sDate = this.callaza_i_clsFVPPLN.CALLAZA_p_FormParams["CALLAZA_EDAT"].ToString();

                if (sDate == "")
                {
                    sSelect = sSelect.Replace("callaza_parameter(CALLAZA_DAT)", sParam);
                }
                else
                {
                    // The date is inserted as a quoted text literal, in the format the parent form
                    // supplies, with single quotes doubled.
                    sSelect = sSelect.Replace("callaza_parameter(CALLAZA_DAT)", "\"U_WELRILIO_Date\"='" + sDate.Replace("'", "''") + "'");
                }

                string sMethod = this.callaza_i_clsFVPPLN.CALLAZA_p_FormParams["CALLAZA_CMET"].ToString();

                if (sMethod == "")
                {
                    sSelect = sSelect.Replace("callaza_parameter(CALLAZA_MET)", sParam);
                }
                else
                {
                    sSelect = sSelect.Replace("callaza_parameter(CALLAZA_MET)", "\"U_WELRILIO_PayMethCod\"=N'" + sMethod.Replace("'", "''") + "'");
                }

                // CALLAZA_OS takes precedence over CALLAZA_OP: when both are "Y", the status value
                // is 9.
                bool bOdoslanaPlatba = this.callaza_i_clsFVPPLN.CALLAZA_p_FormParams["CALLAZA_OS"].ToString() == "Y";
                bool bOdoslanePlatby = this.callaza_i_clsFVPPLN.CALLAZA_p_FormParams["CALLAZA_OP"].ToString() == "Y";

                if (bOdoslanaPlatba)
                {
                    sSelect = sSelect.Replace("callaza_parameter(CALLAZA_S)", "9");
                }
                else if (bOdoslanePlatby)
                {
                    sSelect = sSelect.Replace("callaza_parameter(CALLAZA_S)", "8");
                }
                else
                {
                    sSelect = sSelect.Replace("callaza_parameter(CALLAZA_S)", "1");
                }

                // The cancel and advice buttons are enabled only when neither flag is set, that
                // is, when status value 1 is listed.
                this.CALLAZA_p_Items["CALLAZA_BS"].CALLAZA_p_SboItem.Enabled = !bOdoslanaPlatba && !bOdoslanePlatby;
                this.CALLAZA_p_Items["CALLAZA_BTA"].CALLAZA_p_SboItem.Enabled = !bOdoslanaPlatba && !bOdoslanePlatby;

                // The freeze is used on refresh after a cancel to suppress redrawing while the
                // matrix reloads. At load it is not used.
                if (callaza_a_bFreeze)
                {
                    this.CALLAZA_p_SboForm.Freeze(true);
                }

                // The matrix is cleared first, so rows from the previous filter do not remain when
                // the new query returns fewer rows.
                this.CALLAZA_p_Matrixes["CALLAZA_MPLN"].CALLAZA_p_SboMatrix.Clear();

                this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(this.CALLAZA_p_SboForm, "CALLAZA_MPLN", sSelect);
                this.CALLAZA_p_Matrixes["CALLAZA_MPLN"].CALLAZA_p_SboMatrix.AutoResizeColumns();

                if (callaza_a_bFreeze)
                {
                    this.CALLAZA_p_SboForm.Freeze(false);
                    this.CALLAZA_p_SboForm.Update();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Stores the batch ID from Col3 of the double-clicked row, then creates CALLAZA_FDPPLN
        /// with this form as its parent object. Errors are rethrown to the double-click handler,
        /// which swallows them.
        /// </summary>
        private void CALLAZA_m_DetailDavky(ref ItemEvent pVal)
        {
            try
            {
                this.callaza_i_sSer = this.CALLAZA_p_Matrixes["CALLAZA_MPLN"].CALLAZA_m_GetCellValue("Col3", pVal.Row);

                this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPPLN", this);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Cancels batch callaza_a_sSeries in one company transaction: fourteen update statements
        /// across document, journal, payment, PPL and advice line tables, then a commit. Afterwards
        /// the selection is cleared and the matrix refreshed. On an exception it returns false with
        /// the message and rolls back if a transaction is still open.
        /// </summary>
        private bool CALLAZA_m_StornoDavky(string callaza_a_sSeries, out string callaza_a_sErrMsg)
        {
            bool x_bRes = false;

            callaza_a_sErrMsg = "";

            try
            {
                // Placeholders in the document templates: parameter0 is the header table,
                // parameter6 the line table (template 6 only), parameter1 the batch, parameter2 a
                // two-letter code, and parameter3 with parameter4 a value and operator, always
                // paired as 1 with ">" or -1 with "<".
                this.CALLAZA_p_SboCompany.StartTransaction();

                string sSelect;

                //Vystavene faktury
                sSelect = this.callaza_i_sSelectUpdateDoc6.Replace("callaza_parameter0", "OPCH");
                sSelect = sSelect.Replace("callaza_parameter6", "PCH6");
                sSelect = sSelect.Replace("callaza_parameter1", callaza_a_sSeries);
                sSelect = sSelect.Replace("callaza_parameter2", "FA");
                sSelect = sSelect.Replace("callaza_parameter3", "1");
                sSelect = sSelect.Replace("callaza_parameter4", ">");
                this.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sSelect);

                //Zalohove platby
                sSelect = this.callaza_i_sSelectUpdateDoc.Replace("callaza_parameter0", "ODPO");
                sSelect = sSelect.Replace("callaza_parameter1", callaza_a_sSeries);
                sSelect = sSelect.Replace("callaza_parameter2", "ZP");
                sSelect = sSelect.Replace("callaza_parameter3", "1");
                sSelect = sSelect.Replace("callaza_parameter4", ">");
                this.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sSelect);

                //Vystavene dobropisy
                sSelect = this.callaza_i_sSelectUpdateDoc.Replace("callaza_parameter0", "ORPC");
                // ORPC, OINV and OCSI use -1 with "<"; every other document update here uses 1
                // with ">".
                sSelect = sSelect.Replace("callaza_parameter1", callaza_a_sSeries);
                sSelect = sSelect.Replace("callaza_parameter2", "PC");
                sSelect = sSelect.Replace("callaza_parameter3", "-1");
                sSelect = sSelect.Replace("callaza_parameter4", "<");
                this.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sSelect);

                //Fakturacne ciastkove platby
                sSelect = this.callaza_i_sSelectUpdateDoc6.Replace("callaza_parameter0", "OCPI");
                sSelect = sSelect.Replace("callaza_parameter6", "CPI6");
                sSelect = sSelect.Replace("callaza_parameter1", callaza_a_sSeries);
                sSelect = sSelect.Replace("callaza_parameter2", "CU");
                sSelect = sSelect.Replace("callaza_parameter3", "1");
                sSelect = sSelect.Replace("callaza_parameter4", ">");
                this.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sSelect);

                //Zrealizovane zalohove faktury
                sSelect = this.callaza_i_sSelectUpdateDoc6.Replace("callaza_parameter0", "ODRF");
                // ODRF is updated twice: once with template 6 and code PF, and once with template
                // 2 and code PZ.
                sSelect = sSelect.Replace("callaza_parameter6", "DRF6");
                sSelect = sSelect.Replace("callaza_parameter1", callaza_a_sSeries);
                sSelect = sSelect.Replace("callaza_parameter2", "PF");
                sSelect = sSelect.Replace("callaza_parameter3", "1");
                sSelect = sSelect.Replace("callaza_parameter4", ">");
                this.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sSelect);

                //Vystavene zalohove platby
                sSelect = this.callaza_i_sSelectUpdateDoc.Replace("callaza_parameter0", "ODRF");
                sSelect = sSelect.Replace("callaza_parameter1", callaza_a_sSeries);
                sSelect = sSelect.Replace("callaza_parameter2", "PZ");
                sSelect = sSelect.Replace("callaza_parameter3", "1");
                sSelect = sSelect.Replace("callaza_parameter4", ">");
                this.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sSelect);

                //Zauctovania za external payment
                sSelect = this.callaza_i_sSelectUpdateJDT1.Replace("callaza_parameter0", "JDT1");
                // The journal line template runs twice on JDT1, once with code JE and once with
                // code JX.
                sSelect = sSelect.Replace("callaza_parameter1", callaza_a_sSeries);
                sSelect = sSelect.Replace("callaza_parameter2", "JE");
                this.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sSelect);
                sSelect = this.callaza_i_sSelectUpdateJDT1.Replace("callaza_parameter0", "JDT1");
                sSelect = sSelect.Replace("callaza_parameter1", callaza_a_sSeries);
                sSelect = sSelect.Replace("callaza_parameter2", "JX");
                this.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sSelect);

                //Vystavene faktury - AR
                sSelect = this.callaza_i_sSelectUpdateDoc.Replace("callaza_parameter0", "OINV");
                sSelect = sSelect.Replace("callaza_parameter1", callaza_a_sSeries);
                sSelect = sSelect.Replace("callaza_parameter2", "OF");
                sSelect = sSelect.Replace("callaza_parameter3", "-1");
                sSelect = sSelect.Replace("callaza_parameter4", "<");
                this.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sSelect);

                //Fakturacne ciastkove platby - AR
                sSelect = this.callaza_i_sSelectUpdateDoc.Replace("callaza_parameter0", "OCSI");
                sSelect = sSelect.Replace("callaza_parameter1", callaza_a_sSeries);
                sSelect = sSelect.Replace("callaza_parameter2", "CS");
                sSelect = sSelect.Replace("callaza_parameter3", "-1");
                sSelect = sSelect.Replace("callaza_parameter4", "<");
                this.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sSelect);

                //Vystavene dobropisy - AR
                sSelect = this.callaza_i_sSelectUpdateDoc.Replace("callaza_parameter0", "ORIN");
                sSelect = sSelect.Replace("callaza_parameter1", callaza_a_sSeries);
                sSelect = sSelect.Replace("callaza_parameter2", "OD");
                sSelect = sSelect.Replace("callaza_parameter3", "1");
                sSelect = sSelect.Replace("callaza_parameter4", ">");
                this.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sSelect);

                //Prijate platby za externe faktury
                sSelect = this.callaza_i_sSelectUpdatePayment.Replace("callaza_parameter0", "ORCT");
                sSelect = sSelect.Replace("callaza_parameter1", callaza_a_sSeries);
                sSelect = sSelect.Replace("callaza_parameter2", "DP");
                this.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sSelect);

                //Aktualjzuju stav outputfile
                sSelect = this.callaza_i_sSelectUpdatePPL.Replace("callaza_parameter1", callaza_a_sSeries);
                sSelect = sSelect.Replace("callaza_parameter0", "OPCH");
                this.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sSelect);

                //Aktualjzuju zostatky avizo polozky
                sSelect = this.callaza_i_sSelectUpdateBABO1.Replace("callaza_parameter1", callaza_a_sSeries);
                // The advice line update also receives the user signature and the date from
                // CALLAZA_m_GetCurrentDateForSQL(false).
                sSelect = sSelect.Replace("callaza_parameter2", this.CALLAZA_p_SboCompany.UserSignature.ToString());
                sSelect = sSelect.Replace("callaza_parameter3", this.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false));
                this.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sSelect);

                // The commit is reached only if none of the fourteen calls above throws.
                this.CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);

                x_bRes = true;

                // The selection is cleared because the cancelled row may change or disappear after
                // the refresh. If the refresh throws after the commit, the method still returns
                // true, and the catch sets the message.
                this.callaza_i_sID = "";
                this.callaza_i_iRow = -1;
                this.CALLAZA_m_FillMatrix(true);
            }
            catch (Exception e)
            {
                callaza_a_sErrMsg = e.Message;

                try
                {
                    // The rollback runs only while a transaction is open, and its own errors are
                    // ignored so the first exception's message is kept.
                    if (this.CALLAZA_p_SboCompany.InTransaction)
                    {
                        this.CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
                    }
                }
                catch
                {
                }
            }

            return x_bRes;
        }

        /// <summary>
        /// Starts a PlatAvizo report thread for the batch, with an optional CardCode and export
        /// file; empty strings mean the whole batch and no export path. It first blocks, polling
        /// every second, until the previous print thread ends, because that thread reads the same
        /// fields overwritten here.
        /// </summary>
        private void CALLAZA_m_TlacPlatAviza(string callaza_a_sSeries, string a_sCardCode, string a_sRptExportFile)
        {
            try
            {
                if (this.callaza_i_tPrintThread != null)
                {
                    while (this.callaza_i_tPrintThread.IsAlive)
                    {
                        System.Threading.Thread.Sleep(1000);
                    }
                }

                // These fields must be set before Start, because the new thread reads them when it
                // runs.
                this.callaza_i_sRptName = "PlatAvizo";
                this.callaza_i_sRptLocation = "";
                this._sRptExportFile = a_sRptExportFile;
                this.callaza_i_htRptParams = new System.Collections.Hashtable();
                this.callaza_i_htRptParams.Add("Schema@", this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.CompanyDB);
                this.callaza_i_htRptParams.Add("Series", callaza_a_sSeries);
                this.callaza_i_htRptParams.Add("Lng", this.CALLAZA_p_AddOn.CALLAZA_p_MessagesLng);
                this.callaza_i_htRptParams.Add("CardCode", a_sCardCode);

                this.callaza_i_tPrintThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.CALLAZA_m_ThreadTlac));
                this.callaza_i_tPrintThread.SetApartmentState(System.Threading.ApartmentState.STA);
                this.callaza_i_tPrintThread.Start();
            }
            catch (Exception e)
            {
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + e.Message);
            }
        }

        /// <summary>
        /// Thread body for every report in this form. It reads the report name, location, parameter
        /// table and export path from the fields as they are when it runs, and passes them to
        /// CALLAZA_ReportView. Errors are shown in a message box from this thread. Setting the
        /// reference to null only drops it.
        /// </summary>
        private void CALLAZA_m_ThreadTlac()
        {
            CALLAZA.BANKA.CALLAZA_ReportView o_RepView = null;

            try
            {
                o_RepView = new CALLAZA.BANKA.CALLAZA_ReportView(this.CALLAZA_p_AddOn);
                o_RepView.CALLAZA_m_ShowReport(this.callaza_i_sRptName, this.callaza_i_sRptLocation, this.callaza_i_htRptParams, this._sRptExportFile);
            }
            catch (System.Exception e)
            {
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + e.Message);
            }
            finally
            {
                if (o_RepView != null)
                {
                    o_RepView = null;
                }
            }
        }

        /// <summary>
        /// Builds a new batch from the advice lines of a cancelled batch. Template 8 finds the
        /// lines, the AllocateBABO1 stored procedure returns a new series for that many rows, each
        /// line is inserted under the series in one transaction, and after the commit a draft is
        /// created. Returns false with an empty message when no lines are found or no series comes
        /// back.
        /// </summary>
        private bool CALLAZA_m_VytvorPD(string callaza_a_sSeries, out string callaza_a_sErrMsg)
        {
            bool x_bRes = false;

            callaza_a_sErrMsg = "";
            // Cleared first so that, after a failure, the caller can tell from callaza_i_sSeriesPD
            // whether a series was already returned.
            this.callaza_i_sSeriesPD = "";

            try
            {
                string sSelect = this.callaza_i_sSelectBABO1Stornovany;
                DataTable dtBABO1 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect.Replace("callaza_parameter(Series)", callaza_a_sSeries));

                if (dtBABO1 != null && dtBABO1.Rows.Count > 0)
                {
                    System.Collections.ArrayList p_alParams = new System.Collections.ArrayList();
                    // The only parameter is the number of lines found. The procedure name joins
                    // "sp_", the add-on prefix namespace, the add-on code and "_AllocateBABO1".
                    p_alParams.Add(dtBABO1.Rows.Count);

                    CALLAZA.Base.StoredProcs.CALLAZA_ResultSP o_ResultSP = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_AllocateBABO1", p_alParams);
                    if (o_ResultSP.CALLAZA_p_IsError)
                    {
                        callaza_a_sErrMsg = o_ResultSP.CALLAZA_p_ErrorMsg;
                        return x_bRes;
                    }
                    else
                    {
                        if (o_ResultSP.CALLAZA_p_ResultTable.Rows.Count > 0)
                        {
                            // A CALLAZA_LogErrCode of "0" supplies the new series from column
                            // series; any other code returns false with CALLAZA_ErrMsg.
                            if (o_ResultSP.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrCode"].ToString() == "0")
                            {
                                this.callaza_i_sSeriesPD = o_ResultSP.CALLAZA_p_ResultTable.Rows[0]["series"].ToString();
                            }
                            else
                            {
                                callaza_a_sErrMsg = o_ResultSP.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_ErrMsg"].ToString();
                                return x_bRes;
                            }
                        }

                        // An empty result table leaves the series empty and returns false with no
                        // message.
                        if (this.callaza_i_sSeriesPD == "")
                        {
                            return x_bRes;
                        }
                    }

                    string sABO1 = "";

                    // All inserts share one transaction. The first insert that reports failure
                    // rolls back and returns false with the message from CALLAZA_m_ExecSQLCommand,
                    // leaving the series set for the caller to remove.
                    this.CALLAZA_p_SboCompany.StartTransaction();

                    foreach (DataRow rowBABO1 in dtBABO1.Rows)
                    {
                        sABO1 = rowBABO1["ABO1"].ToString();

                        // Template 10 already holds the user signature; each row fills the new
                        // series and its ABO1 value.
                        sSelect = this.callaza_i_sSelectInsertBABO1.Replace("callaza_parameter(Series)", this.callaza_i_sSeriesPD);
                        sSelect = sSelect.Replace("callaza_parameter(ABO1)", sABO1);

                        if (!this.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sSelect, ref callaza_a_sErrMsg))
                        {
                            this.CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
                            return x_bRes;
                        }
                    }

                    this.CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);

                    // The result is set to true before the draft is created. If
                    // CALLAZA_m_CreateDraft throws, the method still returns true with the
                    // exception text as the message, and there is no transaction left to roll
                    // back.
                    x_bRes = true;

                    //vytvorit a zobrazit draft
                    this.CALLAZA_p_Bussiness.CALLAZA_m_CreateDraft(this.callaza_i_sSeriesPD);
                }
            }
            catch (Exception e)
            {
                callaza_a_sErrMsg = e.Message;

                try
                {
                    if (this.CALLAZA_p_SboCompany.InTransaction)
                    {
                        this.CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
                    }
                }
                catch
                {
                }
            }

            return x_bRes;
        }

        #endregion
    }
}
