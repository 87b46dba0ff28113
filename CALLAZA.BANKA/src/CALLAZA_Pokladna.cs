/*
 * Turns the incoming-payment form (type 170) and the outgoing-payment form (type 426) into
 * cash-desk receipt and expense forms, and handles their UI events. CALLAZA_m_PokladnaInit fills
 * static fields with the add-on, the desk and operation tables, the dimension settings and the SQL
 * templates. Every handler reads these fields, so init must run first, and all open forms share
 * one desk, one direction and one set of flags. The load handlers add the desk items, bind the
 * desk code, show currency and balance, and choose a series. The click, lost-focus and combo
 * handlers then fill matrix rows from cash operations, which are looked up with a fallback to desk
 * "*". Rounding, record moves and balance queries work by putting values into callaza_parameter
 * placeholders in the SQL templates.
 */
using System;
using System.Collections;
using System.Data;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using SAPbouiCOM;
using DataTable = System.Data.DataTable;
namespace CALLAZA.BANKA
{
    public partial class CALLAZA_Pokladna
    {
        /// <summary>
        /// Form name used as the lookup key for every localized message and caption that this class
        /// fetches through CALLAZA_Lang.
        /// </summary>
        private static string callaza_i_sFormName = "CALLAZA_FVPOKL";
        /// <summary>
        /// Shared scratch string for message text. Several handlers also use it to hold the receipt
        /// or expense title prefix just before setting the form title, so its content is only
        /// meaningful right after it is assigned.
        /// </summary>
        private static string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// Set by CALLAZA_m_PokladnaInit. Only the payment-means handler checks it for null. Every
        /// other handler dereferences it directly, so they rely on init having run.
        /// </summary>
        private static CALLAZA_AddOn callaza_i_clsAddOn;



        /// <summary>
        /// Desk code given to init. It goes into the operation, record-move and load queries, and
        /// it is the code the load handlers write onto a new form.
        /// </summary>
        private static string callaza_i_sKodPokladny;
        /// <summary>
        /// Desk table. Code here reads the columns KodPOkladny, Mena, MenaPokladny,
        /// ZustatekVPokladne, UcetPokladny, PrefixPrijem, PrefixVydej, UcetZaokrouhleniPrijem,
        /// UcetZaokrouhleniVydej, ZpusobZaokrouhledni and ZaokrouhlitNa.
        /// </summary>
        private static DataTable callaza_i_dtCiselnikPokladen;
        /// <summary>
        /// Current desk row, shared by all forms. The load handlers and the payment-means handler
        /// overwrite it. Series selection and rounding read their prefixes, rounding settings and
        /// accounts from it, so it must already point at the right desk when those run.
        /// </summary>
        private static DataRow callaza_i_drCiselnikPokladen;
        /// <summary>
        /// Operation table. Rows are matched on KodPOkladniOperace, on KodPOkladny (a real desk or
        /// "*"), and on TypPokladniOperace compared with the PokladnaPohyb name "P" or "V".
        /// </summary>
        private static DataTable callaza_i_dtPokladniOperace;


        /// <summary>
        /// Direction of the form prepared most recently: P from the 170 load, V from the 426 load.
        /// Row filling, rounding and series selection take it from here, not from the event's own
        /// form type.
        /// </summary>
        private static PokladnaPohyb POKLADNA_POHYB;
        /// <summary>
        /// Because the flag is static, setting it on one form also affects the next Add on any
        /// other cash-desk form, until button "1" or "2" is pressed somewhere.
        /// </summary>
        private static Boolean callaza_i_bF146_196OK = false;
        /// <summary>
        /// Localized title prefixes for the receipt and expense forms. The desk code is appended to
        /// form a title such as the prefix followed by "K1".
        /// </summary>
        private static string callaza_i_sTitlePrijem = "";
        private static string callaza_i_sTitleVydaj = "";
        /// <summary>
        /// Account column ID in matrix "71", set at init. The click handler reacts only to this
        /// column. Default and rounding accounts are written into it.
        /// </summary>
        private static string callaza_i_sColAccount = "";
        /// <summary>
        /// Due date of item "121", saved before Ctrl+Y is sent and compared afterwards. It is
        /// static, so it holds only the value of the last Add press.
        /// </summary>
        private static string callaza_i_sDocDueDate = "";
        /// <summary>
        /// Matrix column that receives the distribution-rule code when an operation fills a row. It
        /// is chosen once at init from the dimension settings.
        /// </summary>
        private static string callaza_i_sColOcrCode = "";
        /// <summary>
        /// Multi-dimension switch. Only "Y" enables the per-dimension handling. Together with the
        /// style ("S" or "U") it chooses how distribution rules are written.
        /// </summary>
        private static string callaza_i_sUseMltDims = "";
        private static string callaza_i_sMDStyle = "";
        /// <summary>
        /// Keys "2" to "5" mark the active dimensions. Init replaces this table with the caller's,
        /// so the empty default only matters before init has run.
        /// </summary>
        private static Hashtable callaza_i_htActiveDim = new Hashtable();

        /// <summary>
        /// Decimal places for document totals, parsed at init from the TotalsAccuracy admin
        /// setting. Every rounding result is finally rounded to this many places.
        /// </summary>
        private static int callaza_i_iSumDec = 0;
        /// <summary>
        /// True while a row delete is in progress in add mode. It is set on the before-action and
        /// cleared on the after-action of the delete menu event.
        /// </summary>
        private static Boolean callaza_i_bRowDelete = false;

        #region SQL Select
        
        /// <summary>
        /// SQL templates loaded by number at init. Their callaza_parameterN markers are replaced
        /// with string.Replace before each query. This one returns MenaPokladny and
        /// ZustatekVPokladne for a desk account, using the local currency and the segment
        /// separator.
        /// </summary>
        private static string callaza_i_sSelectMenaZost = "";
        /// <summary>
        /// Operations offered in combo "cmKPoklO". The markers take the direction name, the desk
        /// code, the chosen currency with quotes doubled, and the segment separator.
        /// </summary>
        private static string callaza_i_sSelectPoklOperVV = "";
        /// <summary>
        /// Returns the period indicator for a document date. Series selection uses it together with
        /// the desk prefix.
        /// </summary>
        private static string callaza_i_sSelectIndicator = "";
        /// <summary>
        /// Returns the series, with columns Series and SeriesName, for a prefix and an indicator.
        /// Only the first row is used.
        /// </summary>
        private static string callaza_i_sSelectSeries = "";
        /// <summary>
        /// Returns the currency of a rounding account. Rounding compares it with the document
        /// currency or "##".
        /// </summary>
        private static string callaza_i_sSelectPoklUcetZaokr = "";
        private static string callaza_i_sSelectSetPrintOnAdd = "";
        /// <summary>
        /// Templates for the first, previous, next and last record moves. callaza_parameter0 takes
        /// ORCT or OVPM, callaza_parameter1 takes the desk code, and the previous and next
        /// templates also take the current number in callaza_parameter2.
        /// </summary>
        private static string callaza_i_sSelectDocNumF = "";
        private static string callaza_i_sSelectDocNumP = "";
        private static string callaza_i_sSelectDocNumN = "";
        private static string callaza_i_sSelectDocNumL = "";

        #endregion

