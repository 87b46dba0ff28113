/*
 * Shows a matrix of rows for one series, taken from whichever parent form opened this form, and
 * opens the document, account or partner behind a row when its link is pressed. The constructor
 * stores the parent under one of two typed fields by the parent's runtime type name and reads the
 * matrix query once. The load event then puts the parent's series into that query, fills the
 * matrix and appends the series to the title. After that, the two link-pressed handlers read the
 * row's type prefix in Col6 and choose what to open.
 */
using System;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using SAPbouiCOM;
using CALLAZA.BANKA.Properties;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.DataSupply;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_FDPPLN : CALLAZA_Form
    {
        // Fields of the form (the state its constructor and event handlers keep).
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Set only when the parent is a CALLAZA_FZPP; the load step reads the series from this
        /// field before it tries callaza_i_clsFZPPLN.
        /// </summary>
        private CALLAZA_FZPP callaza_i_clsFZPP;
        /// <summary>
        /// Set only when the parent is a CALLAZA_FZPPLN; the load step falls back to it when
        /// callaza_i_clsFZPP is null.
        /// </summary>
        private CALLAZA_FZPPLN callaza_i_clsFZPPLN;
        /// <summary>
        /// Holds the choose-from-list returned when a "YY" row is opened; each such press replaces
        /// it.
        /// </summary>
        private SAPbouiCOM.ChooseFromList _sboCFL_BPPL;
        /// <summary>
        /// callaza_i_sSelectMatrix holds the raw query text, and callaza_i_sSer is initialised
        /// empty and returned by CALLAZA_p_Ser.
        /// </summary>
        private string callaza_i_sSelectMatrix, callaza_i_sSer;

        public CALLAZA_FDPPLN(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sFormName = "CALLAZA_FDPPLN";
            callaza_i_sErrMsg = string.Empty;
            callaza_i_sSer = "";

            callaza_i_sSelectMatrix = "";
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            if (callaza_a_ParentObject != null)
            {
                // The parent is matched by its exact full type name, so a parent of any other
                // type, including a subclass of either form, leaves both typed fields null.
                switch (CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.BANKA.CALLAZA_FZPPLN":
                        callaza_i_clsFZPPLN = (CALLAZA_FZPPLN)CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.BANKA.CALLAZA_FZPP":
                        callaza_i_clsFZPP = (CALLAZA_FZPP)CALLAZA_p_ParentObject;
                        break;
                }
            }

            // The matrix query is read once here and holds the placeholder callaza_parameter,
            // which is replaced with the series on each load.
            callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
        }

        /// <summary>
        /// Exposes the add-on passed to the constructor; the business and application objects are
        /// reached through it.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }

        /// <summary>
        /// Forwards to the add-on's business object, which runs the matrix fill, link targeting and
        /// choose-from-list reset.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        /// <summary>
        /// Returns the stored series field.
        /// </summary>
        public string CALLAZA_p_Ser
        {
            get
            {
                return callaza_i_sSer;
            }
        }


        /// <summary>
        /// Fills the matrix before the base load event runs, so the base handler sees the loaded
        /// rows.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Before the link arrow in Col2 is followed, the first two characters of Col6 on that row
        /// choose the target. For example, "JX12" gives "JX" and a GL account link, while any other
        /// prefix or an empty cell gives a business partner link.
        /// </summary>
        protected override void CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemUID == "CALLAZA_MPLN1" && pVal.Row > 0 && pVal.ColUID == "Col2")
                {
                    string typ = CALLAZA_p_Matrixes.Item("CALLAZA_MPLN1").CALLAZA_m_GetCellValue("Col6", pVal.Row);
                    if (!string.IsNullOrEmpty(typ))
                    {
                        typ = typ.Substring(0, 2);
                    }
                    // The target is set on the column's LinkedButton, so it holds for every row
                    // until the next press changes it.
                    SAPbouiCOM.Column col = CALLAZA_p_Matrixes.Item("CALLAZA_MPLN1").CALLAZA_p_SboMatrix.Columns.Item("Col2");
                    LinkedButton linked = (LinkedButton)col.ExtendedObject;

                    if (typ == "JX")  //Účet
                    {
                        linked.LinkedObject = BoLinkedObject.lf_GLAccounts;
                    }
                    else
                    {
                        linked.LinkedObject = BoLinkedObject.lf_BusinessPartner;  //Partner
                    }
                }
            }
            catch { }
            // Called outside the try so that BubbleEvent is always assigned, even when the lookup
            // above throws and the empty catch swallows the error.
            base.CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// After a press on Col6, the two-character prefix chooses the object type, and Col6_1 on
        /// the same row supplies the number that is opened.
        /// </summary>
        protected override void CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemUID == "CALLAZA_MPLN1" && pVal.Row > 0 && pVal.ColUID == "Col6")
                {
                    string typ = CALLAZA_p_Matrixes.Item("CALLAZA_MPLN1").CALLAZA_m_GetCellValue("Col6", pVal.Row);
                    // Unlike the Col2 handler, there is no empty check here, so a Col6 value
                    // shorter than two characters throws, the catch swallows it and nothing opens.
                    string typenum = typ.Substring(0, 2);
                    string docnum = CALLAZA_p_Matrixes.Item("CALLAZA_MPLN1").CALLAZA_m_GetCellValue("Col6_1", pVal.Row);
                    BoLinkedObject linkedobjtype;
                    // A prefix not listed below matches no case, so nothing opens.
                    switch (typenum)
                    {
                        case "FA":
                            linkedobjtype = BoLinkedObject.lf_PurchaseInvoice;
                            // Each document case writes the number into CALLAZA_EDEB first,
                            // re-targets the hidden CALLAZA_NDEB link to the object type, then
                            // clicks it, so the three steps must stay in this order or the
                            // previous row's document opens.
                            CALLAZA_p_Items.Item("CALLAZA_EDEB").CALLAZA_p_ValueConverted = docnum;
                            CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(CALLAZA_p_SboForm, "CALLAZA_NDEB", linkedobjtype, "18");
                            CALLAZA_p_Items.Item("CALLAZA_NDEB").CALLAZA_p_SboItem.Click(BoCellClickType.ct_Linked);
                            break;

                        // This case hands the whole Col6 text, not the Col6_1 number, to the
                        // business helper.
                        case "ZP":
                            CALLAZA_p_Bussiness.CALLAZA_m_LinkToDocumentsSpec(typ);
                            break;

                        case "PC":
                            linkedobjtype = BoLinkedObject.lf_PurchaseInvoiceCreditMemo;
                            CALLAZA_p_Items.Item("CALLAZA_EDEB").CALLAZA_p_ValueConverted = docnum;
                            CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(CALLAZA_p_SboForm, "CALLAZA_NDEB", linkedobjtype, "19");
                            CALLAZA_p_Items.Item("CALLAZA_NDEB").CALLAZA_p_SboItem.Click(BoCellClickType.ct_Linked);
                            break;

                        case "CU":
                            linkedobjtype = BoLinkedObject.lf_CorrectionInvoice;
                            CALLAZA_p_Items.Item("CALLAZA_EDEB").CALLAZA_p_ValueConverted = docnum;
                            CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(CALLAZA_p_SboForm, "CALLAZA_NDEB", linkedobjtype, "163");
                            CALLAZA_p_Items.Item("CALLAZA_NDEB").CALLAZA_p_SboItem.Click(BoCellClickType.ct_Linked);
                            break;

                        // PF and PZ both open a draft.
                        case "PF":  //Platebni prikaz
                        case "PZ":
                            linkedobjtype = BoLinkedObject.lf_Drafts;
                            CALLAZA_p_Items.Item("CALLAZA_EDEB").CALLAZA_p_ValueConverted = docnum;
                            CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(CALLAZA_p_SboForm, "CALLAZA_NDEB", linkedobjtype, "112");
                            CALLAZA_p_Items.Item("CALLAZA_NDEB").CALLAZA_p_SboItem.Click(BoCellClickType.ct_Linked);
                            break;

                        // JE and JX both open a journal posting.
                        case "JE":
                        case "JX":
                            linkedobjtype = BoLinkedObject.lf_JournalPosting;
                            CALLAZA_p_Items.Item("CALLAZA_EDEB").CALLAZA_p_ValueConverted = docnum;
                            CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(CALLAZA_p_SboForm, "CALLAZA_NDEB", linkedobjtype, "30");
                            CALLAZA_p_Items.Item("CALLAZA_NDEB").CALLAZA_p_SboItem.Click(BoCellClickType.ct_Linked);
                            break;

                        case "OF":
                            linkedobjtype = BoLinkedObject.lf_Invoice;
                            CALLAZA_p_Items.Item("CALLAZA_EDEB").CALLAZA_p_ValueConverted = docnum;
                            CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(CALLAZA_p_SboForm, "CALLAZA_NDEB", linkedobjtype, "13");
                            CALLAZA_p_Items.Item("CALLAZA_NDEB").CALLAZA_p_SboItem.Click(BoCellClickType.ct_Linked);
                            break;

                        // Uses the same linked object as CU but passes a different type code to
                        // the helper.
                        case "CS":
                            linkedobjtype = BoLinkedObject.lf_CorrectionInvoice;
                            CALLAZA_p_Items.Item("CALLAZA_EDEB").CALLAZA_p_ValueConverted = docnum;
                            CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(CALLAZA_p_SboForm, "CALLAZA_NDEB", linkedobjtype, "165");
                            CALLAZA_p_Items.Item("CALLAZA_NDEB").CALLAZA_p_SboItem.Click(BoCellClickType.ct_Linked);
                            break;

                        case "OD":
                            linkedobjtype = BoLinkedObject.lf_InvoiceCreditMemo;
                            CALLAZA_p_Items.Item("CALLAZA_EDEB").CALLAZA_p_ValueConverted = docnum;
                            CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(CALLAZA_p_SboForm, "CALLAZA_NDEB", linkedobjtype, "14");
                            CALLAZA_p_Items.Item("CALLAZA_NDEB").CALLAZA_p_SboItem.Click(BoCellClickType.ct_Linked);
                            break;

                        case "DP":
                            linkedobjtype = BoLinkedObject.lf_Receipt;
                            CALLAZA_p_Items.Item("CALLAZA_EDEB").CALLAZA_p_ValueConverted = docnum;
                            CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(CALLAZA_p_SboForm, "CALLAZA_NDEB", linkedobjtype, "24");
                            CALLAZA_p_Items.Item("CALLAZA_NDEB").CALLAZA_p_SboItem.Click(BoCellClickType.ct_Linked);
                            break;

                        case "YY":
                            // Everything after the first three characters is taken as the partner
                            // code, so "YY:ABC" gives "ABC".
                            string partner = typ.Substring(3);
                            // The caller form is pointed at this form before the list is reset.
                            CALLAZA_p_CallerForm = this;
                            _sboCFL_BPPL = CALLAZA_p_Bussiness.CALLAZA_m_ReSetCFL_Item(CALLAZA_p_SboForm, "CALLAZA_ECFL", "CALLAZA_CFL_BPPL", "KELAR_BPPL", "Code", BoConditionOperation.co_EQUAL, partner);
                            // The partner is opened through the choose-from-list on CALLAZA_ECFL
                            // rather than a linked button: the list is filtered to Code equal to
                            // the partner, then focus plus a TAB keystroke makes the list resolve
                            // that single code.
                            CALLAZA_p_SboForm.ActiveItem = "CALLAZA_ECFL";
                            // SendKeys acts on the application's focused control, so it must
                            // follow the ActiveItem assignment.
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.SendKeys("{TAB}");
                            break;
                    }
                }
            }
            catch { }

            // Called outside the try so that BubbleEvent is assigned whatever happened above.
            base.CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }


        #region Methods
        /// <summary>
        /// Turns off toolbar icons, picks the series from the parent, fills and resizes the matrix,
        /// then extends the title.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false);
                string ser = "";
                // The form must have been opened by one of the two parent types; with neither, the
                // else branch dereferences a null field and the exception is rethrown.
                if (callaza_i_clsFZPP != null)
                {
                    ser = callaza_i_clsFZPP.CALLAZA_p_Series;
                }
                else
                {
                    ser = callaza_i_clsFZPPLN.CALLAZA_p_Ser;
                }
                // The series is inserted into the SQL text as is, so a series "A1" turns every
                // callaza_parameter into A1.
                string strSelect = callaza_i_sSelectMatrix.Replace("callaza_parameter", ser);
                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(CALLAZA_p_SboForm, "CALLAZA_MPLN1", strSelect);
                // Resizing runs after the fill so that column widths fit the loaded data.
                CALLAZA_p_Matrixes.Item("CALLAZA_MPLN1").CALLAZA_p_SboMatrix.AutoResizeColumns();

                // The message text is looked up by add-on code, form name and key, and it is used
                // as the title suffix rather than as an error.
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_FormLoadEvent_01");
                // The suffix is appended to the current title, so each run of this method adds
                // another copy; with a message "Series %par1%" and series "A1", the text "Series
                // A1" is added.
                CALLAZA_p_SboForm.Title = CALLAZA_p_SboForm.Title + callaza_i_sErrMsg.Replace("%par1%", ser);
            }
            catch (Exception ex)
            {
                // Sends any failure from the fill or title steps back to the load event's caller.
                throw ex;
            }
        }
        #endregion

    }
}
