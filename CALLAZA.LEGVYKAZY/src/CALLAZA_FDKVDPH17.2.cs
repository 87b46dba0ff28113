/*
 * Drives a form with one editable grid per statement section, fills those grids through SQL built
 * from query texts read by index from an XML source, and lets the user check, export, import and
 * verify the data. The constructor copies the period, template and identity from whichever of
 * three parent form types opened it, and substitutes them into the query texts. The load step
 * finishes the queries, runs a fill query and a read query for each section, sizes and types the
 * columns, and computes the column totals. The focus and validate handlers share
 * callaza_i_dOldValue and callaza_i_bGridColCelkom, so an edited cell adjusts its total by the
 * difference. Export, import and the VAT number check run on their own threads; the close handler
 * reads their flags to refuse or cancel closing, and the check reports progress through the
 * callaza_Inserting event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Threading;

using SAPbouiCOM;

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Company;
using CALLAZA.Base.FileService;
using CALLAZA.Base.Form;
using CALLAZA.Base.ProgressBar;
using CALLAZA.Base.VatService;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FDKVDPH17 : CALLAZA_Form 
    {
        /// <summary>
        /// Raised once per VAT number during the check thread through CALLAZA_m_OnInserting. The
        /// check attaches CALLAZA_m_OnOverenieICDPH before its loop and detaches it in its finally
        /// block, so the event has a handler only while a check runs.
        /// </summary>
        public event callaza_InsertingEventHandler callaza_Inserting;
        /// <summary>
        /// The constructor only prepares state and query texts. Items and grids are filled later by
        /// CALLAZA_m_LoadForm, which runs from the form load event.
        /// </summary>
        public CALLAZA_FDKVDPH17(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject) 
               :base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // These defaults must be assigned before CALLAZA_m_SettingParentForms runs. That call
            // overwrites the time stamp, dates, conversion, template and action suffix, and
            // assigning the defaults afterwards would wipe the parent's values.
            callaza_i_sErrMsg = string.Empty;
            callaza_i_TemplateDphDir = "";
            callaza_i_OutputFdfDir = "";
            callaza_i_sCasovaZnacka = "";
            // This encoding name is handed to the XML generator as CALLAZA_p_Encoding when
            // exporting.
            callaza_i_sTypVystupu = "UTF8";
         
            // callaza_i_htGrids maps a section name without dots to the pane of its grid.
            // callaza_i_htItemsCelkom maps a total item UID to its section name. Both are filled
            // in CALLAZA_m_LoadForm and read by CALLAZA_m_PrepocetCelkom and the cell handlers.
            callaza_i_htGrids = new Hashtable();
            callaza_i_htItemsCelkom = new Hashtable();
            // Holds keys of the form "CALLAZA_G" + section + column UID for every grid column
            // whose data type is a date. The validate handler looks keys up here.
            callaza_i_alGridDateColumns = new ArrayList();

            // The group database name is copied from the parent in CALLAZA_m_LoadForm. It stays
            // empty when no parent type matched.
            callaza_i_sDatabazaSKUP = "";
            callaza_i_sAkcia2 = "";
            // The list of allowed units is filled at the end of this constructor and checked in
            // CALLAZA_m_KontrolaHodnot.
            callaza_i_alPovoleneMerneJednotky = new ArrayList();

            callaza_i_sDatumOd = "";
            callaza_i_sDatumDo = "";
            // The conversion setting is kept only to pass it to the document list print.
            callaza_i_sPrepocetCM = "";
            callaza_i_sTemplateDPH = "";

            // Each of these query texts is read from the form's SQL source file by index (1 to 4)
            // below.
            callaza_i_sSelectSablonaKV = "";
            callaza_i_sSelectSekcie = "";
            callaza_i_sSelectExecDPHKV = "";
            callaza_i_sSelectLVNastavenia = "";
            callaza_i_sSelectExecDPHKV_H = "";

            // Stored as given; CALLAZA_p_AddOn casts it back to CALLAZA_AddOn on every access.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // This must run before any query text is built, because it sets the parent reference,
            // the form number and the time stamp that the replacements below read.
            CALLAZA_m_SettingParentForms();

            // The template query is built from the parent form's template. Exactly one of the
            // three parent types is expected; with no known parent, the placeholder stays in the
            // query.
            callaza_i_sSelectSablonaKV = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
            
            // CALLAZA_m_SettingParentForms sets at most one of the three parent fields, because it
            // switches on a single type name, so at most one branch here applies.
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
            
            // The result decides whether sections are loaded. callaza_i_dtSekcie is assigned only
            // when this returns exactly one row.
            callaza_i_dtSablonaKV = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSablonaKV);
            // With zero rows or several rows, callaza_i_dtSekcie keeps its default. Every later
            // loop over sections then depends on it being set.
            if (callaza_i_dtSablonaKV.Rows.Count==1)
            {
                callaza_i_sSelectSekcie = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
                // The template's U_CALLAZA_SAB value is put into query 2, whose rows each carry a
                // "Sekcia" column with a section name such as "A.1" or "B.3.2".
                callaza_i_sSelectSekcie = callaza_i_sSelectSekcie.Replace("callaza_parameter", callaza_i_dtSablonaKV.Rows[0]["U_CALLAZA_SAB"].ToString());
                callaza_i_dtSekcie = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSekcie);
            }

            // The same query text (index 3) is used twice. The first copy serves the grid loads
            // and the close cleanup; the "_H" copy serves section loads. Their procedure names are
            // set later in the load step.
            callaza_i_sSelectExecDPHKV = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
            // The placeholder becomes the add-on's prefix namespace followed by its add-on code,
            // so every name in the query carries that prefix.
            callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            // The time stamp and form number keep each open form's rows apart in the shared work
            // tables.
            callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
            // The form number is inserted as its decimal text. Together with the time stamp it is
            // the same pair that the close cleanup uses.
            callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
            // Template, rounding and conversion come from the same parent that
            // CALLAZA_m_SettingParentForms recognised. If no parent type matched, these
            // placeholders stay in the text.
            if (callaza_i_clsFDDPH12 != null)
            {
                callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_Sablona", callaza_i_clsFDDPH12.CALLAZA_p_TemplateDPH);
                // The rounding flag is written as the text "Y" for true and "N" for false.
                callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_ZaokSucty", callaza_i_clsFDDPH12.CALLAZA_p_Zaokruhlovanie ? "Y" : "N");
                // The conversion setting is inserted as the parent's string, with no conversion.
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
            
            // Query 4 has no placeholders replaced here. CALLAZA_m_LoadForm passes it as it stands
            // to fill the form items from a record.
            callaza_i_sSelectLVNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);

            // A fresh copy of query 3 is read so that this text can later get a different
            // procedure name, plus a section, an action and a table name per section, without
            // touching callaza_i_sSelectExecDPHKV.
            callaza_i_sSelectExecDPHKV_H = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
            callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
            // The section, action, group database, start date and procedure name placeholders are
            // still open after this block. CALLAZA_m_LoadForm and the per-section loop fill them.
            callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());

            // This block mirrors the one for callaza_i_sSelectExecDPHKV. Any change to one must be
            // made to the other, or grid loads and cleanup would run with different parameters.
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
            // These are the only units of measure accepted in the unit column of sections A.2 and
            // C.1.
            callaza_i_alPovoleneMerneJednotky.Add("t");
            // ArrayList.Contains compares with Equals, so the check is case-sensitive. For
            // example, "KG" or "Kg" would be reported as a disallowed unit.
            callaza_i_alPovoleneMerneJednotky.Add("kg");
            callaza_i_alPovoleneMerneJednotky.Add("m");
            callaza_i_alPovoleneMerneJednotky.Add("ks");
        }
        /// <summary>
        /// This copies the period, template and form identity from whichever parent form opened
        /// this one. The match is on the parent's full type name, so a renamed parent type would
        /// leave all of these values at their defaults.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            // With no parent object, every field keeps its constructor default and no parent field
            // is set.
            if (this.CALLAZA_p_ParentObject != null)
            {
                // The full type name must match exactly. A derived type of a parent form would
                // fall through the switch and set nothing.
                switch (this.CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH12":
                        callaza_i_clsFDDPH12 = (CALLAZA_FDDPH12)this.CALLAZA_p_ParentObject;
                        // The form number and time stamp are copied as they are. They become part
                        // of every procedure query this form runs.
                        callaza_i_iFormNumber = callaza_i_clsFDDPH12.CALLAZA_p_FormNumber;
                        callaza_i_sCasovaZnacka = callaza_i_clsFDDPH12.CALLAZA_p_CasovaZnacka;
                        // The dates stay in the parent's string format. Only the start date is
                        // converted, in CALLAZA_m_LoadForm; both dates are passed unchanged to the
                        // document list print.
                        callaza_i_sDatumOd = callaza_i_clsFDDPH12.CALLAZA_p_DatumOd;
                        callaza_i_sDatumDo = callaza_i_clsFDDPH12.CALLAZA_p_DatumDo;
                        callaza_i_sPrepocetCM = callaza_i_clsFDDPH12.CALLAZA_p_PrepocetCM;
                        // This template value is passed to the print as CALLAZA_p_Sablona. The
                        // template code shown in item CALLAZA_ESAB comes from the template query
                        // instead.
                        callaza_i_sTemplateDPH = callaza_i_clsFDDPH12.CALLAZA_p_TemplateDPH;
                        // A supplementary statement adds "0" to the load action code; a regular
                        // one adds nothing.
                        callaza_i_sAkcia2 = callaza_i_clsFDDPH12.CALLAZA_p_DodatocnyKV ? "0" : "";
                        break;

                    // Same copying as the first parent type. Only one case can match a given
                    // object.
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH18":
                        callaza_i_clsFDDPH18 = (CALLAZA_FDDPH18)this.CALLAZA_p_ParentObject;
                        callaza_i_iFormNumber = callaza_i_clsFDDPH18.CALLAZA_p_FormNumber;
                        callaza_i_sCasovaZnacka = callaza_i_clsFDDPH18.CALLAZA_p_CasovaZnacka;
                        callaza_i_sDatumOd = callaza_i_clsFDDPH18.CALLAZA_p_DatumOd;
                        callaza_i_sDatumDo = callaza_i_clsFDDPH18.CALLAZA_p_DatumDo;
                        callaza_i_sPrepocetCM = callaza_i_clsFDDPH18.CALLAZA_p_PrepocetCM;
                        callaza_i_sTemplateDPH = callaza_i_clsFDDPH18.CALLAZA_p_TemplateDPH;
                        callaza_i_sAkcia2 = callaza_i_clsFDDPH18.CALLAZA_p_DodatocnyKV ? "0" : "";
                        break;

                    // Same copying for the third parent type. The constructor and
                    // CALLAZA_m_LoadForm test the parent fields in the same order.
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH20":
                        callaza_i_clsFDDPH20 = (CALLAZA_FDDPH20)this.CALLAZA_p_ParentObject;
                        callaza_i_iFormNumber = callaza_i_clsFDDPH20.CALLAZA_p_FormNumber;
                        callaza_i_sCasovaZnacka = callaza_i_clsFDDPH20.CALLAZA_p_CasovaZnacka;
                        callaza_i_sDatumOd = callaza_i_clsFDDPH20.CALLAZA_p_DatumOd;
                        callaza_i_sDatumDo = callaza_i_clsFDDPH20.CALLAZA_p_DatumDo;
                        callaza_i_sPrepocetCM = callaza_i_clsFDDPH20.CALLAZA_p_PrepocetCM;
                        callaza_i_sTemplateDPH = callaza_i_clsFDDPH20.CALLAZA_p_TemplateDPH;
                        callaza_i_sAkcia2 = callaza_i_clsFDDPH20.CALLAZA_p_DodatocnyKV ? "0" : "";
                        break;
                }
            }
        }

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return (CALLAZA_AddOn)callaza_i_clsAddOn; }
        }
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // The business object from the add-on serves every query, date conversion, path and
            // message button text in this form.
            get { return (CALLAZA_Bussiness)CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }
        public string CALLAZA_p_NazovFirmy
        {
            // Reads the company name from item CALLAZA_ECN, which CALLAZA_m_LoadForm copies from
            // the parent. The print passes it on as the company name.
            get { return this.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value; }
        }
        public string CALLAZA_p_Adresa
        {
            // The address is built as "street number, postcode city" from four header items.
            get { return this.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + this.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + "," + " " + this.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " + this.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value; }
        }

        // *************************
        // *  CLASS IMPLEMENTATION *
        // *************************
        #region ClassImplementation

        #region FormEvents
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form's own loading runs before the base load event. If it fails, it throws out
            // of this method before the base handler is reached.
            this.CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Closing runs the procedure with action "3" against the "_KV3" table name and without
            // a section. This clears the data this form number and time stamp created.
            string l_sQuery = callaza_i_sSelectExecDPHKV;
            // In group VAT mode the database placeholder gets the current company's database name;
            // otherwise it becomes empty.
            l_sQuery = l_sQuery.Replace("callaza_DatabazaSKUP", callaza_i_bSkupinovaDPH ? CALLAZA_p_SboCompany.CompanyDB : "");
            l_sQuery = l_sQuery.Replace("callaza_Sekcia", "");
            
            // The table name is switched from "_KV" to "_KV3" only in this copy; the stored query
            // keeps the original name.
            l_sQuery = l_sQuery.Replace("_KV\"", "_KV3\"");
                
            // Action "3" is the cleanup action. The result table of this call is not used.
            l_sQuery = l_sQuery.Replace("callaza_Akcia", "3");
            CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(l_sQuery);
            
            // For group VAT the cleanup runs a second time with the group database name.
            if (callaza_i_bSkupinovaDPH)
            {
                // This run starts again from the stored query text and fills the database
                // placeholder with the group database name copied from the parent.
                l_sQuery = callaza_i_sSelectExecDPHKV;
                l_sQuery = l_sQuery.Replace("callaza_DatabazaSKUP", callaza_i_sDatabazaSKUP);
                CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(l_sQuery.Replace("callaza_Akcia", "3"));
            }
            // The base close handling runs only after both cleanup queries have been sent.
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Each folder button selects a pane. The grid of each section records its pane at
                // load time, and the import step assumes that section i sits on pane i + 2, so
                // this numbering must match the form layout.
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
                // Any item whose UID contains "CALLAZA_BH" opens help for that item.
                if (pVal.ItemUID.IndexOf("CALLAZA_BH") != -1) 
                {  
                    // The help lookup gets the form name and the pressed item's UID.
                    CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetHelp(this.CALLAZA_p_FormName, pVal.ItemUID);
                } 
            }
            catch (Exception ex)
            {
                // Errors from pane switching or help are only shown in a message box; they do not
                // stop the event.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message);
            }
            finally
            {
                // The base handler always runs, even after an error, so BubbleEvent is always
                // assigned.
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // These actions run after the press has been handled, so the pressed button has
            // already reacted before export, print, import or the check starts.
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BXML":
                    // Export runs only if the checks pass or the user chooses to continue despite
                    // errors.
                    if(this.CALLAZA_m_KontrolaHodnot())
                        this.CALLAZA_m_SaveToXML();
                    break;
                case "CALLAZA_BZD":
                    // The print runs on the UI thread, unlike export, import and the check.
                    this.CALLAZA_m_PrintZoznamDokladov();
                    break;
                case "CALLAZA_BNXML":
                    // Import starts a thread and returns at once; the thread sets its own flag.
                    this.CALLAZA_m_LoadFromXML();
                    break;
                case "CALLAZA_BOIC":
                    // This asks for confirmation first and starts the check thread only when the
                    // user agrees.
                    this.CALLAZA_m_OverenieICDPH();
                    break;
            }
            // The base handler runs for every pressed item, including the ones not in the switch.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Closing is allowed unless a running export or import is detected below.
            BubbleEvent = true;
            try
            {
                // The form cannot close while an XML export or import thread is running, because
                // those threads still use its items.
                if (callaza_i_bThreadSaveToXML || callaza_i_bThreadLoadFromXML)
                {
                    BubbleEvent = false;
                }
                else if (callaza_i_bThreadOverenieICDPH)
                {
                    // A running VAT number check is not waited for. Clearing its flag makes its
                    // loops stop at the next check, and its finally block then leaves the form
                    // alone.
                    callaza_i_bThreadOverenieICDPH = false;
                }
            }
            catch { }
            finally
            {
                // When closing is refused, the base handler is skipped and BubbleEvent stays
                // false.
                if (BubbleEvent)
                {
                    base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
                }
            }
        }

        protected override void CALLAZA_m_MENU_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Every other form UID passes the event to the base handler.
            BubbleEvent = true;

            // Menu events whose form UID is "1300" are swallowed and not passed to the base class.
            if (pVal.FormUID == "1300")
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
            // Only grid items have the "CALLAZA_G" prefix, so focus on other items leaves the
            // stored old value as it was.
            if (pVal.ItemUID.StartsWith("CALLAZA_G"))
            {
                // The value the cell had on entry is kept here, so the validate handler can
                // subtract it from the total. It stays 0 for columns that have no total.
                callaza_i_dOldValue = 0.0;
                // The total item key is built by swapping the "CALLAZA_G" prefix for "CALLAZA_E"
                // and appending the column UID. For example, grid "CALLAZA_GA1" and column "4"
                // give "CALLAZA_EA14", the same form the load step registers.
                if(callaza_i_htItemsCelkom.ContainsKey(pVal.ItemUID.Replace("CALLAZA_G","CALLAZA_E")+pVal.ColUID.ToString()))
                {
                    // The data table is named after the grid UID without its prefix, so
                    // "CALLAZA_GA1" reads table "A1". The cell's text is parsed as a double.
                    callaza_i_dOldValue=Convert.ToDouble(Double.Parse(this.CALLAZA_p_SboForm.DataSources.DataTables.Item(pVal.ItemUID.Replace("CALLAZA_G","")).GetValue(pVal.ColUID,pVal.Row).ToString()));				
                }                
            }
            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        protected override void CALLAZA_m_VALIDATE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            // This flag is reset on every validate, so the after-action handler only recalculates
            // cells that passed this check.
            callaza_i_bGridColCelkom = false;
            if (pVal.ItemUID.StartsWith("CALLAZA_G"))
            {
                // Columns with a total are checked first. A column that is both totalled and a
                // date column is treated as a total column only.
                if(callaza_i_htItemsCelkom.ContainsKey(pVal.ItemUID.Replace("CALLAZA_G","CALLAZA_E")+pVal.ColUID.ToString()))
                {
                    callaza_i_bGridColCelkom = true;
                }
                else if(callaza_i_alGridDateColumns.Contains(pVal.ItemUID + pVal.ColUID.ToString()))
                {
                    // Date cells in grids may not be left empty. The validate is cancelled so the
                    // user stays in the cell.
                    if(this.CALLAZA_p_SboForm.DataSources.DataTables.Item(pVal.ItemUID.Replace("CALLAZA_G","")).GetValue(pVal.ColUID,pVal.Row)==null)
                    {
                        BubbleEvent = false;
                        // The error text comes from the language resources under this form's name,
                        // with a single cancel button.
                        this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_VALIDATE_BeforeActionTRUE_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
                     }
                }
            }
            if (BubbleEvent)
            {
                // The base handler runs only when the validate was not cancelled here.
                base.CALLAZA_m_VALIDATE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent) 
        {
            // The total is recalculated only when the cell really changed and the validate
            // succeeded. Otherwise the stored old value would be applied twice.
            if(pVal.ItemUID.StartsWith("CALLAZA_G") && callaza_i_bGridColCelkom && pVal.ItemChanged && pVal.ActionSuccess)
            {
                // A single grid name is passed, so CALLAZA_m_PrepocetCelkom does not use the pane
                // argument in this call.
                this.CALLAZA_m_PrepocetCelkom(this.CALLAZA_p_SboForm.PaneLevel.ToString(), pVal.ItemUID.Replace("CALLAZA_G",""), pVal.ColUID, pVal.Row, callaza_i_dOldValue);
                // The old value is cleared so that a later validate without a focus event cannot
                // reuse it.
                callaza_i_dOldValue = 0.0;
            }
            // The base handler runs whether or not a total was recalculated.
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion FormEvents

        #region PrivateMethods
        private void CALLAZA_m_LoadForm()
        {
            // Only a failed section load sets this to false, which makes the finally block close
            // the form.
            bool l_bResult = true;            
           
            try
            {
                // All six toolbar icons are switched off for this form.
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // The form opens on the first pane, which holds the header items.
                this.CALLAZA_p_SboForm.PaneLevel = 1;

                // The progress bar is bound to item CALLAZA_EPB. It is used only by the VAT number
                // check.
                callaza_i_clsProgressBar = new CALLAZA_ProgressBar(this.CALLAZA_p_SboForm, "CALLAZA_EPB");

                // Load controls' values
                this.CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(callaza_i_sSelectLVNastavenia);
                // This expects the template query in the constructor to have returned exactly one
                // row. Otherwise the row access throws, and so does the section loop below,
                // because the sections table is only loaded in that case.
                this.CALLAZA_p_Items["CALLAZA_EDPH@"].CALLAZA_p_Value = callaza_i_dtSablonaKV.Rows[0]["U_CALLAZA_SAB"].ToString();
                // CALLAZA_ESAB holds the template code that export, import and print use to find
                // their schema and layout.
                this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_dtSablonaKV.Rows[0]["U_CALLAZA_KSAB"].ToString();
                
                // These defaults apply when no parent type matched. The currency is then empty, so
                // the local currency test below fails unless the local currency is also empty.
                string l_sMenaDPH = "";
                bool l_bZaokruhlovanie = true;

                if (callaza_i_clsFDDPH12 != null)
                {
                    this.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_ECN2"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ECN2"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
                    // For this parent type the phone item joins the parent's CALLAZA_EPTEL and
                    // CALLAZA_ETEL values with no separator. The other two parent types copy
                    // CALLAZA_ETEL alone.
                    this.CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EPTEL"].CALLAZA_p_Value + callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value;
                    // The group database name is used by the close cleanup and decides below
                    // whether the group VAT item stays visible.
                    callaza_i_sDatabazaSKUP = callaza_i_clsFDDPH12.CALLAZA_p_DatabazaSKUP;
                    l_sMenaDPH = callaza_i_clsFDDPH12.CALLAZA_p_MenaSablony;
                    l_bZaokruhlovanie = callaza_i_clsFDDPH12.CALLAZA_p_Zaokruhlovanie;
                }
                else if (callaza_i_clsFDDPH18 != null)
                {
                    this.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value = callaza_i_clsFDDPH18.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value = callaza_i_clsFDDPH18.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value = callaza_i_clsFDDPH18.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value = callaza_i_clsFDDPH18.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value = callaza_i_clsFDDPH18.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value = callaza_i_clsFDDPH18.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value = callaza_i_clsFDDPH18.CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_ECN2"].CALLAZA_p_Value = callaza_i_clsFDDPH18.CALLAZA_p_Items["CALLAZA_ECN2"].CALLAZA_p_Value;

                    this.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value = callaza_i_clsFDDPH18.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value = callaza_i_clsFDDPH18.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value = callaza_i_clsFDDPH18.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value = callaza_i_clsFDDPH18.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value = callaza_i_clsFDDPH18.CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value = callaza_i_clsFDDPH18.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value;
                    callaza_i_sDatabazaSKUP = callaza_i_clsFDDPH18.CALLAZA_p_DatabazaSKUP;
                    // Only the second and third parent types copy the e-mail item.
                    this.CALLAZA_p_Items["CALLAZA_EMAIL"].CALLAZA_p_Value = callaza_i_clsFDDPH18.CALLAZA_p_Items["CALLAZA_EMAIL"].CALLAZA_p_Value;
                    l_sMenaDPH = callaza_i_clsFDDPH18.CALLAZA_p_MenaSablony;
                    l_bZaokruhlovanie = callaza_i_clsFDDPH18.CALLAZA_p_Zaokruhlovanie;
                }
                else if (callaza_i_clsFDDPH20 != null)
                {
                    this.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value = callaza_i_clsFDDPH20.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value = callaza_i_clsFDDPH20.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value = callaza_i_clsFDDPH20.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value = callaza_i_clsFDDPH20.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value = callaza_i_clsFDDPH20.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value = callaza_i_clsFDDPH20.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value = callaza_i_clsFDDPH20.CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_ECN2"].CALLAZA_p_Value = callaza_i_clsFDDPH20.CALLAZA_p_Items["CALLAZA_ECN2"].CALLAZA_p_Value;

                    this.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value = callaza_i_clsFDDPH20.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value = callaza_i_clsFDDPH20.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value = callaza_i_clsFDDPH20.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value = callaza_i_clsFDDPH20.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value = callaza_i_clsFDDPH20.CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value = callaza_i_clsFDDPH20.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value;
                    callaza_i_sDatabazaSKUP = callaza_i_clsFDDPH20.CALLAZA_p_DatabazaSKUP;
                    this.CALLAZA_p_Items["CALLAZA_EMAIL"].CALLAZA_p_Value = callaza_i_clsFDDPH20.CALLAZA_p_Items["CALLAZA_EMAIL"].CALLAZA_p_Value;
                    l_sMenaDPH = callaza_i_clsFDDPH20.CALLAZA_p_MenaSablony;
                    l_bZaokruhlovanie = callaza_i_clsFDDPH20.CALLAZA_p_Zaokruhlovanie;
                }

                // Group VAT is recognised only by the exact value "Y".
                callaza_i_bSkupinovaDPH = this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value == "Y" ? true : false;
                // The start date is converted by the business object before it goes into the query
                // text. Both copies must get the same date.
                callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_DatumOd", this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, "", this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany));
                callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_DatumOd", this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, "", this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany));

                // Local-currency templates use the DPH_KV procedures. Any other currency uses the
                // DPHCM_KV variants, and the group VAT option is then hidden.
                if (l_sMenaDPH==this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    // The fill and read copy gets the procedure name with a "2" suffix; the close
                    // and grid copy gets the plain name.
                    callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callazaProcName", "DPH_KV");
                    callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callazaProcName", "DPH_KV2");
                    if (callaza_i_bSkupinovaDPH)
                    {
                        // Printing the document list is disabled for group VAT.
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_BZD",false);
                    }
                    else if (callaza_i_sDatabazaSKUP=="")
                    {
                        this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible=false;
                    }
                }
                else 
                {
                    callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callazaProcName", "DPHCM_KV");
                    callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callazaProcName", "DPHCM_KV2");
                    this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible=false;
                }

                // The templates directory and reports directory are passed to the XML generator as
                // its template and output folders.
                callaza_i_TemplateDphDir = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputFdfDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                // XML export is disabled when the template does not round its sums.
                if (!l_bZaokruhlovanie)
                {
                    this.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled=false;
                }

                string l_sSekcia = "";
                string l_sName = "";
                SAPbouiCOM.Item l_sboItemGrid = null;
                string l_sQuery = "";
                string l_sQuery2 = "";
                SAPbouiCOM.Grid l_sboGrid;
                string l_sColumn = "";
                string l_sItemUID = "";
                SAPbouiCOM.GridColumn l_sboColumn = null;
                SAPbouiCOM.BoFieldsType l_eDataType;
                string l_sItemName = "";
                // The loop expects callaza_i_dtSekcie to be set, which needs exactly one template
                // row in the constructor.
                for (int i = 0; i < callaza_i_dtSekcie.Rows.Count; i++)
                {
                    l_sSekcia = callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();
                    // Dots are removed to build item and table names. For example, "B.3.1" becomes
                    // "B31", grid item "CALLAZA_GB31" and data table "B31".
                    l_sName = l_sSekcia.Replace(".", "");

                    l_sQuery2 = callaza_i_sSelectExecDPHKV_H.Replace("callaza_Sekcia", l_sSekcia);
                    // Grids are always loaded without the group database name; the group database
                    // only appears in the close cleanup.
                    l_sQuery2 = l_sQuery2.Replace("callaza_DatabazaSKUP", "");
                    // The action code is "2" followed by "0" for a supplementary statement, or by
                    // nothing otherwise (see callaza_i_sAkcia2). This call fills the work table
                    // before the grid query reads it.
                    l_sQuery2 = l_sQuery2.Replace("callaza_Akcia", "2" + callaza_i_sAkcia2);
                    // Each section gets its own work table, named by appending the section name
                    // without dots to "_KV2".
                    l_sQuery2 = l_sQuery2.Replace("_KV2\"", "_KV2" + l_sName + "\"");

                    l_sQuery = callaza_i_sSelectExecDPHKV_H.Replace("callaza_Sekcia", l_sSekcia);
                    l_sQuery = l_sQuery.Replace("callaza_DatabazaSKUP", "");
                    // Action "21" is the query whose result is shown in the grid.
                    l_sQuery = l_sQuery.Replace("callaza_Akcia", "21");
                    // The read query is renamed the same way as the fill query, so it reads the
                    // work table the fill query just filled. For example, "_KV2\"" becomes
                    // "_KV2B31\"" for section B.3.1.
                    l_sQuery = l_sQuery.Replace("_KV2\"", "_KV2" + l_sName + "\"");

                    // This lookup, the pane record and the data table add are outside the inner
                    // try. An error in them is handled by the outer catch instead of the
                    // per-section message.
                    l_sboItemGrid = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + l_sName);
                    // The pane of each grid is remembered so totals can be recalculated per pane.
                    callaza_i_htGrids.Add(l_sName, l_sboItemGrid.FromPane);

                    l_sboGrid = (SAPbouiCOM.Grid)l_sboItemGrid.Specific;
                    
                    // The data table gets the section name without dots. The totals, checks and
                    // cell handlers all look it up by that name.
                    this.CALLAZA_p_SboForm.DataSources.DataTables.Add(l_sName);
                    try
                    {
                        // The fill query is executed for its effect on the work table only; its
                        // returned table is not used.
                        CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(l_sQuery2);
                        // The read query runs directly into the form data table, which is then
                        // bound to the grid.
                        this.CALLAZA_p_SboForm.DataSources.DataTables.Item(l_sName).ExecuteQuery(l_sQuery);
                        l_sboGrid.DataTable = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(l_sName);

                        // The query returns a single placeholder row whose last column is "null"
                        // when a section has no data. That row is removed so totals and checks see
                        // an empty grid.
                        if (l_sboGrid.DataTable.GetValue(l_sboGrid.Columns.Count - 1, 0).ToString() == "null")
                        {
                            l_sboGrid.DataTable.Rows.Remove(0);
                        }

                        // Columns are set up one by one. An error in one column is swallowed by
                        // the inner catch, so the remaining columns are still processed.
                        for (int j = 0; j < l_sboGrid.Columns.Count; j++)
                        {
                            try
                            {
                                l_sboColumn = l_sboGrid.Columns.Item(j);
                                l_sColumn = l_sboColumn.UniqueID;
                                // Column "P" and column "UZ" take their width from shared header
                                // items; only section D.2 has its own.
                                if (l_sColumn == "P")
                                {
                                    if(l_sSekcia != "D.2")
                                    {
                                        l_sItemUID = "CALLAZA_RP";
                                    }
                                    else
                                    {
                                        l_sItemUID = "CALLAZA_RPD2";
                                    }
                                }
                                else if (l_sColumn == "UZ")
                                {
                                    if (l_sSekcia != "D.2")
                                    {
                                        l_sItemUID = "CALLAZA_RUZ";
                                    }
                                    else
                                    {
                                        l_sItemUID = "CALLAZA_RUZD2";
                                    }

                                    // Outside sections B.3.1, D.1 and D.2 the UZ column links to
                                    // object type "30".
                                    if (!(l_sSekcia == "B.3.1" || l_sSekcia == "D.1" || l_sSekcia == "D.2"))
                                    {
                                        ((SAPbouiCOM.EditTextColumn)l_sboColumn).LinkedObjectType = "30";
                                    }
                                }
                                else
                                {
                                    // Other columns take their width from a header item named
                                    // "CALLAZA_R" + section + column. For example, section "A1"
                                    // column "4" uses "CALLAZA_RA14".
                                    l_sItemUID = "CALLAZA_R" + l_sName + "" + l_sColumn;
                                    try
                                    {
                                        // A column gets a running total only if an edit item named
                                        // "CALLAZA_E" plus section plus column exists on the form.
                                        if (this.CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_E" + l_sName + "" + l_sColumn))
                                        {
                                            // The item's own UID is stored as the key, so its
                                            // spelling matches the keys the cell handlers build.
                                            l_sItemName = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_E" + l_sName + "" + l_sColumn).UniqueID;
                                            // A second registration of the same item throws, and
                                            // the empty catch below ignores it, so the first
                                            // section mapping wins.
                                            callaza_i_htItemsCelkom.Add(l_sItemName, l_sName);
                                        }
                                    }
                                    catch { }
                                }
                                
                                // DB and UZDB columns have no header item. They are shown only for
                                // group VAT.
                                if (l_sColumn != "DB" && l_sColumn != "UZDB")
                                {
                                    try
                                    {
                                        // A column with no matching header item raises an error
                                        // here and is hidden instead.
                                        l_sboColumn.Width = this.CALLAZA_p_SboForm.Items.Item(l_sItemUID).Width - 1;
                                    }
                                    catch
                                    {
                                        l_sboColumn.Visible=false;
                                    }
                                }
                                else 
                                {
                                    // In group VAT mode DB and UZDB keep their default width and
                                    // stay visible.
                                    if (!callaza_i_bSkupinovaDPH)
                                    {
                                        l_sboColumn.Visible=false;
                                    }
                                }

                                // The data table's field type, not the grid column type, decides
                                // alignment and date handling.
                                l_eDataType = l_sboGrid.DataTable.Columns.Item(l_sColumn).Type;
                                
                                // Numeric columns are right-aligned; text, date and undefined
                                // columns keep the default alignment.
                                if(l_eDataType!=SAPbouiCOM.BoFieldsType.ft_NotDefined && l_eDataType!=SAPbouiCOM.BoFieldsType.ft_AlphaNumeric && l_eDataType!=SAPbouiCOM.BoFieldsType.ft_Text && l_eDataType!=SAPbouiCOM.BoFieldsType.ft_Date)
                                {
                                    l_sboColumn.RightJustified = true;
                                }
                                if(l_eDataType==SAPbouiCOM.BoFieldsType.ft_Date)
                                {
                                    // Date columns are registered so the validate handler can
                                    // refuse empty values in them.
                                    callaza_i_alGridDateColumns.Add("CALLAZA_G"+l_sName+l_sColumn);
                                }
                            }
                            catch { }
                        }
                        // Totals for the section are computed from scratch once its grid is
                        // filled.
                        this.CALLAZA_m_PrepocetCelkom(l_sboItemGrid.FromPane.ToString(), l_sName, "", -1,0.0);
                    }
                    catch (Exception exc)
                    {
                        l_bResult = false;
                        // The message names the form and method before the error text, and has a
                        // single cancel button.
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm" + " :: " + exc.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
                        // Loading stops at the first section that fails, and the finally block
                        // closes the form.
                        break;
                    }
                }

                if(callaza_i_clsFDDPH12!=null)
                {
                    // The supplementary flag is read again from the same parent. Export uses it to
                    // decide whether the KOpr column stays.
                    callaza_i_bDodatocnyKV = callaza_i_clsFDDPH12.CALLAZA_p_DodatocnyKV;
                }
                else if(callaza_i_clsFDDPH18!=null)
                {
                    callaza_i_bDodatocnyKV = callaza_i_clsFDDPH18.CALLAZA_p_DodatocnyKV;
                }
                else if(callaza_i_clsFDDPH20!=null)
                {
                    callaza_i_bDodatocnyKV = callaza_i_clsFDDPH20.CALLAZA_p_DodatocnyKV;
                }
                // A supplementary statement keeps its statement-type options locked.
                if(callaza_i_bDodatocnyKV)
                {
                    this.CALLAZA_m_SwitchItemEnable("CALLAZA_ODPR",false);
                    this.CALLAZA_m_SwitchItemEnable("CALLAZA_ODPO",false);
                    this.CALLAZA_m_SwitchItemEnable("CALLAZA_ODPD",false);                    
                }
 
            }
            catch (Exception exc)
            {
                // An error outside the section loop is rethrown with the form and method prefix.
                // l_bResult stays true in that case, so the finally block does not close the form.
                throw new Exception(string.Concat(new string[]{this.CALLAZA_p_FormName, ".CALLAZA_m_LoadForm", " :: ", exc.Message}));
            }
            finally
            {                
                if (!l_bResult)
                {
                    // The form closes after the message for the failed section has been shown.
                    this.CALLAZA_p_SboForm.Close();
                }
            }
        }
        private void CALLAZA_m_SaveToXML()
        {
            try
            {
       			// The export runs on its own STA thread so the UI can show progress. The flag
       			// below blocks closing until it ends.
       			Thread l_thSaveToXML = new Thread(new ThreadStart(this.CALLAZA_m_ThreadSaveToXML));
	            // The thread is started and this method returns at once. The running flag is set
	            // inside the thread method, not here.
	            l_thSaveToXML.SetApartmentState(ApartmentState.STA);
		        l_thSaveToXML.Start();
            }
            catch (Exception exc)
            {
                // Only errors in creating or starting the thread reach this catch; errors during
                // export are shown by the thread itself.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML" + " :: " + exc.Message);
            }
        }
        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(
                    CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_ThreadSaveToXML_01"), 
                    BoMessageTime.bmt_Medium, 
                    BoStatusBarMessageType.smt_Warning
                    );

                // While this flag is true, the close handler refuses to close the form.
                callaza_i_bThreadSaveToXML = true;

                DataSet l_dsVykaz = new DataSet();
                CALLAZA_Vykazy l_CALLAZA_Vykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
				// The encoding set in the constructor ("UTF8") is handed to the generator.
				l_CALLAZA_Vykazy.CALLAZA_p_Encoding = callaza_i_sTypVystupu;

                string l_sSablonaDPH = "";
                string l_sDruhVykazu = "";
				l_sDruhVykazu = "";
				// The template code in item CALLAZA_ESAB selects both the schema file and the
				// generated output.
				l_sSablonaDPH= this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

                // The schema path joins the schema directory, the add-on prefix namespace, the
                // template code and the schema extension. For template "T" it is directory +
                // prefix + "T" + extension. The dataset gets only tables and columns, no rows.
                l_dsVykaz.ReadXmlSchema(
                    this.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + 
                    this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + 
                    l_sSablonaDPH + 
                    this.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension
                    );

                // The KOpr column is only kept for a supplementary statement; otherwise it is
                // removed from every table of the schema before generating.
                if (!callaza_i_bDodatocnyKV)
                {
                    foreach (System.Data.DataTable l_dtTable in l_dsVykaz.Tables)
                    {
                        if (l_dtTable.Columns.Contains("KOpr"))
                        {
                            l_dtTable.Columns.Remove("KOpr");
                        }
                    }
                }
                // The form itself, the template code, the template and output folders and the
                // schema dataset are passed in. The statement type is empty and the remaining
                // arguments are fixed.
                l_CALLAZA_Vykazy.CALLAZA_m_GenerujXMLFromDataSet3(
                    this, 
                    l_sSablonaDPH, 
                    callaza_i_TemplateDphDir, 
                    callaza_i_OutputFdfDir,
                    l_dsVykaz,
                    null, 
                    false,
                    l_sDruhVykazu,
                    false,
                    1
                    );
            }
            catch (Exception exc)
            {
                // Export errors appear as a message box raised from the export thread.
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML" + " :: " + exc.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            finally
            {
                // The flag is cleared in finally so a failed export never blocks closing the form.
                callaza_i_bThreadSaveToXML = false;
                // The status bar message set at the start is cleared on every path.
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// This recomputes total items and returns false if any error occurs, after showing it. An
        /// empty grid name selects every grid on the given pane. An empty column UID selects every
        /// total of each grid. A row of -1 means a full recount, while a row of 0 or more adjusts
        /// one total by the difference.
        /// </summary>
        private bool CALLAZA_m_PrepocetCelkom(string callaza_a_sPaneLevel, string callaza_a_sGrid, string callaza_a_sColUID, int callaza_a_iRow, double callaza_a_dOldValue)
        {
            bool l_bResult = true;            
           
            try
            {
                ArrayList l_alGrids = new ArrayList();
                // This list is created once, before the grid loop, so in the all-columns case it
                // keeps the items gathered for earlier grids when the next grid is processed.
                ArrayList l_alItemCelkom = new ArrayList();

                // An empty grid name means every grid on the given pane, as recorded in
                // callaza_i_htGrids during loading.
                if(String.IsNullOrEmpty(callaza_a_sGrid))
                {
                    foreach(DictionaryEntry de1 in callaza_i_htGrids)
                    {
                        // The pane was stored as the grid item's FromPane number and is compared
                        // as text. For example, pane 3 matches the argument "3".
                        if(de1.Value.ToString()==callaza_a_sPaneLevel)
                        {
                            l_alGrids.Add(de1.Key);
                        }
                    }
                }
                else
                {
                    l_alGrids.Add(callaza_a_sGrid);
                }
                
                string l_sGrid = "";
                double l_dValue = 0.0;
                double l_dOldValue = 0.0;
                double l_dNewValue = 0.0;
                string l_sRow = "";
                SAPbouiCOM.DataTable l_dtTabulka;
                foreach (Object l_oGrid in l_alGrids)
                {
                    l_sGrid = l_oGrid.ToString();
                    // The data table is found by the grid name, which is the section name without
                    // dots.
                    l_dtTabulka = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(l_sGrid);

                    if (String.IsNullOrEmpty(callaza_a_sColUID))
                    {
                        // The totals of this grid are the entries in callaza_i_htItemsCelkom whose
                        // value is the grid name.
                        foreach (DictionaryEntry de2 in callaza_i_htItemsCelkom)
                        {
                            if (de2.Value.ToString() == l_sGrid)
                            {
                                l_alItemCelkom.Add(de2.Key);
                            }
                        }
                    }
                    else
                    {
                        // With a column given, only that column's total item is recalculated.
                        l_alItemCelkom.Add("CALLAZA_E" + l_sGrid + "" + callaza_a_sColUID);
                    }

                    foreach (Object l_oItemCelkom in l_alItemCelkom)
                    {
                        l_dValue=0.0;
                        if (!String.IsNullOrEmpty(callaza_a_sColUID))
                        {
                            // The stored total is read only for a single-cell change; a full
                            // recount starts from zero.
                            l_dOldValue = this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[l_oItemCelkom.ToString()].CALLAZA_p_ValueConverted);
                        }
                        else
                        {
                            l_dOldValue = 0;
                        }
                        
                        l_sRow = l_oItemCelkom.ToString();
                        // The total item name ends with the grid column UID, and only its last
                        // character is taken. For example, "CALLAZA_EA14" reads column "4". This
                        // only works for grid columns whose UID is a single character.
                        l_sRow = l_sRow[l_sRow.Length - 1].ToString();
                        
                        if(callaza_a_iRow>-1)
                        {
                            // The edited cell is read from the grid's data table in the column
                            // taken from the item name and the given row, then parsed as a double.
                            l_dValue = Double.Parse(this.CALLAZA_p_SboForm.DataSources.DataTables.Item(l_oGrid.ToString()).GetValue(l_sRow, callaza_a_iRow).ToString());
                            // The total is adjusted by the difference instead of being summed
                            // again. For example, a total of 100, an old cell value of 30 and a
                            // new value of 45 give 100 - 30 + 45 = 115.
                            l_dNewValue = l_dOldValue - callaza_a_dOldValue + l_dValue;
                            // The new total is written back as the double's text; the item's
                            // converted value property takes it from there.
                            this.CALLAZA_p_Items[l_oItemCelkom.ToString()].CALLAZA_p_ValueConverted=l_dNewValue.ToString();
                            // When a single row changed, only one total is affected, so the loop
                            // stops after the first item.
                            break;
                        }
                        else
                        {
                            // With no row given the total starts from zero, because the old value
                            // is forced to 0 above, and then every row of the column is added.
                            l_dNewValue = l_dOldValue;
                            // An empty table leaves the total at 0. Each cell must parse as a
                            // double, or the catch below shows the error and returns false.
                            for (int i = 0; i < l_dtTabulka.Rows.Count; i++)
                            {
                                l_dValue=Convert.ToDouble(Double.Parse(l_dtTabulka.GetValue(l_sRow, i).ToString()));
                                l_dNewValue=l_dNewValue+l_dValue;
                            }
                            this.CALLAZA_p_Items[l_oItemCelkom.ToString()].CALLAZA_p_ValueConverted=l_dNewValue.ToString();
                        }
                    }                    
                }
            }
            catch (Exception exc)
            {
                // On any error the result is false; totals already written before the error keep
                // their new values.
                l_bResult=false;
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetCelkom" + " :: " + exc.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            return l_bResult;
        }

        /// <summary>
        /// This checks header items and every row of the listed sections, and writes one line per
        /// faulty row to a text file. It returns true when there were no errors, or when the user
        /// chooses to continue. A missing reporting date (error 11) does not allow continuing.
        /// </summary>
        private bool CALLAZA_m_KontrolaHodnot()
        {
            // The result is only set to false when errors are found, and may be set back to true
            // if the user chooses to continue.
            bool l_bResult = true;
            try
            {
                SAPbouiCOM.DataTable l_dtTabulka;
                string l_sGridName = "";
                string l_sItemName = "";
                string l_sPom;
                string l_sDatum;
                DateTime l_dValue;
                string l_sRow = "";
                // Each entry becomes one line of the error file: one for all missing header
                // fields, then one per faulty grid row.
                ArrayList l_alErrMsg = new ArrayList();
                // Error texts for one line are joined with ", ". For example, a missing VAT number
                // and a missing name give "text14, text15".
                string l_sMsgC = "";
                string l_sOddelovac = "";
                string l_sMsgRiadok = "";
                bool l_bChybnaPolozka = false;
                // Counts lines with errors, not individual errors. A row with three faults counts
                // once.
                int l_iChyby = 0;
                // Set by any row with a missing column "3" value in sections A.1, A.2, B.1 or B.2.
                // It blocks the choice to continue.
                bool l_bNepovolenoK = false;

                this.CALLAZA_p_SboApplication.StatusBar.SetText(
                    CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_21"),
                    BoMessageTime.bmt_Medium,
                    BoStatusBarMessageType.smt_Warning
                    );

                // The error file name starts from the reports directory and the form name.
                // CALLAZA_m_SetPath turns it into the final ".txt" path.
                string l_sOutputTxt = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + this.CALLAZA_p_FormName;
                l_sOutputTxt = CALLAZA_p_Bussiness.CALLAZA_m_SetPath(l_sOutputTxt, "txt");

                // The VAT number, name, state and city header items are checked for an empty
                // converted value.
                l_sPom = this.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_ValueConverted;
                if (l_sPom == "")
                {
                    l_bChybnaPolozka = true;
                    l_sMsgC = l_sMsgC + l_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_14");
                    l_sOddelovac = ", ";
                }
                l_sPom = this.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_ValueConverted;
                if (l_sPom == "")
                {
                    l_bChybnaPolozka = true;
                    l_sMsgC = l_sMsgC + l_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_15");
                    l_sOddelovac = ", ";
                }
                l_sPom = this.CALLAZA_p_Items["CALLAZA_ESTAT"].CALLAZA_p_ValueConverted;
                if (l_sPom == "")
                {
                    l_bChybnaPolozka = true;
                    l_sMsgC = l_sMsgC + l_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_16");
                    l_sOddelovac = ", ";
                }
                l_sPom = this.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_ValueConverted;
                if (l_sPom == "")
                {
                    l_bChybnaPolozka = true;
                    l_sMsgC = l_sMsgC + l_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_17");
                    l_sOddelovac = ", ";
                }
                // All missing header fields are reported together as a single error line.
                if (l_bChybnaPolozka)
                {
                    l_iChyby++;
                    l_alErrMsg.Add(l_sMsgC);
                }
                // Every loaded section is walked, but only the sections named in the checks below
                // can produce an error line.
                for (int i = 0; i < callaza_i_dtSekcie.Rows.Count; i++)
                {
                    l_sGridName = callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();
                    l_sItemName = l_sGridName.Replace(".", "");
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + l_sItemName);
                    l_dtTabulka = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(l_sItemName);
                    
                    // This variable holds each checked cell value in turn, not only dates.
                    l_sDatum = "";
                    for (int k = 0; k < l_dtTabulka.Rows.Count; k++)
                    {
                        // Per-row flags and texts are reset, so each faulty row builds its own
                        // message.
                        l_bChybnaPolozka = false;
                        l_sMsgRiadok = "";
                        l_sMsgC = "";
                        l_sOddelovac = "";
                        
                        // These sections must have a value in column "1".
                        if (l_sGridName == "A.2" || l_sGridName == "B.2" || l_sGridName == "B.3.2")
                        {
                            l_sDatum = l_dtTabulka.GetValue("1", k).ToString();
                            if (l_sDatum == "")
                            {
                                l_bChybnaPolozka = true;
                                l_sMsgC = l_sMsgC + l_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_07");
                                l_sOddelovac = ", ";
                            }
                        }

                        // Column "2" is required and may not contain a space.
                        if (l_sGridName == "A.1" || l_sGridName == "A.2" || l_sGridName == "B.1" || l_sGridName == "B.2" || l_sGridName == "C.1" || l_sGridName == "C.2")
                        {
                            l_sDatum = l_dtTabulka.GetValue("2", k).ToString();
                            if (l_sDatum == "")
                            {
                                l_bChybnaPolozka = true;
                                l_sMsgC = l_sMsgC + l_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_08");
                                l_sOddelovac = ", ";
                            }
                            else if (l_sDatum.IndexOf(" ") > -1)
                            {
                                l_bChybnaPolozka = true;
                                l_sMsgC = l_sMsgC + l_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_09");
                                l_sOddelovac = ", ";
                            }
                        }

                        if (l_sGridName == "A.1" || l_sGridName == "A.2" || l_sGridName == "B.1" || l_sGridName == "B.2")
                        {
                            // In A and B sections column "3" may come back as null. That case is
                            // treated like an empty value and sets the no-continue flag.
                            if (l_dtTabulka.GetValue("3", k) != null)
                            {
                                l_sDatum = l_dtTabulka.GetValue("3", k).ToString();
                                if (l_sDatum == "")
                                {
                                    // An empty column "3" value sets the same no-continue flag as
                                    // a null value.
                                    l_bNepovolenoK = true;
                                    l_bChybnaPolozka = true;
                                    l_sMsgC = l_sMsgC + l_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_11");
                                    l_sOddelovac = ", ";
                                }
                            }
                            else
                            {
                                l_bNepovolenoK = true;
                                l_bChybnaPolozka = true;
                                l_sMsgC = l_sMsgC + l_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_11");
                                l_sOddelovac = ", ";
                            }
                        }
                        else if (l_sGridName == "C.1" || l_sGridName == "C.2")
                        {
                            // In sections C.1 and C.2 column "3" is read without a null check,
                            // unlike sections A and B.
                            l_sDatum = l_dtTabulka.GetValue("3", k).ToString();
                            if (l_sDatum == "")
                            {
                                l_bChybnaPolozka = true;
                                l_sMsgC = l_sMsgC + l_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_12");
                                l_sOddelovac = ", ";
                            }
                            else if (l_sDatum.IndexOf(" ") > -1)
                            {
                                l_bChybnaPolozka = true;
                                l_sMsgC = l_sMsgC + l_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_13");
                                l_sOddelovac = ", ";
                            }
                        }

                        if (l_sGridName == "A.2" || l_sGridName == "C.1")
                        {
                            // The unit column is "8" in A.2 and "10" in C.1. Empty values pass, so
                            // only non-empty units are checked against the allowed list.
                            l_sRow = l_sGridName == "A.2" ? "8" : "10";
                            l_sDatum = l_dtTabulka.GetValue(l_sRow, k).ToString();
                            if (l_sDatum != "" && !callaza_i_alPovoleneMerneJednotky.Contains(l_sDatum))
                            {
                                l_bChybnaPolozka = true;
                                l_sMsgC = l_sMsgC + l_sOddelovac + 
                                    CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_20").Replace("%par1%", l_sRow);
                                l_sOddelovac = ", ";
                            }
                        }
                        if (l_bChybnaPolozka)
                        {
                            // The row text names the section and the row's UZ value, followed by
                            // section-specific columns.
                            l_sMsgRiadok = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_02") + l_sGridName + ", UZ=" + l_dtTabulka.GetValue("UZ", k).ToString();
                            switch (l_sGridName)
                            { 
                                case "A.1":
                                case "A.2":
                                case "B.1":
                                case "B.2":
                                    // For A and B sections the line adds columns "1" and "2", and
                                    // column "3" after it.
                                    l_sMsgRiadok = l_sMsgRiadok + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + l_dtTabulka.GetValue("1", k).ToString();
                                    l_sMsgRiadok = l_sMsgRiadok + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_04") + l_dtTabulka.GetValue("2", k).ToString();
                                    l_sDatum = "";
                                    if (l_dtTabulka.GetValue("3", k) != null)
                                    {
                                        l_sDatum = l_dtTabulka.GetValue("3", k).ToString();
                                        // "0" means no date and is printed as it is; any other
                                        // value is reformatted as dd.MM.yyyy.
                                        if (l_sDatum != "" && l_sDatum != "0")
                                        {
                                            // A non-empty column "3" value other than "0" is
                                            // parsed with Convert.ToDateTime, which uses the
                                            // current culture.
                                            l_dValue = Convert.ToDateTime(l_sDatum);
                                            l_sDatum = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateTimeToFormat(l_dValue, "dd.MM.yyyy");
                                        }
                                    }
                                    l_sMsgRiadok = l_sMsgRiadok + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_05") + l_sDatum;
                                    break;

                                case "C.1":
                                case "C.2":
                                    l_sMsgRiadok = l_sMsgRiadok + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + l_dtTabulka.GetValue("1", k).ToString();
                                    l_sMsgRiadok = l_sMsgRiadok + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_04") + l_dtTabulka.GetValue("2", k).ToString();
                                    break;

                                case "B.3.2":
                                    // For B.3.2 only column "1" is added, because only column "1"
                                    // is checked there.
                                    l_sMsgRiadok = l_sMsgRiadok + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + l_dtTabulka.GetValue("1", k).ToString();
                                    break;
                            }
                            l_iChyby++;
                            // The line joins the row description, a fixed separator text and the
                            // list of errors found in that row.
                            l_alErrMsg.Add(l_sMsgRiadok + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_06") + l_sMsgC);
                        }
                    }
                }
                if (l_iChyby > 0)
                {
                    l_bResult = false;
                    // When the reports directory is missing, the error file cannot be written, so
                    // only a message is shown.
                    if (!CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath))
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_19");
                        // A carriage return and line feed separate the two message parts.
                        callaza_i_sErrMsg = callaza_i_sErrMsg + Convert.ToChar(13) + Convert.ToChar(10);
                        callaza_i_sErrMsg = callaza_i_sErrMsg + CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        // %par1% becomes the reports directory path that was not found.
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath));
                    }
                    else
                    {
                        // The error file is written before the question is shown, so its path in
                        // the message already exists.
                        this.CALLAZA_m_ZapisDoSuboruChybne(l_sOutputTxt, l_alErrMsg);
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_01");
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", l_sOutputTxt);
                        // A return of 1 means the first button, which here is Yes.
                        if (this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
                        {
                            try
                            {
                                // Failure to start Notepad is ignored and does not change the
                                // result.
                                Process.Start("notepad.exe", "\"" + l_sOutputTxt + "\"");
                            }
                            catch { }
                        }
                    }
                    // With a missing reporting date the user is told and export stays refused.
                    // Otherwise the user may continue, which turns the result back to true.
                    if (l_bNepovolenoK)
                    {
                        this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_18"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
                    }
                    else if (this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_10"), 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
                    {
                        // Choosing Yes lets the export go ahead despite the listed errors.
                        l_bResult=true;
                    }
                }
            }
            catch (Exception exc)
            {
                l_bResult = false;
                // A failure during checking is rethrown with the form and method prefix, so no
                // export follows.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_KontrolaHodnot" + " :: " + exc.Message);
            }
            return l_bResult;
        }
        
        /// <summary>
        /// This overwrites the file with one line per entry. The writer is closed even if writing
        /// fails.
        /// </summary>
        private void CALLAZA_m_ZapisDoSuboruChybne(string callaza_a_sOutputFile, ArrayList callaza_a_alChybne)
        {
            StreamWriter l_stSW = null;
            try
            {
                // StreamWriter with only a path replaces any existing file and writes UTF-8 text.
                l_stSW = new StreamWriter(callaza_a_sOutputFile);
                foreach (string l_sRiadok in callaza_a_alChybne)
                {
                    l_stSW.WriteLine(l_sRiadok);
                }
            }
            catch (Exception exc)
            {
                // The caught error is rethrown with the method name in front of its message.
                throw new Exception("CALLAZA_m_ZapisDoSuboruChybne" + " :: " + exc.Message);
            }
            finally
            {
                if (l_stSW != null) { l_stSW.Close(); }
            }
        }

        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {   
                // The status message is set before the print starts and cleared in the finally
                // block, even after an error.
                CALLAZA_p_SboApplication.StatusBar.SetText(
                    CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"),
                    BoMessageTime.bmt_Medium,
                    BoStatusBarMessageType.smt_Warning
                    );

                CALLAZA_TlacDPHZoznamDokladov l_clsTlacZoznamDPHKV = new CALLAZA_TlacDPHZoznamDokladov(CALLAZA_p_Bussiness);
                // The print gets the template code from item CALLAZA_ESAB and, separately, the
                // template copied from the parent.
                l_clsTlacZoznamDPHKV.CALLAZA_p_TemplateDPH = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                l_clsTlacZoznamDPHKV.CALLAZA_p_Sablona = callaza_i_sTemplateDPH;
                l_clsTlacZoznamDPHKV.CALLAZA_p_NazovFirmy = this.CALLAZA_p_NazovFirmy;
                l_clsTlacZoznamDPHKV.CALLAZA_p_Adresa = this.CALLAZA_p_Adresa;
                // The state is fixed to "SK" for this print.
                l_clsTlacZoznamDPHKV.CALLAZA_p_StatSablony = "SK";
                // The form number, time stamp and action suffix are passed so the print can
                // address the same rows this form loaded.
                l_clsTlacZoznamDPHKV.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                l_clsTlacZoznamDPHKV.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
                l_clsTlacZoznamDPHKV.CALLAZA_p_Akcia2 = callaza_i_sAkcia2;
                // The statement type is read from item CALLAZA_ODPR.
                l_clsTlacZoznamDPHKV.CALLAZA_p_DruhVykazu = this.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value;
                // Both dates and the conversion setting go in as copied from the parent. The
                // currency is fixed to "EUR" and the last argument is empty.
                l_clsTlacZoznamDPHKV.CALLAZA_m_TlacDPHZoznamDokladovKV(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sPrepocetCM, "EUR", "");
            }
            catch (Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov" + " :: " + exc.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None); 
            }
        }
        private void CALLAZA_m_LoadFromXML()
        {
            try
            {
       			// The form is frozen before the thread starts. The thread's finally block
       			// unfreezes it on every path, including when no file is chosen.
       			this.CALLAZA_p_SboForm.Freeze(true);
                Thread l_thLoadFromXML = new Thread(new ThreadStart(this.CALLAZA_m_ThreadLoadFromXML));
	            l_thLoadFromXML.SetApartmentState(ApartmentState.STA);
		        l_thLoadFromXML.Start();
            }
            catch (Exception exc)
            {
                // Only errors in freezing or starting the thread reach this catch.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadFromXML" + " :: " + exc.Message);
            }
        }
        private void CALLAZA_m_ThreadLoadFromXML()
        {
            string l_sOutputDir = string.Empty;
            string l_sOutputFile = string.Empty;
            try
            {
                // While this flag is true the close handler refuses to close the form.
                callaza_i_bThreadLoadFromXML = true;

                // An empty output directory from the business object selects the reports directory
                // for the dialog.
                l_sOutputDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                // Without a configured output directory, the dialog opens in the reports
                // directory. With a configured directory that does not exist, no dialog appears
                // and the file stays empty, so nothing is loaded.
                if (l_sOutputDir.Equals(string.Empty))
                {
                    // The dialog gets the starting folder, a default file name made of a language
                    // text plus ".xml", and the "xml" extension.
                    l_sOutputFile = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(
                        this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, 
                        CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml",
						"xml"
                        );
                }
                else
                {
                    if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(l_sOutputDir))
                    {
                        // A backslash is added after the configured directory before it is passed
                        // as the start folder.
                        l_sOutputFile = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(
                            l_sOutputDir + @"\",
                            CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml",
							"xml"
                            );
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        // %par1% becomes the configured directory that does not exist.
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", l_sOutputDir));
                    }
                }

                // An empty file name, whether from a cancelled dialog or a missing directory,
                // skips the import.
                if (!l_sOutputFile.Equals(string.Empty))
                {
                    this.CALLAZA_p_SboApplication.StatusBar.SetText(
                        CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_ThreadLoadFromXML_01"),
                        BoMessageTime.bmt_Medium,
                        BoStatusBarMessageType.smt_Warning
                        );

                    CALLAZA_Vykazy l_clsVyklazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                    // The loader gets this form, the template code from CALLAZA_ESAB, the chosen
                    // file and the fixed name "kv_dph_2017".
                    l_clsVyklazy.CALLAZA_m_LoadVykaz2(this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, l_sOutputFile, "kv_dph_2017");
					// prepočet referencovaných polí
                    for (int i = 0; i < callaza_i_dtSekcie.Rows.Count; i++)
					{
                        // Grids sit on panes in the order of the sections, starting at pane 2, so
                        // section i is recalculated on pane i + 2.
                        this.CALLAZA_m_PrepocetCelkom((i + 2).ToString(), callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString().Replace(".", ""), "", -1, 0.0);
                    }
                    // Imported VAT numbers have not been checked, so any earlier colouring is
                    // reset to black.
                    this.CALLAZA_m_OdznacenieICDPH();
                }
            }
            catch (Exception exc)
            {
                // Import errors are shown in a message box raised from the import thread.
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadFromXML" + " :: " + exc.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            finally
            {
                callaza_i_bThreadLoadFromXML = false;
                // Unfreezing here balances the Freeze(true) done before the thread started.
                this.CALLAZA_p_SboForm.Freeze(false);
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }
        private void CALLAZA_m_OverenieICDPH()
        {
            try
            {
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_03");
                // %par1% in the confirmation text becomes a line break.
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", Convert.ToChar(13) + "" + Convert.ToChar(10));
                
                // The check starts only if the user presses the first button, Yes.
                if (this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
                {
                    // The progress text and bar are reset before the check starts.
                    this.CALLAZA_m_InitItems();
                    
       			    // The check runs on its own thread, and this method returns once the thread
       			    // has started.
       			    Thread l_thOverenieICDPH = new Thread(new ThreadStart(this.CALLAZA_m_ThreadOverenieICDPH));
	                l_thOverenieICDPH.SetApartmentState(ApartmentState.STA);
		            l_thOverenieICDPH.Start();
                }
            }
            catch (Exception exc)
            {
                // Errors in resetting the items or starting the thread are rethrown with the form
                // and method prefix.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_OverenieICDPH" + " :: " + exc.Message);
            }
        }

        private void CALLAZA_m_ThreadOverenieICDPH()
        {
            // This flag is set before anything else. Closing the form clears it, and every loop
            // below stops on the next check.
            callaza_i_bThreadOverenieICDPH = true;
            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                // The check, import and export buttons are disabled while the check runs. The
                // finally block re-enables them unless the check was cancelled by closing.
                this.CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = false;
                this.CALLAZA_p_Items["CALLAZA_BNXML"].CALLAZA_p_SboItem.Enabled = false;
                this.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                // The total and current counts feed the progress event, one step per unique
                // number.
                long l_lCount = 0;
                long l_lCurrent = 0;
                ArrayList l_alIC = new ArrayList();
                SAPbouiCOM.DataTable l_dtTabulka;
                string l_sKvetSekcia = "";
                string l_sIC = "";
                SAPbouiCOM.Item l_sboItemGrid = null;
                string l_sName;
                ArrayList l_alNeplatnedIC = new ArrayList();
                // The invalid-number file name adds "_ICDPH_" to the form name in the reports
                // directory before CALLAZA_m_SetPath completes it.
                string l_sOutputTxt = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + this.CALLAZA_p_FormName + "_ICDPH_";
                l_sOutputTxt = CALLAZA_p_Bussiness.CALLAZA_m_SetPath(l_sOutputTxt, "txt");
                // First pass: only unique, unconfirmed, non-empty VAT numbers from the checked
                // sections are collected.
                for (int i = 0; i < callaza_i_dtSekcie.Rows.Count; i++)
                {
                    if (!callaza_i_bThreadOverenieICDPH)
                    {
                        break;
                    }
                    l_sKvetSekcia = callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();
                    // Only sections A.1, A.2, B.1, B.2, B.3.2, C.1 and C.2 carry VAT numbers to
                    // check; every other section is skipped.
                    switch (l_sKvetSekcia)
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
                            // ak netreba overovat IC DPH
                            continue;
                    }

                    l_sName = l_sKvetSekcia.Replace(".", "");
                    if (callaza_i_bThreadOverenieICDPH)
                    {
                        l_dtTabulka = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(l_sName);
                        l_sIC = "";
                        for (int i1 = 0; i1 < l_dtTabulka.Rows.Count; i1++)
                        {
                            // Column "1" of each checked section holds the VAT number.
                            l_sIC = l_dtTabulka.GetValue("1", i1).ToString();
                            // Empty values, numbers already confirmed in this add-on session,
                            // duplicates and values starting with "EU" are not sent to the
                            // service.
                            if (l_sIC != "" && !this.CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(l_sIC) && !l_alIC.Contains(l_sIC) && !l_sIC.StartsWith("EU"))
                            {
                                l_alIC.Add(l_sIC);
                            }
                        }
                    }
                }
                // Second pass: each collected number is sent to the VAT service one at a time.
                CALLAZA_VatService l_clsVATService = new CALLAZA_VatService();
                string l_sPocetnaZnacka = "";
                string l_sIcDph = "";
                l_lCount = l_alIC.Count;
                // This writes to the message item cached by CALLAZA_m_InitItems, which
                // CALLAZA_m_OverenieICDPH calls before starting this thread.
                this.CALLAZA_m_ProgressMessage(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"));
                // The progress handler is attached here and detached in the finally block.
                this.callaza_Inserting +=
                    new callaza_InsertingEventHandler(this.CALLAZA_m_OnOverenieICDPH);

                foreach (Object item in l_alIC)
                {
                    // A cancel stops the service calls at the next number; numbers already
                    // confirmed stay in the add-on-wide list.
                    if (!callaza_i_bThreadOverenieICDPH)
                    {
                        break;
                    }
                    if (item.ToString().Length > 2)
                    {
                        // The first two characters are passed separately from the rest. Values of
                        // two characters or fewer count as invalid without a call.
                        l_sPocetnaZnacka = item.ToString().Substring(0, 2);
                        // For example, "AB123" is split into "AB" and "123".
                        l_sIcDph = item.ToString().Substring(2, item.ToString().Length - 2);

                        // The service's message is written into callaza_i_sErrMsg; only the
                        // returned flag decides whether the number counts as valid.
                        if (l_clsVATService.m_CheckVatService(l_sPocetnaZnacka, l_sIcDph, out callaza_i_sErrMsg))
                        {
                            // Confirmed numbers are added to the add-on-wide list, so later checks
                            // and other forms skip them.
                            this.CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Add(item);
                        }
                        else
                        {
                            // Numbers the service rejects go to the list written to the
                            // invalid-number file.
                            l_alNeplatnedIC.Add(item);
                        }
                    }
                    else
                    {
                        l_alNeplatnedIC.Add(item);
                    }
                    l_lCurrent=l_lCurrent+1;
                    // With three numbers the events carry (3, 1), (3, 2) and (3, 3), so the bar
                    // reaches its maximum at the last number.
                    CALLAZA_InsertingEventArgs l_ev = new CALLAZA_InsertingEventArgs(l_lCount, l_lCurrent);
                    // Each number raises the progress event; the handler attached above moves the
                    // bar.
                    this.CALLAZA_m_OnInserting(l_ev);
               }
                // These flags are set only in the third pass and choose the final message.
                bool l_bExistujeNeplatneIC = false;
                bool l_bExistujePlatneIC = false;
                // The grids are frozen while cells are recoloured, and unfrozen in finally only if
                // the check was not cancelled.
                if (callaza_i_bThreadOverenieICDPH)
                {
                    this.CALLAZA_p_SboForm.Freeze(true);
                }
                // Third pass: each non-empty VAT number in the checked sections is coloured by its
                // state.
                for (int i = 0; i < callaza_i_dtSekcie.Rows.Count; i++)
                {
                    if (!callaza_i_bThreadOverenieICDPH)
                    {
                        break;
                    }
                    l_sKvetSekcia = callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();
                    switch (l_sKvetSekcia)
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
                            // ak netreba overovat IC DPH v sekcii
                            continue;
                    }

                    l_sName = l_sKvetSekcia.Replace(".", "");
                    l_sboItemGrid = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + l_sName);

                    SAPbouiCOM.Grid l_sboGrid = (SAPbouiCOM.Grid)(l_sboItemGrid.Specific);
                    l_dtTabulka = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(l_sName);

                    l_sIC = "";

                    int l_iVAtNumberColumnColor = 0;
                    for (int i1 = 0; i1 < l_dtTabulka.Rows.Count; i1++)
                    {
                        // Empty cells are skipped and change neither flag.
                        l_sIC = l_dtTabulka.GetValue("1", i1).ToString();
                        if (l_sIC != "")
                        {
                            if (!callaza_i_bThreadOverenieICDPH)
                            {
                                break;
                            }
                            // A number confirmed now or earlier in the add-on session counts as
                            // valid. Numbers never sent, such as ones of two characters or fewer,
                            // are not in the list and fall to the invalid branch.
                            if (this.CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(l_sIC))
                            {
                                l_bExistujePlatneIC = true;
                                // Black makes R | G | B equal 0, so valid numbers get colour 0.
                                // The same expression for red gives 255.
                                l_iVAtNumberColumnColor = Color.Black.R | Color.Black.G | Color.Black.B;
                                // Grid rows are addressed one-based here, so data row i1 is row i1
                                // + 1. Column 1 is the VAT number column.
                                l_sboGrid.CommonSetting.SetCellFontColor(i1 + 1, 1, l_iVAtNumberColumnColor);
                                continue;
                            }
                            else if (l_sIC.StartsWith("EU"))
                            {
                                // Numbers starting with "EU" get this fixed colour, which differs
                                // from both black and red. They set neither flag, so a grid
                                // holding only such numbers ends with the third message.
                                l_iVAtNumberColumnColor = 16711680;
                                l_sboGrid.CommonSetting.SetCellFontColor(i1 + 1, 1, l_iVAtNumberColumnColor);
                            }
                            else
                            {
                                l_bExistujeNeplatneIC = true;
                                l_iVAtNumberColumnColor = Color.Red.R | Color.Red.G | Color.Red.B;
                                l_sboGrid.CommonSetting.SetCellFontColor(i1 + 1, 1, l_iVAtNumberColumnColor);
                                continue;
                            }
                        }
                    }
                }

                // The success message needs at least one valid number and no invalid ones. With no
                // numbers at all, the third message is shown.
                if (!l_bExistujeNeplatneIC && l_bExistujePlatneIC)
                {
                    if (callaza_i_bThreadOverenieICDPH)
                    {
                        // The confirmation is shown only if the check was not cancelled.
                        this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_02"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK);
                    }
                }
                else if (l_bExistujeNeplatneIC && callaza_i_bThreadOverenieICDPH)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_01");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", Convert.ToChar(13) + "" + Convert.ToChar(10));
                    // %par1% becomes a line break and %par2% the invalid-number file path.
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", l_sOutputTxt);
                    if (this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
                    {
                        // The file of invalid numbers is written only if the user accepts.
                        this.CALLAZA_m_ZapisDoSuboruChybne(l_sOutputTxt, l_alNeplatnedIC);
                        try
                        {
                            // Failure to start Notepad is ignored.
                            Process.Start("notepad.exe", "\"" + l_sOutputTxt + "\"");
                        }
                        catch { }
                    }
                }
                else
                {
                    if (callaza_i_bThreadOverenieICDPH)
                    {
                        this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_06"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK);
                    }
                }
            }
            catch (Exception exc)
            {
                // An error in any pass is shown, and the finally block still restores the buttons
                // unless the check was cancelled.
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadOverenieICDPH" + " :: " + exc.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            finally
            {
                // After a cancel by closing, the form and its items are not touched again. Only
                // the status bar and the event handler are cleaned up.
                if (callaza_i_bThreadOverenieICDPH)
                {
                    this.CALLAZA_p_SboForm.Freeze(false);
                    callaza_i_bThreadOverenieICDPH = false;
                    this.CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = true;
                    this.CALLAZA_p_Items["CALLAZA_BNXML"].CALLAZA_p_SboItem.Enabled = true;
                    // The export button comes back only if the parent's rounding setting is on,
                    // which keeps the same rule CALLAZA_m_LoadForm applies at load.
                    this.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = this.CALLAZA_m_Zaokruhlovanie();
                }

                // The status bar is cleared even after a cancel, because it is not part of the
                // form's items.
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                // The handler is detached on every path so a later check does not attach it twice.
                this.callaza_Inserting -=
                    new callaza_InsertingEventHandler(this.CALLAZA_m_OnOverenieICDPH);
            }
        }
        private bool CALLAZA_m_Zaokruhlovanie()
        {
            // Returns the rounding setting of the first parent found, in the same order as the
            // constructor.
            if (callaza_i_clsFDDPH12 != null)
            {
                return callaza_i_clsFDDPH12.CALLAZA_p_Zaokruhlovanie;
            }
            else if (callaza_i_clsFDDPH18 != null)
            {
                return callaza_i_clsFDDPH18.CALLAZA_p_Zaokruhlovanie;
            }
            else if (callaza_i_clsFDDPH20 != null)
            {
                return callaza_i_clsFDDPH20.CALLAZA_p_Zaokruhlovanie;
            }
            // With no known parent the result is true, which matches the default in
            // CALLAZA_m_LoadForm.
            return true;
        }
        private void CALLAZA_m_OdznacenieICDPH()
        {
            try
            {
                SAPbouiCOM.DataTable l_dtTabulka;
                string l_sKvetSekcia = "";
                string l_sName = "";
                SAPbouiCOM.Item l_sboItemGrid = null;
                for (int i = 0; i < callaza_i_dtSekcie.Rows.Count; i++)
                {
                    l_sKvetSekcia = callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();
                    // This section list must match the one in the check, or some coloured cells
                    // would never be reset.
                    switch (l_sKvetSekcia)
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
                            // ak netreba overovat IC DPH
                            continue;
                    }

                    l_sName = l_sKvetSekcia.Replace(".", "");
                    // The form is not frozen here; the import thread that calls this has frozen it
                    // already.
                    l_sboItemGrid = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + l_sName);
                    SAPbouiCOM.Grid l_sboGrid = (SAPbouiCOM.Grid)(l_sboItemGrid.Specific);
                    l_dtTabulka = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(l_sName);

                    string l_sIC = "";
                    int l_iVAtNumberColumnColor = 0;
                    for (int i1 = 0; i1 < l_dtTabulka.Rows.Count; i1++)
                    {
                        l_sIC = l_dtTabulka.GetValue("1", i1).ToString();
                        if (l_sIC != "")
                        {
                            // Every non-empty VAT number in the checked sections is set back to
                            // black.
                            l_iVAtNumberColumnColor = Color.Black.R | Color.Black.G | Color.Black.B;
                            // The same one-based row and column 1 addressing as in the check is
                            // used, so exactly the cells the check coloured are reset.
                            l_sboGrid.CommonSetting.SetCellFontColor(i1 + 1, 1, l_iVAtNumberColumnColor);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_OdznacenieICDPH" + " :: " + exc.Message);
            }
        }
        private void CALLAZA_m_InitItems()
        {
            try
            {
                // The message item is cached in callaza_i_sboEPS here. CALLAZA_m_ProgressMessage
                // depends on it, so this must run before the check thread starts.
                callaza_i_sboEPS = (SAPbouiCOM.EditText)this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Specific;
                callaza_i_sboEPS.String = "";
                // The progress bar is restored before a new run, and item CALLAZA_EPB is emptied
                // through the business object.
                callaza_i_clsProgressBar.CALLAZA_m_Restore();
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EPB", "");
            }
            catch (Exception exc)
            {
                // Errors are rethrown to CALLAZA_m_OverenieICDPH, which adds its own prefix, so
                // the check thread is not started.
                throw exc;
            }
        }
        /// <summary>
        /// This moves the progress bar to the counts from the event.
        /// </summary>
        private void CALLAZA_m_OnOverenieICDPH(object sender, CALLAZA_InsertingEventArgs callaza_EventArgs)
        {
            try
            {
                // The maximum is set on every event, so the bar follows the count of unique
                // numbers collected in the check.
                callaza_i_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_InsertingProgressMaxValue;
                callaza_i_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_InsertingProgressCurrentValue;
                callaza_i_clsProgressBar.CALLAZA_m_Refresh();
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                // Clearing the parameter affects only this method's copy. The forced garbage
                // collection runs after every progress update.
                sender = null;
                GC.Collect();
            }
        }

        private void CALLAZA_m_ProgressMessage(string callaza_a_sMessage)
        {
            // Before CALLAZA_m_InitItems has run, callaza_i_sboEPS is not set.
            this.callaza_i_sboEPS.String = callaza_a_sMessage;
        }

        /// <summary>
        /// The event is raised only when a handler is attached.
        /// </summary>
        private void CALLAZA_m_OnInserting(CALLAZA_InsertingEventArgs callaza_EventArgs)
        {
            if (callaza_Inserting != null)
            {
                // Handlers run synchronously on the calling thread, which during a check is the
                // check thread.
                callaza_Inserting(this, callaza_EventArgs);
            }
        }
        #endregion PrivateMethods
        #endregion ClassImplementation
    }
}