        /// <summary>
        /// Must run before any handler. It stores the desk code, the desk and operation tables and
        /// the dimension settings in static fields shared by all open payment forms. It also loads
        /// the SQL texts: numbers 102, 104 and 108 are used with account segmentation and 101, 103
        /// and 107 without. The account column is "1" with segmentation and "8" without.
        /// </summary>
        public static void CALLAZA_m_PokladnaInit(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sKodPokladny, DataTable callaza_a_dtCiselnikPokladen, DataTable callaza_a_dtPokladniOperace, string a_sUseMltDims, string a_sMDStyle, Hashtable a_htActiveDim)
        {
            // Everything below reads the add-on, so it is stored first. The SQL file name comes
            // from the add-on's current form, which must therefore be set when init is called.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            callaza_i_sKodPokladny = callaza_a_sKodPokladny;
            callaza_i_dtCiselnikPokladen = callaza_a_dtCiselnikPokladen;
            callaza_i_dtPokladniOperace = callaza_a_dtPokladniOperace;
            callaza_i_sUseMltDims = a_sUseMltDims;
            callaza_i_sMDStyle = a_sMDStyle;
            callaza_i_htActiveDim = a_htActiveDim;

            // With segmentation the account column is "1" and templates 102, 104 and 108 are
            // loaded. Without it the column is "8" and templates 101, 103 and 107 are loaded. The
            // three queries that touch accounts differ between the two cases.
            if (callaza_i_clsAddOn.CALLAZA_p_EnableAccountSegmentation == true)
            {
                callaza_i_sColAccount = "1";
                callaza_i_sSelectMenaZost = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsAddOn.CALLAZA_p_CurrentForm.CALLAZA_p_SqlSourceFileName, 102);
                callaza_i_sSelectPoklOperVV = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsAddOn.CALLAZA_p_CurrentForm.CALLAZA_p_SqlSourceFileName, 104);
                callaza_i_sSelectPoklUcetZaokr = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsAddOn.CALLAZA_p_CurrentForm.CALLAZA_p_SqlSourceFileName, 108);
            }
            else
            {
                callaza_i_sColAccount = "8";
                callaza_i_sSelectMenaZost = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsAddOn.CALLAZA_p_CurrentForm.CALLAZA_p_SqlSourceFileName, 101);
                callaza_i_sSelectPoklOperVV = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsAddOn.CALLAZA_p_CurrentForm.CALLAZA_p_SqlSourceFileName, 103);
                callaza_i_sSelectPoklUcetZaokr = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsAddOn.CALLAZA_p_CurrentForm.CALLAZA_p_SqlSourceFileName, 107);
            }

            // Both conditions must hold to get "10000044". Example: UseMltDims "N" with style "U"
            // still gives "10000012", and so does "Y" with style "S".
            callaza_i_sColOcrCode = (a_sUseMltDims == "Y" && a_sMDStyle == "U") ? "10000044" : "10000012";

            // The indicator, series, print and record-move templates are the same whether or not
            // segmentation is enabled.
            callaza_i_sSelectIndicator = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsAddOn.CALLAZA_p_CurrentForm.CALLAZA_p_SqlSourceFileName, 105);
            callaza_i_sSelectSeries = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsAddOn.CALLAZA_p_CurrentForm.CALLAZA_p_SqlSourceFileName, 106);
            callaza_i_sSelectSetPrintOnAdd = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsAddOn.CALLAZA_p_CurrentForm.CALLAZA_p_SqlSourceFileName, 109);
            callaza_i_sSelectDocNumF = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsAddOn.CALLAZA_p_CurrentForm.CALLAZA_p_SqlSourceFileName, 121);
            callaza_i_sSelectDocNumP = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsAddOn.CALLAZA_p_CurrentForm.CALLAZA_p_SqlSourceFileName, 122);
            callaza_i_sSelectDocNumN = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsAddOn.CALLAZA_p_CurrentForm.CALLAZA_p_SqlSourceFileName, 123);
            callaza_i_sSelectDocNumL = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsAddOn.CALLAZA_p_CurrentForm.CALLAZA_p_SqlSourceFileName, 124);

            // The titles are fetched once here, so a later change of language is not reflected in
            // forms opened afterwards.
            callaza_i_sTitlePrijem = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_PokladnaInit_01");
            callaza_i_sTitleVydaj = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_PokladnaInit_02");

            string loc_sTotalsAccuracy = "";

            // The setting comes back through the ref argument. It replaces the empty local only if
            // the lookup fills it.
            callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref loc_sTotalsAccuracy);

            // TotalsAccuracy must be an integer string. A non-numeric value makes int.Parse throw
            // and stops the initialisation.
            callaza_i_iSumDec = int.Parse(loc_sTotalsAccuracy);
        }

        /// <summary>
        /// Sets the row-delete flag for the duration of a row delete in add mode. This keeps the
        /// click handler from pre-filling a row while it is being removed.
        /// </summary>
        public static void CALLAZA_m_HandleFormPokladna_RowDelete(ref Form callaza_a_sboForm, ref MenuEvent pVal)
        {
            // In other form modes the flag is left as it was, so a delete outside add mode neither
            // sets nor clears it.
            if (callaza_a_sboForm.Mode == BoFormMode.fm_ADD_MODE)
            {
                // Between the before-action and the after-action,
                // CALLAZA_m_HandleFormPokladna_ClickT sees the flag as true and skips pre-filling
                // the row that is being removed.
                if (pVal.BeforeAction == true)
                {
                    callaza_i_bRowDelete = true;
                }
                else
                {
                    callaza_i_bRowDelete = false;
                }
            }
        }

        /// <summary>
        /// Turns a newly opened receipt form (170) into a cash-desk receipt, but only once per
        /// activation of the caller. ActivatedP is cleared so that later load events do not add the
        /// items again. If the desk code is not found in the desk table, the form is left
        /// unchanged.
        /// </summary>
        public static void CALLAZA_m_HandleFormPokladna170_LoadF(ItemEvent pVal, CALLAZA_Form callaza_a_clsCallerForm)
        {
            // Only a caller of type CALLAZA_FVPOKL can trigger the setup, because the handler
            // needs its activation flags. Any other caller, or none, leaves the 170 form
            // unchanged.
            if (callaza_a_clsCallerForm != null && callaza_a_clsCallerForm.CALLAZA_p_FormName == "CALLAZA_FVPOKL")
            {
                CALLAZA_FVPOKL callaza_loc_clsCallerForm = (CALLAZA_FVPOKL)callaza_a_clsCallerForm;

                // ActivatedP is set by the caller, and also by the expense form's KL_Prijem button
                // in CALLAZA_m_HandleFormPokladna_ItemPressedF. It acts as a one-shot request to
                // prepare the next receipt form.
                if (callaza_loc_clsCallerForm.CALLAZA_p_ActivatedP == true)
                {
                    // The desk code is copied once, so every item below uses the same code even if
                    // the static field changes during the setup.
                    string callaza_loc_sKodPokladny = callaza_i_sKodPokladny;
                    // The flags change before the try block. If the setup throws, ActivatedP stays
                    // false and the next load does not retry.
                    callaza_loc_clsCallerForm.CALLAZA_p_SelectedP = true;
                    callaza_loc_clsCallerForm.CALLAZA_p_ActivatedP = false;
                    try
                    {
                        // An empty desk table skips the whole setup without a message.
                        if (callaza_i_dtCiselnikPokladen.Rows.Count > 0)
                        {
                            // DataTable.Select takes a filter expression built from the code. If
                            // more than one row matches, the first one wins.
                            DataRow[] loc_drCisPokl = callaza_i_dtCiselnikPokladen.Select("KodPOkladny='" + callaza_loc_sKodPokladny + "'");
                            if (loc_drCisPokl.Length > 0)
                            {
                                callaza_i_drCiselnikPokladen = loc_drCisPokl[0];

                                SAPbouiCOM.Form loc_sboForm;
                                // The form is taken from the event's FormUID, so the items are
                                // added to the form that fired the load.
                                loc_sboForm = callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

                                Item loc_sboT, loc_sboE, loc_sboItm, loc_sboZusMen;

                                // Label "sTextPokl" heads the desk field, and the edit "ePokl"
                                // below it holds the code that is saved with the document.
                                loc_sboT = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(loc_sboForm, "sTextPokl", BoFormItemTypes.it_STATIC, 100, 376, 107, 14, "sTypPokl", true, false, 0, 0);
                                loc_sboT.Specific.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleFormPokladna170_LoadF_01");


                                loc_sboE = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(loc_sboForm, "ePokl", BoFormItemTypes.it_EDIT, 118, 1503, 91, 14, "sPokl", true, true, 0, 0);

                                SAPbouiCOM.UserDataSource loc_clsUserDS;
                                SAPbouiCOM.EditText loc_sboEdit;

                                loc_sboEdit = loc_sboE.Specific;
                                // The edit is bound to the user field U_WELRILIO_Pokl, so the desk
                                // code is saved with the document.
                                loc_sboEdit.DataBind.SetBound(true, "ORCT", "U_WELRILIO_Pokl");
                                // The code written here is later overwritten from label "sTypPokl"
                                // by SetValueOnOFormBeforeSave, so the label is the value that is
                                // finally saved.
                                loc_sboEdit.Value = callaza_loc_sKodPokladny;

                                // Tab item "57" gets a localized caption. The expense setup does
                                // the same with item "56".
                                loc_sboItm = loc_sboForm.Items.Item("57");
                                loc_sboForm.Items.Item("57").Specific.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleFormPokladna170_LoadF_02");

                                // Label "sTypPokl" shows the desk code. GetKodPokladnyOnForm,
                                // SetValueOnOFormBeforeSave, WritePoklOperaceToMatrixRow and
                                // GetSelectedVychoziPokladniOperaceOnForm all read the desk back
                                // from this label, so it must exist before any of them run.
                                loc_sboE = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(loc_sboForm, "sTypPokl", BoFormItemTypes.it_STATIC, 100, 1503, 91, 14, "sPokl", true, true, 0, 0);
                                loc_sboForm.Items.Item("sTypPokl").Specific.Caption = callaza_loc_sKodPokladny;

                                loc_sboItm = loc_sboForm.Items.Item("58");
                                // Button "KL_Vydej" sits 30 units below tab "58" and has its
                                // width. Pressing it closes this form and asks the caller to
                                // prepare an expense form next.
                                loc_sboT = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(loc_sboForm, "KL_Vydej", BoFormItemTypes.it_BUTTON, loc_sboItm.Top + 30, loc_sboItm.Left, loc_sboItm.Width, 18, "", true, true, 0, 0);
                                loc_sboT.Specific.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleFormPokladna170_LoadF_03");

                                // Label "stKPoklO" and combo "cmKPoklO" take the left position and
                                // size of items "73" and "74" at top 98. The combo is filled by
                                // the currency combo handler and read as the default operation.
                                loc_sboT = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(loc_sboForm, "stKPoklO", BoFormItemTypes.it_STATIC, 98, loc_sboForm.Items.Item("73").Left, loc_sboForm.Items.Item("73").Width, loc_sboForm.Items.Item("73").Height, "", true, true, 4, 5);
                                loc_sboT.Specific.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleFormPokladna170_LoadF_04");


                                loc_sboItm = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(loc_sboForm, "cmKPoklO", BoFormItemTypes.it_COMBO_BOX, 98, loc_sboForm.Items.Item("74").Left, loc_sboForm.Items.Item("74").Width, loc_sboForm.Items.Item("74").Height, "", true, true, 4, 5);

                                // Button "btZaokr" sits level with button "1", 5 units from the
                                // right edge. Example: with ClientWidth 600 its Left is 600 - 100
                                // - 5 = 495.
                                loc_sboT = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(loc_sboForm, "btZaokr", BoFormItemTypes.it_BUTTON, loc_sboForm.Items.Item("1").Top, (loc_sboForm.ClientWidth - 100 - 5), 100, loc_sboForm.Items.Item("1").Height, "", true, true, 4, 5);
                                loc_sboT.Specific.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleFormPokladna170_LoadF_05");




                                // Label "stMenPokl" goes 15 units below item "73". The currency
                                // edits added below are linked to it.
                                loc_sboItm = loc_sboForm.Items.Item("73");
                                loc_sboT = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(loc_sboForm, "stMenPokl", BoFormItemTypes.it_STATIC, loc_sboItm.Top + 15, loc_sboItm.Left, loc_sboItm.Width, loc_sboItm.Height, "", true, true, 0, 0);
                                loc_sboT.Specific.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleFormPokladna170_LoadF_06");

                                // The desk row is reloaded from the code shown in "sTypPokl". It
                                // must be set before the balance and currency fields below are
                                // filled from it.
                                callaza_i_drCiselnikPokladen = GetKodPokladnyOnForm(pVal.FormUID);

                                // Edit "edMena" sits 15 units below item "74" and shows the desk's
                                // Mena column from the refreshed desk row.
                                loc_sboItm = loc_sboForm.Items.Item("74");
                                loc_sboE = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(loc_sboForm, "edMena", BoFormItemTypes.it_EDIT, loc_sboItm.Top + 15, loc_sboItm.Left, loc_sboItm.Width, loc_sboItm.Height, "stMenPokl", false, true, 0, 0);

                                SAPbouiCOM.EditText loc_sboEdt;
                                loc_sboEdt = loc_sboE.Specific;
                                loc_sboEdt.Value = callaza_i_drCiselnikPokladen["Mena"].ToString();




                                loc_sboItm = loc_sboForm.Items.Item("74");
                                // Label "stZusPokl" goes 30 units below item "74", at a fixed left
                                // of 5 and a width of 120.
                                loc_sboZusMen = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(loc_sboForm, "stZusPokl", BoFormItemTypes.it_STATIC, loc_sboItm.Top + 30, 5, 120, loc_sboItm.Height, "", true, true, 0, 0);
                                loc_sboZusMen.Specific.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleFormPokladna170_LoadF_07");

                                // Refreshes MenaPokladny and ZustatekVPokladne in the shared desk
                                // row from the balance query. This happens before the balance and
                                // cash-currency fields below read those columns.
                                ReloadMenaAndZustatekPokladny(ref callaza_i_drCiselnikPokladen);

                                // Edit "edZusvPokl" holds the balance and is right-justified.
                                loc_sboE = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(loc_sboForm, "edZusvPokl", BoFormItemTypes.it_EDIT, loc_sboItm.Top + 30, loc_sboItm.Left, loc_sboItm.Width, loc_sboItm.Height, "stZusPokl", false, true, 0, 0);
                                loc_sboE.RightJustified = true;
                                loc_sboEdt = loc_sboE.Specific;
                                // The balance uses a SUM-type user data source so it is shown as
                                // an amount. Adding "UDZusPkl" a second time on the same form
                                // would fail, so this runs once per form.
                                loc_clsUserDS = loc_sboForm.DataSources.UserDataSources.Add("UDZusPkl", SAPbouiCOM.BoDataType.dt_SUM, 16);

                                loc_sboEdt.DataBind.SetBound(true, "", "UDZusPkl");
                                // ValueEx takes the balance as text from the refreshed desk row.
                                loc_clsUserDS.ValueEx = callaza_i_drCiselnikPokladen["ZustatekVPokladne"].ToString();

                                // Edit "edMenPokl" is placed 5 units to the right of the balance
                                // edit and is as wide as "edMena". Example: with a balance edit at
                                // Left 200 and Width 80, its Left is 285.
                                loc_sboItm = loc_sboForm.Items.Item("edZusvPokl");
                                loc_sboE = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(loc_sboForm, "edMenPokl", BoFormItemTypes.it_EDIT, loc_sboItm.Top, loc_sboItm.Left + loc_sboItm.Width + 5, loc_sboForm.Items.Item("edMena").Width, loc_sboItm.Height, "stMenPokl", false, true, 0, 0);

                                loc_sboEdt = loc_sboE.Specific;
                                loc_sboEdt.Value = callaza_i_drCiselnikPokladen["MenaPokladny"].ToString();


                                // The title is the localized receipt prefix followed by the desk
                                // code.
                                loc_sboForm.Title = callaza_i_sTitlePrijem + callaza_loc_sKodPokladny;

                                // The direction is kept in a static field. The matrix and rounding
                                // handlers that come later rely on it matching the last form
                                // prepared.
                                POKLADNA_POHYB = PokladnaPohyb.P;

                                // Series selection reads PrefixPrijem from the shared desk row and
                                // DocDate from ORCT, so it must run after the desk row has been
                                // set.
                                CALLAZA_m_SetSeriesForm(ref loc_sboForm, POKLADNA_POHYB);

                                // Item "234000001" is hidden on the cash-desk form.
                                loc_sboForm.Items.Item("234000001").Visible = false;
                            }
                        }
                    }
                    finally
                    {
                        callaza_loc_sKodPokladny = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// This is the expense (426) counterpart of the receipt setup. It binds the desk field to
        /// OVPM and sets direction V. Errors are shown in a message box instead of being rethrown.
        /// </summary>
        public static void CALLAZA_m_HandleFormPokladna426_LoadF(ItemEvent pVal, CALLAZA_Form callaza_a_clsCallerForm)
        {
            // With no caller nothing happens. Unlike the receipt handler, everything after this
            // check, including the caller type check, runs inside a try whose errors go to a
            // message box.
            if (callaza_a_clsCallerForm != null)
            {
                try
                {
                    if (callaza_a_clsCallerForm.CALLAZA_p_FormName == "CALLAZA_FVPOKL")
                    {
                        CALLAZA_FVPOKL callaza_loc_clsCallerForm = (CALLAZA_FVPOKL)callaza_a_clsCallerForm;

                        // ActivatedV is the expense counterpart of ActivatedP. The receipt form's
                        // KL_Vydej button sets it.
                        if (callaza_loc_clsCallerForm.CALLAZA_p_ActivatedV == true)
                        {
                            string callaza_loc_sKodPokladny = callaza_i_sKodPokladny;
                            callaza_loc_clsCallerForm.CALLAZA_p_SelectedV = true;
                            // The flags change before the setup runs, so a setup that fails and is
                            // reported below is not retried on the next load.
                            callaza_loc_clsCallerForm.CALLAZA_p_ActivatedV = false;
                            try
                            {
                                if (callaza_i_dtCiselnikPokladen.Rows.Count > 0)
                                {
                                    // Same lookup as on the receipt form: a filter expression on
                                    // KodPOkladny, and the first match is used.
                                    DataRow[] loc_drCisPokl = callaza_i_dtCiselnikPokladen.Select("KodPOkladny='" + callaza_loc_sKodPokladny + "'");
                                    if (loc_drCisPokl.Length > 0)
                                    {
                                        callaza_i_drCiselnikPokladen = loc_drCisPokl[0];

                                        SAPbouiCOM.Form loc_sboForm;
                                        loc_sboForm = callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);


                                        Item loc_sboT, loc_sboE, loc_sboItm, loc_sboZusMen;

                                        loc_sboT = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(loc_sboForm, "sTextPokl", BoFormItemTypes.it_STATIC, 100, 376, 107, 14, "sTypPokl", true, false, 0, 0);
                                        loc_sboT.Specific.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleFormPokladna426_LoadF_01");


                                        loc_sboE = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(loc_sboForm, "ePokl", BoFormItemTypes.it_EDIT, 118, 1503, 91, 14, "sPokl", true, true, 0, 0);

                                        SAPbouiCOM.UserDataSource loc_clsUserDS;
                                        SAPbouiCOM.EditText loc_sboEdit;

                                        loc_sboEdit = loc_sboE.Specific;
                                        // The desk code is bound to U_WELRILIO_Pokl of OVPM, the
                                        // table that the series and record-move code use for
                                        // expenses.
                                        loc_sboEdit.DataBind.SetBound(true, "OVPM", "U_WELRILIO_Pokl");
                                        loc_sboEdit.Value = callaza_loc_sKodPokladny;

                                        // Tab item "56" gets the expense caption, where the
                                        // receipt form uses "57".
                                        loc_sboItm = loc_sboForm.Items.Item("56"); ;
                                        loc_sboForm.Items.Item("56").Specific.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleFormPokladna426_LoadF_02");

                                        // As on the receipt form, label "sTypPokl" is the source
                                        // from which the later handlers read the desk code.
                                        loc_sboE = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(loc_sboForm, "sTypPokl", BoFormItemTypes.it_STATIC, 100, 1503, 91, 14, "sPokl", true, true, 0, 0);
                                        loc_sboForm.Items.Item("sTypPokl").Specific.Caption = callaza_loc_sKodPokladny;

                                        loc_sboItm = loc_sboForm.Items.Item("58");
                                        // Button "KL_Prijem" sits 30 units below tab "58".
                                        // Pressing it closes this form and asks the caller to
                                        // prepare a receipt form next.
                                        loc_sboT = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(loc_sboForm, "KL_Prijem", BoFormItemTypes.it_BUTTON, loc_sboItm.Top + 30, loc_sboItm.Left, loc_sboItm.Width, 18, "", true, true, 0, 0);
                                        loc_sboT.Specific.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleFormPokladna426_LoadF_03");


                                        loc_sboT = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(loc_sboForm, "stKPoklO", BoFormItemTypes.it_STATIC, 98, loc_sboForm.Items.Item("73").Left, loc_sboForm.Items.Item("73").Width, loc_sboForm.Items.Item("73").Height, "", true, true, 4, 5);
                                        loc_sboT.Specific.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleFormPokladna426_LoadF_04");

                                        loc_sboItm = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(loc_sboForm, "cmKPoklO", BoFormItemTypes.it_COMBO_BOX, 98, loc_sboForm.Items.Item("74").Left, loc_sboForm.Items.Item("74").Width, loc_sboForm.Items.Item("74").Height, "", true, true, 4, 5);

                                        // Same placement rule as the receipt form: level with
                                        // button "1" at ClientWidth - 105.
                                        loc_sboT = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(loc_sboForm, "btZaokr", BoFormItemTypes.it_BUTTON, loc_sboForm.Items.Item("1").Top, (loc_sboForm.ClientWidth - 100 - 5), 100, loc_sboForm.Items.Item("1").Height, "", true, true, 4, 5);
                                        loc_sboT.Specific.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleFormPokladna426_LoadF_05");


                                        loc_sboItm = loc_sboForm.Items.Item("73");
                                        loc_sboT = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(loc_sboForm, "stMenPokl", BoFormItemTypes.it_STATIC, loc_sboItm.Top + 15, loc_sboItm.Left, loc_sboItm.Width, loc_sboItm.Height, "", true, true, 0, 0);
                                        loc_sboT.Specific.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleFormPokladna426_LoadF_06");

                                        // The desk row is reloaded from label "sTypPokl" before
                                        // the currency and balance fields below are filled from
                                        // it.
                                        callaza_i_drCiselnikPokladen = GetKodPokladnyOnForm(pVal.FormUID);

                                        loc_sboItm = loc_sboForm.Items.Item("74");
                                        loc_sboE = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(loc_sboForm, "edMena", BoFormItemTypes.it_EDIT, loc_sboItm.Top + 15, loc_sboItm.Left, loc_sboItm.Width, loc_sboItm.Height, "stMenPokl", false, true, 0, 0);

                                        SAPbouiCOM.EditText loc_sboEdt;
                                        loc_sboEdt = loc_sboE.Specific;
                                        loc_sboEdt.Value = callaza_i_drCiselnikPokladen["Mena"].ToString();

                                        loc_sboItm = loc_sboForm.Items.Item("74");
                                        loc_sboZusMen = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(loc_sboForm, "stZusPokl", BoFormItemTypes.it_STATIC, loc_sboItm.Top + 30, 5, 120, loc_sboItm.Height, "", true, true, 0, 0);
                                        loc_sboZusMen.Specific.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleFormPokladna426_LoadF_07");

                                        // The balance and cash currency are refreshed in the
                                        // shared row before being shown.
                                        ReloadMenaAndZustatekPokladny(ref callaza_i_drCiselnikPokladen);

                                        loc_sboE = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(loc_sboForm, "edZusvPokl", BoFormItemTypes.it_EDIT, loc_sboItm.Top + 30, loc_sboItm.Left, loc_sboItm.Width, loc_sboItm.Height, "stZusPokl", false, true, 0, 0);
                                        loc_sboE.RightJustified = true;
                                        loc_sboEdt = loc_sboE.Specific;
                                        // The same user data source name "UDZusPkl" is used as on
                                        // the receipt form. The later handlers find the balance by
                                        // this name on either form type.
                                        loc_clsUserDS = loc_sboForm.DataSources.UserDataSources.Add("UDZusPkl", SAPbouiCOM.BoDataType.dt_SUM, 16);

                                        loc_sboEdt.DataBind.SetBound(true, "", "UDZusPkl");
                                        loc_clsUserDS.ValueEx = callaza_i_drCiselnikPokladen["ZustatekVPokladne"].ToString();

                                        loc_sboItm = loc_sboForm.Items.Item("edZusvPokl");
                                        loc_sboE = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(loc_sboForm, "edMenPokl", BoFormItemTypes.it_EDIT, loc_sboItm.Top, loc_sboItm.Left + loc_sboItm.Width + 5, loc_sboForm.Items.Item("edMena").Width, loc_sboItm.Height, "stMenPokl", false, true, 0, 0);
                                        loc_sboEdt = loc_sboE.Specific;
                                        loc_sboEdt.Value = callaza_i_drCiselnikPokladen["MenaPokladny"].ToString();

                                        // The title is the localized expense prefix followed by
                                        // the desk code.
                                        loc_sboForm.Title = callaza_i_sTitleVydaj + callaza_loc_sKodPokladny;

                                        // Expense direction. From here on, row filling, rounding
                                        // and series selection use V until another form is
                                        // prepared.
                                        POKLADNA_POHYB = PokladnaPohyb.V;

                                        CALLAZA_m_SetSeriesForm(ref loc_sboForm, POKLADNA_POHYB);

                                        // Item "234000001" is hidden here as well, matching the
                                        // receipt form.
                                        loc_sboForm.Items.Item("234000001").Visible = false;
                                    }
                                }
                            }
                            finally
                            {
                                callaza_loc_sKodPokladny = string.Empty;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Only the exception message is shown. The load event continues and nothing is
                    // rethrown.
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
                }
            }
        }

        /// <summary>
        /// Prepares a payment-means form for a payment that carries a desk code. The form currency
        /// is switched to the desk currency and the desk account is placed in cash item "32". The
        /// cash total is taken with Ctrl+B and the form is confirmed. If the currency cannot be
        /// set, the form is closed with a message.
        /// </summary>
        public static void CALLAZA_m_HandleFormPokladna146_LoadF(ItemEvent pVal, CALLAZA_Form callaza_a_clsCallerForm)
        {
            try
            {
                // Without init there is no desk data, so the form is left as it opened.
                if (callaza_i_clsAddOn != null)
                {
                    string callaza_loc_sKodPokladny = "";
                    SAPbouiCOM.DBDataSource callaza_loc_dsPlatby = null;
                    SAPbouiCOM.Form callaza_loc_sboForm = callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                    // Takes the first data source whose table is OVPM or ORCT. That decides which
                    // payment document the desk code is read from.
                    foreach (SAPbouiCOM.DBDataSource dsPlatby in callaza_loc_sboForm.DataSources.DBDataSources)
                    {
                        if (dsPlatby.TableName == "OVPM" || dsPlatby.TableName == "ORCT")
                        {
                            callaza_loc_dsPlatby = dsPlatby;
                            break;
                        }
                    }

                    if (callaza_loc_dsPlatby != null)
                    {
                        // An empty desk code on the payment leaves the form entirely untouched.
                        callaza_loc_sKodPokladny = callaza_loc_dsPlatby.GetValue("U_WELRILIO_Pokl", 0).Trim();
                    }

                    // Only payments that carry a desk code in U_WELRILIO_Pokl are changed.
                    if (callaza_loc_sKodPokladny != string.Empty)
                    {
                        // The desk row comes from the payment's own code, not from the code given
                        // to init, and it replaces the shared desk row.
                        callaza_i_drCiselnikPokladen = GetPokladnu(callaza_loc_sKodPokladny);

                        // The form is selected first so that the clicks and key sends below go to
                        // it.
                        if (callaza_loc_sboForm.Selected == false)
                        {
                            callaza_loc_sboForm.Select();
                        }
                        // Item "6" is clicked before the currency check and again after the cash
                        // account is set.
                        callaza_loc_sboForm.Items.Item("6").Click();

                        Boolean loc_bFormLoadFOK = true;

                        // A currency mismatch is acceptable only when item "8" is editable and
                        // accepts the desk currency. Any error there counts as failure.
                        if (callaza_loc_dsPlatby.GetValue("DocCurr", 0).Trim() != callaza_i_drCiselnikPokladen["Mena"].ToString())
                        {
                            // A mismatch counts as failure until item "8" accepts the desk
                            // currency. A disabled item "8" or an exception while setting it keeps
                            // the flag false.
                            loc_bFormLoadFOK = false;
                            if (callaza_loc_sboForm.Items.Item("8").Enabled == true)
                            {
                                try
                                {
                                    callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_loc_sboForm, "8", callaza_i_drCiselnikPokladen["Mena"]);
                                    loc_bFormLoadFOK = true;
                                }
                                catch
                                {
                                }
                            }
                        }

                        if (loc_bFormLoadFOK == true)
                        {
                            // UcetPokladny goes into item "32", which is then disabled so that the
                            // account cannot be changed on this form.
                            callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_loc_sboForm, "32", callaza_i_drCiselnikPokladen["UcetPokladny"]);
                            callaza_loc_sboForm.Items.Item("3").Visible = false;
                            callaza_loc_sboForm.Items.Item("4").Visible = false;
                            callaza_loc_sboForm.Items.Item("12").Click();
                            callaza_loc_sboForm.Items.Item("32").Enabled = false;
                            // Item "5" takes the Left of item "3", which was hidden two lines
                            // earlier.
                            callaza_loc_sboForm.Items.Item("5").Left = callaza_loc_sboForm.Items.Item("3").Left;
                            callaza_loc_sboForm.Items.Item("6").Click();
                            // The total is read from "12" before Ctrl+B. It is used as the
                            // reference in "38" only when "38" is empty.
                            string callaza_loc_sCislo = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_loc_sboForm, "12").ToString();
                            // Ctrl+B is sent to the application, so it acts on the form that is
                            // active at that moment.
                            callaza_i_clsAddOn.CALLAZA_p_SboApplication.SendKeys("^B");


                            // A value already in "38" is kept, and only an empty "38" gets the
                            // total read from "12".
                            if (callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_loc_sboForm, "38").ToString() == "")
                            {
                                callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_loc_sboForm, "38", callaza_loc_sCislo);
                            }

                            // Clicking "1" confirms the payment means and closes them in the
                            // normal way.
                            callaza_loc_sboForm.Items.Item("1").Click();
                        }
                        else
                        {
                            // The currency could not be made to match, so the user gets a message
                            // and the form is closed without being filled.
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleFormPokladna146_LoadF_01");
                            callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            callaza_loc_sboForm.Close();
                        }

                        // This flag tells the item-pressed handler that payment means were already
                        // filled, so it skips sending Ctrl+Y. It is reset by buttons "1" and "2".
                        callaza_i_bF146_196OK = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception goes back to the caller.
                throw ex;
            }
        }

        /// <summary>
        /// When the currency combo "74" changes in add mode, it reloads the desk operations for
        /// that currency and direction and selects the first one. Quotes in the currency value are
        /// doubled for the SQL text.
        /// </summary>
        public static void CALLAZA_m_HandleFormPokladna_ComboSelectF(ItemEvent pVal)
        {
            try
            {
                // Only a change of currency combo "74" in add mode reloads the operations. Other
                // combos and modes are ignored.
                if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE &&
                    pVal.ItemUID == "74")
                {
                    Form loc_sboForm = callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

                    SAPbouiCOM.ComboBox loc_sboCmbOpPoklVV;
                    // "cmKPoklO" is the default-operation combo added by the load handlers. It
                    // must exist, or the Specific access fails.
                    loc_sboCmbOpPoklVV = loc_sboForm.Items.Item("cmKPoklO").Specific;


                    string loc_sSelect;
                    // The direction comes from the event's form type: "170" gives "P" and any
                    // other type gives "V". This does not depend on the static direction field.
                    loc_sSelect = callaza_i_sSelectPoklOperVV.Replace("callaza_parameter1", ((pVal.FormTypeEx == "170") ? PokladnaPohyb.P.ToString() : PokladnaPohyb.V.ToString()));
                    // The desk code from init is used, not the code shown on the form.
                    loc_sSelect = loc_sSelect.Replace("callaza_parameter2", callaza_i_sKodPokladny);
                    // The value of item "74" is read after the change, and single quotes are
                    // doubled before it goes into the SQL text. Example: O'X becomes O''X.
                    loc_sSelect = loc_sSelect.Replace("callaza_parameter3", callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(loc_sboForm, pVal.ItemUID).ToString().Replace("'", "''"));
                    loc_sSelect = loc_sSelect.Replace("callaza_parameter4", callaza_i_clsAddOn.CALLAZA_p_AccountSegmentsSeparator);
                    // The combo's valid values are replaced by the rows of the query.
                    callaza_i_clsAddOn.CALLAZA_p_Form.CALLAZA_m_SetItemValidValuesDB(loc_sboCmbOpPoklVV, loc_sSelect, true);

                    if (loc_sboCmbOpPoklVV.ValidValues.Count > 0)
                    {
                        // The first operation is selected by index, so it becomes the default for
                        // rows that are clicked later.
                        loc_sboCmbOpPoklVV.Select(0, BoSearchKey.psk_Index);
                    }
                    else
                    {
                        // No operation exists for this desk, direction and currency, so the user
                        // gets a message and the combo stays empty.
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleFormPokladna_ComboSelectF_01");
                        callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// A click on the account column of a matrix row in add mode pre-fills that row, unless a
        /// row delete is in progress.
        /// </summary>
        public static void CALLAZA_m_HandleFormPokladna_ClickT(ItemEvent pVal)
        {
            try
            {
                // Row 0 is the header and is excluded. The handler also needs matrix "71", add
                // mode, the account column and no row delete in progress.
                if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE &&
                    pVal.ItemUID == "71" && callaza_i_bRowDelete == false && pVal.Row > 0 && pVal.ColUID == callaza_i_sColAccount)
                {
                    // The static direction is passed, so a receipt form uses P only if it was the
                    // last form prepared.
                    WriteDefaultValuePokladnaToMatrixRow(ref pVal, POKLADNA_POHYB);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Before a document is added without payment means filled, it sends Ctrl+Y. The due date
        /// in "121" is then restored if that changed it. Any failure of the key send is ignored.
        /// </summary>
        public static void CALLAZA_m_HandleFormPokladna_ItemPressedT(ItemEvent pVal)
        {
            try
            {
                // Only button "1" in add mode, and only while no payment means have been filled,
                // leads to the key send.
                if (pVal.ItemUID == "1" && pVal.FormMode == (int)BoFormMode.fm_ADD_MODE && callaza_i_bF146_196OK == false)
                {
                    SAPbouiCOM.Form loc_sboForm = callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

                    // The due date is read before Ctrl+Y is sent, so that any change the key send
                    // makes to item "121" can be detected.
                    callaza_i_sDocDueDate = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(loc_sboForm, "121").ToString();
                    try
                    {
                        try
                        {
                            // A failed key send is swallowed, and the finally block still compares
                            // the due date.
                            callaza_i_clsAddOn.CALLAZA_p_SboApplication.SendKeys("^Y");
                        }
                        catch
                        {
                        }
                    }
                    finally
                    {
                        // The saved date is written back only when "121" now differs from it. An
                        // unchanged date is not written again.
                        if (callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(loc_sboForm, "121").ToString() != callaza_i_sDocDueDate)
                        {
                            callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(loc_sboForm, "121", callaza_i_sDocDueDate);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures in reading or restoring the date go back to the caller.
                throw ex;
            }
        }

        /// <summary>
        /// Handles the tab buttons, rounding, switching between receipt and expense, and the result
        /// of Add. Any freeze started here is released, and the form COM object is released, in
        /// finally.
        /// </summary>
        public static void CALLAZA_m_HandleFormPokladna_ItemPressedF(ItemEvent pVal, CALLAZA_Form callaza_a_clsCallerForm)
        {
            // loc_bFreeze tracks whether this handler froze the form, so the finally block
            // unfreezes only what was frozen here.
            Boolean loc_bFreeze = false;
            SAPbouiCOM.Form loc_sboForm = null;

            try
            {
                string pItemUID = pVal.ItemUID;
                switch (pItemUID)
                {
                    // Tabs "57", "58" and "56" all reset the title, the desk field and the series
                    // in add mode. Tab "58" also sets up the currency and checks the matrix.
                    case "57":
                    case "58":
                    case "56":

                        if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
                        {
                            loc_sboForm = callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                            // Freezing hides the several item changes below until Update runs.
                            loc_sboForm.Freeze(true);
                            loc_bFreeze = true;

                            // The desk is read from label "sTypPokl". Its KodPOkladny column
                            // becomes part of the title.
                            DataRow loc_drCisPokl = GetKodPokladnyOnForm(pVal.FormUID);

                            // The title prefix follows the form type, while the desk field and
                            // series use the static direction.
                            if (loc_sboForm.TypeEx == "170")
                            {
                                callaza_i_sErrMsg = callaza_i_sTitlePrijem;
                            }
                            else
                            {
                                callaza_i_sErrMsg = callaza_i_sTitleVydaj;
                            }

                            loc_sboForm.Title = callaza_i_sErrMsg + loc_drCisPokl["KodPOkladny"].ToString();
                            // Resets the desk field and series, because switching tabs or
                            // confirming can change them.
                            SetValueOnOFormBeforeSave(loc_sboForm, POKLADNA_POHYB);

                            // Only tab "58" moves the rounding button and selects the desk
                            // currency.
                            if (pVal.ItemUID == "58")
                            {
                                SAPbouiCOM.Item loc_aboI;
                                loc_aboI = loc_sboForm.Items.Item("btZaokr");
                                // The rounding button is placed again at ClientWidth - 105, level
                                // with button "1", because the form size may have changed since
                                // load.
                                loc_aboI.Top = loc_sboForm.Items.Item("1").Top;
                                loc_aboI.Left = (loc_sboForm.ClientWidth - 100 - 5);


                                SAPbouiCOM.ComboBox loc_sboCmbMena = null;
                                SAPbouiCOM.Matrix loc_sboMatrix = null;

                                try
                                {
                                    // Selecting the desk currency in "74" fires the combo handler,
                                    // which reloads the operations.
                                    loc_sboCmbMena = loc_sboForm.Items.Item("74").Specific;
                                    // The currency comes from the shared desk row, not from the
                                    // row read above. Selecting it by value fires the combo
                                    // handler.
                                    loc_sboCmbMena.Select(callaza_i_drCiselnikPokladen["Mena"].ToString(), SAPbouiCOM.BoSearchKey.psk_ByValue);

                                    loc_sboMatrix = loc_sboForm.Items.Item("71").Specific;

                                    // When a description, tax or amount column is locked, the user
                                    // sees which ones, but the tab change still goes ahead.
                                    if (!m_IsColumnsEditable(ref loc_sboMatrix, out callaza_i_sErrMsg))
                                    {
                                        callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                    }
                                }
                                catch
                                {
                                    // Any exception while selecting the currency or checking the
                                    // columns is replaced by one generic localized message.
                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleFormPokladna_ItemPressedF_01");
                                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }
                                finally
                                {
                                    // The combo, matrix and button COM references are released
                                    // before the form is unfrozen.
                                    if (loc_sboMatrix != null)
                                    {
                                        if (System.Runtime.InteropServices.Marshal.IsComObject(loc_sboMatrix)) System.Runtime.InteropServices.Marshal.ReleaseComObject(loc_sboMatrix);
                                        loc_sboMatrix = null;
                                    }
                                    if (loc_sboCmbMena != null)
                                    {
                                        if (System.Runtime.InteropServices.Marshal.IsComObject(loc_sboCmbMena)) System.Runtime.InteropServices.Marshal.ReleaseComObject(loc_sboCmbMena);
                                        loc_sboCmbMena = null;
                                    }

                                    if (loc_aboI != null)
                                    {
                                        if (System.Runtime.InteropServices.Marshal.IsComObject(loc_aboI)) System.Runtime.InteropServices.Marshal.ReleaseComObject(loc_aboI);
                                        loc_aboI = null;
                                    }
                                }
                            }

                            // The form is unfrozen and the flag cleared before Update, so the
                            // outer finally does not unfreeze it a second time.
                            loc_sboForm.Freeze(false);
                            loc_bFreeze = false;

                            loc_sboForm.Update();
                        }
                        break;
                    case "btZaokr":
                        // Rounding runs only in add mode. Pressing btZaokr in any other mode does
                        // nothing.
                        if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
                        {
                            ZaokrouhleniCastky(pVal, POKLADNA_POHYB);
                        }
                        break;
                    case "KL_Prijem":
                    case "KL_Vydej":

                        // With no caller, or a caller of another type, the form is still closed
                        // but no opposite form is requested.
                        if (callaza_a_clsCallerForm != null)
                        {
                            if (callaza_a_clsCallerForm.CALLAZA_p_FormName == "CALLAZA_FVPOKL")
                            {
                                CALLAZA_FVPOKL callaza_loc_clsCallerForm = (CALLAZA_FVPOKL)callaza_a_clsCallerForm;

                                // Switching closes this form and marks the caller so that the
                                // opposite form is prepared when it loads next.
                                if (pVal.FormTypeEx == "170")
                                {
                                    // On a receipt form, the receipt is marked completed and
                                    // deselected, and an expense is requested. The else branch
                                    // does the reverse for an expense form.
                                    callaza_loc_clsCallerForm.CALLAZA_p_CompletedP = true;
                                    callaza_loc_clsCallerForm.CALLAZA_p_SelectedP = false;
                                    callaza_loc_clsCallerForm.CALLAZA_p_ActivatedV = true;
                                }
                                else
                                {
                                    callaza_loc_clsCallerForm.CALLAZA_p_CompletedV = true;
                                    callaza_loc_clsCallerForm.CALLAZA_p_SelectedV = false;
                                    callaza_loc_clsCallerForm.CALLAZA_p_ActivatedP = true;
                                }

                                callaza_loc_clsCallerForm = null;
                            }
                        }

                        // The form is closed directly by its UID, after the caller's flags have
                        // been set.
                        callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID).Close();
                        break;
                    case "1":
                        // Any Add or Cancel click clears the payment-means flag so the next
                        // document starts fresh.
                        callaza_i_bF146_196OK = false;

                        // The form is refreshed only after a successful Add in add mode. A failed
                        // Add leaves it as it is.
                        if ((pVal.FormMode == (int)BoFormMode.fm_ADD_MODE) && pVal.ActionSuccess)
                        {
                            loc_sboForm = callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                            loc_sboForm.Freeze(true);
                            loc_bFreeze = true;

                            // After an Add the form stays in add mode for a new document, so the
                            // title, desk field and series are set again from the desk label.
                            DataRow loc_drCisPokl = GetKodPokladnyOnForm(pVal.FormUID);

                            if (loc_sboForm.TypeEx == "170")
                            {
                                callaza_i_sErrMsg = callaza_i_sTitlePrijem;
                            }
                            else
                            {
                                callaza_i_sErrMsg = callaza_i_sTitleVydaj;
                            }

                            loc_sboForm.Title = callaza_i_sErrMsg + loc_drCisPokl["KodPOkladny"].ToString();
                            SetValueOnOFormBeforeSave(loc_sboForm, POKLADNA_POHYB);

                            loc_sboForm.Freeze(false);
                            loc_bFreeze = false;

                            loc_sboForm.Update();
                        }
                        break;

                    case "2":
                        // Button "2" only clears the payment-means flag.
                        callaza_i_bF146_196OK = false;
                        break;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The form is unfrozen here only if an exception left the freeze in place. The
                // form COM object is released in every case.
                if (loc_bFreeze) loc_sboForm.Freeze(false);

                if (loc_sboForm != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(loc_sboForm)) System.Runtime.InteropServices.Marshal.ReleaseComObject(loc_sboForm);
                    loc_sboForm = null;
                }
            }
        }

        /// <summary>
        /// Leaving the operation column refills the row. Leaving item "5" refreshes the desk field
        /// and series.
        /// </summary>
        public static void CALLAZA_m_HandleFormPokladna_LostFocusF(ItemEvent pVal)
        {
            try
            {
                // Outside add mode, leaving any item does nothing.
                if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
                {
                    switch (pVal.ItemUID)
                    {
                        //Pokladni Operace
                        case "71":
                            // Only leaving the operation column of a data row refills that row.
                            // Leaving other columns, or row 0, does nothing.
                            if (pVal.Row > 0 && pVal.ColUID == "U_WELRILIO_PoklOp")
                            {
                                WritePoklOperaceToMatrixRow(pVal, POKLADNA_POHYB);
                            }
                            break;

                        case "5":
                            // Leaving item "5" copies the desk label into "ePokl" again and
                            // reselects the series.
                            SetValueOnOFormBeforeSave(pVal, POKLADNA_POHYB);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// A changed document date in "10" may change the period indicator, so the series is chosen
        /// again.
        /// </summary>
        public static void CALLAZA_m_HandleFormPokladna_ValidateF(ItemEvent pVal)
        {
            try
            {
                // Only a validate of item "10" in add mode whose value actually changed reselects
                // the series. Tabbing through without an edit does not.
                if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE &&
                    pVal.ItemUID == "10" &&
                    pVal.ItemChanged == true)
                {
                    SetValueOnOFormBeforeSave(pVal, POKLADNA_POHYB);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// After a successful add, it shows the updated balance and currency and locks those
        /// fields. The form is unfrozen and released even when the add failed.
        /// </summary>
        public static void CALLAZA_m_HandleFormPokladna_FormDataAddF(SAPbouiCOM.BusinessObjectInfo BusinessObjectInfo)
        {
            Boolean loc_bFreeze = false;
            SAPbouiCOM.Form loc_aboForm = null;

            try
            {
                // The form is found from the data event's FormUID.
                loc_aboForm = callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(BusinessObjectInfo.FormUID);

                loc_aboForm.Freeze(true);
                loc_bFreeze = true;

                // The desk is looked up from the label before ActionSuccess is checked, so the
                // lookup happens even when the add failed.
                DataRow loc_drCisPokl = GetKodPokladnyOnForm(BusinessObjectInfo.FormUID);

                if (BusinessObjectInfo.ActionSuccess == true)
                {
                    // The balance query runs again, so the new document is included in the balance
                    // shown.
                    ReloadMenaAndZustatekPokladny(ref loc_drCisPokl);

                    // The three display fields are disabled, so the user cannot edit the balance
                    // or the currencies.
                    loc_aboForm.Items.Item("edZusvPokl").Enabled = false;
                    loc_aboForm.Items.Item("edMenPokl").Enabled = false;
                    loc_aboForm.Items.Item("edMena").Enabled = false;

                    // Balance, cash currency and desk currency are all written from the refreshed
                    // desk row.
                    loc_aboForm.DataSources.UserDataSources.Item("UDZusPkl").ValueEx = loc_drCisPokl["ZustatekVPokladne"].ToString();
                    callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(loc_aboForm, "edMenPokl", loc_drCisPokl["MenaPokladny"].ToString());
                    callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(loc_aboForm, "edMena", loc_drCisPokl["Mena"].ToString());
                }

                // The form is unfrozen and the flag cleared before Update, so the finally block
                // does not unfreeze it again.
                loc_aboForm.Freeze(false);
                loc_bFreeze = false;

                loc_aboForm.Update();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (loc_bFreeze) loc_aboForm.Freeze(false);

                if (loc_aboForm != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(loc_aboForm)) System.Runtime.InteropServices.Marshal.ReleaseComObject(loc_aboForm);
                    loc_aboForm = null;
                }
            }
        }

        /// <summary>
        /// Refreshes the form named by a data event in the same way as the successful-add handler,
        /// but without checking ActionSuccess: it sets the title from the desk label, runs the
        /// balance query again, locks the balance and currency fields and shows the current values.
        /// The freeze is undone and the form COM object released in the finally block.
        /// </summary>
        public static void CALLAZA_m_HandleFormPokladna_SetFormModes(SAPbouiCOM.BusinessObjectInfo BusinessObjectInfo)
        {
            Boolean loc_bFreeze = false;
            SAPbouiCOM.Form loc_aboForm = null;

            try
            {
                loc_aboForm = callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(BusinessObjectInfo.FormUID);

                loc_aboForm.Freeze(true);
                loc_bFreeze = true;

                // The desk comes from label "sTypPokl", so the form must have been prepared by a
                // load handler.
                DataRow loc_drCisPokl = GetKodPokladnyOnForm(BusinessObjectInfo.FormUID);

                if (loc_aboForm.TypeEx == "170")
                {
                    callaza_i_sErrMsg = callaza_i_sTitlePrijem;
                }
                else
                {
                    callaza_i_sErrMsg = callaza_i_sTitleVydaj;
                }

                loc_aboForm.Title = callaza_i_sErrMsg + loc_drCisPokl["KodPOkladny"].ToString();

                // The balance is queried again on every call, in every form mode.
                ReloadMenaAndZustatekPokladny(ref loc_drCisPokl);

                loc_aboForm.Items.Item("edZusvPokl").Enabled = false;
                loc_aboForm.Items.Item("edMenPokl").Enabled = false;
                loc_aboForm.Items.Item("edMena").Enabled = false;

                loc_aboForm.DataSources.UserDataSources.Item("UDZusPkl").ValueEx = loc_drCisPokl["ZustatekVPokladne"].ToString();
                callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(loc_aboForm, "edMenPokl", loc_drCisPokl["MenaPokladny"].ToString());
                callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(loc_aboForm, "edMena", loc_drCisPokl["Mena"].ToString());

                loc_aboForm.Freeze(false);
                loc_bFreeze = false;

                loc_aboForm.Update();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (loc_bFreeze) loc_aboForm.Freeze(false);

                if (loc_aboForm != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(loc_aboForm)) System.Runtime.InteropServices.Marshal.ReleaseComObject(loc_aboForm);
                    loc_aboForm = null;
                }
            }
        }

        /// <summary>
        /// In add mode it shows the current balance. In other modes it clears the balance to "0"
        /// and empties both currency fields. When callaza_a_bAdd is true, the series combo "87" is
        /// disabled.
        /// </summary>
        public static void CALLAZA_m_HandleFormPokladna_SetFormModes(Form callaza_a_sboForm, Boolean callaza_a_bAdd)
        {
            Boolean loc_bFreeze = false;

            try
            {
                // The desk is read before the form is frozen, so a failed lookup happens while the
                // form is not frozen.
                DataRow loc_drCisPokl = GetKodPokladnyOnForm(callaza_a_sboForm.UniqueID);

                callaza_a_sboForm.Freeze(true);
                loc_bFreeze = true;

                // The title prefix follows the form type: "170" gives the receipt title and any
                // other type gives the expense title.
                if (callaza_a_sboForm.TypeEx == "170")
                {
                    callaza_i_sErrMsg = callaza_i_sTitlePrijem;
                }
                else
                {
                    callaza_i_sErrMsg = callaza_i_sTitleVydaj;
                }

                callaza_a_sboForm.Title = callaza_i_sErrMsg + loc_drCisPokl["KodPOkladny"].ToString();

                // Series combo "87" is disabled only when asked. Otherwise its enabled state is
                // left as it is.
                if (callaza_a_bAdd == true)
                {
                    callaza_a_sboForm.Items.Item("87").Enabled = false;
                }

                // The balance and currency fields are locked in every mode, not just after an add.
                callaza_a_sboForm.Items.Item("edZusvPokl").Enabled = false;
                callaza_a_sboForm.Items.Item("edMenPokl").Enabled = false;
                callaza_a_sboForm.Items.Item("edMena").Enabled = false;

                // Add mode shows the current balance of the desk. In other modes a stored document
                // is shown, and the desk's current balance would not belong to it.
                if (callaza_a_sboForm.Mode == BoFormMode.fm_ADD_MODE)
                {
                    ReloadMenaAndZustatekPokladny(ref loc_drCisPokl);
                    callaza_a_sboForm.DataSources.UserDataSources.Item("UDZusPkl").ValueEx = loc_drCisPokl["ZustatekVPokladne"].ToString();
                    callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "edMenPokl", loc_drCisPokl["MenaPokladny"].ToString());
                    callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "edMena", loc_drCisPokl["Mena"].ToString());
                }
                else
                {
                    // "0" is written through ValueEx of the sum data source, and both currency
                    // edits are set to empty strings.
                    callaza_a_sboForm.DataSources.UserDataSources.Item("UDZusPkl").ValueEx = "0";
                    callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "edMenPokl", "");
                    callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "edMena", "");
                }

                callaza_a_sboForm.Freeze(false);
                loc_bFreeze = false;

                callaza_a_sboForm.Update();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The form object is owned by the caller, so only the freeze is undone here and
                // the object is not released.
                if (loc_bFreeze) callaza_a_sboForm.Freeze(false);
            }
        }

        /// <summary>
        /// Moves to the first, previous, next or last payment of the current cash desk. The record
        /// is chosen by a query on ORCT for receipts (form 170) or OVPM otherwise. In find mode the
        /// found number is entered into field "3" and the search is run. In other modes the number
        /// is stored as the caller's find key and menu 1281 is activated.
        /// </summary>
        public static void CALLAZA_m_HandleFormPokladna_RecordMove(Form callaza_a_sboForm, string callaza_a_sMode, CALLAZA_Form callaza_a_clsCallerForm)
        {
            try
            {
                bool loc_bOK = false;
                // An empty value in item "3" means there is no current document to step from.
                string loc_sNoPris = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_a_sboForm, "3").ToString();
                string loc_sSelect = "";
                // The table follows the form type: "170" reads receipts from ORCT, and any other
                // type reads expenses from OVPM.
                string loc_sTableName = ((callaza_a_sboForm.TypeEx == "170") ? "ORCT" : "OVPM");
                string loc_sDocEntry = "";
                string loc_sRetCode = "";
                // Set to "EOF" only when Previous is turned into Last, so that a return code of
                // "1" can be reported as end of file.
                string loc_sEOFBOF = "";

                // With no current document number, there is no position to step from. Previous
                // becomes Last and is remembered as an end-of-file move, and Next becomes First.
                if (loc_sNoPris == "")
                {
                    // "F" and "L" are unchanged when there is no current number. An unknown mode
                    // is left as it is.
                    switch (callaza_a_sMode)
                    {
                        case "P":
                            callaza_a_sMode = "L";
                            loc_sEOFBOF = "EOF";
                            break;
                        case "N":
                            callaza_a_sMode = "F";
                            break;
                    }
                }

                // A mode other than F, P, N or L leaves loc_sSelect empty, and an empty query is
                // then run.
                switch (callaza_a_sMode)
                {
                    case "F":
                        loc_sSelect = callaza_i_sSelectDocNumF.Replace("callaza_parameter0", loc_sTableName);
                        loc_sSelect = loc_sSelect.Replace("callaza_parameter1", callaza_i_sKodPokladny);
                        break;
                    case "P":
                        loc_sSelect = callaza_i_sSelectDocNumP.Replace("callaza_parameter0", loc_sTableName);
                        loc_sSelect = loc_sSelect.Replace("callaza_parameter1", callaza_i_sKodPokladny);
                        // Single quotes in the current number are doubled before it goes into the
                        // SQL text. First and Last do not use the number.
                        loc_sSelect = loc_sSelect.Replace("callaza_parameter2", loc_sNoPris.Replace("'", "''"));
                        break;
                    case "N":
                        loc_sSelect = callaza_i_sSelectDocNumN.Replace("callaza_parameter0", loc_sTableName);
                        loc_sSelect = loc_sSelect.Replace("callaza_parameter1", callaza_i_sKodPokladny);
                        loc_sSelect = loc_sSelect.Replace("callaza_parameter2", loc_sNoPris.Replace("'", "''"));
                        break;
                    case "L":
                        loc_sSelect = callaza_i_sSelectDocNumL.Replace("callaza_parameter0", loc_sTableName);
                        loc_sSelect = loc_sSelect.Replace("callaza_parameter1", callaza_i_sKodPokladny);
                        break;
                }

                // The query should return the columns "dn" (the number to open) and "er" (a return
                // code).
                DataTable loc_dtPlat = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(loc_sSelect);

                // The query may return one or two rows. With two rows, the first row that has a
                // non-empty, non-zero "dn" wins. Any other row count, or no usable "dn", ends in
                // the "no record" message for the desk.
                switch (loc_dtPlat.Rows.Count)
                {
                    case 1:
                        loc_sDocEntry = loc_dtPlat.Rows[0]["dn"].ToString();
                        loc_sRetCode = loc_dtPlat.Rows[0]["er"].ToString();
                        // With one row, "er" is read even when "dn" is unusable, but the code is
                        // used only when the move succeeds.
                        if (loc_sDocEntry != "" && loc_sDocEntry != "0")
                        {
                            loc_bOK = true;
                        }
                        break;
                    case 2:
                        // Example with two rows: row 0 has "dn" "0" and row 1 has "dn" "57". Row 0
                        // is skipped and "57" is taken together with row 1's "er".
                        loc_sDocEntry = loc_dtPlat.Rows[0]["dn"].ToString();
                        if (loc_sDocEntry != "" && loc_sDocEntry != "0")
                        {
                            loc_bOK = true;
                            loc_sRetCode = loc_dtPlat.Rows[0]["er"].ToString();
                        }
                        else
                        {
                            loc_sDocEntry = loc_dtPlat.Rows[1]["dn"].ToString();
                            if (loc_sDocEntry != "" && loc_sDocEntry != "0")
                            {
                                loc_bOK = true;
                                loc_sRetCode = loc_dtPlat.Rows[1]["er"].ToString();
                            }
                        }
                        break;
                }
                if (loc_bOK == true)
                {
                    // Return code "1" on a Previous-turned-Last move is reported as EOF. Only BOF
                    // and EOF produce a status bar warning, and all other codes are silent.
                    if (loc_sRetCode == "1" && loc_sEOFBOF != "")
                    {
                        loc_sRetCode = loc_sEOFBOF;
                    }

                    // Codes "BOF" and "EOF" become the add-on's localized messages. Any other code
                    // is cleared, so no status bar text appears.
                    switch (loc_sRetCode)
                    {
                        case "BOF":
                            loc_sRetCode = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_p_MessageBOF;
                            break;
                        case "EOF":
                            loc_sRetCode = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_p_MessageEOF;
                            break;
                        default:
                            loc_sRetCode = "";
                            break;
                    }
                    if (loc_sRetCode != "")
                    {
                        callaza_i_clsAddOn.CALLAZA_p_SboApplication.StatusBar.SetText(loc_sRetCode, BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Warning);
                    }
                    // Outside find mode the number is stored as the caller's find key and menu
                    // 1281 is activated. The caller must be a CALLAZA_SAPFORM, or the cast throws.
                    if (callaza_a_sboForm.Mode != BoFormMode.fm_FIND_MODE)
                    {
                        ((CALLAZA_SAPFORM)callaza_a_clsCallerForm).CALLAZA_p_FindKey = loc_sDocEntry;
                        callaza_i_clsAddOn.CALLAZA_p_SboApplication.ActivateMenuItem("1281");
                    }
                    else
                    {
                        // In find mode the number goes into "3" and button "1" is clicked, which
                        // runs the search directly.
                        callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "3", loc_sDocEntry);
                        callaza_a_sboForm.Items.Item("1").Click(BoCellClickType.ct_Regular);
                    }
                }
                else
                {
                    // The desk code from init is appended to the localized no-record message.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleFormPokladna_RecordMove_01");
                    callaza_i_sErrMsg += callaza_i_sKodPokladny;
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// When the account cell of a clicked row is still empty, it pre-fills the row with the
        /// default cash operation from the combo and then fills the rest of the row from that
        /// operation. A row that already has an account is left alone.
        /// </summary>
        private static void WriteDefaultValuePokladnaToMatrixRow(ref ItemEvent pVal, PokladnaPohyb PokladnaPohyb)
        {
            // The same freeze-and-release pattern is used as in the other row handlers, and the
            // finally block undoes only what this method started.
            Boolean loc_bFreeze = false;
            SAPbouiCOM.Form loc_aboForm = null;
            SAPbouiCOM.Matrix loc_aboMatrix = null;

            try
            {
                // The matrix is the item that fired the click, which the click handler limits to
                // "71".
                loc_aboMatrix = callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID).Items.Item(pVal.ItemUID).Specific;

                // Trimming means a cell that holds only spaces also counts as empty and is filled.
                if (callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(loc_aboMatrix, callaza_i_sColAccount, pVal.Row).Trim() == string.Empty)
                {
                    // Returns null after a message when combo "cmKPoklO" is empty or its operation
                    // cannot be found, and then the row stays untouched.
                    DataRow loc_drVychoziPokOp = GetSelectedVychoziPokladniOperaceOnForm(pVal, PokladnaPohyb);
                    if (loc_drVychoziPokOp != null)
                    {
                        loc_aboForm = callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                        loc_aboForm.Freeze(true);
                        loc_bFreeze = true;

                        // The operation code is written through the valid-value setter, so the
                        // lookup that follows reads back the same code.
                        callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(loc_aboMatrix, callaza_i_sColAccount, pVal.Row, loc_drVychoziPokOp["UcetpokladniOperace"].ToString());
                        // The operation code goes into U_WELRILIO_PoklOp of the clicked row, which
                        // is where WritePoklOperaceToMatrixRow reads it.
                        callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(loc_aboMatrix, "U_WELRILIO_PoklOp", pVal.Row, loc_drVychoziPokOp["KodPOkladniOperace"].ToString());
                        // This uses the static POKLADNA_POHYB, not the parameter. The two must
                        // agree for the lookup to find the same operation.
                        WritePoklOperaceToMatrixRow(pVal, POKLADNA_POHYB);

                        // The row filler called above also freezes and unfreezes the form, so the
                        // form is unfrozen again here before Update.
                        loc_aboForm.Freeze(false);
                        loc_bFreeze = false;

                        loc_aboForm.Update();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (loc_bFreeze) loc_aboForm.Freeze(false);

                if (loc_aboForm != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(loc_aboForm)) System.Runtime.InteropServices.Marshal.ReleaseComObject(loc_aboForm);
                    loc_aboForm = null;
                }
                if (loc_aboMatrix != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(loc_aboMatrix)) System.Runtime.InteropServices.Marshal.ReleaseComObject(loc_aboMatrix);
                    loc_aboMatrix = null;
                }
            }
        }

        /// <summary>
        /// Resolves the event's form by its UID and passes it to the form-based overload, so
        /// lost-focus and validate events can reset the desk field and series. Exceptions go back
        /// to the caller.
        /// </summary>
        private static void SetValueOnOFormBeforeSave(ItemEvent pVal, PokladnaPohyb PokPohyb)
        {
            try
            {
                SetValueOnOFormBeforeSave(callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID), PokPohyb);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Copies the desk code from the label into the bound field "ePokl" so it is saved, and
        /// then reselects the series.
        /// </summary>
        private static void SetValueOnOFormBeforeSave(Form callaza_a_sboForm, PokladnaPohyb PokPohyb)
        {
            try
            {
                // The label's value is copied as read, without trimming, into the bound "ePokl"
                // field, so the saved desk code is the one shown on the form.
                callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "ePokl", callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_a_sboForm, "sTypPokl"));

                // The series is chosen again, because the document date and the desk prefix decide
                // the right series.
                CALLAZA_m_SetSeriesForm(ref callaza_a_sboForm, PokPohyb);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the default cash operation chosen in combo "cmKPoklO" for the desk shown on the
        /// form. Returns null, after a message, when nothing is selected or no operation matches.
        /// </summary>
        private static DataRow GetSelectedVychoziPokladniOperaceOnForm(ItemEvent pVal, PokladnaPohyb PokladnaPohyb)
        {
            // The combo is read through the form UID and gives the operation code that is
            // currently selected.
            string loc_sKodPokladnIOperace = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(pVal.FormUID, "cmKPoklO").ToString();
            if (loc_sKodPokladnIOperace == "")
            {
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "GetSelectedVychoziPokladniOperaceOnForm_01");
                // With no default operation selected, the user is told and null is returned, so
                // the caller leaves the row as it is.
                callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");

                return null;
            }
            // The desk code comes from label "sTypPokl" untrimmed, while GetKodPokladnyOnForm
            // trims it before its lookup.
            return GetPokladniOperace(loc_sKodPokladnIOperace, callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(pVal.FormUID, "sTypPokl").ToString(), PokladnaPohyb);
        }

        /// <summary>
        /// Finds an operation by code, desk and direction, ignoring the case of the code and desk.
        /// If no desk-specific match exists, it repeats the search with desk "*", which holds
        /// operations shared by all desks. It returns null with a message only after the "*" search
        /// fails. An empty operation code goes straight to the "*" search and then to the message.
        /// </summary>
        private static DataRow GetPokladniOperace(string KodPokladnIOperace, string KodPokladny, PokladnaPohyb PokladnaPohyb)
        {
            try
            {
                // With an empty code the desk-specific loop is skipped, so the method falls
                // through to the "*" search and then to the message.
                if (string.IsNullOrEmpty(KodPokladnIOperace) == false)
                {
                    foreach (DataRow loc_drPoklOp in callaza_i_dtPokladniOperace.Rows)
                    {
                        // Code and desk are compared in upper case, so "pv" matches "PV". The
                        // direction must equal the enum name exactly, "P" or "V".
                        if (loc_drPoklOp["KodPOkladniOperace"].ToString().ToUpper() == KodPokladnIOperace.ToUpper() &&
                            loc_drPoklOp["KodPOkladny"].ToString().ToUpper() == KodPokladny.ToUpper() &&
                            loc_drPoklOp["TypPokladniOperace"].ToString() == PokladnaPohyb.ToString())
                        {
                            return loc_drPoklOp;
                        }
                    }
                }

                // The recursive call passes "*", so the recursion is at most one level deep.
                if (KodPokladny != "*")
                {
                    return GetPokladniOperace(KodPokladnIOperace, "*", PokladnaPohyb);
                }
                // The message is built inside the "*" call. Example: code "PV" missing for desk
                // "K1" and for "*" shows "PV" with desk "*" in the message.
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "GetPokladniOperace_01");
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", KodPokladnIOperace);
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", KodPokladny);

                callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                return null;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Selects the document series that matches the desk's prefix for the direction and the
        /// period indicator of the document date. The series combo "87" is changed only when the
        /// wanted series differs from the current one and is among its valid values. Otherwise a
        /// message names the missing series or prefix. Errors are shown rather than rethrown.
        /// </summary>
        private static void CALLAZA_m_SetSeriesForm(ref Form callaza_loc_sboForm, PokladnaPohyb callaza_a_oPokPohyb)
        {
            Boolean loc_bFreeze = false;
            // Records whether the wanted series is among the valid values of combo "87".
            Boolean loc_bSniffingFound = false;

            try
            {
                string loc_sSelect;
                string loc_sTableName = "";
                string loc_sDocDate = "";
                string loc_sIndicator = "";
                string loc_sSeries = "";

                string loc_sCurrPokPrefix = "";
                callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_loc_sboForm, "sTypPokl").ToString();
                switch (callaza_a_oPokPohyb)
                {
                    // Receipts read series data from ORCT and use the receipt prefix. Every other
                    // direction uses OVPM and the expense prefix.
                    case PokladnaPohyb.P://PokladnaPohyb.Prijem
                        loc_sTableName = "ORCT";
                        // The prefix comes from the shared desk row, so that row must already be
                        // the desk of this form.
                        loc_sCurrPokPrefix = callaza_i_drCiselnikPokladen["PrefixPrijem"].ToString();
                        break;

                    // Any direction other than P, including V, uses OVPM and PrefixVydej.
                    default://PokladnaPohyb.Vydej
                        loc_sTableName = "OVPM";
                        loc_sCurrPokPrefix = callaza_i_drCiselnikPokladen["PrefixVydej"].ToString();
                        break;
                }

                // The document date is read from the data source in its stored form and inserted
                // into the indicator query as is.
                loc_sDocDate = callaza_loc_sboForm.DataSources.DBDataSources.Item(loc_sTableName).GetValue("DocDate", 0);

                // The indicator is the first value of the indicator query for the stored DocDate.
                loc_sSelect = callaza_i_sSelectIndicator.Replace("callaza_parameter", loc_sDocDate);
                loc_sIndicator = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(loc_sSelect);

                // Prefix and indicator are put into the series query. Example: prefix "PK" with
                // indicator "2" asks for the series that has both.
                loc_sSelect = callaza_i_sSelectSeries.Replace("callaza_parameter1", loc_sCurrPokPrefix);
                loc_sSelect = loc_sSelect.Replace("callaza_parameter2", loc_sIndicator);

                DataTable loc_dtSeries;
                loc_dtSeries = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(loc_sSelect);
                // No series for the prefix and indicator leads to the message in the else branch,
                // which names both values.
                if (loc_dtSeries.Rows.Count > 0)
                {
                    string loc_sCurrSeries;
                    string loc_sSeriesValue;

                    // The current series is read from the same data source as the document date.
                    loc_sCurrSeries = callaza_loc_sboForm.DataSources.DBDataSources.Item(loc_sTableName).GetValue("Series", 0);
                    // Only the first returned series is used.
                    loc_sSeriesValue = loc_dtSeries.Rows[0]["Series"].ToString();

                    // When the form already has the wanted series, the combo is not touched.
                    if (loc_sSeriesValue != loc_sCurrSeries)
                    {
                        SAPbouiCOM.Item loc_sboItmCmbSeries = callaza_loc_sboForm.Items.Item("87");

                        SAPbouiCOM.ComboBox loc_sboCmbSeries = null;
                        loc_sboCmbSeries = loc_sboItmCmbSeries.Specific;

                        // The combo's valid values are searched by value, so the series must be
                        // offered on this form before it can be selected.
                        foreach (SAPbouiCOM.ValidValue loc_sboValV in loc_sboCmbSeries.ValidValues)
                        {
                            if (loc_sboValV.Value == loc_sSeriesValue)
                            {
                                loc_bSniffingFound = true;
                                break;
                            }
                        }
                        if (loc_bSniffingFound == true)
                        {
                            callaza_loc_sboForm.Freeze(true);
                            loc_bFreeze = true;

                            // Selecting by value changes the form's series. The freeze around it
                            // keeps the change from showing in steps.
                            loc_sboCmbSeries.Select(loc_sSeriesValue, BoSearchKey.psk_ByValue);

                            callaza_loc_sboForm.Freeze(false);
                            loc_bFreeze = false;

                            callaza_loc_sboForm.Update();
                        }
                        else
                        {
                            // A series that exists but is not offered is reported by its
                            // SeriesName from the query.
                            string loc_sAliasName = loc_dtSeries.Rows[0]["SeriesName"].ToString();
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SetSeriesForm_02");
                            callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", loc_sAliasName);
                            callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                        }
                    }
                }
                else
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SetSeriesForm_01");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", loc_sCurrPokPrefix);
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", loc_sIndicator);
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                }
            }
            catch (Exception ex)
            {
                // Any exception only shows a message, so the caller carries on with whatever
                // series the form had.
                loc_bSniffingFound = false;
                callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "OK", "", "");
            }
            finally
            {
                // Only a freeze that this method started and did not undo is undone here.
                if (loc_bFreeze) callaza_loc_sboForm.Freeze(false);
            }
        }

        /// <summary>
        /// Computes the rounding difference of the document total and writes it into the last row
        /// of the account matrix. The row uses the desk's rounding account for the current
        /// direction. Nothing is written when the difference is zero, or when the account tab "58"
        /// is not the selected tab.
        /// </summary>
        private static void ZaokrouhleniCastky(ItemEvent pVal, PokladnaPohyb PokladnaPohyb)
        {
            Boolean loc_bFreeze = false;
            SAPbouiCOM.Form loc_aboForm;
            // The form is fetched outside the try block, so a failure here goes to the caller
            // without the cleanup in the catch.
            loc_aboForm = callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

            try
            {
                string loc_sValueToRound = "";
                // The currency is taken from combo "74". It decides which total is rounded and
                // which matrix column receives the difference.
                string loc_sCurrency = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(loc_aboForm, "74").ToString();
                // Local-currency documents take their total from item "77". Any other currency
                // takes it from item "82". The currency code is stripped before the value is
                // parsed.
                if (loc_sCurrency == callaza_i_clsAddOn.CALLAZA_p_LocalCurrency)
                {
                    loc_sValueToRound = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_OdstranKodMeny(callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(pVal.FormUID, "77").ToString());
                }
                else
                {
                    loc_sValueToRound = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_OdstranKodMeny(callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(pVal.FormUID, "82").ToString());
                }


                // The text total is converted from the application's number format to the SQL
                // format and then parsed to a decimal.
                Decimal loc_Value = callaza_i_clsAddOn.CALLAZA_p_Form.CALLAZA_m_ParseDecimal(callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(loc_sValueToRound));
                Decimal loc_DecValue = 0;

                ZaokruhlitAko loc_ZaokrouhlitAko;
                // Unknown or empty rounding modes fall back to Normal. The comparison ignores
                // case.
                switch (callaza_i_drCiselnikPokladen["ZpusobZaokrouhledni"].ToString().ToUpper())
                {
                    case "UP":
                        loc_ZaokrouhlitAko = ZaokruhlitAko.Hore;
                        break;
                    case "DOWN":
                        loc_ZaokrouhlitAko = ZaokruhlitAko.Dole;
                        break;
                    default:
                        loc_ZaokrouhlitAko = ZaokruhlitAko.Normal;
                        break;
                }
                // Unit codes map as follows: "10" is one decimal, "50" is half units, "00" is
                // whole units, "05" is five hundredths. Any other value rounds only to the totals
                // accuracy.
                switch (callaza_i_drCiselnikPokladen["ZaokrouhlitNa"].ToString())
                {
                    case "10":
                        loc_DecValue = CALLAZA_m_ZaokruhliSpecial(ZaokruhlitNa.Desiatniky, loc_ZaokrouhlitAko, loc_Value, callaza_i_iSumDec);
                        break;
                    case "50":
                        loc_DecValue = CALLAZA_m_ZaokruhliSpecial(ZaokruhlitNa.Patdesiatniky, loc_ZaokrouhlitAko, loc_Value, callaza_i_iSumDec);
                        break;
                    case "00":
                        loc_DecValue = CALLAZA_m_ZaokruhliSpecial(ZaokruhlitNa.Cele, loc_ZaokrouhlitAko, loc_Value, callaza_i_iSumDec);
                        break;
                    case "05":
                        loc_DecValue = CALLAZA_m_ZaokruhliSpecial(ZaokruhlitNa.Patcenty, loc_ZaokrouhlitAko, loc_Value, callaza_i_iSumDec);
                        break;
                    default:
                        loc_DecValue = CALLAZA_m_ZaokruhliSpecial(ZaokruhlitNa.Standard, loc_ZaokrouhlitAko, loc_Value, callaza_i_iSumDec);
                        break;
                }

                // The difference is rounded to four places so that leftover decimal digits do not
                // count as a real difference. Example: rounding 12.31 up to 12.4 gives a
                // difference of 0.09.
                Decimal loc_DecCompound = Math.Round(loc_DecValue - loc_Value, 4);
                // A zero difference means the total is already rounded. A warning appears on the
                // status bar and nothing is written.
                if (loc_DecCompound == Decimal.Zero)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "ZaokrouhleniCastky_01");
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg, BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Warning);
                    return;//Je zaokrouhleno
                }
                else
                {
                    // The matrix is changed only while tab "58" is selected. On another tab the
                    // method returns without a message.
                    if (loc_aboForm.Items.Item("58").Specific.Selected)
                    {
                        SAPbouiCOM.Matrix loc_aboMatrix;
                        loc_aboMatrix = loc_aboForm.Items.Item("71").Specific;

                        Int32 loc_lSapRowCount;
                        // The rounding line is written into the last matrix row, so the rounding
                        // account and amount overwrite whatever that row holds.
                        loc_lSapRowCount = loc_aboMatrix.RowCount;
                        loc_bFreeze = true;
                        loc_aboForm.Freeze(true);


                        string loc_sPoklUcet = "";
                        string loc_sValue = "";
                        Boolean loc_bFillCompoundRow = true;

                        // Only P and V are handled. Any other value would write no account but
                        // still fill the description and amount.
                        switch (PokladnaPohyb)
                        {
                            //in PRIJEM Pokladna
                            case PokladnaPohyb.P:
                                // The rounding account for receipts goes into the template, and
                                // the first value returned is the account's currency.
                                loc_sPoklUcet = callaza_i_sSelectPoklUcetZaokr.Replace("callaza_parameter1", callaza_i_drCiselnikPokladen["UcetZaokrouhleniPrijem"].ToString());
                                loc_sValue = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(loc_sPoklUcet);
                                // The rounding account is used only if its currency matches the
                                // document currency or is "##". Any other currency leaves the
                                // matrix untouched and shows the account together with its
                                // currency.
                                if (loc_sValue == loc_sCurrency || loc_sValue == "##")
                                {
                                    // The rounding account is written into the account column of
                                    // the last row.
                                    callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(loc_aboMatrix, callaza_i_sColAccount, loc_lSapRowCount, callaza_i_drCiselnikPokladen["UcetZaokrouhleniPrijem"].ToString());
                                }
                                else
                                {
                                    loc_aboForm.Freeze(false);
                                    loc_bFreeze = false;

                                    loc_bFillCompoundRow = false;

                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "ZaokrouhleniCastky_03");
                                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + " " + callaza_i_drCiselnikPokladen["UcetZaokrouhleniPrijem"].ToString() + " / " + loc_sValue, 1, "", "", "");
                                }
                                break;
                            //in VYDEJ Pokladna
                            case PokladnaPohyb.V:
                                // Expenses use UcetZaokrouhleniVydej in the same way as receipts
                                // use UcetZaokrouhleniPrijem.
                                loc_sPoklUcet = callaza_i_sSelectPoklUcetZaokr.Replace("callaza_parameter1", callaza_i_drCiselnikPokladen["UcetZaokrouhleniVydej"].ToString());
                                loc_sValue = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(loc_sPoklUcet);
                                // As for receipts, only a matching currency or "##" lets the
                                // account be written.
                                if (loc_sValue == loc_sCurrency || loc_sValue == "##")
                                {
                                    callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(loc_aboMatrix, callaza_i_sColAccount, loc_lSapRowCount, callaza_i_drCiselnikPokladen["UcetZaokrouhleniVydej"].ToString());
                                }
                                else
                                {
                                    loc_aboForm.Freeze(false);
                                    loc_bFreeze = false;

                                    loc_bFillCompoundRow = false;

                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "ZaokrouhleniCastky_03");
                                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + " " + callaza_i_drCiselnikPokladen["UcetZaokrouhleniVydej"].ToString() + " / " + loc_sValue, 1, "", "", "");
                                }
                                break;
                        }

                        // False only when the account's currency did not match. Then the
                        // description and amount are skipped too.
                        if (loc_bFillCompoundRow)
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "ZaokrouhleniCastky_02");
                            // The last row's description column "3" gets a localized rounding
                            // text.
                            callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(loc_aboMatrix, "3", loc_lSapRowCount, callaza_i_sErrMsg);
                            // The amount goes to column "5" for local currency and to "10000024"
                            // otherwise, matching the total chosen above.
                            if (loc_sCurrency == callaza_i_clsAddOn.CALLAZA_p_LocalCurrency)
                            {
                                // The difference is converted back from the SQL number format into
                                // the application's format before it is written. Example: 0.09 is
                                // written in the user's decimal notation.
                                callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(loc_aboMatrix, "5", loc_lSapRowCount, callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(loc_DecCompound.ToString()));
                            }
                            else
                            {
                                callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(loc_aboMatrix, "10000024", loc_lSapRowCount, callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(loc_DecCompound.ToString()));
                            }

                            // The form is unfrozen and then updated, which shows all the writes to
                            // the last row together.
                            loc_aboForm.Freeze(false);
                            loc_bFreeze = false;

                            loc_aboForm.Update();
                        }
                    }
                    else
                    {
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // The form is unfrozen and refreshed only when the failure happened while it was
                // frozen. The exception is then rethrown to the caller.
                if (loc_bFreeze)
                {
                    // After unfreezing, the form is updated and its COM reference released, and
                    // then the exception goes back to the caller.
                    loc_aboForm.Freeze(false);

                    loc_aboForm.Update();

                    if (System.Runtime.InteropServices.Marshal.IsComObject(loc_aboForm)) System.Runtime.InteropServices.Marshal.ReleaseComObject(loc_aboForm);
                    loc_aboForm = null;
                }
                throw ex;
            }
        }

        /// <summary>
        /// Fills a matrix row from the cash operation typed in column U_WELRILIO_PoklOp. It writes
        /// the account, description, tax code, project and distribution rules. Project and
        /// dimension columns are written only when they are editable. An unknown operation code
        /// shows a message and leaves the row unchanged.
        /// </summary>
        private static void WritePoklOperaceToMatrixRow(ItemEvent pVal, PokladnaPohyb PokladnaPohyb)
        {
            Boolean loc_bFreeze = false;
            SAPbouiCOM.Form loc_aboForm = null;
            SAPbouiCOM.Matrix loc_aboMatrix = null;

            try
            {
                // The matrix is always "71", whichever item fired the event.
                loc_aboMatrix = callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID).Items.Item("71").Specific;

                // The desk code is taken from label "sTypPokl", so operations are matched to the
                // desk shown on the form.
                string loc_sPokladna = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(pVal.FormUID, "sTypPokl").ToString();
                // The operation code is read from the row the user has just left.
                string loc_sKodPoklOpe = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(loc_aboMatrix, "U_WELRILIO_PoklOp", pVal.Row);

                // The existence check uses the same "*" fallback and shows no message, so
                // GetPokladniOperace below finds a row and does not show its message.
                if (ExistPokladniOperace(loc_sKodPoklOpe, loc_sPokladna, PokladnaPohyb))
                {
                    DataRow loc_drVychoziPokOp = GetPokladniOperace(loc_sKodPoklOpe, loc_sPokladna, PokladnaPohyb);
                    if (loc_drVychoziPokOp != null)
                    {
                        loc_aboForm = callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                        loc_aboForm.Freeze(true);
                        loc_bFreeze = true;

                        // The operation's account, name and tax code go into the account column,
                        // column "3" and column "4" of the row.
                        callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(loc_aboMatrix, callaza_i_sColAccount, pVal.Row, loc_drVychoziPokOp["UcetpokladniOperace"].ToString());
                        callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(loc_aboMatrix, "3", pVal.Row, loc_drVychoziPokOp["NazevPokladniOperace"].ToString());
                        callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(loc_aboMatrix, "4", pVal.Row, loc_drVychoziPokOp["KodDPH"].ToString());
                        // The project is written only when column "10000010" is editable. A locked
                        // column keeps its value.
                        if (loc_aboMatrix.Columns.Item("10000010").Editable)
                        {
                            callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(loc_aboMatrix, "10000010", pVal.Row, loc_drVychoziPokOp["Projekt"].ToString());
                        }
                        // ProfitCntr is the first dimension. In the "U" style the other dimensions
                        // are appended to it.
                        string loc_sDistrRuleCode = loc_drVychoziPokOp["ProfitCntr"].ToString();
                        // In the "S" style each active dimension 2 to 5 has its own column. In the
                        // "U" style all dimensions are joined into one distribution-rule cell,
                        // separated by ";".
                        if (callaza_i_sUseMltDims == "Y" && callaza_i_sMDStyle == "S")
                        {
                            // In the "S" style, dimensions 2 to 5 are written to their own
                            // columns, and only when the dimension is active and its column is
                            // editable.
                            if (callaza_i_htActiveDim.ContainsKey("2") && loc_aboMatrix.Columns.Item("10000036").Editable)
                                callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(loc_aboMatrix, "10000036", pVal.Row, loc_drVychoziPokOp["ProfitCnt2"].ToString());
                            if (callaza_i_htActiveDim.ContainsKey("3") && loc_aboMatrix.Columns.Item("10000038").Editable)
                                callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(loc_aboMatrix, "10000038", pVal.Row, loc_drVychoziPokOp["ProfitCnt3"].ToString());
                            if (callaza_i_htActiveDim.ContainsKey("4") && loc_aboMatrix.Columns.Item("10000040").Editable)
                                callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(loc_aboMatrix, "10000040", pVal.Row, loc_drVychoziPokOp["ProfitCnt4"].ToString());
                            if (callaza_i_htActiveDim.ContainsKey("5") && loc_aboMatrix.Columns.Item("10000042").Editable)
                                callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(loc_aboMatrix, "10000042", pVal.Row, loc_drVychoziPokOp["ProfitCnt5"].ToString());
                        }
                        else if (callaza_i_sUseMltDims == "Y" && callaza_i_sMDStyle == "U")
                        {
                            // Each inactive dimension still keeps its separator, so positions do
                            // not shift. Trailing separators are then trimmed. Example: with rule
                            // A and only dimension 3 set to C, the result is "A;;C".
                            loc_sDistrRuleCode = loc_sDistrRuleCode + ";";
                            // Only active dimensions add their value. An inactive one adds nothing
                            // between its separators.
                            if (callaza_i_htActiveDim.ContainsKey("2"))
                                loc_sDistrRuleCode = loc_sDistrRuleCode + loc_drVychoziPokOp["ProfitCnt2"].ToString();
                            loc_sDistrRuleCode = loc_sDistrRuleCode + ";";
                            if (callaza_i_htActiveDim.ContainsKey("3"))
                                loc_sDistrRuleCode = loc_sDistrRuleCode + loc_drVychoziPokOp["ProfitCnt3"].ToString();
                            loc_sDistrRuleCode = loc_sDistrRuleCode + ";";
                            if (callaza_i_htActiveDim.ContainsKey("4"))
                                loc_sDistrRuleCode = loc_sDistrRuleCode + loc_drVychoziPokOp["ProfitCnt4"].ToString();
                            loc_sDistrRuleCode = loc_sDistrRuleCode + ";";
                            if (callaza_i_htActiveDim.ContainsKey("5"))
                                loc_sDistrRuleCode = loc_sDistrRuleCode + loc_drVychoziPokOp["ProfitCnt5"].ToString();
                            // Example: rule "A" with no active dimensions gives "A;;;;", which is
                            // trimmed to "A". An empty rule with nothing active becomes "".
                            while (loc_sDistrRuleCode.EndsWith(";"))
                            {
                                loc_sDistrRuleCode = loc_sDistrRuleCode.Substring(0, loc_sDistrRuleCode.Length - 1);
                            }
                        }
                        // The column used was chosen at init. It is "10000044" for the "U" style
                        // and "10000012" otherwise.
                        if (loc_aboMatrix.Columns.Item(callaza_i_sColOcrCode).Editable)
                        {
                            // The rule code goes into the column chosen at init, and only when
                            // that column is editable.
                            callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(loc_aboMatrix, callaza_i_sColOcrCode, pVal.Row, loc_sDistrRuleCode);
                        }

                        loc_aboForm.Freeze(false);
                        loc_bFreeze = false;

                        loc_aboForm.Update();
                    }
                }
                else
                {
                    // An operation missing for both this desk and "*" leads to a message naming
                    // the typed code, and the row is left as it is.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "WritePoklOperaceToMatrixRow_01");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", loc_sKodPoklOpe);
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The finally block undoes the freeze and releases the form and matrix references,
                // whether the row was filled or not.
                if (loc_bFreeze) loc_aboForm.Freeze(false);

                if (loc_aboForm != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(loc_aboForm)) System.Runtime.InteropServices.Marshal.ReleaseComObject(loc_aboForm);
                    loc_aboForm = null;
                }
                if (loc_aboMatrix != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(loc_aboMatrix)) System.Runtime.InteropServices.Marshal.ReleaseComObject(loc_aboMatrix);
                    loc_aboMatrix = null;
                }
            }
        }

        /// <summary>
        /// Uses the same matching rules and "*" fallback as GetPokladniOperace, but reports a miss
        /// without a message.
        /// </summary>
        private static Boolean ExistPokladniOperace(string KodPokladniOperace, string Pokladna, PokladnaPohyb PokladnaPohyb)
        {
            // Matching ignores case for code and desk, and needs an exact match of the direction
            // name, just as in GetPokladniOperace.
            foreach (DataRow loc_drPoklOp in callaza_i_dtPokladniOperace.Rows)
            {
                if (loc_drPoklOp["KodPOkladniOperace"].ToString().ToUpper() == KodPokladniOperace.ToUpper() &&
                    loc_drPoklOp["KodPOkladny"].ToString().ToUpper() == Pokladna.ToUpper() &&
                    loc_drPoklOp["TypPokladniOperace"].ToString() == PokladnaPohyb.ToString())
                {
                    return true;
                }
            }
            // When the desk is not "*", the search is repeated once for the shared "*" operations.
            if (Pokladna != "*")
            {
                return ExistPokladniOperace(KodPokladniOperace, "*", PokladnaPohyb);
            }
            return false;
        }

        /// <summary>
        /// Looks up a desk row by code in the desk table, ignoring case, and returns the first
        /// match. When no row matches, the user gets a localized message with the code and the
        /// method returns null.
        /// </summary>
        private static DataRow GetPokladnu(string KodPokladny)
        {
            DataRow RetVal = null;

            foreach (DataRow loc_drPokl in callaza_i_dtCiselnikPokladen.Rows)
            {
                // Example: "k1" matches a row whose KodPOkladny is "K1".
                if (loc_drPokl["KodPOkladny"].ToString().ToUpper() == KodPokladny.ToUpper())
                {
                    return loc_drPokl;
                }
            }
            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "GetPokladnu_01");
            callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", KodPokladny);
            callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");

            return RetVal;
        }

        /// <summary>
        /// Looks up the desk by the trimmed code shown in "sTypPokl". It returns null after a
        /// message when the code is unknown.
        /// </summary>
        private static DataRow GetKodPokladnyOnForm(string callaza_a_sFormUID)
        {
            // The label value is trimmed, so spaces around the code in "sTypPokl" do not stop the
            // lookup.
            return GetPokladnu(callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_a_sFormUID, "sTypPokl").ToString().Trim());
        }

        /// <summary>
        /// The lookup result is not used. The balance is refreshed on the row that was passed in.
        /// </summary>
        private static void ReloadMenaAndZustatekPokladny(ref DataRow CisPokl)
        {
            GetPokladnu(CisPokl["KodPOkladny"].ToString());
            // The passed row is updated in place. Since it is a row of the desk table, later
            // lookups of this desk see the new balance.
            GetMenaAndZustatekPokladny(ref CisPokl);
        }

        /// <summary>
        /// Overwrites the cash currency and balance in the passed row with the first row of the
        /// query. With no rows, the cached values stay as they were.
        /// </summary>
        private static void GetMenaAndZustatekPokladny(ref DataRow CisPokl)
        {
            if (CisPokl["KodPOkladny"] != null)
            {
                string loc_sSelect;
                // The template gets the desk account, the local currency and the account segment
                // separator.
                loc_sSelect = callaza_i_sSelectMenaZost.Replace("callaza_parameter1", CisPokl["UcetPokladny"].ToString());
                loc_sSelect = loc_sSelect.Replace("callaza_parameter2", callaza_i_clsAddOn.CALLAZA_p_LocalCurrency);
                loc_sSelect = loc_sSelect.Replace("callaza_parameter3", callaza_i_clsAddOn.CALLAZA_p_AccountSegmentsSeparator);

                DataTable loc_RecordSet = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(loc_sSelect);

                if (loc_RecordSet.Rows.Count > 0)
                {
                    // Only the first result row is used, and both columns are copied into the desk
                    // row.
                    CisPokl["MenaPokladny"] = loc_RecordSet.Rows[0]["MenaPokladny"];
                    CisPokl["ZustatekVPokladne"] = loc_RecordSet.Rows[0]["ZustatekVPokladne"];
                }
            }
        }

        /// <summary>
        /// Rounds a total by the cash desk's rounding unit and direction, then to
        /// callaza_a_iDecimals places. Direction works by shifting the value by a correction just
        /// under half a unit before rounding half away from zero. Hore shifts up, Dole shifts down,
        /// and Normal adds nothing.
        /// </summary>
        private static decimal CALLAZA_m_ZaokruhliSpecial(ZaokruhlitNa callaza_a_ZaokruhlitNa, ZaokruhlitAko callaza_a_ZaokruhlitAko, decimal callaza_a_dValue, int callaza_a_iDecimals)
        {
            decimal loc_dValue = callaza_a_dValue;
            // The correction starts at zero, so Normal, which sets no correction, rounds the value
            // unchanged.
            decimal loc_dKorekce = new decimal();
            int loc_iDecimals = callaza_a_iDecimals;

            switch (callaza_a_ZaokruhlitNa)
            {
                case ZaokruhlitNa.Standard:
                    // Standard only rounds to the totals accuracy, with midpoints away from zero.
                    // Example with 2 places: 12.345 becomes 12.35.
                    loc_dValue = Math.Round(loc_dValue, loc_iDecimals, MidpointRounding.AwayFromZero);
                    break;
                // Rounds to one decimal place. The correction is 0.049. Example: Hore turns 12.31
                // into 12.359 and then 12.4. Dole turns 12.39 into 12.341 and then 12.3. Normal
                // turns 12.35 into 12.4.
                case ZaokruhlitNa.Desiatniky:
                    loc_iDecimals = 1;
                    switch (callaza_a_ZaokruhlitAko)
                    {
                        case ZaokruhlitAko.Hore:
                            // decimal(49, 0, 0, false, 3) is 49 scaled by 10^-3, which is +0.049.
                            // The Dole case builds the negative value.
                            loc_dKorekce = new decimal(49, 0, 0, false, (byte)3);
                            break;
                        case ZaokruhlitAko.Dole:
                            loc_dKorekce = new decimal(49, 0, 0, true, (byte)3);
                            break;
                        case ZaokruhlitAko.Normal:
                            break;
                    }
                    loc_dValue += loc_dKorekce;
                    // The one-decimal result is then rounded again at the end to the totals
                    // accuracy. With 2 places, 12.4 stays 12.4.
                    loc_dValue = Math.Round(loc_dValue, loc_iDecimals, MidpointRounding.AwayFromZero);
                    break;
                // Rounds to whole or half units by looking at the fraction above the integer part.
                // A fraction below 0.25 drops to the integer, 0.75 or more goes to the next
                // integer, and anything between gives .50.
                case ZaokruhlitNa.Patdesiatniky://1/2
                    // Casting to int truncates toward zero, so the fraction is measured from the
                    // integer part. For a negative value the bands below therefore apply to a
                    // negative fraction.
                    int loc_iLocValue = (int)loc_dValue;
                    switch (callaza_a_ZaokruhlitAko)
                    {
                        // Hore and Dole shift the fraction before it is compared with the bands,
                        // and Normal compares the raw fraction.
                        case ZaokruhlitAko.Hore:
                            // The correction of 0.249 moves the band edges in the chosen
                            // direction. Example: Hore on 12.30 gives a fraction of 0.549, so the
                            // result is 12.50. Dole on 12.70 gives 0.451, so the result is also
                            // 12.50.
                            loc_dKorekce = new decimal(249, 0, 0, false, (byte)3);
                            break;
                        case ZaokruhlitAko.Dole:
                            loc_dKorekce = new decimal(249, 0, 0, true, (byte)3);
                            break;
                        case ZaokruhlitAko.Normal:
                            break;
                    }
                    // The fraction is the value plus correction minus the integer part. Example: a
                    // negative value with Normal, -12.30, gives -0.30, which is below 0.25, so the
                    // result is -12.
                    decimal loc_PomValue = loc_dValue + loc_dKorekce - loc_iLocValue;
                    // The threshold is 0.25. Example with Normal: 12.20 becomes 12 and 12.80
                    // becomes 13.00.
                    if (loc_PomValue < new decimal(25, 0, 0, false, 2))
                    {
                        loc_dValue = loc_iLocValue;
                    }
                    else
                    {
                        if (loc_PomValue >= new decimal(75, 0, 0, false, 2))
                        {
                            // decimal(100, 0, 0, false, 2) is 1.00, so a fraction of 0.75 or more
                            // gives the next integer. Example: 12.80 gives 13.00.
                            loc_dValue = loc_iLocValue + new decimal(100, 0, 0, false, 2);
                        }
                        else
                        {
                            // Fractions from 0.25 up to just under 0.75 give a half. Example with
                            // Normal: 12.40 becomes 12.50.
                            loc_dValue = loc_iLocValue + new decimal(50, 0, 0, false, 2);
                        }
                    }
                    break;
                // Rounds to whole units with a correction of 0.49. Example: Hore turns 12.10 into
                // 12.59 and then 13. Dole turns 12.90 into 12.41 and then 12.
                case ZaokruhlitNa.Cele:
                    // Whole units force zero decimals for this rounding step. The final rounding
                    // to the totals accuracy keeps the whole number.
                    loc_iDecimals = 0;
                    switch (callaza_a_ZaokruhlitAko)
                    {
                        case ZaokruhlitAko.Hore:
                            // decimal(49, 0, 0, false, 2) is +0.49. Example with Normal: 12.50
                            // rounds away from zero to 13.
                            loc_dKorekce = new decimal(49, 0, 0, false, (byte)2);
                            break;
                        case ZaokruhlitAko.Dole:
                            loc_dKorekce = new decimal(49, 0, 0, true, (byte)2);
                            break;
                        case ZaokruhlitAko.Normal:
                            break;
                    }
                    loc_dValue += loc_dKorekce;
                    loc_dValue = Math.Round(loc_dValue, loc_iDecimals, MidpointRounding.AwayFromZero);
                    break;
                // Rounds to a step of 0.05 by scaling by 20, rounding to an integer and scaling
                // back. The correction of 0.02 sets the direction. Example: Hore turns 12.31 into
                // 12.33, then 246.6, then 247, then 12.35. Normal turns 12.31 into 246.2, then
                // 246, then 12.30.
                case ZaokruhlitNa.Patcenty:
                    switch (callaza_a_ZaokruhlitAko)
                    {
                        case ZaokruhlitAko.Hore:
                            // decimal(2, 0, 0, false, 2) is +0.02. Example with Dole: 12.39
                            // becomes 12.37, then 247.4, then 247, then 12.35.
                            loc_dKorekce = new decimal(2, 0, 0, false, (byte)2);
                            break;
                        case ZaokruhlitAko.Dole:
                            loc_dKorekce = new decimal(2, 0, 0, true, (byte)2);
                            break;
                        case ZaokruhlitAko.Normal:
                            break;
                    }
                    loc_dValue += loc_dKorekce;
                    // Math.Round with one argument rounds to a whole number, here with midpoints
                    // away from zero. Dividing by 20 brings the result back to steps of 0.05.
                    loc_dValue = Math.Round((loc_dValue * 20), MidpointRounding.AwayFromZero) / 20;
                    break;
            }

            // The final rounding to the totals accuracy applies to every unit. If
            // callaza_a_iDecimals is smaller than the unit's own precision, it coarsens the result
            // further.
            return Math.Round(loc_dValue, callaza_a_iDecimals, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Checks that the description, tax and amount columns can be edited. The amount counts as
        /// editable if either "5" or "10000024" is. Otherwise it lists the captions of the locked
        /// columns, one per line, after the message. Errors are shown and treated as not editable.
        /// </summary>
        private static Boolean m_IsColumnsEditable(ref Matrix a_sboMatrix, out string a_sErrMsg)
        {
            // Starts as false, so an exception while checking the columns makes the method report
            // the columns as not editable.
            Boolean loc_RetVal = false;
            a_sErrMsg = "";

            try
            {
                // Collects the captions of the locked columns in the order description, tax,
                // amount.
                System.Collections.ArrayList loc_alCol = new System.Collections.ArrayList();

                if (!a_sboMatrix.Columns.Item("3").Editable)
                {
                    loc_alCol.Add(a_sboMatrix.Columns.Item("3").TitleObject.Caption);
                }
                if (!a_sboMatrix.Columns.Item("4").Editable)
                {
                    loc_alCol.Add(a_sboMatrix.Columns.Item("4").TitleObject.Caption);
                }
                // The amount counts as locked only when both "5" and "10000024" are locked, and
                // then the caption of "5" is used.
                if (!a_sboMatrix.Columns.Item("5").Editable && a_sboMatrix.Columns.Item("10000024").Editable == false)
                {
                    loc_alCol.Add(a_sboMatrix.Columns.Item("5").TitleObject.Caption);
                }

                if (loc_alCol.Count == 0)
                {
                    loc_RetVal = true;
                }
                else
                {
                    // The localized heading is followed by each caption on its own line. Example:
                    // a locked tax column gives the heading, a newline and that column's caption.
                    a_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_IsColumnsEditable_01") + "\n";
                    foreach (string col in loc_alCol)
                    {
                        a_sErrMsg += col + "\n";
                    }
                    // Removes the trailing newline after the last caption.
                    a_sErrMsg = a_sErrMsg.Substring(0, a_sErrMsg.Length - 1);
                }
            }
            catch (Exception ex)
            {
                // An exception shows its message. The error text stays empty and false is
                // returned.
                callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            return loc_RetVal;
        }
    }
}
