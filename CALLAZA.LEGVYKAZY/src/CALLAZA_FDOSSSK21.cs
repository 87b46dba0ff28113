/*
 * Shows a quarterly OSS return that its parent form has already calculated, and lets the user
 * print the document list, export XML and open two child forms. The constructor keeps the parent
 * reference and reads one SQL text. Load copies the parent's timestamp, form number, template and
 * group VAT setting into fields, fills most placeholders of that SQL, copies the summary row into
 * items with matching names and fills four matrices. On close the same partly filled SQL is run
 * with action 3, once for the current company and, with group VAT, once more for the group
 * database. Print and XML export read the fields set during load, so their inputs come from the
 * parent.
 */
#pragma warning disable SAPBOC
using System;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SAPbobsCOM;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.Bussiness;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Quarterly OSS return form. It is opened from a CALLAZA_FDPOSS parent, which has already
    /// computed the summary row and the four detail tables. This form shows them, prints the
    /// document list, exports XML and deletes its temporary rows on close.
    /// </summary>
    public class CALLAZA_FDOSSSK21 : CALLAZA_Form
    {
        /// <summary>
        /// Holds the text of the last warning shown by CALLAZA_m_HandleHNUL.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;
        private CALLAZA_AddOn callaza_i_clsAddOn = null;
        /// <summary>
        /// Template and report directories, copied from the add-on during load and passed to the
        /// XML generator.
        /// </summary>
        private string callaza_i_TemplateOSSDir = "";
        private string callaza_i_OutputFdfDir = "";
        private string callaza_i_sDatumOd = "";
        private string callaza_i_sDatumDo = "";
        private string callaza_i_sTemplateOSS = "";
        /// <summary>
        /// Timestamp and form number taken from the parent; they fill the callaza_Znacka and
        /// callaza_FormNumber placeholders and are passed to the document list print.
        /// </summary>
        private string callaza_i_sCasovaZnacka = "";
        private string callaza_i_sMenaSablony = "";
        private bool callaza_i_bThread = false; // indikuje na spusteny thread
        private int callaza_i_iFormNumber = 0;
        private bool callaza_i_bSkupinovaDPH = false; // uchovava informaciu, ci pouzivam skupinovu DPH
        private string callaza_i_sDatabazaSKUP = ""; // uchovava databazu, ktora je pre skupinove DPH
        /// <summary>
        /// SQL text that holds placeholders. Load replaces some of them in place, so the field
        /// changes between construction and close.
        /// </summary>
        private string callaza_i_sSelectExecOSS = "";
        private CALLAZA_FDPOSS callaza_i_clsFDPOSS = null; // uchovava schylku na parent FORM-u

        /// <summary>
        /// The base constructor runs first, then the add-on is stored, the parent is detected and
        /// the SQL is read.
        /// </summary>
        public CALLAZA_FDOSSSK21(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Must come before CALLAZA_m_SettingFormSelects, because CALLAZA_p_Bussiness reads the
            // add-on through this field and would fail if it were still null.
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
            this.CALLAZA_m_SettingParentForms();
            this.CALLAZA_m_SettingFormSelects();
        }

        private void CALLAZA_m_SettingParentForms()
        {
            if (this.CALLAZA_p_ParentObject != null)
            {
                string l_sClass = this.CALLAZA_p_ParentObject.GetType().FullName;

                // The parent is matched by its full type name. Any other parent type leaves
                // callaza_i_clsFDPOSS null, and load then depends on the parent-form property.
                if (l_sClass == "CALLAZA.LEGVYKAZY.CALLAZA_FDPOSS")
                {
                    this.callaza_i_clsFDPOSS = (CALLAZA_FDPOSS)this.CALLAZA_p_ParentObject;
                }
            }
        }

        private void CALLAZA_m_SettingFormSelects()
        {
            // The SQL from the source file still holds placeholders (callaza_Znacka,
            // callaza_FormNumber, callaza_Sablona, callaza_DatabazaSKUP1/2, callaza_Akcia). Load
            // and close fill them in.
            this.callaza_i_sSelectExecOSS = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
        }

        #region PROPERTIES

        /// <summary>
        /// Hides the base member and returns the add-on given to the constructor.
        /// </summary>
        public new CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return this.callaza_i_clsAddOn;
            }
        }

        /// <summary>
        /// Resolved through the add-on field on every call, so it is only usable after the
        /// constructor has stored the add-on.
        /// </summary>
        public new CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        /// <summary>
        /// Null when the form was opened from any other parent type; load then skips everything
        /// taken from the parent.
        /// </summary>
        public CALLAZA_FDPOSS CALLAZA_p_ParentFormFDPOSS
        {
            get
            {
                return this.callaza_i_clsFDPOSS;
            }
        }

        public string CALLAZA_p_DatumOd
        {
            get
            {
                return this.callaza_i_sDatumOd;
            }
        }

        public string CALLAZA_p_DatumDo
        {
            get
            {
                return this.callaza_i_sDatumDo;
            }
        }

        /// <summary>
        /// Quarter and year are read as converted item values, while the company name below is read
        /// as the raw item value.
        /// </summary>
        public string CALLAZA_p_Kvartal
        {
            get
            {
                return this.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_ValueConverted;
            }
        }

        public string CALLAZA_p_Rok
        {
            get
            {
                return this.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_ValueConverted;
            }
        }

        public string CALLAZA_p_NazovFirmy
        {
            get
            {
                return this.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
            }
        }

        public string CALLAZA_p_CasovaZnacka
        {
            get
            {
                return this.callaza_i_sCasovaZnacka;
            }
        }

        public int CALLAZA_p_FormNumber
        {
            get
            {
                return this.callaza_i_iFormNumber;
            }
        }

        public string CALLAZA_p_MenaSablony
        {
            get
            {
                return this.callaza_i_sMenaSablony;
            }
        }

        public bool CALLAZA_p_SkupinovaDPH
        {
            get
            {
                return this.callaza_i_bSkupinovaDPH;
            }
        }

        public string CALLAZA_p_DatabazaSKUP
        {
            get
            {
                return this.callaza_i_sDatabazaSKUP;
            }
        }

        /// <summary>
        /// Maps the output type option to a code: option "1" gives an empty string and any other
        /// value gives "E". This result is passed as the output type argument of the document list
        /// print.
        /// </summary>
        private string CALLAZA_p_TypVystupu
        {
            get
            {
                return (this.CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "1") ? "" : "E";
            }
        }

        #endregion // PROPERTIES

        #region EVENTS

        protected override void CALLAZA_m_FormLoadEvent()
        {
            this.CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Runs before the base close handling so the SQL still reaches the database while the form
        /// exists.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // First pass: both database placeholders refer to the current company, except that the
            // second becomes empty when group VAT is off. Example: with company DB "A" and no
            // group VAT, SKUP1 is "A" and SKUP2 is "".
            string l_sSelectExec = this.callaza_i_sSelectExecOSS.Replace("callaza_DatabazaSKUP1", this.CALLAZA_p_SboCompany.CompanyDB);

            l_sSelectExec = l_sSelectExec.Replace("callaza_DatabazaSKUP2", this.callaza_i_bSkupinovaDPH ? this.CALLAZA_p_SboCompany.CompanyDB : "");

            CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(l_sSelectExec.Replace("callaza_Akcia", "3"));

            // v pripade, ze mam nastavenu skupinovu DPH tak musim zmazat aj vsetko z tej firmy
            if (this.callaza_i_bSkupinovaDPH)
            {
                // The second pass starts again from the stored SQL, not from the first pass's
                // result, so both database placeholders can be set to the group database.
                l_sSelectExec = this.callaza_i_sSelectExecOSS.Replace("callaza_DatabazaSKUP1", this.callaza_i_sDatabazaSKUP);
                l_sSelectExec = l_sSelectExec.Replace("callaza_DatabazaSKUP2", this.callaza_i_sDatabazaSKUP);

                CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(l_sSelectExec.Replace("callaza_Akcia", "3"));
            }

            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Each button action runs first, then the base handler is called for every item, including
        /// unlisted ones.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                // Opens a child form with this form as its parent object, so the child can read
                // this form's public properties.
                case "CALLAZA_BD": CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDOSS", this, false); break;
                case "CALLAZA_BZD": this.CALLAZA_m_PrintZoznamDokladov(); break;
                case "CALLAZA_BXML": this.CALLAZA_m_SaveToXML(); break; ;
                // Pressing the zero-return checkbox does not keep the user's choice;
                // CALLAZA_m_HandleHNUL sets it again from the matrix rows.
                case "CALLAZA_HNUL": this.CALLAZA_m_HandleHNUL(false); break;
                case "CALLAZA_BPU": CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZOSSPU", this, false); break;

                default: break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion // EVENTS
        #region LOAD DATA

        private void CALLAZA_m_LoadForm()
        {
            try
            {
                DataRow l_drResult;

                // All six toolbar icons are switched off, as this form only shows data and does
                // not add or change records.
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // Without the parent none of the fields below are set, so the placeholders stay in
                // the SQL and group VAT stays off.
                if (this.CALLAZA_p_ParentFormFDPOSS != null)
                {
                    this.callaza_i_iFormNumber = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_FormNumber;
                    this.callaza_i_sCasovaZnacka = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_CasovaZnacka;
                    this.callaza_i_sMenaSablony = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_MenaSablony;
                    // Replacing placeholders in the field keeps the result for the close handler,
                    // which only fills the database and action placeholders.
                    this.callaza_i_sSelectExecOSS = this.callaza_i_sSelectExecOSS.Replace("callaza_Znacka", this.callaza_i_sCasovaZnacka);
                    this.callaza_i_sSelectExecOSS = this.callaza_i_sSelectExecOSS.Replace("callaza_FormNumber", this.callaza_i_iFormNumber.ToString());

                    this.CALLAZA_p_Items["CALLAZA_HSKOSS"].CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_Items["CALLAZA_HSKOSS"].CALLAZA_p_Value;
                    // Group VAT is active only for the exact value "Y" copied from the parent's
                    // checkbox.
                    this.callaza_i_bSkupinovaDPH = (this.CALLAZA_p_Items["CALLAZA_HSKOSS"].CALLAZA_p_Value == "Y");
                    this.callaza_i_sDatabazaSKUP = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_DatabazaSKUP;
                }

                // skryvam FIELDS zalezuce na SKUPINOVOM DPH v pripade, ze nechcem SKUPINOVE DPH
                if (!this.callaza_i_bSkupinovaDPH)
                {
                    this.CALLAZA_p_Items["CALLAZA_HSKOSS"].CALLAZA_p_SboItem.Visible = false;
                    this.CALLAZA_p_Items["CALLAZA_LSKDB"].CALLAZA_p_SboItem.Visible = false;
                    this.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboItem.Visible = false;
                }
                else // v pripade, ze mam zaskrtnute, ze chcem vystup zo skupinoveho DPH
                {
                    // The combo gets two entries, the current company first and the group database
                    // second; index 0 selects the current company. The chosen value is later
                    // passed to the document list print.
                    this.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.ValidValues.Add(this.CALLAZA_p_SboCompany.CompanyDB, this.CALLAZA_p_SboCompany.CompanyDB);
                    this.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.ValidValues.Add(this.callaza_i_sDatabazaSKUP, this.callaza_i_sDatabazaSKUP);

                    this.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.Select(0, BoSearchKey.psk_Index);
                }

                this.callaza_i_TemplateOSSDir = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                this.callaza_i_OutputFdfDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                if (this.CALLAZA_p_ParentFormFDPOSS != null)
                {
                    this.callaza_i_sDatumOd = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_DatumOd;
                    this.callaza_i_sDatumDo = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_DatumDo;

                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_TemplateOSS;
                    this.callaza_i_sTemplateOSS = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    // The template name, read back from the item after it was set, fills the
                    // callaza_Sablona placeholder.
                    this.callaza_i_sSelectExecOSS = this.callaza_i_sSelectExecOSS.Replace("callaza_Sablona", this.callaza_i_sTemplateOSS);

                    // The matrices and subtotals are loaded only when the parent's summary table
                    // exists and has at least one row; otherwise only the header fields above are
                    // set.
                    if (this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS != null && this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS.Rows.Count > 0)
                    {
                        l_drResult = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS.Rows[0];

                        // Only columns whose name matches an item on this form are copied; other
                        // columns are ignored. Values are taken from the first row only.
                        foreach (System.Data.DataColumn dc in this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS.Columns)
                        {
                            if (this.CALLAZA_p_Items.CALLAZA_m_Contains(dc.ColumnName))
                            {
                                this.CALLAZA_p_Items[dc.ColumnName].CALLAZA_p_ValueConverted = l_drResult[dc.ColumnName].ToString();
                            }
                        }

                        // get OSS Data 21
                        CALLAZA_Matrix l_oMatrix = this.CALLAZA_p_Matrixes["CALLAZA_MS21"];
                        // Freezing the form stops redrawing while the four matrices are rebuilt;
                        // it is released after the fourth matrix.
                        this.CALLAZA_p_SboForm.Freeze(true);

                        l_oMatrix.CALLAZA_m_Clear();
                        // The matrix is cleared first so a repeated load does not keep rows from
                        // earlier data.
                        l_oMatrix.CALLAZA_m_SetMatrixFromDataTable(this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS21, true);
                        l_oMatrix.CALLAZA_m_SelectionModeAuto();
                        l_oMatrix.CALLAZA_m_Update();

                        // The subtotal fields for table 21 are read from the first row of that
                        // table; with no rows the fields keep their previous values.
                        if (this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS21.Rows.Count > 0)
                        {
                            l_drResult = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS21.Rows[0];
                            this.CALLAZA_p_Items["CALLAZA_ES2AB"].CALLAZA_p_ValueConverted = l_drResult["CALLAZA_ES2AB"].ToString();
                            this.CALLAZA_p_Items["CALLAZA_ET2AB"].CALLAZA_p_ValueConverted = l_drResult["CALLAZA_ET2AB"].ToString();
                        }


                        // get OSS Data 22
                        CALLAZA_Matrix l_oMatrix2 = this.CALLAZA_p_Matrixes["CALLAZA_MS22"];

                        l_oMatrix2.CALLAZA_m_Clear();
                        l_oMatrix2.CALLAZA_m_SetMatrixFromDataTable(this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS22, true);
                        l_oMatrix2.CALLAZA_m_SelectionModeAuto();
                        l_oMatrix2.CALLAZA_m_Update();

                        if (this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS22.Rows.Count > 0)
                        {
                            l_drResult = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS22.Rows[0];
                            this.CALLAZA_p_Items["CALLAZA_ES2CD"].CALLAZA_p_ValueConverted = l_drResult["CALLAZA_ES2CD"].ToString();
                            this.CALLAZA_p_Items["CALLAZA_ET2CD"].CALLAZA_p_ValueConverted = l_drResult["CALLAZA_ET2CD"].ToString();
                        }

                        // Sums the four subtotal fields as shown on the form, after they were set
                        // from tables 21 and 22. Example: 100 + 20 + 50 + 10.5 gives 180.5 in
                        // CALLAZA_E2E.
                        double l_dSpolu = 0;

                        l_dSpolu = this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items["CALLAZA_ES2AB"].CALLAZA_p_ValueConverted) +
                        this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items["CALLAZA_ET2AB"].CALLAZA_p_ValueConverted) +
                        this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items["CALLAZA_ES2CD"].CALLAZA_p_ValueConverted) +
                        this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items["CALLAZA_ET2CD"].CALLAZA_p_ValueConverted);

                        this.CALLAZA_p_Items["CALLAZA_E2E"].CALLAZA_p_ValueConverted = l_dSpolu.ToString();

                        // get OSS Data 23
                        CALLAZA_Matrix l_oMatrix3 = this.CALLAZA_p_Matrixes["CALLAZA_MS23"];

                        // Table 23 is only shown in its matrix and adds nothing to the totals.
                        l_oMatrix3.CALLAZA_m_Clear();
                        l_oMatrix3.CALLAZA_m_SetMatrixFromDataTable(this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS23, true);
                        l_oMatrix3.CALLAZA_m_SelectionModeAuto();
                        l_oMatrix3.CALLAZA_m_Update();

                        // get OSS Data 24
                        CALLAZA_Matrix l_oMatrix4 = this.CALLAZA_p_Matrixes["CALLAZA_MS24"];

                        l_oMatrix4.CALLAZA_m_Clear();
                        l_oMatrix4.CALLAZA_m_SetMatrixFromDataTable(this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS24, true);
                        l_oMatrix4.CALLAZA_m_SelectionModeAuto();
                        l_oMatrix4.CALLAZA_m_Update();

                        // Table 23 has no subtotal fields. Only table 24 supplies the single value
                        // for CALLAZA_EDAN.
                        if (this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS24.Rows.Count > 0)
                        {
                            l_drResult = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS24.Rows[0];
                            this.CALLAZA_p_Items["CALLAZA_EDAN"].CALLAZA_p_ValueConverted = l_drResult["CALLAZA_EDAN"].ToString();
                        }

                        this.CALLAZA_p_SboForm.Freeze(false);
                    }
                }

                // Runs also when there is no parent or no data, so the zero-return checkbox always
                // matches the matrix contents after load, without a warning.
                this.CALLAZA_m_HandleHNUL(true);
            }
            catch (Exception ex)
            {
                // Any failure is rethrown with the form and method name before the message, so the
                // caller sees where load failed.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);
            }
        }
        #endregion // LOAD DATA

        #region SaveToXML

        /// <summary>
        /// Export runs on its own thread with a single-threaded apartment; the calling event
        /// returns at once and errors inside the thread are shown there, not rethrown.
        /// </summary>
        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                Thread l_thr = new Thread(this.CALLAZA_m_ThreadSaveToXML);

                l_thr.SetApartmentState(ApartmentState.STA);
                l_thr.Start();
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + ex.Message);
            }
        }

        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                // Set for the duration of the export and cleared in finally, even when generation
                // fails.
                this.callaza_i_bThread = true;

                CALLAZA_Vykazy l_Xml = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);

                // The generator receives this form itself, the template name from the form item,
                // both directories and the value 1, and reads the rest through the form.
                l_Xml.CALLAZA_m_GenerujVykazZMatrixu5(CALLAZA_Vykazy.callaza_TypVykazu.xml1, this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value,
                                                    this.callaza_i_TemplateOSSDir, this.callaza_i_OutputFdfDir, 1);
            }
            catch (Exception ex)
            {
                // Errors are shown as a message box with one button instead of being rethrown,
                // because nothing on this thread would catch them.
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + ex.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                this.callaza_i_bThread = false;
            }
        }
        #endregion // SaveToXML

        #region TLAC ZOZNAM

        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                // The loading message is shown before the print starts and cleared in finally,
                // whether the print succeeds or fails.
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Error);

                CALLAZA_TlacOSSZoznamDokladov l_oTlac = new CALLAZA_TlacOSSZoznamDokladov(this.CALLAZA_p_Bussiness);

                l_oTlac.CALLAZA_p_Template = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                l_oTlac.CALLAZA_p_NazovFirmy = this.CALLAZA_p_NazovFirmy;
                l_oTlac.CALLAZA_p_FormNumber = this.callaza_i_iFormNumber;
                l_oTlac.CALLAZA_p_CasovaZnacka = this.callaza_i_sCasovaZnacka;
                l_oTlac.CALLAZA_p_MenaSablony = this.callaza_i_sMenaSablony;

                // The identifier passed to the print comes from the form item, not from the
                // company settings.
                string l_sIC = this.CALLAZA_p_Items["CALLAZA_EICD1"].CALLAZA_p_Value; //zoberiem DIC z podaniu

                // Output option "2" also sets the second action code to "E"; option "1" leaves it
                // unset. This works together with CALLAZA_p_TypVystupu, which gives "E" for any
                // value other than "1".
                if (this.CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "2")
                {
                    l_oTlac.CALLAZA_p_Akcia2 = "E";
                }

                // Passes the period dates copied from the parent, quarter, year, template name,
                // output type code and the database chosen in the combo.
                l_oTlac.CALLAZA_m_TlacZoznamDokladov(this.callaza_i_sDatumOd, this.callaza_i_sDatumDo, l_sIC, "", this.CALLAZA_p_Kvartal,
                    this.CALLAZA_p_Rok, this.CALLAZA_p_MenaSablony, this.CALLAZA_p_TypVystupu, this.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_Value);
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + ex.Message);
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }
        #endregion // TLAC ZOZNAM

        /// <summary>
        /// Sets the zero-return flag from the four matrices: "Y" only when all four have no rows,
        /// "N" otherwise.
        /// </summary>
        private void CALLAZA_m_HandleHNUL(bool callaza_a_bLoad)
        {
            try
            {
                // kontrola na vstup
                if (this.CALLAZA_p_Matrixes["CALLAZA_MS21"].CALLAZA_m_RowsCount() == 0 &&
                    this.CALLAZA_p_Matrixes["CALLAZA_MS22"].CALLAZA_m_RowsCount() == 0 &&
                    this.CALLAZA_p_Matrixes["CALLAZA_MS23"].CALLAZA_m_RowsCount() == 0 &&
                    this.CALLAZA_p_Matrixes["CALLAZA_MS24"].CALLAZA_m_RowsCount() == 0)
                {
                    this.CALLAZA_p_Items["CALLAZA_HNUL"].CALLAZA_p_Value = "Y";
                }
                else
                {
                    // When any matrix has rows the flag is forced back to "N", so a zero return
                    // cannot be chosen while data exist.
                    this.CALLAZA_p_Items["CALLAZA_HNUL"].CALLAZA_p_Value = "N";

                    // callaza_a_bLoad is true during load. It suppresses the warning there,
                    // because the user did not change the checkbox.
                    if (!callaza_a_bLoad)
                    {
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
                                                                            this.CALLAZA_p_FormName, "CALLAZA_m_HandleHNUL_01");
                        this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are shown, not rethrown, so a failure here does not stop load or the
                // button event.
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_HandleHNUL: " + ex.Message, 1, "", "", "");
            }
        }
    }
}
