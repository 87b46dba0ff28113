/*
 * Shows a VAT summary report taken from a parent form of type CALLAZA_FDPSVDPH, opens a detail
 * form for a chosen buyer, and prints the report to FDF files. The constructor stores the parent,
 * and the load event then copies the parent's dates and template name into the form. It also
 * copies the first result row into the form items with matching IDs and the whole result table
 * into matrix CALLAZA_MS2. Button presses and matrix double-clicks set callaza_i_sICDPH before
 * creating the CALLAZA_FZDSVDPH form, so the value must be set first. Pressing CALLAZA_BNH writes
 * the two FDF files from the loaded values.
 */
using System;
using System.Data;

using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.AddOn;
using CALLAZA_SBOBobSAPCrystalReportsSDK;

using CALLAZA.LEGVYKAZY;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FDSVDPH : CALLAZA_Form
    {
        /// <summary>
        /// Requires a parent of type CALLAZA_FDPSVDPH for the figures and the matrix to be filled;
        /// any other parent leaves the form empty apart from the directory paths.
        /// </summary>
        public CALLAZA_FDSVDPH(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Every string field starts as "" so the read-only properties return an empty string,
            // not null, when no parent data is loaded.
            callaza_i_TemplateSVDPHDir = "";
            callaza_i_OutputFdfDir = "";

            callaza_i_sDatumOd = "";
            callaza_i_sDatumDo = "";
            callaza_i_sICDPH = "";

            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // The parent is resolved here, before any load event, because CALLAZA_m_LoadForm
            // relies on CALLAZA_p_ParentFormFDPSVDPH being already set.
            CALLAZA_m_SettingParentForms();
        }

        private void CALLAZA_m_SettingParentForms()
        {
            // The full type name must match exactly, so a parent of a derived type has a different
            // name and callaza_i_clsFDPSVDPH stays null.
            if (CALLAZA_p_ParentObject != null && CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH")
            {
                callaza_i_clsFDPSVDPH = (CALLAZA_FDPSVDPH)CALLAZA_p_ParentObject;
            }
        }

        #region Properties
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Goes through the add-on on every read, so this form keeps no copy of the business
            // object.
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }
        public CALLAZA_FDPSVDPH CALLAZA_p_ParentFormFDPSVDPH
        {
            get { return callaza_i_clsFDPSVDPH; }
        }
        public string CALLAZA_p_DatumOd 
        {
            get { return callaza_i_sDatumOd; }
        }
        public string CALLAZA_p_DatumDo
        {
            get { return callaza_i_sDatumDo; }
        }
        public string CALLAZA_p_ICDPH
        {
            get { return callaza_i_sICDPH; }
        }
        #endregion

        #region SBO PodileneHandlery
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form is filled before the base handler runs.
            CALLAZA_m_LoadForm();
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
                        // Pane 1 and pane 2 show different groups of items on the same form.
                        CALLAZA_p_SboForm.PaneLevel = 1;
                        break;

                    case "CALLAZA_FDPH2":
                        CALLAZA_p_SboForm.PaneLevel = 2;
                        break;

                    case "CALLAZA_BZD":
                        // Clearing the field before creating the detail form means no buyer is
                        // selected, so the detail form gets "".
                        callaza_i_sICDPH = ""; 
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this);
                        break;
                  default:
                        break;
                }
                // For an ID starting with CALLAZA_BK, the two characters after the prefix become
                // the field value, for example "CALLAZA_BK12" gives "12". An ID with fewer than
                // two characters after the prefix makes Substring throw, and the catch below shows
                // the message. Any other ID of six or more characters, including the pane and
                // CALLAZA_BZD buttons, leaves the field as "" after the press.
                if (pVal.ItemUID.Length >= 6)
                {
                    //ukáže form žádost o zdaňovací období
                    if (pVal.ItemUID.StartsWith("CALLAZA_BK"))
                    {
                        callaza_i_sICDPH = pVal.ItemUID.Substring("CALLAZA_BK".Length, 2);
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this);
                    }
                    else
                    {
                        callaza_i_sICDPH = "";
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are shown in a message box instead of being passed on to SAP.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }
            finally
            {
                // Running the base handler in finally assigns the out parameter BubbleEvent even
                // when an exception was caught.
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // This runs in the after-action phase, so printing starts only once the press has been
            // processed.
            if (pVal.ItemUID == "CALLAZA_BNH")
            {
                CALLAZA_m_PrintSVDPH();
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemUID == "CALLAZA_MS2")
            {
                // Only rows numbered from 1 up hold data, so a row number of 0 or less opens
                // nothing.
                if (pVal.Row > 0)
                {
                    CALLAZA_Matrix clsMatrix = CALLAZA_p_Matrixes.Item("CALLAZA_MS2");
                    // The buyer's VAT number is built by joining the two cells, for example "SK"
                    // and "1234567890" give "SK1234567890". The detail form reads it through
                    // CALLAZA_p_ICDPH.
                    string sICBunka = clsMatrix.CALLAZA_m_GetCellValue("Col1", pVal.Row) + clsMatrix.CALLAZA_m_GetCellValue("Col2", pVal.Row);
                    callaza_i_sICDPH = sICBunka;
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this);
                }
            }
            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion
        #region CALLAZA_m_Load
        private void CALLAZA_m_LoadForm()
        {
            try
            {   
                // All six toolbar icons are switched off for this read-only report form.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // The directories are read once at load and later used by CALLAZA_m_PrintSVDPH for
                // templates and output.
                callaza_i_TemplateSVDPHDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                if (CALLAZA_p_ParentFormFDPSVDPH != null)
                {
                    callaza_i_sDatumOd = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_DatumDo;

                    CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_TemplateSVDPH;
                    // Items take values from the first row only, while the matrix receives every
                    // row of the same table.
                    if (CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH != null && CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Rows.Count > 0)
                    {
                        DataRow drRadek = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Rows[0];
                        foreach (DataColumn dcItem in CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Columns)
                        {
                            // Columns with no item of the same ID are skipped, so extra columns in
                            // the result do no harm.
                            if(CALLAZA_p_Items.CALLAZA_m_Contains(dcItem.ColumnName))
                            {
                                CALLAZA_p_Items.Item(dcItem.ColumnName).CALLAZA_p_ValueConverted = drRadek[dcItem.ColumnName].ToString();
                            }
                        }
                        CALLAZA_Matrix VKMatrix = CALLAZA_p_Matrixes.Item("CALLAZA_MS2");
                        // The form is frozen while the matrix is cleared, refilled and updated, so
                        // it is redrawn once at the end.
                        this.CALLAZA_p_SboForm.Freeze(true);
                        VKMatrix.CALLAZA_m_Clear();
                        VKMatrix.CALLAZA_m_SetMatrixFromDataTable(CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH, true);
                        VKMatrix.CALLAZA_m_SelectionModeAuto();
                        VKMatrix.CALLAZA_m_Update();
                        this.CALLAZA_p_SboForm.Freeze(false);
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        private void CALLAZA_m_PrintSVDPH()
        {
            try
            {
                // A warning text stays in the status bar while both files are generated.
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                // Both files are generated through one CALLAZA_Vykazy built on the add-on's
                // business object.
                CALLAZA_Vykazy CALLAZA_Vykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                
                // Two files are filled from templates named after the value in CALLAZA_ESAB. The
                // suffix "_1" is the page filled from the form items, and "_2" is the page filled
                // from the matrix.
                CALLAZA_Vykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_1", callaza_i_TemplateSVDPHDir, callaza_i_OutputFdfDir);
                CALLAZA_Vykaz.CALLAZA_m_GenerujVykazZMatrixu(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_2", callaza_i_TemplateSVDPHDir, callaza_i_OutputFdfDir, 27);

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // The status bar is cleared in finally, whether generation succeeded or threw.
                CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }
        #endregion

    }
}
