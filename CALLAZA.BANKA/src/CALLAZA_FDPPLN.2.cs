/*
 * Fills the matrix CALLAZA_MPLN1 from a SELECT stored in XML, filtered by a series value from the
 * parent form that opened this form, and lets the user open the record behind a row. The
 * constructor keeps the parent as a CALLAZA_FZPPLN or a CALLAZA_FZPP and reads the SELECT text
 * once. On form load, CALLAZA_m_LoadForm puts the series into that text, fills and sizes the
 * matrix, and appends the series to the title. Link presses on the matrix are handled in two
 * steps: the BeforeActionTRUE handler points Col2's link button at a target for the row, and the
 * BeforeActionFALSE handler uses the Col6 prefix to choose and open the object.
 */
using System;
using SAPbouiCOM;



namespace CALLAZA.BANKA
{
    /// <summary>
    /// The parent is held in one of two typed fields, chosen by its runtime type. The other field
    /// stays null.
    /// </summary>
    public class CALLAZA_FDPPLN : CALLAZA.Base.Form.CALLAZA_Form
    {
        #region DATAS

        /// <summary>みDTÞOP SeriesÜ
        /// </summary>
        private string callaza_i_sSer;

        /// <summary>XML©çI¾·éSELECTR[hÌeLX^
        /// </summary>
        private string callaza_i_sSelectMatrix;

        /// <summary>
        /// Stored by the constructor. CALLAZA_p_Bussiness reads through it, so it has to be set
        /// before any business call.
        /// </summary>
        private CALLAZA.BANKA.CALLAZA_AddOn callaza_i_clsAddOn;

        /// <summary>
        /// Set only when the parent's full type name is CALLAZA.BANKA.CALLAZA_FZPPLN. It is read in
        /// CALLAZA_m_LoadForm only when callaza_i_clsFZPP is null.
        /// </summary>
        private CALLAZA.BANKA.CALLAZA_FZPPLN callaza_i_clsFZPPLN;

        /// <summary>
        /// Set only when the parent's full type name is CALLAZA.BANKA.CALLAZA_FZPP. When it is set,
        /// it wins over callaza_i_clsFZPPLN as the series source.
        /// </summary>
        private CALLAZA.BANKA.CALLAZA_FZPP callaza_i_clsFZPP;

        #endregion DATAS

        #region PROPERTIES

