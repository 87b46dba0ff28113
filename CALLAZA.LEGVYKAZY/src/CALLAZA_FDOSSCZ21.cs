/*
 * Shows an OSS return that a parent FDPOSS form has already calculated, and lets the user print
 * the list of documents, export the return to XML or open two child forms. The constructor reads
 * two SQL statements from the form's SQL source file. Loading fills most placeholders in the OSS
 * script from the parent's values and copies the parent's first result row and two result tables
 * into the fields and matrices. The XML export runs on its own thread and sets a flag that the
 * close handlers read. On close, the OSS script runs again with action 3, once for the company and
 * once more for the group database when group VAT is on.
 */
namespace CALLAZA.LEGVYKAZY
{
    using System;
    using System.Data;
    using System.Threading;
    using CALLAZA.Base;
    using CALLAZA.Base.Form;
    using SAPbouiCOM;
    using DataColumn = System.Data.DataColumn;
    using DataTable = System.Data.DataTable;

    /// <summary>
    /// Form class for one OSS return; nearly all of its data comes from the FDPOSS parent.
    /// </summary>
    public class CALLAZA_FDOSSCZ21 : CALLAZA_Form
    {
        private CALLAZA_AddOn callaza_i_clsAddOn;
        private CALLAZA_FDPOSS callaza_i_clsFDPOSS;
        /// <summary>
        /// Period bounds copied from the parent on load; they stay empty when no FDPOSS parent is
        /// set.
        /// </summary>
        private string callaza_i_sDatumDo = "";
        private string callaza_i_sDatumOd = "";
        /// <summary>
        /// Name of the group database taken from the parent; an empty value together with no group
        /// VAT hides the CALLAZA_HSKOSS item.
        /// </summary>
        private string callaza_i_sDatabazaSKUP = "";
        private string callaza_i_sErrMsg = string.Empty;
        private int callaza_i_iFormNumber;
        /// <summary>
        /// True only when the CALLAZA_HSKOSS value copied from the parent equals "Y".
        /// </summary>
        private bool callaza_i_bSkupinovaDPH;
        private string callaza_i_sCasovaZnacka = "";
        private string callaza_i_sMenaSablony = "";
        private string callaza_i_OutputFdfDir = "";
        private string callaza_i_TemplateOSSDir = "";
        /// <summary>
        /// Set to true by the export thread while it runs and reset in its finally block; the
        /// before-close handler reads it.
        /// </summary>
        private bool callaza_i_bThread;
        /// <summary>
        /// OSS script template. After loading, callaza_Znacka, callaza_FormNumber and
        /// callaza_Sablona are filled in, while callaza_DatabazaSKUP1, callaza_DatabazaSKUP2 and
        /// callaza_Akcia stay as placeholders until the form closes.
        /// </summary>
        private string callaza_i_sSelectExecOSS = "";
        /// <summary>
        /// Constants query, run unchanged at each XML export.
        /// </summary>
        private string callaza_i_sSelectKonstanty = "";
        private string callaza_i_sTemplateOSS;
        /// <summary>
        /// Encoding name passed to the XML generator; this form sets it only here.
        /// </summary>
        private string callaza_i_sTypVystupu = "UTF8";

