/*
 * Shows one grid per template section, each filled by a database query, and keeps total fields in
 * step with grid edits. It also checks entered values and runs XML save, XML load and a VAT-ID
 * check on STA threads. The constructor copies parent settings and fills part of each query's
 * placeholders. CALLAZA_m_LoadForm, run on form load, fills the rest, builds the grids and records
 * the total fields and date columns that later handlers consult. A cell edit flows from the focus
 * handler through both validate handlers into CALLAZA_m_PrepocetCelkom, passing the old value and
 * a flag through fields, and the close handler reads the threads' busy flags.
 */
#region Using
using System;
using System.IO;
using System.Threading;
using System.Data;
using System.Collections;
using System.Collections.Generic;

using SAPbouiCOM;
using SAPbobsCOM;

using CALLAZA.Base;
using CALLAZA.Base.VatService;
#endregion

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// CALLAZA_FDKVDPH23
    /// </summary>
    public class CALLAZA_FDKVDPH23 : CALLAZA.Base.Form.CALLAZA_Form
    {
        #region CALLAZAPrivateSystem
        /// <summary>
        /// The add-on passed to the constructor. CALLAZA_p_AddOn returns it, and
        /// CALLAZA_p_Bussiness reads through it, so both depend on this being set before anything
        /// else in the constructor runs.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn = null;
        #endregion

        #region CALLAZAPrivate
        /// <summary>
        /// Template rows from query 1. CALLAZA_m_LoadForm reads columns U_CALLAZA_SAB and
        /// U_CALLAZA_KSAB from row 0, and its error message reports this table's row count when the
        /// section table stayed null.
        /// </summary>
        private System.Data.DataTable callaza_i_dtSablonaKV = null;
        /// <summary>
        /// Section rows with a "Sekcia" column. The grid build, the value check, XML load and both
        /// VAT-ID colouring passes all loop over it, so each of those needs it to be non-null.
        /// </summary>
        private System.Data.DataTable callaza_i_dtSekcie = null;
        /// <summary>
        /// Copied from the parent form and written into every callaza_FormNumber placeholder. It
        /// stays 0 when the parent is not a CALLAZA_FDDPH21, and it is also passed to the print
        /// object.
        /// </summary>
        private int callaza_i_iFormNumber = 0;
        /// <summary>
        /// True while CALLAZA_m_ThreadSaveToXML runs. CALLAZA_m_FORM_CLOSE_BeforeActionTRUE refuses
        /// to close the form while it is set, and the thread's finally block clears it even after
        /// an error.
        /// </summary>
        private bool callaza_i_bThreadSaveToXML = false;
        /// <summary>
        /// True while CALLAZA_m_ThreadLoadFromXML runs, with the same effect on closing the form as
        /// the XML save flag.
        /// </summary>
        private bool callaza_i_bThreadLoadFromXML = false;
        /// <summary>
        /// Both a busy flag and a stop signal for the VAT-ID thread. The thread sets it on entry
        /// and checks it before each section, each ID and each row. When the close handler clears
        /// it, the thread stops at its next check and skips restoring the buttons in its finally
        /// block.
        /// </summary>
        private bool callaza_i_bThreadOverenieICDPH = false;
        private string callaza_i_sErrMsg = string.Empty;
        private string callaza_i_TemplateDphDir = "";
        private string callaza_i_OutputFdfDir = "";
        /// <summary>
        /// Copied from the parent and written into the callaza_Znacka placeholder of the three main
        /// queries; also passed to the print object.
        /// </summary>
        private string callaza_i_sCasovaZnacka = "";
        /// <summary>
        /// Encoding name handed to CALLAZA_Vykazy before the XML is generated.
        /// </summary>
        private string callaza_i_sTypVystupu = "UTF8";
        /// <summary>
        /// Key is a section ID with its dots removed, for example "A1". The value is the FromPane
        /// of that section's grid. CALLAZA_m_PrepocetCelkom scans it to find every grid on a pane
        /// when it is given no grid name.
        /// </summary>
        private Hashtable callaza_i_htGrids = new Hashtable();
        /// <summary>
        /// Key is a total item ID such as "CALLAZA_EA14" and the value is its section ID "A1". It
        /// is filled only while grids are built and tells the edit handlers which grid columns feed
        /// a total.
        /// </summary>
        private Hashtable callaza_i_htItemsCelkom = new Hashtable();
        /// <summary>
        /// Entries are "CALLAZA_G" + section ID + column UID for every date-typed grid column.
        /// CALLAZA_m_VALIDATE_BeforeActionTRUE refuses a null value in any of them.
        /// </summary>
        private ArrayList callaza_i_alGridDateColumns = new ArrayList();
        /// <summary>
        /// Second database name copied from the parent in CALLAZA_m_LoadForm. It is used for the
        /// second query run on close and as the second combo box value.
        /// </summary>
        private string callaza_i_sDatabazaSKUP = "";
        /// <summary>
        /// "0" when the parent marks an additional statement, otherwise empty. It is appended to
        /// action digit 2, giving "20" or "2", and is passed to the print object.
        /// </summary>
        private string callaza_i_sAkcia2 = "";
        /// <summary>
        /// Cell value captured on focus when the cell's column feeds a total. The validate-after
        /// handler subtracts it from the total before adding the new value, then resets it to 0.
        /// </summary>
        private double callaza_i_dOldValue = 0;
        /// <summary>
        /// Set by the validate-before handler when the edited column has a total field. The
        /// validate-after handler of the same edit only recomputes a total while it is true, and it
        /// is reset at the start of every validate.
        /// </summary>
        private bool callaza_i_bGridColCelkom = false;
        /// <summary>
        /// True when item CALLAZA_HSKDPH holds "Y". It decides whether the database columns stay
        /// visible, whether the database combo box is filled, and whether the close handler runs
        /// its second query.
        /// </summary>
        private bool callaza_i_bSkupinovaDPH = false;
        /// <summary>
        /// Allowed values for the unit columns of sections A.2 and C.1. ArrayList.Contains compares
        /// strings exactly, so "KG" or "t " fails where "kg" and "t" pass.
        /// </summary>
        private ArrayList callaza_i_alPovoleneMerneJednotky = new ArrayList();
        /// <summary>
        /// Bound to item CALLAZA_EPB and created in CALLAZA_m_LoadForm. CALLAZA_m_InitItems and the
        /// progress handler use it, so both require the form load to have run.
        /// </summary>
        private CALLAZA.Base.ProgressBar.CALLAZA_ProgressBar callaza_i_clsProgressBar = null;
        /// <summary>
        /// Set only by CALLAZA_m_InitItems. CALLAZA_m_ProgressMessage writes to it, which is why
        /// CALLAZA_m_OverenieICDPH calls CALLAZA_m_InitItems before starting the VAT-ID thread.
        /// </summary>
        private EditText callaza_i_sboEPS = null;
        /// <summary>
        /// Start date in the form's date format. It is converted for SQL before it fills every
        /// callaza_DatumOd placeholder, and together with the end date it is passed to the
        /// document-list print.
        /// </summary>
        private string callaza_i_sDatumOd = "";
        private string callaza_i_sDatumDo = "";
        private string callaza_i_sPrepocetCM = "";
        private string callaza_i_sTemplateDPH = "";
        /// <summary>
        /// Copied from the parent in CALLAZA_m_LoadForm. When false, the KOpr columns are dropped
        /// from the XML schema; when true, the three option items are disabled.
        /// </summary>
        private bool callaza_i_bDodatocnyKV = false;
        private string callaza_i_sSelectSablonaKV = "";
        private string callaza_i_sSelectSekcie = "";
        /// <summary>
        /// Main per-section query text (query 3). Fixed placeholders are filled in the constructor
        /// and CALLAZA_m_LoadForm. Section, group database and action are replaced on a copy for
        /// each call, so this field keeps those placeholders.
        /// </summary>
        private string callaza_i_sSelectExecDPHKV = "";
        /// <summary>
        /// Query 4, used unchanged to set item values from a record when the form loads.
        /// </summary>
        private string callaza_i_sSelectLVNastavenia = "";
        /// <summary>
        /// A second copy of query 3 that receives a procedure name ending in "2". Its other
        /// placeholders are filled the same way as the main query.
        /// </summary>
        private string callaza_i_sSelectExecDPHKV_H = "";
        /// <summary>
        /// Query 30, filled like the main query and given the same procedure name.
        /// </summary>
        private string callaza_i_sSelectExecDPHKV_H30 = "";
        /// <summary>
        /// Parent form when it is a CALLAZA_FDDPH21, otherwise null. Every parent-specific
        /// placeholder and item copy is skipped when it is null.
        /// </summary>
        private CALLAZA_FDDPH21 callaza_i_clsFDDPH21 = null;
        #endregion

        #region CALLAZAEvents
        /// <summary>
        /// Raised once per checked VAT ID to move the progress bar. It has a subscriber only while
        /// CALLAZA_m_ThreadOverenieICDPH runs, and CALLAZA_m_OnInserting skips the call when there
        /// is none.
        /// </summary>
        public event callaza_InsertingEventHandler callaza_Inserting;
        #endregion

        #region CALLAZAMethods
        /// <summary>
        /// CALLAZA_FDKVDPH23
        /// </summary>
        /// <param name="callaza_a_clsAddOn">CALLAZA_AddOn</param>
        /// <param name="callaza_a_sFormName">callaza_a_sFormName</param>
        /// <param name="callaza_a_ParentObject">callaza_a_ParentObject</param>
        public CALLAZA_FDKVDPH23(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // Has to run before any placeholder is filled. It sets the form number, timestamp,
            // start date and parent reference, and without it the queries would receive 0 and
            // empty strings.
            CALLAZA_m_SettingParentForms();

            // Query texts are read from the SQL source file by number: 1 returns the template, 2
            // the sections, 3 the main per-section query, 4 the item settings and 30 a further
            // query.
            this.callaza_i_sSelectSablonaKV = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
            if(this.callaza_i_clsFDDPH21 != null)
            {
                this.callaza_i_sSelectSablonaKV = this.callaza_i_sSelectSablonaKV.Replace("callaza_parameter", this.callaza_i_clsFDDPH21.CALLAZA_p_TemplateDPH);
                // The start date is converted from the form's date format to SQL form before it
                // goes into the template query.
                this.callaza_i_sSelectSablonaKV = this.callaza_i_sSelectSablonaKV.Replace("callaza_DatumOd", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, "", CALLAZA_p_AddOn.CALLAZA_p_SboCompany));
            }
            this.callaza_i_dtSablonaKV = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(this.callaza_i_sSelectSablonaKV);

            // The section list is loaded only when exactly one template row matches. With zero or
            // several rows, callaza_i_dtSekcie stays null, and every later loop over the sections
            // depends on it.
            if (this.callaza_i_dtSablonaKV.Rows.Count == 1)
            {
                this.callaza_i_sSelectSekcie = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
                // The template's U_CALLAZA_SAB value becomes the parameter of the section query.
                this.callaza_i_sSelectSekcie = this.callaza_i_sSelectSekcie.Replace("callaza_parameter", this.callaza_i_dtSablonaKV.Rows[0]["U_CALLAZA_SAB"].ToString());

                this.callaza_i_dtSekcie = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(this.callaza_i_sSelectSekcie);
            }

            // Query 3 is the main per-section query. Its procedure name, start date, section,
            // group database and action placeholders stay unresolved here. They are replaced
            // later, some in CALLAZA_m_LoadForm and some for each call.
            this.callaza_i_sSelectExecDPHKV = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
            // The procedure name prefix is the add-on's namespace prefix directly followed by its
            // add-on code, with no separator.
            this.callaza_i_sSelectExecDPHKV = this.callaza_i_sSelectExecDPHKV.Replace("PrefixNamespaceAddOnCode", this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            this.callaza_i_sSelectExecDPHKV = this.callaza_i_sSelectExecDPHKV.Replace("callaza_Znacka", this.callaza_i_sCasovaZnacka);
            this.callaza_i_sSelectExecDPHKV = this.callaza_i_sSelectExecDPHKV.Replace("callaza_FormNumber", this.callaza_i_iFormNumber.ToString());
            if(this.callaza_i_clsFDDPH21 != null)
            {
                this.callaza_i_sSelectExecDPHKV = this.callaza_i_sSelectExecDPHKV.Replace("callaza_Sablona", this.callaza_i_clsFDDPH21.CALLAZA_p_TemplateDPH);
                // The rounding setting becomes "Y" or "N" in the query text.
                this.callaza_i_sSelectExecDPHKV = this.callaza_i_sSelectExecDPHKV.Replace("callaza_ZaokSucty", this.callaza_i_clsFDDPH21.CALLAZA_p_Zaokruhlovanie ? "Y" : "N");
                this.callaza_i_sSelectExecDPHKV = this.callaza_i_sSelectExecDPHKV.Replace("callaza_PrepocetFC", this.callaza_i_clsFDDPH21.CALLAZA_p_PrepocetCM);
            }

            this.callaza_i_sSelectLVNastavenia = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 4);

            // This reads the same query 3 text a second time as an independent copy.
            // CALLAZA_m_LoadForm puts a different procedure name into this copy than into
            // callaza_i_sSelectExecDPHKV.
            this.callaza_i_sSelectExecDPHKV_H = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
            this.callaza_i_sSelectExecDPHKV_H = this.callaza_i_sSelectExecDPHKV_H.Replace("PrefixNamespaceAddOnCode", this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            this.callaza_i_sSelectExecDPHKV_H = this.callaza_i_sSelectExecDPHKV_H.Replace("callaza_Znacka", this.callaza_i_sCasovaZnacka);
            this.callaza_i_sSelectExecDPHKV_H = this.callaza_i_sSelectExecDPHKV_H.Replace("callaza_FormNumber", this.callaza_i_iFormNumber.ToString());
            if (this.callaza_i_clsFDDPH21 != null)
            {
                this.callaza_i_sSelectExecDPHKV_H = this.callaza_i_sSelectExecDPHKV_H.Replace("callaza_Sablona", this.callaza_i_clsFDDPH21.CALLAZA_p_TemplateDPH);
                this.callaza_i_sSelectExecDPHKV_H = this.callaza_i_sSelectExecDPHKV_H.Replace("callaza_ZaokSucty", this.callaza_i_clsFDDPH21.CALLAZA_p_Zaokruhlovanie ? "Y" : "N");
                this.callaza_i_sSelectExecDPHKV_H = this.callaza_i_sSelectExecDPHKV_H.Replace("callaza_PrepocetFC", this.callaza_i_clsFDDPH21.CALLAZA_p_PrepocetCM);
            }

            // Query 30 gets exactly the same substitutions as query 3, and CALLAZA_m_LoadForm
            // later gives it the same procedure name as the main query.
            this.callaza_i_sSelectExecDPHKV_H30 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 30);
            this.callaza_i_sSelectExecDPHKV_H30 = this.callaza_i_sSelectExecDPHKV_H30.Replace("PrefixNamespaceAddOnCode", this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            this.callaza_i_sSelectExecDPHKV_H30 = this.callaza_i_sSelectExecDPHKV_H30.Replace("callaza_Znacka", this.callaza_i_sCasovaZnacka);
            this.callaza_i_sSelectExecDPHKV_H30 = this.callaza_i_sSelectExecDPHKV_H30.Replace("callaza_FormNumber", this.callaza_i_iFormNumber.ToString());
            if (this.callaza_i_clsFDDPH21 != null)
            {
                this.callaza_i_sSelectExecDPHKV_H30 = this.callaza_i_sSelectExecDPHKV_H30.Replace("callaza_Sablona", this.callaza_i_clsFDDPH21.CALLAZA_p_TemplateDPH);
                this.callaza_i_sSelectExecDPHKV_H30 = this.callaza_i_sSelectExecDPHKV_H30.Replace("callaza_ZaokSucty", this.callaza_i_clsFDDPH21.CALLAZA_p_Zaokruhlovanie ? "Y" : "N");
                this.callaza_i_sSelectExecDPHKV_H30 = this.callaza_i_sSelectExecDPHKV_H30.Replace("callaza_PrepocetFC", this.callaza_i_clsFDDPH21.CALLAZA_p_PrepocetCM);
            }

            // Units accepted in the unit column during CALLAZA_m_KontrolaHodnot. An empty unit is
            // accepted there without consulting this list.
            this.callaza_i_alPovoleneMerneJednotky.Add("t");
            this.callaza_i_alPovoleneMerneJednotky.Add("kg");
            this.callaza_i_alPovoleneMerneJednotky.Add("m");
            this.callaza_i_alPovoleneMerneJednotky.Add("ks");
        }
        /// <summary>
        /// CALLAZA_m_SettingParentForms
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            if (this.CALLAZA_p_ParentObject != null)
            {
                // The parent is matched by the full name of its runtime type. Any other parent
                // type, or a null parent, leaves all copied fields at their defaults and the
                // parent reference null.
                string sObjectType = this.CALLAZA_p_ParentObject.GetType().FullName;
                switch (sObjectType)
                {
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH21":
                        this.callaza_i_clsFDDPH21 = (CALLAZA_FDDPH21)CALLAZA_p_ParentObject;
                        this.callaza_i_iFormNumber = this.callaza_i_clsFDDPH21.CALLAZA_p_FormNumber;
                        this.callaza_i_sCasovaZnacka = this.callaza_i_clsFDDPH21.CALLAZA_p_CasovaZnacka;
                        this.callaza_i_sDatumOd = this.callaza_i_clsFDDPH21.CALLAZA_p_DatumOd;
                        this.callaza_i_sDatumDo = this.callaza_i_clsFDDPH21.CALLAZA_p_DatumDo;
                        this.callaza_i_sPrepocetCM = this.callaza_i_clsFDDPH21.CALLAZA_p_PrepocetCM;
                        this.callaza_i_sTemplateDPH = this.callaza_i_clsFDDPH21.CALLAZA_p_TemplateDPH;
                        // An additional statement sets "0", which CALLAZA_m_LoadForm appends to
                        // action digit 2.
                        this.callaza_i_sAkcia2 = this.callaza_i_clsFDDPH21.CALLAZA_p_DodatocnyKV ? "0" : "";
                        break;
                }
            }
        }
        /// <summary>
        /// CALLAZA_p_AddOn
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return this.callaza_i_clsAddOn;
            }
        }
        /// <summary>
        /// CALLAZA_p_Bussiness
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }
        /// <summary>
        /// CALLAZA_p_NazovFirmy
        /// </summary>
        public string CALLAZA_p_NazovFirmy
        {
            get
            {
                // Company name as currently shown in item CALLAZA_ECN, read when the document list
                // is printed.
                return this.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
            }
        }
        /// <summary>
        /// CALLAZA_p_Adresa
        /// </summary>
        public string CALLAZA_p_Adresa
        {
            get
            {
                // With the four items holding a, b, c and d, the result is "a b, c d". Empty items
                // still leave their spaces and comma in the result.
                string sAdresa = this.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " +
                                  this.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + "," +
                                  " " +
                                  this.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value +
                                  " " +
                                  this.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;

                return sAdresa;
            }
        }
        /// <summary>
        /// CALLAZA_m_FormLoadEvent
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The grids and items are prepared before the base load event runs.
            this.CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }
        /// <summary>
        /// CALLAZA_m_FORM_CLOSE_BeforeActionFALSE
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // After the form closes, the main query runs with action 3 and an empty section. The
            // database placeholder gets the company's own database for group VAT and empty
            // otherwise.
            string callaza_l_sPrepocetDataNaPrepoluLC = this.callaza_i_sSelectExecDPHKV.Replace("callaza_DatabazaSKUP", this.callaza_i_bSkupinovaDPH ? this.CALLAZA_p_SboCompany.CompanyDB : "");
            callaza_l_sPrepocetDataNaPrepoluLC = callaza_l_sPrepocetDataNaPrepoluLC.Replace("callaza_Sekcia", "");
            System.Data.DataTable dtPrepocetDataNaPrepoluLC = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sPrepocetDataNaPrepoluLC.Replace("callaza_Akcia", "3"));

            // For group VAT the same action runs a second time with the second database name. The
            // returned tables are not used further in this method.
            if (this.callaza_i_bSkupinovaDPH)
            {
                callaza_l_sPrepocetDataNaPrepoluLC = this.callaza_i_sSelectExecDPHKV.Replace("callaza_DatabazaSKUP", this.callaza_i_sDatabazaSKUP);
                callaza_l_sPrepocetDataNaPrepoluLC = callaza_l_sPrepocetDataNaPrepoluLC.Replace("callaza_Sekcia", "");
                dtPrepocetDataNaPrepoluLC = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sPrepocetDataNaPrepoluLC.Replace("callaza_Akcia", "3"));
            }

            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Each folder item selects its own pane: the first folder shows pane 1 and the
                // eight section folders panes 2 to 9. CALLAZA_m_LoadForm records which pane each
                // grid lives on.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FUVOD":
                        this.CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FA1":
                        this.CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                    case "CALLAZA_FA2":
                        this.CALLAZA_p_SboForm.PaneLevel = 3;
                        break;
                    case "CALLAZA_FB1":
                        this.CALLAZA_p_SboForm.PaneLevel = 4;
                        break;
                    case "CALLAZA_FB2":
                        this.CALLAZA_p_SboForm.PaneLevel = 5;
                        break;
                    case "CALLAZA_FB3":
                        this.CALLAZA_p_SboForm.PaneLevel = 6;
                        break;
                    case "CALLAZA_FC1":
                        this.CALLAZA_p_SboForm.PaneLevel = 7;
                        break;
                    case "CALLAZA_FC2":
                        this.CALLAZA_p_SboForm.PaneLevel = 8;
                        break;
                    case "CALLAZA_FD":
                        this.CALLAZA_p_SboForm.PaneLevel = 9;
                        break;
                }

                // Any item whose ID contains "CALLAZA_BH" is a help button. Its ID is passed on so
                // the help for that item opens.
                if (pVal.ItemUID.IndexOf("CALLAZA_BH") != -1)
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetHelp(this.CALLAZA_p_FormName, pVal.ItemUID);
                }
            }
            catch (Exception exc)
            {
                // Errors are shown rather than thrown, and the finally block still passes the
                // event on to the base handler, which sets BubbleEvent.
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(exc.Message, 1, "", "", "");
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        /// <summary>
        /// CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                // XML is written only after CALLAZA_m_KontrolaHodnot returns true: when no errors
                // are found, or when the user accepts the errors and none of them concerns the
                // correction date.
                case "CALLAZA_BXML":
                    if (this.CALLAZA_m_KontrolaHodnot())
                    {
                        this.CALLAZA_m_SaveToXML();
                    }
                    break;
                case "CALLAZA_BZD":
                    this.CALLAZA_m_PrintZoznamDokladov();
                    break;
                case "CALLAZA_BNXML":
                    // Both XML loading and the VAT-ID check start background threads and return at
                    // once.
                    this.CALLAZA_m_LoadFromXML();
                    break;
                case "CALLAZA_BOIC":
                    this.CALLAZA_m_OverenieICDPH();
                    break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// CALLAZA_m_FORM_CLOSE_BeforeActionTRUE
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            try
            {
                // Closing is refused while XML is being saved or loaded, because those threads
                // still write to the form.
                if (this.callaza_i_bThreadSaveToXML ||
                    this.callaza_i_bThreadLoadFromXML)
                {
                    BubbleEvent = false;
                }
                else if (callaza_i_bThreadOverenieICDPH)
                {
                    // A running VAT-ID check does not block closing. Clearing its flag makes the
                    // thread stop at its next check, and the form closes.
                    callaza_i_bThreadOverenieICDPH = false;
                }
            }
            catch
            { }

            if (BubbleEvent)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        /// <summary>
        /// CALLAZA_m_MENU_CLICK_BeforeActionTRUE
        /// </summary>
        protected override void CALLAZA_m_MENU_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            // A menu event whose FormUID is "1300" is stopped here and never reaches the base
            // handler.
            if (pVal.FormUID == "1300")
            {
                BubbleEvent = false;
            }

            if (BubbleEvent)
            {
                base.CALLAZA_m_MENU_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        /// <summary>
        /// CALLAZA_m_GOT_FOCUS_BeforeActionFALSE
        /// </summary>
        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Grid items are named "CALLAZA_G" + section ID. The matching total field is
            // "CALLAZA_E" + section ID + column UID, so replacing the prefix and appending the
            // column gives the total item's key.
            if (pVal.ItemUID.StartsWith("CALLAZA_G"))
            {
                // Reset first so that a column without a total leaves 0. An earlier focus can
                // therefore never be subtracted by mistake.
                this.callaza_i_dOldValue = 0;
                if (this.callaza_i_htItemsCelkom.ContainsKey(pVal.ItemUID.Replace("CALLAZA_G", "CALLAZA_E") + pVal.ColUID.ToString()))
                {
                    // The data table shares the grid's section ID, so "CALLAZA_GA1" reads table
                    // "A1". double.Parse uses the current culture, so a cell holding 120.5 stores
                    // 120.5 as the old value.
                    this.callaza_i_dOldValue = double.Parse(this.CALLAZA_p_SboForm.DataSources.DataTables.Item(pVal.ItemUID.Replace("CALLAZA_G", "")).GetValue(pVal.ColUID, pVal.Row).ToString());
                }
            }

            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// CALLAZA_m_VALIDATE_BeforeActionTRUE
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            // Reset on every validate so that a true left by an earlier cell cannot trigger a
            // recompute for this one.
            this.callaza_i_bGridColCelkom = false;

            if (pVal.ItemUID.StartsWith("CALLAZA_G"))
            {
                if (this.callaza_i_htItemsCelkom.ContainsKey(pVal.ItemUID.Replace("CALLAZA_G", "CALLAZA_E") + pVal.ColUID.ToString()))
                {
                    this.callaza_i_bGridColCelkom = true;
                }
                else if (this.callaza_i_alGridDateColumns.Contains(pVal.ItemUID + pVal.ColUID.ToString()))
                {
                    // An empty date cell in a registered date column cancels the validation and
                    // shows a message, so the edit cannot be left with a null date.
                    if (this.CALLAZA_p_SboForm.DataSources.DataTables.Item(pVal.ItemUID.Replace("CALLAZA_G", "")).GetValue(pVal.ColUID, pVal.Row) == null)
                    {
                        BubbleEvent = false;
                        this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_VALIDATE_BeforeActionTRUE_01"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                    }
                }
            }

            if (BubbleEvent)
            {
                base.CALLAZA_m_VALIDATE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        /// <summary>
        /// CALLAZA_m_VALIDATE_BeforeActionFALSE
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemUID.StartsWith("CALLAZA_G"))
            {
                if (this.callaza_i_bGridColCelkom)
                {
                    // The total is only touched when the value changed and the validation
                    // succeeded, which keeps a cancelled or unchanged edit from shifting it.
                    if (pVal.ItemChanged && pVal.ActionSuccess)
                    {
                        // A grid name is given, so the pane level is not used to pick grids.
                        // Example: total 1000, old value 120.5 and new value 150 give 1000 − 120.5
                        // + 150 = 1029.5.
                        this.CALLAZA_m_PrepocetCelkom(this.CALLAZA_p_SboForm.PaneLevel.ToString(), pVal.ItemUID.Replace("CALLAZA_G", ""), pVal.ColUID, pVal.Row, this.callaza_i_dOldValue);
                        // Cleared so that the next edit starts without a stale old value.
                        this.callaza_i_dOldValue = 0;
                    }
                }
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// CALLAZA_m_LoadForm
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            bool lOk = true;

            try
            {
                // All six toolbar switches are turned off, and the form opens on the first pane.
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                this.CALLAZA_p_SboForm.PaneLevel = 1;

                // The progress bar must exist before the VAT-ID check, which reaches it through
                // CALLAZA_m_InitItems and the progress handler.
                this.callaza_i_clsProgressBar = new CALLAZA.Base.ProgressBar.CALLAZA_ProgressBar(this.CALLAZA_p_SboForm, "CALLAZA_EPB");

                // Item values come from the first record of query 4 before the parent's values are
                // copied over some of them.
                this.CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(this.callaza_i_sSelectLVNastavenia);
                // The section table is only filled when the template query returned exactly one
                // row; otherwise the form is closed without reading the template.
                if (this.callaza_i_dtSekcie == null)
                {
                    lOk = false;
                    // The message shows how many template rows matched, for example 0 or 2, and
                    // lOk = false makes the finally block close the form.
                    this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: U_CALLAZA_SAB rows = " + this.callaza_i_dtSablonaKV.Rows.Count.ToString(), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                    return;
                }
                // The template code and the template name come from the single matched row. Item
                // CALLAZA_ESAB later names the XML schema and the print template.
                this.CALLAZA_p_Items["CALLAZA_EDPH@"].CALLAZA_p_Value = callaza_i_dtSablonaKV.Rows[0]["U_CALLAZA_SAB"].ToString();
                this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_dtSablonaKV.Rows[0]["U_CALLAZA_KSAB"].ToString();
                Grid SboGrid = null;
                string sMenaSablony = "";
                // Defaults to true, so XML export stays enabled when no CALLAZA_FDDPH21 parent
                // exists.
                bool bZaokruhlovanie = true;
                if (this.callaza_i_clsFDDPH21 != null)
                {
                    // Company, address and header items are copied as they currently stand on the
                    // parent form, and CALLAZA_m_KontrolaHodnot later requires some of them.
                    this.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_ECN2"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_ECN2"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value;
                    this.callaza_i_sDatabazaSKUP = callaza_i_clsFDDPH21.CALLAZA_p_DatabazaSKUP;
                    this.CALLAZA_p_Items["CALLAZA_EMAIL"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EMAIL"].CALLAZA_p_Value;

                    sMenaSablony = callaza_i_clsFDDPH21.CALLAZA_p_MenaSablony;
                    bZaokruhlovanie = callaza_i_clsFDDPH21.CALLAZA_p_Zaokruhlovanie;
                }

                // Read from the item just copied from the parent. Without a parent it keeps
                // whatever query 4 set.
                this.callaza_i_bSkupinovaDPH = this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value == "Y" ? true : false;

                // The start date is converted the same way for all three query texts.
                this.callaza_i_sSelectExecDPHKV = this.callaza_i_sSelectExecDPHKV.Replace("callaza_DatumOd", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, "", CALLAZA_p_AddOn.CALLAZA_p_SboCompany));
                this.callaza_i_sSelectExecDPHKV_H = this.callaza_i_sSelectExecDPHKV_H.Replace("callaza_DatumOd", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, "", CALLAZA_p_AddOn.CALLAZA_p_SboCompany));
                this.callaza_i_sSelectExecDPHKV_H30 = this.callaza_i_sSelectExecDPHKV_H30.Replace("callaza_DatumOd", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, "", CALLAZA_p_AddOn.CALLAZA_p_SboCompany));

                // A template whose currency matches the add-on's local currency uses the DPH_KV
                // procedures, and any other currency the DPHCM_KV ones. The copy in
                // callaza_i_sSelectExecDPHKV_H always gets the name ending in "2".
                if (sMenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    this.callaza_i_sSelectExecDPHKV = this.callaza_i_sSelectExecDPHKV.Replace("callazaProcName", "DPH_KV");
                    this.callaza_i_sSelectExecDPHKV_H = this.callaza_i_sSelectExecDPHKV_H.Replace("callazaProcName", "DPH_KV2");
                    this.callaza_i_sSelectExecDPHKV_H30 = this.callaza_i_sSelectExecDPHKV_H30.Replace("callazaProcName", "DPH_KV");
                    // For group VAT the combo box offers the company's own database and the second
                    // one, in that order, and index 0 (the own database) is selected.
                    if (this.callaza_i_bSkupinovaDPH)
                    {
                        this.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.ValidValues.Add(this.CALLAZA_p_SboCompany.CompanyDB, this.CALLAZA_p_SboCompany.CompanyDB);
                        this.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.ValidValues.Add(this.callaza_i_sDatabazaSKUP, this.callaza_i_sDatabazaSKUP);
                        this.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.Select(0, BoSearchKey.psk_Index);
                    }
                    else
                    {
                        // The group checkbox stays visible when a second database is configured,
                        // even though group VAT is off.
                        if(this.callaza_i_sDatabazaSKUP == "")
                        {
                            this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                        }

                        this.CALLAZA_p_Items["CALLAZA_LSKDB"].CALLAZA_p_SboItem.Visible = false;
                        this.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboItem.Visible = false;
                    }
                }
                else
                {
                    this.callaza_i_sSelectExecDPHKV = this.callaza_i_sSelectExecDPHKV.Replace("callazaProcName", "DPHCM_KV");
                    this.callaza_i_sSelectExecDPHKV_H = this.callaza_i_sSelectExecDPHKV_H.Replace("callazaProcName", "DPHCM_KV2");
                    this.callaza_i_sSelectExecDPHKV_H30 = this.callaza_i_sSelectExecDPHKV_H30.Replace("callazaProcName", "DPHCM_KV");
                    // Any template currency other than the local one hides all group controls.
                    this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                    this.CALLAZA_p_Items["CALLAZA_LSKDB"].CALLAZA_p_SboItem.Visible = false;
                    this.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboItem.Visible = false;
                }

                // Template and report directories are copied once, and the XML save thread uses
                // these copies.
                this.callaza_i_TemplateDphDir = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                this.callaza_i_OutputFdfDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                // Without rounding of totals, XML export stays disabled, also after the VAT-number
                // check.
                if (!bZaokruhlovanie)
                {
                    this.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                }
                
                string sSection = "";
                string sUniqueFormID = "";
                string sSelect = "";
                string sGrid = "";
                string sGridColumn = "";
                string sItemCelkom = "";

                SAPbouiCOM.Item SboItem = null;
                SAPbouiCOM.GridColumn SboGridColumn = null;

                // Each section gets one grid "CALLAZA_G" + section ID, where the section ID has
                // its dots removed (B.3.1 becomes B31), and one data table named with that ID. The
                // form layout must contain a grid for every section the template returns.
                for (int i = 0; i < this.callaza_i_dtSekcie.Rows.Count; i++)
                {
                    // Example: section "B.3.1" gives ID "B31". The query gets "B.3.1" with its
                    // dots, while the grid item and data table names use "B31".
                    sSection = this.callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();
                    sUniqueFormID = sSection.Replace(".", "");
                    sSelect = callaza_i_sSelectExecDPHKV.Replace("callaza_Sekcia", sSection);
                    // Grids are always filled without a group database name.
                    sSelect = sSelect.Replace("callaza_DatabazaSKUP", "");
                    // Action 2 fills a section's rows. For an additional statement it becomes
                    // "20", as set by callaza_i_sAkcia2.
                    sSelect = sSelect.Replace("callaza_Akcia", $"2{this.callaza_i_sAkcia2}");

                    // Item throws when the layout has no such grid. The catch below then ends the
                    // loop and the form closes.
                    SboItem = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + sUniqueFormID);
                    // Hashtable.Add throws on a duplicate key, so two section rows that give the
                    // same ID after dot removal stop the load.
                    this.callaza_i_htGrids.Add(sUniqueFormID, SboItem.FromPane);
                    SboGrid = (Grid)SboItem.Specific;

                    this.CALLAZA_p_SboForm.DataSources.DataTables.Add(sUniqueFormID);
                    try
                    {
                        this.CALLAZA_p_SboForm.DataSources.DataTables.Item(sUniqueFormID).ExecuteQuery(sSelect);
                        SboGrid.DataTable = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(sUniqueFormID);
                        // When the last column of the first row reads as the text "null", that row
                        // is removed, so the grid shows no row for it.
                        if(SboGrid.DataTable.GetValue(SboGrid.Columns.Count - 1, 0).ToString() == "null")
                        {
                            SboGrid.DataTable.Rows.Remove(0);
                        }

                        // Each column is set up inside its own try, so a failure on one column
                        // skips only that column's width, alignment and date registration.
                        for (int j = 0; j < SboGrid.Columns.Count; j++)
                        {
                            try
                            {
                                SboGridColumn = SboGrid.Columns.Item(j);
                                sGridColumn = SboGridColumn.UniqueID;

                                switch (sGridColumn)
                                {
                                    // The P and UZ columns share one width template across
                                    // sections, with separate ones for D.2. All other columns take
                                    // their width from the label item "CALLAZA_R" + section ID +
                                    // column.
                                    case "P":
                                        // Section D.2 uses its own width template for this column.
                                        if (sSection != "D.2")
                                        {
                                            sGrid = "CALLAZA_RP";
                                        }
                                        else
                                        {
                                            sGrid = "CALLAZA_RPD2";
                                        }
                                        break;
                                    case "UZ":
                                        if (sSection != "D.2")
                                        {
                                            sGrid = "CALLAZA_RUZ";
                                        }
                                        else
                                        {
                                            sGrid = "CALLAZA_RUZD2";
                                        }
                                        // The cast to EditTextColumn throws if the column is of
                                        // another type, and the column-level catch then skips the
                                        // rest of its setup.
                                        if (sSection != "B.3.1" &&
                                            sSection != "D.1" &&
                                            sSection != "D.2")
                                        {
                                            ((EditTextColumn)SboGridColumn).LinkedObjectType = "30";
                                        }
                                        break;
                                    default:
                                        // Example: section B31, column "4" takes its width from
                                        // item "CALLAZA_RB314".
                                        sGrid = "CALLAZA_R" + sUniqueFormID + sGridColumn;
                                        try
                                        {
                                            // A column with a total field "CALLAZA_E" + section ID
                                            // + column is registered here. The item ID maps to its
                                            // section ID, and this map decides which columns
                                            // update totals on edit.
                                            if (this.CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_E" + sUniqueFormID + sGridColumn))
                                            {
                                                // Only one registration per item is possible,
                                                // because Hashtable.Add throws on a duplicate; the
                                                // empty catch swallows that and any lookup failure.
                                                sItemCelkom = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_E" + sUniqueFormID + sGridColumn).UniqueID;
                                                this.callaza_i_htItemsCelkom.Add(sItemCelkom, sUniqueFormID);
                                            }
                                        }
                                        catch { }
                                        break;
                                }

                                // The column is one pixel narrower than its template item. When no
                                // template item exists, Item throws and the column is hidden
                                // instead.
                                if (sGridColumn != "DB" &&
                                    sGridColumn != "UZDB")
                                {
                                    try
                                    {
                                        SboGridColumn.Width = this.CALLAZA_p_SboForm.Items.Item(sGrid).Width - 1;
                                    }
                                    catch
                                    {
                                        SboGridColumn.Visible = false;
                                    }
                                }
                                else
                                {
                                    // The two database columns keep their default width and are
                                    // shown only for group VAT.
                                    if (!this.callaza_i_bSkupinovaDPH)
                                    {
                                        SboGridColumn.Visible = false;
                                    }
                                }

                                // Every type other than the text, date and undefined types is
                                // right-aligned, so numeric columns line up.
                                switch (SboGrid.DataTable.Columns.Item(sGridColumn).Type)
                                {
                                    case BoFieldsType.ft_NotDefined:
                                    case BoFieldsType.ft_AlphaNumeric:
                                    case BoFieldsType.ft_Text:
                                    case BoFieldsType.ft_Date:
                                        break;
                                    default:
                                        SboGridColumn.RightJustified = true;
                                        break;
                                }
                                if (SboGrid.DataTable.Columns.Item(sGridColumn).Type == BoFieldsType.ft_Date)
                                {
                                    // Stored with the grid item ID, not the data table name,
                                    // because the validate handler looks it up by the event's item
                                    // ID plus column.
                                    this.callaza_i_alGridDateColumns.Add("CALLAZA_G" + sUniqueFormID + sGridColumn);
                                }
                            }
                            catch
                            { }
                        }

                        // Row -1 and an empty column make CALLAZA_m_PrepocetCelkom sum every row
                        // into every total field of this grid. Totals therefore match the data as
                        // loaded.
                        CALLAZA_m_PrepocetCelkom(SboItem.FromPane.ToString(), sUniqueFormID, "", -1, 0);
                    }
                    catch (Exception exc)
                    {
                        // The first section that fails stops the whole loop; lOk = false then
                        // makes the finally block close the form.
                        lOk = false;
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + exc.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                        break;
                    }
                }

                if (this.callaza_i_clsFDDPH21 != null)
                {
                    this.callaza_i_bDodatocnyKV = callaza_i_clsFDDPH21.CALLAZA_p_DodatocnyKV;
                }

                // For an additional statement the three option items are disabled, so the
                // statement type cannot be changed on this form.
                if (this.callaza_i_bDodatocnyKV)
                {
                    this.CALLAZA_m_SwitchItemEnable(@"CALLAZA_ODPR", false);
                    this.CALLAZA_m_SwitchItemEnable(@"CALLAZA_ODPO", false);
                    this.CALLAZA_m_SwitchItemEnable(@"CALLAZA_ODPD", false);
                }
            }
            catch (Exception exc)
            {
                // The method name is added to the message before the error is thrown on to the
                // caller.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + exc.Message);
            }
            finally
            {
                // The form closes only when the template or a section failed to load. An exception
                // outside the section loop leaves lOk true, is rethrown, and the form stays open.
                if (!lOk)
                {
                    this.CALLAZA_p_SboForm.Close();
                }
            }
        }
        /// <summary>
        /// CALLAZA_m_SaveToXML
        /// </summary>
        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                // The export runs on its own STA thread and the button handler returns at once.
                // The busy flag is set inside the thread, not here.
                Thread oThread = new Thread(CALLAZA_m_ThreadSaveToXML);
                oThread.SetApartmentState(ApartmentState.STA);
                oThread.Start();
            }
            catch (Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + exc.Message);
            }
        }
        /// <summary>
        /// CALLAZA_m_ThreadSaveToXML
        /// </summary>
        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_ThreadSaveToXML_01"), SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                // From here until the finally block, the close handler refuses to close the form.
                this.callaza_i_bThreadSaveToXML = true;

                DataSet dsKVDPH = new DataSet();
                CALLAZA_Vykazy clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                clsVykazy.CALLAZA_p_Encoding = this.callaza_i_sTypVystupu;

                string sAkcia = "";
                string sTemplateDPH = "";

                sTemplateDPH = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                // Schema path is the schema directory, the namespace prefix, the template name
                // from CALLAZA_ESAB and the schema extension, joined with no separators.
                dsKVDPH.ReadXmlSchema(this.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + sTemplateDPH + this.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                // Unless this is an additional statement, every schema table loses its KOpr column
                // before the XML is generated.
                if (!this.callaza_i_bDodatocnyKV)
                {
                    foreach (System.Data.DataTable dt in dsKVDPH.Tables)
                    {
                        if (dt.Columns.Contains("KOpr"))
                        {
                            dt.Columns.Remove("KOpr");
                        }
                    }
                }

                // The form itself is passed in, and the action argument is an empty string.
                clsVykazy.CALLAZA_m_GenerujXMLFromDataSet3(this, sTemplateDPH, this.callaza_i_TemplateDphDir, this.callaza_i_OutputFdfDir, dsKVDPH, null, false, sAkcia, false, 1);
            }
            catch (Exception exc)
            {
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + exc.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // The flag is cleared and the status bar emptied whether generation succeeded or
                // failed.
                this.callaza_i_bThreadSaveToXML = false;
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }
        /// <summary>
        /// CALLAZA_m_PrepocetCelkom
        /// </summary>
        private bool CALLAZA_m_PrepocetCelkom(string callaza_a_sPaneLevel, string callaza_a_sGrid, string callaza_a_sColUID, int callaza_a_iRow, double callaza_a_dOldValue)
        {
            // Returns false after showing the error; every caller ignores the result. With a row
            // of −1 each total is rebuilt as the sum of all rows. With a row index the total is
            // adjusted by the difference between the old and new cell value.
            bool lOK = true;

            try
            {
                ArrayList alGrids = new ArrayList();
                ArrayList alItems = new ArrayList();
                string sGrid = "";
                double dValueGrid = 0;
                double dValueItem = 0;
                string sGridColumn = "";
                SAPbouiCOM.DataTable dt;

                // With no grid name, the grids are chosen by pane. FromPane values are compared as
                // strings, so pane "3" selects every grid whose FromPane is 3.
                if (string.IsNullOrEmpty(callaza_a_sGrid))
                {
                    foreach (System.Collections.DictionaryEntry entry in this.callaza_i_htGrids)
                    {
                        if (entry.Value.ToString() == callaza_a_sPaneLevel)
                        {
                            alGrids.Add(entry.Key);
                        }
                    }
                }
                else
                {
                    alGrids.Add(callaza_a_sGrid);
                }

                foreach (object oGrid in alGrids)
                {
                    sGrid = oGrid.ToString();
                    dt = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(sGrid);

                    // With no column, every total field registered for this grid is updated;
                    // otherwise only the one built from grid and column.
                    if (string.IsNullOrEmpty(callaza_a_sColUID))
                    {
                        foreach (System.Collections.DictionaryEntry entry in this.callaza_i_htItemsCelkom)
                        {
                            if (entry.Value.ToString() == sGrid)
                            {
                                alItems.Add(entry.Key);
                            }
                        }
                    }
                    else
                    {
                        // Example: grid "A1" and column "4" give item "CALLAZA_EA14".
                        alItems.Add("CALLAZA_E" + sGrid + callaza_a_sColUID);
                    }

                    foreach (object oItem in alItems)
                    {
                        dValueGrid = 0;
                        // An edit starts from the current total, while a full rebuild starts from
                        // zero.
                        if (!string.IsNullOrEmpty(callaza_a_sColUID))
                        {
                            dValueItem = this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[oItem.ToString()].CALLAZA_p_ValueConverted);
                        }
                        else
                        {
                            dValueItem = 0;
                        }

                        sGridColumn = oItem.ToString();
                        // The column UID is taken as the last character of the total item ID, for
                        // example "CALLAZA_EA14" gives column "4". Only one-character column UIDs
                        // can therefore have totals.
                        sGridColumn = sGridColumn[sGridColumn.Length - 1].ToString();
                        if (callaza_a_iRow > -1)
                        {
                            // Example: total 500, old value 80 and new cell value 100 give 500 −
                            // 80 + 100 = 520. The loop then stops after this first item.
                            dValueGrid = double.Parse(this.CALLAZA_p_SboForm.DataSources.DataTables.Item(oGrid.ToString()).GetValue(sGridColumn, callaza_a_iRow).ToString());
                            dValueItem = dValueItem - callaza_a_dOldValue + dValueGrid;
                            this.CALLAZA_p_Items[oItem.ToString()].CALLAZA_p_ValueConverted = dValueItem.ToString();
                            break;
                        }
                        else
                        {
                            // Example: rows holding 100, 200 and 50 give 350. A cell that
                            // double.Parse cannot read ends the run in the catch with a message
                            // and a false result.
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                dValueGrid = double.Parse(dt.GetValue(sGridColumn, i).ToString());
                                dValueItem = dValueItem + dValueGrid;
                            }
                            this.CALLAZA_p_Items[oItem.ToString()].CALLAZA_p_ValueConverted = dValueItem.ToString();
                        }

                    }
                }
            }
            catch (Exception exc)
            {
                lOK = false;
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetCelkom :: " + exc.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }

            return lOK;
        }
        /// <summary>
        /// CALLAZA_m_KontrolaHodnot
        /// </summary>
        private bool CALLAZA_m_KontrolaHodnot()
        {
            bool lOk = true;

            try
            {
                // Builds one error line for the header and one for each faulty grid row, writes
                // them to a text file and asks the user. It returns true only when no error was
                // found or the user accepts them.
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_21"), SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                SAPbouiCOM.DataTable dt;
                string sSection = "";
                string sUniqueFormID = "";
                string sValue = "";
                DateTime dDatumOpravy;
                string sUZ = "";
                ArrayList alChybne = new ArrayList();
                string sPopis = "";
                string sMsg = "";
                string sSep = "";
                bool lChybne = false;
                int iChybne = 0;
                bool lDatOpravy = false;
                string sOutputFile = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + this.CALLAZA_p_FormName;
                // The report file name comes from the reports directory and the form name, with
                // the final path and "txt" extension set by CALLAZA_m_SetPath.
                sOutputFile = this.CALLAZA_p_Bussiness.CALLAZA_m_SetPath(sOutputFile, "txt");

                // Items CALLAZA_EIC, CALLAZA_ECN, CALLAZA_ESTAT and CALLAZA_EMES must not be
                // empty. Their messages join with ", " into one line.
                sValue = this.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_ValueConverted;
                if (sValue == "")
                {
                    lChybne = true;
                    sPopis = sPopis + sSep + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_14");
                    sSep = ", ";
                }
                sValue = this.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_ValueConverted;
                if (sValue == "")
                {
                    lChybne = true;
                    sPopis = sPopis + sSep + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_15");
                    sSep = ", ";
                }
                sValue = this.CALLAZA_p_Items["CALLAZA_ESTAT"].CALLAZA_p_ValueConverted;
                if (sValue == "")
                {
                    lChybne = true;
                    sPopis = sPopis + sSep + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_16");
                    sSep = ", ";
                }
                sValue = this.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_ValueConverted;
                if (sValue == "")
                {
                    lChybne = true;
                    sPopis = sPopis + sSep + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_17");
                    sSep = ", ";
                }

                // All header faults together count as a single error line.
                if (lChybne)
                {
                    iChybne++;
                    alChybne.Add(sPopis);
                }

                for (int i = 0; i < this.callaza_i_dtSekcie.Rows.Count; i++)
                {
                    sSection = this.callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();
                    sUniqueFormID = sSection.Replace(".", "");

                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + sUniqueFormID);
                    dt = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(sUniqueFormID);
                    sValue = "";

                    for (int k = 0; k < dt.Rows.Count; k++)
                    {
                        // Each row starts with no messages, so every error line lists only that
                        // row's faults.
                        lChybne = false;
                        sPopis = "";
                        sMsg = "";
                        sSep = "";
                        // Column "1" must be filled in sections A.2, B.2 and B.3.2.
                        if (sSection == "A.2" ||
                            sSection == "B.2" ||
                            sSection == "B.3.2")
                        {
                            sValue = dt.GetValue("1", k).ToString();
                            if (sValue == "")
                            {
                                lChybne = true;
                                sMsg = sMsg + sSep + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_07");
                                sSep = ", ";
                            }
                        }
                        // Column "2" must be filled and contain no space in sections A.1 to C.2.
                        // For example, "12 34" is rejected.
                        if (sSection == "A.1" ||
                            sSection == "A.2" ||
                            sSection == "B.1" ||
                            sSection == "B.2" ||
                            sSection == "C.1" ||
                            sSection == "C.2")
                        {
                            sValue = dt.GetValue("2", k).ToString();
                            if (sValue == "")
                            {
                                lChybne = true;
                                sMsg = sMsg + sSep + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_08");
                                sSep = ", ";
                            }
                            else
                            {
                                if (sValue.IndexOf(" ") > -1)
                                {
                                    lChybne = true;
                                    sMsg = sMsg + sSep + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_09");
                                    sSep = ", ";
                                }
                            }
                        }
                        // A null or empty column "3" in these four sections is an error and also
                        // sets lDatOpravy, which later removes the option to accept the errors.
                        if (sSection == "A.1" ||
                            sSection == "A.2" ||
                            sSection == "B.1" ||
                            sSection == "B.2")
                        {
                            if (dt.GetValue("3", k) != null)
                            {
                                sValue = dt.GetValue("3", k).ToString();
                                if (sValue == "")
                                {
                                    lChybne = true;
                                    lDatOpravy = true;
                                    sMsg = sMsg + sSep + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_11");
                                    sSep = ", ";
                                }
                            }
                            else
                            {
                                lDatOpravy = true;
                                lChybne = true;
                                sMsg = sMsg + sSep + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_11");
                                sSep = ", ";
                            }
                        }
                        // In C.1 and C.2 column "3" must be filled and contain no space, with
                        // separate messages from column "2".
                        if (sSection == "C.1" ||
                            sSection == "C.2")
                        {
                            sValue = dt.GetValue("3", k).ToString();
                            if (sValue == "")
                            {
                                lChybne = true;
                                sMsg = sMsg + sSep + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_12");
                                sSep = ", ";
                            }
                            else
                            {
                                if (sValue.IndexOf(" ") > -1)
                                {
                                    lChybne = true;
                                    sMsg = sMsg + sSep + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_13");
                                    sSep = ", ";
                                }
                            }
                        }
                        if (sSection == "A.2" || sSection == "C.1")
                        {
                            // The unit column is "8" in A.2 and "10" in C.1. An empty unit passes,
                            // and the column number goes into the message's %par1%.
                            string sUnitColumn = sSection == "A.2" ? "8" : "10";
                            sValue = dt.GetValue(sUnitColumn, k).ToString();
                            if (sValue != "" && !this.callaza_i_alPovoleneMerneJednotky.Contains(sValue))
                            {
                                lChybne = true;
                                sMsg = sMsg + sSep + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_20").Replace("%par1%", sUnitColumn);
                                sSep = ", ";
                            }
                        }

                        if (sSection == "A.1" || sSection == "B.1" || sSection == "B.2")
                        {
                            // Columns "4", "5" and "7" must not be negative in A.1, B.1 and B.2. A
                            // value such as "-3.5" fails, and empty values pass.
                            sValue = dt.GetValue("4", k).ToString();
                            if (sValue != "" && this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(sValue)) < 0)
                            {
                                lChybne = true;
                                sMsg = sMsg + sSep + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_22");
                                sSep = ", ";
                            }
                            sValue = dt.GetValue("5", k).ToString();
                            if (sValue != "" && this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(sValue)) < 0)
                            {
                                lChybne = true;
                                sMsg = sMsg + sSep + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_23");
                                sSep = ", ";
                            }

                            sValue = dt.GetValue("7", k).ToString();
                            if (sValue != "" && this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(sValue)) < 0)
                            {
                                lChybne = true;
                                sMsg = sMsg + sSep + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_24");
                                sSep = ", ";
                            }
                        }

                        if (lChybne)
                        {
                            // An error line starts with the section and the row's UZ value,
                            // followed by the identifying columns that belong to that section.
                            sUZ = dt.GetValue("UZ", k).ToString();
                            sPopis = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_02") + sSection + ", UZ=" + sUZ;
                            switch (sSection)
                            {
                                case "A.1":
                                case "A.2":
                                case "B.1":
                                case "B.2":
                                    sValue = dt.GetValue("1", k).ToString();
                                    sPopis = sPopis + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + sValue;
                                    sValue = dt.GetValue("2", k).ToString();
                                    sPopis = sPopis + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_04") + sValue;
                                    sValue = "";
                                    if (dt.GetValue("3", k) != null)
                                    {
                                        sValue = dt.GetValue("3", k).ToString();
                                        // A date in column "3" is shown as dd.MM.yyyy; an empty
                                        // value or "0" is shown unchanged. Convert.ToDateTime
                                        // reads the text using the current culture.
                                        if (sValue != "" && sValue != "0")
                                        {
                                            dDatumOpravy = Convert.ToDateTime(sValue);
                                            sValue = this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateTimeToFormat(dDatumOpravy, "dd.MM.yyyy");
                                        }
                                    }
                                    sPopis = sPopis + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_05") + sValue;
                                    break;
                                case "C.1":
                                case "C.2":
                                    sValue = dt.GetValue("1", k).ToString();
                                    sPopis = sPopis + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + sValue;
                                    sValue = dt.GetValue("2", k).ToString();
                                    sPopis = sPopis + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_04") + sValue;
                                    break;
                                case "B.3.2":
                                    sValue = dt.GetValue("1", k).ToString();
                                    sPopis = sPopis + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + sValue;
                                    break;
                            }

                            iChybne++;
                            alChybne.Add(sPopis + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_06") + sMsg);
                        }
                    }
                }

                // Any error line makes the result false unless the user accepts it below.
                if (iChybne > 0)
                {
                    lOk = false;

                    // When the reports directory does not exist, only a message is shown and no
                    // report file is written.
                    if (!this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath))
                    {
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_19");
                        this.callaza_i_sErrMsg += "\r\n";
                        this.callaza_i_sErrMsg += CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg.Replace("%par1%", this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath), 1, "", "", "");
                    }
                    else
                    {
                        // Writes the error lines, then offers to open the file in Notepad; a
                        // failed start is ignored.
                        CALLAZA_m_ZapisDoSuboruChybne(sOutputFile, ref alChybne);

                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_01");
                        this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", sOutputFile);
                        if (this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                        {
                            try
                            {
                                System.Diagnostics.Process.Start("notepad.exe", "\"" + sOutputFile + "\"");
                            }
                            catch { }
                        }
                    }

                    // Errors in the correction date cannot be accepted. Without them, answering
                    // Yes turns the result back to true.
                    if (lDatOpravy)
                    {
                        this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_18"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                    }
                    else
                    {
                        if (this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_10"), 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                        {
                            lOk = true;
                        }
                    }
                }

            }
            catch (Exception exc)
            {
                lOk = false;
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_KontrolaHodnot :: " + exc.Message);
            }

            return lOk;
        }
        /// <summary>
        /// CALLAZA_m_ZapisDoSuboruChybne
        /// </summary>
        private void CALLAZA_m_ZapisDoSuboruChybne(string callaza_a_sOutputFile, ref ArrayList callaza_a_alChybne)
        {
            StreamWriter callaza_l_clsStreamWriter = null;

            try
            {
                // StreamWriter with only a path replaces an existing file, so each check leaves
                // just its own lines.
                callaza_l_clsStreamWriter = new StreamWriter(callaza_a_sOutputFile);

                string sChybne;
                // Each error line is written as its own line of text, in the order the lines were
                // collected.
                for (int i = 0; i < callaza_a_alChybne.Count; i++)
                {
                    sChybne = callaza_a_alChybne[i].ToString();
                    callaza_l_clsStreamWriter.WriteLine(sChybne);
                }
            }
            catch (Exception exc)
            {
                throw new Exception("CALLAZA_m_ZapisDoSuboruChybne :: " + exc.Message);
            }
            finally
            {
                if (callaza_l_clsStreamWriter != null)
                {
                    // Closed in the finally block so that the file is released even when writing
                    // fails.
                    callaza_l_clsStreamWriter.Close();
                }
            }
        }
        /// <summary>
        /// CALLAZA_m_PrintZoznamDokladov
        /// </summary>
        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                CALLAZA_TlacDPHZoznamDokladov objPrint = new CALLAZA_TlacDPHZoznamDokladov(this.CALLAZA_p_Bussiness);

                // The print uses the template name from CALLAZA_ESAB and the parent's template
                // value separately. Company name and address come from the current item values.
                objPrint.CALLAZA_p_TemplateDPH = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                objPrint.CALLAZA_p_Sablona = this.callaza_i_sTemplateDPH;
                objPrint.CALLAZA_p_NazovFirmy = this.CALLAZA_p_NazovFirmy;
                objPrint.CALLAZA_p_Adresa = this.CALLAZA_p_Adresa;
                objPrint.CALLAZA_p_StatSablony = "SK";
                objPrint.CALLAZA_p_FormNumber = this.callaza_i_iFormNumber;
                objPrint.CALLAZA_p_CasovaZnacka = this.callaza_i_sCasovaZnacka;
                objPrint.CALLAZA_p_Akcia2 = this.callaza_i_sAkcia2;
                objPrint.CALLAZA_p_DruhVykazu = this.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value;
                // When option CALLAZA_OZDTV1 holds "2", action 3 becomes "E".
                if (this.CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "2")
                {
                    objPrint.CALLAZA_p_Akcia3 = "E";
                }

                // Date range, the parent's conversion setting, the fixed currency "EUR" and the
                // database selected in the combo box are passed to the print.
                objPrint.CALLAZA_m_TlacDPHZoznamDokladovKV(
                                                        this.callaza_i_sDatumOd,
                                                        this.callaza_i_sDatumDo,
                                                        this.callaza_i_sPrepocetCM,
                                                        "EUR",
                                                        this.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_Value
                                                      );
            }
            catch (Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + exc.Message);
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }
        /// <summary>
        /// CALLAZA_m_LoadFromXML
        /// </summary>
        private void CALLAZA_m_LoadFromXML()
        {
            try
            {
                // The form stays frozen until the load thread's finally block releases it.
                this.CALLAZA_p_SboForm.Freeze(true);
                Thread oThread = new Thread(CALLAZA_m_ThreadLoadFromXML);
                oThread.SetApartmentState(ApartmentState.STA);
                oThread.Start();
            }
            catch (Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadFromXML :: " + exc.Message);
            }
        }
        /// <summary>
        /// CALLAZA_m_ThreadLoadFromXML
        /// </summary>
        private void CALLAZA_m_ThreadLoadFromXML()
        {
            string sInputDir = string.Empty;
            string sInputFile = string.Empty;

            try
            {
                this.callaza_i_bThreadLoadFromXML = true;

                // With no output directory the file dialog opens in the reports directory, and
                // with an existing one it opens there. With a missing one a message is shown, the
                // file name stays empty and nothing is loaded.
                sInputDir = this.CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                if (sInputDir.Equals(string.Empty))
                {
                    sInputFile = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else if (this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(sInputDir))
                {
                    sInputFile = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(sInputDir + "\\", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg.Replace("%par1%", sInputDir), 1, "", "", "");
                }

                if (!sInputFile.Equals(string.Empty))
                {
                    this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_ThreadLoadFromXML_01"), SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                    CALLAZA_Vykazy clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                    // Item values and grid rows are loaded from the chosen file for the template
                    // named in CALLAZA_ESAB, with "kv_dph_2023" passed as a further argument.
                    clsVykazy.CALLAZA_m_LoadVykaz2(this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, sInputFile, "kv_dph_2023");

                    for (int i = 0; i < this.callaza_i_dtSekcie.Rows.Count; i++)
                    {
                        // A grid name is passed, so the pane number i + 2 does not select
                        // anything. Row -1 rebuilds every total of each grid from the loaded rows.
                        this.CALLAZA_m_PrepocetCelkom((i + 2).ToString(), this.callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString().Replace(".", ""), "", -1, 0);
                    }

                    // The VAT-ID cell colours of any earlier check are reset to default, so they
                    // do not stay on the newly loaded values.
                    this.CALLAZA_m_OdznacenieICDPH();
                }
            }
            catch (Exception exc)
            {
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadFromXML :: " + exc.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                this.callaza_i_bThreadLoadFromXML = false;
                this.CALLAZA_p_SboForm.Freeze(false);
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }
        /// <summary>
        /// CALLAZA_m_OverenieICDPH
        /// </summary>
        private void CALLAZA_m_OverenieICDPH()
        {
            try
            {
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_03");
                // The question's %par1% becomes a line break.
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");

                if (this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                {
                    // Has to run before the thread starts, because the thread writes its progress
                    // text to the field this sets.
                    this.CALLAZA_m_InitItems();
                    Thread oThread = new Thread(CALLAZA_m_ThreadOverenieICDPH);
                    oThread.SetApartmentState(ApartmentState.STA);
                    oThread.Start();
                }
            }
            catch (Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_OverenieICDPH :: " + exc.Message);
            }
        }
        /// <summary>
        /// CALLAZA_m_ThreadOverenieICDPH
        /// </summary>
        private void CALLAZA_m_ThreadOverenieICDPH()
        {
            // Set outside the try so that the finally block sees it even if the first step fails.
            this.callaza_i_bThreadOverenieICDPH = true;

            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"), SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                // The check, load and save buttons stay disabled until the finally block, so none
                // of them can run during the check.
                this.CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = false;
                this.CALLAZA_p_Items["CALLAZA_BNXML"].CALLAZA_p_SboItem.Enabled = false;
                this.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;

                long lMax = 0;
                long lCurr = 0;
                ArrayList alvsetkyICDPH = new ArrayList();

                SAPbouiCOM.DataTable dt;
                string sSection = "";
                string sUniqueFormID = "";
                string sValue = "";
                string sOutputFile = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + this.CALLAZA_p_FormName + "_ICDPH_";
                sOutputFile = this.CALLAZA_p_Bussiness.CALLAZA_m_SetPath(sOutputFile, "txt");

                // Collects each distinct non-empty ID from column "1" of seven sections. IDs
                // already in the add-on's valid list and IDs starting with "EU" are skipped.
                for (int i = 0; i < this.callaza_i_dtSekcie.Rows.Count; i++)
                {
                    if (!this.callaza_i_bThreadOverenieICDPH) break;

                    sSection = this.callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();
                    switch (sSection)
                    {
                        case "A.1":
                        case "A.2":
                        case "B.1":
                        case "B.2":
                        case "C.1":
                        case "C.2":
                        case "B.3.2":
                            sUniqueFormID = sSection.Replace(".", "");
                            if (this.callaza_i_bThreadOverenieICDPH)
                            {
                                dt = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(sUniqueFormID);
                                sValue = "";

                                for (int k = 0; k < dt.Rows.Count; k++)
                                {
                                    sValue = dt.GetValue("1", k).ToString();
                                    if (sValue != "" && !this.CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(sValue) && !alvsetkyICDPH.Contains(sValue) && !sValue.StartsWith("EU"))
                                    {
                                        alvsetkyICDPH.Add(sValue);
                                    }
                                }
                            }
                            break;
                    }
                }

                CALLAZA_VatService clsVatService = new CALLAZA_VatService();
                string sCountryCode = "";
                string sVatNumber = "";
                // The number of distinct IDs to check becomes the progress bar maximum.
                lMax = alvsetkyICDPH.Count;

                this.CALLAZA_m_ProgressMessage(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"));
                // Subscribed only for this run and removed in the finally block, so progress
                // events from one run reach only its own handler.
                this.callaza_Inserting += new callaza_InsertingEventHandler(this.CALLAZA_m_OnOverenieICDPH);

                ArrayList alChybne = new ArrayList();
                ArrayList alNeoverene = new ArrayList();
                foreach (object oVatID in alvsetkyICDPH)
                {
                    if (!this.callaza_i_bThreadOverenieICDPH) break;

                    if (oVatID.ToString().Length > 2)
                    {
                        // The first two characters are the country code and the rest the number,
                        // so "AB123" is checked as "AB" and "123". IDs of two characters or fewer
                        // count as invalid without a call.
                        sCountryCode = oVatID.ToString().Substring(0, 2);
                        sVatNumber = oVatID.ToString().Substring(2, oVatID.ToString().Length - 2);

                        // A valid ID joins the add-on-wide list, so it is skipped in later runs. A
                        // failure that leaves an error text means the ID could not be checked; a
                        // failure without one means it is invalid.
                        if (clsVatService.m_CheckVatService(sCountryCode, sVatNumber, out this.callaza_i_sErrMsg))
                        {
                            this.CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Add(oVatID);
                        }
                        else
                        {
                            if (this.callaza_i_sErrMsg != "")
                            {
                                alNeoverene.Add(oVatID);
                            }
                            else
                            {
                                alChybne.Add(oVatID);
                            }
                        }
                    }
                    else
                    {
                        alChybne.Add(oVatID);
                    }

                    lCurr++;
                    CALLAZA_InsertingEventArgs callaza_Args = new CALLAZA_InsertingEventArgs(lMax, lCurr);
                    // One event per ID, whatever the outcome, so the third of ten IDs reports 3 of
                    // 10.
                    this.CALLAZA_m_OnInserting(callaza_Args);
                }

                bool lChybne = false;
                bool lNeoverene = false;
                bool lPlatne = false;

                // The form is frozen only if the check has not been stopped, and the finally block
                // releases the freeze under the same condition.
                if (this.callaza_i_bThreadOverenieICDPH)
                {
                    this.CALLAZA_p_SboForm.Freeze(true);
                }
                // Colours each non-empty column "1" cell by outcome: valid IDs, IDs starting with
                // "EU", IDs that could not be checked, and invalid IDs each get their own colour.
                // Three flags record which outcomes occurred.
                for (int i = 0; i < this.callaza_i_dtSekcie.Rows.Count; i++)
                {
                    if (!this.callaza_i_bThreadOverenieICDPH) break;

                    sSection = this.callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();
                    switch (sSection)
                    {
                        case "A.1":
                        case "A.2":
                        case "B.1":
                        case "B.2":
                        case "C.1":
                        case "C.2":
                        case "B.3.2":
                            sUniqueFormID = sSection.Replace(".", "");
                            SAPbouiCOM.Grid SboGrid = (Grid)this.CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + sUniqueFormID).Specific;
                            dt = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(sUniqueFormID);
                            sValue = "";

                            int iColor = 0;
                            for (int k = 0; k < dt.Rows.Count; k++)
                            {
                                sValue = dt.GetValue("1", k).ToString();
                                if (sValue != "")
                                {
                                    if (!this.callaza_i_bThreadOverenieICDPH) break;

                                    if (this.CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(sValue))
                                    {
                                        lPlatne = true;
                                        iColor = System.Drawing.Color.Black.R | System.Drawing.Color.Black.G | System.Drawing.Color.Black.B;
                                        // CommonSetting counts rows from 1, so data table row k is
                                        // grid row k + 1.
                                        SboGrid.CommonSetting.SetCellFontColor((k + 1), 1, iColor);
                                    }
                                    else if (sValue.StartsWith("EU"))
                                    {
                                        iColor = 0xFF0000;
                                        SboGrid.CommonSetting.SetCellFontColor((k + 1), 1, iColor);
                                    }
                                    else
                                    {
                                        if (alNeoverene.Contains(sValue))
                                        {
                                            lNeoverene = true;
                                            iColor = 0x0D86FF;
                                            SboGrid.CommonSetting.SetCellFontColor((k + 1), 1, iColor);
                                        }
                                        else
                                        {
                                            lChybne = true;
                                            iColor = System.Drawing.Color.Red.R | System.Drawing.Color.Red.G | System.Drawing.Color.Red.B;
                                            SboGrid.CommonSetting.SetCellFontColor((k + 1), 1, iColor);
                                        }
                                    }
                                }
                            }
                            break;
                    }
                }

                // Success is reported only when at least one ID was valid and none was invalid or
                // unchecked. An all-"EU" or all-empty result falls to the last message.
                if (!lChybne && lPlatne && this.callaza_i_bThreadOverenieICDPH && !lNeoverene)
                {
                    this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_02"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                }
                else if ((lChybne || lNeoverene) && this.callaza_i_bThreadOverenieICDPH)
                {
                    // Message placeholders are filled as follows: %par3% and %par4% get a text
                    // only for invalid or unchecked IDs, %par1% becomes a line break and %par2%
                    // the report file path.
                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_01");
                    if (lChybne)
                    {
                        this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par3%", CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_07"));
                    }
                    else
                    {
                        this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par3%", "");
                    }
                    if (lNeoverene)
                    {
                        this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par4%", CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_08"));
                    }
                    else
                    {
                        this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par4%", "");
                    }
                    this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par2%", sOutputFile);
                    if (this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                    {
                        // The file is written only when the user answers Yes, and Notepad is
                        // started on it afterwards.
                        CALLAZA_m_ZapisDoSuboruICDPH(sOutputFile, ref alChybne, ref alNeoverene);
                        try
                        {
                            System.Diagnostics.Process.Start("notepad.exe", "\"" + sOutputFile + "\"");
                        }
                        catch { }
                    }
                }
                else if (this.callaza_i_bThreadOverenieICDPH)
                {
                    this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_06"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                }
            }
            catch (Exception exc)
            {
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadOverenieICDPH :: " + exc.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // When closing the form cleared the flag, the buttons and the freeze are left as
                // they are.
                if (this.callaza_i_bThreadOverenieICDPH)
                {
                    this.CALLAZA_p_SboForm.Freeze(false);
                    this.callaza_i_bThreadOverenieICDPH = false;
                    this.CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = true;
                    this.CALLAZA_p_Items["CALLAZA_BNXML"].CALLAZA_p_SboItem.Enabled = true;
                    // The XML button comes back only when no parent exists or rounding is on,
                    // matching the rule applied in CALLAZA_m_LoadForm.
                    this.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = (this.callaza_i_clsFDDPH21 == null || this.callaza_i_clsFDDPH21.CALLAZA_p_Zaokruhlovanie);
                }

                this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
                // Removing a new delegate for the same target and method detaches the handler
                // added at the start of the run.
                this.callaza_Inserting -= new callaza_InsertingEventHandler(this.CALLAZA_m_OnOverenieICDPH);

            }
        }
        /// <summary>
        /// CALLAZA_m_OdznacenieICDPH
        /// </summary>
        private void CALLAZA_m_OdznacenieICDPH()
        {
            try
            {
                string sSection = "";
                string sUniqueFormID = "";
                SAPbouiCOM.DataTable dt;
                // Sets the column "1" text back to default for every non-empty ID cell in the
                // seven sections the check colours.
                for (int i = 0; i < this.callaza_i_dtSekcie.Rows.Count; i++)
                {
                    sSection = this.callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();
                    switch (sSection)
                    {
                        case "A.1":
                        case "A.2":
                        case "B.1":
                        case "B.2":
                        case "C.1":
                        case "C.2":
                        case "B.3.2":
                            sUniqueFormID = sSection.Replace(".", "");
                            SAPbouiCOM.Grid SboGrid = (Grid)this.CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + sUniqueFormID).Specific;
                            dt = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(sUniqueFormID);

                            int iColor = 0;
                            for (int k = 0; k < dt.Rows.Count; k++)
                            {
                                if (dt.GetValue("1", k).ToString() != "")
                                {
                                    iColor = System.Drawing.Color.Black.R | System.Drawing.Color.Black.G | System.Drawing.Color.Black.B;
                                    SboGrid.CommonSetting.SetCellFontColor((k + 1), 1, iColor);
                                }
                            }
                            break;
                    }
                }
            }
            catch (Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_OdznacenieICDPH :: " + exc.Message);
            }
        }
        /// <summary>
        /// CALLAZA_m_InitItems
        /// </summary>
        private void CALLAZA_m_InitItems()
        {
            try
            {
                // Clears the progress text and restores the progress bar, so a new check starts
                // from an empty display.
                this.callaza_i_sboEPS = (EditText)this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Specific;
                this.callaza_i_sboEPS.String = "";
                this.callaza_i_clsProgressBar.CALLAZA_m_Restore();
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EPB", "");
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }
        /// <summary>
        /// CALLAZA_m_OnOverenieICDPH
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="callaza_EventArgs">callaza_EventArgs</param>
        private void CALLAZA_m_OnOverenieICDPH(object sender, CALLAZA_InsertingEventArgs callaza_EventArgs)
        {
            try
            {
                // Copies the event's maximum and current count into the progress bar and redraws
                // it.
                this.callaza_i_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_InsertingProgressMaxValue;
                this.callaza_i_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_InsertingProgressCurrentValue;
                this.callaza_i_clsProgressBar.CALLAZA_m_Refresh();

            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                // have to set to null and call garbage collector
                // cos works on separate thread (the same as when dataset is passed into the event)
                sender = null;
                System.GC.Collect();
            }
        }
        /// <summary>
        /// CALLAZA_m_ProgressMessage
        /// </summary>
        /// <param name="callaza_a_sMessage">callaza_a_sMessage</param>
        private void CALLAZA_m_ProgressMessage(string callaza_a_sMessage)
        {
            // Needs callaza_i_sboEPS, which only CALLAZA_m_InitItems assigns.
            this.callaza_i_sboEPS.String = callaza_a_sMessage;
        }
        /// <summary>
        /// CALLAZA_m_ZapisDoSuboruICDPH
        /// </summary>
        private void CALLAZA_m_ZapisDoSuboruICDPH(string callaza_a_sOutputFile, ref ArrayList callaza_a_alNeplatne, ref ArrayList callaza_a_alNeoverene)
        {
            StreamWriter callaza_l_clsStreamWriter = null;

            try
            {
                callaza_l_clsStreamWriter = new StreamWriter(callaza_a_sOutputFile);

                string sIDs;
                // Invalid IDs come first under their heading, then unchecked IDs under theirs. A
                // heading is written only when its list has entries.
                if (callaza_a_alNeplatne.Count > 0)
                {
                    sIDs = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_09");
                    callaza_l_clsStreamWriter.WriteLine(sIDs);
                }
                for (int i = 0; i < callaza_a_alNeplatne.Count; i++)
                {
                    sIDs = callaza_a_alNeplatne[i].ToString();
                    callaza_l_clsStreamWriter.WriteLine(sIDs);
                }

                if (callaza_a_alNeoverene.Count > 0)
                {
                    sIDs = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_10");
                    callaza_l_clsStreamWriter.WriteLine(sIDs);
                }
                for (int i = 0; i < callaza_a_alNeoverene.Count; i++)
                {
                    sIDs = callaza_a_alNeoverene[i].ToString();
                    callaza_l_clsStreamWriter.WriteLine(sIDs);
                }
            }
            catch (Exception exc)
            {
                throw new Exception("CALLAZA_m_ZapisDoSuboruICDPH :: " + exc.Message);
            }
            finally
            {
                if (callaza_l_clsStreamWriter != null)
                {
                    callaza_l_clsStreamWriter.Close();
                }
            }
        }
        /// <summary>
        /// CALLAZA_m_OnInserting
        /// </summary>
        /// <param name="callaza_EventArgs">callaza_EventArgs</param>
        private void CALLAZA_m_OnInserting(CALLAZA_InsertingEventArgs callaza_EventArgs)
        {
            // With no subscriber the event is not raised, so progress is shown only while the
            // VAT-ID check has its handler attached.
            if (this.callaza_Inserting != null)
            {
                this.callaza_Inserting(this, callaza_EventArgs);
            }
        }
        #endregion
    }
}
