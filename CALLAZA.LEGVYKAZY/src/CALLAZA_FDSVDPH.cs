/*
 * Displays a summary already computed by a parent CALLAZA_FDPSVDPH form, opens a detail form for a
 * chosen part of it, and writes it out as two fdf reports. The constructor keeps the parent
 * reference, and the form-load event copies the parent's dates, template name and result table
 * into the form's items and matrix. Button presses and matrix double-clicks set callaza_i_sICDPH
 * and then create CALLAZA_FZDSVDPH with this form as its parent. That value is exposed through
 * CALLAZA_p_ICDPH, along with the copied dates.
 */
using System;
using System.Data;
using SAPbouiCOM;
using DataColumn = System.Data.DataColumn;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Shows a VAT summary that the parent CALLAZA_FDPSVDPH form has already computed. This form
    /// only displays it, opens detail views and prints it.
    /// </summary>
    public class CALLAZA_FDSVDPH : CALLAZA.Base.Form.CALLAZA_Form
    {
        /// <summary>
        /// Null unless the parent passed in is of exactly this type; every load step that reads
        /// parent data is skipped while it is null.
        /// </summary>
        private CALLAZA_FDPSVDPH callaza_i_clsFDPSVDPH;
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Filled on load from the add-on's template and report paths, and passed to both report
        /// calls in CALLAZA_m_PrintSVDPH.
        /// </summary>
        private String callaza_i_TemplateSVDPHDir = "";
        private string callaza_i_OutputFdfDir = "";

        /// <summary>
        /// Copied from the parent on load; they stay empty when there is no matching parent.
        /// </summary>
        private string callaza_i_sDatumOd = "";
        private string callaza_i_sDatumDo = "";
        /// <summary>
        /// Detail selector, set just before each creation of CALLAZA_FZDSVDPH: two characters taken
        /// from a button ID, or Col1 and Col2 of a matrix row joined together, or empty.
        /// </summary>
        private string callaza_i_sICDPH = "";

        public CALLAZA_FDSVDPH(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // Runs after the base constructor has been handed the parent object, so the parent
            // check sees the value passed in.
            CALLAZA_m_SettingParentForms();
        }

        #region PROPERTIES

        /// <summary>
        /// A parent is kept only when its full type name is exactly
        /// CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH. Any other parent, or none, leaves the reference
        /// null, and loading then fills no data.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            if (CALLAZA_p_ParentObject != null)
            {
                string sType = CALLAZA_p_ParentObject.GetType().FullName;
                switch (sType)
                {
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH":
                        callaza_i_clsFDPSVDPH = (CALLAZA_FDPSVDPH)CALLAZA_p_ParentObject;
                        break;
                    default:
                        break;
                }
            }
        }

        public CALLAZA.LEGVYKAZY.CALLAZA_AddOn CALLAZA_p_AddOn { get { return callaza_i_clsAddOn; } }
        public CALLAZA.LEGVYKAZY.CALLAZA_Bussiness CALLAZA_p_Bussiness { get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; } }
        public CALLAZA_FDPSVDPH CALLAZA_p_ParentFormFDPSVDPH { get { return callaza_i_clsFDPSVDPH; } }
        public string CALLAZA_p_DatumOd { get { return callaza_i_sDatumOd; } }
        public string CALLAZA_p_DatumDo { get { return callaza_i_sDatumDo; } }
        public string CALLAZA_p_ICDPH { get { return callaza_i_sICDPH; } }

        #endregion PROPERTIES

        #region SAPB1EVENTSRECOGNITION

        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form is filled before the base load handling runs.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // The finally block always calls the base handler, which assigns BubbleEvent even when
            // an exception has been shown in the message box.
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FDPH1":
                        CALLAZA_p_SboForm.PaneLevel = 1;
                        break;

                    case "CALLAZA_FDPH2":
                        CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                    case "CALLAZA_BZD":
                        // The summary detail button opens the detail form with an empty selector.
                        callaza_i_sICDPH = "";
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this);
                        break;
                }
                // Any pressed item whose ID has at least 10 characters and does not start with
                // CALLAZA_BK clears the selector, including the pane buttons and CALLAZA_BZD. For
                // example, "CALLAZA_BK05" yields "05", the two characters after the prefix. A
                // CALLAZA_BK ID of 10 or 11 characters makes Substring throw, and the catch
                // reports that in a message box.
                if (pVal.ItemUID.Length >= 10)
                {
                    //je klikntuto tlačítko detail pro dílčí plnění
                    if (pVal.ItemUID.Substring(0, 10) == "CALLAZA_BK")
                    {
                        callaza_i_sICDPH = pVal.ItemUID.Substring(10, 2);
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this);
                    }
                    else
                    {
                        callaza_i_sICDPH = "";
                    }
                }
            }
            catch (Exception exc)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(exc.Message, 1, "", "", "");
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            string sItemUID = pVal.ItemUID;
            switch (sItemUID)
            {
                case "CALLAZA_BNH":
                    // Printing is handled on the after-action pass, once the press itself has been
                    // processed.
                    CALLAZA_m_PrintSVDPH();
                    break;
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Row must be positive, so clicks that report row 0 or lower do not open the detail
            // form.
            if (pVal.ItemUID == "CALLAZA_MS2" && pVal.Row > 0)
            {
                //otevreme si hlavni matici
                CALLAZA.Base.Form.CALLAZA_Matrix callaza_mtxMain = CALLAZA_p_Matrixes["CALLAZA_MS2"];
                // For example, Col1 "A" and Col2 "7" give the selector "A7".
                callaza_i_sICDPH = string.Concat(callaza_mtxMain.CALLAZA_m_GetCellValue("Col1", pVal.Row),
                                callaza_mtxMain.CALLAZA_m_GetCellValue("Col2", pVal.Row));
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this);
            }
            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion SAPB1EVENTSRECOGNITION

        #region FUNKCE

        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar flags are passed as false.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                callaza_i_TemplateSVDPHDir = callaza_i_clsAddOn.CALLAZA_p_TemplatesDirectoryPath;
                if (CALLAZA_p_ParentFormFDPSVDPH != null)
                {
                    callaza_i_sDatumOd = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_DatumDo;
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_TemplateSVDPH;
                    // Items and matrix are filled only when the parent holds a result table with
                    // at least one row; otherwise the items keep their defaults.
                    if (CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH != null && CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Rows.Count > 0)
                    {
                        //plneni UI s detailem plneni
                        DataRow dr = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Rows[0];
                        // Only row 0 is used for the items. Each column whose name matches an item
                        // UID writes its value, as a string, into that item, and columns without a
                        // matching item are ignored.
                        foreach (DataColumn dc in CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Columns)
                        {
                            if (CALLAZA_p_Items.CALLAZA_m_Contains(dc.ColumnName))
                                CALLAZA_p_Items[dc.ColumnName].CALLAZA_p_ValueConverted = dr[dc.ColumnName].ToString();
                        }

                        //naplnění matice
                        // Inicializace matice
                        CALLAZA.Base.Form.CALLAZA_Matrix callaza_mtxMain = CALLAZA_p_Matrixes["CALLAZA_MS2"];
                        // Freezing the form keeps it from redrawing while the matrix is cleared,
                        // refilled from the whole table and updated. Freeze(false) is reached only
                        // if none of those steps throws.
                        CALLAZA_p_SboForm.Freeze(true);
                        callaza_mtxMain.CALLAZA_m_Clear();
                        callaza_mtxMain.CALLAZA_m_SetMatrixFromDataTable(CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH, true);
                        callaza_mtxMain.CALLAZA_m_SelectionModeAuto();
                        callaza_mtxMain.CALLAZA_m_Update();
                        CALLAZA_p_SboForm.Freeze(false);
                    }
                }
            }
            catch (Exception exc)
            {
                // Rethrown to the caller, the form-load event.
                throw exc;
            }
        }

        private void CALLAZA_m_PrintSVDPH()
        {
            try
            {
                // A warning-style loading message is shown while both reports are generated. The
                // finally block replaces it with empty text whether generation succeeds or fails.
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Warning);
                CALLAZA_Vykazy callaza_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                //vykaz z položek formu
                callaza_clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_1", callaza_i_TemplateSVDPHDir, callaza_i_OutputFdfDir);
                //vykaz z řádků matice
                callaza_clsVykazy.CALLAZA_m_GenerujVykazZMatrixu(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_2", callaza_i_TemplateSVDPHDir, callaza_i_OutputFdfDir, 27);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_None);
            }
        }

        #endregion FUNKCE
    }
}