        /// <summary>
        /// The add-on must be stored before the selects are read: CALLAZA_p_Bussiness reads through
        /// CALLAZA_p_AddOn, which returns this field, so reversing the two steps would dereference
        /// a null add-on.
        /// </summary>
        public CALLAZA_FDOSSCZ21(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base((CALLAZA.Base.AddOn.CALLAZA_AddOn) callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
            this.CALLAZA_m_SettingParentForms();
            this.CALLAZA_m_SettingFormSelects();
        }

        /// <summary>
        /// Keeps the parent only when its runtime type name is exactly
        /// CALLAZA.LEGVYKAZY.CALLAZA_FDPOSS. Any other parent, including a subclass, leaves the
        /// field null, and loading then copies nothing.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            if (base.CALLAZA_p_ParentObject != null)
            {
                string fullName = base.CALLAZA_p_ParentObject.GetType().FullName;
                if (fullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPOSS")
                {
                    this.callaza_i_clsFDPOSS = (CALLAZA_FDPOSS) base.CALLAZA_p_ParentObject;
                }
            }
        }

        private void CALLAZA_m_SettingFormSelects()
        {
            // Statement 1 of the SQL source is the OSS script template that loading and closing
            // fill in.
            this.callaza_i_sSelectExecOSS = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 1);
            this.callaza_i_sSelectKonstanty = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 2);
        }

        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar icons are switched off for this form.
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // Without an FDPOSS parent the header values stay empty.
                if (this.CALLAZA_p_ParentFormFDPOSS != null)
                {
                    this.callaza_i_iFormNumber = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_FormNumber;
                    this.callaza_i_sCasovaZnacka = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_CasovaZnacka;
                    this.callaza_i_sMenaSablony = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_MenaSablony;
                    // The placeholders are replaced in the stored template itself, so later
                    // replacements build on these values.
                    this.callaza_i_sSelectExecOSS = this.callaza_i_sSelectExecOSS.Replace("callaza_Znacka", this.callaza_i_sCasovaZnacka);
                    this.callaza_i_sSelectExecOSS = this.callaza_i_sSelectExecOSS.Replace("callaza_FormNumber", this.callaza_i_iFormNumber.ToString());
                    base.CALLAZA_p_Items["CALLAZA_HSKOSS"].CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_Items["CALLAZA_HSKOSS"].CALLAZA_p_Value;
                    this.callaza_i_bSkupinovaDPH = base.CALLAZA_p_Items["CALLAZA_HSKOSS"].CALLAZA_p_Value == "Y";
                    this.callaza_i_sDatabazaSKUP = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_DatabazaSKUP;
                }
                // With group VAT on, the document-list button CALLAZA_BZD is disabled. With it off
                // and no group database, the group checkbox is hidden; in every other case it
                // stays visible.
                if (this.callaza_i_bSkupinovaDPH)
                {
                    base.CALLAZA_m_SwitchItemEnable("CALLAZA_BZD", false);
                }
                else if (this.callaza_i_sDatabazaSKUP == "")
                {
                    base.CALLAZA_p_Items["CALLAZA_HSKOSS"].CALLAZA_p_SboItem.Visible = false;
                }
                // Template and report directories come from the add-on and are handed to the XML
                // generator later.
                this.callaza_i_TemplateOSSDir = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                this.callaza_i_OutputFdfDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                if (this.CALLAZA_p_ParentFormFDPOSS != null)
                {
                    this.callaza_i_sDatumOd = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_DatumOd;
                    this.callaza_i_sDatumDo = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_DatumDo;
                    base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_TemplateOSS;
                    // The template is read back from the CALLAZA_ESAB item, so the script and
                    // later exports use whatever value that item holds.
                    this.callaza_i_sTemplateOSS = base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    this.callaza_i_sSelectExecOSS = this.callaza_i_sSelectExecOSS.Replace("callaza_Sablona", this.callaza_i_sTemplateOSS);
                    // Fields and matrices are filled only when the parent's main result has at
                    // least one row; otherwise they keep their defaults.
                    if ((this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS != null) && (this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS.Rows.Count > 0))
                    {
                        DataRow row = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS.Rows[0];
                        // Each column of the first row goes to the item with the same ID; columns
                        // that have no matching item are skipped.
                        foreach (DataColumn column in this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS.Columns)
                        {
                            if (base.CALLAZA_p_Items.CALLAZA_m_Contains(column.ColumnName))
                            {
                                base.CALLAZA_p_Items[column.ColumnName].CALLAZA_p_ValueConverted = row[column.ColumnName].ToString();
                            }
                        }
                        CALLAZA_Matrix matrix = base.CALLAZA_p_Matrixes["CALLAZA_MS21"];
                        // The form is frozen so both matrices refill without redrawing, and it is
                        // unfrozen once result 23 has been read.
                        base.CALLAZA_p_SboForm.Freeze(true);
                        matrix.CALLAZA_m_Clear();
                        matrix.CALLAZA_m_SetMatrixFromDataTable(this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS21, true);
                        matrix.CALLAZA_m_SelectionModeAuto();
                        matrix.CALLAZA_m_Update();
                        CALLAZA_Matrix matrix2 = base.CALLAZA_p_Matrixes["CALLAZA_MS22"];
                        matrix2.CALLAZA_m_Clear();
                        matrix2.CALLAZA_m_SetMatrixFromDataTable(this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS22, true);
                        matrix2.CALLAZA_m_SelectionModeAuto();
                        matrix2.CALLAZA_m_Update();
                        // CALLAZA_EDAN is taken from the first row of result 23 only when that
                        // table has rows. It is assumed to be non-null at this point.
                        if (this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS23.Rows.Count > 0)
                        {
                            row = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS23.Rows[0];
                            base.CALLAZA_p_Items["CALLAZA_EDAN"].CALLAZA_p_ValueConverted = row["CALLAZA_EDAN"].ToString();
                        }
                        base.CALLAZA_p_SboForm.Freeze(false);
                    }
                }
            }
            catch (Exception exception)
            {
                // Any failure is rethrown with the form name and method name placed before the
                // original message.
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + exception.Message);
            }
        }

        /// <summary>
        /// Builds and starts the print of the list of documents from the form's current values.
        /// </summary>
        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                // A loading message shows during the print; the finally block clears it whether or
                // not the print succeeds.
                base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), (BoMessageTime) 20, BoStatusBarMessageType.smt_Warning);
                CALLAZA_TlacOSSZoznamDokladov tlacOSSZoznamDokladov = new CALLAZA_TlacOSSZoznamDokladov(this.CALLAZA_p_Bussiness);
                tlacOSSZoznamDokladov.CALLAZA_p_Template = base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                tlacOSSZoznamDokladov.CALLAZA_p_NazovFirmy = this.CALLAZA_p_NazovFirmy;
                tlacOSSZoznamDokladov.CALLAZA_p_FormNumber = this.callaza_i_iFormNumber;
                tlacOSSZoznamDokladov.CALLAZA_p_CasovaZnacka = this.callaza_i_sCasovaZnacka;
                tlacOSSZoznamDokladov.CALLAZA_p_MenaSablony = this.callaza_i_sMenaSablony;
                // The list's ID text is the caption of the CALLAZA_LICD label followed by the
                // value of CALLAZA_EICD1.
                string callaza_l_sValue = base.CALLAZA_p_Items["CALLAZA_LICD"].CALLAZA_p_SboStaticText.Caption + base.CALLAZA_p_Items["CALLAZA_EICD1"].CALLAZA_p_Value;
                // Output option "2" sets the second action to "E". CALLAZA_p_TypVystupu gives "E"
                // for every value other than "1".
                if (base.CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "2")
                {
                    tlacOSSZoznamDokladov.CALLAZA_p_Akcia2 = "E";
                }
                // The quarter and year come from the CALLAZA_EZOS and CALLAZA_EZOR items, and the
                // output type comes from CALLAZA_OZDTV1. For example, option "2" gives "E" both as
                // the output type and as the second action.
                tlacOSSZoznamDokladov.CALLAZA_m_TlacZoznamDokladov(this.callaza_i_sDatumOd, this.callaza_i_sDatumDo, callaza_l_sValue, "", this.CALLAZA_p_Kvartal, this.CALLAZA_p_Rok, this.CALLAZA_p_MenaSablony, this.CALLAZA_p_TypVystupu, "");
            }
            catch (Exception exception)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + exception.Message);
            }
            finally
            {
                base.CALLAZA_p_SboApplication.StatusBar.SetText("", (BoMessageTime) 5, (BoStatusBarMessageType) (-1));
            }
        }

        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                // The export runs on a separate thread, so the button handler returns at once. The
                // close handler checks callaza_i_bThread to keep the form open until the export
                // finishes.
                Thread threadSaveToXML = new Thread(new ThreadStart(CALLAZA_m_ThreadSaveToXML));
                // The export thread is set to a single-threaded apartment before it starts.
                threadSaveToXML.SetApartmentState(ApartmentState.STA);
                threadSaveToXML.Start();
            }
            catch (Exception exception)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + exception.Message);
            }
        }

        /// <summary>
        /// Runs on the export thread. Errors appear in a message box instead of being thrown,
        /// because no caller on this thread could catch them.
        /// </summary>
        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_ThreadSaveToXML_01"), (BoMessageTime) 20, BoStatusBarMessageType.smt_Warning);
                this.callaza_i_bThread = true;
                // Constants for the XML are loaded fresh at each export.
                DataTable konstanty = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(this.callaza_i_sSelectKonstanty);
                DataSet dsXmlSchemaFile = new DataSet();
                // The schema path is the schema directory plus the namespace prefix, the template
                // name from CALLAZA_ESAB and the schema extension, joined with no separators. For
                // example, prefix "oss_" and template "21" give a file name starting "oss_21".
                dsXmlSchemaFile.ReadXmlSchema(this.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + this.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                CALLAZA_Vykazy vykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                vykazy.CALLAZA_p_Encoding = this.callaza_i_sTypVystupu;
                // The generator receives this form, the template name, the template and output
                // directories, the schema and the constants, with the fixed arguments false and
                // "".
                vykazy.CALLAZA_m_GenerujXMLFromDataSet2(this, base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, this.callaza_i_TemplateOSSDir, this.callaza_i_OutputFdfDir, dsXmlSchemaFile, konstanty, false, "");
            }
            catch (Exception exception)
            {
                base.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + exception.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // The flag is cleared even after a failure, so the form can be closed again.
                this.callaza_i_bThread = false;
                base.CALLAZA_p_SboApplication.StatusBar.SetText("", (BoMessageTime) 5, (BoStatusBarMessageType) (-1));
            }
        }

        /// <summary>
        /// Sends button presses by item ID: CALLAZA_BD and CALLAZA_BPU open child forms with this
        /// form as parent, and the other two start the print or the export. Unknown IDs do nothing
        /// here, and the base handler runs after every press.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            string itemUID = pVal.ItemUID;
            if (itemUID != null)
            {
                switch (itemUID)
                {
                    case "CALLAZA_BD":
                        this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDOSS", this, false);
                        break;

                    case "CALLAZA_BZD":
                        this.CALLAZA_m_PrintZoznamDokladov();
                        break;

                    case "CALLAZA_BXML":
                        this.CALLAZA_m_SaveToXML();
                        break;

                    case "CALLAZA_BPU":
                        this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZOSSPU", this, false);
                        break;
                }
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Closing drops the temporary calculation by running the OSS script with callaza_Akcia
            // set to 3. It works on a fresh copy of the template held in callaza_i_sSelectExecOSS,
            // so the group-database placeholders can be filled differently for each pass.
            string selectExecOSS = this.callaza_i_sSelectExecOSS.Replace("callaza_DatabazaSKUP1", base.CALLAZA_p_SboCompany.CompanyDB);
            // Example: with group VAT off there is a single pass, with callaza_DatabazaSKUP1 set
            // to the company database and callaza_DatabazaSKUP2 empty. With it on, a second pass
            // below sets both to the group database.
            selectExecOSS = selectExecOSS.Replace("callaza_DatabazaSKUP2", this.callaza_i_bSkupinovaDPH ? base.CALLAZA_p_SboCompany.CompanyDB : "");
            this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(selectExecOSS.Replace("callaza_Akcia", "3"));
            if (this.callaza_i_bSkupinovaDPH)
            {
                // This pass starts again from the template field rather than from the first pass's
                // text, because the first pass has already replaced the group placeholders.
                selectExecOSS = this.callaza_i_sSelectExecOSS.Replace("callaza_DatabazaSKUP1", this.callaza_i_sDatabazaSKUP);
                selectExecOSS = selectExecOSS.Replace("callaza_DatabazaSKUP2", this.callaza_i_sDatabazaSKUP);
                this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(selectExecOSS.Replace("callaza_Akcia", "3"));
            }
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// The form's own data is loaded before the base load event runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            this.CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Stops the close while the export thread runs; only when the close is allowed is the base
        /// handler called, and it can still cancel the close itself.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            try
            {
                if (this.callaza_i_bThread)
                {
                    BubbleEvent = false;
                }
            }
            catch { }
            if (BubbleEvent)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        public CALLAZA_AddOn CALLAZA_p_AddOn => this.callaza_i_clsAddOn;

        public CALLAZA_FDPOSS CALLAZA_p_ParentFormFDPOSS => this.callaza_i_clsFDPOSS;

        public string CALLAZA_p_CasovaZnacka => this.callaza_i_sCasovaZnacka;

        /// <summary>
        /// Business layer reached through the add-on, so it is usable only after the constructor
        /// has stored the add-on.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness => this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness;

        public string CALLAZA_p_DatabazaSKUP => this.callaza_i_sDatabazaSKUP;

        public string CALLAZA_p_DatumDo => this.callaza_i_sDatumDo;

        public string CALLAZA_p_DatumOd => this.callaza_i_sDatumOd;

        public int CALLAZA_p_FormNumber => this.callaza_i_iFormNumber;

        /// <summary>
        /// Quarter of the return, read from the converted value of CALLAZA_EZOS when it is called.
        /// </summary>
        public string CALLAZA_p_Kvartal => base.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_ValueConverted;

        public string CALLAZA_p_MenaSablony => this.callaza_i_sMenaSablony;

        /// <summary>
        /// Company name taken from the CALLAZA_ECN item and passed to the print.
        /// </summary>
        public string CALLAZA_p_NazovFirmy => base.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;

        public bool CALLAZA_p_SkupinovaDPH => this.callaza_i_bSkupinovaDPH;

        /// <summary>
        /// Used only as the output-type argument of the document-list print.
        /// </summary>
        private string CALLAZA_p_TypVystupu
        {
            get
            {
                if (base.CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value != "1")
                {
                    return "E";
                }
                return "";
            }
        }

        /// <summary>
        /// Year of the return, read from the converted value of CALLAZA_EZOR when it is called.
        /// </summary>
        public string CALLAZA_p_Rok => base.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_ValueConverted;
    }
}
