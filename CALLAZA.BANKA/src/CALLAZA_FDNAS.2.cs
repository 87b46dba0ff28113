/*
 * Drives a settings form whose values sit in a single row of one user table. The constructor reads
 * several SQL texts from the form's SQL source file by position. On load, the form either reads
 * that row or establishes a new one, shows the tabs that are licensed, fills combo lists and
 * decrypts the password fields. The item event overrides mark items as changed, because the update
 * sends only changed items plus encrypted extra values. Pressing item 1 in update mode validates,
 * saves and reloads the row. The folder buttons open dialogs on STA threads, and a shared flag
 * blocks closing while one runs.
 */
using System;
using System.Data;
using System.IO;
using System.Threading;

using System.Resources;

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using SAPbouiCOM;


namespace CALLAZA.BANKA
{
    public partial class CALLAZA_FDNAS : CALLAZA.Base.Form.CALLAZA_Form
    {
        /// <summary>
        /// Returns the add-on held in the instance field. The constructor assigns that field only
        /// after the base constructor has returned, so code that runs inside the base constructor
        /// cannot rely on this property yet.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Every SQL lookup, licence check, encryption call and message text in this class goes
        /// through this property. It therefore works only after the add-on field has been assigned.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// The add-on is passed to the base constructor cast to the base add-on type. The fields
        /// that later handlers depend on (table name, error text, resize table, load flag) are set
        /// before any SQL text is read.
        /// </summary>
        public CALLAZA_FDNAS(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base((CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // This table name is used for every record operation in the form: establish on load,
            // update on save and delete on close.
            callaza_i_sUserTableName = "WELRILIO_BNAS";
            callaza_i_sFormName = "CALLAZA_FDNAS";
            callaza_i_sErrMsg = String.Empty;
            // The table starts empty. The first resize event fills it with positions and offsets,
            // and each later resize reads them back by key.
            callaza_i_htResize = new System.Collections.Hashtable();
            // While this flag is true, the password checks in the validate handler are skipped. It
            // stays true until the very end of the load routine.
            callaza_i_bLoad = true;

            // SQL Select statements
            callaza_i_sSelectNastavenia = "";

            // Each select field starts empty and is overwritten below from the SQL source file. If
            // a read below throws, the exception leaves the constructor.
            callaza_i_sSelectDocFieldName = "";
            callaza_i_sSelectJDT1FieldName = "";

            callaza_i_sSelectDocFieldNameC = "";
            callaza_i_sSelectJDT1FieldNameC = "";

            callaza_i_sSelectPaymentFieldName = "";
            callaza_i_sSelectPaymentFieldNameC = "";


            // This assignment must come before the reads below. CALLAZA_p_Bussiness goes through
            // CALLAZA_p_AddOn, which returns this field, so reading any SQL text earlier would go
            // through an unset add-on.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // The SQL texts are read by position from the form's SQL source file. Position 1 is
            // the settings row, and positions 2 to 7 are the field-name lists, in plain and
            // C-suffixed pairs.
            callaza_i_sSelectNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);

            // Positions 2 and 4 are the plain and C-suffixed selects used by the document field
            // combos. They are picked by the boolean passed to CALLAZA_m_IsValidDocField.
            callaza_i_sSelectDocFieldName = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
            // Positions 3 and 5 feed the JDT1 field combos in the same plain and C-suffixed
            // pairing.
            callaza_i_sSelectJDT1FieldName = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);

            callaza_i_sSelectDocFieldNameC = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
            callaza_i_sSelectJDT1FieldNameC = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);

