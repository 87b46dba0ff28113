/*
 * Shows the VAT control statement for the period chosen in a CALLAZA_FDDPH21 or CALLAZA_FDDPH25
 * parent form. The constructor reads the parent's values and builds the SQL texts. LoadForm then
 * finishes those texts, runs one stored-procedure query per template section into a named
 * DataTable bound to its grid, and fills the total fields. GOT_FOCUS and VALIDATE keep those
 * totals in step with edits to single cells. Buttons start a value check followed by XML export,
 * an XML import, a document list print, and an online check of partner VAT numbers; the export,
 * import and check run on STA threads. Closing the form runs the main query once more with action
 * code "3".
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SAPbobsCOM;
using SAPbouiCOM;
using CALLAZA.Base.Form;
using CALLAZA.Base.VatService;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.ProgressBar;


namespace CALLAZA.LEGVYKAZY
{

    /// <summary>
    /// Form for the VAT control statement, opened from a CALLAZA_FDDPH21 or CALLAZA_FDDPH25 parent.
    /// It reads its template, dates, form number and time stamp from that parent. Each report
    /// section gets a grid and a DataTable of the same name, with the dots removed from the section
    /// code. Three worker threads (XML save, XML load, VAT number check) share the form, and the
    /// callaza_i_bThread* flags are the only coordination between them and the close event.
    /// </summary>
    public class CALLAZA_FDKVDPH25 : CALLAZA_Form
    {
        /****************************************************************
        ' *********************** K L A S A ******************************
        ****************************************************************/
        private CALLAZA_AddOn        callaza_i_clsAddOn;
        public CALLAZA_AddOn         CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }
        /// <summary>
        /// Reaches the business layer through the stored add-on, so it only works after the
        /// constructor has assigned callaza_i_clsAddOn. The constructor uses it on the very next
        /// statements to read SQL texts and run the template query.
        /// </summary>
        public CALLAZA_Bussiness  CALLAZA_p_Bussiness
        {
            get
            {
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }
        /// <summary>
        /// The company name as currently shown on the form (item CALLAZA_ECN). LoadForm copies it
        /// from the parent, so it is only filled after the form has loaded.
        /// </summary>
        public string CALLAZA_p_NazovFirmy
        {
            get
            {
                return this.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
            }
        }
        /// <summary>
        /// Joins four header items as street + " " + number + ", " + postcode + " " + town. For
        /// example "S", "12", "P" and "T" give "S 12, P T". Empty items keep their separators, so
        /// four empty items give " ,  ". The value is passed to the document list print.
        /// </summary>
        public string CALLAZA_p_Adresa
        {
            get
            {
                return this.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + 
                       this.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + "," + " " +
                       this.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " + 
                       this.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
            }
        }

        /// <summary>
        /// Result of the template query; LoadForm expects exactly one row and reads its
        /// U_CALLAZA_SAB and U_CALLAZA_KSAB columns.
        /// </summary>
        private System.Data.DataTable   callaza_i_dtSablonaKV;
        /// <summary>
        /// One row per report section, read through its "Sekcia" column; stays null when the
        /// template query did not return exactly one row, and LoadForm then closes the form.
        /// </summary>
        private System.Data.DataTable   callaza_i_dtSekcie;
        /// <summary>
        /// Copied from the parent before any SQL text is built and substituted for
        /// "callaza_FormNumber" in all three exec texts; it is also handed to the document list
        /// print.
        /// </summary>
        private int                 callaza_i_iFormNumber;
        private string              callaza_i_sErrMsg              = string.Empty;
        /// <summary>
        /// The parent's time stamp, substituted for "callaza_Znacka" in the exec texts and passed
        /// to the print object together with the form number.
        /// </summary>
        private string              callaza_i_sCasovaZnacka        = "";
        /// <summary>
        /// Set inside the export thread and cleared in its finally block; while true, the close
        /// before-action refuses to close the form.
        /// </summary>
        private bool                callaza_i_bThreadSaveToXML     = false;
        /// <summary>
        /// Set inside the import thread and cleared in its finally block; it blocks closing the
        /// same way as the export flag.
        /// </summary>
        private bool                callaza_i_bThreadLoadFromXML   = false;
        /// <summary>
        /// True while the VAT number check runs. Its loops test it between steps, and the close
        /// handler clears it to stop them early.
        /// </summary>
        private bool                callaza_i_bThreadOverenieICDPH = false;
        /// <summary>
        /// The cell value read when a total column gets focus; VALIDATE after-action subtracts it
        /// from the total and adds the new value, then resets it to 0.
        /// </summary>
        private double              callaza_i_dOldValue            = 0;
        /// <summary>
        /// Encoding name handed to CALLAZA_Vykazy for the XML export.
        /// </summary>
        string                      callaza_i_sTypVystupu          = "UTF8";
        string                      callaza_i_TemplateDphDir       = "";
        string                      callaza_i_OutputFdfDir         = "";
        /// <summary>
        /// Set by VALIDATE before-action when the edited cell belongs to a total column, and read
        /// by the matching after-action to decide whether to recompute.
        /// </summary>
        private bool                callaza_i_bGridColCelkom;
        /// <summary>
        /// True when the header item CALLAZA_HSKDPH reads "Y"; it controls the second close query,
        /// the database combo box and whether the DB and UZDB grid columns stay visible.
        /// </summary>
        private bool                callaza_i_bSkupinovaDPH;
        /// <summary>
        /// Maps each section table name (for example "B31") to the FromPane number of its grid;
        /// PrepocetCelkom uses it to find the tables on a pane when no grid is named.
        /// </summary>
        private Hashtable           callaza_i_htGrids              = new Hashtable();
        /// <summary>
        /// Maps a total field UID ("CALLAZA_E" + table + column) to its table name. Only columns
        /// listed here are summed.
        /// </summary>
        private Hashtable           callaza_i_htItemsCelkom        = new Hashtable();
        /// <summary>
        /// Keys are "CALLAZA_G" + table + column for date columns. VALIDATE rejects empty values in
        /// these columns.
        /// </summary>
        ArrayList                   callaza_i_alGridDateColumns    = new ArrayList();

        /// <summary>
        /// The second database name taken from the parent. It is substituted into the close query
        /// and offered in the CALLAZA_CSKDB combo box when CALLAZA_i_bSkupinovaDPH is true.
        /// </summary>
        string                      callaza_i_sDatabazaSKUP        = "";
        /// <summary>
        /// "0" when the parent's CALLAZA_p_DodatocnyKV is true, otherwise empty; it is appended to
        /// action code "2" for section loads (giving "20" or "2") and handed to the print object.
        /// </summary>
        string                      callaza_i_sAkcia2              = "";
        /// <summary>
        /// Values accepted in the unit columns checked by KontrolaHodnot. ArrayList.Contains
        /// compares with string equality, so "KG" or "kg " would be rejected.
        /// </summary>
        ArrayList                   callaza_i_alPovoleneMerneJednotky = new ArrayList();

        /// <summary>
        /// Bound to the item CALLAZA_EPB in LoadForm and updated by the progress event during the
        /// VAT number check.
        /// </summary>
        private CALLAZA_ProgressBar     callaza_i_clsProgressBar;
        /// <summary>
        /// Set by CALLAZA_m_InitItems; CALLAZA_m_ProgressMessage writes through it, so it is null
        /// until a check has been confirmed once.
        /// </summary>
        private EditText            callaza_i_sboEPS;
        /// <summary>
        /// Copied from the parent near the end of LoadForm; when false, the export removes every
        /// KOpr column from the schema before writing.
        /// </summary>
        private bool                callaza_i_bDodatocnyKV;

        private CALLAZA_FDDPH21         callaza_i_clsFDDPH21;
        private CALLAZA_FDDPH25         callaza_i_clsFDDPH25;

        /// <summary>
        /// Raised once per processed VAT number with the running count; a handler is attached only
        /// for the duration of the check thread.
        /// </summary>
        public event callaza_InsertingEventHandler callaza_Inserting;

        /// <summary>
        /// Period start from the parent; LoadForm converts it to SQL form and substitutes it into
        /// the exec texts, and the print receives it unchanged.
        /// </summary>
        string          callaza_i_sDatumOd                  = "";
        /// <summary>
        /// Period end from the parent, used only by the document list print.
        /// </summary>
        string          callaza_i_sDatumDo                  = "";
        string          callaza_i_sPrepocetCM               = "";
        string          callaza_i_sTemplateDPH              = "";

        /// <summary>
        /// SQL texts read by index from the form's SQL source file. Each still contains
        /// placeholders such as "callaza_Sekcia" or "callaza_Akcia", which later code replaces step
        /// by step before running them.
        /// </summary>
        string          callaza_i_sSelectSablonaKV          = "";
        string          callaza_i_sSelectSekcie             = "";
        string          callaza_i_sSelectExecDPHKV          = "";
        string          callaza_i_sSelectLVNastavenia       = "";
        string          callaza_i_sSelectExecDPHKV_H        = "";
        /// <summary>
        /// Built from source index 30, unlike the _H text which uses index 3; the two receive
        /// different procedure names in LoadForm.
        /// </summary>
        string          callaza_i_sSelectExecDPHKV_H30      = "";

        /****************************************************************
        ' ********************  E V E N T Y   ****************************
        ****************************************************************/
        public CALLAZA_FDKVDPH25(CALLAZA_AddOn   callaza_a_clsAddOn, 
                             string      callaza_a_sFormName, 
                             object      callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Must be assigned first, because CALLAZA_p_Bussiness below reads through the add-on.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Runs before any SQL text is built, because the form number, time stamp and template
            // are copied from the parent here. If it ran later, the replacements below would
            // insert 0 and an empty time stamp.
            CALLAZA_m_SettingParentForms();

            // Nacitanie sablon KV
            callaza_i_sSelectSablonaKV      = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            // The parent decides which template is queried. With no recognised parent,
            // "callaza_parameter" stays in the SQL text unchanged.
            if (callaza_i_clsFDDPH21 != null)
            {
                callaza_i_sSelectSablonaKV  = callaza_i_sSelectSablonaKV.Replace("callaza_parameter", callaza_i_clsFDDPH21.CALLAZA_p_TemplateDPH);
            }
            else if (callaza_i_clsFDDPH25 != null)
            {
                callaza_i_sSelectSablonaKV  = callaza_i_sSelectSablonaKV.Replace("callaza_parameter", callaza_i_clsFDDPH25.CALLAZA_p_TemplateDPH);
            }

            // The template query runs in the constructor, so a database error here stops the form
            // from being created at all.
            callaza_i_dtSablonaKV           = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSablonaKV);

            // Nacitanie sekcii pre zadanu sablonu KV
            if (callaza_i_dtSablonaKV.Rows.Count == 1)
            {
                // Sections are read only when the template is unique; the template's U_CALLAZA_SAB
                // value is put into the section query.
                callaza_i_sSelectSekcie     = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
                callaza_i_sSelectSekcie     = callaza_i_sSelectSekcie.Replace("callaza_parameter", callaza_i_dtSablonaKV.Rows[0]["U_CALLAZA_SAB"].ToString());
                callaza_i_dtSekcie          = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSekcie);
            }

            // Nacitanie akcie pre KV
            callaza_i_sSelectExecDPHKV      = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
            // "PrefixNamespaceAddOnCode" becomes the add-on's namespace prefix directly followed
            // by its add-on code; for example prefix "P" and code "C" give "PC".
            callaza_i_sSelectExecDPHKV      = callaza_i_sSelectExecDPHKV.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            // An empty time stamp here would replace the placeholder with nothing, so the parent
            // must already have been read.
            callaza_i_sSelectExecDPHKV      = callaza_i_sSelectExecDPHKV.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
            callaza_i_sSelectExecDPHKV      = callaza_i_sSelectExecDPHKV.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());

            // Template, rounding flag and currency conversion come from whichever parent was
            // recognised. With no parent, the three placeholders stay in the text.
            if (callaza_i_clsFDDPH21 != null)
            {
                callaza_i_sSelectExecDPHKV      = callaza_i_sSelectExecDPHKV.Replace("callaza_Sablona", callaza_i_clsFDDPH21.CALLAZA_p_TemplateDPH);
                // The parent's boolean rounding setting is passed to SQL as "Y" or "N".
                callaza_i_sSelectExecDPHKV      = callaza_i_sSelectExecDPHKV.Replace("callaza_ZaokSucty", callaza_i_clsFDDPH21.CALLAZA_p_Zaokruhlovanie ? "Y" : "N");
                callaza_i_sSelectExecDPHKV      = callaza_i_sSelectExecDPHKV.Replace("callaza_PrepocetFC", callaza_i_clsFDDPH21.CALLAZA_p_PrepocetCM);
            }
            else if (callaza_i_clsFDDPH25 != null)
            {
                callaza_i_sSelectExecDPHKV      = callaza_i_sSelectExecDPHKV.Replace("callaza_Sablona", callaza_i_clsFDDPH25.CALLAZA_p_TemplateDPH);
                callaza_i_sSelectExecDPHKV      = callaza_i_sSelectExecDPHKV.Replace("callaza_ZaokSucty", callaza_i_clsFDDPH25.CALLAZA_p_Zaokruhlovanie ? "Y" : "N");
                callaza_i_sSelectExecDPHKV      = callaza_i_sSelectExecDPHKV.Replace("callaza_PrepocetFC", callaza_i_clsFDDPH25.CALLAZA_p_PrepocetCM);
            }

            // The settings query is used unchanged by LoadForm to fill header items from its
            // record.
            callaza_i_sSelectLVNastavenia   = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);

            // Nacitanie akcie pre KV hlavicky
            callaza_i_sSelectExecDPHKV_H    = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
            // Starts from the same source index 3 as the main exec text and gets the same
            // replacements; LoadForm later gives it a different procedure name.
            callaza_i_sSelectExecDPHKV_H    = callaza_i_sSelectExecDPHKV_H.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            callaza_i_sSelectExecDPHKV_H    = callaza_i_sSelectExecDPHKV_H.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
            callaza_i_sSelectExecDPHKV_H    = callaza_i_sSelectExecDPHKV_H.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
            if (callaza_i_clsFDDPH21 != null)
            {
                callaza_i_sSelectExecDPHKV_H      = callaza_i_sSelectExecDPHKV_H.Replace("callaza_Sablona", callaza_i_clsFDDPH21.CALLAZA_p_TemplateDPH);
                callaza_i_sSelectExecDPHKV_H      = callaza_i_sSelectExecDPHKV_H.Replace("callaza_ZaokSucty", callaza_i_clsFDDPH21.CALLAZA_p_Zaokruhlovanie ? "Y" : "N");
                callaza_i_sSelectExecDPHKV_H      = callaza_i_sSelectExecDPHKV_H.Replace("callaza_PrepocetFC", callaza_i_clsFDDPH21.CALLAZA_p_PrepocetCM);
            }
            else if (callaza_i_clsFDDPH25 != null)
            {
                callaza_i_sSelectExecDPHKV_H      = callaza_i_sSelectExecDPHKV_H.Replace("callaza_Sablona", callaza_i_clsFDDPH25.CALLAZA_p_TemplateDPH);
                callaza_i_sSelectExecDPHKV_H      = callaza_i_sSelectExecDPHKV_H.Replace("callaza_ZaokSucty", callaza_i_clsFDDPH25.CALLAZA_p_Zaokruhlovanie ? "Y" : "N");
                callaza_i_sSelectExecDPHKV_H      = callaza_i_sSelectExecDPHKV_H.Replace("callaza_PrepocetFC", callaza_i_clsFDDPH25.CALLAZA_p_PrepocetCM);
            }

            // Nacitanie akcie pre KV hlavicky
            callaza_i_sSelectExecDPHKV_H30  = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 30);
            // Gets the same placeholder replacements as the other two exec texts but starts from
            // source index 30.
            callaza_i_sSelectExecDPHKV_H30  = callaza_i_sSelectExecDPHKV_H30.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            callaza_i_sSelectExecDPHKV_H30  = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
            callaza_i_sSelectExecDPHKV_H30  = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
            if (callaza_i_clsFDDPH21 != null)
            {
                callaza_i_sSelectExecDPHKV_H30      = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_Sablona", callaza_i_clsFDDPH21.CALLAZA_p_TemplateDPH);
                callaza_i_sSelectExecDPHKV_H30      = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_ZaokSucty", callaza_i_clsFDDPH21.CALLAZA_p_Zaokruhlovanie ? "Y" : "N");
                callaza_i_sSelectExecDPHKV_H30      = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_PrepocetFC", callaza_i_clsFDDPH21.CALLAZA_p_PrepocetCM);
            }
            else if (callaza_i_clsFDDPH25 != null)
            {
                callaza_i_sSelectExecDPHKV_H30      = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_Sablona", callaza_i_clsFDDPH25.CALLAZA_p_TemplateDPH);
                callaza_i_sSelectExecDPHKV_H30      = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_ZaokSucty", callaza_i_clsFDDPH25.CALLAZA_p_Zaokruhlovanie ? "Y" : "N");
                callaza_i_sSelectExecDPHKV_H30      = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_PrepocetFC", callaza_i_clsFDDPH25.CALLAZA_p_PrepocetCM);
            }

            // The four allowed unit values, later compared with A.2 column "8" and C.1 column
            // "10".
            callaza_i_alPovoleneMerneJednotky.Add("t");
            callaza_i_alPovoleneMerneJednotky.Add("kg");
            callaza_i_alPovoleneMerneJednotky.Add("m");
            callaza_i_alPovoleneMerneJednotky.Add("ks");
        }

        private void CALLAZA_m_SettingParentForms()
        {
            // With no parent, both parent references stay null, the form number stays 0 and every
            // parent-dependent branch in the class is skipped.
            if (CALLAZA_p_ParentObject != null)
            {
                // The parent type is matched by its full type name as text, so a parent of any
                // other type, including a subclass, is treated like no parent.
                switch (CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH21":
                    {
                        // Each case copies the same set of values from its parent type: form
                        // number, time stamp, both dates, currency conversion and template.
                        this.callaza_i_clsFDDPH21   = (CALLAZA_FDDPH21) CALLAZA_p_ParentObject;
                        this.callaza_i_iFormNumber  = this.callaza_i_clsFDDPH21.CALLAZA_p_FormNumber;
                        this.callaza_i_sCasovaZnacka    = this.callaza_i_clsFDDPH21.CALLAZA_p_CasovaZnacka;
                        this.callaza_i_sDatumOd         = this.callaza_i_clsFDDPH21.CALLAZA_p_DatumOd;
                        this.callaza_i_sDatumDo         = this.callaza_i_clsFDDPH21.CALLAZA_p_DatumDo;
                        this.callaza_i_sPrepocetCM      = this.callaza_i_clsFDDPH21.CALLAZA_p_PrepocetCM;
                        this.callaza_i_sTemplateDPH     = this.callaza_i_clsFDDPH21.CALLAZA_p_TemplateDPH;
                        // Sets "0" when the parent's CALLAZA_p_DodatocnyKV is true; section loads
                        // then use action code "20" instead of "2".
                        callaza_i_sAkcia2               = this.callaza_i_clsFDDPH21.CALLAZA_p_DodatocnyKV ? "0" : ""; 
                        break;
                    }
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH25":
                    {
                        this.callaza_i_clsFDDPH25   = (CALLAZA_FDDPH25) CALLAZA_p_ParentObject;
                        this.callaza_i_iFormNumber  = this.callaza_i_clsFDDPH25.CALLAZA_p_FormNumber;
                        this.callaza_i_sCasovaZnacka    = this.callaza_i_clsFDDPH25.CALLAZA_p_CasovaZnacka;
                        this.callaza_i_sDatumOd         = this.callaza_i_clsFDDPH25.CALLAZA_p_DatumOd;
                        this.callaza_i_sDatumDo         = this.callaza_i_clsFDDPH25.CALLAZA_p_DatumDo;
                        this.callaza_i_sPrepocetCM      = this.callaza_i_clsFDDPH25.CALLAZA_p_PrepocetCM;
                        this.callaza_i_sTemplateDPH     = this.callaza_i_clsFDDPH25.CALLAZA_p_TemplateDPH;
                        callaza_i_sAkcia2               = this.callaza_i_clsFDDPH25.CALLAZA_p_DodatocnyKV ? "0" : ""; 
                        break;
                    }
                }
            }
        }

        /****************************************************************
         ' *******************  P R O C E D U R E   ***********************
        ****************************************************************/
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // LoadForm runs before the base load event, so the data tables, grids and totals
            // already exist when the base handling runs.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Uses the main exec text with no section and action code "3". The database
            // placeholder is the current company database when CALLAZA_i_bSkupinovaDPH is true,
            // otherwise empty. The returned table is not used.
            string callaza_selectRecord = this.callaza_i_sSelectExecDPHKV.Replace("callaza_DatabazaSKUP", this.callaza_i_bSkupinovaDPH ? this.CALLAZA_p_SboCompany.CompanyDB : "");
            callaza_selectRecord = callaza_selectRecord.Replace("callaza_Sekcia", "");
            this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_selectRecord.Replace("callaza_Akcia", "3"));

            if (callaza_i_bSkupinovaDPH)
            {
                // With group VAT on, the same action "3" query runs a second time for the group
                // database taken from the parent.
                callaza_selectRecord = this.callaza_i_sSelectExecDPHKV.Replace("callaza_DatabazaSKUP", this.callaza_i_sDatabazaSKUP);
                callaza_selectRecord = callaza_selectRecord.Replace("callaza_Sekcia", "");
                this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_selectRecord.Replace("callaza_Akcia", "3"));
            }
            // Base close handling runs after both queries.
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Folder tabs switch pane levels 1 to 9. The grids were placed on those panes in the form
        /// definition, and callaza_i_htGrids records which pane each grid uses.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Each tab UID selects a fixed pane; for example CALLAZA_FB3 shows pane 6. Other
                // UIDs leave the pane unchanged.
                switch(pVal.ItemUID)
                {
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

                // Any item whose UID contains "CALLAZA_BH" opens help for that item UID. This
                // check runs in addition to the tab switch.
                if (pVal.ItemUID.IndexOf("CALLAZA_BH") != -1)
                {
                    // The help is looked up by form name and the pressed item's UID.
                    CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetHelp(base.CALLAZA_p_FormName, pVal.ItemUID);
                }
            }
            catch (Exception Exc)
            {
                 // Errors are shown in a message box and not rethrown.
                 CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(Exc.Message);
            }
            finally
            {
                // BubbleEvent is an out parameter, so the base call in finally assigns it on every
                // path, including after an exception.
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            switch(pVal.ItemUID)
            {
                case "CALLAZA_BXML":
                {
                    // Export starts only when the check returns true. The check can also return
                    // true after the user confirms continuing despite listed errors.
                    if (CALLAZA_m_KontrolaHodnot())
                    {
                        CALLAZA_m_SaveToXML();
                    }
                    break;
                }
                case "CALLAZA_BZD":
                {
                    // The print runs synchronously on the event thread.
                    CALLAZA_m_PrintZoznamDokladov();
                    break;
                }
                case "CALLAZA_BNXML":
                {
                    // The form is frozen here and unfrozen by the import thread when it ends.
                    CALLAZA_m_LoadFromXML();
                    break;
                }
                case "CALLAZA_BOIC":
                {
                    // Asks for confirmation first and starts the check thread only on Yes.
                    CALLAZA_m_OverenieICDPH();
                    break;
                }

            }
            // Base handling runs after any of the actions above, whether or not the item matched.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Closing is allowed unless a running thread forbids it.
            BubbleEvent = true;
            try
            {
                // While an export or import thread runs, the close is refused and the base close
                // handling is skipped.
                if (callaza_i_bThreadSaveToXML || callaza_i_bThreadLoadFromXML)
                {
                    BubbleEvent = false;
                }
                else if (callaza_i_bThreadOverenieICDPH)
                {
                    // A running VAT check does not block closing. Clearing its flag makes its
                    // loops stop, and its finally block then skips the unfreeze and button
                    // restore.
                    callaza_i_bThreadOverenieICDPH = false;
                }
            }
            catch
            {
            }

            if (BubbleEvent)
            {
                // Base close handling runs only when the close was not refused here.
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        protected override void CALLAZA_m_MENU_CLICK_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            
            // Menu clicks on a form with UID "1300" are cancelled and never reach the base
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

        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Only grid items have UIDs starting with "CALLAZA_G".
            if (pVal.ItemUID.StartsWith("CALLAZA_G"))
            {
                // Reset first, so a focus on a column without a total leaves 0 for the later
                // recompute.
                callaza_i_dOldValue = 0;
                // The key is built the same way LoadForm fills callaza_i_htItemsCelkom. For
                // example, grid "CALLAZA_GA1" and column "4" give "CALLAZA_EA14".
                if (callaza_i_htItemsCelkom.ContainsKey(pVal.ItemUID.Replace("CALLAZA_G", "CALLAZA_E")+pVal.ColUID.ToString()))
                {
                    // The data table name is the grid UID without "CALLAZA_G", so grid
                    // "CALLAZA_GA1" reads table "A1". double.Parse uses the current culture and
                    // throws on an empty cell.
                    callaza_i_dOldValue = double.Parse(this.CALLAZA_p_SboForm.DataSources.DataTables.Item(pVal.ItemUID.Replace("CALLAZA_G", "")).GetValue(pVal.ColUID, pVal.Row).ToString());
                }
            }
            // Base focus handling always runs.
            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // The edit is accepted unless the date check below rejects it.
            BubbleEvent = true;

            // Reset on every validation, so the after-action only sees the result for the current
            // cell.
            callaza_i_bGridColCelkom = false;
            if (pVal.ItemUID.StartsWith("CALLAZA_G"))
            {
                // Total columns take priority; such a column is never checked as a date column.
                if (callaza_i_htItemsCelkom.ContainsKey(pVal.ItemUID.Replace("CALLAZA_G", "CALLAZA_E")+pVal.ColUID.ToString()))
                {
                    // Marks that the after-action must update a total.
                    callaza_i_bGridColCelkom = true;
                }
                else 
                if (callaza_i_alGridDateColumns.Contains(pVal.ItemUID+pVal.ColUID.ToString()) && 
                    (this.CALLAZA_p_SboForm.DataSources.DataTables.Item(pVal.ItemUID.Replace("CALLAZA_G", "")).GetValue(pVal.ColUID, pVal.Row) == null))
                {
                    // An empty date cell in a registered date column is rejected. The message
                    // comes from the language table and the base validation is skipped.
                    BubbleEvent = false;
                    base.CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_VALIDATE_BeforeActionTRUE_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
                }
            }

            if (BubbleEvent)
            {
                // Base validation runs only when the cell was accepted.
                base.CALLAZA_m_VALIDATE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Recomputes only for a total column whose value actually changed and passed
            // validation.
            if (pVal.ItemUID.StartsWith("CALLAZA_G") && callaza_i_bGridColCelkom && pVal.ItemChanged && pVal.ActionSuccess)
            {
                // Updates one field by difference. For example, with total 1000, old value 100 and
                // new value 150, the field becomes 1000 - 100 + 150 = 1050.
                CALLAZA_m_PrepocetCelkom(this.CALLAZA_p_SboForm.PaneLevel.ToString(), pVal.ItemUID.Replace("CALLAZA_G", ""), pVal.ColUID, pVal.Row, callaza_i_dOldValue);
                // Cleared so a later edit without a preceding focus event cannot reuse this value.
                callaza_i_dOldValue = 0;
            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

         private void CALLAZA_m_LoadForm()
        {
            // Set to false on any failure that must close the form; the finally block reads it.
            bool callaza_bLoadResult = true;
            try
            {
                // All six toolbar icons are switched off for this form.
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // The form opens on pane 1, which the CALLAZA_FUVOD tab also selects.
                this.CALLAZA_p_SboForm.PaneLevel = 1;
                // The progress bar must exist before a VAT check, because the check's init and
                // progress handlers use it.
                callaza_i_clsProgressBar = new CALLAZA_ProgressBar(this.CALLAZA_p_SboForm, "CALLAZA_EPB");

                // Header items are filled from the settings record before the parent's values are
                // copied over them.
                this.CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(this.callaza_i_sSelectLVNastavenia);
                // The section table is only filled when the template query returned exactly one
                // row; otherwise the form is closed without reading the template.
                if (this.callaza_i_dtSekcie == null)
                {
                    callaza_bLoadResult = false;
                    // The message shows how many template rows were found (0 or more than 1). The
                    // return still runs the finally block, which closes the form.
                    this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: U_CALLAZA_SAB rows = " + this.callaza_i_dtSablonaKV.Rows.Count.ToString(), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                    return;
                }
                // The template code is shown in CALLAZA_EDPH@; CALLAZA_ESAB gets U_CALLAZA_KSAB,
                // which later names the XSD file, the import template and the print template.
                this.CALLAZA_p_Items["CALLAZA_EDPH@"].CALLAZA_p_Value = this.callaza_i_dtSablonaKV.Rows[0]["U_CALLAZA_SAB"].ToString();
                this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = this.callaza_i_dtSablonaKV.Rows[0]["U_CALLAZA_KSAB"].ToString();

                Grid        callaza_Grid;
                string      callaza_sMerna          = "";
                // Defaults to true, so with no recognised parent the XML button stays enabled.
                bool        callaza_bZaokruhlovanie = true;
                if (callaza_i_clsFDDPH21 != null)
                {
                    // Header items are copied by the same UIDs from the parent form, so both
                    // parent types must define all of these items.
                    this.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value    = this.callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value   = this.callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value   = this.callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value   = this.callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value   = this.callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value    = this.callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value   = this.callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_ECN2"].CALLAZA_p_Value   = this.callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_ECN2"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value    = this.callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value   = this.callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value   = this.callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value   = this.callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value   = this.callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value = this.callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value;
                    // Copied before the group VAT flag is read, because the combo box and the item
                    // visibility below depend on it.
                    this.callaza_i_sDatabazaSKUP                   = this.callaza_i_clsFDDPH21.CALLAZA_p_DatabazaSKUP;
                    this.CALLAZA_p_Items["CALLAZA_EMAIL"].CALLAZA_p_Value  = this.callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EMAIL"].CALLAZA_p_Value;
                    // The parent's CALLAZA_p_MenaSablony value is compared with the add-on's local
                    // currency to choose the procedure names below.
                    callaza_sMerna                                 = this.callaza_i_clsFDDPH21.CALLAZA_p_MenaSablony;
                    // Read from the parent; when false, the XML button is disabled further down.
                    callaza_bZaokruhlovanie                        = this.callaza_i_clsFDDPH21.CALLAZA_p_Zaokruhlovanie;
                }
                else if (callaza_i_clsFDDPH25 != null)
                {
                    this.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value    = this.callaza_i_clsFDDPH25.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value   = this.callaza_i_clsFDDPH25.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value   = this.callaza_i_clsFDDPH25.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value   = this.callaza_i_clsFDDPH25.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value   = this.callaza_i_clsFDDPH25.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value    = this.callaza_i_clsFDDPH25.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value   = this.callaza_i_clsFDDPH25.CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_ECN2"].CALLAZA_p_Value   = this.callaza_i_clsFDDPH25.CALLAZA_p_Items["CALLAZA_ECN2"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value    = this.callaza_i_clsFDDPH25.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value   = this.callaza_i_clsFDDPH25.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value   = this.callaza_i_clsFDDPH25.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value   = this.callaza_i_clsFDDPH25.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value   = this.callaza_i_clsFDDPH25.CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value = this.callaza_i_clsFDDPH25.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value;
                    this.callaza_i_sDatabazaSKUP                   = this.callaza_i_clsFDDPH25.CALLAZA_p_DatabazaSKUP;
                    this.CALLAZA_p_Items["CALLAZA_EMAIL"].CALLAZA_p_Value  = this.callaza_i_clsFDDPH25.CALLAZA_p_Items["CALLAZA_EMAIL"].CALLAZA_p_Value;
                    callaza_sMerna                                 = this.callaza_i_clsFDDPH25.CALLAZA_p_MenaSablony;
                    callaza_bZaokruhlovanie                        = this.callaza_i_clsFDDPH25.CALLAZA_p_Zaokruhlovanie;
                }

                #region Skupinova DPH
                //Skupinova DPH
                callaza_i_bSkupinovaDPH = this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value == "Y" ? true : false;
                #endregion

                // Only the start date is substituted into the SQL texts. Any "callaza_DatumOd"
                // left unreplaced would reach the database as literal text.
                this.callaza_i_sSelectExecDPHKV = this.callaza_i_sSelectExecDPHKV.Replace("callaza_DatumOd", this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(this.callaza_i_sDatumOd, "", this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany));
                // The header texts receive the same converted start date as the main text.
                this.callaza_i_sSelectExecDPHKV_H = this.callaza_i_sSelectExecDPHKV_H.Replace("callaza_DatumOd", this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(this.callaza_i_sDatumOd, "", this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany));
                this.callaza_i_sSelectExecDPHKV_H30 = this.callaza_i_sSelectExecDPHKV_H30.Replace("callaza_DatumOd", this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(this.callaza_i_sDatumOd, "", this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany));

                // When it equals the local currency, the DPH_KV procedures are used; any other
                // value gives the DPHCM_KV procedures. In both cases _H gets the "2" variant and
                // _H30 the same name as the main text.
                if (callaza_sMerna == this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    this.callaza_i_sSelectExecDPHKV = this.callaza_i_sSelectExecDPHKV.Replace("callazaProcName", "DPH_KV");
                    this.callaza_i_sSelectExecDPHKV_H = this.callaza_i_sSelectExecDPHKV_H.Replace("callazaProcName", "DPH_KV2");
                    this.callaza_i_sSelectExecDPHKV_H30 = this.callaza_i_sSelectExecDPHKV_H30.Replace("callazaProcName", "DPH_KV");
                    if (callaza_i_bSkupinovaDPH)
                    {
                        // Both databases are offered in the combo box, and index 0 (the current
                        // company) is selected. Its value is later passed to the document list
                        // print.
                        this.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.ValidValues.Add(this.CALLAZA_p_SboCompany.CompanyDB, this.CALLAZA_p_SboCompany.CompanyDB);
                        this.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.ValidValues.Add(this.callaza_i_sDatabazaSKUP, this.callaza_i_sDatabazaSKUP);
                        this.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.Select(0, SAPbouiCOM.BoSearchKey.psk_ByDescription);
                    }
                    else
                    {
                        // The group checkbox is hidden only when the parent gave no group
                        // database. The database label and combo box are hidden in every non-group
                        // case.
                        if (this.callaza_i_sDatabazaSKUP == "")
                        {
                            this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                        }
                        this.CALLAZA_p_Items["CALLAZA_LSKDB"].CALLAZA_p_SboItem.Visible = false;
                        this.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboItem.Visible = false;
                    }
                }
                else
                {
                    // In the non-local currency case all three group VAT items are hidden whatever
                    // the group settings are.
                    this.callaza_i_sSelectExecDPHKV = this.callaza_i_sSelectExecDPHKV.Replace("callazaProcName", "DPHCM_KV");
                    this.callaza_i_sSelectExecDPHKV_H = this.callaza_i_sSelectExecDPHKV_H.Replace("callazaProcName", "DPHCM_KV2");
                    this.callaza_i_sSelectExecDPHKV_H30 = this.callaza_i_sSelectExecDPHKV_H30.Replace("callazaProcName", "DPHCM_KV");
                    this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                    this.CALLAZA_p_Items["CALLAZA_LSKDB"].CALLAZA_p_SboItem.Visible = false;
                    this.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboItem.Visible = false;
                }

                // Template and output directories are taken from the add-on and passed to the XML
                // export.
                this.callaza_i_TemplateDphDir     = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                this.callaza_i_OutputFdfDir       = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                // The XML export button is disabled when the parent has rounding off. The VAT
                // check thread restores the button by the same rule.
                if (!callaza_bZaokruhlovanie)
                {
                    this.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                }

                #region Pridavanie DataTable pre Grid, nastavenie polozky Grid
                string                      callaza_sSekcia                 = "";
                string                      callaza_sDataTableName          = "";
                string                      callaza_sSQLText                = "";
                SAPbouiCOM.Item             callaza_clsItemBunka            = null;
                string                      callaza_sColUID                 = "";
                string                      callaza_sColBunka               = "";
                SAPbouiCOM.GridColumn       callaza_clsColumn               = null;
                SAPbouiCOM.BoFieldsType     callaza_sDataType;
                string                      callaza_sItemUID                = "";
          
                // One pass per template section. The section order in callaza_i_dtSekcie is also
                // used later as the pane order when loading from XML.
                for (int i = 0; i < this.callaza_i_dtSekcie.Rows.Count; i++)
                {
                    // Section codes come from the section table in its row order.
                    callaza_sSekcia     = this.callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();
                    // "B.3.1" becomes "B31". This name is used as the DataTable name, inside the
                    // grid UID "CALLAZA_G" + name, and in the total field UIDs.
                    callaza_sDataTableName = callaza_sSekcia.Replace(".", "");

                    // The section code replaces "callaza_Sekcia"; the database placeholder is
                    // emptied and the action becomes "2" plus CALLAZA_i_sAkcia2, for example "20".
                    callaza_sSQLText = this.callaza_i_sSelectExecDPHKV.Replace("callaza_Sekcia", callaza_sSekcia);
                    callaza_sSQLText = callaza_sSQLText.Replace("callaza_DatabazaSKUP", "");
                    callaza_sSQLText = callaza_sSQLText.Replace("callaza_Akcia", "2" + callaza_i_sAkcia2);
                    
                    // Each section needs a grid item named "CALLAZA_G" plus its table name; a
                    // missing item throws outside the inner try and ends the whole load.
                    callaza_clsItemBunka = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_G"+callaza_sDataTableName);
                    // Hashtable.Add throws on a duplicate key, so two sections that differ only by
                    // dots (for example "B.31" and "B3.1") cannot both load.
                    callaza_i_htGrids.Add(callaza_sDataTableName, callaza_clsItemBunka.FromPane);
                    callaza_Grid = (SAPbouiCOM.Grid) callaza_clsItemBunka.Specific;

                    // The data table is added under the same name; a second table of the same name
                    // would also fail here.
                    this.CALLAZA_p_SboForm.DataSources.DataTables.Add(callaza_sDataTableName);

                    try
                    {
                        // Any query error goes to the catch below, which stops the loop and closes
                        // the form.
                        this.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_sDataTableName).ExecuteQuery(callaza_sSQLText);
                        // Binding after the query lets the grid create its columns from the
                        // result.
                        callaza_Grid.DataTable  = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_sDataTableName);

                        //vymaze 1 riadok, a to z toho dovodu ze ked dam dodelat nejaku poz. du dt da to 1 riadok, tj. vo vysledku vznikne 2 riadok prazdny ktory nezadam
                        //je to napr. v sekcii B3 
                        if (callaza_Grid.DataTable.GetValue(callaza_Grid.Columns.Count - 1, 0).ToString() == "null")
                        {
                            // Only the first row is checked: if its last column reads the text
                            // "null", that row is removed before any totals are computed.
                            callaza_Grid.DataTable.Rows.Remove(0);
                        }
    
                        // Each column gets its width cell, alignment and date registration; the
                        // try below skips only the failing column.
                        for (int j = 0; j < callaza_Grid.Columns.Count; j++)
                        {
                            try
                            {
                                callaza_clsColumn  = callaza_Grid.Columns.Item(j);
                                callaza_sColUID     = callaza_clsColumn.UniqueID;
                                // Column P takes its width from the shared cell CALLAZA_RP, or
                                // from CALLAZA_RPD2 in section D.2.
                                if (callaza_sColUID == "P")
                                {
                                    if (callaza_sSekcia != "D.2")
                                    {
                                        callaza_sColBunka   = "CALLAZA_RP";
                                    }
                                    else
                                    {
                                        callaza_sColBunka   = "CALLAZA_RPD2";
                                    }
                                }
                                else
                                    if (callaza_sColUID == "UZ")
                                    {
                                        // Column UZ takes its width from CALLAZA_RUZ, or from
                                        // CALLAZA_RUZD2 in section D.2.
                                        if (callaza_sSekcia != "D.2")
                                        {
                                            callaza_sColBunka   = "CALLAZA_RUZ";
                                        }
                                        else
                                        {
                                            callaza_sColBunka   = "CALLAZA_RUZD2";
                                        }
                                        // Outside B.3.1, D.1 and D.2, the UZ column gets linked
                                        // object type "30".
                                        if ((callaza_sSekcia != "B.3.1") && (callaza_sSekcia != "D.1") && (callaza_sSekcia != "D.2"))
                                        {
                                            ((SAPbouiCOM.EditTextColumn)callaza_clsColumn).LinkedObjectType = "30";
                                        }
                                    }
                                    else
                                    {
                                        // Any other column takes its width from the cell
                                        // "CALLAZA_R" + table + column. If a field "CALLAZA_E" +
                                        // table + column exists, the column is registered as
                                        // feeding that total.
                                        callaza_sColBunka = "CALLAZA_R" + callaza_sDataTableName + callaza_sColUID;
                                        // A missing total item is ignored, so a column without a
                                        // matching field is never summed.
                                        try
                                        {
                                            if (this.CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_E" + callaza_sDataTableName + callaza_sColUID))
                                            {
                                                // The UID read back from the form is the registry
                                                // key; VALIDATE and GOT_FOCUS build the same string
                                                // from grid UID and column.
                                                callaza_sItemUID = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_E"+callaza_sDataTableName+callaza_sColUID).UniqueID;
                                                callaza_i_htItemsCelkom.Add(callaza_sItemUID, callaza_sDataTableName);
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                // Every column except DB and UZDB gets its width from its cell
                                // item, one pixel narrower. A column with no matching cell item is
                                // hidden by the catch.
                                if  (callaza_sColUID != "DB" && callaza_sColUID != "UZDB")
                                {
                                    try
                                    {
                                        callaza_clsColumn.Width = this.CALLAZA_p_SboForm.Items.Item(callaza_sColBunka).Width - 1;
                                    }
                                    catch
                                    {
                                        callaza_clsColumn.Visible = false;
                                    }
                                }
                                else
                                {
                                    // DB and UZDB columns stay visible only with group VAT on.
                                    if (!callaza_i_bSkupinovaDPH)
                                    {
                                        callaza_clsColumn.Visible = false;
                                    }
                                }

                                #region Zarovnanie bunky v Grid podla typu udajov
                                // Columns of any type other than not-defined, alphanumeric, text
                                // or date are right-justified.
                                callaza_sDataType  = callaza_Grid.DataTable.Columns.Item(callaza_sColUID).Type;
                                if (callaza_sDataType != BoFieldsType.ft_NotDefined && callaza_sDataType != BoFieldsType.ft_AlphaNumeric && callaza_sDataType != BoFieldsType.ft_Text && 
                                    callaza_sDataType != BoFieldsType.ft_Date)
                                {
                                    callaza_clsColumn.RightJustified = true;
                                }
                                // Only date columns are registered, so VALIDATE rejects empty
                                // values only in them.
                                if (callaza_sDataType == BoFieldsType.ft_Date)
                                {
                                    // The key matches the one VALIDATE builds from ItemUID +
                                    // ColUID, for example "CALLAZA_GA1" + "3".
                                    this.callaza_i_alGridDateColumns.Add("CALLAZA_G"+callaza_sDataTableName+callaza_sColUID);
                                }
                                #endregion

                            }
                            catch
                            {
                            }
                        }
                        // Row -1 and no column make PrepocetCelkom sum every row of this table
                        // into all of its total fields.
                        this.CALLAZA_m_PrepocetCelkom(callaza_clsItemBunka.FromPane.ToString(), callaza_sDataTableName, "", -1, 0);
                    }
                    catch(Exception Exc)
                    {
                        // A failure in one section marks the load as failed, and the break leaves
                        // the remaining sections unloaded.
                        callaza_bLoadResult = false;
                        this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + Exc.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
                        break;
                    }
                }

                // The flag is read from the parent only after the grids are built; the XML export
                // uses it later.
                if (callaza_i_clsFDDPH21 != null)
                {
                    callaza_i_bDodatocnyKV  = callaza_i_clsFDDPH21.CALLAZA_p_DodatocnyKV;
                }
                else if (callaza_i_clsFDDPH25 != null)
                {
                    callaza_i_bDodatocnyKV  = callaza_i_clsFDDPH25.CALLAZA_p_DodatocnyKV;
                }
                if (callaza_i_bDodatocnyKV)
                {
                    // When the parent's CALLAZA_p_DodatocnyKV is true, the three items
                    // CALLAZA_ODPR, CALLAZA_ODPO and CALLAZA_ODPD are disabled.
                    this.CALLAZA_m_SwitchItemEnable("CALLAZA_ODPR", false);
                    this.CALLAZA_m_SwitchItemEnable("CALLAZA_ODPO", false);
                    this.CALLAZA_m_SwitchItemEnable("CALLAZA_ODPD", false);
                }                 

                #endregion
            }
            catch(Exception Exc)
            {
                // The message is prefixed with the form and method name. Closing on partial load
                // happens only through callaza_bLoadResult, so an exception raised outside the
                // section loop does not close the form.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + Exc.Message);
            }
            finally
            {
                // Closes the form when the template was not unique or a section failed to load.
                if (!callaza_bLoadResult)
                {
                    this.CALLAZA_p_SboForm.Close();
                }
            }
        }

        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                // The export runs on its own STA thread so the button event can return; the thread
                // sets the flag that blocks closing.
                System.Threading.Thread callaza_Thread = new System.Threading.Thread(new System.Threading.ThreadStart(CALLAZA_m_ThreadSaveToXML));
                callaza_Thread.SetApartmentState(System.Threading.ApartmentState.STA);
                callaza_Thread.Start();
            }
            catch (Exception Exc)
            {
                // Only a failure to create or start the thread reaches this catch; errors inside
                // the thread are shown by the thread itself.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + Exc.Message);
            }
        }

        /// <summary>
        /// Builds the export DataSet from the XSD file named by prefix + template code, then lets
        /// CALLAZA_Vykazy fill it from the form and write the file.
        /// </summary>
        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                // A warning text is shown in the status bar until the finally block clears it.
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ThreadSaveToXML_01"), SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                // From here on the close before-action refuses to close the form.
                callaza_i_bThreadSaveToXML = true;
                DataSet             callaza_dsXML           = new DataSet();
                // The export object gets the business layer and the encoding held in
                // callaza_i_sTypVystupu.
                CALLAZA_Vykazy          callaza_clsVykaz        = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                callaza_clsVykaz.CALLAZA_p_Encoding             = this.callaza_i_sTypVystupu;
                string              callaza_sTemplateDPHKV  = "";
                string              callaza_sTabulka        = "";

                callaza_sTabulka       = "";
                // The template code shown in CALLAZA_ESAB picks the schema file and is passed to
                // the export.
                callaza_sTemplateDPHKV = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

                // The schema path is schema directory + namespace prefix + template code + schema
                // extension; a missing file throws and is reported below.
                callaza_dsXML.ReadXmlSchema(this.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_sTemplateDPHKV + this.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

                // vycistenie stlpca KOpr z XML suboru ak nie je DodatocnyKV
                if (!callaza_i_bDodatocnyKV)
                {
                    // When CALLAZA_i_bDodatocnyKV is false, every table that has a KOpr column
                    // loses it before the data set is filled.
                    foreach (System.Data.DataTable callaza_dt in callaza_dsXML.Tables)
                    {
                        if (callaza_dt.Columns.Contains("KOpr"))
                        {
                            callaza_dt.Columns.Remove("KOpr");
                        }
                    }
                }

                // The export receives this form, so it reads the grids and items directly from the
                // form.
                callaza_clsVykaz.CALLAZA_m_GenerujXMLFromDataSet3(this, callaza_sTemplateDPHKV, this.callaza_i_TemplateDphDir, this.callaza_i_OutputFdfDir, callaza_dsXML,
                                                          null, false, callaza_sTabulka, false, 1);
            }
            catch (Exception Exc)
            {
                // Errors are shown in a message box, because no caller on this thread could handle
                // them.
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + Exc.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            finally
            {
                // Cleared in finally, so a failed export does not leave the form unable to close.
                callaza_i_bThreadSaveToXML = false;
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        private bool CALLAZA_m_PrepocetCelkom(string callaza_a_sPaneLevel, string callaza_a_sGrid, string callaza_a_sColUID, int callaza_a_iRow, double callaza_a_dOldValue)
        {
            // Returns true on success. On any exception it shows a message and returns false, with
            // totals possibly updated only in part.
            bool                callaza_bPrepocetCelkom   = true;

            try
            {
                ArrayList           callaza_alTabulka     = new ArrayList();
                ArrayList           callaza_alPolozky     = new ArrayList();

                // With no table name, all tables whose grid sits on the given pane are recomputed.
                if (string.IsNullOrEmpty(callaza_a_sGrid))
                {
                    foreach (DictionaryEntry callaza_entry in callaza_i_htGrids)
                    {
                        // Pane numbers are compared as text, because callaza_i_htGrids stores
                        // FromPane and the caller passes PaneLevel.ToString().
                        if (callaza_entry.Value.ToString() == callaza_a_sPaneLevel)
                        {
                            callaza_alTabulka.Add(callaza_entry.Key);
                        }
                    }
                }
                else
                {
                    // With a table name, the pane argument is not used at all.
                    callaza_alTabulka.Add(callaza_a_sGrid);
                }

                string                  callaza_sTabulka        = "";
                double                  callaza_dValue          = 0;
                double                  callaza_dValueC         = 0;
                string                  callaza_sRiadok         = "";
                string                  callaza_sPosledny       = "";
                SAPbouiCOM.DataTable    callaza_clsTable;

                foreach (object objGrid  in callaza_alTabulka)
	            {
                    callaza_sTabulka    = objGrid.ToString();
                    callaza_clsTable    = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_sTabulka);
                    // Picks the flag column for each table; rows whose flag column reads "1" are
                    // left out of every sum. For example A1 uses column "7" and C1 uses column
                    // "12".
                    switch(callaza_sTabulka)
                    {
                        case "A1":
                        {
                            callaza_sPosledny   = "7";
                            break;
                        }
                        case "A2":
                        {
                            callaza_sPosledny   = "9";
                            break;
                        }
                        case "B1":
                        {
                            callaza_sPosledny   = "8";
                            break;
                        }
                        case "B2":
                        {
                            callaza_sPosledny   = "8";
                            break;
                        }
                        case "B31":
                        {
                            callaza_sPosledny   = "4";
                            break;
                        }
                        case "B32":
                        {
                            callaza_sPosledny   = "5";
                            break;
                        }
                        case "C1":
                        {
                            callaza_sPosledny   = "12";
                            break;
                        }
                        case "C2":
                        {
                            callaza_sPosledny   = "9";
                            break;
                        }
                    }

                    // With no column, every total field registered for this table is added to the
                    // list.
                    if (string.IsNullOrEmpty(callaza_a_sColUID))
                    {
                        foreach (DictionaryEntry callaza_entry in callaza_i_htItemsCelkom)
                        {
                            if (callaza_entry.Value.ToString() == callaza_sTabulka)
                            {
                                callaza_alPolozky.Add(callaza_entry.Key);
                            }
                        }
                    }
                    else
                    {
                        // With a column, only the field "CALLAZA_E" + table + column is updated.
                        callaza_alPolozky.Add("CALLAZA_E"+callaza_sTabulka+callaza_a_sColUID);
                    }

                    foreach (object  text  in callaza_alPolozky)
                    {
                        callaza_dValue  = 0;
                        if (!string.IsNullOrEmpty(callaza_a_sColUID))
                        {
                            // In single-cell mode the current total shown in the field is the
                            // starting point for the difference update.
                            callaza_dValueC = this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[text.ToString()].CALLAZA_p_ValueConverted);
                        }
                        else
                        {
                            // In full mode the sum starts from 0.
                            callaza_dValueC = 0;
                        }

                        // The column to sum is taken from the field UID, as described below.
                        callaza_sRiadok = text.ToString();
                        // The summed column is the last character of the field UID, for example
                        // "CALLAZA_EC112" → "2". Column UIDs of two or more characters cannot be
                        // addressed this way.
                        callaza_sRiadok = callaza_sRiadok[callaza_sRiadok.Length - 1].ToString();

                        // Row mode: when the edited row is not flagged "1", the field becomes old
                        // total - old value + new value. A flagged row leaves the total unchanged.
                        if (callaza_a_iRow > -1)
                        {
                            if (callaza_clsTable.GetValue(callaza_sPosledny, callaza_a_iRow).ToString() != "1")
                            {
                                // The new value is parsed with double.Parse in the current
                                // culture, so an empty cell throws and is reported by the catch.
                                callaza_dValue  = double.Parse(this.CALLAZA_p_SboForm.DataSources.DataTables.Item(objGrid.ToString()).GetValue(callaza_sRiadok, callaza_a_iRow).ToString());
                                callaza_dValueC = callaza_dValueC - callaza_a_dOldValue + callaza_dValue;
                                this.CALLAZA_p_Items[text.ToString()].CALLAZA_p_ValueConverted = callaza_dValueC.ToString();
                            }
                            // Ends the field loop after the first field, which is the only one
                            // listed when a column is given.
                            break;
                        }
                        else
                        {
                            // Full mode: sums the column over all rows not flagged "1". For
                            // example, rows 10, 20 (flagged) and 5 give 15.
                            for (int i = 0; i < callaza_clsTable.Rows.Count; i++)
                            {
                                if (callaza_clsTable.GetValue(callaza_sPosledny, i).ToString() != "1")
                                {
                                    callaza_dValue   = double.Parse(callaza_clsTable.GetValue(callaza_sRiadok, i).ToString());
                                    callaza_dValueC += callaza_dValue;
                                }
                            }
                            // The total is written through CALLAZA_p_ValueConverted as text in the
                            // current culture.
                            this.CALLAZA_p_Items[text.ToString()].CALLAZA_p_ValueConverted = callaza_dValueC.ToString();
                        }
                    }
                }
            }
            catch(Exception Exc)
            {
                // Errors are shown here and not rethrown; callers only get the false result.
                callaza_bPrepocetCelkom = false;
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetCelkom :: " + Exc.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            return callaza_bPrepocetCelkom;
        }

        private bool CALLAZA_m_KontrolaHodnot()
        {
            // Starts as true, so with no errors found the export goes ahead without any dialog.
            bool                        callaza_bKontrolaHodnot         = true;

            try
            {
                // A warning text is shown in the status bar while the check runs.
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_21"), 
                                                             SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                string                  callaza_sSekcia             = "";
                string                  callaza_sTable              = "";
                string                  callaza_sUZ                 = "";
                SAPbouiCOM.DataTable    callaza_clsTable;

                string                  callaza_sValue              = "";
                string                  callaza_sValueAll           = "";
                DateTime                callaza_dtDate;
                string                  callaza_sColumnPM           = "";
                ArrayList               callaza_alChybne            = new ArrayList();
                string                  callaza_sHlaska             = "";
                string                  callaza_sChybneText         = "";
                string                  callaza_sOdoslat            = "";
                bool                    callaza_bChybnyRiadok       = false;
                int                     callaza_iPocetChyb          = 0;
                // Set when any row of A.1, A.2, B.1 or B.2 has no column 3 value. It later forbids
                // continuing despite the errors.
                bool                    callaza_bPlatcaDaneZVypozic = false;
                // The error list file is named after the form, in the reports directory.
                // CALLAZA_m_SetPath receives "txt" for it.
                string                  callaza_sOutputFile         = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + base.CALLAZA_p_FormName;
                                        // The error file is named from the reports directory and
                                        // the form name, with "txt" passed to CALLAZA_m_SetPath.
                                        callaza_sOutputFile         = CALLAZA_p_Bussiness.CALLAZA_m_SetPath(callaza_sOutputFile, "txt");

                // Header fields EIC, ECN, ESTAT and EMES must not be empty. Their messages are
                // joined with ", " and count as one error line.
                callaza_sValue = this.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_ValueConverted;
                if (callaza_sValue == "")
                {
                    callaza_bChybnyRiadok   = true;
                    callaza_sChybneText     = callaza_sChybneText + callaza_sOdoslat + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_14");
                    callaza_sOdoslat        = ", ";
                }

                callaza_sValue = this.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_ValueConverted;
                if (callaza_sValue == "")
                {
                    callaza_bChybnyRiadok   = true;
                    callaza_sChybneText     = callaza_sChybneText + callaza_sOdoslat + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_15");
                    callaza_sOdoslat        = ", ";
                }

                callaza_sValue = this.CALLAZA_p_Items["CALLAZA_ESTAT"].CALLAZA_p_ValueConverted;
                if (callaza_sValue == "")
                {
                    callaza_bChybnyRiadok   = true;
                    callaza_sChybneText     = callaza_sChybneText + callaza_sOdoslat + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_16");
                    callaza_sOdoslat        = ", ";
                }

                callaza_sValue = this.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_ValueConverted;
                if (callaza_sValue == "")
                {
                    callaza_bChybnyRiadok   = true;
                    callaza_sChybneText     = callaza_sChybneText + callaza_sOdoslat + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_17");
                    callaza_sOdoslat        = ", ";
                }

                // All header faults together add one line and count as one error.
                if (callaza_bChybnyRiadok)
                {
                    callaza_iPocetChyb++;
                    callaza_alChybne.Add(callaza_sChybneText);
                }

                // Sections are checked in their table order, so the error file lists rows section
                // by section.
                for (int i = 0; i < this.callaza_i_dtSekcie.Rows.Count; i++)
                {
                    callaza_sSekcia = this.callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();
                    callaza_sTable  = callaza_sSekcia.Replace(".", "");
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_G"+callaza_sTable);
                    callaza_clsTable = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_sTable);

                    callaza_sValue = "";
                    // Row state is reset, so each faulty row produces exactly one line listing all
                    // of its faults.
                    for (int j = 0; j < callaza_clsTable.Rows.Count; j++)
                    {
                        callaza_bChybnyRiadok   = false;
                        callaza_sUZ             = "";
                        callaza_sChybneText     = "";
                        callaza_sOdoslat        = "";

                        // Column 1 is required in A.2, B.2 and B.3.2.
                        if (callaza_sSekcia == "A.2" || callaza_sSekcia == "B.2" || callaza_sSekcia == "B.3.2")
                        {
                            callaza_sValue = callaza_clsTable.GetValue("1", j).ToString();
                            if (callaza_sValue == "")
                            {
                                callaza_bChybnyRiadok = true;
                                callaza_sChybneText   = callaza_sChybneText + callaza_sOdoslat + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_07");
                                callaza_sOdoslat      = ", ";
                            }
                        }
                        // Column 2 is required in A.1, A.2, B.1, B.2, C.1 and C.2 and may not
                        // contain a space; for example "12 34" is rejected.
                        if (callaza_sSekcia == "A.1" || callaza_sSekcia == "A.2" || callaza_sSekcia == "B.1" || 
                            callaza_sSekcia == "B.2" || callaza_sSekcia == "C.1" || callaza_sSekcia == "C.2")
                        {
                            callaza_sValue = callaza_clsTable.GetValue("2", j).ToString();
                            if (callaza_sValue == "")
                            {
                                callaza_bChybnyRiadok = true;
                                callaza_sChybneText   = callaza_sChybneText + callaza_sOdoslat + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_08");
                                callaza_sOdoslat      = ", ";
                            }
                            else
                            if (callaza_sValue.IndexOf(" ") > -1)
                            {
                                callaza_bChybnyRiadok = true;
                                callaza_sChybneText   = callaza_sChybneText + callaza_sOdoslat + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_09");
                                callaza_sOdoslat      = ", "; 
                            }
                        }
                        // A null or empty column 3 in A.1, A.2, B.1 or B.2 is an error and also
                        // sets CALLAZA_bPlatcaDaneZVypozic.
                        if (callaza_sSekcia == "A.1" || callaza_sSekcia == "A.2" || callaza_sSekcia == "B.1" || callaza_sSekcia == "B.2")
                        {
                            if (callaza_clsTable.GetValue("3", j) != null)
                            {
                                callaza_sValue = callaza_clsTable.GetValue("3", j).ToString();
                                if (callaza_sValue == "")
                                {
                                    callaza_bPlatcaDaneZVypozic = true;
                                    callaza_bChybnyRiadok       = true;
                                    callaza_sChybneText         = callaza_sChybneText + callaza_sOdoslat + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_11");
                                    callaza_sOdoslat            = ", "; 
                                }
                            }
                            else
                            {
                                callaza_bPlatcaDaneZVypozic = true;
                                callaza_bChybnyRiadok       = true;
                                callaza_sChybneText         = callaza_sChybneText + callaza_sOdoslat + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_11");
                                callaza_sOdoslat            = ", "; 
                            }
                        }
                        // In C.1 and C.2 column 3 is required and may not contain a space. Unlike
                        // the case above, a null value here would throw.
                        if (callaza_sSekcia == "C.1" || callaza_sSekcia == "C.2")
                        {
                            callaza_sValue = callaza_clsTable.GetValue("3", j).ToString();
                            if (callaza_sValue == "")
                            {
                                callaza_bChybnyRiadok = true;
                                callaza_sChybneText   = callaza_sChybneText + callaza_sOdoslat + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_12");
                                callaza_sOdoslat      = ", ";
                            }
                            else
                            if (callaza_sValue.IndexOf(" ") > -1)
                            {
                                callaza_bChybnyRiadok = true;
                                callaza_sChybneText   = callaza_sChybneText + callaza_sOdoslat + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_13");
                                callaza_sOdoslat      = ", "; 
                            }
                        }
                        // skontrolovat merne jednotky
                        if (callaza_sSekcia == "A.2" || callaza_sSekcia == "C.1")
                        {
                            // Unit column is "8" in A.2 and "10" in C.1. An empty unit passes; any
                            // other value must be one of t, kg, m or ks. The column number is put
                            // into the message.
                            callaza_sColumnPM = callaza_sSekcia == "A.2" ? "8" : "10";
                            callaza_sValue    = callaza_clsTable.GetValue(callaza_sColumnPM, j).ToString();
                            if (callaza_sValue != "")
                            {
                                if (!this.callaza_i_alPovoleneMerneJednotky.Contains(callaza_sValue))
                                {
                                    callaza_bChybnyRiadok = true;
                                    callaza_sChybneText   = callaza_sChybneText + callaza_sOdoslat + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_20").Replace("%par1%", callaza_sColumnPM);
                                    callaza_sOdoslat      = ", "; 
                                }
                            }
                        }
                        // skontrolovat hodnoty 4,5,7 na negativne cislo
                        if (callaza_sSekcia == "A.1" || callaza_sSekcia == "B.1" || callaza_sSekcia == "B.2")
                        {
                            // Columns 4, 5 and 7 in A.1, B.1 and B.2 may not be negative. Each
                            // value is converted from SAP to SQL number form and then parsed as
                            // decimal; empty cells are skipped.
                            callaza_sValue = callaza_clsTable.GetValue("4", j).ToString();
                            if (callaza_sValue != "")
                            {
                                if (this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_sValue)) < 0)
                                {
                                    callaza_bChybnyRiadok = true;
                                    callaza_sChybneText   = callaza_sChybneText + callaza_sOdoslat + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_22");
                                    callaza_sOdoslat      = ", "; 
                                }
                            }
                            callaza_sValue = callaza_clsTable.GetValue("5", j).ToString();
                            if (callaza_sValue != "")
                            {
                                if (this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_sValue)) < 0)
                                {
                                    callaza_bChybnyRiadok = true;
                                    callaza_sChybneText   = callaza_sChybneText + callaza_sOdoslat + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_23");
                                    callaza_sOdoslat      = ", "; 
                                }
                            }
                            callaza_sValue = callaza_clsTable.GetValue("7", j).ToString();
                            if (callaza_sValue != "")
                            {
                                if (this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_sValue)) < 0)
                                {
                                    callaza_bChybnyRiadok = true;
                                    callaza_sChybneText   = callaza_sChybneText + callaza_sOdoslat + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_24");
                                    callaza_sOdoslat      = ", "; 
                                }
                            }
                        }

                        // A faulty row becomes one line: the message prefix, section, ", UZ=" and
                        // the UZ value, then identifying columns, then all faults.
                        if (callaza_bChybnyRiadok)
                        {
                            callaza_sUZ           = callaza_clsTable.GetValue("UZ", j).ToString();
                            callaza_sHlaska       = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_02") + callaza_sSekcia + ", UZ=" + callaza_sUZ;

                            #region Buduje vetu o chybe
                            switch(callaza_sSekcia)
                            {
                                // These sections add columns 1 and 2 and the date from column 3 to
                                // the line.
                                case "A.1":
                                case "A.2":
                                case "B.1":
                                case "B.2":
                                {
                                    callaza_sValue  = callaza_clsTable.GetValue("1", j).ToString();
                                    callaza_sHlaska = callaza_sHlaska + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_sValue;

                                    callaza_sValue  = callaza_clsTable.GetValue("2", j).ToString();
                                    callaza_sHlaska = callaza_sHlaska + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_04") + callaza_sValue;

                                    callaza_sValueAll = "";
                                    // A non-empty column 3 value other than "0" is parsed with
                                    // Convert.ToDateTime in the current culture and rewritten as
                                    // dd.MM.yyyy. Null gives an empty date text.
                                    if (callaza_clsTable.GetValue("3", j) != null)
                                    {
                                        callaza_sValue = callaza_clsTable.GetValue("3", j).ToString();
                                        callaza_sValueAll = callaza_sValue;
                                        if (callaza_sValue != "" && callaza_sValue != "0")
                                        {
                                            callaza_dtDate     = Convert.ToDateTime(callaza_sValue);
                                            callaza_sValueAll  = this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateTimeToFormat(callaza_dtDate, "dd.MM.yyyy");
                                        }
                                    }
                                    callaza_sHlaska = callaza_sHlaska + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_05") + callaza_sValueAll;
                                    break;
                                }
                                // C sections add columns 1 and 2 only, with no date.
                                case "C.1":
                                case "C.2":
                                {
                                    callaza_sValue  = callaza_clsTable.GetValue("1", j).ToString();
                                    callaza_sHlaska = callaza_sHlaska + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_sValue;

                                    callaza_sValue  = callaza_clsTable.GetValue("2", j).ToString();
                                    callaza_sHlaska = callaza_sHlaska + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_04") + callaza_sValue;
                                    break;
                                }
                                // B.3.2 adds only column 1. Other sections, such as B.3.1, get no
                                // identifying columns at all.
                                case "B.3.2":
                                {
                                    callaza_sValue  = callaza_clsTable.GetValue("1", j).ToString();
                                    callaza_sHlaska = callaza_sHlaska + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_sValue;
                                    break;
                                }
                            }
                            // The joined fault list from the row checks ends the line.
                            callaza_sHlaska = callaza_sHlaska + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_06") + callaza_sChybneText;
                            #endregion

                            // Each faulty row counts as one error and one line in the file.
                            callaza_iPocetChyb++;
                            callaza_alChybne.Add(callaza_sHlaska);
                        }
                    }
                }

                // Any error makes the result false unless the user confirms continuing below.
                if (callaza_iPocetChyb > 0)
                {
                    callaza_bKontrolaHodnot = false;

                    // When the reports directory is missing, no file is written and the message
                    // shows the directory path.
                    if (!this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath))
                    {
                        this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_19");
                        this.callaza_i_sErrMsg = this.callaza_i_sErrMsg + "\r\n";
                        this.callaza_i_sErrMsg = this.callaza_i_sErrMsg + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg.Replace("%par1%", this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath));
                    }
                    else
                    {
                        // The file is written first, then the user is asked whether to open it;
                        // answer 1 (Yes) starts Notepad, and a failure to start it is ignored.
                        this.CALLAZA_m_ZapisDoSuboruChybne(callaza_sOutputFile, ref callaza_alChybne);
                        this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_01");
                        this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", callaza_sOutputFile);

                        if (this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                        {
                            try
                            {
                                System.Diagnostics.Process.Start("notepad.exe", "\"" + callaza_sOutputFile + "\"");
                            }
                            catch
                            {
                            }
                        }
                    }

                    // With CALLAZA_bPlatcaDaneZVypozic set, the user only gets a notice and the
                    // result stays false. Otherwise a Yes to the next question returns true, and
                    // the export runs despite the errors.
                    if (callaza_bPlatcaDaneZVypozic)
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_18"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
                    }
                    else
                        if (this.CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_10"), 
                            2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                    {
                        callaza_bKontrolaHodnot = true;
                    }
                }

            }
            catch (Exception Exc)
            {
                // Errors are rethrown with the form and method name; the caller in ITEM_PRESSED
                // has no catch of its own.
                callaza_bKontrolaHodnot = false;
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_KontrolaHodnot :: " + Exc.Message);
            }
            return callaza_bKontrolaHodnot;
        }

        private void CALLAZA_m_ZapisDoSuboruChybne(string callaza_a_sOutputFile, ref ArrayList callaza_a_alChybne)
        {
            StreamWriter        callaza_clsSW   = null;
            string              callaza_sLine;

            try
            {
                // StreamWriter with a path replaces any existing file, so each check leaves only
                // the latest list.
                callaza_clsSW = new StreamWriter(callaza_a_sOutputFile);
                // Writes one line per entry, in the order the check collected them.
                for (int i = 0; i < callaza_a_alChybne.Count; i++)
                {
                    callaza_sLine = callaza_a_alChybne[i].ToString();
                    callaza_clsSW.WriteLine(callaza_sLine);
                }
            }
            catch (Exception Exc)
            {
                // Errors are rethrown with the method name as prefix.
                throw new Exception("CALLAZA_m_ZapisDoSuboruChybne :: " + Exc.Message);
            }
            finally
            {
                // The writer is closed even after a failed write, so the file is not left open.
                if (callaza_clsSW != null)
                {
                    callaza_clsSW.Close();
                }
            }

        }

        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                // A loading message is shown in the status bar until the finally block clears it.
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                CALLAZA_TlacDPHZoznamDokladov   callaza_TlacDPHZoznamDokladov   = new CALLAZA_TlacDPHZoznamDokladov(this.CALLAZA_p_Bussiness);
                
                // The print gets the template code from CALLAZA_ESAB and the parent's template
                // separately.
                callaza_TlacDPHZoznamDokladov.CALLAZA_p_TemplateDPH             = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                callaza_TlacDPHZoznamDokladov.CALLAZA_p_Sablona                 = this.callaza_i_sTemplateDPH;
                callaza_TlacDPHZoznamDokladov.CALLAZA_p_NazovFirmy              = this.CALLAZA_p_NazovFirmy;
                callaza_TlacDPHZoznamDokladov.CALLAZA_p_Adresa                  = this.CALLAZA_p_Adresa;
                // The template country is always "SK".
                callaza_TlacDPHZoznamDokladov.CALLAZA_p_StatSablony             = "SK";
                callaza_TlacDPHZoznamDokladov.CALLAZA_p_FormNumber              = this.callaza_i_iFormNumber;
                callaza_TlacDPHZoznamDokladov.CALLAZA_p_CasovaZnacka            = this.callaza_i_sCasovaZnacka;
                // The same CALLAZA_i_sAkcia2 value used for section loads is passed on.
                callaza_TlacDPHZoznamDokladov.CALLAZA_p_Akcia2                  = this.callaza_i_sAkcia2;
                
                // The value of CALLAZA_ODPR is passed as CALLAZA_p_DruhVykazu.
                callaza_TlacDPHZoznamDokladov.CALLAZA_p_DruhVykazu              = this.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value;
                // Only option "2" sets CALLAZA_p_Akcia3 to "E"; any other choice leaves it unset.
                switch(this.CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value)
                {
                    case "2":
                    {
                        callaza_TlacDPHZoznamDokladov.CALLAZA_p_Akcia3          = "E";
                        break;
                    }
                }
                
                // Period dates, currency conversion, currency "EUR" and the database chosen in
                // CALLAZA_CSKDB are passed. The combo box is empty when group VAT is off.
                callaza_TlacDPHZoznamDokladov.CALLAZA_m_TlacDPHZoznamDokladovKV(this.callaza_i_sDatumOd, this.callaza_i_sDatumDo, this.callaza_i_sPrepocetCM,
                    "EUR", this.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_Value);
            }
            catch (Exception Exc)
            {
                // Errors are rethrown with the form and method name.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + Exc.Message);
            }
            finally
            {
                // The status bar is cleared whether or not the print succeeded.
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        private void CALLAZA_m_LoadFromXML()
        {
            try
            {
                // Frozen before the thread starts; only the thread's finally block unfreezes it,
                // so a failed Start leaves the form frozen.
                this.CALLAZA_p_SboForm.Freeze(true);
                // The import runs on its own STA thread so the button event can return.
                System.Threading.Thread callaza_Thread = new System.Threading.Thread(new System.Threading.ThreadStart(CALLAZA_m_ThreadLoadFromXML));
                callaza_Thread.SetApartmentState(System.Threading.ApartmentState.STA);
                callaza_Thread.Start();
            }
            catch (Exception Exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadFromXML :: " + Exc.Message);
            }
        }

        private void CALLAZA_m_ThreadLoadFromXML()
        {
            string      callaza_sDir        = string.Empty;
            string      callaza_sFile       = string.Empty;
            try
            {
                // From here on the close before-action refuses to close the form.
                callaza_i_bThreadLoadFromXML    = true;
                // When no output directory is set, the dialog opens in the reports directory.
                callaza_sDir                    = this.CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

                if (callaza_sDir.Equals(string.Empty))
                {
                    callaza_sFile = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    // An existing output directory is opened with a trailing backslash. A missing
                    // one only shows a message with its path, so the file name stays empty and
                    // nothing is loaded.
                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_sDir))
                    {
                        callaza_sFile = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_sDir + @"\", CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                    }
                    else
                    {
                        this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg.Replace("%par1%", callaza_sDir));
                    }
                }

                // An empty file name (dialog cancelled or directory missing) skips the import, but
                // the finally block still runs.
                if (!callaza_sFile.Equals(string.Empty))
                {
                    // A loading text is shown in the status bar until the finally block clears it.
                    this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ThreadLoadFromXML_01"), SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                    CALLAZA_Vykazy  callaza_clsVykaz = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);

                    // "kv_dph_2025" is passed to CALLAZA_m_LoadVykaz2 together with the template
                    // code and the chosen file.
                    callaza_clsVykaz.CALLAZA_m_LoadVykaz2(this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_sFile, "kv_dph_2025");

                    // Totals are rebuilt for each section after the import. Because a table name
                    // is passed, the pane argument i + 2 does not affect the lookup.
                    for (int i = 0; i < this.callaza_i_dtSekcie.Rows.Count; i++)
                    {
                        CALLAZA_m_PrepocetCelkom((i + 2).ToString(), this.callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString().Replace(".", ""), "", -1, 0);
                    }

                    // All VAT number cells go back to the black font, so colours from an earlier
                    // check do not stay on imported values.
                    CALLAZA_m_OdznacenieICDPH();
                }
            }
            catch (Exception Exc)
            {
                // Errors are shown in a message box, because no caller on this thread could handle
                // them.
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadFromXML :: " + Exc.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            finally
            {
                // Clearing the flag, unfreezing and clearing the status bar happen even after a
                // failed import.
                callaza_i_bThreadLoadFromXML = false;
                this.CALLAZA_p_SboForm.Freeze(false);
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        /* overenie ic dph */
        private void CALLAZA_m_OverenieICDPH()
        {
            try
            {
                // The confirmation text gets a line break in place of %par1%.
                this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_03");
                this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", "\r\n");

                // Answer 1 (Yes) starts the check; any other answer does nothing.
                if (this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                {
                    // Sets callaza_i_sboEPS and clears the progress items before the thread, which
                    // writes to them.
                    CALLAZA_m_InitItems();
                    // The check runs on its own STA thread so the button event can return.
                    System.Threading.Thread callaza_Thread = new System.Threading.Thread(new System.Threading.ThreadStart(CALLAZA_m_ThreadOverenieICDPH));
                    callaza_Thread.SetApartmentState(System.Threading.ApartmentState.STA);
                    callaza_Thread.Start();
                }
            }
            catch (Exception Exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_OverenieICDPH :: " + Exc.Message);
            }
        }

        /// <summary>
        /// Collects the unchecked partner VAT numbers, checks each one with the online VAT service,
        /// colours the cells, and reports the result. Clearing callaza_i_bThreadOverenieICDPH at
        /// any time stops the loops.
        /// </summary>
        private void CALLAZA_m_ThreadOverenieICDPH()
        {
            // Set before anything else; the close handler clears it to stop the loops below.
            this.callaza_i_bThreadOverenieICDPH = true;

            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"),
                   SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                // Check, import and export buttons are disabled during the check; only the finally
                // block re-enables them.
                this.CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = false;
                this.CALLAZA_p_Items["CALLAZA_BNXML"].CALLAZA_p_SboItem.Enabled = false;
                this.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;

                Int64 callaza_iProgressMaxValue     = 0;
                Int64 callaza_iProgressCurrentValue = 0;

                ArrayList callaza_alTempVatNo = new ArrayList();

                string callaza_sSekcia = "";
                string callaza_sTable = "";
                string callaza_sText = "";
                long callaza_sValue;

                string callaza_sOutputFile;
                // The result file is named from the reports directory, the form name and
                // "_ICDPH_", with "txt" passed to CALLAZA_m_SetPath.
                callaza_sOutputFile = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + this.CALLAZA_p_FormName + "_ICDPH_";
                callaza_sOutputFile = CALLAZA_p_Bussiness.CALLAZA_m_SetPath(callaza_sOutputFile, "txt");

                SAPbouiCOM.DataTable   callaza_clsDT;

                // Step 1 collects the distinct column 1 values that need checking from the
                // sections that carry a partner VAT number.
                for (int i = 0; i < this.callaza_i_dtSekcie.Rows.Count; i++)
                {
                    if (!this.callaza_i_bThreadOverenieICDPH)
                    {
                        break;
                    }

                    callaza_sSekcia = this.callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();
                    // A.1, A.2, B.1, B.2, C.1, C.2 and B.3.2 are the only sections checked and
                    // coloured.
                    switch(callaza_sSekcia)
                    {
                        case "A.1":
                        case "A.2":
                        case "B.1":
                        case "B.2":
                        case "C.1":
                        case "C.2":
                        case "B.3.2":
                        {
                            callaza_sTable = callaza_sSekcia.Replace(".", "");
                            if (this.callaza_i_bThreadOverenieICDPH)
                            {
                                callaza_clsDT = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_sTable);

                                callaza_sText = "";
                                for (int j = 0; j < callaza_clsDT.Rows.Count; j++)
                                {
                                    callaza_sText = callaza_clsDT.GetValue("1", j).ToString();
                                    if (callaza_sText != "")
                                    {
                                        /* skontrolovat len neoverene */
                                        if (!this.CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_sText) && !callaza_alTempVatNo.Contains(callaza_sText) && !callaza_sText.StartsWith("EU"))
                                        {
                                            // In B.3.2 a value that parses as a long integer is
                                            // skipped, so "12345678" is not queued but "SK123" is.
                                            // In other sections every value is queued.
                                            if (callaza_sSekcia != "B.3.2" || !long.TryParse(callaza_sText, out callaza_sValue))
                                            {
                                                // Values already found valid by an earlier check,
                                                // values already queued and values starting with
                                                // "EU" are never queued, so each number is sent at
                                                // most once per run.
                                                callaza_alTempVatNo.Add(callaza_sText);
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        }
                    }
                }

               // Step 2 sends each queued number to the VAT service.
               CALLAZA_VatService   callaza_clsVat = new CALLAZA_VatService();

               string           callaza_sVATRegistrationNumberCountry   = "";
               string           callaza_sVATRegistrationNumberCompany   = "";
               ArrayList        callaza_alVerifiedVATNo                 = new ArrayList();
               ArrayList        callaza_alUnverifiedVATNo               = new ArrayList();
               bool             callaza_bResultCheckVatService;

               // The progress maximum is the number of distinct queued values.
               callaza_iProgressMaxValue           = callaza_alTempVatNo.Count;
               callaza_iProgressCurrentValue       = 0;
               // CALLAZA_m_ProgressMessage needs callaza_i_sboEPS, which CALLAZA_m_OverenieICDPH
               // set before starting this thread.
               this.CALLAZA_m_ProgressMessage(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"));
               // The progress handler is attached only for this run and removed in the finally
               // block.
               this.callaza_Inserting += new callaza_InsertingEventHandler(CALLAZA_m_OnOverenieICDPH);

               
               foreach (object callaza_alItem in callaza_alTempVatNo)
               {
                   if (!this.callaza_i_bThreadOverenieICDPH)
                   {
                       break;
                   }

                   // A value longer than 2 characters is split into country and number, so
                   // "SK1234" gives "SK" and "1234". Shorter values are never sent and go to
                   // callaza_alVerifiedVATNo.
                   if (callaza_alItem.ToString().Length > 2)
                   {
                       callaza_sVATRegistrationNumberCountry = callaza_alItem.ToString().Substring(0, 2);
                       callaza_sVATRegistrationNumberCompany = callaza_alItem.ToString().Substring(2, callaza_alItem.ToString().Length - 2);

                       // The service reports any error text through the shared callaza_i_sErrMsg
                       // field.
                       callaza_bResultCheckVatService              = callaza_clsVat.m_CheckVatService(callaza_sVATRegistrationNumberCountry, callaza_sVATRegistrationNumberCompany, out this.callaza_i_sErrMsg);

                       if (callaza_bResultCheckVatService)
                       {
                           // Valid numbers are added to the add-on's list, which outlives this
                           // form, so later checks skip them.
                           this.CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Add(callaza_alItem);
                       }
                       else
                           if (this.callaza_i_sErrMsg != "")
                           {
                               // A false result with error text means the number could not be
                               // checked and goes to callaza_alUnverifiedVATNo.
                               callaza_alUnverifiedVATNo.Add(callaza_alItem);
                           }
                           else
                           {
                               // A false result without error text puts the number into
                               // callaza_alVerifiedVATNo, which the result file lists first.
                               callaza_alVerifiedVATNo.Add(callaza_alItem);
                           }
                   }
                   else
                   {
                     callaza_alVerifiedVATNo.Add(callaza_alItem);
                   }

                   // One progress event is raised per value, including the short ones.
                   callaza_iProgressCurrentValue = callaza_iProgressCurrentValue + 1;
                   CALLAZA_InsertingEventArgs callaza_Insert = new CALLAZA_InsertingEventArgs(callaza_iProgressMaxValue, callaza_iProgressCurrentValue);
                   this.CALLAZA_m_OnInserting(callaza_Insert);
               }
    
                Boolean callaza_bChybaICDPH = false;
                Boolean callaza_bUpozornenieICDPH = false;
                Boolean callaza_bCervenaDPH = false;

                // Step 3 colours the cells; the form is frozen only if the check was not stopped.
                if (this.callaza_i_bThreadOverenieICDPH)
                {
                    this.CALLAZA_p_SboForm.Freeze(true);
                }

                // Rows are coloured in the same sections as in step 1, using the outcome lists
                // built in step 2.
                for (int i = 0; i < this.callaza_i_dtSekcie.Rows.Count; i++)
                {
                    if (!this.callaza_i_bThreadOverenieICDPH)
                    {
                        break;
                    }

                    callaza_sSekcia = this.callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();

                    switch(callaza_sSekcia)
                    {
                        case "A.1":
                        case "A.2":
                        case "B.1":
                        case "B.2":
                        case "C.1":
                        case "C.2":
                        case "B.3.2":
                        {
                            callaza_sTable = callaza_sSekcia.Replace(".", "");
                            Grid callaza_clsGrid = (Grid)this.CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_sTable).Specific;
                            callaza_clsDT  = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_sTable);

                            callaza_sText           = "";
                            int callaza_iColor      = 0;
                            for (int j = 0; j < callaza_clsDT.Rows.Count; j++)
                            {
                                callaza_sText          = callaza_clsDT.GetValue("1", j).ToString();
                                if (callaza_sText != "")
                                {
                                    if (!this.callaza_i_bThreadOverenieICDPH)
                                    {
                                        break;
                                    }

                                    // A number in the add-on's valid list gets the font colour
                                    // computed from Color.Black and sets CALLAZA_bCervenaDPH.
                                    if (this.CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_sText))
                                    {
                                        callaza_bCervenaDPH = true;
                                        callaza_iColor      = Color.Black.R + (Color.Black.G) + (Color.Black.B);
                                        // The cell is addressed as row j + 1 and column 1 of the
                                        // grid.
                                        callaza_clsGrid.CommonSetting.SetCellFontColor(j + 1, 1, callaza_iColor);
                                    }
                                    else
                                    {
                                        // Values starting with "EU" were never checked and get a
                                        // fixed colour without setting any flag.
                                        if (callaza_sText.StartsWith("EU"))
                                        {
                                            callaza_iColor = 16711680;
                                            callaza_clsGrid.CommonSetting.SetCellFontColor(j + 1, 1, callaza_iColor);
                                        }
                                        else
                                        {
                                            // Numeric B.3.2 values were skipped in step 1 and get
                                            // the same fixed colour.
                                            if (callaza_sSekcia == "B.3.2" && long.TryParse(callaza_sText, out callaza_sValue))
                                            {
                                                callaza_iColor = 16711680;
                                                callaza_clsGrid.CommonSetting.SetCellFontColor(j + 1, 1, callaza_iColor);
                                            }
                                            else
                                            {
                                                // A number that could not be checked gets its own
                                                // colour and sets CALLAZA_bUpozornenieICDPH.
                                                if (callaza_alUnverifiedVATNo.Contains(callaza_sText))
                                                {
                                                    callaza_bUpozornenieICDPH  = true;
                                                    callaza_iColor           = 255 + (134 * 256) + (13 * 65536);
                                                    callaza_clsGrid.CommonSetting.SetCellFontColor(j + 1, 1, callaza_iColor);
                                                }
                                                else
                                                {
                                                    // Anything else was rejected or too short; it gets
                                                    // the colour computed from Color.Red and sets
                                                    // CALLAZA_bChybaICDPH.
                                                    callaza_bChybaICDPH  = true;
                                                    callaza_iColor           = Color.Red.R + (Color.Red.G) + (Color.Red.B);
                                                    callaza_clsGrid.CommonSetting.SetCellFontColor(j + 1, 1, callaza_iColor);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        }
                    }
                }

                // Only when every number found was valid does the user get the OK message "_02".
                // This needs CALLAZA_bCervenaDPH true, both other flags false and the check not
                // stopped.
                if (!callaza_bChybaICDPH & callaza_bCervenaDPH && this.callaza_i_bThreadOverenieICDPH && !callaza_bUpozornenieICDPH)
                {
                    this.CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_02"),1,CALLAZA_p_Bussiness.CALLAZA_p_MessageOK);
                }
                else
                    if (callaza_bChybaICDPH | callaza_bUpozornenieICDPH && this.callaza_i_bThreadOverenieICDPH)
                    {
                        this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_01");
                        if (callaza_bChybaICDPH)
                        {
                            this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par3%", CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_07"));
                        }
                        else
                        {
                            this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par3%", "");
                        }
                        if (callaza_bUpozornenieICDPH)
                        {
                            this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par4%", CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_08"));
                        }
                        else
                        {
                            this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par4%", "");
                        }
                        // %par1% becomes a line break and %par2% the result file path.
                        this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                        this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par2%", callaza_sOutputFile);

                        // On Yes, the rejected and unchecked lists are written to the file and
                        // Notepad is started; a failure to start Notepad is ignored.
                        if (this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                        {
                            this.CALLAZA_m_ZapisDoSuboruICDPH(callaza_sOutputFile, ref callaza_alVerifiedVATNo, ref callaza_alUnverifiedVATNo);
                            try
                            {
                                System.Diagnostics.Process.Start("notepad.exe",  "\"" + callaza_sOutputFile + "\"");
                            } 
                            catch
                            {
                            }
                        }
                        // The progress message is cleared only on this path.
                        this.CALLAZA_m_ProgressMessage("");
                    }
                    else
                        if (this.callaza_i_bThreadOverenieICDPH)
                        {
                            this.CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_06"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK);
                        }
            }
            catch (Exception Exc)
            {
                // Errors are shown in a message box, because no caller on this thread could handle
                // them.
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadOverenieICDPH :: " + Exc.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            finally
            {
                // Runs only when the check was not stopped by the close handler. It then
                // unfreezes, clears the flag and re-enables the buttons; the XML button follows
                // the parent's rounding setting, or is enabled when there is no parent.
                if (this.callaza_i_bThreadOverenieICDPH)
                {
                    this.CALLAZA_p_SboForm.Freeze(false);
                    this.callaza_i_bThreadOverenieICDPH   = false;
                    this.CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled   = true;
                    this.CALLAZA_p_Items["CALLAZA_BNXML"].CALLAZA_p_SboItem.Enabled  = true;
                    this.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled   = this.callaza_i_clsFDDPH21 != null ? this.callaza_i_clsFDDPH21.CALLAZA_p_Zaokruhlovanie : (this.callaza_i_clsFDDPH25 == null || this.callaza_i_clsFDDPH25.CALLAZA_p_Zaokruhlovanie);
                }

                this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_None);
                // Removing a new delegate for the same method detaches the handler added earlier,
                // so repeated checks do not stack handlers.
                this.callaza_Inserting -= new callaza_InsertingEventHandler(CALLAZA_m_OnOverenieICDPH);
            }
        }

        /// <summary>
        /// Resets the font of every non-empty column 1 cell to the colour computed from
        /// Color.Black, in the same sections the VAT check colours.
        /// </summary>
        private void CALLAZA_m_OdznacenieICDPH()
        {
            try
            {
                SAPbouiCOM.DataTable    callaza_clsDT;

                string              callaza_sSekcia     = "";
                string              callaza_sTable      = "";

                for (int i = 0; i < this.callaza_i_dtSekcie.Rows.Count; i++)
                {
                    callaza_sSekcia = this.callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();
                    switch(callaza_sSekcia)
                    {
                        case "A.1":
                        case "A.2":
                        case "B.1":
                        case "B.2":
                        case "C.1":
                        case "C.2":
                        case "B.3.2":
                        {
                            callaza_sTable = callaza_sSekcia.Replace(".", "");
                            Grid callaza_clsGrid = (Grid)this.CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_sTable).Specific;
                            callaza_clsDT = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_sTable);

                            int callaza_iColor = 0;
                            for (int j = 0; j < callaza_clsDT.Rows.Count; j++)
                            {
                                if (callaza_clsDT.GetValue("1", j).ToString() != "")
                                {
                                    callaza_iColor = (Color.Black.R) + (Color.Black.G) + (Color.Black.B);
                                    callaza_clsGrid.CommonSetting.SetCellFontColor(j + 1, 1, callaza_iColor);
                                }
                            }
                            break;
                        }
                    }
                }

            }
            catch (Exception Exc)
            {
                // Errors are rethrown with the form and method name; the import thread's catch
                // shows them.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_OdznacenieICDPH :: " + Exc.Message);
            }
        }

        /// <summary>
        /// Clears the progress message and bar before a new check. Its reference is also used later
        /// by CALLAZA_m_ProgressMessage, so this must run before that method.
        /// </summary>
        private void CALLAZA_m_InitItems()
        {
            try
            {
                // The edit text is cached here for CALLAZA_m_ProgressMessage.
                this.callaza_i_sboEPS = (EditText)this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Specific;
                this.callaza_i_sboEPS.String = "";
                // The progress bar is reset before each check.
                this.callaza_i_clsProgressBar.CALLAZA_m_Restore();
                // The bar's item value is cleared through the business layer.
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EPB", "");
            }
            catch(Exception Exc)
            {
                throw Exc;
            }
        }

        private void CALLAZA_m_OnOverenieICDPH(object sender, CALLAZA_InsertingEventArgs callaza_EventArgs)
        {
            try
            {
                // Copies both counts from the event into the bar and then redraws it.
                callaza_i_clsProgressBar.CALLAZA_p_ProgressMaxValue     = callaza_EventArgs.CALLAZA_p_InsertingProgressMaxValue;
                callaza_i_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_InsertingProgressCurrentValue;
                callaza_i_clsProgressBar.CALLAZA_m_Refresh();
            }
            catch (Exception Exc)
            {
                throw Exc;
            }
            finally
            {
                // Runs after every progress update; it clears only the local sender parameter and
                // forces a garbage collection each time.
                sender = null;
                System.GC.Collect();
            }
        }

        /// <summary>
        /// Requires CALLAZA_m_InitItems to have set callaza_i_sboEPS first.
        /// </summary>
        private void CALLAZA_m_ProgressMessage(string callaza_a_sMessage)
        {
            // Throws a NullReferenceException if CALLAZA_m_InitItems has not run yet.
            this.callaza_i_sboEPS.String = callaza_a_sMessage;
        }

        private void CALLAZA_m_ZapisDoSuboruICDPH(string callaza_a_sOutputFile, ref ArrayList callaza_a_alNeplatne, ref ArrayList callaza_a_alNeoverene)
        {
            StreamWriter        callaza_clsSW   = null;
            string              callaza_sLine;

            try
            {
                // The file is overwritten. Each list gets a header line only when it is not empty;
                // for example 2 rejected and 0 unchecked numbers give one header and 2 lines.
                callaza_clsSW = new StreamWriter(callaza_a_sOutputFile);

                if (callaza_a_alNeplatne.Count > 0)
                {
                    callaza_sLine = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_09");
                    callaza_clsSW.WriteLine(callaza_sLine);
                }
                // The first list holds the numbers the service rejected without error text, plus
                // the values too short to send.
                for (int i = 0; i < callaza_a_alNeplatne.Count; i++)
                {
                    callaza_sLine = callaza_a_alNeplatne[i].ToString();
                    callaza_clsSW.WriteLine(callaza_sLine);
                }
                if (callaza_a_alNeoverene.Count > 0)
                {
                    callaza_sLine = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_10");
                    callaza_clsSW.WriteLine(callaza_sLine);
                }
                // The second list holds the numbers whose check returned error text.
                for (int i = 0; i < callaza_a_alNeoverene.Count; i++)
                {
                    callaza_sLine = callaza_a_alNeoverene[i].ToString();
                    callaza_clsSW.WriteLine(callaza_sLine);
                }
            }
            catch (Exception Exc)
            {
                // Errors are rethrown with the method name, and the finally block still closes the
                // writer.
                throw new Exception("CALLAZA_m_ZapisDoSuboruICDPH :: " + Exc.Message);
            }
            finally
            {
                if (callaza_clsSW != null)
                {
                    callaza_clsSW.Close();
                }
            }
        }

        /// <summary>
        /// Raises callaza_Inserting only when a handler is attached.
        /// </summary>
        private void CALLAZA_m_OnInserting(CALLAZA_InsertingEventArgs callaza_EventArgs)
        {
            if (this.callaza_Inserting != null)
            {
                this.callaza_Inserting(this, callaza_EventArgs);
            }
        }

    }
}
