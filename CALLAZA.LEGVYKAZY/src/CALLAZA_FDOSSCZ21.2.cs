/*
 * Shows the results of an OSS report that its parent CALLAZA_FDPOSS form has already computed, and
 * offers actions on them. The constructor loads two SQL texts from the form's SQL source file. On
 * load, CALLAZA_m_LoadForm copies header values, result rows and two result tables from the
 * parent, and fills the timestamp, form number and template into the first query text. The buttons
 * open child forms, print a document list, or generate XML on a background thread. While that
 * thread runs, a shared flag blocks closing. When the form closes, the filled query is run with
 * action code 3 against the company database, and in group VAT mode it is also run against the
 * group database.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Threading;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;

using SAPbobsCOM;
using SAPbouiCOM;

namespace CALLAZA.LEGVYKAZY
{
	/// <summary>
	/// Description of CALLAZA_FDOSSCZ21.
	/// </summary>
	public partial class CALLAZA_FDOSSCZ21 : CALLAZA_Form
	{
        public CALLAZA_FDOSSCZ21(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            this.callaza_i_sErrMsg = string.Empty;

            // The directories and dates stay empty until CALLAZA_m_LoadForm copies them from the
            // add-on and the parent form.
            this.callaza_i_TemplateOSSDir = "";
            this.callaza_i_OutputFdfDir = "";
            this.callaza_i_sDatumOd = "";
            this.callaza_i_sDatumDo = "";

            // This is the encoding handed to CALLAZA_Vykazy for the XML output.
            this.callaza_i_sTypVystupu = "UTF8";
            // The timestamp and template name are likewise only filled from the parent in
            // CALLAZA_m_LoadForm.
            this.callaza_i_sCasovaZnacka = "";
            this.callaza_i_sMenaSablony = "";

            // The group database name comes from the parent; the two query texts are loaded at the
            // end of the constructor.
            this.callaza_i_sDatabazaSKUP = "";
            this.callaza_i_sSelectExecOSS = "";
            this.callaza_i_sSelectKonstanty = "";

            // This must be assigned before CALLAZA_m_SettingFormSelects, because
            // CALLAZA_p_Bussiness reaches the business object through this field and would
            // otherwise dereference null.
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;

            this.CALLAZA_m_SettingParentForms();
            this.CALLAZA_m_SettingFormSelects();
		}


        private void CALLAZA_m_SettingParentForms()
        {
            // The parent is matched by full type name. Any other parent, or none, leaves
            // callaza_i_clsFDPOSS null.
            if (this.CALLAZA_p_ParentObject != null && this.CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPOSS")
            {
                this.callaza_i_clsFDPOSS = (CALLAZA_FDPOSS)this.CALLAZA_p_ParentObject;
            }
        }


        /// <summary>
        /// Entry 1 is the query run on close. It still holds the placeholders callaza_Znacka,
        /// callaza_FormNumber, callaza_Sablona, callaza_DatabazaSKUP1, callaza_DatabazaSKUP2 and
        /// callaza_Akcia, which are replaced later. Entry 2 is the constants query read before XML
        /// generation.
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            this.callaza_i_sSelectExecOSS = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
            this.callaza_i_sSelectKonstanty = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
        }

        #region CALLAZA Properties

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return this.callaza_i_clsAddOn; }
        }


        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }


        public CALLAZA_FDPOSS CALLAZA_p_ParentFormFDPOSS
        {
            get { return this.callaza_i_clsFDPOSS; }
        }


        public string CALLAZA_p_DatumOd
        {
            get { return this.callaza_i_sDatumOd; }
        }


        public string CALLAZA_p_DatumDo
        {
            get { return this.callaza_i_sDatumDo; }
        }


        /// <summary>
        /// Quarter and year are read as converted item values and passed to the document list
        /// print.
        /// </summary>
        public string CALLAZA_p_Kvartal
        {
            get { return this.CALLAZA_p_Items.get_Item("CALLAZA_EZOS").CALLAZA_p_ValueConverted; }
        }


        public string CALLAZA_p_Rok
        {
            get { return this.CALLAZA_p_Items.get_Item("CALLAZA_EZOR").CALLAZA_p_ValueConverted; }
        }


        /// <summary>
        /// Unlike quarter and year, the raw item value is returned here.
        /// </summary>
        public string CALLAZA_p_NazovFirmy
        {
            get { return this.CALLAZA_p_Items.get_Item("CALLAZA_ECN").CALLAZA_p_Value; }
        }


        public string CALLAZA_p_CasovaZnacka
        {
            get { return this.callaza_i_sCasovaZnacka; }
        }


        public int CALLAZA_p_FormNumber
        {
            get { return this.callaza_i_iFormNumber; }
        }


        public string CALLAZA_p_MenaSablony
        {
            get { return this.callaza_i_sMenaSablony; }
        }


        public bool CALLAZA_p_SkupinovaDPH
        {
            get { return this.callaza_i_bSkupinovaDPH; }
        }


        public string CALLAZA_p_DatabazaSKUP
        {
            get { return this.callaza_i_sDatabazaSKUP; }
        }


        /// <summary>
        /// An option value of "1" gives an empty string and any other value gives "E"; for example,
        /// "2" yields "E". The result is passed as the output type of the document list print.
        /// </summary>
        private string CALLAZA_p_TypVystupu
        {
            get
            {
                return this.CALLAZA_p_Items.get_Item("CALLAZA_OZDTV1").CALLAZA_p_Value == "1" ? "" : "E";
            }
        }

        #endregion


        #region CALLAZA UI Event Actions

        /// <summary>
        /// The form is filled before the base load handling runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            this.CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }


        /// <summary>
        /// CALLAZA_m_FORM_CLOSE_BeforeActionTRUE
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Closing is refused while callaza_i_bThread is set, so the form stays open while
            // CALLAZA_m_ThreadSaveToXML runs. The base handler is called only when closing is
            // allowed.
            BubbleEvent = true;

            try
            {
                if (this.callaza_i_bThread)
                {
                    BubbleEvent = false;
                }
            }
            catch
            {
            }

            if (BubbleEvent)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }


        /// <summary>
        /// CALLAZA_m_FORM_CLOSE_BeforeActionFALSE
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // This starts from the query text already filled in by CALLAZA_m_LoadForm with the
            // timestamp, form number and template. Only the two database placeholders and the
            // action code are still filled here.
            string sSelect = this.callaza_i_sSelectExecOSS.Replace("callaza_DatabazaSKUP1", this.CALLAZA_p_SboCompany.CompanyDB);
                   // The second database placeholder is the company database only in group VAT
                   // mode; otherwise it is replaced by an empty string.
                   sSelect = sSelect.Replace("callaza_DatabazaSKUP2", (this.callaza_i_bSkupinovaDPH ? this.CALLAZA_p_SboCompany.CompanyDB : ""));
                   sSelect = sSelect.Replace("OSS_1\"", "OSS_13\"");

            // The table returned by this action 3 call is not used.
            this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect.Replace("callaza_Akcia", "3"));

            if (this.callaza_i_bSkupinovaDPH)
            {
                // For the group run, the query is rebuilt from callaza_i_sSelectExecOSS, with both
                // database placeholders set to the group database. This copy does not get the
                // OSS_13 replacement.
                sSelect = this.callaza_i_sSelectExecOSS.Replace("callaza_DatabazaSKUP1", this.callaza_i_sDatabazaSKUP);
                sSelect = sSelect.Replace("callaza_DatabazaSKUP2", this.callaza_i_sDatabazaSKUP);

                this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect.Replace("callaza_Akcia", "3"));
            }

            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }


        /// <summary>
        /// CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Item IDs not listed here go straight to the base handler, and the listed ones reach
            // it too after their action.
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BD":
                    // Both child forms are created with this form as their parent object.
                    this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDOSS", this, false);
                    break;

                case "CALLAZA_BZD":
                    this.CALLAZA_m_PrintZoznamDokladov();
                    break;

                case "CALLAZA_BXML":
                    // This returns at once; the work runs on a background thread.
                    this.CALLAZA_m_SaveToXML();
                    break;

                case "CALLAZA_BPU":
                    this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZOSSPU", this, false);
                    break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion


        #region CALLAZA Private Actions

        /// <summary>
        /// CALLAZA_m_LoadForm
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                //Inicialization
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                //Header Screen
                if (this.CALLAZA_p_ParentFormFDPOSS != null)
                {
                    this.callaza_i_iFormNumber = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_FormNumber;
                    this.callaza_i_sCasovaZnacka = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_CasovaZnacka;
                    this.callaza_i_sMenaSablony = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_MenaSablony;
                    // These replacements happen once, at load, so the close handler later uses the
                    // already filled text.
                    this.callaza_i_sSelectExecOSS = this.callaza_i_sSelectExecOSS.Replace("callaza_Znacka", this.callaza_i_sCasovaZnacka);
                    this.callaza_i_sSelectExecOSS = this.callaza_i_sSelectExecOSS.Replace("callaza_FormNumber", this.callaza_i_iFormNumber.ToString());
                    this.CALLAZA_p_Items.get_Item("CALLAZA_HSKOSS").CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_Items.get_Item("CALLAZA_HSKOSS").CALLAZA_p_Value;
                    // Group VAT mode is on only when the copied item value is exactly "Y".
                    this.callaza_i_bSkupinovaDPH = this.CALLAZA_p_Items.get_Item("CALLAZA_HSKOSS").CALLAZA_p_Value == "Y";
                    this.callaza_i_sDatabazaSKUP = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_DatabazaSKUP;
                }

                // In group mode the document list button is disabled. Outside group mode, the
                // group checkbox item is hidden only when there is no group database; for example,
                // flag "N" with a non-empty group database leaves it visible.
                if (this.callaza_i_bSkupinovaDPH)
                {
                    this.CALLAZA_m_SwitchItemEnable("CALLAZA_BZD", false);
                }
                else if (this.callaza_i_sDatabazaSKUP == "")
                {
                    this.CALLAZA_p_Items.get_Item("CALLAZA_HSKOSS").CALLAZA_p_SboItem.Visible = false;
                }

                //OSS DIRECTORY TEMPLATES
                this.callaza_i_TemplateOSSDir = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                //OSS DIRECTORY REPORTS
                this.callaza_i_OutputFdfDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                if (this.CALLAZA_p_ParentFormFDPOSS != null)
                {
                    this.callaza_i_sDatumOd = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_DatumOd;
                    this.callaza_i_sDatumDo = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_DatumDo;
                    this.CALLAZA_p_Items.get_Item("CALLAZA_ESAB").CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_TemplateOSS; //Template

                    this.callaza_i_sTemplateOSS = this.CALLAZA_p_Items.get_Item("CALLAZA_ESAB").CALLAZA_p_Value;
                    this.callaza_i_sSelectExecOSS = this.callaza_i_sSelectExecOSS.Replace("callaza_Sablona", this.callaza_i_sTemplateOSS);

                    // All of the following needs at least one row in the parent's result. Only the
                    // first row is used, and only for columns whose name matches an item ID on
                    // this form.
                    if (this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS != null && this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS.Rows.Count > 0)
                    {
                        DataRow drFirma = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS.Rows[0];
                        foreach (System.Data.DataColumn dcCol in this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS.Columns)
                        {
                            if (this.CALLAZA_p_Items.CALLAZA_m_Contains(dcCol.ColumnName))
                            {
                                this.CALLAZA_p_Items.get_Item(dcCol.ColumnName).CALLAZA_p_ValueConverted = drFirma[dcCol.ColumnName].ToString();
                            }
                        }

                        CALLAZA_Matrix m_OSS21 = this.CALLAZA_p_Matrixes.get_Item("CALLAZA_MS21");
                                   // The form stays frozen while both matrices are refilled from
                                   // the parent's tables, and is unfrozen after the CALLAZA_EDAN
                                   // item is set.
                                   this.CALLAZA_p_SboForm.Freeze(true);
                                   m_OSS21.CALLAZA_m_Clear();
                                   m_OSS21.CALLAZA_m_SetMatrixFromDataTable(this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS21, true);
                                   m_OSS21.CALLAZA_m_SelectionModeAuto();
                                   m_OSS21.CALLAZA_m_Update();

                        CALLAZA_Matrix m_OSS22 = this.CALLAZA_p_Matrixes.get_Item("CALLAZA_MS22");
                                   m_OSS22.CALLAZA_m_Clear();
                                   m_OSS22.CALLAZA_m_SetMatrixFromDataTable(this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS22, true);
                                   m_OSS22.CALLAZA_m_SelectionModeAuto();
                                   m_OSS22.CALLAZA_m_Update();

                        // Only the first row of the third result table is read, and only for the
                        // CALLAZA_EDAN item.
                        if (this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS23.Rows.Count > 0)
                        {
                            drFirma = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS23.Rows[0];
                            this.CALLAZA_p_Items.get_Item("CALLAZA_EDAN").CALLAZA_p_ValueConverted = drFirma["CALLAZA_EDAN"].ToString();
                        }

                        this.CALLAZA_p_SboForm.Freeze(false);
                    }
                }
            }
            catch (Exception ex)
            {
                // The message is prefixed with the form and method names; the original exception
                // is not attached.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);
            }
        }


        /// <summary>
        /// CALLAZA_m_SaveToXML
        /// </summary>
        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                //Invokes the thread
                Thread thSaveToXML = new Thread(this.CALLAZA_m_ThreadSaveToXML);
                // SetApartmentState must be called before Start, which is why it comes first.
                thSaveToXML.SetApartmentState(ApartmentState.STA);
                thSaveToXML.Start();   //the thread ist started
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + ex.Message);
            }
        }


        /// <summary>
        /// CALLAZA_m_ThreadSaveToXML
        /// </summary>
        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                // This runs on the background thread and shows a warning text taken from the
                // language resources.
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_ThreadSaveToXML_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                // From here until the finally block, CALLAZA_m_FORM_CLOSE_BeforeActionTRUE refuses
                // to close the form.
                this.callaza_i_bThread = true;

                System.Data.DataTable dtKonstanty = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(this.callaza_i_sSelectKonstanty);

                DataSet dsSchemaOSS = new DataSet();
                        // The schema path is built as schema directory + namespace prefix +
                        // template item value + schema extension. For example, template "T" gives
                        // schema directory, prefix, "T" and the extension joined in that order.
                        dsSchemaOSS.ReadXmlSchema(this.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_Items.get_Item("CALLAZA_ESAB").CALLAZA_p_Value + this.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

                CALLAZA_Vykazy vyk = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                           // The encoding is the "UTF8" value set in the constructor.
                           vyk.CALLAZA_p_Encoding = this.callaza_i_sTypVystupu;

                           vyk.CALLAZA_m_GenerujXMLFromDataSet2(this, this.CALLAZA_p_Items.get_Item("CALLAZA_ESAB").CALLAZA_p_Value, this.callaza_i_TemplateOSSDir, this.callaza_i_OutputFdfDir, dsSchemaOSS, dtKonstanty, false, "");
            }
            catch (Exception ex)
            {
                // Errors are shown in a message box instead of being rethrown, because nothing on
                // this thread would catch an exception.
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + ex.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // The flag is cleared even after a failure, so the form can be closed again.
                this.callaza_i_bThread = false;
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }


        /// <summary>
        /// CALLAZA_m_PrintZoznamDokladov
        /// </summary>
        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                // The status text is taken from the shared loading messages rather than from this
                // form's own.
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                CALLAZA_TlacOSSZoznamDokladov tlac = new CALLAZA_TlacOSSZoznamDokladov(this.CALLAZA_p_Bussiness);
                                           tlac.CALLAZA_p_Template = this.CALLAZA_p_Items.get_Item("CALLAZA_ESAB").CALLAZA_p_Value;
                                           tlac.CALLAZA_p_NazovFirmy = this.CALLAZA_p_NazovFirmy;

                tlac.CALLAZA_p_FormNumber = this.callaza_i_iFormNumber;
                tlac.CALLAZA_p_CasovaZnacka = this.callaza_i_sCasovaZnacka;
                tlac.CALLAZA_p_MenaSablony = this.callaza_i_sMenaSablony;

                // The ID string is the label caption followed directly by the entered value.
                string strIC = this.CALLAZA_p_Items.get_Item("CALLAZA_LICD").CALLAZA_p_SboStaticText.Caption + 
                               this.CALLAZA_p_Items.get_Item("CALLAZA_EICD1").CALLAZA_p_Value;

                // With option "2", CALLAZA_p_Akcia2 is set to "E" and CALLAZA_p_TypVystupu also
                // yields "E". With "1", Akcia2 is left unset and the output type is empty.
                if (this.CALLAZA_p_Items.get_Item("CALLAZA_OZDTV1").CALLAZA_p_Value == "2")
                {
                    tlac.CALLAZA_p_Akcia2 = "E";        //Excell 
                }

                // The template name is passed both here and through CALLAZA_p_MenaSablony, which
                // was set above.
                tlac.CALLAZA_m_TlacZoznamDokladov(this.callaza_i_sDatumOd, this.callaza_i_sDatumDo, strIC, "", this.CALLAZA_p_Kvartal, this.CALLAZA_p_Rok, this.CALLAZA_p_MenaSablony, this.CALLAZA_p_TypVystupu, "");
            }
            catch (Exception ex)
            {
                // The message is prefixed with the form and method names, as in
                // CALLAZA_m_LoadForm.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + ex.Message);
            }
            finally
            {
                // The status bar is cleared whether printing succeeded or threw.
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        #endregion
	}
}
