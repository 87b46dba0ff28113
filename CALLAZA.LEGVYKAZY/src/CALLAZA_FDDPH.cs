/*
 * Shows a report form whose items are filled from a CALLAZA_FDPDPH parent form, and writes the
 * report out as FDF. The constructor keeps the parent only when its runtime type is
 * CALLAZA_FDPDPH. On load the form copies the parent's dates and template, together with the first
 * row of the parent's result table. Pane buttons switch panes. Line buttons store a line code and
 * open a CALLAZA_FZDDPH form with this form as its parent, and this form exposes the dates and
 * line through its properties. CALLAZA_BNH generates the report through CALLAZA_Vykazy from the
 * template named in CALLAZA_ESAB.
 */
using System;
using SAPbouiCOM;
using SAPbobsCOM;
using System.Data;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.Record;

namespace CALLAZA.LEGVYKAZY
{
    public class CALLAZA_FDDPH : CALLAZA_Form
    {
        /// <summary>
        /// Set only when the parent is a CALLAZA_FDPDPH form. Otherwise it stays null, and load
        /// takes no dates, template or values.
        /// </summary>
        private CALLAZA_FDPDPH callaza_i_clsFDPDPH;
        private CALLAZA_AddOn callaza_i_clsAddOn;

        /// <summary>
        /// Set on load from the add-on's templates directory and passed to the report generator.
        /// </summary>
        private string callaza_i_TemplateDphDir = "";
        /// <summary>
        /// Set on load from the add-on's reports directory and used as the output directory of the
        /// report.
        /// </summary>
        private string callaza_i_OutputFdfDir = "";
        /// <summary>
        /// Both dates stay empty unless a CALLAZA_FDPDPH parent supplies them on load.
        /// </summary>
        private string callaza_i_sDatumOd = "";
        private string callaza_i_sDatumDo = "";
        /// <summary>
        /// The line the detail form is opened for, read by it through CALLAZA_p_Riadok.
        /// </summary>
        private string callaza_i_sRiadok = "";

        public CALLAZA_FDDPH(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
            this.CALLAZA_m_SettingParentForms();
        }

        #region *** M E T O D Y ***

        private void CALLAZA_m_SettingParentForms()
        {
            if (this.CALLAZA_p_ParentObject != null)
            {
                string sParentFormType = this.CALLAZA_p_ParentObject.GetType().FullName;
                // The check compares the exact full type name, so a parent of a type derived from
                // CALLAZA_FDPDPH is not taken.
                if (sParentFormType == "CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH")
                {
                    this.callaza_i_clsFDPDPH = (CALLAZA_FDPDPH)this.CALLAZA_p_ParentObject;
                }
            }
        }

        #endregion

        #region *** P R O P E R T I E S ***

        public CALLAZA_AddOn CALLAZA_p_AddOn {
            get { return callaza_i_clsAddOn; }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        public CALLAZA_FDPDPH CALLAZA_p_ParentFormFDPDPH
        {
            get { return callaza_i_clsFDPDPH; }
        }

        public string CALLAZA_p_DatumOd
        {
            get { return this.callaza_i_sDatumOd; }
        }

        public string CALLAZA_p_DatumDo
        {
            get { return this.callaza_i_sDatumDo; }
        }

        public string CALLAZA_p_Riadok
        {
            get { return this.callaza_i_sRiadok; }
        }

        #endregion

        #region *** E V E N T S ***

        protected override void CALLAZA_m_FormLoadEvent()
        {
            this.CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {           
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FDPH1":
                        // Item CALLAZA_FDPH1 shows pane 1, and CALLAZA_FDPH2 shows pane 2.
                        this.CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FDPH2":
                        this.CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                    case "CALLAZA_BZD":
                        {
                            // The CALLAZA_BZD button opens the detail form for line "100".
                            this.callaza_i_sRiadok = "100";
                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDDPH", this);
                        }
                        break;               
                }

                // The length check prevents Substring(0, 10) from throwing on short item IDs.
                if (pVal.ItemUID.Length >= 10)
                {
                    // An ID such as "CALLAZA_BK12" gives line "12": the two characters after the
                    // 10-character prefix.
                    if (pVal.ItemUID.Substring(0, 10) == "CALLAZA_BK")
                    {
                        this.callaza_i_sRiadok = pVal.ItemUID.Substring(10, 2);
                        this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDDPH", this);
                    }
                    else
                    {
                        // Any other item with an ID of 10 or more characters clears the line.
                        // Shorter IDs leave it unchanged.
                        this.callaza_i_sRiadok = "";
                    }
                }
            }
            catch (Exception e)
            {
                // Errors from the pane switch or from opening the detail form are shown to the
                // user and not rethrown.
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Message);
            }
            finally
            {
                // The base handler runs in finally, so it is called and BubbleEvent is assigned
                // even after an error.
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                // The report is generated after the press action, and the base handler is called
                // for every item.
                case "CALLAZA_BNH": this.CALLAZA_m_PrintDPH(); break;
            }          

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Every validated item is marked as changed, whatever its ID.
            CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        
        #endregion

        #region *** F O R M - Methods ***

        /// <summary>
        /// Metóda pre zinicializovanie zobrazenia formulára. Volá sa z udalosti "CALLAZA_m_FormLoadEvent"
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // The directories are read on each load, before the parent check, so they are set
                // even without a parent.
                callaza_i_TemplateDphDir = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputFdfDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                if (this.CALLAZA_p_ParentFormFDPDPH != null)
                {
                    // When the parent's CALLAZA_p_Zaokruhlovanie is false, the CALLAZA_BNH report
                    // button is disabled.
                    if (!this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie)
                    {
                        CALLAZA_p_Items["CALLAZA_BNH"].CALLAZA_p_SboItem.Enabled = false;
                    }

                    callaza_i_sDatumOd = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumDo;
                    // The parent's template name goes into CALLAZA_ESAB, which the report
                    // generator later reads as the template.
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH;

                    // Only the first row of the parent's result table is used, and only when the
                    // table exists and has rows.
                    if (this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH != null && this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows.Count > 0)
                    {
                        DataRow oRow = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows[0];
                        foreach (System.Data.DataColumn oColumn in oRow.Table.Columns)
                        {
                            // Each column fills the form item whose ID equals the column name.
                            // Columns without a matching item are skipped.
                            if (CALLAZA_p_Items.CALLAZA_m_Contains(oColumn.ColumnName))
                            {
                                // The value is passed as text through CALLAZA_p_ValueConverted.
                                CALLAZA_p_Items[oColumn.ColumnName].CALLAZA_p_ValueConverted = oRow[oColumn.ColumnName].ToString();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }            
        }

        /// <summary>
        /// Vytvorenie výkazu DPH
        /// </summary>
        private void CALLAZA_m_PrintDPH()
        {
            try
            {
                // A localized loading message is shown in the status bar while the report is
                // built.
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy oVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                // The report is generated as FDF, with this form passed in together with the
                // template name from CALLAZA_ESAB and the two directories.
                oVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir);
                
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // The status bar is cleared in finally, so the loading message also goes away when
                // generation fails.
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_None);
            }            
        }
        #endregion

    }
}
