/*
 * Drives a form that shows a VAT control statement split into sections, with one SAP grid per
 * section row of the template. The grids are filled from stored-procedure calls, and per-column
 * totals are kept in edit boxes. The form also checks the values, exports to and imports from XML,
 * and checks the partners' VAT numbers through a VAT service. The constructor copies period,
 * stamp, template and flags from the parent form, which is one of two known types. It then
 * prepares three query texts whose placeholders are filled in stages: some at construction, the
 * start date and procedure names in CALLAZA_m_LoadForm, and section, database and action just
 * before each call. Loading fills callaza_i_htGrids (section key to pane) and
 * callaza_i_htItemsCelkom (total box to section key), which the focus, validate, import and
 * recount code all read. Export, import and verification each run on their own STA thread, and
 * their busy flags are shared with the close handler.
 */
#region LIBRARY
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.ProgressBar;
using CALLAZA.Base.VatService;
using SAPbouiCOM;
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.IO;
using System.Threading;
#endregion LIBRARY
namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FDKVDPH25 : CALLAZA.Base.Form.CALLAZA_Form
    {
        /// <summary>
        /// Raised by CALLAZA_m_OnInserting once per number handled during verification.
        /// CALLAZA_m_ThreadOverenieICDPH attaches CALLAZA_m_OnOverenieICDPH for the length of one
        /// run, so outside a run the event has no handler.
        /// </summary>
        public event callaza_InsertingEventHandler callaza_Inserting;

        /// <summary>
        /// Prepares everything that does not need the SAP form yet: the parent data, the template
        /// and section tables, and the three query texts with their parent-dependent placeholders
        /// filled. The date and procedure-name placeholders stay in the texts until
        /// CALLAZA_m_LoadForm runs.
        /// </summary>
        public CALLAZA_FDKVDPH25(CALLAZA.LEGVYKAZY.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            #region INITIALIZE
            // All string fields start empty and all collections start new. Later Replace, Add and
            // Contains calls therefore work even when the parent is of neither known type and the
            // parent block below sets nothing.
            callaza_i_sErrMsg = String.Empty;
            callaza_i_TemplateDphDir = "";
            callaza_i_OutputFdfDir = "";
            callaza_i_sCasovaZnacka = "";

            // This export encoding is passed to CALLAZA_Vykazy in CALLAZA_m_ThreadSaveToXML and is
            // not changed anywhere else in this class.
            callaza_i_sTypVystupu = "UTF8";
            callaza_i_htGrids = new Hashtable();
            callaza_i_htItemsCelkom = new Hashtable();
            callaza_i_alGridDateColumns = new ArrayList();
            callaza_i_sDatabazaSKUP = "";
            callaza_i_sAkcia2 = "";
            callaza_i_alPovoleneMerneJednotky = new ArrayList();
            callaza_i_sDatumOd = "";
            callaza_i_sDatumDo = "";
            callaza_i_sPrepocetCM = "";
            callaza_i_sTemplateDPH = "";

            callaza_i_sSelectSablonaKV = "";
            callaza_i_sSelectSekcie = "";
            callaza_i_sSelectExecDPHKV = "";
            callaza_i_sSelectLVNastavenia = "";
            callaza_i_sSelectExecDPHKV_H = "";
            callaza_i_sSelectExecDPHKV_H30 = "";
            #endregion INITIALIZE

            // Stored before any query is read, because CALLAZA_p_AddOn returns this field and
            // CALLAZA_p_Bussiness goes through CALLAZA_p_AddOn.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // Must come before the query texts below are built. It sets the parent reference that
            // every later branch tests, and also the dates, the currency conversion value and the
            // action suffix callaza_i_sAkcia2.
            CALLAZA_m_SettingParentForms();

            // Query 1 picks the template through the parent's VAT template code. The parent can be
            // CALLAZA_FDDPH21 or CALLAZA_FDDPH25; with neither, the placeholder stays in the
            // query.
            callaza_i_sSelectSablonaKV = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 1);
            if(callaza_i_clsFDDPH21 != null)
            {
                callaza_i_sSelectSablonaKV = callaza_i_sSelectSablonaKV.Replace("callaza_parameter", callaza_i_clsFDDPH21.CALLAZA_p_TemplateDPH);
            }
            else if (callaza_i_clsFDDPH25 != null)
            {
                callaza_i_sSelectSablonaKV = callaza_i_sSelectSablonaKV.Replace("callaza_parameter", callaza_i_clsFDDPH25.CALLAZA_p_TemplateDPH);
            }
            // The row count decides what follows. Only a single row loads the section list; with
            // zero or several rows callaza_i_dtSekcie is never assigned here.
            callaza_i_dtSablonaKV = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSablonaKV);
            if (callaza_i_dtSablonaKV.Rows.Count == 1)
            {
                // Query 2 lists the template's sections. Each row's "Sekcia" value, such as "A.1",
                // later names a grid, a form data table, the total boxes and the procedure result
                // for that section.
                callaza_i_sSelectSekcie = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 2);
                callaza_i_sSelectSekcie = callaza_i_sSelectSekcie.Replace("callaza_parameter", callaza_i_dtSablonaKV.Rows[0]["U_CALLAZA_SAB"].ToString());
                callaza_i_dtSekcie = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSekcie);
            }

            // The same query 3 is prepared twice. callaza_i_sSelectExecDPHKV is used on close;
            // callaza_i_sSelectExecDPHKV_H is used for section loading. Their procedure names are
            // filled in differently in CALLAZA_m_LoadForm.
            callaza_i_sSelectExecDPHKV = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 3);
            // Each placeholder is a literal token in the query text. String.Replace swaps every
            // occurrence and leaves the text unchanged when a token does not occur, so a query
            // without a given token simply ignores that value.
            callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            // callaza_i_sCasovaZnacka and callaza_i_iFormNumber are already set from the parent by
            // CALLAZA_m_SettingParentForms, so they must be read after that call.
            callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
            callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
            // Rounding is passed as "Y" or "N", and the currency conversion value is passed as the
            // parent gives it. With neither parent, these three tokens stay in the text.
            if (callaza_i_clsFDDPH21 != null)
            {
                callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_Sablona", callaza_i_clsFDDPH21.CALLAZA_p_TemplateDPH);
                callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_ZaokSucty", callaza_i_clsFDDPH21.CALLAZA_p_Zaokruhlovanie ? "Y" : "N");
                callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_PrepocetFC", callaza_i_clsFDDPH21.CALLAZA_p_PrepocetCM);
            }
            else if (callaza_i_clsFDDPH25 != null)
            {
                callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_Sablona", callaza_i_clsFDDPH25.CALLAZA_p_TemplateDPH);
                callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_ZaokSucty", callaza_i_clsFDDPH25.CALLAZA_p_Zaokruhlovanie ? "Y" : "N");
                callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_PrepocetFC", callaza_i_clsFDDPH25.CALLAZA_p_PrepocetCM);
            }

            // Query 4 is used as it is: CALLAZA_m_LoadForm passes it to the form data supply to
            // fill the form's items from one record.
            callaza_i_sSelectLVNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 4);

            // This copy differs from callaza_i_sSelectExecDPHKV only later. CALLAZA_m_LoadForm
            // gives it the "2" procedure names (DPH_KV2 or DPHCM_KV2), and the section loop then
            // adds the section suffix to that name.
            callaza_i_sSelectExecDPHKV_H = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 3);
            callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
            callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
            if (callaza_i_clsFDDPH21 != null)
            {
                callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_Sablona", callaza_i_clsFDDPH21.CALLAZA_p_TemplateDPH);
                callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_ZaokSucty", callaza_i_clsFDDPH21.CALLAZA_p_Zaokruhlovanie ? "Y" : "N");
                callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_PrepocetFC", callaza_i_clsFDDPH21.CALLAZA_p_PrepocetCM);
            }
            else if (callaza_i_clsFDDPH25 != null)
            {
                callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_Sablona", callaza_i_clsFDDPH25.CALLAZA_p_TemplateDPH);
                callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_ZaokSucty", callaza_i_clsFDDPH25.CALLAZA_p_Zaokruhlovanie ? "Y" : "N");
                callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_PrepocetFC", callaza_i_clsFDDPH25.CALLAZA_p_PrepocetCM);
            }

            // Query 30 takes the same placeholders as query 3. In this class it is used only by
            // the close handler for the group database, where its procedure name, DPH_KV or
            // DPHCM_KV from CALLAZA_m_LoadForm, is turned into the "_KV3" variant.
            callaza_i_sSelectExecDPHKV_H30 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 30);
            callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
            callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
            if (callaza_i_clsFDDPH21 != null)
            {
                callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_Sablona", callaza_i_clsFDDPH21.CALLAZA_p_TemplateDPH);
                callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_ZaokSucty", callaza_i_clsFDDPH21.CALLAZA_p_Zaokruhlovanie ? "Y" : "N");
                callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_PrepocetFC", callaza_i_clsFDDPH21.CALLAZA_p_PrepocetCM);
            }
            else if (callaza_i_clsFDDPH25 != null)
            {
                callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_Sablona", callaza_i_clsFDDPH25.CALLAZA_p_TemplateDPH);
                callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_ZaokSucty", callaza_i_clsFDDPH25.CALLAZA_p_Zaokruhlovanie ? "Y" : "N");
                callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_PrepocetFC", callaza_i_clsFDDPH25.CALLAZA_p_PrepocetCM);
            }

            // These units are the only values accepted in the unit column by
            // CALLAZA_m_KontrolaHodnot. ArrayList.Contains compares the strings exactly, so "KG"
            // or "t " would be reported.
            callaza_i_alPovoleneMerneJednotky.Add("t");
            callaza_i_alPovoleneMerneJednotky.Add("kg");
            callaza_i_alPovoleneMerneJednotky.Add("m");
            callaza_i_alPovoleneMerneJednotky.Add("ks");
        }
        /// <summary>
        /// Copies the parent's form number, stamp, dates, currency conversion, template and
        /// supplementary flag into fields. With a null parent, or a parent of any other type,
        /// nothing is set: both parent references stay null and the other fields keep their earlier
        /// values.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            if (base.CALLAZA_p_ParentObject != null)
            {
                // The parent is matched by the full type name, so renaming those classes turns
                // this into a form with no parent settings.
                switch (base.CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH21":
                        // Both cases read the same members from their parent type, so a member
                        // added to one case has to be added to the other to keep the two parents
                        // equal.
                        callaza_i_clsFDDPH21 = (CALLAZA.LEGVYKAZY.CALLAZA_FDDPH21)base.CALLAZA_p_ParentObject;
                        callaza_i_iFormNumber = callaza_i_clsFDDPH21.CALLAZA_p_FormNumber;
                        callaza_i_sCasovaZnacka = callaza_i_clsFDDPH21.CALLAZA_p_CasovaZnacka;
                        callaza_i_sDatumOd = callaza_i_clsFDDPH21.CALLAZA_p_DatumOd;
                        callaza_i_sDatumDo = callaza_i_clsFDDPH21.CALLAZA_p_DatumDo;
                        callaza_i_sPrepocetCM = callaza_i_clsFDDPH21.CALLAZA_p_PrepocetCM;
                        callaza_i_sTemplateDPH = callaza_i_clsFDDPH21.CALLAZA_p_TemplateDPH;
                        // "0" marks a supplementary statement and is appended to the load action.
                        callaza_i_sAkcia2 = callaza_i_clsFDDPH21.CALLAZA_p_DodatocnyKV ? "0" : "";
                        break;
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH25":
                        callaza_i_clsFDDPH25 = (CALLAZA.LEGVYKAZY.CALLAZA_FDDPH25)base.CALLAZA_p_ParentObject;
                        callaza_i_iFormNumber = callaza_i_clsFDDPH25.CALLAZA_p_FormNumber;
                        callaza_i_sCasovaZnacka = callaza_i_clsFDDPH25.CALLAZA_p_CasovaZnacka;
                        callaza_i_sDatumOd = callaza_i_clsFDDPH25.CALLAZA_p_DatumOd;
                        callaza_i_sDatumDo = callaza_i_clsFDDPH25.CALLAZA_p_DatumDo;
                        callaza_i_sPrepocetCM = callaza_i_clsFDDPH25.CALLAZA_p_PrepocetCM;
                        callaza_i_sTemplateDPH = callaza_i_clsFDDPH25.CALLAZA_p_TemplateDPH;
                        callaza_i_sAkcia2 = callaza_i_clsFDDPH25.CALLAZA_p_DodatocnyKV ? "0" : "";
                        break;
                }
            }
        }
        #region PROPERTIES
        public CALLAZA.LEGVYKAZY.CALLAZA_AddOn CALLAZA_p_AddOn { get { return callaza_i_clsAddOn; } }
        /// <summary>
        /// Not cached: every use goes through the add-on, so it returns whatever business object
        /// the add-on holds at that moment.
        /// </summary>
        public CALLAZA.LEGVYKAZY.CALLAZA_Bussiness CALLAZA_p_Bussiness { get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; } }
        #endregion PROPERTIES
        /// <summary>
        /// Read from this form's item, which CALLAZA_m_LoadForm copies from the parent. In this
        /// class it is passed only to the document list print.
        /// </summary>
        public string CALLAZA_p_NazovFirmy
        {
            get
            {
                return base.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
            }
        }
        /// <summary>
        /// Used only by CALLAZA_m_PrintZoznamDokladov. With all four items empty the result is " ,
        /// " rather than an empty string.
        /// </summary>
        public string CALLAZA_p_Adresa
        {
            get
            {
                // The address is put together as "street number, postcode city".
                return base.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + base.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + "," + " " +
                   base.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " + base.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
            }
        }
        #region FORM EVENTS
        /// <summary>
        /// The form's own setup runs first, so the items, grids and data tables exist before the
        /// base load event runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }
        /// <summary>
        /// Runs after the close has been allowed. It sends the cleanup call for the current company
        /// and, in group VAT, the same call for the group database. Both use the texts prepared in
        /// the constructor and in CALLAZA_m_LoadForm.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // On close the action "3" call is sent first for the current company. The group
            // database is filled in only when group VAT is on; otherwise its placeholder becomes
            // empty.
            string callaza_l_sSelect = callaza_i_sSelectExecDPHKV.Replace("callaza_DatabazaSKUP", (callaza_i_bSkupinovaDPH ? base.CALLAZA_p_SboCompany.CompanyDB : ""));
            // The section placeholder is replaced with nothing, whereas section loading puts each
            // section code there.
            callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Sekcia", "");
            // Point the procedure name at its "_KV3" variant so that the cleanup below, action
            // "3", runs against that procedure rather than the one used to load the sections.
            callaza_l_sSelect = callaza_l_sSelect.Replace("_KV\"", "_KV3\"");
            string callaza_l_sSelectKV3 = callaza_l_sSelect.Replace("callaza_Akcia", "3");
            // The returned table is not used here; the call is made only for its action "3".
            CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelectKV3);
            // In group VAT the same cleanup is repeated through the H30 statement against the
            // group database, so both databases are cleared.
            if (callaza_i_bSkupinovaDPH)
            {
                // This uses the group database taken from the parent during loading, while the
                // first call used the current company's database name.
                callaza_l_sSelect = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_DatabazaSKUP", callaza_i_sDatabazaSKUP);
                callaza_l_sSelect = callaza_l_sSelect.Replace("_KV\"", "_KV3\"");
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Sekcia", "");
                callaza_l_sSelectKV3 = callaza_l_sSelect.Replace("callaza_Akcia", "3");
                CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelectKV3);
            }
            // The base handler runs after both calls, so the cleanup is sent before the form goes
            // away.
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion FORM EVENTS
        #region ITEM EVENTS
        /// <summary>
        /// Switches the visible pane when a folder button is pressed and opens help for help
        /// buttons. Any exception is shown in a message box, and the base handler runs in finally,
        /// so BubbleEvent is always set by it.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    // CALLAZA_FUVOD selects pane 1, and the eight further folder buttons select
                    // panes 2 to 9 in order. The section grids' FromPane values must follow the
                    // same numbering for pane-based recounts to find them.
                    case "CALLAZA_FUVOD":
                        base.CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FA1":
                        base.CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                    case "CALLAZA_FA2":
                        base.CALLAZA_p_SboForm.PaneLevel = 3;
                        break;
                    case "CALLAZA_FB1":
                        base.CALLAZA_p_SboForm.PaneLevel = 4;
                        break;
                    case "CALLAZA_FB2":
                        base.CALLAZA_p_SboForm.PaneLevel = 5;
                        break;
                    case "CALLAZA_FB3":
                        base.CALLAZA_p_SboForm.PaneLevel = 6;
                        break;
                    case "CALLAZA_FC1":
                        base.CALLAZA_p_SboForm.PaneLevel = 7;
                        break;
                    case "CALLAZA_FC2":
                        base.CALLAZA_p_SboForm.PaneLevel = 8;
                        break;
                    case "CALLAZA_FD":
                        base.CALLAZA_p_SboForm.PaneLevel = 9;
                        break;
                    default:
                        break;
                }
                // Any item whose UID contains "CALLAZA_BH" opens help for that item.
                if (pVal.ItemUID.IndexOf("CALLAZA_BH") != -1)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetHelp(base.CALLAZA_p_FormName, pVal.ItemUID);
                }
            }
            catch (Exception callaza_l_e)
            {
                // The message box has no button captions, so it shows only the exception text.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_e.Message, 1, "", "", "");
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        /// <summary>
        /// Dispatches the four action buttons after the press has been handled. Only the export is
        /// checked first; the document list print, the import and the verification start without a
        /// check.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BXML":
                    // A false result, from errors the user did not accept or from a missing date,
                    // skips the export, so no export thread starts.
                    if (!CALLAZA_m_KontrolaHodnot())
                        break;
                    CALLAZA_m_SaveToXML();
                    break;
                case "CALLAZA_BZD":
                    CALLAZA_m_PrintZoznamDokladov();
                    break;
                case "CALLAZA_BNXML":
                    CALLAZA_m_LoadFromXML();
                    break;
                case "CALLAZA_BOIC":
                    CALLAZA_m_OverenieICDPH();
                    break;
                default:
                    break;
            }
            // Called after the switch for every item, whether or not it matched a case.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion ITEM EVENTS
        #region FIELDS EVENTS
        /// <summary>
        /// BubbleEvent starts true and is set false only while an export or import thread is
        /// running. The base handler is called only while it is still true. The empty catch keeps
        /// this handler from throwing.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            try
            {
                // Closing is refused while an XML export or import thread is running.
                if (callaza_i_bThreadSaveToXML || callaza_i_bThreadLoadFromXML)
                {
                    BubbleEvent = false;     //Neumoznime zatvorit formular ak sa spusta Sablona
                }
                else if (callaza_i_bThreadOverenieICDPH)
                {
                    // Closing during VAT number verification clears the flag instead. The worker
                    // checks it between steps and stops, so it never waits on the network for the
                    // whole list.
                    callaza_i_bThreadOverenieICDPH = false;
                }
            }
            catch
            { }
            finally
            {
                if (BubbleEvent)
                {
                    base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
                }
            }
        }
        /// <summary>
        /// Only form UID "1300" is filtered. Menu clicks from every other form reach the base
        /// handler unchanged.
        /// </summary>
        protected override void CALLAZA_m_MENU_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            // Menu clicks from form "1300" are stopped here and are not passed on.
            if (pVal.FormUID == "1300")  //Standardne menu
            {
                BubbleEvent = false;
            }
            if (BubbleEvent)
            {
                base.CALLAZA_m_MENU_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemUID.StartsWith("CALLAZA_G"))
            {
                // Store the cell value before editing, but only for columns that have a total box.
                // The validate handler later subtracts it from the total. Other cells leave it at
                // 0.
                callaza_i_dOldValue = 0;
                // The total box key is the grid UID with its "CALLAZA_G" prefix changed to
                // "CALLAZA_E", followed by the column UID. For grid "CALLAZA_GA1" and column "5"
                // it is "CALLAZA_EA15".
                if (callaza_i_htItemsCelkom.ContainsKey(pVal.ItemUID.Replace("CALLAZA_G", "CALLAZA_E") + pVal.ColUID.ToString()))
                {
                    // The form data table is named by the grid UID without "CALLAZA_G", which is
                    // the section key. double.Parse reads the cell text in the current culture.
                    callaza_i_dOldValue = Convert.ToDouble(double.Parse(base.CALLAZA_p_SboForm.DataSources.DataTables.Item(pVal.ItemUID.Replace("CALLAZA_G", "")).GetValue(pVal.ColUID, pVal.Row).ToString()));
                }
            }
            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Prepares the after-validate step and refuses empty date cells. BubbleEvent stays true
        /// unless the date rule fails, and the base handler is called only in that case.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            // This flag carries the "column has a total" decision from the before-validate event
            // to the after-validate event of the same edit.
            callaza_i_bGridColCelkom = false;
            if (pVal.ItemUID.StartsWith("CALLAZA_G"))
            {
                // The key is built the same way as in the focus handler, so a column that got an
                // old value there is also marked here.
                if (callaza_i_htItemsCelkom.ContainsKey(pVal.ItemUID.Replace("CALLAZA_G", "CALLAZA_E") + pVal.ColUID.ToString()))
                {
                    callaza_i_bGridColCelkom = true;
                }
                else if (callaza_i_alGridDateColumns.Contains(pVal.ItemUID + pVal.ColUID.ToString()))
                {
                    // A date cell left empty is refused here, so the date value cannot be cleared.
                    if (base.CALLAZA_p_SboForm.DataSources.DataTables.Item(pVal.ItemUID.Replace("CALLAZA_G", "")).GetValue(pVal.ColUID, pVal.Row) == null)
                    {
                        BubbleEvent = false;
                        base.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_VALIDATE_BeforeActionTRUE_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                    }
                }
            }
            if (BubbleEvent)
            {
                base.CALLAZA_m_VALIDATE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // The total is recalculated only after a successful validation that really changed the
            // cell. The stored old value is then reset.
            if (pVal.ItemUID.StartsWith("CALLAZA_G") && callaza_i_bGridColCelkom && pVal.ItemChanged && pVal.ActionSuccess)
            {
                // Because a grid is given, the pane level is not used for the lookup. The column
                // and a row of 0 or more select the single-cell update by difference.
                CALLAZA_m_PrepocetCelkom(base.CALLAZA_p_SboForm.PaneLevel.ToString(), pVal.ItemUID.Replace("CALLAZA_G", ""), pVal.ColUID, pVal.Row, callaza_i_dOldValue);
                callaza_i_dOldValue = 0;
            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion FIELDS EVENTS
        #region METHODS
        /// <summary>
        /// Fills the form from query 4, the template row and the parent. It then chooses the
        /// procedures and builds one grid, data table and set of totals per section row. A failure
        /// inside the section loop shows a message, sets the load flag false and closes the form in
        /// finally. A failure anywhere else is rethrown with the form name, and the form stays
        /// open.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            bool callaza_l_bFormLoad = true;
            try
            {
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // The form starts on the intro pane; the folder buttons change it later.
                base.CALLAZA_p_SboForm.PaneLevel = 1;
                // Bound to item CALLAZA_EPB. Verification later restores and refreshes it through
                // CALLAZA_m_InitItems and CALLAZA_m_OnOverenieICDPH.
                callaza_i_clsProgressBar = new CALLAZA_ProgressBar(base.CALLAZA_p_SboForm, "CALLAZA_EPB");
                // Runs before the parent copies below, so any item that is also set there ends up
                // with the parent's value.
                base.CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(callaza_i_sSelectLVNastavenia);

                // This assumes the template query returned exactly one row. Otherwise Rows[0]
                // fails, and the section table stays unset, because the constructor loads it only
                // for one row.
                base.CALLAZA_p_Items["CALLAZA_EDPH@"].CALLAZA_p_Value = callaza_i_dtSablonaKV.Rows[0]["U_CALLAZA_SAB"].ToString();
                // CALLAZA_ESAB receives the template's code column. The export schema, the import
                // and the document list print all read this item later.
                base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_dtSablonaKV.Rows[0]["U_CALLAZA_KSAB"].ToString();
                // These defaults apply without a known parent. An empty currency then selects the
                // foreign-currency procedures unless the local currency is also empty, and
                // rounding true keeps export enabled.
                string callaza_l_sMenaSablony = "";
                bool callaza_l_bZaokruhlovanieSuctov = true;
                if (callaza_i_clsFDDPH21 != null)
                {
                    base.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
                    base.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value;
                    base.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value;
                    base.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value;
                    base.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value;

                    base.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
                    base.CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value;
                    base.CALLAZA_p_Items["CALLAZA_ECN2"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_ECN2"].CALLAZA_p_Value;
                    base.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value;
                    base.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value;
                    base.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value;
                    base.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
                    base.CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value;

                    base.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value;
                    // The group database comes from a parent property, not from a form item, and
                    // is used for the combo and the close cleanup.
                    callaza_i_sDatabazaSKUP = callaza_i_clsFDDPH21.CALLAZA_p_DatabazaSKUP;
                    base.CALLAZA_p_Items["CALLAZA_EMAIL"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EMAIL"].CALLAZA_p_Value;

                    callaza_l_sMenaSablony = callaza_i_clsFDDPH21.CALLAZA_p_MenaSablony;
                    callaza_l_bZaokruhlovanieSuctov = callaza_i_clsFDDPH21.CALLAZA_p_Zaokruhlovanie;
                }
                else if (callaza_i_clsFDDPH25 != null)
                {
                    base.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value = callaza_i_clsFDDPH25.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
                    base.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value = callaza_i_clsFDDPH25.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value;
                    base.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value = callaza_i_clsFDDPH25.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value;
                    base.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value = callaza_i_clsFDDPH25.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value;
                    base.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value = callaza_i_clsFDDPH25.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value;

                    base.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value = callaza_i_clsFDDPH25.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
                    base.CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value = callaza_i_clsFDDPH25.CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value;
                    base.CALLAZA_p_Items["CALLAZA_ECN2"].CALLAZA_p_Value = callaza_i_clsFDDPH25.CALLAZA_p_Items["CALLAZA_ECN2"].CALLAZA_p_Value;
                    base.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value = callaza_i_clsFDDPH25.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value;
                    base.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value = callaza_i_clsFDDPH25.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value;
                    base.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value = callaza_i_clsFDDPH25.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value;
                    base.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value = callaza_i_clsFDDPH25.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
                    base.CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value = callaza_i_clsFDDPH25.CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value;

                    base.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value = callaza_i_clsFDDPH25.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value;
                    callaza_i_sDatabazaSKUP = callaza_i_clsFDDPH25.CALLAZA_p_DatabazaSKUP;
                    base.CALLAZA_p_Items["CALLAZA_EMAIL"].CALLAZA_p_Value = callaza_i_clsFDDPH25.CALLAZA_p_Items["CALLAZA_EMAIL"].CALLAZA_p_Value;

                    callaza_l_sMenaSablony = callaza_i_clsFDDPH25.CALLAZA_p_MenaSablony;
                    callaza_l_bZaokruhlovanieSuctov = callaza_i_clsFDDPH25.CALLAZA_p_Zaokruhlovanie;
                }

                // Group VAT is on only when the item copied from the parent holds exactly "Y".
                callaza_i_bSkupinovaDPH = base.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value == "Y";
                // Only the start date is placed into the query texts, converted to the SQL form by
                // the business helper for the current company. The end date is used only by the
                // document list print.
                callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_DatumOd", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, "", CALLAZA_p_AddOn.CALLAZA_p_SboCompany));
                callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_DatumOd", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, "", CALLAZA_p_AddOn.CALLAZA_p_SboCompany));
                callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_DatumOd", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, "", CALLAZA_p_AddOn.CALLAZA_p_SboCompany));
                // The procedure set depends on the template currency. The local currency uses
                // DPH_KV/DPH_KV2; any other currency uses DPHCM_KV/DPHCM_KV2, and group VAT
                // controls are hidden in that case.
                if (callaza_l_sMenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callazaProcName", "DPH_KV");
                    callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callazaProcName", "DPH_KV2");
                    callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("callazaProcName", "DPH_KV");
                    //SKUP DPH
                    if (callaza_i_bSkupinovaDPH)
                    {
                        // In group VAT the combo lists the current company first and then the
                        // group database, and it starts on the current company.
                        base.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.ValidValues.Add(base.CALLAZA_p_SboCompany.CompanyDB, base.CALLAZA_p_SboCompany.CompanyDB);
                        base.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.ValidValues.Add(callaza_i_sDatabazaSKUP, callaza_i_sDatabazaSKUP);
                        // Index 0 is the current company, added first above, so the document list
                        // print starts on the current company's database.
                        base.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.Select(0, BoSearchKey.psk_Index);
                    }
                    else
                    {
                        // The group VAT checkbox is hidden only when the parent supplied no group
                        // database.
                        if (callaza_i_sDatabazaSKUP == "")
                        {
                            base.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                        }
                        // The label and combo for the group database are hidden whenever group VAT
                        // is off, even when the checkbox itself stays visible.
                        base.CALLAZA_p_Items["CALLAZA_LSKDB"].CALLAZA_p_SboItem.Visible = false;
                        base.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboItem.Visible = false;
                    }
                }
                else
                {
                    callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callazaProcName", "DPHCM_KV");
                    callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callazaProcName", "DPHCM_KV2");
                    callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("callazaProcName", "DPHCM_KV");
                    //SKUP DPH
                    base.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                    base.CALLAZA_p_Items["CALLAZA_LSKDB"].CALLAZA_p_SboItem.Visible = false;
                    base.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboItem.Visible = false;
                }

                // Template and report folders come from the add-on and are passed to the XML
                // writer as its template and output folders.
                callaza_i_TemplateDphDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                // Without rounding of sums the XML export button stays disabled, so the export is
                // only offered on rounded totals.
                if (!callaza_l_bZaokruhlovanieSuctov)
                {
                    base.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                }

                #region SEKCIE
                string callaza_l_sSekcia = "";
                string callaza_l_sDatSekcia = "";
                string callaza_l_sSelect = "";
                string callaza_l_sSelectKV3 = "";
                Item callaza_l_sboGrid = null;
                // One pass per section row. The loop stops at the first section whose data fails
                // to load, so later sections get no grid data.
                for (Int32 i = 0; i < callaza_i_dtSekcie.Rows.Count; i++)
                {
                    // A code such as "B.3.1" gives the key "B31". The key names the grid item
                    // "CALLAZA_GB31", the form data table "B31", the total boxes "CALLAZA_EB31"
                    // plus column, and the procedure result suffix.
                    callaza_l_sSekcia = callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();
                    callaza_l_sDatSekcia = callaza_l_sSekcia.Replace(".", "");
                    // The procedure gets the section code with its dots. Only the item, table and
                    // result names use the key without dots.
                    callaza_l_sSelect = callaza_i_sSelectExecDPHKV_H.Replace("callaza_Sekcia", callaza_l_sSekcia);
                    // Loading always passes an empty group database, whether or not group VAT is
                    // on.
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_DatabazaSKUP", "");
                    // Action is "2" for a normal statement and "20" for a supplementary one,
                    // because callaza_i_sAkcia2 is "0" only when the parent marks the statement as
                    // supplementary.
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Akcia", "2" + callaza_i_sAkcia2);
                    // Each section gets its own procedure result name: the dots are stripped from
                    // the section code. For example "B.3.1" gives "B31", so "_KV2\"" becomes
                    // "_KV2B31\"".
                    callaza_l_sSelect = callaza_l_sSelect.Replace("_KV2\"", "_KV2" + callaza_l_sDatSekcia + "\"");
                    callaza_l_sSelectKV3 = callaza_i_sSelectExecDPHKV_H.Replace("callaza_Sekcia", callaza_l_sSekcia);
                    callaza_l_sSelectKV3 = callaza_l_sSelectKV3.Replace("callaza_DatabazaSKUP", "");
                    // The data shown in the grid comes from a second call with action "21". The
                    // call above with action "2"/"20" runs first and its result is thrown away, so
                    // the order of these two calls must be kept.
                    callaza_l_sSelectKV3 = callaza_l_sSelectKV3.Replace("callaza_Akcia", "21");
                    callaza_l_sSelectKV3 = callaza_l_sSelectKV3.Replace("_KV2\"", "_KV2" + callaza_l_sDatSekcia + "\"");
                    // This lookup and the registrations right after it sit outside the inner try.
                    // A missing grid item therefore goes to the outer catch, which rethrows
                    // without closing the form.
                    callaza_l_sboGrid = base.CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_l_sDatSekcia);
                    // Section keys must be unique. Hashtable.Add throws on a duplicate key, and
                    // the catch below then stops the whole load.
                    callaza_i_htGrids.Add(callaza_l_sDatSekcia, callaza_l_sboGrid.FromPane);
                    // Specific returns the item's COM object, which is cast to Grid through
                    // dynamic.
                    dynamic callaza_l_sboGridDYN = callaza_l_sboGrid.Specific;
                    Grid callaza_l_sboGridd = (Grid)callaza_l_sboGridDYN;
                    // Each section gets its own form data table, named by the key. The focus,
                    // validate, recount, check and verification code look it up by that name.
                    base.CALLAZA_p_SboForm.DataSources.DataTables.Add(callaza_l_sDatSekcia);
                    try
                    {
                        CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect);
                        // The grid's columns are those of this result, so the column UIDs checked
                        // below ("P", "UZ", "DB" and the numbered ones) depend on the procedure's
                        // column names.
                        base.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sDatSekcia).ExecuteQuery(callaza_l_sSelectKV3);
                        // The grid is bound to the form data table, so user edits in the grid
                        // change the same table that the totals and checks read.
                        callaza_l_sboGridd.DataTable = base.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sDatSekcia);
                        // When the query returns no real rows, the last column of row 0 reads
                        // "null". That placeholder row is removed so the grid and the totals start
                        // empty.
                        dynamic callaza_l_GridValue = callaza_l_sboGridd.DataTable.GetValue(callaza_l_sboGridd.Columns.Count - 1, 0);
                        if (callaza_l_GridValue.ToString() == "null")
                        {
                            callaza_l_sboGridd.DataTable.Rows.Remove(0);
                        }

                        string callaza_l_sItemColUID = "";
                        string callaza_l_sGridColTitle = "";
                        GridColumn callaza_l_sboGridColumn;
                        // Each column is set up inside its own try. A column that fails is skipped
                        // silently, and the rest still get width, alignment and date registration.
                        for (Int32 j = 0; j < callaza_l_sboGridd.Columns.Count; j++)
                        {
                            try
                            {
                                callaza_l_sboGridColumn = callaza_l_sboGridd.Columns.Item(j);

                                #region HODNOTY
                                // The column's UID, taken from the result's column name, selects
                                // the header item whose width the column copies.
                                callaza_l_sGridColTitle = callaza_l_sboGridColumn.UniqueID;
                                // Columns P and UZ take their width from shared header items,
                                // except in D.2, which has its own header items.
                                if (callaza_l_sGridColTitle == "P")
                                {
                                    if (callaza_l_sSekcia != "D.2")
                                    {
                                        callaza_l_sItemColUID = "CALLAZA_RP";
                                    }
                                    else
                                    {
                                        callaza_l_sItemColUID = "CALLAZA_RPD2";
                                    }
                                }
                                else if (callaza_l_sGridColTitle == "UZ")
                                {
                                    if (callaza_l_sSekcia != "D.2")
                                    {
                                        callaza_l_sItemColUID = "CALLAZA_RUZ";
                                    }
                                    else
                                    {
                                        callaza_l_sItemColUID = "CALLAZA_RUZD2";
                                    }

                                    // The UZ column links to object type 30 in every section
                                    // except B.3.1, D.1 and D.2.
                                    if (callaza_l_sSekcia != "B.3.1" && callaza_l_sSekcia != "D.1" && callaza_l_sSekcia != "D.2")
                                    {
                                        ((EditTextColumn)(callaza_l_sboGridColumn)).LinkedObjectType = "30";
                                    }
                                }
                                else
                                {
                                    // Other columns copy the width of a header item named by key
                                    // and column. For column "5" of A.1 that item is
                                    // "CALLAZA_RA15".
                                    callaza_l_sItemColUID = "CALLAZA_R" + callaza_l_sDatSekcia + callaza_l_sGridColTitle;

                                    //Hashtable prace s EditText polickami pre Celkom
                                    try
                                    {
                                        // A column gets a total box only when the form has an item
                                        // named like "CALLAZA_EA15". Columns without one are left
                                        // out of every total.
                                        if (base.CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_E" + callaza_l_sDatSekcia + callaza_l_sGridColTitle))
                                        {
                                            string callaza_l_FormItemUID = base.CALLAZA_p_SboForm.Items.Item("CALLAZA_E" + callaza_l_sDatSekcia + callaza_l_sGridColTitle).UniqueID;
                                            // A total box is registered under its own UID, mapped
                                            // to its section key. A duplicate Add throws and is
                                            // swallowed here, so the first mapping is kept.
                                            callaza_i_htItemsCelkom.Add(callaza_l_FormItemUID, callaza_l_sDatSekcia);
                                        }
                                    }
                                    catch
                                    { }
                                }

                                // DB and UZDB keep their default width and have no total box.
                                if (callaza_l_sGridColTitle == "DB" || callaza_l_sGridColTitle == "UZDB")
                                {
                                    // The database columns are shown only in group VAT.
                                    if (!callaza_i_bSkupinovaDPH)
                                    {
                                        callaza_l_sboGridColumn.Visible = false;
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        // A column without a matching header item gets an
                                        // exception here and is hidden.
                                        callaza_l_sboGridColumn.Width = base.CALLAZA_p_SboForm.Items.Item(callaza_l_sItemColUID).Width - 1;
                                    }
                                    catch
                                    {
                                        callaza_l_sboGridColumn.Visible = false;
                                    }
                                }
                                #endregion HODNOTY

                                #region VLASTNOSTI PRE SUMU
                                // The type is read from the data table column, not from the grid
                                // column, so it reflects the procedure's result type.
                                BoFieldsType callaza_l_sboBoFieldsType = callaza_l_sboGridd.DataTable.Columns.Item(callaza_l_sGridColTitle).Type;
                                // Every type other than undefined, text or date is treated as
                                // numeric and right-aligned.
                                if (callaza_l_sboBoFieldsType != BoFieldsType.ft_NotDefined && callaza_l_sboBoFieldsType != BoFieldsType.ft_AlphaNumeric &&
                                    callaza_l_sboBoFieldsType != BoFieldsType.ft_Text && callaza_l_sboBoFieldsType != BoFieldsType.ft_Date)
                                {
                                    callaza_l_sboGridColumn.RightJustified = true;
                                }
                                if (callaza_l_sboBoFieldsType == BoFieldsType.ft_Date)
                                {
                                    // Date columns are recorded so the validate handler can refuse
                                    // empty dates.
                                    callaza_i_alGridDateColumns.Add("CALLAZA_G" + callaza_l_sDatSekcia + callaza_l_sGridColTitle);
                                }
                                #endregion VLASTNOSTI PRE SUMU
                            }
                            catch
                            { }
                        }
                        // The totals for this section are computed once after loading, with row
                        // -1, which means a full recount.
                        CALLAZA_m_PrepocetCelkom(callaza_l_sboGrid.FromPane.ToString(), callaza_l_sDatSekcia, "", -1, 0);
                    }
                    catch (Exception callaza_l_e)
                    {
                        // Any section that fails to load stops the loop, and the form is closed in
                        // finally.
                        callaza_l_bFormLoad = false;
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + callaza_l_e.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                        break;
                    }
                }
                #endregion SEKCIE
                // Read after the section loop, so the three option items below are locked only
                // when loading got this far without an outer exception.
                if (callaza_i_clsFDDPH21 != null)
                {
                    callaza_i_bDodatocnyKV = callaza_i_clsFDDPH21.CALLAZA_p_DodatocnyKV;
                }
                else if (callaza_i_clsFDDPH25 != null)
                {
                    callaza_i_bDodatocnyKV = callaza_i_clsFDDPH25.CALLAZA_p_DodatocnyKV;
                }
                // A supplementary statement locks the items CALLAZA_ODPR, CALLAZA_ODPO and
                // CALLAZA_ODPD, so their values stay as copied from the parent.
                if (callaza_i_bDodatocnyKV)
                {
                    base.CALLAZA_m_SwitchItemEnable("CALLAZA_ODPR", false);
                    base.CALLAZA_m_SwitchItemEnable("CALLAZA_ODPO", false);
                    base.CALLAZA_m_SwitchItemEnable("CALLAZA_ODPD", false);
                }
            }
            catch (Exception callaza_l_e)
            {
                // The message carries the form name and method, so the caller sees where loading
                // failed. The original stack trace is not carried on.
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + callaza_l_e.Message);
            }
            finally
            {
                // The flag is false only after a failed section. An exception in any other part
                // leaves it true, and the form is not closed here.
                if (!callaza_l_bFormLoad)
                {
                    base.CALLAZA_p_SboForm.Close();
                }
            }
        }
        /// <summary>
        /// Starts the export on a new thread and returns at once, so the button handler does not
        /// wait for the file to be written.
        /// </summary>
        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                Thread SaveToXMLThread = new Thread(new ThreadStart(CALLAZA_m_ThreadSaveToXML));
                // Worker threads run in STA, so the COM-based SAP UI and the file dialogs can be
                // used from them.
                SaveToXMLThread.SetApartmentState(ApartmentState.STA);
                // The thread is not joined or stored. The close handler can only see it through
                // callaza_i_bThreadSaveToXML, which the thread sets itself.
                SaveToXMLThread.Start();
            }
            catch (Exception callaza_l_e)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + callaza_l_e.Message);
            }
        }
        /// <summary>
        /// Reads the XSD for the template code from the schema folder, drops KOpr for normal
        /// statements and hands the schema with this form to CALLAZA_Vykazy for writing. Errors are
        /// shown in a message box, and the busy flag and the status bar are cleared in finally.
        /// </summary>
        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_ThreadSaveToXML_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                // The busy flag is set on the worker thread, so a close that arrives before this
                // line is not yet blocked.
                callaza_i_bThreadSaveToXML = true;
                DataSet callaza_l_dsSchema = new DataSet();
                CALLAZA_Vykazy callaza_l_Vykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                callaza_l_Vykazy.CALLAZA_p_Encoding = callaza_i_sTypVystupu;

                string callaza_l_sSchema = "";
                string callaza_l_sExemplar = "";
                callaza_l_sExemplar = "";
                // The schema path is built as schema folder + namespace prefix + template code +
                // schema extension, so the template code in CALLAZA_ESAB must match a schema file
                // name.
                callaza_l_sSchema = base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                callaza_l_dsSchema.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath +
                    CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_l_sSchema + CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                // The KOpr column exists only for supplementary statements, so it is removed from
                // the schema otherwise.
                if (!callaza_i_bDodatocnyKV)
                {
                    // Every table of the schema is searched, so KOpr is removed wherever it
                    // appears.
                    foreach (System.Data.DataTable callaza_l_dtTable in callaza_l_dsSchema.Tables)
                    {
                        if (callaza_l_dtTable.Columns.Contains("KOpr"))
                        {
                            callaza_l_dtTable.Columns.Remove("KOpr");
                        }
                    }
                }
                // The form itself is passed together with the template code, the template and
                // output folders and the trimmed schema.
                callaza_l_Vykazy.CALLAZA_m_GenerujXMLFromDataSet3(this, callaza_l_sSchema, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, callaza_l_dsSchema, null, false, callaza_l_sExemplar, false, 1);
            }
            catch (Exception callaza_l_e)
            {
                base.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + callaza_l_e.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                callaza_i_bThreadSaveToXML = false;
                base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }
        /// <summary>
        /// Recomputes total edit boxes from the section data tables and returns false after an
        /// error, which is also shown in a message box. An empty grid means every grid on the given
        /// pane; an empty column means every registered total box of each grid. Row -1 adds all
        /// rows from zero, while a row of 0 or more adjusts one box by the difference for that
        /// cell.
        /// </summary>
        private bool CALLAZA_m_PrepocetCelkom(string callaza_a_sPaneLevel, string callaza_a_sGrid, string callaza_a_sColUID, Int32 callaza_a_iRow, double callaza_a_dOldValue)
        {
            bool callaza_l_bDPREPOCET = true;
            try
            {
                ArrayList callaza_l_alGridLevel = new ArrayList();
                // Created once for the whole call, before the loop over grids begins.
                ArrayList callaza_l_alItemEdit = new ArrayList();
                // With no grid given, every section grid placed on the given pane is recalculated.
                // callaza_i_htGrids maps section key to pane number.
                if (String.IsNullOrEmpty(callaza_a_sGrid))
                {
                    foreach (DictionaryEntry callaza_l_dnGrid in callaza_i_htGrids)
                    {
                        // Pane numbers are compared as text. The stored FromPane 3 matches the
                        // pane string "3" through ToString.
                        if (callaza_l_dnGrid.Value.ToString() == callaza_a_sPaneLevel)
                        {
                            callaza_l_alGridLevel.Add(callaza_l_dnGrid.Key);
                        }
                    }
                }
                else
                {
                    callaza_l_alGridLevel.Add(callaza_a_sGrid);
                }
                string callaza_l_sGrid = "";
                double callaza_l_dValue = 0;
                double callaza_l_dSuma = 0;
                string callaza_l_sCol = "";
                SAPbouiCOM.DataTable callaza_l_sboDataTable;
                foreach (object callaza_l_object in callaza_l_alGridLevel)
                {
                    callaza_l_sGrid = callaza_l_object.ToString();
                    // The section key doubles as the form data table name, as created in
                    // CALLAZA_m_LoadForm.
                    callaza_l_sboDataTable = base.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sGrid);
                    // With no column given, every total edit box registered for this grid in
                    // callaza_i_htItemsCelkom is recomputed.
                    if (String.IsNullOrEmpty(callaza_a_sColUID))
                    {
                        foreach (DictionaryEntry callaza_l_dnItemLevel in callaza_i_htItemsCelkom)
                        {
                            if (callaza_l_dnItemLevel.Value.ToString() == callaza_l_sGrid)
                            {
                                callaza_l_alItemEdit.Add(callaza_l_dnItemLevel.Key);
                            }
                        }
                    }
                    else
                    {
                        callaza_l_alItemEdit.Add("CALLAZA_E" + callaza_l_sGrid + callaza_a_sColUID);
                    }
                    foreach (object callaza_l_objectt in callaza_l_alItemEdit)
                    {
                        callaza_l_dValue = 0;
                        if (!String.IsNullOrEmpty(callaza_a_sColUID))
                        {
                            // For a single-cell update, the total currently shown in the box is
                            // parsed as the start value.
                            callaza_l_dSuma = base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[callaza_l_objectt.ToString()].CALLAZA_p_ValueConverted);
                        }
                        else
                        {
                            // A full recount starts from zero and adds every row, instead of
                            // adjusting the total that is shown.
                            callaza_l_dSuma = 0;
                        }
                        callaza_l_sCol = callaza_l_objectt.ToString();
                        // The grid column is taken as the last character of the total item's UID.
                        // For example "CALLAZA_EA15" reads column "5". This works only while total
                        // columns have one-character IDs.
                        callaza_l_sCol = callaza_l_sCol[callaza_l_sCol.Length - 1].ToString();
                        if (callaza_a_iRow > -1)
                        {
                            // The cell text is parsed in the current culture, as in the focus
                            // handler, so it has the same format as callaza_a_dOldValue.
                            callaza_l_dValue = Convert.ToDouble(double.Parse(callaza_l_sboDataTable.GetValue(callaza_l_sCol, callaza_a_iRow).ToString()));
                            // Incremental update for a single edited cell: new total = shown total
                            // - value before the edit + value after it. For example 100 - 20 + 35
                            // = 115. It relies on callaza_i_dOldValue, which is captured when the
                            // cell gets focus.
                            callaza_l_dSuma = callaza_l_dSuma - callaza_a_dOldValue + callaza_l_dValue;
                            base.CALLAZA_p_Items[callaza_l_objectt.ToString()].CALLAZA_p_ValueConverted = callaza_l_dSuma.ToString();
                            // Only one total item is built for a single-cell update, so the loop
                            // is left after the first one.
                            break;
                        }
                        // Adds the column over all rows. For values 10 and 20.5 the total is 30.5,
                        // and an empty table leaves it at 0.
                        for (int i = 0; i < callaza_l_sboDataTable.Rows.Count; i++)
                        {
                            callaza_l_dValue = Convert.ToDouble(double.Parse(callaza_l_sboDataTable.GetValue(callaza_l_sCol, i).ToString()));
                            callaza_l_dSuma = callaza_l_dSuma + callaza_l_dValue;
                        }
                        // The sum is written in the current culture's default number format.
                        base.CALLAZA_p_Items[callaza_l_objectt.ToString()].CALLAZA_p_ValueConverted = callaza_l_dSuma.ToString();
                    }
                }
            }
            catch (Exception callaza_l_e)
            {
                callaza_l_bDPREPOCET = false;
                base.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetCelkom :: " + callaza_l_e.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            return callaza_l_bDPREPOCET;
        }
        /// <summary>
        /// Checks the header items and the section rows before export. It collects one text line
        /// per failing row and writes the lines to a text file in the reports folder. It returns
        /// true when nothing failed or when the user accepts the errors; a missing date in an A or
        /// B row gives false. Any exception is rethrown with the form name.
        /// </summary>
        private bool CALLAZA_m_KontrolaHodnot()
        {
            bool callaza_l_bDKontrolaHodnot = true;
            try
            {
                base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_21"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                SAPbouiCOM.DataTable callaza_l_sboDataTable;
                string callaza_l_sSekcia = "";
                string callaza_l_sDatSekcia = "";
                string callaza_l_sHodnota = "";
                DateTime callaza_l_tmDatum;
                string callaza_l_sStlpec = "";
                // Holds the lines for the error file. Each entry becomes one line, and
                // callaza_l_iPocetChyb counts the same entries.
                ArrayList callaza_l_alChybne = new ArrayList();
                string callaza_l_sText = "";
                string callaza_l_sPomSeparator = "";
                string callaza_l_sRiadok = "";
                string callaza_l_sFileName = "";
                bool callaza_l_bChybaDruhe = false;
                Int32 callaza_l_iPocetChyb = 0;
                bool callaza_l_bChybaDruheA3 = false;

                // The error file is named from the reports folder and the form name, and
                // CALLAZA_m_SetPath is given the txt extension.
                callaza_l_sFileName = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + base.CALLAZA_p_FormName;
                callaza_l_sFileName = CALLAZA_p_Bussiness.CALLAZA_m_SetPath(callaza_l_sFileName, "txt");
                #region PODA
                // Each of the four header items must be filled. Their messages are joined with ",
                // " into one text and count as a single error.
                callaza_l_sHodnota = base.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_ValueConverted;
                if (callaza_l_sHodnota == "")
                {
                    callaza_l_bChybaDruhe = true;
                    callaza_l_sText = callaza_l_sText + callaza_l_sPomSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_14");
                    callaza_l_sPomSeparator = ", ";
                }
                callaza_l_sHodnota = base.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_ValueConverted;
                if (callaza_l_sHodnota == "")
                {
                    callaza_l_bChybaDruhe = true;
                    callaza_l_sText = callaza_l_sText + callaza_l_sPomSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_15");
                    callaza_l_sPomSeparator = ", ";
                }
                callaza_l_sHodnota = base.CALLAZA_p_Items["CALLAZA_ESTAT"].CALLAZA_p_ValueConverted;
                if (callaza_l_sHodnota == "")
                {
                    callaza_l_bChybaDruhe = true;
                    callaza_l_sText = callaza_l_sText + callaza_l_sPomSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_16");
                    callaza_l_sPomSeparator = ", ";
                }
                callaza_l_sHodnota = base.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_ValueConverted;
                if (callaza_l_sHodnota == "")
                {
                    callaza_l_bChybaDruhe = true;
                    callaza_l_sText = callaza_l_sText + callaza_l_sPomSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_17");
                    callaza_l_sPomSeparator = ", ";
                }

                // All header fields that are missing are counted together as one error line.
                if (callaza_l_bChybaDruhe)
                {
                    callaza_l_iPocetChyb++;
                    callaza_l_alChybne.Add(callaza_l_sText);
                }
                #endregion PODA
                #region SEKCIE
                // Only the sections named below set the row error flag, so rows of any other
                // section never produce an error line.
                for (Int32 i = 0; i < callaza_i_dtSekcie.Rows.Count; i++)
                {
                    callaza_l_sSekcia = callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();
                    callaza_l_sDatSekcia = callaza_l_sSekcia.Replace(".", "");
                    Item callaza_l_sboGrid = base.CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_l_sDatSekcia);
                    callaza_l_sboDataTable = base.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sDatSekcia);
                    callaza_l_sHodnota = "";
                    for (Int32 r = 0; r < callaza_l_sboDataTable.Rows.Count; r++)
                    {
                        // Per row, the error state is reset. callaza_l_bChybaDruheA3 is not reset,
                        // so once set it stays set for the whole check.
                        callaza_l_bChybaDruhe = false;
                        callaza_l_sRiadok = "";
                        callaza_l_sText = "";
                        callaza_l_sPomSeparator = "";
                        #region COL UZ
                        if (callaza_l_sSekcia == "A.2" || callaza_l_sSekcia == "B.2" || callaza_l_sSekcia == "B.3.2")
                        {
                            // Column "1" must be filled in A.2, B.2 and B.3.2.
                            callaza_l_sHodnota = callaza_l_sboDataTable.GetValue("1", r).ToString();
                            if (callaza_l_sHodnota == "")
                            {
                                callaza_l_bChybaDruhe = true;
                                callaza_l_sText = callaza_l_sText + callaza_l_sPomSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_07");
                                callaza_l_sPomSeparator = ", ";
                            }
                        }
                        #endregion COL UZ
                        #region COL P,OZR
                        if (callaza_l_sSekcia == "A.1" || callaza_l_sSekcia == "A.2" || callaza_l_sSekcia == "B.1" || callaza_l_sSekcia == "B.2" ||
                            callaza_l_sSekcia == "C.1" || callaza_l_sSekcia == "C.2")
                        {
                            // Column "2" must be filled and must contain no space. For example "12
                            // 34" fails the second test and "" fails the first.
                            callaza_l_sHodnota = callaza_l_sboDataTable.GetValue("2", r).ToString();
                            if (callaza_l_sHodnota == "")
                            {
                                callaza_l_bChybaDruhe = true;
                                callaza_l_sText = callaza_l_sText + callaza_l_sPomSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_08");
                                callaza_l_sPomSeparator = ", ";
                            }
                            else if (callaza_l_sHodnota.IndexOf(" ") > -1)
                            {
                                callaza_l_bChybaDruhe = true;
                                callaza_l_sText = callaza_l_sText + callaza_l_sPomSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_09");
                                callaza_l_sPomSeparator = ", ";
                            }
                        }
                        #endregion COL P,OZR
                        #region COL UZR,DB,UZDB
                        if (callaza_l_sSekcia == "A.1" || callaza_l_sSekcia == "A.2" || callaza_l_sSekcia == "B.1" ||
                            callaza_l_sSekcia == "B.2")
                        {
                            // A missing date cell can come back as null, so null and empty are
                            // both treated as missing.
                            if (callaza_l_sboDataTable.GetValue("3", r) != null)
                            {
                                callaza_l_sHodnota = callaza_l_sboDataTable.GetValue("3", r).ToString();
                                if (callaza_l_sHodnota == "")
                                {
                                    callaza_l_bChybaDruheA3 = true;
                                    callaza_l_bChybaDruhe = true;
                                    callaza_l_sText = callaza_l_sText + callaza_l_sPomSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_11");
                                    callaza_l_sPomSeparator = ", ";
                                }
                            }
                            else
                            {
                                callaza_l_bChybaDruheA3 = true;
                                callaza_l_bChybaDruhe = true;
                                callaza_l_sText = callaza_l_sText + callaza_l_sPomSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_11");
                                callaza_l_sPomSeparator = ", ";
                            }
                        }
                        #endregion COL UZR,DB,UZDB
                        #region COL P,DB
                        if (callaza_l_sSekcia == "C.1" || callaza_l_sSekcia == "C.2")
                        {
                            // In C.1 and C.2 column "3" is checked as text: empty or containing a
                            // space is an error.
                            callaza_l_sHodnota = callaza_l_sboDataTable.GetValue("3", r).ToString();
                            if (callaza_l_sHodnota == "")
                            {
                                callaza_l_bChybaDruhe = true;
                                callaza_l_sText = callaza_l_sText + callaza_l_sPomSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_12");
                                callaza_l_sPomSeparator = ", ";
                            }
                            else if (callaza_l_sHodnota.IndexOf(" ") > -1)
                            {
                                callaza_l_bChybaDruhe = true;
                                callaza_l_sText = callaza_l_sText + callaza_l_sPomSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_13");
                                callaza_l_sPomSeparator = ", ";
                            }
                        }
                        #endregion COL P,DB
                        #region UZM
                        if (callaza_l_sSekcia == "A.2" || callaza_l_sSekcia == "C.1")
                        {
                            // The unit of measure is in column "8" for A.2 and in column "10" for
                            // C.1. An empty unit is allowed; any other value must be t, kg, m or
                            // ks, compared case-sensitively.
                            callaza_l_sStlpec = callaza_l_sSekcia == "A.2" ? "8" : "10";
                            // The column is read as text, so a unit is only tested for membership
                            // in the allowed list and is not trimmed.
                            callaza_l_sHodnota = callaza_l_sboDataTable.GetValue(callaza_l_sStlpec, r).ToString();
                            if (callaza_l_sHodnota != "")
                            {
                                if (!callaza_i_alPovoleneMerneJednotky.Contains(callaza_l_sHodnota))
                                {
                                    callaza_l_bChybaDruhe = true;
                                    // "%par1%" in the message becomes the column number, "8" or
                                    // "10".
                                    callaza_l_sText = callaza_l_sText + callaza_l_sPomSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_20").Replace("%par1%", callaza_l_sStlpec);
                                    callaza_l_sPomSeparator = ", ";
                                }
                            }
                        }
                        #endregion UZM
                        #region A.1,B.1,B.2
                        if (callaza_l_sSekcia == "A.1" || callaza_l_sSekcia == "B.1" || callaza_l_sSekcia == "B.2")
                        {
                            callaza_l_sHodnota = callaza_l_sboDataTable.GetValue("4", r).ToString();
                            // Columns "4", "5" and "7" in A.1, B.1 and B.2 must not be negative.
                            // Empty cells are skipped.
                            if (callaza_l_sHodnota != "" && CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_l_sHodnota)) < 0)
                            {
                                callaza_l_bChybaDruhe = true;
                                callaza_l_sText = callaza_l_sText + callaza_l_sPomSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_22");
                                callaza_l_sPomSeparator = ", ";
                            }
                            callaza_l_sHodnota = callaza_l_sboDataTable.GetValue("5", r).ToString();
                            if (callaza_l_sHodnota != "" && CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_l_sHodnota)) < 0)
                            {
                                callaza_l_bChybaDruhe = true;
                                callaza_l_sText = callaza_l_sText + callaza_l_sPomSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_23");
                                callaza_l_sPomSeparator = ", ";
                            }
                            callaza_l_sHodnota = callaza_l_sboDataTable.GetValue("7", r).ToString();
                            if (callaza_l_sHodnota != "" && CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_l_sHodnota)) < 0)
                            {
                                callaza_l_bChybaDruhe = true;
                                callaza_l_sText = callaza_l_sText + callaza_l_sPomSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_24");
                                callaza_l_sPomSeparator = ", ";
                            }
                        }
                        #endregion A.1,B.1,B.2
                        #region zapis chyb
                        // A failing row gives one line: the section and UZ value, then the
                        // section's own identifying columns, then the joined messages for that
                        // row.
                        if (callaza_l_bChybaDruhe)
                        {
                            callaza_l_sHodnota = callaza_l_sboDataTable.GetValue("UZ", r).ToString();
                            callaza_l_sRiadok = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_02") +
                                callaza_l_sSekcia + ", UZ=" + callaza_l_sHodnota;

                            switch (callaza_l_sSekcia)
                            {
                                case "A.1":
                                case "A.2":
                                case "B.1":
                                case "B.2":
                                    callaza_l_sHodnota = callaza_l_sboDataTable.GetValue("1", r).ToString();
                                    callaza_l_sRiadok = callaza_l_sRiadok + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_l_sHodnota;
                                    callaza_l_sHodnota = callaza_l_sboDataTable.GetValue("2", r).ToString();
                                    callaza_l_sRiadok = callaza_l_sRiadok + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_04") + callaza_l_sHodnota;
                                    callaza_l_sHodnota = "";
                                    if (callaza_l_sboDataTable.GetValue("3", r) != null)
                                    {
                                        callaza_l_sHodnota = callaza_l_sboDataTable.GetValue("3", r).ToString();
                                        // A date of "0" or an empty date is printed as it is;
                                        // anything else is shown as dd.MM.yyyy.
                                        if (callaza_l_sHodnota != "" && callaza_l_sHodnota != "0")
                                        {
                                            // The date text is converted with the current culture
                                            // before it is formatted.
                                            callaza_l_tmDatum = Convert.ToDateTime(callaza_l_sHodnota);
                                            callaza_l_sHodnota = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateTimeToFormat(callaza_l_tmDatum, "dd.MM.yyyy");
                                        }
                                    }
                                    callaza_l_sRiadok = callaza_l_sRiadok + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_05") + callaza_l_sHodnota;
                                    break;
                                case "C.1":
                                case "C.2":
                                    callaza_l_sHodnota = callaza_l_sboDataTable.GetValue("1", r).ToString();
                                    callaza_l_sRiadok = callaza_l_sRiadok + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_l_sHodnota;
                                    callaza_l_sHodnota = callaza_l_sboDataTable.GetValue("2", r).ToString();
                                    callaza_l_sRiadok = callaza_l_sRiadok + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_04") + callaza_l_sHodnota;
                                    break;
                                // B.3.2 lines show only column "1" after the UZ value.
                                case "B.3.2":
                                    callaza_l_sHodnota = callaza_l_sboDataTable.GetValue("1", r).ToString();
                                    callaza_l_sRiadok = callaza_l_sRiadok + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_l_sHodnota;
                                    break;
                            }
                            callaza_l_iPocetChyb++;
                            // The message text is appended after a separator message, so a line
                            // reads as identification first and errors second.
                            callaza_l_alChybne.Add(callaza_l_sRiadok + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_06") + callaza_l_sText);
                        }
                        #endregion zapis chyb
                    }
                }
                #endregion SEKCIE
                // With no errors the method returns true without asking anything and without
                // writing a file.
                if (callaza_l_iPocetChyb > 0)
                {
                    callaza_l_bDKontrolaHodnot = false;
                    // If the reports folder is missing, the error list is not written and only the
                    // folder message is shown. The result is still false unless the user accepts.
                    if (!CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath))
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_19");
                        callaza_i_sErrMsg = callaza_i_sErrMsg + "\r\n";
                        callaza_i_sErrMsg = callaza_i_sErrMsg + CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        // "%par1%" becomes the reports folder path, which the message reports as
                        // missing.
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath), 1, "", "", "");
                    }
                    else
                    {
                        // StreamWriter opened on a path overwrites an existing file, so the file
                        // only ever holds the errors of the latest check.
                        CALLAZA_m_ZapisDoSuboruChybne(callaza_l_sFileName, ref callaza_l_alChybne);
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_01");
                        // "%par1%" becomes the full path of the error file.
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_l_sFileName);
                        // MessageBox returns 1 for the first button, which is Yes here, so the
                        // error file is opened in Notepad.
                        if (base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                        {
                            try
                            {
                                // The path is quoted so that folders with spaces reach Notepad as
                                // one argument. A failure to start Notepad is ignored.
                                System.Diagnostics.Process.Start("notepad.exe", "\"" + callaza_l_sFileName + "\"");
                            }
                            catch
                            { }
                        }
                    }
                    // An A/B section row with a missing date in column "3" blocks the export
                    // outright. Any other error only lets the user choose to continue.
                    if (callaza_l_bChybaDruheA3)
                    {
                        // The only button is Cancel, and the result stays false.
                        base.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_18"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                    }
                    else if (base.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_10"), 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                    {
                        // Choosing the first button accepts the listed errors and lets the export
                        // go on.
                        callaza_l_bDKontrolaHodnot = true;
                    }
                }
            }
            catch (Exception callaza_l_e)
            {
                callaza_l_bDKontrolaHodnot = false;
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_KontrolaHodnot :: " + callaza_l_e.Message);
            }
            return callaza_l_bDKontrolaHodnot;
        }
        /// <summary>
        /// Writes each entry as one line, using StreamWriter's default UTF-8 encoding. The writer
        /// is closed in finally even when writing fails, and the error is rethrown with the method
        /// name.
        /// </summary>
        private void CALLAZA_m_ZapisDoSuboruChybne(string callaza_a_sOutputFile, ref ArrayList callaza_a_alChybne)
        {
            StreamWriter callaza_l_objSWriter = null;
            try
            {
                callaza_l_objSWriter = new StreamWriter(callaza_a_sOutputFile);
                string callaza_l_sPomocny;
                for (int i = 0; i < callaza_a_alChybne.Count; i++)
                {
                    callaza_l_sPomocny = callaza_a_alChybne[i].ToString();
                    callaza_l_objSWriter.WriteLine(callaza_l_sPomocny);
                }
            }
            catch (Exception callaza_l_e)
            {
                throw new Exception("CALLAZA_m_ZapisDoSuboruChybne :: " + callaza_l_e.Message);
            }
            finally
            {
                if (callaza_l_objSWriter != null)
                {
                    callaza_l_objSWriter.Close();
                }
            }
        }
        /// <summary>
        /// Fills CALLAZA_TlacDPHZoznamDokladov from this form and the parent data and starts the
        /// print. It runs on the calling thread, so the form waits until the print call returns.
        /// The status bar is cleared in finally.
        /// </summary>
        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                CALLAZA_TlacDPHZoznamDokladov callaza_l_clsTlacDPHZoznamDokladov = new CALLAZA_TlacDPHZoznamDokladov(CALLAZA_p_Bussiness);
                // The print's TemplateDPH receives the code from CALLAZA_ESAB, and its Sablona
                // receives the template value taken from the parent.
                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_TemplateDPH = base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_Sablona = callaza_i_sTemplateDPH;
                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
                // The template country is fixed to "SK".
                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_StatSablony = "SK";
                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
                // The same suffix as the section loading, "0" for a supplementary statement or
                // empty, so the print matches the loaded action.
                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_Akcia2 = callaza_i_sAkcia2;
                // The statement type comes from item CALLAZA_ODPR, which is copied from the parent
                // and locked for supplementary statements.
                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_DruhVykazu = base.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value;
                // Option value "2" adds action "E" to the document list print.
                if (base.CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "2")
                {
                    callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_Akcia3 = "E";
                }
                // The list is printed in EUR for the database chosen in the group combo.
                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_m_TlacDPHZoznamDokladovKV(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sPrepocetCM, "EUR", base.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_Value);
            }
            catch (Exception callaza_l_e)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + callaza_l_e.Message);
            }
            finally
            {
                base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }
        /// <summary>
        /// Starts the import on an STA thread and returns while the form stays frozen. If the
        /// thread cannot be started, the exception is rethrown and nothing unfreezes the form.
        /// </summary>
        private void CALLAZA_m_LoadFromXML()
        {
            try
            {
                // The form is frozen here on the calling thread. Only the worker's finally block
                // unfreezes it, and it does so even if the import fails.
                base.CALLAZA_p_SboForm.Freeze(true);
                Thread LoadFromXMLThread = new Thread(new ThreadStart(CALLAZA_m_ThreadLoadFromXML));
                LoadFromXMLThread.SetApartmentState(ApartmentState.STA);
                LoadFromXMLThread.Start();

            }
            catch (Exception callaza_l_e)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_LoadFromXML :: " + callaza_l_e.Message);
            }
        }
        /// <summary>
        /// Picks the file, loads it into this form's items and grids through CALLAZA_Vykazy, then
        /// recounts every section's totals and resets the verification colours. The busy flag set
        /// here makes the close handler refuse to close until the finally block clears it.
        /// </summary>
        private void CALLAZA_m_ThreadLoadFromXML()
        {
            string callaza_l_sOutputDir = string.Empty;
            string callaza_l_sFilePath = string.Empty;
            try
            {
                callaza_i_bThreadLoadFromXML = true;
                // The dialog opens in the configured output folder when one is set and exists, and
                // otherwise in the reports folder. A configured folder that does not exist gives a
                // message and no dialog.
                callaza_l_sOutputDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                if (callaza_l_sOutputDir.Equals(string.Empty))
                {
                    callaza_l_sFilePath = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sOutputDir))
                {
                    callaza_l_sFilePath = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_l_sOutputDir + "\\", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_l_sOutputDir), 1, "", "", "");
                }
                // An empty path skips the import. In the missing-folder case the path stays empty,
                // so only the message is shown.
                if (!callaza_l_sFilePath.Equals(string.Empty))
                {
                    base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_ThreadLoadFromXML_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    CALLAZA_Vykazy callaza_l_Vykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                    // The template code and the fixed name "kv_dph_2025" are passed with the
                    // chosen file path.
                    callaza_l_Vykazy.CALLAZA_m_LoadVykaz2(this, base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_l_sFilePath, "kv_dph_2025");
                    for (Int32 i = 0; i < callaza_i_dtSekcie.Rows.Count; i++)
                    {
                        // Pane level i + 2 assumes the sections come in the same order as panes 2
                        // to 9 (pane 1 is the intro). Reordering the sections or panes breaks this
                        // mapping.
                        CALLAZA_m_PrepocetCelkom((i + 2).ToString(), callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString().Replace(".", ""), "", -1, 0);
                    }
                    // After an import, earlier verification colours are reset to black so they do
                    // not describe the new data.
                    CALLAZA_m_OdznacenieICDPH();
                }
            }
            catch (Exception callaza_l_e)
            {
                base.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadFromXML :: " + callaza_l_e.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                callaza_i_bThreadLoadFromXML = false;
                base.CALLAZA_p_SboForm.Freeze(false);
                base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }
        /// <summary>
        /// Asks the user first and starts the verification thread only after the first button.
        /// "%par1%" in the prompt becomes a line break.
        /// </summary>
        private void CALLAZA_m_OverenieICDPH()
        {
            try
            {
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_03");
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                if (base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                {
                    // The progress box and bar are reset on the UI thread before the worker
                    // starts. The worker writes to callaza_i_sboEPS, which is set here.
                    CALLAZA_m_InitItems();
                    Thread callaza_l_ramaThread = new Thread(new ThreadStart(CALLAZA_m_ThreadOverenieICDPH));
                    callaza_l_ramaThread.SetApartmentState(ApartmentState.STA);
                    callaza_l_ramaThread.Start();
                }
            }
            catch (Exception callaza_l_e)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_OverenieICDPH :: " + callaza_l_e.Message);
            }
        }
        /// <summary>
        /// Runs in three passes: it collects distinct numbers from column "1" of seven sections,
        /// sends each unknown number to CALLAZA_VatService, and then colours the cells by result
        /// and reports. Progress goes through callaza_Inserting to the progress bar. The three
        /// action buttons are disabled for the run, and callaza_i_bThreadOverenieICDPH is checked
        /// throughout so that a close can stop it.
        /// </summary>
        private void CALLAZA_m_ThreadOverenieICDPH()
        {
            // Set on the worker thread before the try, so the finally block below always finds a
            // defined flag.
            callaza_i_bThreadOverenieICDPH = true;
            try
            {
                base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                // With these buttons off, no second verification, import or export can be started
                // from the form during the run.
                base.CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = false;
                base.CALLAZA_p_Items["CALLAZA_BNXML"].CALLAZA_p_SboItem.Enabled = false;
                base.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                long callaza_l_InsertMaxValue = 0;
                long callaza_l_InsertCurrentValue = 0;

                // Holds the distinct numbers to send, in the order they are first met, section by
                // section and row by row.
                ArrayList callaza_l_ArrayList = new ArrayList();
                ArrayList callaza_l_alNeplatne = new ArrayList();
                ArrayList callaza_l_alNeoverene = new ArrayList();
                // The report file is named from the reports folder, the form name and "_ICDPH_",
                // and CALLAZA_m_SetPath is given the txt extension.
                string callaza_l_sFileName = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + base.CALLAZA_p_FormName + "_ICDPH_";
                callaza_l_sFileName = CALLAZA_p_Bussiness.CALLAZA_m_SetPath(callaza_l_sFileName, "txt");
                SAPbouiCOM.DataTable callaza_l_sboDataTable;
                string callaza_l_sSekcia = "";
                string callaza_l_sDatSekcia = "";
                for (Int32 r = 0; r < callaza_i_dtSekcie.Rows.Count; r++)
                {
                    // Every loop tests the flag so that closing the form ends the verification at
                    // the next row or number.
                    if (!callaza_i_bThreadOverenieICDPH)
                    {
                        break;
                    }
                    callaza_l_sSekcia = callaza_i_dtSekcie.Rows[r]["Sekcia"].ToString();
                    // The same seven sections are used in all three passes and in
                    // CALLAZA_m_OdznacenieICDPH.
                    if (callaza_l_sSekcia == "A.1" || callaza_l_sSekcia == "A.2" || callaza_l_sSekcia == "B.1" || callaza_l_sSekcia == "B.2" || callaza_l_sSekcia == "C.1" || callaza_l_sSekcia == "C.2" || callaza_l_sSekcia == "B.3.2")
                    {
                        callaza_l_sDatSekcia = callaza_l_sSekcia.Replace(".", "");
                        if (callaza_i_bThreadOverenieICDPH)
                        {
                            callaza_l_sboDataTable = base.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sDatSekcia);
                            string callaza_l_sHodnota = "";
                            for (Int32 i = 0; i < callaza_l_sboDataTable.Rows.Count; i++)
                            {
                                callaza_l_sHodnota = callaza_l_sboDataTable.GetValue("1", i).ToString();
                                if (callaza_l_sHodnota != "")
                                {
                                    // Numbers are sent only once each. Numbers already in the
                                    // add-on's list of valid VAT numbers, and numbers starting
                                    // with "EU", are not sent.
                                    if (!CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_l_sHodnota) && !callaza_l_ArrayList.Contains(callaza_l_sHodnota) && !callaza_l_sHodnota.StartsWith("EU"))
                                    {
                                        long l;
                                        // In B.3.2 a purely numeric value is not a VAT number and
                                        // is never sent to the service. Other sections send it.
                                        if (callaza_l_sSekcia != "B.3.2" || !long.TryParse(callaza_l_sHodnota, out l))
                                        {
                                            callaza_l_ArrayList.Add(callaza_l_sHodnota);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                CALLAZA_VatService callaza_l_VatService = new CALLAZA_VatService();
                string callaza_l_sText = "";
                string callaza_l_sText2 = "";
                // The maximum is the number of distinct numbers to send. With 3 numbers the bar
                // receives 1/3, 2/3 and 3/3, unless the run is stopped.
                callaza_l_InsertMaxValue = callaza_l_ArrayList.Count;
                // The progress text box shows the same text as the status bar during the run.
                CALLAZA_m_ProgressMessage(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"));
                // The progress handler is attached only for this run and detached in finally, so
                // repeated runs do not stack handlers.
                this.callaza_Inserting += new CALLAZA.LEGVYKAZY.callaza_InsertingEventHandler(CALLAZA_m_OnOverenieICDPH);

                foreach (object callaza_l_object in callaza_l_ArrayList)
                {
                    if (!callaza_i_bThreadOverenieICDPH)
                    {
                        break;
                    }
                    // A value of two characters or fewer cannot hold a country prefix plus a
                    // number, so it counts as invalid without a call.
                    if (callaza_l_object.ToString().Length > 2)
                    {
                        // The first two characters are sent as the country code and the rest as
                        // the number. For example "SK1234567890" becomes "SK" and "1234567890".
                        callaza_l_sText = callaza_l_object.ToString().Substring(0, 2);
                        callaza_l_sText2 = callaza_l_object.ToString().Substring(2, callaza_l_object.ToString().Length - 2);
                        // When the check fails, a filled error message means the service gave no
                        // answer, so the number is "unverified". An empty message means the number
                        // is "invalid".
                        if (callaza_l_VatService.m_CheckVatService(callaza_l_sText, callaza_l_sText2, out callaza_i_sErrMsg))
                        {
                            // Valid numbers are added to the add-on-wide list, so later runs and
                            // other forms skip them.
                            CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Add(callaza_l_object);
                        }
                        else if (callaza_i_sErrMsg != "")
                        {
                            callaza_l_alNeoverene.Add(callaza_l_object);
                        }
                        else
                        {
                            callaza_l_alNeplatne.Add(callaza_l_object);
                        }
                    }
                    else
                    {
                        callaza_l_alNeplatne.Add(callaza_l_object);
                    }
                    // The counter grows for every number handled, including those found invalid by
                    // length, so the bar reaches its maximum when the loop completes.
                    callaza_l_InsertCurrentValue++;
                    CALLAZA_InsertingEventArgs args = new CALLAZA_InsertingEventArgs(callaza_l_InsertMaxValue, callaza_l_InsertCurrentValue);
                    CALLAZA_m_OnInserting(args);
                }

                // These three flags collect results over all sections and choose the closing
                // message below.
                Boolean callaza_l_bNeovereneICDPH = false;
                Boolean callaza_l_bChybneICDPH = false;
                Boolean callaza_l_bPlatneICDPH = false;
                // The form is frozen only when the run was not stopped, matching the unfreeze in
                // finally, which also runs only in that case.
                if (callaza_i_bThreadOverenieICDPH)
                {
                    base.CALLAZA_p_SboForm.Freeze(true);
                }
                for (Int32 r = 0; r < callaza_i_dtSekcie.Rows.Count; r++)
                {
                    if (!callaza_i_bThreadOverenieICDPH)
                    {
                        break;
                    }
                    callaza_l_sSekcia = callaza_i_dtSekcie.Rows[r]["Sekcia"].ToString();
                    if (callaza_l_sSekcia == "A.1" || callaza_l_sSekcia == "A.2" || callaza_l_sSekcia == "B.1" || callaza_l_sSekcia == "B.2" || callaza_l_sSekcia == "C.1" || callaza_l_sSekcia == "C.2" || callaza_l_sSekcia == "B.3.2")
                    {
                        callaza_l_sDatSekcia = callaza_l_sSekcia.Replace(".", "");
                        Item callaza_l_sboGrid = base.CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_l_sDatSekcia);
                        dynamic callaza_l_sboGridDYN = callaza_l_sboGrid.Specific;
                        Grid callaza_l_sboGridd = (Grid)callaza_l_sboGridDYN;
                        callaza_l_sboDataTable = base.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sDatSekcia);
                        callaza_l_sText = "";
                        // The colour is recomputed for each cell before it is set.
                        Int32 callaza_l_Color = 0;
                        for (Int32 i = 0; i < callaza_l_sboDataTable.Rows.Count; i++)
                        {
                            callaza_l_sText = callaza_l_sboDataTable.GetValue("1", i).ToString();
                            if (callaza_l_sText != "")
                            {
                                if (!callaza_i_bThreadOverenieICDPH)
                                {
                                    break;
                                }
                                // Membership is checked on the whole value, so numbers found valid
                                // in this run or in earlier runs are both shown black.
                                if (CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_l_sText))
                                {
                                    callaza_l_bPlatneICDPH = true;
                                    // SAP cell colours are packed as R | G<<8 | B<<16. For example
                                    // black gives 0, red gives 255 and blue gives 16711680.
                                    callaza_l_Color = Color.Black.R | Color.Black.G << 8 | Color.Black.B << 0x10;
                                    // The grid cell call takes i + 1 for DataTable row i, and
                                    // column 1 holds the VAT number.
                                    callaza_l_sboGridd.CommonSetting.SetCellFontColor(i + 1, 1, callaza_l_Color);
                                }
                                else if (callaza_l_sText.StartsWith("EU"))
                                {
                                    callaza_l_Color = Color.Blue.R | Color.Blue.G << 8 | Color.Blue.B << 0x10;
                                    callaza_l_sboGridd.CommonSetting.SetCellFontColor(i + 1, 1, callaza_l_Color);
                                }
                                else if (callaza_l_sSekcia == "B.3.2")
                                {
                                    long l;
                                    // In B.3.2 numeric values were not checked, so they are shown
                                    // in blue like the "EU" ones.
                                    if (long.TryParse(callaza_l_sText, out l))
                                    {
                                        callaza_l_Color = Color.Blue.R | Color.Blue.G << 8 | Color.Blue.B << 0x10;
                                        callaza_l_sboGridd.CommonSetting.SetCellFontColor(i + 1, 1, callaza_l_Color);
                                    }
                                    else if (callaza_l_alNeoverene.Contains(callaza_l_sText))
                                    {
                                        callaza_l_bNeovereneICDPH = true;
                                        // Unverified numbers use the fixed colour value 886527,
                                        // which differs from the black, red and blue values used
                                        // here.
                                        callaza_l_Color = 886527;
                                        callaza_l_sboGridd.CommonSetting.SetCellFontColor(i + 1, 1, callaza_l_Color);
                                    }
                                    else
                                    {
                                        callaza_l_bChybneICDPH = true;
                                        callaza_l_Color = Color.Red.R | Color.Red.G << 8 | Color.Red.B << 0x10;
                                        callaza_l_sboGridd.CommonSetting.SetCellFontColor(i + 1, 1, callaza_l_Color);
                                    }
                                }
                                else if (callaza_l_alNeoverene.Contains(callaza_l_sText))
                                {
                                    callaza_l_bNeovereneICDPH = true;
                                    callaza_l_Color = 886527;
                                    callaza_l_sboGridd.CommonSetting.SetCellFontColor(i + 1, 1, callaza_l_Color);
                                }
                                else
                                {
                                    // Red covers every number that is neither valid nor
                                    // unverified, including numbers too short to send.
                                    callaza_l_bChybneICDPH = true;
                                    callaza_l_Color = Color.Red.R | Color.Red.G << 8 | Color.Red.B << 0x10;
                                    callaza_l_sboGridd.CommonSetting.SetCellFontColor(i + 1, 1, callaza_l_Color);
                                }
                            }
                        }
                    }
                }

                // The "all valid" message needs at least one valid number and no invalid or
                // unverified ones. If only "EU" or numeric values were present, the last message
                // is shown instead.
                if (callaza_l_bChybneICDPH == false && callaza_l_bPlatneICDPH == true && callaza_i_bThreadOverenieICDPH && callaza_l_bNeovereneICDPH == false)
                {
                    base.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_02"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                }
                else if ((callaza_l_bChybneICDPH || callaza_l_bNeovereneICDPH) && callaza_i_bThreadOverenieICDPH)
                {
                    // The message has four placeholders, filled below with the result texts, a
                    // line break and the report file path.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_01");
                    if (callaza_l_bChybneICDPH)
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%", CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_07"));
                    }
                    else
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%", "");
                    }
                    if (callaza_l_bNeovereneICDPH)
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par4%", CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_08"));
                    }
                    else
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par4%", "");
                    }
                    // The placeholders are filled in this order. %par3% and %par4% are left empty
                    // when their case did not occur.
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", callaza_l_sFileName);

                    // The report file is written only if the user answers with the first button.
                    if (base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                    {
                        // Invalid numbers are written first under their heading, then unverified
                        // ones. The file is overwritten each time.
                        CALLAZA_m_ZapisDoSuboruICDPH(callaza_l_sFileName, ref callaza_l_alNeplatne, ref callaza_l_alNeoverene);
                        try
                        {
                            System.Diagnostics.Process.Start("notepad.exe", "\"" + callaza_l_sFileName + "\"");
                        }
                        catch
                        { }
                    }
                    // The progress text is cleared only on this path; after the other messages it
                    // keeps the run's text.
                    CALLAZA_m_ProgressMessage("");
                }
                else if (callaza_i_bThreadOverenieICDPH)
                {
                    base.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_06"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                }
            }
            catch (Exception callaza_l_e)
            {
                base.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadOverenieICDPH :: " + callaza_l_e.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // If the close handler already cleared the flag, the form is being closed. In that
                // case the unfreeze and button re-enable are skipped. The export button is enabled
                // only when the parent rounds sums.
                if (callaza_i_bThreadOverenieICDPH)
                {
                    base.CALLAZA_p_SboForm.Freeze(false);
                    callaza_i_bThreadOverenieICDPH = false;
                    base.CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = true;
                    base.CALLAZA_p_Items["CALLAZA_BNXML"].CALLAZA_p_SboItem.Enabled = true;
                    // With neither parent, this expression gives true, so the export button is
                    // enabled.
                    base.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = callaza_i_clsFDDPH21 != null ? callaza_i_clsFDDPH21.CALLAZA_p_Zaokruhlovanie : (callaza_i_clsFDDPH25 == null || callaza_i_clsFDDPH25.CALLAZA_p_Zaokruhlovanie);
                }
                base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                this.callaza_Inserting -= new callaza_InsertingEventHandler(CALLAZA_m_OnOverenieICDPH);
            }
        }
        /// <summary>
        /// Sets the column 1 font to black in every non-empty row of the seven partner sections. It
        /// runs on the import thread after the totals are recounted, and errors are rethrown with
        /// the form name.
        /// </summary>
        private void CALLAZA_m_OdznacenieICDPH()
        {
            try
            {
                ArrayList callaza_l_ArrayList = new ArrayList();
                SAPbouiCOM.DataTable callaza_l_sboDataTable;
                string callaza_l_sSekcia = "";
                string callaza_l_sDatSekcia = "";
                for (Int32 r = 0; r < callaza_i_dtSekcie.Rows.Count; r++)
                {
                    callaza_l_sSekcia = callaza_i_dtSekcie.Rows[r]["Sekcia"].ToString();
                    if (callaza_l_sSekcia == "A.1" || callaza_l_sSekcia == "A.2" || callaza_l_sSekcia == "B.1" || callaza_l_sSekcia == "B.2" || callaza_l_sSekcia == "C.1" || callaza_l_sSekcia == "C.2" || callaza_l_sSekcia == "B.3.2")
                    {
                        callaza_l_sDatSekcia = callaza_l_sSekcia.Replace(".", "");
                        Item callaza_l_sboGrid = base.CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_l_sDatSekcia);
                        dynamic callaza_l_sboGridDYN = callaza_l_sboGrid.Specific;
                        Grid callaza_l_sboGridd = (Grid)callaza_l_sboGridDYN;
                        callaza_l_sboDataTable = base.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sDatSekcia);
                        string callaza_l_sHodnota = "";
                        Int32 callaza_l_Color = 0;
                        // Empty cells are left unchanged, which matches verification: it never
                        // colours an empty cell.
                        for (Int32 i = 0; i < callaza_l_sboDataTable.Rows.Count; i++)
                        {
                            callaza_l_sHodnota = callaza_l_sboDataTable.GetValue("1", i).ToString();
                            if (callaza_l_sHodnota != "")
                            {
                                callaza_l_Color = Color.Black.R | Color.Black.G << 8 | Color.Black.B << 0x10;
                                callaza_l_sboGridd.CommonSetting.SetCellFontColor(i + 1, 1, callaza_l_Color);
                            }
                        }
                    }
                }
            }
            catch (Exception callaza_l_e)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_OdznacenieICDPH :: " + callaza_l_e.Message);
            }
        }
        /// <summary>
        /// Binds callaza_i_sboEPS to item CALLAZA_EPS and clears it, restores the progress bar and
        /// empties CALLAZA_EPB. It must run before CALLAZA_m_ProgressMessage, and exceptions are
        /// rethrown unchanged.
        /// </summary>
        private void CALLAZA_m_InitItems()
        {
            try
            {
                dynamic callaza_l_DBGENER_sboEPS = base.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Specific;
                this.callaza_i_sboEPS = (EditText)callaza_l_DBGENER_sboEPS;
                callaza_i_sboEPS.String = "";
                callaza_i_clsProgressBar.CALLAZA_m_Restore();
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EPB", "");
            }
            catch (Exception callaza_l_e)
            {
                throw callaza_l_e;
            }
        }
        /// <summary>
        /// Copies the maximum and current counts from the event into the progress bar and redraws
        /// it. It is called on the verification thread, once per number handled.
        /// </summary>
        private void CALLAZA_m_OnOverenieICDPH(object sender, CALLAZA_InsertingEventArgs callaza_EventArgs)
        {
            try
            {
                callaza_i_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_InsertingProgressMaxValue;
                callaza_i_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_InsertingProgressCurrentValue;
                callaza_i_clsProgressBar.CALLAZA_m_Refresh();
            }
            catch (Exception callaza_l_e)
            {
                throw callaza_l_e;
            }
            finally
            {
                sender = null;
                // Garbage collection is forced after every progress event.
                GC.Collect();
            }
        }
        private void CALLAZA_m_ProgressMessage(string callaza_a_sMessage)
        {
            // callaza_i_sboEPS is assigned only in CALLAZA_m_InitItems, so this call must
            // come after it.
            callaza_i_sboEPS.String = callaza_a_sMessage;
        }
        /// <summary>
        /// Writes the invalid numbers under their heading, then the unverified ones under theirs. A
        /// heading is written only when its list has entries, so with no invalid numbers the file
        /// starts with the unverified heading. The writer is closed in finally, and errors are
        /// rethrown with the method name.
        /// </summary>
        private void CALLAZA_m_ZapisDoSuboruICDPH(string callaza_a_sOutputFile, ref ArrayList callaza_a_alNeplatne, ref ArrayList callaza_a_alNeoverene)
        {
            StreamWriter callaza_l_objSWriter = null;
            try
            {
                callaza_l_objSWriter = new StreamWriter(callaza_a_sOutputFile);
                string callaza_l_sPomocny;
                if (callaza_a_alNeplatne.Count > 0)
                {
                    callaza_l_sPomocny = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_09");
                    callaza_l_objSWriter.WriteLine(callaza_l_sPomocny);
                }
                for (int i = 0; i < callaza_a_alNeplatne.Count; i++)
                {
                    callaza_l_sPomocny = callaza_a_alNeplatne[i].ToString();
                    callaza_l_objSWriter.WriteLine(callaza_l_sPomocny);
                }
                if (callaza_a_alNeoverene.Count > 0)
                {
                    callaza_l_sPomocny = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_10");
                    callaza_l_objSWriter.WriteLine(callaza_l_sPomocny);
                }
                for (int i = 0; i < callaza_a_alNeoverene.Count; i++)
                {
                    callaza_l_sPomocny = callaza_a_alNeoverene[i].ToString();
                    callaza_l_objSWriter.WriteLine(callaza_l_sPomocny);
                }
            }
            catch (Exception callaza_l_e)
            {
                throw new Exception("CALLAZA_m_ZapisDoSuboruICDPH :: " + callaza_l_e.Message);
            }
            finally
            {
                if (callaza_l_objSWriter != null)
                {
                    callaza_l_objSWriter.Close();
                }
            }
        }
        #endregion METHODS
        #region EVENTS
        /// <summary>
        /// Raises callaza_Inserting with this form as sender only when a handler is attached;
        /// otherwise the call does nothing.
        /// </summary>
        private void CALLAZA_m_OnInserting(CALLAZA_InsertingEventArgs callaza_EventArgs)
        {
            if (callaza_Inserting != null)
            {
                this.callaza_Inserting(this, callaza_EventArgs);
            }
        }
        #endregion EVENTS
    }
}