            // Positions 6 and 7 feed the payment field combos in the same plain and C-suffixed
            // pairing.
            callaza_i_sSelectPaymentFieldName = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
            callaza_i_sSelectPaymentFieldNameC = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 7);
        }

        /// <summary>
        /// The form data is loaded before the base load handler runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The load routine ends by switching to OK mode and clearing the load flag. If it
            // throws, the exception leaves this method and the base load handler is not reached.
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// The first call to this handler only records layout values, and every later call applies
        /// them. Any exception, for example from a missing item or a missing key in the table, is
        /// caught, and the base handler still runs.
        /// </summary>
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // The saved layout is applied again because the client resize moves items. Items
                // tied to the bottom or right edge are computed from ClientHeight or ClientWidth,
                // and the others get their original positions back.
                if (callaza_i_bResize)
                {
                    // The tab frame always spans the client width minus 10, so a client width of
                    // 800 gives a width of 790. Its height is the one recorded on the first
                    // resize, so it never grows vertically.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_R0").Width = CALLAZA_p_SboForm.ClientWidth - 10;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_R0").Height = (int)callaza_i_htResize["CALLAZA_R0_H"];
                    // The label's top is the client height minus the stored bottom distance. For
                    // example, a stored distance of 30 with a client height of 600 gives a top of
                    // 570. Its left and width stay as recorded.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Top = CALLAZA_p_SboForm.ClientHeight - (int)callaza_i_htResize["CALLAZA_LOUT_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Left = (int)callaza_i_htResize["CALLAZA_LOUT_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Width = (int)callaza_i_htResize["CALLAZA_LOUT_W"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_BOUT").Top = CALLAZA_p_SboForm.ClientHeight - (int)callaza_i_htResize["CALLAZA_BOUT_T"];
                    // The browse button is anchored right. With a stored distance of 60 and a
                    // client width of 800, its left edge is 740.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_BOUT").Left = CALLAZA_p_SboForm.ClientWidth - (int)callaza_i_htResize["CALLAZA_BOUT_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_BOUT").Width = (int)callaza_i_htResize["CALLAZA_BOUT_W"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EOUT").Top = CALLAZA_p_SboForm.ClientHeight - (int)callaza_i_htResize["CALLAZA_EOUT_T"];
                    // The output path field fills the gap between its label and the browse button.
                    // For example, with the label at 10 and width 100 and the button at 400, the
                    // field starts at 110 and is 290 wide.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EOUT").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Width;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EOUT").Width = CALLAZA_p_SboForm.Items.Item("CALLAZA_BOUT").Left - CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Left - CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Width;


                    // The range label and its three edit fields share the top stored for the
                    // label, so all four stay on one row. Each field keeps its own recorded left.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LAVI").Top = (int)callaza_i_htResize["CALLAZA_LAVI_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LAVI").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EAVI1").Top = (int)callaza_i_htResize["CALLAZA_LAVI_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EAVI1").Left = (int)callaza_i_htResize["CALLAZA_EAVI1_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EAVI2").Top = (int)callaza_i_htResize["CALLAZA_LAVI_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EAVI2").Left = (int)callaza_i_htResize["CALLAZA_EAVI2_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EAVI").Top = (int)callaza_i_htResize["CALLAZA_LAVI_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EAVI").Left = (int)callaza_i_htResize["CALLAZA_EAVI_L"];
                    // The label and its edit field are placed on the label's stored top, so they
                    // stay aligned even if they first differed by a few pixels.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LZDS").Top = (int)callaza_i_htResize["CALLAZA_LZDS_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LZDS").Left = (int)callaza_i_htResize["CALLAZA_LZDS_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EZDS").Top = (int)callaza_i_htResize["CALLAZA_LZDS_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EZDS").Left = (int)callaza_i_htResize["CALLAZA_EZDS_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LUND").Top = (int)callaza_i_htResize["CALLAZA_LUND_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LUND").Left = (int)callaza_i_htResize["CALLAZA_LUND_L"];

                    // Only a top is recorded for this label, so its left comes from the first
                    // range label's key, CALLAZA_LAVI_L. This lines up every label in the column
                    // on one edge.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LICPD").Top = (int)callaza_i_htResize["CALLAZA_LICPD_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LICPD").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CICPD").Top = (int)callaza_i_htResize["CALLAZA_LICPD_T"];
                    // Each combo sits directly to the right of its label, and all labels share the
                    // left edge of the first label in the column.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CICPD").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LICPD").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LICPD").Width;

                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LKS").Top = (int)callaza_i_htResize["CALLAZA_LKS_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LKS").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CKS").Top = (int)callaza_i_htResize["CALLAZA_LKS_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CKS").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LKS").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LKS").Width;

                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LSS").Top = (int)callaza_i_htResize["CALLAZA_LSS_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LSS").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CSS").Top = (int)callaza_i_htResize["CALLAZA_LSS_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CSS").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LSS").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LSS").Width;

                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOZ").Top = (int)callaza_i_htResize["CALLAZA_LPOZ_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOZ").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CPOZ").Top = (int)callaza_i_htResize["CALLAZA_LPOZ_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CPOZ").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOZ").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOZ").Width;

                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LKBPD").Top = (int)callaza_i_htResize["CALLAZA_LKBPD_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LKBPD").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CKBPD").Top = (int)callaza_i_htResize["CALLAZA_LKBPD_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CKBPD").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LKBPD").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LKBPD").Width;

                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LACPD").Top = (int)callaza_i_htResize["CALLAZA_LACPD_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LACPD").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CACPD").Top = (int)callaza_i_htResize["CALLAZA_LACPD_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CACPD").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LACPD").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LACPD").Width;

                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LIBPD").Top = (int)callaza_i_htResize["CALLAZA_LIBPD_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LIBPD").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CIBPD").Top = (int)callaza_i_htResize["CALLAZA_LIBPD_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CIBPD").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LIBPD").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LIBPD").Width;

                    // This heading is left-aligned with the CALLAZA_LUND heading by using that
                    // item's stored left, because no left of its own is recorded.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LUDP").Top = (int)callaza_i_htResize["CALLAZA_LUDP_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LUDP").Left = (int)callaza_i_htResize["CALLAZA_LUND_L"];

                    // The 24-suffixed pairs repeat the label-and-combo pattern above. Each pair
                    // has its own stored top and shares the column's left edge.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LKS24").Top = (int)callaza_i_htResize["CALLAZA_LKS24_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LKS24").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CKS24").Top = (int)callaza_i_htResize["CALLAZA_LKS24_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CKS24").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LKS24").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LKS24").Width;

                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LSS24").Top = (int)callaza_i_htResize["CALLAZA_LSS24_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LSS24").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CSS24").Top = (int)callaza_i_htResize["CALLAZA_LSS24_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CSS24").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LSS24").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LSS24").Width;

                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOZ24").Top = (int)callaza_i_htResize["CALLAZA_LPOZ24_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOZ24").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CPOZ24").Top = (int)callaza_i_htResize["CALLAZA_LPOZ24_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CPOZ24").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOZ24").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOZ24").Width;

                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LKB24").Top = (int)callaza_i_htResize["CALLAZA_LKB24_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LKB24").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CKB24").Top = (int)callaza_i_htResize["CALLAZA_LKB24_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CKB24").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LKB24").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LKB24").Width;

                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LAC24").Top = (int)callaza_i_htResize["CALLAZA_LAC24_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LAC24").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CAC24").Top = (int)callaza_i_htResize["CALLAZA_LAC24_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CAC24").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LAC24").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LAC24").Width;

                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LIB24").Top = (int)callaza_i_htResize["CALLAZA_LIB24_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LIB24").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CIB24").Top = (int)callaza_i_htResize["CALLAZA_LIB24_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CIB24").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LIB24").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LIB24").Width;

                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LBP24").Top = (int)callaza_i_htResize["CALLAZA_LBP24_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LBP24").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CBP24").Top = (int)callaza_i_htResize["CALLAZA_LBP24_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CBP24").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LBP24").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LBP24").Width;

                    // This heading also takes the CALLAZA_LUND left, so all three group headings
                    // line up.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LUUZ").Top = (int)callaza_i_htResize["CALLAZA_LUUZ_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LUUZ").Left = (int)callaza_i_htResize["CALLAZA_LUND_L"];

                    // The 30-suffixed pairs follow the same pattern: the label uses the shared
                    // left, and the combo starts where the label ends.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LKS30").Top = (int)callaza_i_htResize["CALLAZA_LKS30_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LKS30").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CKS30").Top = (int)callaza_i_htResize["CALLAZA_LKS30_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CKS30").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LKS30").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LKS30").Width;

                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LSS30").Top = (int)callaza_i_htResize["CALLAZA_LSS30_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LSS30").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CSS30").Top = (int)callaza_i_htResize["CALLAZA_LSS30_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CSS30").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LSS30").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LSS30").Width;

                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOZ30").Top = (int)callaza_i_htResize["CALLAZA_LPOZ30_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOZ30").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CPOZ30").Top = (int)callaza_i_htResize["CALLAZA_LPOZ30_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CPOZ30").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOZ30").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOZ30").Width;

                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LKB30").Top = (int)callaza_i_htResize["CALLAZA_LKB30_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LKB30").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CKB30").Top = (int)callaza_i_htResize["CALLAZA_LKB30_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CKB30").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LKB30").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LKB30").Width;

                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LAC30").Top = (int)callaza_i_htResize["CALLAZA_LAC30_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LAC30").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CAC30").Top = (int)callaza_i_htResize["CALLAZA_LAC30_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CAC30").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LAC30").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LAC30").Width;

                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LIB30").Top = (int)callaza_i_htResize["CALLAZA_LIB30_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LIB30").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CIB30").Top = (int)callaza_i_htResize["CALLAZA_LIB30_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CIB30").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LIB30").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LIB30").Width;

                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LBP30").Top = (int)callaza_i_htResize["CALLAZA_LBP30_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LBP30").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CBP30").Top = (int)callaza_i_htResize["CALLAZA_LBP30_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CBP30").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LBP30").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LBP30").Width;

                    // The import folder label keeps its recorded top, left and width. This width
                    // is needed because the edit field below is computed from the label's right
                    // edge.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LIMPDP").Top = (int)callaza_i_htResize["CALLAZA_LIMPDP_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LIMPDP").Left = (int)callaza_i_htResize["CALLAZA_LIMPDP_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LIMPDP").Width = (int)callaza_i_htResize["CALLAZA_LIMPDP_W"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_BIMPDP").Top = (int)callaza_i_htResize["CALLAZA_BIMPDP_T"];
                    // The import button is right-anchored like the output button. A stored
                    // distance of 80 places it at 720 for a client width of 800, and at 820 after
                    // widening to 900.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_BIMPDP").Left = CALLAZA_p_SboForm.ClientWidth - (int)callaza_i_htResize["CALLAZA_BIMPDP_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_BIMPDP").Width = (int)callaza_i_htResize["CALLAZA_BIMPDP_W"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EIMPDP").Top = (int)callaza_i_htResize["CALLAZA_EIMPDP_T"];
                    // The import folder field stretches between its label and the right-anchored
                    // button, just like the output path row.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EIMPDP").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LIMPDP").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LIMPDP").Width;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EIMPDP").Width = CALLAZA_p_SboForm.Items.Item("CALLAZA_BIMPDP").Left - CALLAZA_p_SboForm.Items.Item("CALLAZA_LIMPDP").Left - CALLAZA_p_SboForm.Items.Item("CALLAZA_LIMPDP").Width;

                    // The FPPAC label, the item next to it and the edit field keep their recorded
                    // absolute positions and do not follow the client size.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LFPPAC").Top = (int)callaza_i_htResize["CALLAZA_LFPPAC_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LFPPAC").Left = (int)callaza_i_htResize["CALLAZA_LFPPAC_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_NFPPAC").Top = (int)callaza_i_htResize["CALLAZA_NFPPAC_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_NFPPAC").Left = (int)callaza_i_htResize["CALLAZA_NFPPAC_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EFPPAC").Top = (int)callaza_i_htResize["CALLAZA_EFPPAC_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EFPPAC").Left = (int)callaza_i_htResize["CALLAZA_EFPPAC_L"];
                }
                else
                {
                    // On the first resize event nothing is moved. Offsets are recorded instead:
                    // bottom-anchored items keep their distance from the client bottom, and
                    // right-anchored items keep their distance from the client right edge. For
                    // example, with ClientHeight 400 and a top of 370, the stored value is 30, and
                    // after the form grows to 500 the item is placed at 470.
                    callaza_i_htResize.Add("CALLAZA_R0_H", CALLAZA_p_SboForm.Items.Item("CALLAZA_R0").Height);
                    // The bottom offset is the client height minus the top, as in the example in
                    // the comment above. The left and width are stored as they are.
                    callaza_i_htResize.Add("CALLAZA_LOUT_T", CALLAZA_p_SboForm.ClientHeight - CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Top);
                    callaza_i_htResize.Add("CALLAZA_LOUT_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Left);
                    callaza_i_htResize.Add("CALLAZA_LOUT_W", CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Width);
                    callaza_i_htResize.Add("CALLAZA_EOUT_T", CALLAZA_p_SboForm.ClientHeight - CALLAZA_p_SboForm.Items.Item("CALLAZA_EOUT").Top);
                    callaza_i_htResize.Add("CALLAZA_BOUT_T", CALLAZA_p_SboForm.ClientHeight - CALLAZA_p_SboForm.Items.Item("CALLAZA_BOUT").Top);
                    // The right-anchored values store the distance from the client's right edge. A
                    // client width of 800 with a left of 740 stores 60.
                    callaza_i_htResize.Add("CALLAZA_BOUT_L", CALLAZA_p_SboForm.ClientWidth - CALLAZA_p_SboForm.Items.Item("CALLAZA_BOUT").Left);
                    callaza_i_htResize.Add("CALLAZA_BOUT_W", CALLAZA_p_SboForm.Items.Item("CALLAZA_BOUT").Width);

                    // The following values are plain coordinates, stored unchanged and later
                    // written back unchanged.
                    callaza_i_htResize.Add("CALLAZA_LAVI_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LAVI").Top);
                    callaza_i_htResize.Add("CALLAZA_LAVI_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_LAVI").Left);
                    callaza_i_htResize.Add("CALLAZA_EAVI1_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_EAVI1").Left);
                    callaza_i_htResize.Add("CALLAZA_EAVI2_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_EAVI2").Left);
                    callaza_i_htResize.Add("CALLAZA_EAVI_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_EAVI").Left);
                    callaza_i_htResize.Add("CALLAZA_LZDS_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LZDS").Top);
                    callaza_i_htResize.Add("CALLAZA_LZDS_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_LZDS").Left);
                    callaza_i_htResize.Add("CALLAZA_EZDS_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_EZDS").Left);
                    callaza_i_htResize.Add("CALLAZA_LUND_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LUND").Top);
                    callaza_i_htResize.Add("CALLAZA_LUND_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_LUND").Left);

                    // Only the top is recorded for each grouped label. The apply branch takes
                    // their left from CALLAZA_LAVI_L, and the combos' left from the label's right
                    // edge.
                    callaza_i_htResize.Add("CALLAZA_LICPD_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LICPD").Top);

                    callaza_i_htResize.Add("CALLAZA_LKS_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LKS").Top);

                    callaza_i_htResize.Add("CALLAZA_LSS_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LSS").Top);

                    callaza_i_htResize.Add("CALLAZA_LPOZ_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOZ").Top);

                    callaza_i_htResize.Add("CALLAZA_LKBPD_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LKBPD").Top);

                    callaza_i_htResize.Add("CALLAZA_LACPD_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LACPD").Top);

                    callaza_i_htResize.Add("CALLAZA_LIBPD_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LIBPD").Top);

                    callaza_i_htResize.Add("CALLAZA_LUDP_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LUDP").Top);

                    callaza_i_htResize.Add("CALLAZA_LKS24_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LKS24").Top);

                    callaza_i_htResize.Add("CALLAZA_LSS24_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LSS24").Top);

                    callaza_i_htResize.Add("CALLAZA_LPOZ24_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOZ24").Top);

                    callaza_i_htResize.Add("CALLAZA_LKB24_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LKB24").Top);

                    callaza_i_htResize.Add("CALLAZA_LAC24_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LAC24").Top);

                    callaza_i_htResize.Add("CALLAZA_LIB24_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LIB24").Top);

                    callaza_i_htResize.Add("CALLAZA_LBP24_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LBP24").Top);

                    callaza_i_htResize.Add("CALLAZA_LUUZ_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LUUZ").Top);

                    callaza_i_htResize.Add("CALLAZA_LKS30_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LKS30").Top);

                    callaza_i_htResize.Add("CALLAZA_LSS30_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LSS30").Top);

                    callaza_i_htResize.Add("CALLAZA_LPOZ30_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOZ30").Top);

                    callaza_i_htResize.Add("CALLAZA_LKB30_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LKB30").Top);

                    callaza_i_htResize.Add("CALLAZA_LAC30_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LAC30").Top);

                    callaza_i_htResize.Add("CALLAZA_LIB30_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LIB30").Top);

                    callaza_i_htResize.Add("CALLAZA_LBP30_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LBP30").Top);

                    callaza_i_htResize.Add("CALLAZA_LIMPDP_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LIMPDP").Top);
                    callaza_i_htResize.Add("CALLAZA_LIMPDP_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_LIMPDP").Left);
                    callaza_i_htResize.Add("CALLAZA_LIMPDP_W", CALLAZA_p_SboForm.Items.Item("CALLAZA_LIMPDP").Width);
                    callaza_i_htResize.Add("CALLAZA_EIMPDP_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_EIMPDP").Top);
                    callaza_i_htResize.Add("CALLAZA_BIMPDP_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_BIMPDP").Top);
                    // The import button stores its distance from the right edge, as the output
                    // button does, so both browse buttons move with the form's width.
                    callaza_i_htResize.Add("CALLAZA_BIMPDP_L", CALLAZA_p_SboForm.ClientWidth - CALLAZA_p_SboForm.Items.Item("CALLAZA_BIMPDP").Left);
                    callaza_i_htResize.Add("CALLAZA_BIMPDP_W", CALLAZA_p_SboForm.Items.Item("CALLAZA_BIMPDP").Width);

                    callaza_i_htResize.Add("CALLAZA_LFPPAC_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LFPPAC").Top);
                    callaza_i_htResize.Add("CALLAZA_LFPPAC_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_LFPPAC").Left);
                    callaza_i_htResize.Add("CALLAZA_NFPPAC_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_NFPPAC").Top);
                    callaza_i_htResize.Add("CALLAZA_NFPPAC_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_NFPPAC").Left);
                    callaza_i_htResize.Add("CALLAZA_EFPPAC_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_EFPPAC").Top);
                    callaza_i_htResize.Add("CALLAZA_EFPPAC_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_EFPPAC").Left);
                    
                    // The flag is set only after every key is added. Hashtable.Add throws on a
                    // duplicate key, so the recording branch must run once only.
                    callaza_i_bResize = true;
                }
            }
            catch { }

            // The base handler runs after either branch, and also after a caught exception. It
            // sets BubbleEvent, which this method never assigns itself.
            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// The chosen value is copied into the bound user data source, and the item is flagged only
        /// when that value really changed.
        /// </summary>
        protected override void CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // The item event is cast to the choose-from-list event interface to get the list's
                // UID and the selected rows.
                IChooseFromListEvent clsChooseFromListEvent = (IChooseFromListEvent)pVal;
                string sChooseFromListUID = clsChooseFromListEvent.ChooseFromListUID;
                CALLAZA_p_SboForm.ChooseFromLists.Item(sChooseFromListUID);

                // When no selection table comes back, nothing is written and the handler goes
                // straight to the base call.
                SAPbouiCOM.DataTable dataTable = clsChooseFromListEvent.SelectedObjects;

                if (dataTable != null)
                {
                    try
                    {
                        // The UID of the field that opened the list decides the binding. For any
                        // UID not listed in the switch the binding stays empty, so no data source
                        // is touched.
                        string sItemUID = pVal.ItemUID;
                        string sBinding = "";
                        string sValueOld = "";
                        string sValueNew = "";

                        switch (sItemUID)
                        {
                            // Each choose-from-list field maps to its user data source and to the
                            // column taken from the first selected row.
                            case "CALLAZA_EFPPAC":
                                sBinding = "S_CALLAZA_FPPA";
                                // Only row 0 of the selection is read, so with several rows picked
                                // the field takes the first one.
                                sValueNew = dataTable.GetValue("AcctCode", 0).ToString();
                                break;
                            case "CALLAZA_EFOPAC":
                                sBinding = "S_CALLAZA_FOPA";
                                sValueNew = dataTable.GetValue("AcctCode", 0).ToString();
                                break;
                            case "CALLAZA_EFSO":
                                sBinding = "S_CALLAZA_FSO";
                                sValueNew = dataTable.GetValue("GroupName", 0).ToString();
                                break;
                            case "CALLAZA_EFPM":
                                sBinding = "S_CALLAZA_FPM";
                                sValueNew = dataTable.GetValue("PayMethCod", 0).ToString();
                                break;

                        }
                        if (sBinding != "")
                        {
                            // The old value is read before it is overwritten, because the
                            // comparison below needs both values.
                            sValueOld = CALLAZA_p_SboForm.DataSources.UserDataSources.Item(sBinding).ValueEx;
                            CALLAZA_p_SboForm.DataSources.UserDataSources.Item(sBinding).ValueEx = sValueNew;

                            // The item is marked as changed, and update mode is set, only when the
                            // picked value differs from the stored one. Picking the same value
                            // again leaves the form in OK mode.
                            if (sValueNew != sValueOld)
                            {
                                // CALLAZA_p_Items is keyed by item UID. Setting this flag is what
                                // puts the field into CALLAZA_p_ItemsChanged, which the update
                                // sends.
                                CALLAZA_p_Items[sItemUID].CALLAZA_p_ValueChanged = true;
                                
                                CALLAZA_m_ModeUpdate();
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        string tmp = ex.Message;
                    }
                }
            }
            catch { }

            // The base handler runs whether or not a value was written, and whether or not an
            // exception was caught.
            base.CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Any combo that reports a change is flagged, so it is included in the update.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemChanged)
                {
                    CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                }
            }
            catch { }

            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Each edit that reports a change after validation is flagged here, as in the combo
        /// handler, so that typed values reach the update.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemChanged)
                {
                    CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                }
            }
            catch { }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // The default lets the event through for any item not handled in the switch and for
            // every value that passes its check.
            BubbleEvent = true;

            try
            {
                // The item is flagged before its check runs, so a value that is rejected below is
                // still marked as changed.
                if (pVal.ItemChanged)
                {
                    CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                }

                switch (pVal.ItemUID)
                {
                    case "CALLAZA_ESQLP":
                        // The SQL and SAP password fields cannot be left empty. Returning false
                        // keeps focus in the field. The check is skipped while the form is
                        // loading, because the fields are still being filled.
                        if (!callaza_i_bLoad && CALLAZA_p_Items["CALLAZA_ESQLP"].CALLAZA_p_ValueConverted == "")
                        {
                            BubbleEvent = false;
                
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_VALIDATE_BeforeActionTRUE_01");
                
                            CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                        break;
                    case "CALLAZA_ESAPP":
                        if (!callaza_i_bLoad && CALLAZA_p_Items["CALLAZA_ESAPP"].CALLAZA_p_ValueConverted == "")
                        {
                            BubbleEvent = false;

                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_VALIDATE_BeforeActionTRUE_01");

                            CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                        break;
                    case "CALLAZA_ESQLP1":
                        // Each confirmation field must equal its password field when it is left.
                        // The same message key is used for both pairs.
                        if (!callaza_i_bLoad && CALLAZA_p_Items["CALLAZA_ESQLP1"].CALLAZA_p_ValueConverted != CALLAZA_p_Items["CALLAZA_ESQLP"].CALLAZA_p_ValueConverted)
                        {
                            BubbleEvent = false;

                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_VALIDATE_BeforeActionTRUE_02");

                            CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                        break;
                    case "CALLAZA_ESAPP1":
                        // This check runs only when the confirmation field is left. If the main
                        // password is edited afterwards, the save-time validation compares the two
                        // again. For example, "abc" against "abd" is rejected at both points.
                        if (!callaza_i_bLoad && CALLAZA_p_Items["CALLAZA_ESAPP1"].CALLAZA_p_ValueConverted != CALLAZA_p_Items["CALLAZA_ESAPP"].CALLAZA_p_ValueConverted)
                        {
                            BubbleEvent = false;

                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_VALIDATE_BeforeActionTRUE_02");

                            CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                        break;
                }
            }
            catch { }

            // The base handler runs only when no field rule rejected the value.
            if (BubbleEvent)
            {
                base.CALLAZA_m_VALIDATE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // The default lets presses of every other item, and of item 1 in any mode other than
            // update, pass straight to the base handler.
            BubbleEvent = true;

            try
            {
                switch (pVal.ItemUID)
                {
                    // Pressing item 1 in update mode runs the save. A false result cancels the
                    // press, so the form stays in update mode with the entered values.
                    case "1":
                        if (pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE)
                        {
                            // The save runs before the base handler, so a save that fails or
                            // throws cancels the press.
                            BubbleEvent = CALLAZA_m_AktualizujNastavenie();
                        }
                        break;
                }
            }
            catch { }

            // The base handler runs only when the save succeeded or was not needed.
            if (BubbleEvent)
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Runs after a press has been handled. It flags changed items, switches tabs and starts
        /// the two folder dialogs.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Items whose IDs start with CALLAZA_H are marked as changed on every press, even
                // when the press reports no change.
                if (pVal.ItemUID.StartsWith("CALLAZA_H") || pVal.ItemChanged)
                {
                    // CALLAZA_p_Items is indexed by the pressed UID. A UID missing from it throws,
                    // and the catch below then also skips the tab switch.
                    CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                }
                
                // The pane levels are 1 to 6 and 8. No tab in this switch selects level 7.
                switch (pVal.ItemUID)
                {
                    // Each tab button switches the form to its own pane level.
                    case "CALLAZA_FPLPR":
                        CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FPOKL":
                        CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                    case "CALLAZA_FIMPD":
                        CALLAZA_p_SboForm.PaneLevel = 3;
                        break;

                    case "CALLAZA_FHOTP":
                        CALLAZA_p_SboForm.PaneLevel = 4;
                        break;

                    case "CALLAZA_FZAP":
                        CALLAZA_p_SboForm.PaneLevel = 5;
                        break;

                    case "CALLAZA_FPREC":
                        CALLAZA_p_SboForm.PaneLevel = 6;
                        break;

                    case "CALLAZA_FFAKT":
                        CALLAZA_p_SboForm.PaneLevel = 8;
                        break;

                    // The current form is recorded before the dialog opens, so that the thread's
                    // result reaches this form.
                    case "CALLAZA_BIMPDP":
                        CALLAZA_p_AddOn.CALLAZA_p_CurrentForm = this;
                        
                        // The call returns as soon as the dialog thread has started. The base
                        // handler below runs while the dialog is still open.
                        CALLAZA_m_GetFolder();
                        break;
                    case "CALLAZA_BOUT":

                        // Unlike the import button, this button does not set the add-on's current
                        // form before starting its thread.
                        CALLAZA_m_SetFolder();
                        break;

                }
            }
            catch { }
            
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            try
            {
                // The form cannot close while a folder dialog thread is running, because that
                // thread still writes into the form's items.
                if (callaza_i_bThread)
                {
                    BubbleEvent = false;
                }
            }
            catch { }

            if (BubbleEvent)
            {
                // The base close handler is reached only while no dialog thread is running.
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Runs after the close has gone through, so an established record that was never saved
        /// does not stay in the table.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // A record created only because this form opened with an empty table is deleted
                // again on close.
                if (base.CALLAZA_p_FormDataProcess.CALLAZA_p_RecordOnlyEstablished == true)
                {
                    base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(callaza_i_sUserTableName, base.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value);
                }
            }
            catch { }

            // The base handler runs even when the delete throws, because the catch above swallows
            // the exception.
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Fills the form from the settings select or establishes a new row, then sets up the
        /// licensed tabs, decrypts the passwords, and finally sets OK mode and clears the load
        /// flag.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                bool bIsVisible = false;
                string sFistVisibleItem = "";

                // All six toolbar flags are passed as false before any data is read.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // The data supply runs the select read at position 1. Its record count decides
                // below between establishing a row and loading row 0.
                base.CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastavenia);

                // With no settings row present, a new one is created and its key is stored in the
                // primary key item, so the first save updates that row.
                if (base.CALLAZA_p_FormDataSupply.CALLAZA_p_RecordCount == 0)
                {
                    string sPrimaryKeyValue = "";

                    // The establish call returns the new key through the out parameter. Both
                    // remaining arguments are passed as null.
                    CALLAZA.Base.Record.CALLAZA_RecordResult clsRecordResult = base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(callaza_i_sUserTableName, out sPrimaryKeyValue, null, null);

                    if (clsRecordResult.CALLAZA_p_IsError == false)
                    {
                        base.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = sPrimaryKeyValue;
                    }
                    else
                    {
                        // When establishing fails, the error is shown and loading goes on, and the
                        // primary key item keeps its previous value.
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                    }
                }
                else
                {
                    // Row 0 of the select is copied into the form items. A second row, if one
                    // existed, would not be shown.
                    base.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(0);
                }

                if (base.CALLAZA_p_SboForm.Selected == false)
                {
                    // The form is selected only when it is not already selected.
                    base.CALLAZA_p_SboForm.Select();
                }

                // Each module's tab is shown only if its licence allows it. The first shown tab,
                // in the order of these checks, is clicked at the end so its pane is the one
                // displayed.
                if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PLPR", CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                {
                    CALLAZA_p_Items["CALLAZA_FPLPR"].CALLAZA_p_SboItem.Visible = true;

                    bIsVisible = true;
                    sFistVisibleItem = (sFistVisibleItem == "") ? "CALLAZA_FPLPR" : sFistVisibleItem;

                    // These combos list field names from the configured selects. True picks the
                    // select variant stored in the C-suffixed fields, false picks the plain one.
                    CALLAZA_m_IsValidDocField((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CICPD").Specific, false);
                    CALLAZA_m_IsValidDocField((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CKS").Specific, false);
                    CALLAZA_m_IsValidDocField((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CSS").Specific, false);
                    CALLAZA_m_IsValidDocField((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CPOZ").Specific, true);
                    CALLAZA_m_IsValidDocField((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CKBPD").Specific, true);
                    CALLAZA_m_IsValidDocField((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CACPD").Specific, true);
                    CALLAZA_m_IsValidDocField((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CIBPD").Specific, true);

                    
                    // The 30-suffixed combos take their lists from the JDT1 selects. The first two
                    // use the plain select, and the rest use the C-suffixed one.
                    CALLAZA_m_IsValidJDT1Field((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CKS30").Specific, false);
                    CALLAZA_m_IsValidJDT1Field((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CSS30").Specific, false);
                    CALLAZA_m_IsValidJDT1Field((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CPOZ30").Specific, true);
                    CALLAZA_m_IsValidJDT1Field((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CKB30").Specific, true);
                    CALLAZA_m_IsValidJDT1Field((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CAC30").Specific, true);
                    CALLAZA_m_IsValidJDT1Field((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CIB30").Specific, true);
                    CALLAZA_m_IsValidJDT1Field((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CBP30").Specific, true);

                    // The 24-suffixed combos take their lists from the payment selects, with the
                    // same plain and C-suffixed split.
                    CALLAZA_m_IsValidPaymentField((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CKS24").Specific, false);
                    CALLAZA_m_IsValidPaymentField((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CSS24").Specific, false);
                    CALLAZA_m_IsValidPaymentField((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CPOZ24").Specific, true);
                    CALLAZA_m_IsValidPaymentField((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CKB24").Specific, true);
                    CALLAZA_m_IsValidPaymentField((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CAC24").Specific, true);
                    CALLAZA_m_IsValidPaymentField((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CIB24").Specific, true);
                    CALLAZA_m_IsValidPaymentField((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CBP24").Specific, true);
                }

                // The IMPD, HOTP, PREC and ZAP tabs follow the same pattern: make the tab visible,
                // note that a tab exists, and claim the first-tab slot if it is still empty.
                if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("IMPD", CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                {
                    CALLAZA_p_Items["CALLAZA_FIMPD"].CALLAZA_p_SboItem.Visible = true;

                    bIsVisible = true;
                    sFistVisibleItem = (sFistVisibleItem == "") ? "CALLAZA_FIMPD" : sFistVisibleItem;
                }

                if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("HOTP", CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                {
                    CALLAZA_p_Items["CALLAZA_FHOTP"].CALLAZA_p_SboItem.Visible = true;

                    bIsVisible = true;
                    sFistVisibleItem = (sFistVisibleItem == "") ? "CALLAZA_FHOTP" : sFistVisibleItem;
                }

                if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("ZAP", CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                {
                    CALLAZA_p_Items["CALLAZA_FZAP"].CALLAZA_p_SboItem.Visible = true;

                    bIsVisible = true;
                    sFistVisibleItem = (sFistVisibleItem == "") ? "CALLAZA_FZAP" : sFistVisibleItem;

                    // Report names are the files in the report directory with the directory and
                    // the extension removed. For example, a directory "C:\R\" and the file
                    // "C:\R\Pay.rpt" give "Pay". Replace removes every occurrence of those
                    // strings, not only the prefix and suffix. The same list fills both combos.
                    // Nothing is added when no report file exists.
                    string[] sFiles = Directory.GetFiles(CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath, "*" + CALLAZA_p_AddOn.CALLAZA_p_RptExtension);

                    // Directory.GetFiles above throws when the report directory does not exist.
                    // The catch at the end of this method rethrows, so the rest of the load,
                    // including OK mode and clearing the load flag, is skipped.
                    if (sFiles.Length > 0)
                    {
                        string sValue;

                        SAPbouiCOM.ComboBox sboComboI1 = CALLAZA_p_Items["CALLAZA_CRPTZ1"].CALLAZA_p_SboComboBox;
                        // Both report combos use value-only expansion, and each entry uses the
                        // same string for its value and its description.
                        sboComboI1.ExpandType = SAPbouiCOM.BoExpandType.et_ValueOnly;

                        foreach (string sI in sFiles)
                        {
                            sValue = sI.Replace(CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath, "").Replace(CALLAZA_p_AddOn.CALLAZA_p_RptExtension, "");
                            sboComboI1.ValidValues.Add(sValue, sValue);
                        }

                        SAPbouiCOM.ComboBox sboComboI2 = CALLAZA_p_Items["CALLAZA_CRPTZ2"].CALLAZA_p_SboComboBox;
                        sboComboI2.ExpandType = SAPbouiCOM.BoExpandType.et_ValueOnly;

                        foreach (string sI in sFiles)
                        {
                            sValue = sI.Replace(CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath, "").Replace(CALLAZA_p_AddOn.CALLAZA_p_RptExtension, "");
                            sboComboI2.ValidValues.Add(sValue, sValue);
                        }
                    }
                }

                if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PREC", CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                {
                    CALLAZA_p_Items["CALLAZA_FPREC"].CALLAZA_p_SboItem.Visible = true;

                    bIsVisible = true;
                    sFistVisibleItem = (sFistVisibleItem == "") ? "CALLAZA_FPREC" : sFistVisibleItem;
                }

                if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("FAKTOR", CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                {
                    CALLAZA_p_Items["CALLAZA_FFAKT"].CALLAZA_p_SboItem.Visible = true;

                    bIsVisible = true;
                    sFistVisibleItem = (sFistVisibleItem == "") ? "CALLAZA_FFAKT" : sFistVisibleItem;

                    // These choose-from-lists limit accounts to postable ones and groups to type
                    // C, and they require a payment method code. They are attached only when the
                    // factoring tab is licensed.
                    callaza_i_sboCFL_FPPAC = base.CALLAZA_m_SetCFL_Item(CALLAZA_p_SboForm, "CALLAZA_EFPPAC", "CALLAZA_CFL_FPPAC", "1", "AcctCode", SAPbouiCOM.BoConditionOperation.co_EQUAL, "Postable", "Y");
                    callaza_i_sboCFL_FOPAC = base.CALLAZA_m_SetCFL_Item(CALLAZA_p_SboForm, "CALLAZA_EFOPAC", "CALLAZA_CFL_FOPAC", "1", "AcctCode", SAPbouiCOM.BoConditionOperation.co_EQUAL, "Postable", "Y");
                    callaza_i_sboCFL_FSO = base.CALLAZA_m_SetCFL_Item(CALLAZA_p_SboForm, "CALLAZA_EFSO", "CALLAZA_CFL_FSO", "10", "GroupName", SAPbouiCOM.BoConditionOperation.co_EQUAL, "GroupType", "C");
                    // The payment method list uses a not-null condition on PayMethCod, and its
                    // value argument is empty.
                    callaza_i_sboCFL_FPM = base.CALLAZA_m_SetCFL_Item(CALLAZA_p_SboForm, "CALLAZA_EFPM", "CALLAZA_CFL_FPM", "147", "PayMethCod", SAPbouiCOM.BoConditionOperation.co_NOT_NULL, "");
                }

                // The tab frame is hidden when no module is licensed.
                base.CALLAZA_p_SboForm.Items.Item("CALLAZA_R0").Visible = bIsVisible;

                if (sFistVisibleItem != "")
                {
                    // Clicking the tab raises the item-pressed event, whose handler sets the pane
                    // level for that tab, so the displayed pane always matches the first licensed
                    // tab.
                    CALLAZA_p_Items[sFistVisibleItem].CALLAZA_p_SboItem.Click(SAPbouiCOM.BoCellClickType.ct_Regular);
                }

                // desifrovanie poloziek
                if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("HOTP", CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                {
                    // The password fields arrive encrypted from the table. Each decrypted value
                    // goes into both the field and its confirmation field, so an unchanged
                    // password passes the equality checks on save without being typed again.
                    string sQlqkovnicka1 = CALLAZA_p_Items["CALLAZA_ESQLP"].CALLAZA_p_ValueConverted;
                    // Each stored value passes through the global crypting helper with the key
                    // "A", and the result replaces the field's text.
                    sQlqkovnicka1 = CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", sQlqkovnicka1);
                    
                    CALLAZA_p_Items["CALLAZA_ESQLP"].CALLAZA_p_ValueConverted = sQlqkovnicka1;
                    CALLAZA_p_Items["CALLAZA_ESQLP1"].CALLAZA_p_ValueConverted = sQlqkovnicka1;

                    string sQlqkovnicka2 = CALLAZA_p_Items["CALLAZA_ESAPP"].CALLAZA_p_ValueConverted;
                    sQlqkovnicka2 = CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", sQlqkovnicka2);

                    CALLAZA_p_Items["CALLAZA_ESAPP"].CALLAZA_p_ValueConverted = sQlqkovnicka2;
                    CALLAZA_p_Items["CALLAZA_ESAPP1"].CALLAZA_p_ValueConverted = sQlqkovnicka2;
                }

                // Switching to OK mode must come after the decrypted passwords are written, so
                // that loading them does not leave the form in update mode. The load flag is
                // cleared only after that, so the field checks in the validate handler stay quiet
                // while the form is being filled.
                base.CALLAZA_m_ModeOk();

                callaza_i_bLoad = false;
            }
            catch (Exception ex)
            {
                // Any exception from the load is rethrown to the form load event and stops the
                // base load handler from running.
                throw ex;
            }
        }

        /// <summary>
        /// Returns true only when the mandatory-item test, the field validation and the record
        /// update all succeed. It runs mandatory test, validation, encryption, update, reload and
        /// settings refresh, in that order.
        /// </summary>
        private bool CALLAZA_m_AktualizujNastavenie()
        {
            bool bEstablished = false;

            try
            {
                string sMessage = "";

                // The mandatory-item test fills sMessage. The message is shown only when the test
                // fails, at the end of this method.
                if (base.CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out sMessage) == true)
                {
                    // The validation shows its own messages, so a false result here returns false
                    // with no further message.
                    if (CALLAZA_m_ValidateNastavenie() == true)
                    {
                        // sifrovanie
                        if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("HOTP", CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                        {
                            base.CALLAZA_p_AdditiveValues.Clear();

                            // Both passwords are encrypted here and written through the additive
                            // values, so the table never receives the plain text held in the edit
                            // fields. The list is cleared first so values from an earlier save
                            // attempt are not written twice.
                            base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_SQLP", callaza_i_sUserTableName, "U_WELRILIO_SQLP", CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_EncryptDataG("A", CALLAZA_p_Items["CALLAZA_ESQLP"].CALLAZA_p_ValueConverted));
                            base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_SAPP", callaza_i_sUserTableName, "U_WELRILIO_SAPP", CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_EncryptDataG("A", CALLAZA_p_Items["CALLAZA_ESAPP"].CALLAZA_p_ValueConverted));
                        }

                        // Only items marked as changed are sent, together with the additive
                        // values. This is why every event handler sets the value-changed flag.
                        CALLAZA.Base.Record.CALLAZA_RecordResult clsRecordResult = base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted, CALLAZA_p_ItemsChanged, CALLAZA_p_AdditiveValues);

                        // bEstablished follows the update result alone. Everything after this
                        // point either confirms a successful save or reports a failed one.
                        if (clsRecordResult.CALLAZA_p_IsError == false)
                        {
                            bEstablished = true;

                            // User reports are handled again only when the output folder changed
                            // and the update succeeded.
                            if (CALLAZA_p_Items["CALLAZA_EOUT"].CALLAZA_p_ValueChanged)
                            {
                                CALLAZA_p_AddOn.CALLAZA_m_HandleUserReports();
                            }
                        }
                        else
                        {
                            bEstablished = false;
                            // The database error text is shown as it is, and the false result
                            // cancels the button press.
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                        }

                        // After a successful update the data is reloaded from the database, so the
                        // form shows what is actually stored; a failed update keeps the entered
                        // values. The add-on settings are read again so other forms use the new
                        // values.
                        if (bEstablished)
                        {
                            CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();
                        
                            CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(0);

                            if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("HOTP", CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                            {
                                // The reload writes the stored, encrypted passwords back into the
                                // fields, so both are decrypted again and copied into the
                                // confirmation fields. Saving again then passes the equality
                                // checks.
                                string sQlqkovnicka1 = CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", CALLAZA_p_Items["CALLAZA_ESQLP"].CALLAZA_p_ValueConverted);

                                CALLAZA_p_Items["CALLAZA_ESQLP"].CALLAZA_p_ValueConverted = sQlqkovnicka1;
                                CALLAZA_p_Items["CALLAZA_ESQLP1"].CALLAZA_p_ValueConverted = sQlqkovnicka1;

                                string sQlqkovnicka2 = CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", CALLAZA_p_Items["CALLAZA_ESAPP"].CALLAZA_p_ValueConverted);

                                CALLAZA_p_Items["CALLAZA_ESAPP"].CALLAZA_p_ValueConverted = sQlqkovnicka2;
                                CALLAZA_p_Items["CALLAZA_ESAPP1"].CALLAZA_p_ValueConverted = sQlqkovnicka2;
                            }

                            // An exception thrown from here or from the refresh lands in the catch
                            // below after bEstablished is already true. The message is shown and
                            // the method still returns true.
                            CALLAZA_p_Bussiness.m_GetAddOnSettings();
                        }
                    }
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sMessage, 1, "", "", "");
                }
            }
            catch (Exception ex)
            {
                // Exceptions from any step are shown as a message box. The return value is
                // whatever bEstablished held when the exception was thrown.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }

            return bEstablished;
        }

        /// <summary>
        /// Checks the rules for each licensed module and combines the results with AND. Every
        /// failure shows its own message, and a form refresh follows a failed password check.
        /// </summary>
        private bool CALLAZA_m_ValidateNastavenie()
        {
            bool bValidated = true;

            try
            {
                if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PLPR", CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                {
                    bool bLocalValidated = true;

                    string sEAVI1 = CALLAZA_p_Items["CALLAZA_EAVI1"].CALLAZA_p_ValueConverted;
                    string sEAVI2 = CALLAZA_p_Items["CALLAZA_EAVI2"].CALLAZA_p_ValueConverted;
                    string sEAVI = CALLAZA_p_Items["CALLAZA_EAVI"].CALLAZA_p_ValueConverted;

                    // The range check runs only when at least one bound is filled. An empty bound
                    // counts as 0, so 5 and 3 are rejected while an empty lower bound with 3 is
                    // accepted.
                    if ((sEAVI1 != "") || (sEAVI2 != ""))
                    {
                        int iEAVI1 = 0;
                        int iEAVI2 = 0;

                        // The bounds are parsed only when filled. With "10" and "" the upper bound
                        // counts as 0, which is less than 10, so the pair is rejected.
                        if (sEAVI1 != "") { iEAVI1 = base.CALLAZA_m_ParseInt(sEAVI1); }
                        if (sEAVI2 != "") { iEAVI2 = base.CALLAZA_m_ParseInt(sEAVI2); }
                        if (sEAVI != "") { base.CALLAZA_m_ParseInt(sEAVI); }

                        if (iEAVI2 < iEAVI1)
                        {
                            bLocalValidated = false;

                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ValidateNastavenie_07");

                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                    }

                    // The result of each licensed module's checks is combined, so any single
                    // failure blocks the save.
                    bValidated &= bLocalValidated;
                }

                // The checks stop at the first failure, each with its own message: SQL user, SQL
                // confirmation present, SQL passwords equal, SAP user, SAP password present, SAP
                // passwords equal.
                if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("HOTP", CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                {
                    bool bLocalValidated = true;

                    // The SQL user must be non-empty before any password is looked at.
                    bLocalValidated &= (CALLAZA_p_Items["CALLAZA_ESQLU"].CALLAZA_p_ValueConverted != "");

                    if (bLocalValidated)
                    {
                        string sESQLP = CALLAZA_p_Items["CALLAZA_ESQLP"].CALLAZA_p_ValueConverted;
                        string sESQLP1 = CALLAZA_p_Items["CALLAZA_ESQLP1"].CALLAZA_p_ValueConverted;

                        // For the SQL pair, the confirmation must be non-empty, and the equality
                        // test below then forces the main field to be non-empty as well.
                        bLocalValidated &= (sESQLP1.Length > 0);

                        if (bLocalValidated)
                        {
                            bLocalValidated &= (sESQLP1 == sESQLP);

                            if (!bLocalValidated)
                            {
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ValidateNastavenie_05");

                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                        }
                        else
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ValidateNastavenie_03");

                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ValidateNastavenie_01");

                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }

                    // The SAP checks run only when every SQL check passed, so at most one password
                    // message is shown per save.
                    if (bLocalValidated)
                    {
                        bLocalValidated &= (CALLAZA_p_Items["CALLAZA_ESAPU"].CALLAZA_p_ValueConverted != "");

                        if (bLocalValidated)
                        {
                            string sESAPP = CALLAZA_p_Items["CALLAZA_ESAPP"].CALLAZA_p_ValueConverted;
                            string sESAPP1 = CALLAZA_p_Items["CALLAZA_ESAPP1"].CALLAZA_p_ValueConverted;

                            // For the SAP pair, the main field must be non-empty, and the equality
                            // test then forces the confirmation to be non-empty as well.
                            bLocalValidated &= (sESAPP.Length > 0);

                            if (bLocalValidated)
                            {
                                bLocalValidated &= (sESAPP1 == sESAPP);

                                if (!bLocalValidated)
                                {
                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ValidateNastavenie_06");

                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }
                            }
                            else
                            {
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ValidateNastavenie_04");

                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                        }
                        else
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ValidateNastavenie_02");

                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                    }

                    // The form is refreshed after a failed check so the fields show their current
                    // state.
                    if (!bLocalValidated)
                    {
                        CALLAZA_p_SboForm.Update();
                    }

                    bValidated &= bLocalValidated;
                }
            }
            catch (Exception ex)
            {
                // A rethrown exception reaches the save routine's catch, which shows its message
                // and returns false.
                throw ex;
            }
            return bValidated;
        }



        /// <summary>
        /// Starts the import folder dialog on a background thread and returns at once. The thread
        /// writes the chosen path into the form by itself.
        /// </summary>
        private void CALLAZA_m_GetFolder()
        {
            try
            {
                // The folder dialog runs on its own STA thread, because Windows Forms dialogs need
                // a single-threaded apartment.
                Thread thrd = new Thread(new ThreadStart(CALLAZA_m_ThreadGetFolder));
                thrd.SetApartmentState(ApartmentState.STA);
                // Once Start returns, the pressed handler goes on while the dialog is open, and
                // the form's close is blocked by the thread flag.
                thrd.Start();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Runs on the dialog thread. It sets the busy flag, shows the folder dialog with a
        /// localized caption, and writes any chosen path into the import field.
        /// </summary>
        private void CALLAZA_m_ThreadGetFolder()
        {
            try
            {
                // The flag is raised for the whole life of the dialog and cleared in finally, even
                // when an error occurs. While it is set, the form cannot be closed.
                callaza_i_bThread = true;

                // The dialog caption comes from the language resources for this form under the key
                // CALLAZA_m_ThreadGetFolder_01.
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ThreadGetFolder_01");

                string sSelectedPath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_m_FolderBrowserDialog(Environment.SpecialFolder.Desktop, callaza_i_sErrMsg);

                // A cancelled dialog returns an empty path, which leaves the field and the form
                // mode unchanged.
                if (sSelectedPath != "")
                {
                    // The path is written through the business helper into CALLAZA_EIMPDP, and the
                    // form then moves to update mode so the new folder can be saved.
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EIMPDP", sSelectedPath);

                    CALLAZA_m_ModeUpdate();
                }
            }
            catch (Exception ex)
            {
                // Errors on this thread cannot reach the event handler that started it, so they
                // are shown here, prefixed with the form name and the method name.
                base.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadGetFolder :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // The flag is cleared on every path out of the method, so the form can be closed
                // again once the dialog is gone.
                callaza_i_bThread = false;
            }
        }

        /// <summary>
        /// Starts the output folder dialog on its own STA thread, in the same way as the import
        /// dialog, and returns immediately.
        /// </summary>
        private void CALLAZA_m_SetFolder()
        {
            try
            {
                Thread thrd = new Thread(new ThreadStart(CALLAZA_m_ThreadSetFolder));
                thrd.SetApartmentState(ApartmentState.STA);
                thrd.Start();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Runs on the dialog thread. It holds the same busy flag as the import dialog, and it
        /// writes the result into the output path field.
        /// </summary>
        private void CALLAZA_m_ThreadSetFolder()
        {
            try
            {
                callaza_i_bThread = true;

                // The label text of the output field is used as the dialog caption. The returned
                // path is written even when it is empty.
                string sSelectedPath = CALLAZA_p_AddOn.CALLAZA_m_FolderBrowserDialog(Environment.SpecialFolder.Desktop, CALLAZA_p_Items["CALLAZA_LOUT"].CALLAZA_p_SboStaticText.Caption);

                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOUT", sSelectedPath);
            }
            catch (Exception ex)
            {
                // Errors are shown directly from this thread, with the form name and the method
                // name as prefix.
                base.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSetFolder :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // Clearing the flag in finally re-enables closing the form, whatever the dialog
                // returned.
                callaza_i_bThread = false;
            }
        }

        /// <summary>
        /// Fills the given combo with the field names from the document select, choosing the plain
        /// or the C-suffixed select.
        /// </summary>
        private bool CALLAZA_m_IsValidDocField(SAPbouiCOM.ComboBox callaza_a_sboComboBox, bool a_bChar)
        {
            bool bIsValidCab = false;

            try
            {
                base.CALLAZA_m_SetItemValidValuesDB(callaza_a_sboComboBox, a_bChar ? callaza_i_sSelectDocFieldNameC : callaza_i_sSelectDocFieldName, true);
            }
            catch (Exception ex)
            {
                // An exception while filling the combo leaves this method and goes through the
                // load routine's rethrow, which stops the rest of the form load.
                throw ex;
            }

            return bIsValidCab;
        }

        /// <summary>
        /// Fills the given combo with the field names from the JDT1 select, choosing the plain or
        /// the C-suffixed select.
        /// </summary>
        private bool CALLAZA_m_IsValidJDT1Field(SAPbouiCOM.ComboBox callaza_a_sboComboBox, bool a_bChar)
        {
            bool bIsValidCab = false;

            try
            {
                // The boolean picks between the two JDT1 selects read at positions 3 and 5 in the
                // constructor.
                base.CALLAZA_m_SetItemValidValuesDB(callaza_a_sboComboBox, a_bChar ? callaza_i_sSelectJDT1FieldNameC : callaza_i_sSelectJDT1FieldName, true);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return bIsValidCab;
        }

        /// <summary>
        /// Fills the given combo with the field names from the payment select, choosing the plain
        /// or the C-suffixed select.
        /// </summary>
        private bool CALLAZA_m_IsValidPaymentField(SAPbouiCOM.ComboBox callaza_a_sboComboBox, bool a_bChar)
        {
            bool bIsValidCab = false;

            try
            {
                // The boolean picks between the two payment selects read at positions 6 and 7 in
                // the constructor.
                base.CALLAZA_m_SetItemValidValuesDB(callaza_a_sboComboBox, a_bChar ? callaza_i_sSelectPaymentFieldNameC : callaza_i_sSelectPaymentFieldName, true);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return bIsValidCab;
        }

    }
}
