/*
 * Shows the statement sections A.1 to D.2 in one SAPbouiCOM grid each and fills them from a stored
 * procedure, taking the dates, timestamp, form number and template from whichever of three parent
 * forms opened it. The constructor builds the query text from an XML source. CALLAZA_m_LoadForm
 * then fills each section's data table, sizes, hides and aligns its columns, and registers the
 * total items that CALLAZA_m_PrepocetCelkom keeps in step. The focus and validate handlers share
 * callaza_i_dOldValue and callaza_i_bGridColCelkom, so each edited cell adjusts its total by the
 * difference. Export to XML, import from XML and VAT number verification each run on their own STA
 * thread, and their flags block or cancel the form close. Export first has to pass
 * CALLAZA_m_KontrolaHodnot. Closing runs the procedure with action "3".
 */
using System;
using System.IO;
using System.Data;
using System.Threading;
using System.Diagnostics;
using System.Collections;

using SAPbobsCOM;
using SAPbouiCOM;

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.VatService;
using CALLAZA.Base.ProgressBar;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Class CALLAZA_FDKVDPH17
    /// </summary>
    public class CALLAZA_FDKVDPH17 : CALLAZA_Form
    {
        #region "Properties"

        // Referencie
        CALLAZA_AddOn callaza_i_clsAddOn;
        // DataTable
        System.Data.DataTable callaza_i_dtSablonaKV;
        /// <summary>
        /// Holds one row per section, with a "Sekcia" column such as "A.1" or "B.3.2". The load,
        /// value check, import, verification and colour-reset loops all walk this table, so they
        /// expect it to be non-null.
        /// </summary>
        System.Data.DataTable callaza_i_dtSekcie;
        // Integer
        int callaza_i_iFormNumber;
        // Boolean
        bool callaza_i_bThreadSaveToXML;
        /// <summary>
        /// Set by the import thread while it works. Together with the export flag, it makes
        /// CALLAZA_m_FORM_CLOSE_BeforeActionTRUE refuse the close.
        /// </summary>
        bool callaza_i_bThreadLoadFromXML;
        /// <summary>
        /// Does two jobs. It marks that verification is running, and clearing it from the close
        /// handler is the signal the verification loops poll to stop.
        /// </summary>
        bool callaza_i_bThreadOverenieICDPH;
        // String
        string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// Set in CALLAZA_m_LoadForm from the add-on's templates directory and passed to the XML
        /// generator on export.
        /// </summary>
        string callaza_i_TemplateDphDir = "";
        /// <summary>
        /// Set in CALLAZA_m_LoadForm from the add-on's reports directory and passed as the output
        /// directory for the XML export.
        /// </summary>
        string callaza_i_OutputFdfDir = "";
        /// <summary>
        /// Copied from the parent form. It fills the "callaza_Znacka" placeholder of both procedure
        /// texts and is passed to the document list print.
        /// </summary>
        string callaza_i_sCasovaZnacka = "";
        /// <summary>
        /// Given to CALLAZA_Vykazy as its encoding before export. The class only ever assigns it
        /// this initial value.
        /// </summary>
        string callaza_i_sTypVystupu = "UTF8";
        // double
        double callaza_i_dOldValue;
        // Hashtable
        Hashtable callaza_i_htGrids = new Hashtable();
        /// <summary>
        /// Keys are total item UIDs such as "CALLAZA_EA15" and values are grid names such as "A1".
        /// callaza_i_htGrids above maps a grid name to the pane number its grid item sits on.
        /// CALLAZA_m_PrepocetCelkom uses both maps to find which totals belong to which grid.
        /// </summary>
        Hashtable callaza_i_htItemsCelkom = new Hashtable();
        // ArrayList
        ArrayList callaza_i_alGridDateColumns = new ArrayList();
        // Boolean
        bool callaza_i_bGridColCelkom;
        // String
        string callaza_i_sDatabazaSKUP = "";
        // Boolean
        bool callaza_i_bSkupinovaDPH;
        // ProgressBar
        CALLAZA_ProgressBar callaza_i_clsProgressBar;
        // Dokumenty bez "a"
        string callaza_i_sAkcia2 = "";
        // EditText
        SAPbouiCOM.EditText callaza_i_sboEPS;
        // ArrayList
        ArrayList callaza_i_alPovoleneMerneJednotky = new ArrayList();
        // Datumy
        string callaza_i_sDatumOd = "";
        /// <summary>
        /// End date copied from the parent. It is not put into the procedure text and is only
        /// passed to the document list print.
        /// </summary>
        string callaza_i_sDatumDo = "";
        /// <summary>
        /// Currency conversion setting from the parent, passed on to the document list print.
        /// </summary>
        string callaza_i_sPrepocetCM = "";
        /// <summary>
        /// Template from the parent, passed to the print as its template value.
        /// </summary>
        string callaza_i_sTemplateDPH = "";
        // String
        string callaza_i_sSelectSablonaKV = "";
        /// <summary>
        /// Query text for the section list, with the template code from the first query substituted
        /// in the constructor.
        /// </summary>
        string callaza_i_sSelectSekcie = "";
        /// <summary>
        /// Procedure call text that receives "DPH_KV" or "DPHCM_KV" as its procedure name. Its
        /// section, group database and action placeholders are filled per call, always on a copy,
        /// so the stored text stays reusable.
        /// </summary>
        string callaza_i_sSelectExecDPHKV = "";
        /// <summary>
        /// Settings query read in the constructor and handed, unchanged, to
        /// CALLAZA_m_SetItemsValuesFromRecord at load.
        /// </summary>
        string callaza_i_sSelectLVNastavenia = "";
        /// <summary>
        /// Same template as callaza_i_sSelectExecDPHKV but receives the "KV2" procedure name. No
        /// code in this class runs it.
        /// </summary>
        string callaza_i_sSelectExecDPHKV_H = "";
        // Boolean
        bool callaza_i_bDodatocnyKV;
        // CALLAZA Form
        CALLAZA_FDDPH12 callaza_i_clsFDDPH12;
        /// <summary>
        /// At most one of these three parent references is non-null. Every branch that reads parent
        /// data tests them in the order 12, 18, 20.
        /// </summary>
        CALLAZA_FDDPH18 callaza_i_clsFDDPH18;
        CALLAZA_FDDPH20 callaza_i_clsFDDPH20;


        #endregion // Properties

        #region "Events"

        /// <summary>
        /// Event for inserting documents
        /// </summary>
        public event callaza_InsertingEventHandler callaza_Inserting;

        #endregion // Events

        #region "Publics"

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="callaza_a_clsAddOn"></param> <summary>
        /// CALLAZA_AddOn
        /// </summary>
        /// <param name="callaza_a_sFormName"></param> <summary>
        /// Form name
        /// </summary>
        /// <param name="callaza_a_ParentObject"></param> <summary>
        /// Parent form
        /// </summary>
        public CALLAZA_FDKVDPH17(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Must come first, because CALLAZA_p_AddOn and CALLAZA_p_Bussiness read this field,
            // and every query lookup below goes through them.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // This must run before the queries below are built. It sets which parent reference is
            // non-null and fills the timestamp, form number and dates that the placeholders below
            // take.
            CALLAZA_m_SettingParentForms();

            // Query 1 of the form's SQL source file reads the template row. Its
            // "callaza_parameter" placeholder takes the parent's template.
            callaza_i_sSelectSablonaKV = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            // Only the parent form whose type matched in CALLAZA_m_SettingParentForms is non-null,
            // so at most one of these branches applies. With no matching parent the placeholder
            // stays unreplaced.
            if (callaza_i_clsFDDPH12 != null)
            {
                callaza_i_sSelectSablonaKV = callaza_i_sSelectSablonaKV.Replace("callaza_parameter", callaza_i_clsFDDPH12.CALLAZA_p_TemplateDPH);
            }
            else if (callaza_i_clsFDDPH18 != null)
            {
                callaza_i_sSelectSablonaKV = callaza_i_sSelectSablonaKV.Replace("callaza_parameter", callaza_i_clsFDDPH18.CALLAZA_p_TemplateDPH);
            }
            else if (callaza_i_clsFDDPH20 != null)
            {
                callaza_i_sSelectSablonaKV = callaza_i_sSelectSablonaKV.Replace("callaza_parameter", callaza_i_clsFDDPH20.CALLAZA_p_TemplateDPH);
            }
            // The row count decides the rest of the form's life. Exactly one row loads sections,
            // and any other count leaves the section table null and makes CALLAZA_m_LoadForm close
            // the form.
            callaza_i_dtSablonaKV = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSablonaKV);

            // Sections are loaded only when the template query returns exactly one row. Otherwise
            // callaza_i_dtSekcie stays null, and every loop over sections depends on it.
            if (callaza_i_dtSablonaKV.Rows.Count == 1)
            {
                // Query 2 lists the sections of the template whose code is in column U_CALLAZA_SAB
                // of the single template row.
                callaza_i_sSelectSekcie = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
                callaza_i_sSelectSekcie = callaza_i_sSelectSekcie.Replace("callaza_parameter", callaza_i_dtSablonaKV.Rows[0]["U_CALLAZA_SAB"].ToString());
                callaza_i_dtSekcie = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSekcie);
            }

            // Only part of the procedure call is filled here. Date, procedure name, section, group
            // database and action are replaced later, in CALLAZA_m_LoadForm or per call.
            callaza_i_sSelectExecDPHKV = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
            // The add-on prefix and code are joined without a separator. For example, prefix "P_"
            // and code "KV" put "P_KV" into the text.
            callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            // The timestamp and form number come from the parent, so each opened form passes its
            // own pair to the procedure.
            callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
            callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
            if (callaza_i_clsFDDPH12 != null)
            {
                // The template, the rounding flag as "Y" or "N", and the currency conversion
                // setting of the matching parent go into the call text.
                callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_Sablona", callaza_i_clsFDDPH12.CALLAZA_p_TemplateDPH);
                callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_ZaokSucty", callaza_i_clsFDDPH12.CALLAZA_p_Zaokruhlovanie ? "Y" : "N");
                callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_PrepocetFC", callaza_i_clsFDDPH12.CALLAZA_p_PrepocetCM);
            }
            else if (callaza_i_clsFDDPH18 != null)
            {
                callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_Sablona", callaza_i_clsFDDPH18.CALLAZA_p_TemplateDPH);
                callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_ZaokSucty", callaza_i_clsFDDPH18.CALLAZA_p_Zaokruhlovanie ? "Y" : "N");
                callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_PrepocetFC", callaza_i_clsFDDPH18.CALLAZA_p_PrepocetCM);
            }
            else if (callaza_i_clsFDDPH20 != null)
            {
                callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_Sablona", callaza_i_clsFDDPH20.CALLAZA_p_TemplateDPH);
                callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_ZaokSucty", callaza_i_clsFDDPH20.CALLAZA_p_Zaokruhlovanie ? "Y" : "N");
                callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_PrepocetFC", callaza_i_clsFDDPH20.CALLAZA_p_PrepocetCM);
            }

            // No placeholder is replaced in this query text.
            callaza_i_sSelectLVNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);

            // This is a second copy of the same template. It receives the "KV2" procedure name in
            // CALLAZA_m_LoadForm while the first copy receives "KV".
            callaza_i_sSelectExecDPHKV_H = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
            // Filled with the same values and in the same order as the first copy, so the two
            // texts differ only in the procedure name set at load.
            callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
            callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
            if (callaza_i_clsFDDPH12 != null)
            {
                callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_Sablona", callaza_i_clsFDDPH12.CALLAZA_p_TemplateDPH);
                callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_ZaokSucty", callaza_i_clsFDDPH12.CALLAZA_p_Zaokruhlovanie ? "Y" : "N");
                callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_PrepocetFC", callaza_i_clsFDDPH12.CALLAZA_p_PrepocetCM);
            }
            else if (callaza_i_clsFDDPH18 != null)
            {
                callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_Sablona", callaza_i_clsFDDPH18.CALLAZA_p_TemplateDPH);
                callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_ZaokSucty", callaza_i_clsFDDPH18.CALLAZA_p_Zaokruhlovanie ? "Y" : "N");
                callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_PrepocetFC", callaza_i_clsFDDPH18.CALLAZA_p_PrepocetCM);
            }
            else if (callaza_i_clsFDDPH20 != null)
            {
                callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_Sablona", callaza_i_clsFDDPH20.CALLAZA_p_TemplateDPH);
                callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_ZaokSucty", callaza_i_clsFDDPH20.CALLAZA_p_Zaokruhlovanie ? "Y" : "N");
                callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_PrepocetFC", callaza_i_clsFDDPH20.CALLAZA_p_PrepocetCM);
            }

            // Units of measure accepted in the unit column of sections A.2 and C.1. The check
            // compares whole strings with case, so "KG" would be rejected.
            callaza_i_alPovoleneMerneJednotky.Add("t");
            callaza_i_alPovoleneMerneJednotky.Add("kg");
            callaza_i_alPovoleneMerneJednotky.Add("m");
            callaza_i_alPovoleneMerneJednotky.Add("ks");
        }

        #endregion // Publics

        #region "Privates"

        /// <summary>
        /// Nastavenie atributov podla rodica
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            // Without a parent object all three references stay null and the dates, timestamp and
            // form number keep their defaults.
            if (this.CALLAZA_p_ParentObject != null)
            {
                // The match is on the exact full type name, so a type derived from one of these
                // classes falls to the default branch and sets nothing.
                switch (this.CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH12":
                        // Each branch keeps the typed parent and copies its form number,
                        // timestamp, date range, currency conversion and template into this form's
                        // fields.
                        callaza_i_clsFDDPH12 = (CALLAZA_FDDPH12)this.CALLAZA_p_ParentObject;
                        callaza_i_iFormNumber = callaza_i_clsFDDPH12.CALLAZA_p_FormNumber;
                        callaza_i_sCasovaZnacka = callaza_i_clsFDDPH12.CALLAZA_p_CasovaZnacka;
                        callaza_i_sDatumOd = callaza_i_clsFDDPH12.CALLAZA_p_DatumOd;
                        callaza_i_sDatumDo = callaza_i_clsFDDPH12.CALLAZA_p_DatumDo;
                        callaza_i_sPrepocetCM = callaza_i_clsFDDPH12.CALLAZA_p_PrepocetCM;
                        callaza_i_sTemplateDPH = callaza_i_clsFDDPH12.CALLAZA_p_TemplateDPH;
                        // "0" is appended to the action code "2" when the statement is
                        // supplementary, so sections load with action "20" instead of "2".
                        this.callaza_i_sAkcia2 = this.callaza_i_clsFDDPH12.CALLAZA_p_DodatocnyKV ? "0" : "";
                        break;
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH18":
                        // Same copying as the first branch, for the second parent type.
                        callaza_i_clsFDDPH18 = (CALLAZA_FDDPH18)this.CALLAZA_p_ParentObject;
                        callaza_i_iFormNumber = callaza_i_clsFDDPH18.CALLAZA_p_FormNumber;
                        callaza_i_sCasovaZnacka = callaza_i_clsFDDPH18.CALLAZA_p_CasovaZnacka;
                        callaza_i_sDatumOd = callaza_i_clsFDDPH18.CALLAZA_p_DatumOd;
                        callaza_i_sDatumDo = callaza_i_clsFDDPH18.CALLAZA_p_DatumDo;
                        callaza_i_sPrepocetCM = callaza_i_clsFDDPH18.CALLAZA_p_PrepocetCM;
                        callaza_i_sTemplateDPH = callaza_i_clsFDDPH18.CALLAZA_p_TemplateDPH;
                        this.callaza_i_sAkcia2 = this.callaza_i_clsFDDPH18.CALLAZA_p_DodatocnyKV ? "0" : "";
                        break;
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH20":
                        // Same copying as the first branch, for the third parent type.
                        callaza_i_clsFDDPH20 = (CALLAZA_FDDPH20)this.CALLAZA_p_ParentObject;
                        callaza_i_iFormNumber = callaza_i_clsFDDPH20.CALLAZA_p_FormNumber;
                        callaza_i_sCasovaZnacka = callaza_i_clsFDDPH20.CALLAZA_p_CasovaZnacka;
                        callaza_i_sDatumOd = callaza_i_clsFDDPH20.CALLAZA_p_DatumOd;
                        callaza_i_sDatumDo = callaza_i_clsFDDPH20.CALLAZA_p_DatumDo;
                        callaza_i_sPrepocetCM = callaza_i_clsFDDPH20.CALLAZA_p_PrepocetCM;
                        callaza_i_sTemplateDPH = callaza_i_clsFDDPH20.CALLAZA_p_TemplateDPH;
                        this.callaza_i_sAkcia2 = this.callaza_i_clsFDDPH20.CALLAZA_p_DodatocnyKV ? "0" : "";
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion // Privates

        #region "CALLAZA_p_Props"

        /// <summary>
        /// CALLAZA_p_AddOn
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            // Returns the add-on passed to the constructor. It is null only while the constructor
            // has not yet stored it.
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// CALLAZA_p_Bussiness
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Read through the add-on on every access, so the business object is always the
            // add-on's current one.
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// Nazov firmy
        /// </summary>
        public string CALLAZA_p_NazovFirmy
        {
            // The company name is read from the form's own item, which CALLAZA_m_LoadForm copied
            // from the parent. It is used for the document list print.
            get { return CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value; }
        }

        /// <summary>
        /// Adresa
        /// </summary>
        public string CALLAZA_p_Adresa
        {
            // The address is built as street, space, number, comma, space, postcode, space, city.
            // Empty parts still leave their separators.
            get { return CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + "," + " " + CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value; }
        }

        #endregion // CALLAZA_p_Props

        #region "CALLAZA_FormEvents"

        /// <summary>
        /// CALLAZA_m_FormLoadEvent
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The grids, totals and items are filled before the base load handler runs.
            this.CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// CALLAZA_m_FORM_CLOSE_BeforeActionFALSE
        /// </summary>
        /// <param name="pVal"></param> 
        /// <param name="BubbleEvent"></param>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // On close the procedure runs with action "3" and an empty section for the current
            // company database. For group VAT it runs once more with the group database.
            string callaza_lc_sSelect = callaza_i_sSelectExecDPHKV.Replace("callaza_DatabazaSKUP", (callaza_i_bSkupinovaDPH ? CALLAZA_p_SboCompany.CompanyDB : ""));
            // With the section emptied and action "3", this first call covers the whole statement.
            // The group database is the company database only when group VAT is on.
            callaza_lc_sSelect = callaza_lc_sSelect.Replace("callaza_Sekcia", "");
            // The returned table is not used. The call is made only for what the procedure does
            // with action "3".
            CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_lc_sSelect.Replace("callaza_Akcia", "3"));

            if (callaza_i_bSkupinovaDPH)
            {
                // The section placeholder is not cleared in this copy, so the second call receives
                // the literal placeholder text.
                callaza_lc_sSelect = callaza_i_sSelectExecDPHKV.Replace("callaza_DatabazaSKUP", callaza_i_sDatabazaSKUP);
                CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_lc_sSelect.Replace("callaza_Akcia", "3"));
            }
            // The base handler runs after the cleanup calls and sets BubbleEvent.
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
 
        /// <summary>
        /// CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="BubbleEvent"></param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Errors from pane switching or help are shown in a message box and do not stop the
            // event.
            try
            {
                // Each folder button shows its own pane. Pane numbers 2 to 9 follow section order
                // A.1 to D, and grids record their pane in callaza_i_htGrids.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FUVOD":
                        // Pane 1 is the introduction pane, where CALLAZA_m_LoadForm also leaves
                        // the form.
                        CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FA1":
                        CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                    case "CALLAZA_FA2":
                        CALLAZA_p_SboForm.PaneLevel = 3;
                        break;
                    case "CALLAZA_FB1":
                        CALLAZA_p_SboForm.PaneLevel = 4;
                        break;
                    case "CALLAZA_FB2":
                        CALLAZA_p_SboForm.PaneLevel = 5;
                        break;
                    case "CALLAZA_FB3":
                        CALLAZA_p_SboForm.PaneLevel = 6;
                        break;
                    case "CALLAZA_FC1":
                        CALLAZA_p_SboForm.PaneLevel = 7;
                        break;
                    case "CALLAZA_FC2":
                        CALLAZA_p_SboForm.PaneLevel = 8;
                        break;
                    case "CALLAZA_FD":
                        CALLAZA_p_SboForm.PaneLevel = 9;
                        break;
                    default: break;
                }

                // Any item whose UID contains "CALLAZA_BH" opens help, so new help buttons need
                // only that prefix.
                if (pVal.ItemUID.IndexOf("CALLAZA_BH") != -1)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetHelp(this.CALLAZA_p_FormName, pVal.ItemUID);
                }
            }
            catch (Exception ex)
            {
                // The message is shown through the add-on's application object.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message);
            }
            finally
            {
                // In finally so the base handler always runs and assigns BubbleEvent, even after
                // an error.
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="BubbleEvent"></param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // These actions run after the press is handled. Each button maps to one action, and
            // other items only reach the base handler.
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BXML":
                    // Export starts only when the value check passes, or when the user chooses to
                    // continue past non-blocking errors.
                    if (!CALLAZA_m_KontrolaHodnot())
                    {
                        break;
                    }
                    // Starts the export thread and returns at once. The thread sets its own busy
                    // flag once it starts.
                    CALLAZA_m_SaveToXML();
                    break;
                case "CALLAZA_BZD":
                    // The document list print runs synchronously on the event thread.
                    CALLAZA_m_PrintZoznamDokladov();
                    break;
                case "CALLAZA_BNXML":
                    // Freezes the form and starts the import thread, which unfreezes it when done.
                    CALLAZA_m_LoadFromXML();
                    break;
                case "CALLAZA_BOIC":
                    // Asks for confirmation first. Only a Yes starts the verification thread.
                    CALLAZA_m_OverenieICDPH();
                    break;
                default: break;
            }
            // Reached for every item, including after a failed value check, so the base handler
            // always sees the press.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// CALLAZA_m_FORM_CLOSE_BeforeActionTRUE
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="BubbleEvent"></param>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Closing is refused while an export or import thread runs, because those threads
            // still use the form.
            BubbleEvent = true;
            try
            {
                // Either flag is enough to cancel the close. The user has to wait for the thread
                // to clear it.
                if (this.callaza_i_bThreadSaveToXML || this.callaza_i_bThreadLoadFromXML)
                {
                    BubbleEvent = false;
                    return;
                }
                else if (this.callaza_i_bThreadOverenieICDPH)
                {
                    // A running verification thread is cancelled by clearing its flag. Its loops
                    // test the flag and stop, and the close goes ahead.
                    this.callaza_i_bThreadOverenieICDPH = false;
                }
            }
            catch
            {
            }
            // BubbleEvent is false only on the refused-close path, which has already returned, so
            // the base handler runs in every other case.
            if (BubbleEvent)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// CALLAZA_m_MENU_CLICK_BeforeActionTRUE
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="BubbleEvent"></param>
        protected override void CALLAZA_m_MENU_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            // Menu events from the form with UID "1300" are swallowed and not passed to the base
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
        /// Stores the cell value when a grid cell that feeds a total gets focus, so validation can
        /// subtract it from the total.
        /// </summary>
        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Only grid items are considered. Their UIDs start with "CALLAZA_G" followed by the
            // grid name, for example "CALLAZA_GA1".
            if (pVal.ItemUID.StartsWith("CALLAZA_G"))
            {
                callaza_i_dOldValue = 0;
                // A grid "CALLAZA_GA1" plus column "5" maps to total item "CALLAZA_EA15". Only
                // cells that have such a registered total are tracked.
                if (callaza_i_htItemsCelkom.ContainsKey(pVal.ItemUID.Replace("CALLAZA_G", "CALLAZA_E") + pVal.ColUID.ToString()))
                {
                    // The data table name is the grid UID without "CALLAZA_G", so "CALLAZA_GA1"
                    // reads table "A1". The cell text is parsed with double.Parse in the current
                    // culture.
                    callaza_i_dOldValue = double.Parse(CALLAZA_p_SboForm.DataSources.DataTables.Item(pVal.ItemUID.Replace("CALLAZA_G", "")).GetValue(pVal.ColUID, pVal.Row).ToString());
                }
            }
            // The base handler runs whether or not a value was stored.
            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Decides before validation whether the cell feeds a total, and refuses an empty value in
        /// a date column.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            // This flag carries the decision to the after-validation handler. It is reset on every
            // validation so a stale value cannot trigger a recount.
            callaza_i_bGridColCelkom = false;

            // Non-grid items skip both the total and the date checks.
            if (pVal.ItemUID.StartsWith("CALLAZA_G"))
            {
                // Checked first, so a total column that is also a date column never reaches the
                // date check.
                if (callaza_i_htItemsCelkom.ContainsKey(pVal.ItemUID.Replace("CALLAZA_G", "CALLAZA_E") + pVal.ColUID.ToString()))
                {
                    callaza_i_bGridColCelkom = true;
                }
                else if (callaza_i_alGridDateColumns.Contains(pVal.ItemUID + pVal.ColUID.ToString()))
                {
                    // Date columns are registered during load. A null date cancels the edit and
                    // shows a message.
                    if (CALLAZA_p_SboForm.DataSources.DataTables.Item(pVal.ItemUID.Replace("CALLAZA_G", "")).GetValue(pVal.ColUID, pVal.Row) == null)
                    {
                        BubbleEvent = false;
                        CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_VALIDATE_BeforeActionTRUE_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
                    }
                }
            }

            // A refused empty date stops here, and the base validate handler does not run.
            if (BubbleEvent)
            {
                base.CALLAZA_m_VALIDATE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// After a successful change to a tracked cell, the total is adjusted by the difference
        /// between the old and new value.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // The total is adjusted only for grid cells that CALLAZA_m_VALIDATE_BeforeActionTRUE
            // flagged as feeding a total.
            if (pVal.ItemUID.StartsWith("CALLAZA_G"))
            {
                if (callaza_i_bGridColCelkom)
                {
                    // Nothing changes the total when the cell was left unchanged or the validation
                    // failed.
                    if (pVal.ItemChanged && pVal.ActionSuccess)
                    {
                        // The current pane and the grid name are passed. With a grid name given,
                        // CALLAZA_m_PrepocetCelkom ignores the pane.
                        CALLAZA_m_PrepocetCelkom(CALLAZA_p_SboForm.PaneLevel.ToString(), pVal.ItemUID.Replace("CALLAZA_G", ""), pVal.ColUID, pVal.Row, callaza_i_dOldValue);
                        // The old value is reset once used, so a second validation without a new
                        // focus starts from 0.
                        callaza_i_dOldValue = 0;
                    }
                }
            }
            // The base handler runs for every item, tracked or not.
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion // CALLAZA_FormEvents

        #region "CALLAZA_FormLoad"

        /// <summary>
        /// CALLAZA_m_LoadForm
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            // Cleared on any section failure. The finally block then closes the form instead of
            // leaving grids half loaded.
            bool callaza_lv_bOK = true;

            try
            {
                // The six toolbar switches are all turned off while this form is active.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // Pane 1 is the introduction, so the form always opens there.
                CALLAZA_p_SboForm.PaneLevel = 1;

                // The progress bar draws in item "CALLAZA_EPB". The verification thread later
                // restores and refreshes it.
                this.callaza_i_clsProgressBar = new CALLAZA_ProgressBar(this.CALLAZA_p_SboForm, "CALLAZA_EPB");

                // Nastavenie policok pomocou databanzovych funkcii
                CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(callaza_i_sSelectLVNastavenia);

                // The section table is only filled when the template query returned exactly one
                // row; otherwise the form is closed without reading the template.
                if (callaza_i_dtSekcie == null)
                {
                    callaza_lv_bOK = false;
                    // The message shows how many template rows the query returned. With zero or
                    // more than one row the form then closes through the finally block.
                    CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: U_CALLAZA_SAB rows = " + callaza_i_dtSablonaKV.Rows.Count.ToString(), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                    // The return still runs the finally block, which closes the form because the
                    // flag is false.
                    return;
                }
                // Parametre
                CALLAZA_p_Items["CALLAZA_EDPH@"].CALLAZA_p_Value = callaza_i_dtSablonaKV.Rows[0]["U_CALLAZA_SAB"].ToString();
                CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_dtSablonaKV.Rows[0]["U_CALLAZA_KSAB"].ToString();
                SAPbouiCOM.Grid sboGrid;
                string callaza_lc_sMenaSablony = "";
                // Starts as true, so with no matching parent the XML export button stays enabled.
                bool callaza_lc_Zaokruhlovanie = true;
                // The header items come from the parent's items of the same UID, so a parent
                // lacking one of these UIDs makes the whole load fail.
                if (callaza_i_clsFDDPH12 != null)
                {
                    CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_ECN2"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ECN2"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
                    // Only the DPH12 parent provides a separate phone prefix, which is joined to
                    // the number here.
                    CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EPTEL"].CALLAZA_p_Value + callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value;
                    // The parent's group database decides later whether the group VAT checkbox is
                    // shown. Close also passes it as the group database.
                    callaza_i_sDatabazaSKUP = callaza_i_clsFDDPH12.CALLAZA_p_DatabazaSKUP;

                    // The template currency is compared with the local currency below to choose
                    // the procedure family.
                    callaza_lc_sMenaSablony = callaza_i_clsFDDPH12.CALLAZA_p_MenaSablony;
                    callaza_lc_Zaokruhlovanie = callaza_i_clsFDDPH12.CALLAZA_p_Zaokruhlovanie;
                }
                else if (callaza_i_clsFDDPH18 != null)
                {
                    // The second and third parents also supply an e-mail item, and their phone is
                    // copied without a prefix.
                    CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value = callaza_i_clsFDDPH18.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value = callaza_i_clsFDDPH18.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value = callaza_i_clsFDDPH18.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value = callaza_i_clsFDDPH18.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value = callaza_i_clsFDDPH18.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value = callaza_i_clsFDDPH18.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value = callaza_i_clsFDDPH18.CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_ECN2"].CALLAZA_p_Value = callaza_i_clsFDDPH18.CALLAZA_p_Items["CALLAZA_ECN2"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value = callaza_i_clsFDDPH18.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value = callaza_i_clsFDDPH18.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value = callaza_i_clsFDDPH18.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value = callaza_i_clsFDDPH18.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value = callaza_i_clsFDDPH18.CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value = callaza_i_clsFDDPH18.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value;
                    callaza_i_sDatabazaSKUP = callaza_i_clsFDDPH18.CALLAZA_p_DatabazaSKUP;
                    CALLAZA_p_Items["CALLAZA_EMAIL"].CALLAZA_p_Value = callaza_i_clsFDDPH18.CALLAZA_p_Items["CALLAZA_EMAIL"].CALLAZA_p_Value;

                    callaza_lc_sMenaSablony = callaza_i_clsFDDPH18.CALLAZA_p_MenaSablony;
                    callaza_lc_Zaokruhlovanie = callaza_i_clsFDDPH18.CALLAZA_p_Zaokruhlovanie;
                }
                else if (callaza_i_clsFDDPH20 != null)
                {
                    CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value = callaza_i_clsFDDPH20.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value = callaza_i_clsFDDPH20.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value = callaza_i_clsFDDPH20.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value = callaza_i_clsFDDPH20.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value = callaza_i_clsFDDPH20.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value = callaza_i_clsFDDPH20.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value = callaza_i_clsFDDPH20.CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_ECN2"].CALLAZA_p_Value = callaza_i_clsFDDPH20.CALLAZA_p_Items["CALLAZA_ECN2"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value = callaza_i_clsFDDPH20.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value = callaza_i_clsFDDPH20.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value = callaza_i_clsFDDPH20.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value = callaza_i_clsFDDPH20.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value = callaza_i_clsFDDPH20.CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value = callaza_i_clsFDDPH20.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value;
                    callaza_i_sDatabazaSKUP = callaza_i_clsFDDPH20.CALLAZA_p_DatabazaSKUP;
                    CALLAZA_p_Items["CALLAZA_EMAIL"].CALLAZA_p_Value = callaza_i_clsFDDPH20.CALLAZA_p_Items["CALLAZA_EMAIL"].CALLAZA_p_Value;

                    callaza_lc_sMenaSablony = callaza_i_clsFDDPH20.CALLAZA_p_MenaSablony;
                    callaza_lc_Zaokruhlovanie = callaza_i_clsFDDPH20.CALLAZA_p_Zaokruhlovanie;
                }
                // Group VAT is on only for the exact value "Y". It decides whether DB columns are
                // shown and whether the close cleanup runs twice.
                if (CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value == "Y")
                {
                    callaza_i_bSkupinovaDPH = true;
                }
                else
                {
                    callaza_i_bSkupinovaDPH = false;
                }
                // Only the start date is put into the procedure text, after conversion from the
                // SAP date format to the SQL form for this company.
                this.callaza_i_sSelectExecDPHKV = this.callaza_i_sSelectExecDPHKV.Replace("callaza_DatumOd", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(this.callaza_i_sDatumOd, "", CALLAZA_p_AddOn.CALLAZA_p_SboCompany));
                this.callaza_i_sSelectExecDPHKV_H = this.callaza_i_sSelectExecDPHKV_H.Replace("callaza_DatumOd", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(this.callaza_i_sDatumOd, "", CALLAZA_p_AddOn.CALLAZA_p_SboCompany));
                // Templates in local currency use the "DPH_KV"/"DPH_KV2" procedures. Any other
                // currency uses "DPHCM_KV"/"DPHCM_KV2" and always hides the group VAT checkbox.
                if (callaza_lc_sMenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    this.callaza_i_sSelectExecDPHKV = this.callaza_i_sSelectExecDPHKV.Replace("callazaProcName", "DPH_KV");
                    this.callaza_i_sSelectExecDPHKV_H = this.callaza_i_sSelectExecDPHKV_H.Replace("callazaProcName", "DPH_KV2");
                    if (callaza_i_bSkupinovaDPH)
                    {
                        // With group VAT the document list is disabled.
                        CALLAZA_m_SwitchItemEnable("CALLAZA_BZD", false);
                    }
                    else
                    {
                        // The group checkbox is hidden only when the parent gives no group
                        // database.
                        if (callaza_i_sDatabazaSKUP == "")
                        {
                            CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                        }
                    }
                }
                else
                {
                    this.callaza_i_sSelectExecDPHKV = this.callaza_i_sSelectExecDPHKV.Replace("callazaProcName", "DPHCM_KV");
                    this.callaza_i_sSelectExecDPHKV_H = this.callaza_i_sSelectExecDPHKV_H.Replace("callazaProcName", "DPHCM_KV2");
                    CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                }
                // The template and report directories come from the add-on and are read here once,
                // at load.
                this.callaza_i_TemplateDphDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                this.callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                // Without rounding the XML export button is disabled, also after the
                // verification thread ends.
                if (!callaza_lc_Zaokruhlovanie)
                {
                    // The export button goes through the item wrapper's SBO item, so the form
                    // shows it disabled from load on.
                    CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                }

                // Work variables reused for every section and every column in the loops below.
                string callaza_lc_sakcia = "";
                string callaza_lc_grid = "";
                SAPbouiCOM.Item callaza_item;
                string callaza_lc_sSelect;
                string callaza_lc_itemName = "";
                string callaza_lc_itemName2 = "";
                string sboEditUniqueID;
                GridColumn sboGridCol;
                SAPbouiCOM.BoFieldsType callaza_lc_dataType;

                // Section "A.1" becomes grid and data table "A1", item "CALLAZA_GA1". Every
                // section from the template must have a matching grid item on the form, or the
                // whole load stops.
                for (int i = 0; i < callaza_i_dtSekcie.Rows.Count; i++)
                {
                    // The section name such as "A.1" gives grid name "A1" and grid item
                    // "CALLAZA_GA1". The same name is the data table UID.
                    callaza_lc_sakcia = callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();
                    callaza_lc_grid = callaza_lc_sakcia.Replace(".", "");
                    // Each section works on a fresh copy of the stored call text, so the stored
                    // text keeps its placeholders for the next section and for close.
                    callaza_lc_sSelect = callaza_i_sSelectExecDPHKV.Replace("callaza_Sekcia", callaza_lc_sakcia);
                    callaza_lc_sSelect = callaza_lc_sSelect.Replace("callaza_DatabazaSKUP", "");
                    // Action "2", or "20" for supplementary, loads section rows. No group database
                    // is passed, so grids always show the current company's rows.
                    callaza_lc_sSelect = callaza_lc_sSelect.Replace("callaza_Akcia", "2" + callaza_i_sAkcia2);
                    // Items.Item throws when the grid item is missing. The outer catch then shows
                    // the message and stops the load.
                    callaza_item = CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_lc_grid);
                    // Maps the grid name to its pane so CALLAZA_m_PrepocetCelkom can find all
                    // grids on a pane. A duplicate section name throws here and stops the load.
                    callaza_i_htGrids.Add(callaza_lc_grid, callaza_item.FromPane);
                    sboGrid = (SAPbouiCOM.Grid)callaza_item.Specific;
                    // Adding a data table whose UID already exists throws, so this loop can run
                    // only once per form instance.
                    CALLAZA_p_SboForm.DataSources.DataTables.Add(callaza_lc_grid);
                    try
                    {
                        // The procedure result defines the data table's columns and rows. The grid
                        // is bound to the table only after the query succeeds.
                        CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_lc_grid).ExecuteQuery(callaza_lc_sSelect);
                        sboGrid.DataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_lc_grid);
                        // A row whose last column reads "null" is a placeholder from the procedure
                        // and is removed, so an empty section shows no rows.
                        if (sboGrid.DataTable.GetValue(sboGrid.Columns.Count - 1, 0).ToString() == "null")
                        {
                            sboGrid.DataTable.Rows.Remove(0);
                        }

                        // Columns are looked up by UID. The section's column UIDs, such as "1",
                        // "2", "P" and "UZ", have to match label and total item names on the form.
                        for (int j = 0; j < sboGrid.Columns.Count; j++)
                        {
                            // Each column has its own try, so a failure in one column leaves that
                            // column as it is and the next column is still set up.
                            try
                            {
                                sboGridCol = sboGrid.Columns.Item(j);
                                sboEditUniqueID = sboGridCol.UniqueID;
                                // Columns "P" and "UZ" share header labels across sections. Only
                                // D.2 has its own, with the "D2" suffix.
                                if (sboEditUniqueID == "P")
                                {
                                    if (callaza_lc_sakcia != "D.2")
                                    {
                                        // "CALLAZA_RP" is one shared label for the "P" column of
                                        // every section except D.2.
                                        callaza_lc_itemName = "CALLAZA_RP";
                                    }
                                    else
                                    {
                                        callaza_lc_itemName = "CALLAZA_RPD2";
                                    }
                                }
                                else if (sboEditUniqueID == "UZ")
                                {
                                    if (callaza_lc_sakcia != "D.2")
                                    {
                                        // "CALLAZA_RUZ" is one shared label for the "UZ" column of
                                        // every section except D.2.
                                        callaza_lc_itemName = "CALLAZA_RUZ";
                                    }
                                    else
                                    {
                                        callaza_lc_itemName = "CALLAZA_RUZD2";
                                    }
                                    // "UZ" links to object type "30" in all sections except B.3.1,
                                    // D.1 and D.2.
                                    if (callaza_lc_sakcia != "B.3.1" && callaza_lc_sakcia != "D.1" && callaza_lc_sakcia != "D.2")
                                    {
                                        ((SAPbouiCOM.EditTextColumn)sboGridCol).LinkedObjectType = "30";
                                    }
                                }
                                else
                                {
                                    // Other columns use a label named after grid and column, e.g.
                                    // "CALLAZA_RA15".
                                    callaza_lc_itemName = "CALLAZA_R" + callaza_lc_grid + sboEditUniqueID;
                                    // The empty catch below ignores a failed registration. A
                                    // duplicate key makes Hashtable.Add throw, so the first
                                    // registration stays.
                                    try
                                    {
                                        // Registers the total edit item, e.g. "CALLAZA_EA15"
                                        // mapped to "A1". Only columns that have such an item are
                                        // summed.
                                        if (CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_E" + callaza_lc_grid + sboEditUniqueID))
                                        {
                                            // The key is the form item's own UniqueID, which the
                                            // validate and focus handlers rebuild from the grid
                                            // and column UIDs.
                                            callaza_lc_itemName2 = CALLAZA_p_SboForm.Items.Item("CALLAZA_E" + callaza_lc_grid + sboEditUniqueID).UniqueID;
                                            callaza_i_htItemsCelkom.Add(callaza_lc_itemName2, callaza_lc_grid);
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }

                                // Column width comes from its header label minus 1. A column with
                                // no label is hidden, so the label set on the form controls which
                                // columns appear.
                                if (sboEditUniqueID != "DB" && sboEditUniqueID != "UZDB")
                                {
                                    try
                                    {
                                        // For example, a label 81 wide makes the column 80 wide.
                                        // Items.Item throws for a missing label, which leads to
                                        // the hide below.
                                        sboGridCol.Width = CALLAZA_p_SboForm.Items.Item(callaza_lc_itemName).Width - 1;
                                    }
                                    catch
                                    {
                                        // A column hidden here stays in the data table, so totals,
                                        // checks and export still see its values.
                                        sboGridCol.Visible = false;
                                    }
                                }
                                else
                                {
                                    // DB and UZDB columns are shown only for group VAT.
                                    if (!callaza_i_bSkupinovaDPH)
                                    {
                                        // With group VAT on, DB and UZDB keep their default width,
                                        // since no label is looked up for them.
                                        sboGridCol.Visible = false;
                                    }
                                }

                                // The type comes from the data table column, which the procedure
                                // result defined.
                                callaza_lc_dataType = sboGrid.DataTable.Columns.Item(sboEditUniqueID).Type;
                                // Every type other than text, alphanumeric, date and long text is
                                // right-aligned.
                                if (callaza_lc_dataType != SAPbouiCOM.BoFieldsType.ft_Text && callaza_lc_dataType != SAPbouiCOM.BoFieldsType.ft_AlphaNumeric && callaza_lc_dataType != SAPbouiCOM.BoFieldsType.ft_Date && callaza_lc_dataType != SAPbouiCOM.BoFieldsType.ft_LongText)
                                {
                                    // Numeric column types, for example prices and amounts, end up
                                    // right-aligned.
                                    sboGridCol.RightJustified = true;
                                }

                                // Date columns are recorded so validation can refuse empty dates.
                                if (callaza_lc_dataType == SAPbouiCOM.BoFieldsType.ft_Date)
                                {
                                    // The key is grid UID plus column UID, for example
                                    // "CALLAZA_GA13", the same form
                                    // CALLAZA_m_VALIDATE_BeforeActionTRUE builds.
                                    this.callaza_i_alGridDateColumns.Add("CALLAZA_G" + callaza_lc_grid + sboEditUniqueID);
                                }
                            }
                            catch
                            {
                            }
                        }
                        // A row of -1 and an empty column recompute every registered total of this
                        // grid from zero.
                        this.CALLAZA_m_PrepocetCelkom(callaza_item.FromPane.ToString(), callaza_lc_grid, "", -1, 0);
                    }
                    catch (Exception e)
                    {
                        // Clearing the flag makes the finally block close the form after the
                        // message.
                        callaza_lv_bOK = false;
                        // Sections before the failing one are already loaded and bound when the
                        // form closes.
                        CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm" + " :: " + e.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
                        // The first failing section stops loading of the rest.
                        break;
                    }
                }
                // The supplementary flag comes from the parent. The constructor already derived
                // the action suffix from it.
                if (callaza_i_clsFDDPH12 != null)
                {
                    this.callaza_i_bDodatocnyKV = callaza_i_clsFDDPH12.CALLAZA_p_DodatocnyKV;
                }
                else if (callaza_i_clsFDDPH18 != null)
                {
                    this.callaza_i_bDodatocnyKV = callaza_i_clsFDDPH18.CALLAZA_p_DodatocnyKV;
                }
                else if (callaza_i_clsFDDPH20 != null)
                {
                    this.callaza_i_bDodatocnyKV = callaza_i_clsFDDPH20.CALLAZA_p_DodatocnyKV;
                }
                // A supplementary statement locks the statement-type options.
                if (this.callaza_i_bDodatocnyKV)
                {
                    // The three statement-type option items are disabled so the user cannot change
                    // the type of a supplementary statement.
                    CALLAZA_m_SwitchItemEnable("CALLAZA_ODPR", false);
                    CALLAZA_m_SwitchItemEnable("CALLAZA_ODPO", false);
                    CALLAZA_m_SwitchItemEnable("CALLAZA_ODPD", false);
                }
            }
            catch (Exception e)
            {
                // Wrapped with the form and method name. The finally block still runs first, so a
                // flag cleared earlier closes the form before the exception leaves.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm" + " :: " + e.Message);
            }
            finally
            {
                if (!callaza_lv_bOK)
                {
                    // Reached after a missing section table or a failed section.
                    CALLAZA_p_SboForm.Close();
                }
            }
        }

        #endregion // CALLAZA_FormLoad
        
        #region "callaza_m_SaveToXML"

        /// <summary>
        /// callaza_m_SaveToXML
        /// </summary>
        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                // The thread gets the STA apartment state before start.
                System.Threading.Thread callaza_lv_thrThreadEvents;
                callaza_lv_thrThreadEvents = new Thread(CALLAZA_m_ThreadSaveToXML);
                callaza_lv_thrThreadEvents.SetApartmentState(ApartmentState.STA);
                // The flag that blocks closing is set inside the thread, after the status message,
                // not before Start.
                callaza_lv_thrThreadEvents.Start();
            }
            catch (Exception e)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML" + " :: " + e.Message);
            }
        }

        /// <summary>
        /// callaza_m_ThreadSaveToXML
        /// </summary>
        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                // The long-lived warning stays in the status bar until the finally block clears
                // it.
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ThreadSaveToXML_01"), BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                // While this flag is set, the form cannot be closed.
                this.callaza_i_bThreadSaveToXML = true;

                // Definovanie dataset
                DataSet callaza_lc_dsFDF = new DataSet();
                // A new generator for each export, using this form's business object. The form
                // itself is passed in so the generator can read it.
                CALLAZA_Vykazy callaza_lc_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                callaza_lc_clsVykazy.CALLAZA_p_Encoding = this.callaza_i_sTypVystupu;

                string callaza_lc_sDPH = "";
                string callaza_lc_sOutputFile = "";
                callaza_lc_sOutputFile = "";
                // The template code from "CALLAZA_ESAB" also names the schema file.
                callaza_lc_sDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                // Podla typu vykazu nacitaj z databazy
                callaza_lc_dsFDF.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_lc_sDPH + CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

                // Vymaz stlpce pre doplnkovy sposob
                if (!this.callaza_i_bDodatocnyKV)
                {
                    // For a statement that is not supplementary, every table's "KOpr" column is
                    // dropped from the schema before the generator fills the dataset. A
                    // supplementary statement keeps it.
                    foreach (System.Data.DataTable callaza_lc_dtTable in callaza_lc_dsFDF.Tables)
                    {
                        if (callaza_lc_dtTable.Columns.Contains("KOpr"))
                        {
                            callaza_lc_dtTable.Columns.Remove("KOpr");
                        }
                    }
                }

                // Naplnenie dodatoku a generovanie KVP
                callaza_lc_clsVykazy.CALLAZA_m_GenerujXMLFromDataSet3(this, callaza_lc_sDPH, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, callaza_lc_dsFDF, null, false, callaza_lc_sOutputFile, false, 1);
            }
            catch (Exception e)
            {
                // The error is shown from the worker thread, since nothing above it catches
                // exceptions.
                CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML" + " :: " + e.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            finally
            {
                // The flag is always cleared, even after an error, or the form could never be
                // closed.
                this.callaza_i_bThreadSaveToXML = false;
                // Clears the warning set at the start, whether the export worked or not.
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        #endregion // callaza_m_SaveToXML

        #region "CALLAZA_m_PrepocetCelkom"

        /// <summary>
        /// Updates total edit items. A row of -1 recounts whole columns from zero. A row of 0 or
        /// more applies one cell's change to the stored total. Returns false after an error has
        /// been shown.
        /// </summary>
        private bool CALLAZA_m_PrepocetCelkom(string callaza_a_sPaneLevel, string callaza_a_sGrid, string callaza_a_sColUID, int callaza_a_iRow, double callaza_a_dOldValue)
        {
            // Stays true unless an exception reaches the catch.
            bool callaza_lc_bOK = true;

            try
            {
                // The grids to process and the total items to update are collected into these
                // lists first.
                ArrayList callaza_lc_alGrids = new ArrayList();
                ArrayList callaza_lc_alItems = new ArrayList();
                string callaza_lc_sGrid;
                double callaza_lc_dValue;
                double callaza_lc_dItemValue;
                string callaza_lc_sColUID;
                SAPbouiCOM.DataTable sboDataTable;

                // With no grid given, every grid on the pane is processed. With a grid given the
                // pane argument is not used.
                if (String.IsNullOrEmpty(callaza_a_sGrid))
                {
                    // A pane matches when the stored pane number's text equals the argument. For
                    // example, "2" selects every grid whose item sits on pane 2.
                    foreach (DictionaryEntry graf in this.callaza_i_htGrids)
                    {
                        if (graf.Value.ToString() == callaza_a_sPaneLevel)
                        {
                            callaza_lc_alGrids.Add(graf.Key);
                        }
                    }
                }
                else
                {
                    // A single named grid is processed even if it was never registered in
                    // callaza_i_htGrids.
                    callaza_lc_alGrids.Add(callaza_a_sGrid);
                }

                // These are set for each grid and item before use. The start values only cover the
                // compiler's definite assignment rules.
                callaza_lc_sGrid = "";
                callaza_lc_dValue = 0;
                callaza_lc_dItemValue = 0;
                callaza_lc_sColUID = "";

                foreach (object grid in callaza_lc_alGrids)
                {
                    // The grid name also picks its data table, since both carry the same UID.
                    callaza_lc_sGrid = grid.ToString();
                    sboDataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item(grid);

                    // With no column given, all totals registered for the grid are used. The list
                    // is not cleared between grids, so earlier grids' items are processed again
                    // with this grid's table.
                    if (String.IsNullOrEmpty(callaza_a_sColUID))
                    {
                        // Every registered total whose value is this grid's name is added to the
                        // item list.
                        foreach (DictionaryEntry items in this.callaza_i_htItemsCelkom)
                        {
                            if (items.Value.ToString() == callaza_lc_sGrid)
                            {
                                callaza_lc_alItems.Add(items.Key);
                            }
                        }
                    }
                    else
                    {
                        // In single-cell mode the item name is rebuilt from grid and column. For
                        // example "A1" and "5" give "CALLAZA_EA15", which must exist in
                        // CALLAZA_p_Items.
                        callaza_lc_alItems.Add("CALLAZA_E" + callaza_lc_sGrid + callaza_a_sColUID);
                    }

                    foreach (object item in callaza_lc_alItems)
                    {
                        // Reset per item so one item's cell value does not carry into the next.
                        callaza_lc_dValue = 0;
                        // In single-cell mode the stored total is the starting point. In full
                        // recount mode it starts at 0.
                        if (!String.IsNullOrEmpty(callaza_a_sColUID))
                        {
                            // The current total is read from the item's converted value and parsed
                            // by the base class parser.
                            callaza_lc_dItemValue = base.CALLAZA_m_ParseDouble(CALLAZA_p_Items[item.ToString()].CALLAZA_p_ValueConverted);
                        }
                        else
                        {
                            callaza_lc_dItemValue = 0;
                        }

                        // Only the last character is kept below. Column UIDs of two or more
                        // characters therefore cannot be matched through this name.
                        callaza_lc_sColUID = item.ToString();
                        // The grid column is the last character of the item name, e.g.
                        // "CALLAZA_EA15" gives column "5". Only one-character column UIDs can have
                        // totals.
                        callaza_lc_sColUID = callaza_lc_sColUID[callaza_lc_sColUID.Length - 1].ToString();
                        if (callaza_a_iRow > -1)
                        {
                            // Reads the edited cell's new value from the grid's data table at the
                            // given row, parsed with double.Parse.
                            callaza_lc_dValue = double.Parse(CALLAZA_p_SboForm.DataSources.DataTables.Item(grid.ToString()).GetValue(callaza_lc_sColUID, callaza_a_iRow).ToString());
                            // The old value is swapped for the new one. With a total of 100, an
                            // old cell value of 20 and a new one of 35, the result is 100 - 20 +
                            // 35 = 115.
                            callaza_lc_dItemValue = callaza_lc_dItemValue - callaza_a_dOldValue + callaza_lc_dValue;
                            // The new total is stored as text through double.ToString in the
                            // current culture.
                            CALLAZA_p_Items[item.ToString()].CALLAZA_p_ValueConverted = callaza_lc_dItemValue.ToString();
                            
                            // Single-cell mode updates only the first item in the list.
                            break;
                        }
                        else
                        {
                            // A full recount adds every row of the column. With rows 10, 20.5 and
                            // 4 the item receives 34.5.
                            for (int i = 0; i < sboDataTable.Rows.Count; i++)
                            {
                                // Cells are parsed with the current culture. An empty or
                                // non-numeric cell throws and ends the whole recount with a
                                // message.
                                callaza_lc_dValue = double.Parse(sboDataTable.GetValue(callaza_lc_sColUID, i).ToString());
                                // An empty grid leaves the total at 0, which is also written.
                                callaza_lc_dItemValue = callaza_lc_dItemValue + callaza_lc_dValue;
                            }
                            // A full recount overwrites whatever the item held before.
                            CALLAZA_p_Items[item.ToString()].CALLAZA_p_ValueConverted = callaza_lc_dItemValue.ToString();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The false result goes back to the caller after the message is shown.
                callaza_lc_bOK = false;
                CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetCelkom" + " :: " + e.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            return callaza_lc_bOK;
        }

        #endregion // CALLAZA_m_PrepocetCelkom

        #region "CALLAZA_m_KontrolaHodnot"

        /// <summary>
        /// Checks the header items and every section row before export, collects one text line per
        /// faulty group, and writes them to a text file the user may open. It returns true when no
        /// errors were found, or when every error is non-blocking and the user answers Yes. Any
        /// exception is rethrown with the form and method name.
        /// </summary>
        private bool CALLAZA_m_KontrolaHodnot()
        {
            bool callaza_lc_bOK = true;

            try
            {
                // The warning stays in the status bar after the method ends, because nothing here
                // clears it.
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_21"), BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                SAPbouiCOM.DataTable callaza_lc_dtItem;
                string callaza_lc_sPol = "";
                string callaza_lc_sGrid = "";
                SAPbouiCOM.Item callaza_lc_Item;
                string callaza_lc_Value;
                DateTime dtValue;
                string callaza_lc_ItemName;
                System.Collections.ArrayList callaza_lc_alChybne = new ArrayList();
                string callaza_lc_sChyba = "";
                string callaza_lc_sSeparator = "";
                string callaza_lc_Info = "";
                bool callaza_lc_bChyba = false;
                int callaza_lc_iPocetChyb = 0;
                bool callaza_lc_bKontIC = false;
                // The error file name starts with the reports directory plus the form name.
                // CALLAZA_m_SetPath then completes it with the "txt" extension.
                string callaza_lc_sOutputFile = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + this.CALLAZA_p_FormName;
                callaza_lc_sOutputFile = this.CALLAZA_p_Bussiness.CALLAZA_m_SetPath(callaza_lc_sOutputFile, "txt");

                // Ident. c.
                callaza_lc_Value = CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_ValueConverted;
                // The header checks test only for an empty converted value. Each failed check
                // appends its message after the separator, which is empty for the first failure
                // and ", " after it.
                if (callaza_lc_Value == "")
                {
                    // For example, a missing number and a missing city give "msg14, msg17" as the
                    // header's single error line.
                    callaza_lc_bChyba = true;
                    callaza_lc_sChyba = callaza_lc_sChyba + callaza_lc_sSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_14");
                    callaza_lc_sSeparator = ", ";
                }

                // Nazov firmy
                callaza_lc_Value = CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_ValueConverted;
                // Empty company name.
                if (callaza_lc_Value == "")
                {
                    callaza_lc_bChyba = true;
                    callaza_lc_sChyba = callaza_lc_sChyba + callaza_lc_sSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_15");
                    callaza_lc_sSeparator = ", ";
                }

                // Stat
                callaza_lc_Value = CALLAZA_p_Items["CALLAZA_ESTAT"].CALLAZA_p_ValueConverted;
                // Empty country item.
                if (callaza_lc_Value == "")
                {
                    callaza_lc_bChyba = true;
                    callaza_lc_sChyba = callaza_lc_sChyba + callaza_lc_sSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_16");
                    callaza_lc_sSeparator = ", ";
                }

                // Mesto
                callaza_lc_Value = CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_ValueConverted;
                // Empty city item.
                if (callaza_lc_Value == "")
                {
                    callaza_lc_bChyba = true;
                    callaza_lc_sChyba = callaza_lc_sChyba + callaza_lc_sSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_17");
                    callaza_lc_sSeparator = ", ";
                }

                // All missing header fields together count as one error entry.
                if (callaza_lc_bChyba)
                {
                    // The counter counts error lines, not individual faults.
                    callaza_lc_iPocetChyb = callaza_lc_iPocetChyb + 1;
                    callaza_lc_alChybne.Add(callaza_lc_sChyba);
                }

                // Stlpce sekcie
                for (int i = 0; i < callaza_i_dtSekcie.Rows.Count; i++)
                {
                    // Each section is read back from its grid's data table, so edits made in the
                    // grid are checked.
                    callaza_lc_sPol = callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();
                    callaza_lc_sGrid = callaza_lc_sPol.Replace(".", "");
                    callaza_lc_Item = CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_lc_sGrid);
                    callaza_lc_dtItem = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_lc_sGrid);

                    // Cleared per section, so a value from the previous section cannot leak into
                    // the first row.
                    callaza_lc_Value = "";

                    // These are reset for each row, so each faulty row gives one line listing all
                    // its problems.
                    for (int j = 0; j < callaza_lc_dtItem.Rows.Count; j++)
                    {
                        // Each row starts with no error, no info and an empty separator, so its
                        // messages join as "a, b, c" without a leading comma.
                        callaza_lc_bChyba = false;
                        callaza_lc_Info = "";
                        callaza_lc_sChyba = "";
                        callaza_lc_sSeparator = "";

                        // obchod. meno a adresu II.st
                        if (callaza_lc_sPol == "A.2" || callaza_lc_sPol == "B.2" || callaza_lc_sPol == "B.3.2")
                        {
                            // Column "1" must be non-empty in these three sections.
                            callaza_lc_Value = callaza_lc_dtItem.GetValue("1", j).ToString();
                            if (callaza_lc_Value == "")
                            {
                                callaza_lc_bChyba = true;
                                callaza_lc_sChyba = callaza_lc_sChyba + callaza_lc_sSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_07");
                                callaza_lc_sSeparator = ", ";
                            }
                        }

                        // miesto, dic partnera
                        if (callaza_lc_sPol == "A.1" || callaza_lc_sPol == "A.2" || callaza_lc_sPol == "B.1" || callaza_lc_sPol == "B.2" || callaza_lc_sPol == "C.1" || callaza_lc_sPol == "C.2")
                        {
                            // Column "2" must be non-empty and contain no space in sections A.1,
                            // A.2, B.1, B.2, C.1 and C.2.
                            callaza_lc_Value = callaza_lc_dtItem.GetValue("2", j).ToString();
                            // An empty column "2" gives one message, and a value that contains a
                            // space gives a different one. Both do not happen for the same row.
                            if (callaza_lc_Value == "")
                            {
                                callaza_lc_bChyba = true;
                                callaza_lc_sChyba = callaza_lc_sChyba + callaza_lc_sSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_08");
                                callaza_lc_sSeparator = ", ";
                            }
                            else
                            {
                                if (callaza_lc_Value.IndexOf(" ") > -1)
                                {
                                    callaza_lc_bChyba = true;
                                    callaza_lc_sChyba = callaza_lc_sChyba + callaza_lc_sSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_09");
                                    callaza_lc_sSeparator = ", ";
                                }
                            }
                        }

                        // kod stav
                        if (callaza_lc_sPol == "A.1" || callaza_lc_sPol == "A.2" || callaza_lc_sPol == "B.1" || callaza_lc_sPol == "B.2")
                        {
                            // A missing or empty column "3" in A and B sections counts as a
                            // missing VAT number. That error blocks export without offering to
                            // continue.
                            if (callaza_lc_dtItem.GetValue("3", j) != null)
                            {
                                // Only here, in the A and B sections, does an error set
                                // callaza_lc_bKontIC, which later blocks export.
                                callaza_lc_Value = callaza_lc_dtItem.GetValue("3", j).ToString();
                                if (callaza_lc_Value == "")
                                {
                                    callaza_lc_bKontIC = true;
                                    callaza_lc_bChyba = true;
                                    callaza_lc_sChyba = callaza_lc_sChyba + callaza_lc_sSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_11");
                                    callaza_lc_sSeparator = ", ";
                                }
                            }
                            else
                            {
                                callaza_lc_bKontIC = true;
                                callaza_lc_bChyba = true;
                                callaza_lc_sChyba = callaza_lc_sChyba + callaza_lc_sSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_11");
                                callaza_lc_sSeparator = ", ";
                            }
                        }

                        // kod statu
                        if (callaza_lc_sPol == "C.1" || callaza_lc_sPol == "C.2")
                        {
                            // For C.1 and C.2, an empty column "3" and a column "3" containing a
                            // space give different messages. Neither blocks export on its own.
                            callaza_lc_Value = callaza_lc_dtItem.GetValue("3", j).ToString();
                            if (callaza_lc_Value == "")
                            {
                                callaza_lc_bChyba = true;
                                callaza_lc_sChyba = callaza_lc_sChyba + callaza_lc_sSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_12");
                                callaza_lc_sSeparator = ", ";
                            }
                            else
                            {
                                if (callaza_lc_Value.IndexOf(" ") > -1)
                                {
                                    callaza_lc_bChyba = true;
                                    callaza_lc_sChyba = callaza_lc_sChyba + callaza_lc_sSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_13");
                                    callaza_lc_sSeparator = ", ";
                                }
                            }
                        }

                        // merna jednotka
                        if (callaza_lc_sPol == "A.2" || callaza_lc_sPol == "C.1")
                        {
                            // The unit is in column "8" for A.2 and "10" for C.1. An empty unit is
                            // allowed, and any other value must be in the allowed list.
                            callaza_lc_ItemName = callaza_lc_sPol == "A.2" ? "8" : "10";
                            // For example, an A.2 row with "kg" passes, "KG" fails, and an empty
                            // cell passes. The message receives the column number through
                            // "%par1%".
                            callaza_lc_Value = callaza_lc_dtItem.GetValue(callaza_lc_ItemName, j).ToString();
                            if (callaza_lc_Value != "" && !callaza_i_alPovoleneMerneJednotky.Contains(callaza_lc_Value))
                            {
                                callaza_lc_bChyba = true;
                                callaza_lc_sChyba = callaza_lc_sChyba + callaza_lc_sSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_20").Replace("%par1%", callaza_lc_ItemName);
                                callaza_lc_sSeparator = ", ";
                            }
                        }

                        // chybne hodnoty
                        if (callaza_lc_bChyba)
                        {
                            // Only faulty rows build the info text, which starts with the section
                            // name and the row's "UZ" value.
                            callaza_lc_Value = callaza_lc_dtItem.GetValue("UZ", j).ToString();
                            callaza_lc_Info = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_02") + callaza_lc_sPol + ", UZ=" + callaza_lc_Value;

                            switch (callaza_lc_sPol)
                            {
                                case "A.1":
                                case "A.2":
                                case "B.1":
                                case "B.2":
                                    // A and B rows add columns "1" and "2" and then a formatted
                                    // column "3" to the info text.
                                    callaza_lc_Value = callaza_lc_dtItem.GetValue("1", j).ToString();
                                    callaza_lc_Info = callaza_lc_Info + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_lc_Value;
                                    callaza_lc_Value = callaza_lc_dtItem.GetValue("2", j).ToString();
                                    callaza_lc_Info = callaza_lc_Info + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_04") + callaza_lc_Value;
                                    callaza_lc_Value = "";
                                    if (callaza_lc_dtItem.GetValue("3", j) != null)
                                    {
                                        // A null column "3" leaves the value empty, and the info
                                        // text then ends with nothing after the last label.
                                        callaza_lc_Value = callaza_lc_dtItem.GetValue("3", j).ToString();
                                        // "0" is treated like an empty date and printed as is. Any
                                        // other value must parse as a date, or the check throws.
                                        if (callaza_lc_Value != "" && callaza_lc_Value != "0")
                                        {
                                            // Convert.ToDateTime parses with the current culture,
                                            // and the value is printed as "dd.MM.yyyy", for
                                            // example "05.03.2017".
                                            dtValue = Convert.ToDateTime(callaza_lc_Value);
                                            callaza_lc_Value = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateTimeToFormat(dtValue, "dd.MM.yyyy");
                                        }
                                    }
                                    callaza_lc_Info = callaza_lc_Info + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_05") + callaza_lc_Value;
                                    break;

                                case "C.1":
                                case "C.2":
                                    // C rows add only columns "1" and "2".
                                    callaza_lc_Value = callaza_lc_dtItem.GetValue("1", j).ToString();
                                    callaza_lc_Info = callaza_lc_Info + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_lc_Value;
                                    callaza_lc_Value = callaza_lc_dtItem.GetValue("2", j).ToString();
                                    callaza_lc_Info = callaza_lc_Info + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_04") + callaza_lc_Value;
                                    break;

                                case "B.3.2":
                                    // B.3.2 rows add only column "1".
                                    callaza_lc_Value = callaza_lc_dtItem.GetValue("1", j).ToString();
                                    callaza_lc_Info = callaza_lc_Info + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_lc_Value;
                                    break;
                                default:
                                    break;
                            }

                            // Each faulty row adds one line: section info, a label, then the
                            // joined error messages.
                            callaza_lc_iPocetChyb = callaza_lc_iPocetChyb + 1;
                            callaza_lc_alChybne.Add(callaza_lc_Info + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_06") + callaza_lc_sChyba);
                        }
                    }
                }

                // With errors, the result stays false unless the user explicitly continues.
                if (callaza_lc_iPocetChyb > 0)
                {
                    // From here the method returns false unless the user later chooses to
                    // continue.
                    callaza_lc_bOK = false;

                    // Without the reports directory, no error file is written and the user only
                    // sees a message.
                    if (!this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath))
                    {
                        // The message joins the form's missing-directory text and the business
                        // missing-folder text, then puts the reports path into "%par1%".
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_19");
                        this.callaza_i_sErrMsg += "\r\n";
                        this.callaza_i_sErrMsg += CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg.Replace("%par1%", this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath));
                    }
                    else
                    {
                        // The file is written before the question, so the path in the message
                        // already exists when the user is asked.
                        CALLAZA_m_ZapisDoSuboruChybne(callaza_lc_sOutputFile, callaza_lc_alChybne);
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_01");
                        this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", callaza_lc_sOutputFile);
                        // MessageBox returns 1 for the first button, which is Yes here.
                        if (CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
                        {
                            try
                            {
                                // The path is quoted so spaces in it reach notepad.exe as one
                                // argument. A failed start is ignored.
                                Process.Start("notepad.exe", "\"" + callaza_lc_sOutputFile + "\"");
                            }
                            catch
                            {
                            }
                        }
                    }
                    // A missing VAT number always blocks. Other errors let the user choose Yes to
                    // export anyway.
                    if (callaza_lc_bKontIC)
                    {
                        // With a blocking error the user sees only a cancel message, and the
                        // method returns false.
                        CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_18"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
                    }
                    else
                    {
                        // Only a Yes to this question turns the result back to true and lets the
                        // export start.
                        if (CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_10"), 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
                        {
                            callaza_lc_bOK = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The assignment has no effect on the caller, since the rethrow replaces the
                // return.
                callaza_lc_bOK = false;
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_KontrolaHodnot" + " :: " + e.Message);
            }
            return callaza_lc_bOK;
        }

        /// <summary>
        /// Writes one entry per line and replaces any existing file. The writer is closed even
        /// after a failure.
        /// </summary>
        private void CALLAZA_m_ZapisDoSuboruChybne(string callaza_a_sOutputFile, System.Collections.ArrayList callaza_a_alChybne)
        {
            // Starts as null so the finally block can tell whether the writer was ever created.
            System.IO.StreamWriter callaza_lc_swWriter = null;
            try
            {
                // The StreamWriter(string) constructor writes UTF-8 and creates or truncates the
                // file.
                callaza_lc_swWriter = new System.IO.StreamWriter(callaza_a_sOutputFile);

                string callaza_lc_sChybny;

                for (int i = 0; i < callaza_a_alChybne.Count; i++)
                {
                    callaza_lc_sChybny = callaza_a_alChybne[i].ToString();
                    // Each entry's ToString goes on its own line, in list order.
                    callaza_lc_swWriter.WriteLine(callaza_lc_sChybny);
                }
            }
            catch (Exception e)
            {
                // The message gets the method name. The form name is added by callers that wrap it
                // again.
                throw new Exception("CALLAZA_m_ZapisDoSuboruChybne" + " :: " + e.Message);
            }
            finally
            {
                if (callaza_lc_swWriter != null)
                {
                    // Closing also flushes buffered lines, so the file is complete only after this
                    // runs.
                    callaza_lc_swWriter.Close();
                }
            }
        }
        #endregion // CALLAZA_m_KontrolaHodnot

        #region "CALLAZA_p_Tlac"

        /// <summary>
        /// CALLAZA_m_PrintZoznamDokladov
        /// </summary>
        private void CALLAZA_m_PrintZoznamDokladov()
        {
            // Runs on the event thread, so the form waits until the print finishes.
            try
            {
                // The loading text comes from the "CALLAZA_LOAD" message group, not from this
                // form's own messages.
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                // A new print object for each press, using this form's business object.
                CALLAZA_TlacDPHZoznamDokladov callaza_lc_clsZD = new CALLAZA_TlacDPHZoznamDokladov(CALLAZA_p_Bussiness);

                // "CALLAZA_ESAB" is passed as the template, and the parent template is passed as
                // Sablona.
                callaza_lc_clsZD.CALLAZA_p_TemplateDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                callaza_lc_clsZD.CALLAZA_p_Sablona = callaza_i_sTemplateDPH;
                // Company name and the joined address come from this form's items, which
                // CALLAZA_m_LoadForm copied from the parent.
                callaza_lc_clsZD.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
                callaza_lc_clsZD.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
                // The template country is always "SK" for this print.
                callaza_lc_clsZD.CALLAZA_p_StatSablony = "SK";
                // Form number, timestamp and action suffix match the values this form passed to
                // the procedure, so the print works on the same run.
                callaza_lc_clsZD.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                callaza_lc_clsZD.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
                callaza_lc_clsZD.CALLAZA_p_Akcia2 = callaza_i_sAkcia2;
                // The statement type is the current value of the "CALLAZA_ODPR" item.
                callaza_lc_clsZD.CALLAZA_p_DruhVykazu = CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value;

                // The date range and currency conversion come from the parent. The currency "EUR"
                // and an empty last argument are fixed.
                callaza_lc_clsZD.CALLAZA_m_TlacDPHZoznamDokladovKV(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sPrepocetCM, "EUR", "");
            }
            catch (Exception e)
            {
                // Rethrown with the form and method name. The finally block clears the status bar
                // first.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov" + " :: " + e.Message);
            }
            finally
            {
                // Runs after success and after failure alike.
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }
        #endregion // CALLAZA_p_Tlac

        #region "CALLAZA_m_LoadFromXML"

        /// <summary>
        /// CALLAZA_m_LoadFromXML
        /// </summary>
        private void CALLAZA_m_LoadFromXML()
        {
            // Freezing before the thread starts keeps the grids from redrawing while the import
            // fills them.
            try
            {
                // The form is frozen here and unfrozen by the thread's finally block, so the
                // thread must always reach it.
                this.CALLAZA_p_SboForm.Freeze(true);

                System.Threading.Thread callaza_lv_thrThreadEvents;
                // The import thread gets the STA apartment state, as the export thread does.
                callaza_lv_thrThreadEvents = new Thread(CALLAZA_m_ThreadLoadFromXML);
                callaza_lv_thrThreadEvents.SetApartmentState(ApartmentState.STA);
                callaza_lv_thrThreadEvents.Start();
            }
            catch (Exception e)
            {
                // A failure to create or start the thread is rethrown with the form and method
                // name.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadFromXML" + " :: " + e.Message);
            }
        }

        /// <summary>
        /// Runs on its own thread. It asks for an XML file, loads it into the section grids,
        /// recomputes every section's totals and resets the verification colours. Its flag blocks
        /// closing while it runs, and its finally block always clears the flag and unfreezes the
        /// form.
        /// </summary>
        private void CALLAZA_m_ThreadLoadFromXML()
        {
            // Start as empty strings so the empty checks below work when no dialog runs.
            string callaza_lc_sOutputDir = string.Empty;
            string callaza_lc_sInputFile = string.Empty;

            try
            {
                // From here on, CALLAZA_m_FORM_CLOSE_BeforeActionTRUE refuses to close the form.
                this.callaza_i_bThreadLoadFromXML = true;

                // Adresar pre import
                callaza_lc_sOutputDir = this.CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                // With no output directory set, the dialog opens in the reports directory. A
                // missing set directory only shows a message and imports nothing.
                if (callaza_lc_sOutputDir.Equals(string.Empty))
                {
                    // The default file name is a localized text plus ".xml", and the dialog filter
                    // is "xml".
                    callaza_lc_sInputFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    // A set output directory is used only when it exists. A trailing backslash is
                    // added before it goes to the dialog.
                    if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_lc_sOutputDir))
                    {
                        callaza_lc_sInputFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_lc_sOutputDir + "\\", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                    }
                    else
                    {
                        // The message receives the missing directory path through "%par1%".
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg.Replace("%par1%", callaza_lc_sOutputDir));
                    }
                }

                // An empty path, from a cancelled dialog or a missing directory, skips the import
                // but still runs the finally block.
                if (!callaza_lc_sInputFile.Equals(string.Empty))
                {
                    // The warning is shown only once a file was chosen.
                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ThreadLoadFromXML_01"), BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                    // A new loader for each import, using this form's business object.
                    CALLAZA_Vykazy callaza_lc_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                    // The import is read as form "kv_dph_2017" into the form's grids.
                    callaza_lc_clsVykazy.CALLAZA_m_LoadVykaz2(this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_lc_sInputFile, "kv_dph_2017");

                    // Runs once for each section in callaza_i_dtSekcie.
                    for (int i = 0; i < this.callaza_i_dtSekcie.Rows.Count; i++)
                    {
                        // Recomputes each section's totals after import. The grid name decides
                        // which grid, and the pane value is not used.
                        this.CALLAZA_m_PrepocetCelkom((i + 2).ToString(), this.callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString().Replace(".", ""), "", -1, 0);
                    }
                    // Verification colours are reset, since imported rows have not been checked.
                    CALLAZA_m_OdznacenieICDPH();
                }
            }
            catch (Exception e)
            {
                // The error is shown here, since nothing above this worker thread catches it.
                CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadFromXML" + " :: " + e.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            finally
            {
                // Runs after success, cancellation and failure alike, so the form is never left
                // frozen or locked against closing.
                this.callaza_i_bThreadLoadFromXML = false;
                this.CALLAZA_p_SboForm.Freeze(false);
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }
        #endregion // CALLAZA_m_LoadFromXML

        #region "CALLAZA_m_OverenieICDPH"

        /// <summary>
        /// CALLAZA_m_OverenieICDPH
        /// </summary>
        private void CALLAZA_m_OverenieICDPH()
        {
            // Runs on the event thread. Only the verification itself runs on a separate thread.
            try
            {
                // "%par1%" is replaced with a line break to split the confirmation text into two
                // lines.
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_03");
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");

                // Verification runs only after the user confirms. The progress items are reset
                // before the thread starts, because it writes to them at once.
                if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
                {
                    // Stores the "CALLAZA_EPS" item that CALLAZA_m_ProgressMessage writes to, so
                    // it must run before the thread starts.
                    CALLAZA_m_InitItems();
                    Thread callaza_lv_thrThreadEvents;
                    // The verification thread gets the STA apartment state, as the other worker
                    // threads do.
                    callaza_lv_thrThreadEvents = new Thread(new System.Threading.ThreadStart(CALLAZA_m_ThreadOverenieICDPH));
                    callaza_lv_thrThreadEvents.SetApartmentState(System.Threading.ApartmentState.STA);
                    callaza_lv_thrThreadEvents.Start();
                }
            }
            catch (Exception e)
            {
                // Rethrown with the form and method name, for example when the confirmation or the
                // item setup fails.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_OverenieICDPH" + " :: " + e.Message);
            }
        }

        /// <summary>
        /// CALLAZA_m_ThreadOverenieICDPH
        /// </summary>
        private void CALLAZA_m_ThreadOverenieICDPH()
        {
            // Set before the try so the close handler can cancel the run from its first step.
            this.callaza_i_bThreadOverenieICDPH = true;

            try
            {
                // The warning stays until the finally block clears the status bar.
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"), BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                // The import, export and verify buttons stay disabled until the thread finishes,
                // unless the form close cancelled it.
                CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = false;
                CALLAZA_p_Items["CALLAZA_BNXML"].CALLAZA_p_SboItem.Enabled = false;
                CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;

                // pocitadlo counts checked numbers and pocetIC is the total to check. alSpolu
                // holds distinct numbers to send and alNeplatne holds numbers found invalid.
                long callaza_lc_pocitadlo = 0;
                long callaza_lc_pocetIC = 0;
                System.Collections.ArrayList callaza_lc_alSpolu = new ArrayList();
                SAPbouiCOM.DataTable callaza_lc_dtItem;
                string callaza_lc_sakcia = "";
                string callaza_lc_grid = "";
                string callaza_lc_Value;
                System.Collections.ArrayList callaza_lc_alNeplatne = new ArrayList();
                // The invalid-number file name starts with the reports directory, the form name
                // and "_ICDPH_", then CALLAZA_m_SetPath completes it with "txt".
                string callaza_lc_sOutputFile = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + this.CALLAZA_p_FormName + "_ICDPH_";
                callaza_lc_sOutputFile = this.CALLAZA_p_Bussiness.CALLAZA_m_SetPath(callaza_lc_sOutputFile, "txt");

                // Urci pocet ICDPH
                for (int i = 0; i < this.callaza_i_dtSekcie.Rows.Count; i++)
                {
                    // Tested before each section so a close stops collecting at once.
                    if (!this.callaza_i_bThreadOverenieICDPH)
                    {
                        break;
                    }

                    callaza_lc_sakcia = this.callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();
                    // Only these seven sections have partner VAT numbers in column "1". Every
                    // other section is skipped.
                    switch (callaza_lc_sakcia)
                    {
                        case "A.1":
                        case "A.2":
                        case "B.1":
                        case "B.2":
                        case "C.1":
                        case "C.2":
                        case "B.3.2":
                            break;

                        default:
                            continue;
                    }

                    callaza_lc_grid = callaza_lc_sakcia.Replace(".", "");
                    // Tested again so a cancel between the check above and this point skips the
                    // section.
                    if (this.callaza_i_bThreadOverenieICDPH)
                    {
                        callaza_lc_dtItem = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_lc_grid);
                        callaza_lc_Value = "";
                        for (int j = 0; j < callaza_lc_dtItem.Rows.Count; j++)
                        {
                            // Column "1" is read as text. A row with an empty column "1" is never
                            // sent and never coloured.
                            callaza_lc_Value = callaza_lc_dtItem.GetValue("1", j).ToString();
                            // Numbers already found valid, even by an earlier run, are not checked
                            // again. Duplicates are checked once. Numbers starting with "EU" are
                            // never sent.
                            if (callaza_lc_Value != "" && !this.CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_lc_Value))
                            {
                                if (!callaza_lc_alSpolu.Contains(callaza_lc_Value))
                                {
                                    if (!callaza_lc_Value.StartsWith("EU"))
                                    {
                                        callaza_lc_alSpolu.Add(callaza_lc_Value);
                                    }
                                }
                            }
                        }
                    }
                }

                // One service object serves every number in this run.
                CALLAZA_VatService callaza_lc_clsVatService = new CALLAZA_VatService();
                string callaza_lc_StatIC = "";
                string callaza_lc_StatIC2 = "";
                // The total fixes the progress bar's maximum. For example, 12 distinct numbers
                // give steps 1 of 12 to 12 of 12.
                callaza_lc_pocetIC = callaza_lc_alSpolu.Count;
                // Writes to the "CALLAZA_EPS" item stored by CALLAZA_m_InitItems before this
                // thread started.
                this.CALLAZA_m_ProgressMessage(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"));
                // The progress handler is attached only for this run and removed in finally, so
                // repeated runs do not stack handlers.
                this.callaza_Inserting += new callaza_InsertingEventHandler(this.CALLAZA_m_OnOverenieICDPH);
                
                // The numbers are checked one by one in collection order, and a cancel stops
                // before the next call.
                foreach (object IC in callaza_lc_alSpolu)
                {
                    if (!this.callaza_i_bThreadOverenieICDPH)
                    {
                        break;
                    }

                    // The first two characters are sent as the country code and the rest as the
                    // number, e.g. "SK1234567890" becomes "SK" and "1234567890". Values of two
                    // characters or fewer are counted as invalid without a call.
                    if (IC.ToString().Length > 2)
                    {
                        callaza_lc_StatIC = IC.ToString().Substring(0, 2);
                        callaza_lc_StatIC2 = IC.ToString().Substring(2, IC.ToString().Length - 2);

                        // The service receives country code and number separately. Its error text
                        // goes into callaza_i_sErrMsg and is not shown here.
                        if (callaza_lc_clsVatService.m_CheckVatService(callaza_lc_StatIC, callaza_lc_StatIC2, out this.callaza_i_sErrMsg))
                        {
                            // The valid list lives on the add-on object, not on this form, so the
                            // second pass and later runs read the same list.
                            this.CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Add(IC);
                        }
                        else
                        {
                            // Numbers that fail the service check are only listed in the file the
                            // user may later choose to open.
                            callaza_lc_alNeplatne.Add(IC);
                        }
                    }
                    else
                    {
                        callaza_lc_alNeplatne.Add(IC);
                    }

                    // Counted for valid, invalid and too-short values alike, so the bar always
                    // reaches its maximum when the loop is not cancelled.
                    callaza_lc_pocitadlo += 1;
                    // The progress bar shows checked count against the number of distinct values
                    // to check.
                    CALLAZA_InsertingEventArgs callaza_lc_EventArgs = new CALLAZA_InsertingEventArgs(callaza_lc_pocetIC, callaza_lc_pocitadlo);
                    // Raises callaza_Inserting, which updates the progress bar through
                    // CALLAZA_m_OnOverenieICDPH.
                    this.CALLAZA_m_OnInserting(callaza_lc_EventArgs);
                }

                // These two flags record whether any row was coloured as valid or as invalid, and
                // they choose the final message.
                bool callaza_lc_bNeplatne = false;
                bool callaza_lc_bPlatne = false;

                // Freezes only when not cancelled. The finally block unfreezes only in that case
                // too.
                if (this.callaza_i_bThreadOverenieICDPH)
                {
                    this.CALLAZA_p_SboForm.Freeze(true);
                }
                // The second pass colours every non-empty column "1" cell of the same seven
                // sections.
                for (int i = 0; i < this.callaza_i_dtSekcie.Rows.Count; i++)
                {
                    if (!this.callaza_i_bThreadOverenieICDPH)
                    {
                        break;
                    }

                    callaza_lc_sakcia = this.callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();
                    switch (callaza_lc_sakcia)
                    {
                        case "A.1":
                        case "A.2":
                        case "B.1":
                        case "B.2":
                        case "C.1":
                        case "C.2":
                        case "B.3.2":
                            break;

                        default:
                            continue;
                    }

                    callaza_lc_grid = callaza_lc_sakcia.Replace(".", "");
                    // Items.Item throws if the grid item is missing. The exception then ends the
                    // whole run with a message.
                    SAPbouiCOM.Grid sboGrid = (SAPbouiCOM.Grid)this.CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_lc_grid).Specific;
                    callaza_lc_dtItem = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_lc_grid);
                    callaza_lc_Value = "";
                    // Reset per section. Each row sets its own colour before using it.
                    int callaza_lc_Color = 0;
                    for (int j = 0; j < callaza_lc_dtItem.Rows.Count; j++)
                    {
                        callaza_lc_Value = callaza_lc_dtItem.GetValue("1", j).ToString();
                        if (callaza_lc_Value != "")
                        {
                            // A cancel stops colouring within the current section. The outer check
                            // then stops the remaining sections.
                            if (!this.callaza_i_bThreadOverenieICDPH)
                            {
                                break;
                            }

                            // A number counts as valid if it is in the add-on's valid list, even
                            // when this run did not send it.
                            if (this.CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_lc_Value))
                            {
                                callaza_lc_bPlatne = true;
                                // Black gives 0|0|0 = 0 and red gives 255|0|0 = 255. The OR of the
                                // components is the value passed as the colour.
                                callaza_lc_Color = System.Drawing.Color.Black.R | System.Drawing.Color.Black.G | System.Drawing.Color.Black.B;
                                // The row index passed is the data table row plus one, and only
                                // column 1 is coloured.
                                sboGrid.CommonSetting.SetCellFontColor(j + 1, 1, callaza_lc_Color);
                            }
                            else
                            {
                                if (callaza_lc_Value.StartsWith("EU"))
                                {
                                    // Numbers starting with "EU" get their own colour and count
                                    // neither as valid nor as invalid.
                                    callaza_lc_Color = 16711680;
                                    // This colour is used only for "EU" numbers, and such rows set
                                    // neither result flag.
                                    sboGrid.CommonSetting.SetCellFontColor(j + 1, 1, callaza_lc_Color);
                                }
                                else
                                {
                                    // Every non-empty number that is neither valid nor
                                    // "EU"-prefixed counts as invalid here. That includes numbers
                                    // of two characters or fewer and numbers the service rejected.
                                    callaza_lc_bNeplatne = true;
                                    callaza_lc_Color = System.Drawing.Color.Red.R | System.Drawing.Color.Red.G | System.Drawing.Color.Red.B;
                                    sboGrid.CommonSetting.SetCellFontColor(j + 1, 1, callaza_lc_Color);
                                }
                            }
                        }
                    }
                }

                // The success message appears only when something was valid and nothing invalid.
                // Invalid numbers offer the error file, and anything else shows the neutral
                // message.
                if (!callaza_lc_bNeplatne && callaza_lc_bPlatne)
                {
                    // The success message is skipped after a cancel.
                    if (this.callaza_i_bThreadOverenieICDPH)
                    {
                        CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_02"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK);
                    }
                }
                else if (callaza_lc_bNeplatne && this.callaza_i_bThreadOverenieICDPH)
                {
                    // "%par1%" becomes a line break and "%par2%" the file path, so the question
                    // shows where the list would be written.
                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_01");
                    this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par2%", callaza_lc_sOutputFile);
                    if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
                    {
                        // The file is written only if the user chooses to see it.
                        CALLAZA_m_ZapisDoSuboruChybne(callaza_lc_sOutputFile, callaza_lc_alNeplatne);
                        try
                        {
                            // The quoted path opens in notepad.exe. A failed start is ignored.
                            Process.Start("notepad.exe", "\"" + callaza_lc_sOutputFile + "\"");
                        }
                        catch
                        {
                        }
                    }
                }
                else if (this.callaza_i_bThreadOverenieICDPH)
                {
                    // Shown when no row was coloured as valid or invalid, for example when every
                    // number was empty or started with "EU".
                    this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_06"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK);
                }
            }
            catch (Exception e)
            {
                // Shown from the worker thread, since nothing above it catches exceptions. The
                // finally block still restores the buttons.
                CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadOverenieICDPH" + " :: " + e.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            finally
            {
                // After cancellation by closing, the form is not unfrozen and the buttons stay
                // disabled, because the form is closing anyway.
                if (this.callaza_i_bThreadOverenieICDPH)
                {
                    // Clearing the flag here ends the busy state, so a later close no longer
                    // treats verification as running.
                    this.CALLAZA_p_SboForm.Freeze(false);
                    this.callaza_i_bThreadOverenieICDPH = false;
                    CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items["CALLAZA_BNXML"].CALLAZA_p_SboItem.Enabled = true;
                    // Export is enabled again only if the matching parent rounds. For example, a
                    // DPH18 parent with rounding off keeps it disabled, and with no parent at all
                    // it is enabled.
                    CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = callaza_i_clsFDDPH12 != null ? callaza_i_clsFDDPH12.CALLAZA_p_Zaokruhlovanie : callaza_i_clsFDDPH18 != null ? callaza_i_clsFDDPH18.CALLAZA_p_Zaokruhlovanie : (callaza_i_clsFDDPH20 == null || callaza_i_clsFDDPH20.CALLAZA_p_Zaokruhlovanie);
                }
                // Clears the warning even after a cancel.
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_None);
                // Removing a new delegate with the same target and method detaches the handler
                // added for this run.
                this.callaza_Inserting -= new callaza_InsertingEventHandler(this.CALLAZA_m_OnOverenieICDPH);
            }
        }

        /// <summary>
        /// CALLAZA_m_OdznacenieICDPH
        /// </summary>
        private void CALLAZA_m_OdznacenieICDPH()
        {
            // Runs on the import thread after the grids are refilled.
            try
            {
                ArrayList callaza_lc_alSpolu = new ArrayList();
                SAPbouiCOM.DataTable callaza_lc_dtItem;
                string callaza_lc_sakcia = "";
                string callaza_lc_grid = "";

                // Covers the same seven sections that verification colours.
                for (int i = 0; i < this.callaza_i_dtSekcie.Rows.Count; i++)
                {
                    callaza_lc_sakcia = this.callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();
                    switch (callaza_lc_sakcia)
                    {
                        case "A.1":
                        case "A.2":
                        case "B.1":
                        case "B.2":
                        case "C.1":
                        case "C.2":
                        case "B.3.2":
                            break;

                        default:
                            continue;
                    }

                    callaza_lc_grid = callaza_lc_sakcia.Replace(".", "");
                    SAPbouiCOM.Grid sboGrid = (SAPbouiCOM.Grid)this.CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_lc_grid).Specific;
                    callaza_lc_dtItem = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_lc_grid);

                    int callaza_lc_Color = 0;
                    for (int j = 0; j < callaza_lc_dtItem.Rows.Count; j++)
                    {
                        // Only rows with a non-empty column "1" are reset. Verification colours
                        // only those rows as well.
                        if (callaza_lc_dtItem.GetValue("1", j).ToString() != "")
                        {
                            callaza_lc_Color = System.Drawing.Color.Black.R | System.Drawing.Color.Black.G | System.Drawing.Color.Black.B;
                            // Black is passed as 0, and the row index is the data table row plus
                            // one, as in verification.
                            sboGrid.CommonSetting.SetCellFontColor(j + 1, 1, callaza_lc_Color);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_OdznacenieICDPH" + " :: " + e.Message);
            }
        }
        #endregion // CALLAZA_m_OverenieICDPH

        #region "CALLAZA_ProgressBar"

        /// <summary>
        /// CALLAZA_m_InitItems
        /// </summary>
        private void CALLAZA_m_InitItems()
        {
            try
            {
                // The edit item is stored in a field so the verification thread can write messages
                // to it later.
                this.callaza_i_sboEPS = (SAPbouiCOM.EditText)this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Specific;
                this.callaza_i_sboEPS.String = "";
                // Restores the progress bar before a new run starts counting.
                callaza_i_clsProgressBar.CALLAZA_m_Restore();
                // Also clears the progress item's value through the business helper.
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EPB", "");
            }
            catch (Exception e)
            {
                // Rethrown to CALLAZA_m_OverenieICDPH, which wraps it with the form and method
                // name.
                throw e;
            }
        }

        /// <summary>
        /// CALLAZA_m_OnOverenieICDPH
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="callaza_EventArgs"></param>
        private void CALLAZA_m_OnOverenieICDPH(object sender, CALLAZA_InsertingEventArgs callaza_EventArgs)
        {
            try
            {
                // The maximum and current value come from the event arguments. For example, 3 of
                // 12 draws a quarter of the bar.
                callaza_i_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_InsertingProgressMaxValue;
                callaza_i_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_InsertingProgressCurrentValue;
                // Redraws the bar with the values just set.
                callaza_i_clsProgressBar.CALLAZA_m_Refresh();
            }
            catch (Exception e)
            {
                // Rethrown into CALLAZA_m_OnInserting and from there into the verification
                // thread's catch.
                throw e;
            }
            finally
            {
                // Clears only the local parameter, and GC.Collect then forces a full collection
                // once per checked number.
                sender = null;
                GC.Collect();
            }
        }

        /// <summary>
        /// CALLAZA_m_ProgressMessage
        /// </summary>
        /// <param name="callaza_a_sMessage"></param>
        private void CALLAZA_m_ProgressMessage(string callaza_a_sMessage)
        {
            // Writes the message into the item stored by CALLAZA_m_InitItems.
            this.callaza_i_sboEPS.String = callaza_a_sMessage;
        }

        /// <summary>
        /// CALLAZA_m_OnInserting
        /// </summary>
        /// <param name="callaza_EventArgs"></param>
        private void CALLAZA_m_OnInserting(CALLAZA_InsertingEventArgs callaza_EventArgs)
        {
            // With no handler attached, no progress is shown and the check loop goes on.
            if (this.callaza_Inserting != null)
            {
                // Handlers run on the calling thread, here the verification thread, with this form
                // as sender.
                this.callaza_Inserting(this, callaza_EventArgs);
            }
        }
        #endregion // CALLAZA_ProgressBar
    }
}