        public CALLAZA.BANKA.CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return this.callaza_i_clsAddOn;
            }
        }

        /// <summary>
        /// Looked up through the add-on on every read, so it gives nothing useful until the
        /// constructor has stored the add-on.
        /// </summary>
        public CALLAZA.BANKA.CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }


        /// <summary>Ser¼Ìæ¾
        /// </summary>
        public string CALLAZA_p_Ser
        {
            // Returns callaza_i_sSer, which the constructor sets to an empty string. Nothing shown
            // in this class assigns it after that.
            get
            {
                return this.callaza_i_sSer;
            }
        }
        #endregion PROPERTIES

        #region CONSTRUCT

        /// <summary>
        /// The order inside the body matters. The add-on is stored before the SELECT is read,
        /// because the read goes through CALLAZA_p_Bussiness.
        /// </summary>
        public CALLAZA_FDPPLN(CALLAZA.BANKA.CALLAZA_AddOn callaza_a_clsAddOn,
                          string callaza_a_sFormName,
                          object callaza_a_ParentObject)
            : base((CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            this.callaza_i_sFormName = "CALLAZA_FDPPLN";
            this.callaza_i_sErrMsg = string.Empty;
            this.callaza_i_sSer = "";
            this.callaza_i_sSelectMatrix = "";

            // AddOnµ¹ÌÛ¦    
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;

            // The match is on the full type name string, so a subclass of either parent falls to
            // the default branch and leaves both fields null.
            if (callaza_a_ParentObject != null)
            {
                switch (this.CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.BANKA.CALLAZA_FZPPLN":
                        this.callaza_i_clsFZPPLN = (CALLAZA.BANKA.CALLAZA_FZPPLN)this.CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.BANKA.CALLAZA_FZPP":
                        this.callaza_i_clsFZPP = (CALLAZA.BANKA.CALLAZA_FZPP)this.CALLAZA_p_ParentObject;
                        break;
                    default:
                        break;
                }
            }

            // The text keeps its callaza_parameter placeholder. Each load works on a copy with the
            // placeholder replaced, so the stored field stays reusable.
            this.callaza_i_sSelectMatrix = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
        }
        #endregion CONSTRUCT


        #region METHODS

        /// <summary>CcgOpêúu[hCxg
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The matrix is filled and the title set before the base load handler runs. If loading
            // throws, the base handler is skipped.
            this.CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }


        /// <summary>MatrixãNbNCxg(bubbleEventÊ^)
        /// </summary>
        protected override void CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {

            // BubbleEvent is an out parameter that only the base call after the try assigns. Every
            // path, including a swallowed exception, has to reach that call.
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_MPLN1":

                        // Row 0 and other columns are ignored. Only a press on Col2 in a data row
                        // retargets the link.
                        if (pVal.Row > 0 && pVal.ColUID == "Col2")
                        {
                            string typ = this.CALLAZA_p_Matrixes.Item(pVal.ItemUID).CALLAZA_m_GetCellValue("Col6", pVal.Row);
                            // Only the first two characters are kept as the prefix. An empty cell
                            // skips this and falls to business partner. A one-character value
                            // makes Substring throw, the catch swallows it, and the link keeps its
                            // previous target.
                            if (!string.IsNullOrEmpty(typ))
                            {
                                typ = typ.Substring(0, 2);
                            }

                            var col = this.CALLAZA_p_Matrixes.Item(pVal.ItemUID).CALLAZA_p_SboMatrix.Columns.Item("Col2");

                            // Col2's ExtendedObject is cast to LinkedButton and its target is
                            // changed before the action goes on, so the press that follows uses
                            // the target chosen for this row.
                            LinkedButton linked = (LinkedButton)col.ExtendedObject;

                            // For example, Col6 starting "JX" makes Col2 open a G/L account, while
                            // "FA", "YY" or an empty value makes it open a business partner.
                            if (typ == "JX")
                            {
                                linked.LinkedObject = BoLinkedObject.lf_GLAccounts;
                            }
                            else
                            {
                                linked.LinkedObject = BoLinkedObject.lf_BusinessPartner;
                            }
                        }

                        break;

                    default:
                        break;
                }
            }
            catch (Exception ex)
            {

            }

            // »ÌãÌ¦Qü·é
            base.CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>MatrixãNbNCxg(bubbleEventªFALSE)
        /// </summary>
        protected override void CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_MPLN1":
                        // Only a press on Col6 in a data row opens anything. Presses on Col2 are
                        // left to the linked button set up in the BeforeActionTRUE handler.
                        if (pVal.Row > 0 && pVal.ColUID == "Col6")
                        {
                            //å|Symå|Entryå|DocKey@
                            string typ = this.CALLAZA_p_Matrixes.Item(pVal.ItemUID).CALLAZA_m_GetCellValue("Col6", pVal.Row);
                            // typ is not checked here. A null or one-character value throws, the
                            // catch swallows it, and nothing opens.
                            string typenum = typ.Substring(0, 2);
                            // Col6_1 holds the key that is written into the hidden edit. The ZP
                            // and YY branches do not use it.
                            string docnum = this.CALLAZA_p_Matrixes.Item(pVal.ItemUID).CALLAZA_m_GetCellValue("Col6_1", pVal.Row);
                            BoLinkedObject linkedobjtype;
                            // The two-character prefix picks the target. A prefix with no case
                            // here matches nothing, and the press opens nothing.
                            switch (typenum)
                            {
                                case "FA":
                                    linkedobjtype = BoLinkedObject.lf_PurchaseInvoice;
                                    // Each case below follows the same order. First it writes the
                                    // key from Col6_1 into the hidden edit CALLAZA_EDEB. Then it
                                    // binds CALLAZA_NDEB to the object type. Last it clicks that
                                    // link. The click opens whatever key the edit holds at that
                                    // moment, so the write must come first.
                                    this.CALLAZA_p_Items.Item("CALLAZA_EDEB").CALLAZA_p_ValueConverted = docnum;
                                    // Each branch passes its own type string next to the
                                    // BoLinkedObject value. Both values have to agree for the link
                                    // to open the right record.
                                    this.CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(this.CALLAZA_p_SboForm, "CALLAZA_NDEB", linkedobjtype, "18");
                                    CALLAZA_p_Items.Item("CALLAZA_NDEB").CALLAZA_p_SboItem.Click(BoCellClickType.ct_Linked);
                                    break;
                                // ZP hands the whole Col6 text, not the Col6_1 key, to
                                // CALLAZA_m_LinkToDocumentsSpec, and it does not touch the hidden
                                // edit or the link item.
                                case "ZP":
                                    this.CALLAZA_p_Bussiness.CALLAZA_m_LinkToDocumentsSpec(typ);
                                    break;
                                case "PC":
                                    linkedobjtype = BoLinkedObject.lf_PurchaseInvoiceCreditMemo;
                                    this.CALLAZA_p_Items.Item("CALLAZA_EDEB").CALLAZA_p_ValueConverted = docnum;
                                    this.CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(this.CALLAZA_p_SboForm, "CALLAZA_NDEB", linkedobjtype, "19");
                                    CALLAZA_p_Items.Item("CALLAZA_NDEB").CALLAZA_p_SboItem.Click(BoCellClickType.ct_Linked);
                                    break;
                                case "CU":
                                    // CU and CS both use lf_CorrectionInvoice. Only the type
                                    // string tells them apart: 163 here and 165 for CS.
                                    linkedobjtype = BoLinkedObject.lf_CorrectionInvoice;
                                    this.CALLAZA_p_Items.Item("CALLAZA_EDEB").CALLAZA_p_ValueConverted = docnum;
                                    this.CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(this.CALLAZA_p_SboForm, "CALLAZA_NDEB", linkedobjtype, "163");
                                    CALLAZA_p_Items.Item("CALLAZA_NDEB").CALLAZA_p_SboItem.Click(BoCellClickType.ct_Linked);
                                    break;
                                // PF and PZ share one branch and open the same draft link with the
                                // same type string.
                                case "PF":
                                case "PZ":
                                    linkedobjtype = BoLinkedObject.lf_Drafts;
                                    this.CALLAZA_p_Items.Item("CALLAZA_EDEB").CALLAZA_p_ValueConverted = docnum;
                                    this.CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(this.CALLAZA_p_SboForm, "CALLAZA_NDEB", linkedobjtype, "112");
                                    CALLAZA_p_Items.Item("CALLAZA_NDEB").CALLAZA_p_SboItem.Click(BoCellClickType.ct_Linked);
                                    break;
                                // JE and JX open a journal posting from Col6. In the
                                // BeforeActionTRUE handler, JX alone also sends Col2 to G/L
                                // accounts.
                                case "JE":
                                case "JX":
                                    linkedobjtype = BoLinkedObject.lf_JournalPosting;
                                    this.CALLAZA_p_Items.Item("CALLAZA_EDEB").CALLAZA_p_ValueConverted = docnum;
                                    this.CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(this.CALLAZA_p_SboForm, "CALLAZA_NDEB", linkedobjtype, "30");
                                    CALLAZA_p_Items.Item("CALLAZA_NDEB").CALLAZA_p_SboItem.Click(BoCellClickType.ct_Linked);
                                    break;
                                case "OF":
                                    linkedobjtype = BoLinkedObject.lf_Invoice;
                                    this.CALLAZA_p_Items.Item("CALLAZA_EDEB").CALLAZA_p_ValueConverted = docnum;
                                    this.CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(this.CALLAZA_p_SboForm, "CALLAZA_NDEB", linkedobjtype, "13");
                                    CALLAZA_p_Items.Item("CALLAZA_NDEB").CALLAZA_p_SboItem.Click(BoCellClickType.ct_Linked);
                                    break;
                                case "CS":
                                    linkedobjtype = BoLinkedObject.lf_CorrectionInvoice;
                                    this.CALLAZA_p_Items.Item("CALLAZA_EDEB").CALLAZA_p_ValueConverted = docnum;
                                    this.CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(this.CALLAZA_p_SboForm, "CALLAZA_NDEB", linkedobjtype, "165");
                                    CALLAZA_p_Items.Item("CALLAZA_NDEB").CALLAZA_p_SboItem.Click(BoCellClickType.ct_Linked);
                                    break;
                                case "OD":
                                    linkedobjtype = BoLinkedObject.lf_InvoiceCreditMemo;
                                    this.CALLAZA_p_Items.Item("CALLAZA_EDEB").CALLAZA_p_ValueConverted = docnum;
                                    this.CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(this.CALLAZA_p_SboForm, "CALLAZA_NDEB", linkedobjtype, "14");
                                    CALLAZA_p_Items.Item("CALLAZA_NDEB").CALLAZA_p_SboItem.Click(BoCellClickType.ct_Linked);
                                    break;
                                case "DP":
                                    linkedobjtype = BoLinkedObject.lf_Receipt;
                                    this.CALLAZA_p_Items.Item("CALLAZA_EDEB").CALLAZA_p_ValueConverted = docnum;
                                    this.CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(this.CALLAZA_p_SboForm, "CALLAZA_NDEB", linkedobjtype, "24");
                                    CALLAZA_p_Items.Item("CALLAZA_NDEB").CALLAZA_p_SboItem.Click(BoCellClickType.ct_Linked);
                                    break;

                                // Code is the Col6 text after its first three characters, so
                                // "YY-12" gives "12". The third character is dropped, not only the
                                // two-letter prefix.
                                case "YY":
                                    //å|KELAR
                                    string Code = typ.Substring(3);

                                    //tH[©çÄÑo³ê½ê
                                    this.CALLAZA_p_CallerForm = this;

                                    // Rebuilds the choose-from-list CALLAZA_CFL_BPPL on edit
                                    // CALLAZA_ECFL over KELAR_BPPL, with the condition Code equal
                                    // to the value above, and keeps the result in _sboCFL_BPPL.
                                    this._sboCFL_BPPL = this.CALLAZA_p_Bussiness.CALLAZA_m_ReSetCFL_Item(
                                            this.CALLAZA_p_SboForm, "CALLAZA_ECFL", "CALLAZA_CFL_BPPL", "KELAR_BPPL", "Code", BoConditionOperation.co_EQUAL, Code
                                        );


                                    // The condition is set first and the edit is focused next. The
                                    // TAB sent through the application then acts on CALLAZA_ECFL
                                    // with that condition already in place.
                                    this.CALLAZA_p_SboForm.ActiveItem = "CALLAZA_ECFL";
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.SendKeys("{TAB}");

                                    break;
                            }
                        }
                        break;

                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
            }

            // »ÌãÌ¦Qü·é
            base.CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion METHODS


        /// <summary>ú»iXL[ARxg)
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            // All six toolbar flags are passed as false before the matrix is loaded.
            try
            {
                // dZÆÑè ooõè(ÇÝÝ[u`FbN)
                this.CALLAZA_m_SwitchToolBarIcons(
                    false, // [ÇÝ  (out)BOOL@*bcol_Find
                    false,    // VKì¬  (out)BOOL@*bcol_Add
                    false,    // IvV  (out)BOOL@*bcol_Edit
                    false,    // í@  (out)BOOL@*bcol_Delete
                    false,    // ølp  (out)BOOL@*bcol_Documents
                    false     // ³¯p  (out)BOOL@*bcol_Related
                 );

                ///u[flgbN¼^itH[ÌKeOAh~bhÄ×lÉÏ·é(TobZ[WªÝèÚÅÀsasqÌÝÜÕ)
                string callaza_l_sNextForm = "";
                // The series is taken from whichever parent opened the form, and CALLAZA_FZPP
                // comes first. If neither parent is set, this line throws a null reference, and
                // the catch rethrows it.
                if (this.callaza_i_clsFZPP != null)
                {
                    // The two parents expose the series under different property names,
                    // CALLAZA_p_Series and CALLAZA_p_Ser. The result is inserted as raw text for
                    // every callaza_parameter in the SELECT and for %par1% in the title.
                    callaza_l_sNextForm = this.callaza_i_clsFZPP.CALLAZA_p_Series;
                }
                else
                {
                    callaza_l_sNextForm = this.callaza_i_clsFZPPLN.CALLAZA_p_Ser;
                }

                //$payment_order_numberÌæÆèµÄá¤I¾éÌÅu¤Ê¼ÝðÇÝgÞdlÉÂ¢Äfteæ¾µAÉ»êpÉwè·éÜ¸r

                string callaza_l_sSelect = this.callaza_i_sSelectMatrix.Replace("callaza_parameter", callaza_l_sNextForm);




                // Matrix30sæ¾
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(
                    this.CALLAZA_p_SboForm,
                    "CALLAZA_MPLN1",
                    callaza_l_sSelect
                );

                // Matrix¦Ñ
                this.CALLAZA_p_Matrixes.Item("CALLAZA_MPLN1").CALLAZA_p_SboMatrix.AutoResizeColumns();

                // tH[ÚÉwb_ð³®µÄ\¦·éM
                this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(
                    callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                    this.callaza_i_sFormName,
                    "CALLAZA_m_FormLoadEvent_01"
                );

                // Appends to whatever Title already holds, so every call adds the text again. For
                // example, a message "Series %par1%" with series "A" adds "Series A".
                this.CALLAZA_p_SboForm.Title = this.CALLAZA_p_SboForm.Title + this.callaza_i_sErrMsg.Replace("%par1%", callaza_l_sNextForm);
            }
            catch (Exception ex)
            {
                // Any failure here, including a null parent field, leaves this method.
                // CALLAZA_m_FormLoadEvent then stops before it calls its base handler.
                throw ex;
            }
        }

    }
}
