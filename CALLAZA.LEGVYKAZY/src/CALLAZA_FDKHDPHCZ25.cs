/*
 * Fills a report form opened from a CALLAZA_FDDPHCZ25 parent. The constructor copies the parent's
 * period and options and prepares the SQL texts. The form load runs the procedure query once per
 * section row into that section's grid, sums chosen grid columns into total items, and rolls those
 * totals into formula targets. An edit to a total column updates its item by subtracting the old
 * cell value, saved at focus, and adding the new one. Buttons check and export XML, reload a saved
 * XML, print a document list, or verify ICDPH values through CALLAZA_VatService. Long tasks run on
 * STA threads behind flags that the close handler reads.
 */
using System;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.ProgressBar;
using CALLAZA.Base.VatService;
using SAPbouiCOM;
using DataTable = System.Data.DataTable;

namespace CALLAZA.LEGVYKAZY
{
    public class CALLAZA_FDKHDPHCZ25 : CALLAZA_Form
    {
        /// <summary>
        /// Shared message buffer. Several methods and the worker threads overwrite it before they
        /// show a message. The ICDPH check also receives the service's error text into it through
        /// an out argument, so its content is only meaningful right after the line that filled it.
        /// </summary>
        string callaza_i_sErrMsg = String.Empty;
        /// <summary>
        /// Add-on object passed to the constructor. CALLAZA_p_AddOn and CALLAZA_p_Bussiness read
        /// through it. It also holds the list of confirmed ICDPH values that the ICDPH check reads
        /// and extends.
        /// </summary>
        CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Result of query 1 for the parent's template. The code reads U_CALLAZA_SAB and
        /// U_CALLAZA_KSAB from row 0, and the constructor loads sections only when this table has
        /// exactly one row.
        /// </summary>
        DataTable callaza_i_dtSablonaKH;
        /// <summary>
        /// One row per section. The Sekcia column gives names such as A.1, which decide the grid
        /// item, the data table, the procedure call and which value checks apply. The field stays
        /// null unless the template query returned one row.
        /// </summary>
        DataTable callaza_i_dtSekcie;
        /// <summary>
        /// Form number copied from the parent. It is put into both procedure texts and handed to
        /// the document-list print.
        /// </summary>
        int callaza_i_iFormNumber;
        /// <summary>
        /// Template and output directories. CALLAZA_m_LoadForm takes them from the add-on, and the
        /// XML export thread passes them to the generator.
        /// </summary>
        string callaza_i_TemplateDphDir = "";
        string callaza_i_OutputFdfDir = "";

        /// <summary>
        /// Time stamp copied from the parent. It must be set before the constructor substitutes
        /// callaza_Znacka, which is why CALLAZA_m_SettingParentForms runs first there.
        /// </summary>
        string callaza_i_sCasovaZnacka = "";
        /// <summary>
        /// Encoding name given to CALLAZA_Vykazy for the XML export.
        /// </summary>
        string callaza_i_sTypVystupu = "UTF8";

        /// <summary>
        /// Keys are section names without dots, such as A1 or B2, and values are the grid item's
        /// FromPane. CALLAZA_m_PrepocetCelkom uses it to find the grids of a pane when the call
        /// names no grid.
        /// </summary>
        Hashtable callaza_i_htGrids = new Hashtable(); // Oznacenie Gridu a PaneLevel
        /// <summary>
        /// Keys are total item IDs of the form CALLAZA_E&lt;grid&gt;&lt;column&gt;, and values are
        /// the section key. CALLAZA_m_LoadForm fills it only for grid columns that have such an
        /// item on the form. The focus and validate handlers and the recalculation read it.
        /// </summary>
        Hashtable callaza_i_htItemsCelkom = new Hashtable(); // Stlpce ktore sa prenasaju priamo v Celkom
        /// <summary>
        /// Entries have the form CALLAZA_G&lt;grid&gt;&lt;column&gt;, matching the item ID plus
        /// column ID that the validate handler builds. A null value in such a cell fails the
        /// validate.
        /// </summary>
        ArrayList callaza_i_alGridDateColumns = new ArrayList(); // Stlpce, ktore akceptuju iba datumy

        // Celkom
        string[,] callaza_i_aVzorceC = new string[,]{
        {   "CALLAZA_EH1Z" ,  "CALLAZA_EA45"     },
        {   "CALLAZA_EH1Z" ,  "CALLAZA_EA51"     },
        {   "CALLAZA_EH2Z" ,  "CALLAZA_EA47"     },
        {   "CALLAZA_EH2Z" ,  "CALLAZA_EA49"     },
        {   "CALLAZA_EH2Z" ,  "CALLAZA_EA53"     },
        {   "CALLAZA_EH2Z" ,  "CALLAZA_EA55"     },
        {   "CALLAZA_EH40Z" , "CALLAZA_EB25"     },
        {   "CALLAZA_EH40Z" , "CALLAZA_EB31"     },
        {   "CALLAZA_EH41Z" , "CALLAZA_EB27"     },
        {   "CALLAZA_EH41Z" , "CALLAZA_EB29"     },
        {   "CALLAZA_EH41Z" , "CALLAZA_EB33"     },
        {   "CALLAZA_EH41Z" , "CALLAZA_EB35"     },
        {   "CALLAZA_EH25Z" , "CALLAZA_EA15"     },
        {   "CALLAZA_EH10Z" , "CALLAZA_EB15"     },
        {   "CALLAZA_EH11Z" , "CALLAZA_EB17"     },
        {   "CALLAZA_EH11Z" , "CALLAZA_EB19"     },
        {   "CALLAZA_EH3_13" ,"CALLAZA_EA25"     },
        {   "CALLAZA_EH3_13" ,"CALLAZA_EA27"     },
        {   "CALLAZA_EH3_13" ,"CALLAZA_EA29"     }
        };

        /// <summary>
        /// The two date strings and the CALLAZA_p_PrepocetCM value copied from the parent. They are
        /// passed on unchanged to the document-list print.
        /// </summary>
        string callaza_i_sDatumOd = "";
        string callaza_i_sDatumDo = "";
        string callaza_i_sPrepocetCM = "";
        /// <summary>
        /// Parent's template code. The print receives it as CALLAZA_p_Sablona, while the print's
        /// CALLAZA_p_TemplateDPH takes the CALLAZA_ESAB item instead.
        /// </summary>
        string callaza_i_sTemplateDPH = "";
        /// <summary>
        /// Copied from the parent. When false, the XML button is disabled at load and again after
        /// the ICDPH check, formula targets are not rounded, and the procedure text receives N.
        /// </summary>
        bool callaza_i_bZaokruhlovanie;

        /// <summary>
        /// Each flag is set by its worker thread while it runs. The close handler refuses to close
        /// during a save or load. For the ICDPH check it clears that flag instead, so the check's
        /// loops stop.
        /// </summary>
        bool callaza_i_bThreadSaveToXML;
        bool callaza_i_bThreadLoadFromXML;
        bool callaza_i_bThreadOverenieICDPH;

        /// <summary>
        /// SQL texts read from the XML source file by index 1 to 6 in the constructor. Their
        /// placeholders are replaced there. The two procedure texts receive their procedure name at
        /// load and their action and section for each call.
        /// </summary>
        string callaza_i_sSelectSablonaKH = "";
        string callaza_i_sSelectSekcie = "";
        string callaza_i_sSelectExecDPHKH = "";
        string callaza_i_sSelectLVNastavenia = "";
        string callaza_i_sSelectKonstanty = "";
        string callaza_i_sSelectPopisy = "";
        string callaza_i_sSelectExecDPHKH_H = "";

        /// <summary>
        /// Progress bar bound to item CALLAZA_EPB. It is created at load and driven by the ICDPH
        /// check through the callaza_Inserting event.
        /// </summary>
        CALLAZA.Base.ProgressBar.CALLAZA_ProgressBar callaza_i_clsProgressBar;
        /// <summary>
        /// Parent form. It is set only when the parent's runtime type name matches, and load reads
        /// many of its items.
        /// </summary>
        CALLAZA_FDDPHCZ25 callaza_i_clsFDDPHCZ25;

        /// <summary>
        /// Cell value saved when a total column gets focus. It is the amount subtracted once the
        /// new value passes validation. It is reset to 0 after use and on every grid focus.
        /// </summary>
        double callaza_i_dOldValue = 0;
        /// <summary>
        /// Set by the before-action validate for total columns and read by the after-action
        /// validate. It carries that decision from one event to the next.
        /// </summary>
        bool callaza_i_bGridColCelkom = false;

        /// <summary>
        /// Status edit text CALLAZA_EPS. It is assigned in CALLAZA_m_InitItems, so
        /// CALLAZA_m_ProgressMessage works only after that method has run.
        /// </summary>
        SAPbouiCOM.EditText callaza_i_sboEPS;

        /// <summary>
        /// Raised by CALLAZA_m_OnInserting with progress counts during the ICDPH check.
        /// </summary>
        public event callaza_InsertingEventHandler callaza_Inserting;

        /// <summary>
        /// Order matters here. The parent link, time stamp, form number and rounding flag must be
        /// copied before the SQL texts are built, because the replacements below read them.
        /// </summary>
        public CALLAZA_FDKHDPHCZ25(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
            this.CALLAZA_m_SettingParentForms();

            // Query 1 returns the template rows. Its callaza_parameter becomes the parent's
            // template code.
            callaza_i_sSelectSablonaKH = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectSablonaKH = callaza_i_sSelectSablonaKH.Replace("callaza_parameter", this.callaza_i_clsFDDPHCZ25.CALLAZA_p_TemplateDPH);
            this.callaza_i_dtSablonaKH = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(this.callaza_i_sSelectSablonaKH);

            // Sections are loaded only when exactly one template row matches. With none or
            // several, callaza_i_dtSekcie stays null, and the form load will fail when it reads
            // row 0 or walks the sections.
            if (this.callaza_i_dtSablonaKH.Rows.Count == 1)
            {
                callaza_i_sSelectSekcie = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
                // Query 2 takes the template's U_CALLAZA_SAB value and returns the sections, one
                // per row.
                callaza_i_sSelectSekcie = callaza_i_sSelectSekcie.Replace("callaza_parameter", this.callaza_i_dtSablonaKH.Rows[0]["U_CALLAZA_SAB"].ToString());
                this.callaza_i_dtSekcie = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(this.callaza_i_sSelectSekcie);
            }

            // The procedure text keeps the placeholders callazaProcName, callaza_Akcia and
            // callaza_Sekcia. These are filled later, once the currency is known and for each
            // call.
            this.callaza_i_sSelectExecDPHKH = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
            // Each Replace swaps a fixed token for its value. For example, a prefix X and add-on
            // code Y turn PrefixNamespaceAddOnCode into XY. Tokens that are absent from the text
            // leave it unchanged.
            this.callaza_i_sSelectExecDPHKH = this.callaza_i_sSelectExecDPHKH.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            this.callaza_i_sSelectExecDPHKH = this.callaza_i_sSelectExecDPHKH.Replace("callaza_Sablona", this.callaza_i_clsFDDPHCZ25.CALLAZA_p_TemplateDPH);
            this.callaza_i_sSelectExecDPHKH = this.callaza_i_sSelectExecDPHKH.Replace("callaza_Znacka", this.callaza_i_sCasovaZnacka);
            // The form number and the rounding flag are inserted as text, so form number 3 becomes
            // 3 and a true flag becomes Y.
            this.callaza_i_sSelectExecDPHKH = this.callaza_i_sSelectExecDPHKH.Replace("callaza_FormNumber", this.callaza_i_iFormNumber.ToString());
            this.callaza_i_sSelectExecDPHKH = this.callaza_i_sSelectExecDPHKH.Replace("callaza_ZaokSucty", this.callaza_i_bZaokruhlovanie ? "Y" : "N");
            this.callaza_i_sSelectExecDPHKH = this.callaza_i_sSelectExecDPHKH.Replace("callaza_PrepocetFC", this.callaza_i_clsFDDPHCZ25.CALLAZA_p_PrepocetCM);

            // Duplicitne pouzitie: vdaka nemu je moznost plnit aj Hlasenie - Header
            this.callaza_i_sSelectExecDPHKH_H = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
            this.callaza_i_sSelectExecDPHKH_H = this.callaza_i_sSelectExecDPHKH_H.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            this.callaza_i_sSelectExecDPHKH_H = this.callaza_i_sSelectExecDPHKH_H.Replace("callaza_Sablona", this.callaza_i_clsFDDPHCZ25.CALLAZA_p_TemplateDPH);
            this.callaza_i_sSelectExecDPHKH_H = this.callaza_i_sSelectExecDPHKH_H.Replace("callaza_Znacka", this.callaza_i_sCasovaZnacka);
            this.callaza_i_sSelectExecDPHKH_H = this.callaza_i_sSelectExecDPHKH_H.Replace("callaza_FormNumber", this.callaza_i_iFormNumber.ToString());
            // Reads the rounding flag from the parent directly. That is the same value
            // CALLAZA_m_SettingParentForms copied into callaza_i_bZaokruhlovanie.
            this.callaza_i_sSelectExecDPHKH_H = this.callaza_i_sSelectExecDPHKH_H.Replace("callaza_ZaokSucty", this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Zaokruhlovanie ? "Y" : "N");
            this.callaza_i_sSelectExecDPHKH_H = this.callaza_i_sSelectExecDPHKH_H.Replace("callaza_PrepocetFC", this.callaza_i_clsFDDPHCZ25.CALLAZA_p_PrepocetCM);

            // Query 4 fills form items at load, query 5 supplies the constants table for the XML
            // export, and query 6 gives the column captions. callaza_parameter1 in query 6 becomes
            // the message language.
            this.callaza_i_sSelectLVNastavenia = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 4);
            this.callaza_i_sSelectKonstanty = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 5);
            this.callaza_i_sSelectPopisy = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 6);
            this.callaza_i_sSelectPopisy = this.callaza_i_sSelectPopisy.Replace("callaza_parameter1", CALLAZA_Lang.CALLAZA_p_MessagesLng);

        }

        /// <summary>
        /// Copies the period, form number and options only when the parent is CALLAZA_FDDPHCZ25.
        /// With any other parent, or none, callaza_i_clsFDDPHCZ25 stays null, and the constructor
        /// dereferences it right after this call.
        /// </summary>
        void CALLAZA_m_SettingParentForms()
        {
            string callaza_l_sParentName = String.Empty;

            if (this.CALLAZA_p_ParentObject != null)
            {
                callaza_l_sParentName = this.CALLAZA_p_ParentObject.GetType().FullName;

                // The check compares the full runtime type name, so only that exact class passes.
                // A derived class has a different full name.
                if (callaza_l_sParentName == "CALLAZA.LEGVYKAZY.CALLAZA_FDDPHCZ25")
                {
                    this.callaza_i_clsFDDPHCZ25 = (CALLAZA_FDDPHCZ25)this.CALLAZA_p_ParentObject;
                    this.callaza_i_iFormNumber = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_FormNumber;
                    this.callaza_i_sCasovaZnacka = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_CasovaZnacka;
                    this.callaza_i_sDatumOd = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_DatumOd;
                    this.callaza_i_sDatumDo = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_DatumDo;
                    this.callaza_i_sPrepocetCM = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_PrepocetCM;
                    this.callaza_i_sTemplateDPH = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_TemplateDPH;
                    this.callaza_i_bZaokruhlovanie = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Zaokruhlovanie;
                }
            }
        }

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return this.callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Business helper reached through the add-on. The SQL, help, rounding, path and date
        /// helpers used in this form all go through it.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// Reads item CALLAZA_ECN, which CALLAZA_m_LoadForm copies from the parent. The
        /// document-list print receives it.
        /// </summary>
        public String CALLAZA_p_NazovFirmy
        {
            get { return this.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value; }
        }

        /// <summary>
        /// Joins four items as EUL, a space, ECUL, a comma and a space, EPSC, a space, and EMES.
        /// Empty items leave their separators in place.
        /// </summary>
        public string CALLAZA_p_Adresa
        {
            get { return this.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + this.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + ","
        + " " + this.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " + this.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value; }
        }

        /// <summary>
        /// The form is filled before the base load runs. If loading closes the form, the base call
        /// still follows.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            this.CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out Boolean BubbleEvent)
        {
            // Runs the procedure with action 3 and an empty section before the base close. The
            // returned table is ignored, so the call matters only for what the procedure does.
            string callaza_l_sSelectUrovenUO = this.callaza_i_sSelectExecDPHKH.Replace("callaza_Sekcia", "");

            this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelectUrovenUO.Replace("callaza_Akcia", "3"));

            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Folder tab buttons switch the pane. Panes 2 to 9 hold the section grids, in the same
        /// order the sections are loaded. Any button whose ID contains CALLAZA_BH opens help for
        /// that item. The base handler always runs, even after an error.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out Boolean BubbleEvent)
        {
            try
            {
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
                    case "CALLAZA_FA3":
                        this.CALLAZA_p_SboForm.PaneLevel = 4;
                        break;
                    case "CALLAZA_FA4":
                        this.CALLAZA_p_SboForm.PaneLevel = 5;
                        break;
                    case "CALLAZA_FA5":
                        this.CALLAZA_p_SboForm.PaneLevel = 6;
                        break;
                    case "CALLAZA_FB1":
                        this.CALLAZA_p_SboForm.PaneLevel = 7;
                        break;
                    case "CALLAZA_FB2":
                        this.CALLAZA_p_SboForm.PaneLevel = 8;
                        break;
                    case "CALLAZA_FB3C":
                        this.CALLAZA_p_SboForm.PaneLevel = 9;
                        break;
                }

                if (pVal.ItemUID.IndexOf("CALLAZA_BH") != -1)
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetHelp(this.CALLAZA_p_FormName, pVal.ItemUID);
                }
            }
            catch (Exception callaza_e_CallError)
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_e_CallError.Message);
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out Boolean BubbleEvent)
        {
            string callaza_l_strItemUID = pVal.ItemUID;  //We keep the ItemUID sent by the event

            switch (callaza_l_strItemUID)
            {
                // The filing type is derived first, because the value check and the XML export
                // both read CALLAZA_ODPRR. Export runs only when the check passes or the user
                // chooses to continue.
                case "CALLAZA_BXML":
                    this.CALLAZA_m_NastavHodnoty("CALLAZA_ODPRR", "");  // Nastavuje Hodnotu pre Druh podania
                    if (!this.CALLAZA_m_KontrolaHodnot())
                    {
                        break;
                    }
                    this.CALLAZA_m_SaveToXML();
                    break;

                case "CALLAZA_BZD":
                    // Printing runs on the UI thread and holds the event until it ends. The XML
                    // and ICDPH actions start worker threads instead.
                    this.CALLAZA_m_PrintZoznamDokladov();
                    break;

                case "CALLAZA_BNXML":
                    this.CALLAZA_m_LoadFromXML();
                    break;

                case "CALLAZA_BOIC":
                    this.CALLAZA_m_OverenieICDPH();
                    break;
            }

            // The base handler runs after every button, including when the check stops the export.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out Boolean BubbleEvent)
        {
            // Closing is allowed by default, and only a running save or load turns it off.
            BubbleEvent = true;

            try
            {
                // A running export or load keeps the form open, because those threads still read
                // and write this form's items and data tables.
                if (callaza_i_bThreadSaveToXML || callaza_i_bThreadLoadFromXML)
                {
                    BubbleEvent = false;
                }
                else if (callaza_i_bThreadOverenieICDPH)
                {
                    // During the ICDPH check the close goes ahead. Clearing the flag makes the
                    // thread's loops stop and also skips the UI reset in its finally block.
                    callaza_i_bThreadOverenieICDPH = false;
                }
            }
            catch { }

            if (BubbleEvent)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        protected override void CALLAZA_m_MENU_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out Boolean BubbleEvent)
        {
            BubbleEvent = true;

            // Events whose FormUID is 1300 are cancelled and the base handler is skipped. All
            // others pass to the base.
            if (pVal.FormUID == "1300")
            {
                BubbleEvent = false;
            }

            if (BubbleEvent)
            {
                base.CALLAZA_m_MENU_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }


        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out Boolean BubbleEvent)
        {
            // Only grid items are considered. The grid key is the item ID without CALLAZA_G, so
            // CALLAZA_GA1 with column 10 uses data table A1 and looks for total item
            // CALLAZA_EA110.
            if (pVal.ItemUID.StartsWith("CALLAZA_G"))
            {
                callaza_i_dOldValue = 0;
                // For a total column the current cell value is saved, so a later change can be
                // applied as a difference. For other columns the old value stays 0.
                if (callaza_i_htItemsCelkom.ContainsKey(pVal.ItemUID.Replace("CALLAZA_G", "CALLAZA_E") + pVal.ColUID.ToString()))
                {
                    callaza_i_dOldValue = Double.Parse(this.CALLAZA_p_SboForm.DataSources.DataTables.Item(pVal.ItemUID.Replace("CALLAZA_G", "")).GetValue(pVal.ColUID, pVal.Row).ToString());
                }
            }

            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionTRUE(ref ItemEvent pVal, out Boolean BubbleEvent)
        {
            BubbleEvent = true;

            // The flag is cleared on every validate, so a value left over from an earlier cell
            // never triggers a recalculation.
            callaza_i_bGridColCelkom = false;

            if (pVal.ItemUID.StartsWith("CALLAZA_G"))
            {
                if (callaza_i_htItemsCelkom.ContainsKey(pVal.ItemUID.Replace("CALLAZA_G", "CALLAZA_E") + pVal.ColUID.ToString()))
                {
                    callaza_i_bGridColCelkom = true;
                }
                else if (callaza_i_alGridDateColumns.Contains(pVal.ItemUID + pVal.ColUID.ToString()) &&
                    this.CALLAZA_p_SboForm.DataSources.DataTables.Item(pVal.ItemUID.Replace("CALLAZA_G", "")).GetValue(pVal.ColUID, pVal.Row) == null)
                {
                    // A null value in a date column stops the validate and shows a message with a
                    // cancel button. The base handler is then skipped.
                    BubbleEvent = false;
                    this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_VALIDATE_BeforeActionTRUE_01"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
                }
            }

            if (BubbleEvent) base.CALLAZA_m_VALIDATE_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out Boolean BubbleEvent)
        {
            // Recalculates only when the before-action found a total column, the cell changed, and
            // the validate succeeded.
            if (pVal.ItemUID.StartsWith("CALLAZA_G") &&
                callaza_i_bGridColCelkom &&
                pVal.ItemChanged &&
                pVal.ActionSuccess)
            {
                // Passes the row and the saved old value, so the total changes by the difference.
                // For example, a total of 500 with old cell 100 and new cell 150 becomes 500 - 100
                // + 150 = 550.
                this.CALLAZA_m_PrepocetCelkom(this.CALLAZA_p_SboForm.PaneLevel.ToString(), pVal.ItemUID.Replace("CALLAZA_G", ""), pVal.ColUID, pVal.Row, callaza_i_dOldValue);
                // Reset so that a second validate without a new focus does not subtract the same
                // old value again.
                callaza_i_dOldValue = 0;
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        private void CALLAZA_m_LoadForm()
        {
            // Set to false on any handled failure, and the finally block then closes the form.
            Boolean callaza_l_bLoadForm = true;

            try
            {
                // All six toolbar switches are turned off for this form.
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // Starts on pane 1, the pane that the CALLAZA_FUVOD tab also selects.
                this.CALLAZA_p_SboForm.PaneLevel = 1;

                this.callaza_i_clsProgressBar = new CALLAZA.Base.ProgressBar.CALLAZA_ProgressBar(this.CALLAZA_p_SboForm, "CALLAZA_EPB");

                // Fills form items from the query 4 record before the template check, so those
                // values are set even when the form is about to close.
                base.CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(this.callaza_i_sSelectLVNastavenia);
                // The section table is only filled when the template query returned exactly one
                // row; otherwise the form is closed without reading the template.
                if (this.callaza_i_dtSekcie == null)
                {
                    callaza_l_bLoadForm = false;
                    this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: U_CALLAZA_SAB rows = " + this.callaza_i_dtSablonaKH.Rows.Count.ToString(), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                    return;
                }
                // Row 0 is the only template row here, because the null check above means exactly
                // one row was returned.
                base.CALLAZA_p_Items["CALLAZA_EDPH@"].CALLAZA_p_Value = this.callaza_i_dtSablonaKH.Rows[0]["U_CALLAZA_SAB"].ToString();
                base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = this.callaza_i_dtSablonaKH.Rows[0]["U_CALLAZA_KSAB"].ToString();

                // Header values are copied item by item from the parent, so this form shows what
                // the parent holds when the load runs.
                base.CALLAZA_p_Items["CALLAZA_EFU"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EFU"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_EFUP"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EFUP"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_EPFU"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EPFU"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_EPFUP"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EPFUP"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;

                base.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_HDPO"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_HDPO"].CALLAZA_p_Value;

                base.CALLAZA_p_Items["CALLAZA_EDD"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EDD"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_EOOD"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EOOD"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_EODO"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EODO"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_ESTAT"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ESTAT"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_ECULP"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ECULP"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_EMAIL"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EMAIL"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value;

                base.CALLAZA_p_Items["CALLAZA_CZT"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_CZT"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_CZK"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_CZK"].CALLAZA_p_Value;

                base.CALLAZA_p_Items["CALLAZA_EZN"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EZN"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_EZM"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EZM"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_EZP"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EZP"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_EZIC"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EZIC"].CALLAZA_p_Value;
                // CALLAZA_EZDN is copied through CALLAZA_p_ValueConverted, while its neighbours
                // use CALLAZA_p_Value.
                base.CALLAZA_p_Items["CALLAZA_EZDN"].CALLAZA_p_ValueConverted = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EZDN"].CALLAZA_p_ValueConverted;
                base.CALLAZA_p_Items["CALLAZA_EZEC"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EZEC"].CALLAZA_p_Value;

                base.CALLAZA_p_Items["CALLAZA_EOSM"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EOSM"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_EOSP"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EOSP"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_EOSV"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EOSV"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_EDP"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EDP"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_EZSM"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EZSM"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_EZSP"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EZSP"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_EZST"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EZST"].CALLAZA_p_Value;

                base.CALLAZA_p_Items["CALLAZA_ER1Z"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ER1Z"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_ER2Z"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ER2Z"].CALLAZA_p_Value;

                base.CALLAZA_p_Items["CALLAZA_ER10Z"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ER10Z"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_ER11Z"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ER11Z"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_ER25Z"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ER25Z"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_ER40Z"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ER40Z"].CALLAZA_p_Value;
                base.CALLAZA_p_Items["CALLAZA_ER41Z"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ER41Z"].CALLAZA_p_Value;

                SAPbouiCOM.Grid callaza_l_sbogrdGrid;
                // CALLAZA_ER3_13 is a derived sum of the parent's rows 3, 4, 5, 6, 9, 12 and 13;
                // for example, 100 + 0 + 50 + 0 + 0 + 25 + 0 = 175. It is also a formula target in
                // callaza_i_aVzorceC, where it is rebuilt from the section totals.
                Double callaza_l_dHodnota = this.CALLAZA_m_ParseDouble(this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ER3Z"].CALLAZA_p_ValueConverted);
                callaza_l_dHodnota += this.CALLAZA_m_ParseDouble(this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ER4Z"].CALLAZA_p_ValueConverted);
                callaza_l_dHodnota += this.CALLAZA_m_ParseDouble(this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ER5Z"].CALLAZA_p_ValueConverted);
                callaza_l_dHodnota += this.CALLAZA_m_ParseDouble(this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ER6Z"].CALLAZA_p_ValueConverted);
                callaza_l_dHodnota += this.CALLAZA_m_ParseDouble(this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ER9Z"].CALLAZA_p_ValueConverted);
                callaza_l_dHodnota += this.CALLAZA_m_ParseDouble(this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ER12Z"].CALLAZA_p_ValueConverted);
                callaza_l_dHodnota += this.CALLAZA_m_ParseDouble(this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ER13Z"].CALLAZA_p_ValueConverted);
                // The sum is stored as text through CALLAZA_p_ValueConverted.
                base.CALLAZA_p_Items["CALLAZA_ER3_13"].CALLAZA_p_ValueConverted = callaza_l_dHodnota.ToString();

                // Compares the parent's CALLAZA_p_MenaSablony with the add-on's
                // CALLAZA_p_LocalCurrency. Equal picks DPH_KH, and different picks DPHCM_KH. The
                // token is gone after this Replace, so the choice holds for the rest of the form's
                // life.
                if (this.callaza_i_clsFDDPHCZ25.CALLAZA_p_MenaSablony == this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    this.callaza_i_sSelectExecDPHKH = this.callaza_i_sSelectExecDPHKH.Replace("callazaProcName", "DPH_KH");
                    this.callaza_i_sSelectExecDPHKH_H = this.callaza_i_sSelectExecDPHKH_H.Replace("callazaProcName", "DPH_KH2");
                }
                else
                {
                    this.callaza_i_sSelectExecDPHKH = this.callaza_i_sSelectExecDPHKH.Replace("callazaProcName", "DPHCM_KH");
                    this.callaza_i_sSelectExecDPHKH_H = this.callaza_i_sSelectExecDPHKH_H.Replace("callazaProcName", "DPHCM_KH2");
                }

                callaza_i_TemplateDphDir = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputFdfDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                if (this.callaza_i_clsFDDPHCZ25 != null)
                {
                    // Without rounding the XML button starts disabled. The ICDPH check's finally
                    // block restores it to this same state.
                    if (!this.callaza_i_bZaokruhlovanie)
                    {
                        base.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                    }

                    String callaza_l_sDil = "";
                    String callaza_l_sGrid = "";
                    Item callaza_l_sboGrid;
                    String callaza_l_strSQL = "";
                    String callaza_l_sNazov = "";
                    GridColumn callaza_l_sboColumn;
                    BoFieldsType callaza_l_oType;

                    String callaza_l_strItemUID = "";

                    // The caption rows for all grids are read once, then filtered per grid and
                    // column below.
                    DataTable callaza_l_dtPopisy = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(this.callaza_i_sSelectPopisy);

                    for (Int32 callaza_l_iCnt = 0; callaza_l_iCnt <= this.callaza_i_dtSekcie.Rows.Count - 1; callaza_l_iCnt++)
                    {
                        // A section name such as "A.1" becomes the grid key "A1". The grid item is
                        // CALLAZA_GA1, the data table is A1, and the total items are
                        // CALLAZA_EA1<column>.
                        callaza_l_sDil = this.callaza_i_dtSekcie.Rows[callaza_l_iCnt]["Sekcia"].ToString();
                        callaza_l_sGrid = callaza_l_sDil.Replace(".", "");

                        // Action 2 with the section name asks the procedure for that section's
                        // grid rows.
                        callaza_l_strSQL = this.callaza_i_sSelectExecDPHKH.Replace("callaza_Akcia", "2");
                        callaza_l_strSQL = callaza_l_strSQL.Replace("callaza_Sekcia", callaza_l_sDil);

                        // A grid item must exist on the form for every section row. A missing item
                        // throws to the outer catch, which rethrows.
                        callaza_l_sboGrid = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_l_sGrid);
                        // Section keys must be unique. Hashtable.Add throws on a repeated key, and
                        // this line sits outside the inner try, so that exception reaches the
                        // outer catch.
                        this.callaza_i_htGrids.Add(callaza_l_sGrid, callaza_l_sboGrid.FromPane); // Kvoli Celkom hashtable, kde je mozne urcit Grid
                        callaza_l_sbogrdGrid = (SAPbouiCOM.Grid)callaza_l_sboGrid.Specific;

                        // A data table named after the section key backs the grid. The total,
                        // validate and check code all find it by that name.
                        this.CALLAZA_p_SboForm.DataSources.DataTables.Add(callaza_l_sGrid); // Doplnene kvoli celkom
                        try
                        {

                            this.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sGrid).ExecuteQuery(callaza_l_strSQL);
                            callaza_l_sbogrdGrid.DataTable = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sGrid);

                            // When the last column of row 0 reads as the text null, row 0 is
                            // removed before the columns are set up.
                            if (callaza_l_sbogrdGrid.DataTable.GetValue((callaza_l_sbogrdGrid.Columns.Count - 1), 0).ToString() == "null")
                            {
                                callaza_l_sbogrdGrid.DataTable.Rows.Remove(0);
                            }

                            // Each column is set up inside its own try, so a failure on one column
                            // skips only the rest of that column's setup.
                            for (Int32 callaza_l_iCntC = 0; callaza_l_iCntC <= callaza_l_sbogrdGrid.Columns.Count - 1; callaza_l_iCntC++)
                            {
                                try
                                {
                                    callaza_l_sboColumn = callaza_l_sbogrdGrid.Columns.Item(callaza_l_iCntC);
                                    callaza_l_sNazov = callaza_l_sboColumn.UniqueID;

                                    // Column UZ gets linked object type 30, except in sections A.5
                                    // and B.3. It never becomes a total column, because the total
                                    // lookup is in the else branch.
                                    if (callaza_l_sNazov == "UZ")
                                    {
                                        if (((callaza_l_sDil != "A.5") & (callaza_l_sDil != "B.3")))
                                        {
                                            ((SAPbouiCOM.EditTextColumn)callaza_l_sboColumn).LinkedObjectType = "30";
                                        }
                                    }
                                    else
                                    {
                                        try
                                        {
                                            // Only columns that have a matching
                                            // CALLAZA_E<grid><column> item on the form become
                                            // total columns. Edits in those columns then update
                                            // the item through the recalculation. The empty catch
                                            // means a column with no such item, or a duplicate, is
                                            // simply skipped.
                                            if (base.CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_E" + callaza_l_sGrid + callaza_l_sNazov))
                                            {
                                                callaza_l_strItemUID = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_E" + callaza_l_sGrid + callaza_l_sNazov).UniqueID;
                                                this.callaza_i_htItemsCelkom.Add(callaza_l_strItemUID, callaza_l_sGrid);
                                            }
                                        }
                                        catch { }
                                    }

                                    // The type is read from the data table, which holds the column
                                    // types returned by the query.
                                    callaza_l_oType = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sGrid).Columns.Item(callaza_l_sNazov).Type;

                                    // Every type other than not defined, alphanumeric, text and
                                    // date is right-aligned.
                                    if ((callaza_l_oType != BoFieldsType.ft_NotDefined) & (callaza_l_oType != BoFieldsType.ft_AlphaNumeric) & (callaza_l_oType != BoFieldsType.ft_Text) & (callaza_l_oType != BoFieldsType.ft_Date))
                                    {
                                        callaza_l_sboColumn.RightJustified = true;
                                    }

                                    // Date columns are recorded with the grid item ID, the same
                                    // form the validate handler builds for its lookup.
                                    if (callaza_l_oType == BoFieldsType.ft_Date)
                                    {
                                        this.callaza_i_alGridDateColumns.Add("CALLAZA_G" + callaza_l_sGrid + callaza_l_sNazov);
                                    }

                                    // Select filters the caption rows for this grid and column.
                                    // When several rows match, the last one sets the caption.
                                    foreach (DataRow callaza_l_drPopis in callaza_l_dtPopisy.Select("U_CALLAZA_ITM='CALLAZA_G" + callaza_l_sGrid + "' AND U_CALLAZA_COL='" + callaza_l_sNazov + "'"))
                                    {
                                        // UZ and P take the description alone. Other columns keep
                                        // their ID in front, so column 5 with description Base is
                                        // titled 5 Base.
                                        if (callaza_l_sNazov == "UZ" || callaza_l_sNazov == "P")
                                        {
                                            callaza_l_sboColumn.TitleObject.Caption = callaza_l_drPopis["U_CALLAZA_OBS"].ToString();
                                        }
                                        else
                                        {
                                            callaza_l_sboColumn.TitleObject.Caption = callaza_l_sNazov + " " + callaza_l_drPopis["U_CALLAZA_OBS"].ToString();
                                        }
                                    }
                                }
                                catch { }
                            }

                            {
                                // Runs a full recalculation for this grid. Row -1 and no column
                                // sum every registered total column over all rows, then update the
                                // formula targets that use them.
                                Int32 callaza_l_iPaneLevelCn = callaza_l_sboGrid.FromPane;
                                this.CALLAZA_m_PrepocetCelkom(callaza_l_iPaneLevelCn.ToString(), callaza_l_sGrid, "", -1, 0);
                            }
                        }
                        catch (Exception callaza_e_CallError)
                        {
                            // A failing section stops the loop and shows the error, and the
                            // finally block closes the form. Later sections are not loaded.
                            callaza_l_bLoadForm = false;
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + callaza_e_CallError.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
                            break;
                        }
                    }
                }
            }
            catch (Exception callaza_e_CallError)
            {
                // Wraps the message with the form and method name. The new exception carries only
                // the text, not the original exception.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + callaza_e_CallError.Message);
            }
            finally
            {
                // Closes the form only after the template or a section failed to load. An outer
                // exception is rethrown instead, and the form stays open.
                if (!callaza_l_bLoadForm)
                {
                    this.CALLAZA_p_SboForm.Close();
                }
            }
        }



        /// <summary>
        /// Export runs on its own STA thread so the UI event returns at once. The close button is
        /// blocked while callaza_i_bThreadSaveToXML is set.
        /// </summary>
        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                // The thread only starts the work and reports its own errors. Only a failure to
                // create or start it reaches this catch.
                Thread callaza_l_trdInsert = new Thread(CALLAZA_m_ThreadSaveToXML);
                callaza_l_trdInsert.SetApartmentState(ApartmentState.STA);
                callaza_l_trdInsert.Start();
            }
            catch (Exception callaza_e_CallError)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + callaza_e_CallError.Message);
            }
        }

        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                // The status text is shown before the busy flag is set. CALLAZA_m_SetCultureInfoUS
                // runs on this worker thread before any data is read.
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_ThreadSaveToXML_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                this.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                this.callaza_i_bThreadSaveToXML = true;

                DataSet callaza_l_dsHlavny = new DataSet();
                CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                callaza_l_clsVykazy.CALLAZA_p_Encoding = this.callaza_i_sTypVystupu;

                DataTable callaza_l_dt = null;
                String callaza_l_sVzorPrikazu = "";
                String callaza_l_sSablona = "";

                callaza_l_sVzorPrikazu = "";
                // Query 5 supplies the constants table that is passed to the generator with the
                // dataset.
                callaza_l_dt = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(this.callaza_i_sSelectKonstanty);

                callaza_l_sSablona = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                // The schema path is the schema directory, the prefix, the template code from
                // CALLAZA_ESAB and the schema extension. The new dataset gets that schema and no
                // rows.
                callaza_l_dsHlavny.ReadXmlSchema(this.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_l_sSablona + CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

                // The generator receives this form itself, the template code, both directories,
                // the dataset, the constants, an empty command pattern and fixed flags.
                callaza_l_clsVykazy.CALLAZA_m_GenerujXMLFromDataSet3(this, callaza_l_sSablona, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, callaza_l_dsHlavny, callaza_l_dt, false, callaza_l_sVzorPrikazu, true, 0);
            }
            catch (Exception callaza_e_CallError)
            {
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + callaza_e_CallError.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            finally
            {
                // Cleared even after an error, so the form can be closed again.
                this.callaza_i_bThreadSaveToXML = false;
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Returns true unless an exception was caught and shown. Grid and column set the scope. An
        /// empty grid takes every grid on the given pane, and an empty column takes every
        /// registered total of each grid. Row -1 sums whole columns, while a row index applies a
        /// single edit as a difference.
        /// </summary>
        Boolean CALLAZA_m_PrepocetCelkom(String callaza_a_sPaneLevel, String callaza_a_sGrid, String callaza_a_sColUID, Int32 callaza_a_iRow, Double callaza_a_dOldValue)
        {
            Boolean callaza_l_bPrepocetCelkom = true;

            try
            {
                ArrayList callaza_l_alGrids = new ArrayList();
                ArrayList callaza_l_alItemsCelkom = new ArrayList();

                // Urcenie Gridov, ktore sa maju pouzit
                if (String.IsNullOrEmpty(callaza_a_sGrid))
                {
                    // Pane levels are compared as text, so callers pass the pane number as a
                    // string such as 2.
                    foreach (DictionaryEntry de in this.callaza_i_htGrids)
                    {
                        if (de.Value.ToString() == callaza_a_sPaneLevel)
                        {
                            callaza_l_alGrids.Add(de.Key);
                        }
                    }

                }
                else
                {
                    // When a grid is named, the pane argument is not used.
                    callaza_l_alGrids.Add(callaza_a_sGrid);
                }
                // Urcenie Gridov, ktore sa maju pouzit

                String callaza_l_sGrid = "";
                Double callaza_l_dHodnota = 0;
                Double callaza_l_DHodnotaCelkom = 0;
                String callaza_l_sItemCelkom = "";
                SAPbouiCOM.DataTable callaza_l_dtGrid;

                foreach (string callaza_l_sGr in callaza_l_alGrids)
                {
                    callaza_l_sGrid = callaza_l_sGr;
                    callaza_l_dtGrid = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sGrid);

                    // Urcenie Prvkov v Celkom, ktore sa maju pouzit
                    if (String.IsNullOrEmpty(callaza_a_sColUID))
                    {
                        foreach (DictionaryEntry de in this.callaza_i_htItemsCelkom)
                        {
                            if (de.Value.ToString() == callaza_l_sGrid)
                            {
                                callaza_l_alItemsCelkom.Add(de.Key);
                            }
                        }

                    }
                    else
                    {
                        // With a column given, the item name is built directly as CALLAZA_E plus
                        // the grid key plus the column ID.
                        callaza_l_alItemsCelkom.Add("CALLAZA_E" + callaza_l_sGrid + callaza_a_sColUID);
                    }
                    // Urcenie Prvkov v Celkom, ktore sa maju pouzit

                    // Spochytanie v Celkom
                    foreach (string callaza_l_sIC in callaza_l_alItemsCelkom)
                    {
                        callaza_l_dHodnota = 0;

                        // The item's current value is read first. The single-row path starts from
                        // it, while the full path below replaces it.
                        callaza_l_DHodnotaCelkom = this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_sIC].CALLAZA_p_ValueConverted);

                        callaza_l_sItemCelkom = callaza_l_sIC;
                        // Removing CALLAZA_E plus the grid key leaves the column ID. For example,
                        // CALLAZA_EA110 in grid A1 gives column 10.
                        callaza_l_sItemCelkom = callaza_l_sItemCelkom.Replace("CALLAZA_E" + callaza_l_sGr, "");

                        if (callaza_a_iRow > -1)
                        {
                            // The new cell value is read from the data table at the edited row and
                            // parsed with Double.Parse.
                            callaza_l_dHodnota = Double.Parse(this.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sGr).GetValue(callaza_l_sItemCelkom, callaza_a_iRow).ToString());
                            callaza_l_DHodnotaCelkom = callaza_l_DHodnotaCelkom - callaza_a_dOldValue + callaza_l_dHodnota;

                            this.CALLAZA_p_Items[callaza_l_sIC].CALLAZA_p_ValueConverted = callaza_l_DHodnotaCelkom.ToString();
                            // The loop stops after the first item. With a column given, the list
                            // holds that one item.
                            break;
                        }

                        // Full recalculation path (row -1) sums every row of the grid column,
                        // starting from zero.
                        callaza_l_DHodnotaCelkom = 0;
                        for (Int32 iRow = 0; iRow < callaza_l_dtGrid.Rows.Count; iRow++)
                        {
                            // Each cell is parsed with Double.Parse, so every cell in a total
                            // column must hold a number for the sum to complete.
                            callaza_l_dHodnota = Double.Parse(callaza_l_dtGrid.GetValue(callaza_l_sItemCelkom, iRow).ToString());
                            callaza_l_DHodnotaCelkom += callaza_l_dHodnota;
                        }

                        this.CALLAZA_p_Items[callaza_l_sIC].CALLAZA_p_ValueConverted = callaza_l_DHodnotaCelkom.ToString();
                    }
                    //Konec Spochytania v Celkom

                    //Spochytanie v Grande
                    {
                        string callaza_l_sItem = "";
                        string callaza_l_sItemPrev = "";
                        string callaza_l_sItemCur = "";
                        Boolean callaza_l_bSomElementu = false;

                        // Obchadzanie Vzorcov za pomoci obchadzania Poloziek v Celkom

                        for (Int32 callaza_l_iCnt = 0; callaza_l_iCnt < this.callaza_i_aVzorceC.Length / 2; callaza_l_iCnt++)
                        {
                            // Each row of callaza_i_aVzorceC is a target and one source. Adjacent
                            // rows with the same target form one sum, for example CALLAZA_EH41Z =
                            // EB27 + EB29 + EB33 + EB35. The row count is Length / 2, which is 19
                            // here. Rows for one target must stay adjacent, because each change of
                            // target starts a new sum.
                            callaza_l_sItem = this.callaza_i_aVzorceC[callaza_l_iCnt, 0];

                            // When the target changes, the previous group's finished sum is
                            // written if flagged. Then the sum and the flag restart for the new
                            // group.
                            if (callaza_l_sItem != callaza_l_sItemPrev)
                            {
                                // A target is written back only when one of its sources was among
                                // the items recalculated in this call. That keeps unrelated totals
                                // untouched. For example, editing CALLAZA_EA47 rewrites
                                // CALLAZA_EH2Z from EA47+EA49+EA53+EA55 and leaves CALLAZA_EH1Z
                                // alone.
                                if (callaza_l_sItemPrev != "" & callaza_l_bSomElementu)
                                {  // Hodnota celkom uz je spochytana a zaokruhlena
                                    // With rounding on, the sum goes to
                                    // CALLAZA_m_ZaokruhliMatematicky as a decimal with 0 decimals
                                    // and comes back as a double.
                                    if (this.callaza_i_bZaokruhlovanie)
                                        callaza_l_DHodnotaCelkom = Convert.ToDouble(this.CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(Convert.ToDecimal(callaza_l_DHodnotaCelkom), 0));

                                    this.CALLAZA_p_Items[callaza_l_sItemPrev].CALLAZA_p_ValueConverted = callaza_l_DHodnotaCelkom.ToString();
                                }

                                callaza_l_sItemPrev = callaza_l_sItem;
                                callaza_l_bSomElementu = false;

                                callaza_l_dHodnota = 0;
                                callaza_l_DHodnotaCelkom = 0;
                            }

                            callaza_l_sItemCur = this.callaza_i_aVzorceC[callaza_l_iCnt, 1];
                            // The flag becomes true once any source of the group is among the
                            // items recalculated in this call, and it stays true for the rest of
                            // the group.
                            callaza_l_bSomElementu = callaza_l_bSomElementu || callaza_l_alItemsCelkom.Contains(callaza_l_sItemCur);

                            // Every source is summed from its item whether or not it was
                            // recalculated, so a written target covers all of its sources.
                            callaza_l_dHodnota = this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_sItemCur].CALLAZA_p_ValueConverted);
                            callaza_l_DHodnotaCelkom += callaza_l_dHodnota;
                        }
                        // Koniec obchadzania

                        // Spochytanie a zaokruhlenie posledneho elementu
                        if (callaza_l_bSomElementu)
                        {  // Hodnota celkom uz je spochytana a zaokruhlena
                            // The last group has no following target to trigger its write, so it
                            // is finished here after the loop, with the same rounding rule.
                            if (this.callaza_i_bZaokruhlovanie)
                                callaza_l_DHodnotaCelkom = Convert.ToDouble(this.CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(Convert.ToDecimal(callaza_l_DHodnotaCelkom), 0));

                            // callaza_l_sItem still holds the last row's target, CALLAZA_EH3_13
                            // with this table.
                            this.CALLAZA_p_Items[callaza_l_sItem].CALLAZA_p_ValueConverted = callaza_l_DHodnotaCelkom.ToString();
                        }
                        // Koniec spochytania a zaokruhlenia posledneho elementu
                    }
                    // Konec Spochytania v Grande
                }

                // Koniec Gridov
            }
            catch (Exception callaza_e_CallError)
            {
                // A failure is shown and makes the result false. Totals already written keep their
                // new values.
                callaza_l_bPrepocetCelkom = false;
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetCelkom :: " + callaza_e_CallError.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }

            return callaza_l_bPrepocetCelkom;
        }

        /// <summary>
        /// Returns true when no problem is found. It also returns true when the problems include no
        /// missing date and the user agrees to continue. Problems are gathered as lines of text,
        /// written to a text file in the reports directory, and offered for viewing in Notepad.
        /// </summary>
        Boolean CALLAZA_m_KontrolaHodnot()
        {
            Boolean callaza_l_bKontrola = true;

            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_25"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                SAPbouiCOM.DataTable callaza_l_sbodtGrid;
                String callaza_l_sDil = "";
                String callaza_l_sGrid = "";
                String callaza_l_sdaty;
                DateTime callaza_l_datTemp;
                ArrayList callaza_l_alChybHodnoty = new ArrayList();

                String callaza_l_sCestaM = "";
                String callaza_l_sCestaN = "";
                String callaza_l_sCestaO = "";

                Boolean callaza_l_bA4 = false;
                Int32 callaza_l_iCVS = 0;

                Boolean callaza_l_bPrazdneA4 = false;

                // The file path is the reports directory plus the form name, completed by
                // CALLAZA_m_SetPath with a txt extension.
                String callaza_l_sOutputFile = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + this.CALLAZA_p_FormName;
                callaza_l_sOutputFile = this.CALLAZA_p_Bussiness.CALLAZA_m_SetPath(callaza_l_sOutputFile, "txt");

                // Header check: an empty CALLAZA_EIC and an empty CALLAZA_EFU each add a message,
                // and the messages are joined into one line.
                callaza_l_sdaty = this.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_ValueConverted;

                if (callaza_l_sdaty == "")
                {
                    callaza_l_bA4 = true;
                    // callaza_l_sCestaN is empty before the first message and a comma and space
                    // after it, so messages A and B join as A, B.
                    callaza_l_sCestaM = callaza_l_sCestaM + callaza_l_sCestaN + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_14");
                    callaza_l_sCestaN = ", ";
                }

                callaza_l_sdaty = this.CALLAZA_p_Items["CALLAZA_EFU"].CALLAZA_p_ValueConverted;

                if (callaza_l_sdaty == "")
                {
                    callaza_l_bA4 = true;
                    callaza_l_sCestaM = callaza_l_sCestaM + callaza_l_sCestaN + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_19");
                    callaza_l_sCestaN = ", ";
                }

                if (callaza_l_bA4)
                {
                    // callaza_l_iCVS counts the lines added to the list. Any count above 0 fails
                    // the check.
                    callaza_l_iCVS++;
                    callaza_l_alChybHodnoty.Add(callaza_l_sCestaM);
                }

                String callaza_l_sAkcia;

                // The grid checks below depend only on the section name. A section that matches
                // none of the names adds no lines.
                for (Int32 callaza_l_iCnt1 = 0; callaza_l_iCnt1 <= this.callaza_i_dtSekcie.Rows.Count - 1; callaza_l_iCnt1++)
                {
                    callaza_l_sDil = this.callaza_i_dtSekcie.Rows[callaza_l_iCnt1]["Sekcia"].ToString();
                    callaza_l_sGrid = callaza_l_sDil.Replace(".", "");

                    SAPbouiCOM.Item callaza_l_siGrid = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_l_sGrid);
                    callaza_l_sbodtGrid = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sGrid);

                    callaza_l_sdaty = "";
                    // Every error flag and text is reset for each row, so each row makes its own
                    // line. callaza_l_bPrazdneA4 is never reset and records a missing date
                    // anywhere in the report.
                    for (Int32 callaza_l_iCnt = 0; callaza_l_iCnt <= callaza_l_sbodtGrid.Rows.Count - 1; callaza_l_iCnt++)
                    {
                        callaza_l_bA4 = false;

                        callaza_l_sCestaO = "";

                        callaza_l_sCestaN = "";
                        callaza_l_sCestaM = "";

                        callaza_l_sAkcia = "";

                        // Kontrola A.1
                        if ((callaza_l_sDil == "A.1" || callaza_l_sDil == "A.4"))
                        {
                            // A.1 and A.4 require column 2.
                            callaza_l_sdaty = callaza_l_sbodtGrid.GetValue("2", callaza_l_iCnt).ToString();

                            if (callaza_l_sdaty == "")
                            {
                                callaza_l_bA4 = true;
                                callaza_l_sCestaM = callaza_l_sCestaM + callaza_l_sCestaN + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_07");
                                callaza_l_sCestaN = ", ";
                            }
                        }
                        // Konec Kontroly

                        if ((callaza_l_sDil == "A.1" || callaza_l_sDil == "B.1")) // Peniaze
                        {
                            // Column 6 in A.1 and column 11 in B.1 must not be empty. The column
                            // number replaces callaza_Column in the message.
                            callaza_l_sAkcia = (callaza_l_sDil == "A.1") ? "6" : "11";

                            callaza_l_sdaty = callaza_l_sbodtGrid.GetValue(callaza_l_sAkcia, callaza_l_iCnt).ToString();
                            if (callaza_l_sdaty == "")
                            {
                                callaza_l_bA4 = true;
                                callaza_l_sCestaM = callaza_l_sCestaM + callaza_l_sCestaN + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_12").Replace("callaza_Column", callaza_l_sAkcia);
                                callaza_l_sCestaN = ", ";
                            }
                        }

                        if ((callaza_l_sDil == "A.1" || callaza_l_sDil == "B.1" || callaza_l_sDil == "A.2" || callaza_l_sDil == "A.3" || callaza_l_sDil == "A.4")) // Daty
                        {
                            // The date column is 7 in A.3 and 4 in the other listed sections. A
                            // null cell and an empty cell both count as errors, and both also set
                            // callaza_l_bPrazdneA4.
                            callaza_l_sAkcia = (callaza_l_sDil == "A.3") ? "7" : "4";

                            if (callaza_l_sbodtGrid.GetValue(callaza_l_sAkcia, callaza_l_iCnt) != null)
                            {
                                callaza_l_sdaty = callaza_l_sbodtGrid.GetValue(callaza_l_sAkcia, callaza_l_iCnt).ToString();

                                if (callaza_l_sdaty == "")
                                {
                                    callaza_l_bPrazdneA4 = true;
                                    callaza_l_bA4 = true;
                                    callaza_l_sCestaM = callaza_l_sCestaM + callaza_l_sCestaN + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_11").Replace("callaza_Column", callaza_l_sAkcia);
                                    callaza_l_sCestaN = ", ";
                                }
                            }
                            else
                            {
                                callaza_l_bPrazdneA4 = true;
                                callaza_l_bA4 = true;
                                callaza_l_sCestaM = callaza_l_sCestaM + callaza_l_sCestaN + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_11").Replace("callaza_Column", callaza_l_sAkcia);
                                callaza_l_sCestaN = ", ";
                            }
                        }

                        if ((callaza_l_sDil == "A.1" || callaza_l_sDil == "A.2" || callaza_l_sDil == "A.3" || callaza_l_sDil == "A.4" || callaza_l_sDil == "B.1" || callaza_l_sDil == "B.2")) // ICDPH
                        {
                            // The ID column is 6 in A.3 and 3 in the others. It must be filled and
                            // contain no space, so AB 123 fails with a different message than an
                            // empty value.
                            callaza_l_sAkcia = (callaza_l_sDil == "A.3") ? "6" : "3";

                            callaza_l_sdaty = callaza_l_sbodtGrid.GetValue(callaza_l_sAkcia, callaza_l_iCnt).ToString();

                            if (callaza_l_sdaty == "")
                            {
                                callaza_l_bA4 = true;
                                callaza_l_sCestaM = callaza_l_sCestaM + callaza_l_sCestaN + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_08").Replace("callaza_Column", callaza_l_sAkcia);
                                callaza_l_sCestaN = ", ";
                            }
                            else if (callaza_l_sdaty.IndexOf(" ") > -1)
                            {
                                callaza_l_bA4 = true;
                                callaza_l_sCestaM = callaza_l_sCestaM + callaza_l_sCestaN + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_09").Replace("callaza_Column", callaza_l_sAkcia);
                                callaza_l_sCestaN = ", ";
                            }
                        }

                        if (callaza_l_sDil == "A.4") // Poznamka UZ
                        {
                            // A.4 requires column 11.
                            callaza_l_sAkcia = "11";

                            callaza_l_sdaty = callaza_l_sbodtGrid.GetValue(callaza_l_sAkcia, callaza_l_iCnt).ToString();
                            if (callaza_l_sdaty == "")
                            {
                                callaza_l_bA4 = true;
                                callaza_l_sCestaM = callaza_l_sCestaM + callaza_l_sCestaN + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_20");
                                callaza_l_sCestaN = ", ";
                            }
                        }

                        if (callaza_l_sDil == "A.4" || callaza_l_sDil == "B.2") // Datum Vzniku Povinnosti
                        {
                            // A.4 and B.2 require column 12.
                            callaza_l_sAkcia = "12";

                            callaza_l_sdaty = callaza_l_sbodtGrid.GetValue(callaza_l_sAkcia, callaza_l_iCnt).ToString();
                            if (callaza_l_sdaty == "")
                            {
                                callaza_l_bA4 = true;
                                callaza_l_sCestaM = callaza_l_sCestaM + callaza_l_sCestaN + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_21");
                                callaza_l_sCestaN = ", ";
                            }
                        }

                        if (callaza_l_sDil == "B.1" || callaza_l_sDil == "B.2") // Obchodny partner
                        {
                            // B.1 and B.2 require column 2.
                            callaza_l_sdaty = callaza_l_sbodtGrid.GetValue("2", callaza_l_iCnt).ToString();

                            if (callaza_l_sdaty == "")
                            {
                                callaza_l_bA4 = true;
                                callaza_l_sCestaM = callaza_l_sCestaM + callaza_l_sCestaN + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_22");
                                callaza_l_sCestaN = ", ";
                            }
                        }

                        if (callaza_l_sDil == "B.2") // Predmet plnenia
                        {
                            // B.2 checks column 2 again, so an empty column 2 in B.2 adds both
                            // this message and the one above.
                            callaza_l_sdaty = callaza_l_sbodtGrid.GetValue("2", callaza_l_iCnt).ToString();

                            if (callaza_l_sdaty == "")
                            {
                                callaza_l_bA4 = true;
                                callaza_l_sCestaM = callaza_l_sCestaM + callaza_l_sCestaN + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_23");
                                callaza_l_sCestaN = ", ";
                            }
                        }

                        if (callaza_l_bA4)
                        {
                            // A row with any problem becomes one line: a heading with the section
                            // and UZ value, the columns that identify the row, a separator text,
                            // and the joined messages.
                            callaza_l_sdaty = callaza_l_sbodtGrid.GetValue("UZ", callaza_l_iCnt).ToString();
                            callaza_l_sCestaO = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_02") + callaza_l_sDil + ", UZ=" + callaza_l_sdaty;

                            switch (callaza_l_sDil)
                            {
                                case "A.1":
                                case "A.2":
                                case "A.4":
                                case "B.1":
                                case "B.2":
                                    // For A.1, A.2, A.4, B.1 and B.2 the line shows columns 2, 3
                                    // and 4. Column 4 is turned into dd.MM.yyyy when it is neither
                                    // empty nor 0.
                                    callaza_l_sdaty = callaza_l_sbodtGrid.GetValue("2", callaza_l_iCnt).ToString();
                                    callaza_l_sCestaO = callaza_l_sCestaO + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_l_sdaty;

                                    callaza_l_sdaty = callaza_l_sbodtGrid.GetValue("3", callaza_l_iCnt).ToString();
                                    callaza_l_sCestaO = callaza_l_sCestaO + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_04").Replace("callaza_Column", "3") + callaza_l_sdaty;

                                    callaza_l_sdaty = "";
                                    if (callaza_l_sbodtGrid.GetValue("4", callaza_l_iCnt) != null)
                                    {
                                        callaza_l_sdaty = callaza_l_sbodtGrid.GetValue("4", callaza_l_iCnt).ToString();
                                        if ((callaza_l_sdaty != "" & callaza_l_sdaty != "0"))
                                        {
                                            // Convert.ToDateTime reads the text with the current
                                            // culture.
                                            callaza_l_datTemp = Convert.ToDateTime(callaza_l_sdaty);
                                            callaza_l_sdaty = this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateTimeToFormat(callaza_l_datTemp, "dd.MM.yyyy");
                                        }
                                    }

                                    callaza_l_sCestaO = callaza_l_sCestaO + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_05") + callaza_l_sdaty;
                                    break;

                                case "A.3":
                                    // A.3 shows columns 2 and 6 instead.
                                    callaza_l_sdaty = callaza_l_sbodtGrid.GetValue("2", callaza_l_iCnt).ToString();
                                    callaza_l_sCestaO = callaza_l_sCestaO + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_l_sdaty;

                                    callaza_l_sdaty = callaza_l_sbodtGrid.GetValue("6", callaza_l_iCnt).ToString();
                                    callaza_l_sCestaO = callaza_l_sCestaO + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_04").Replace("callaza_Column", "6") + callaza_l_sdaty;
                                    break;
                            }

                            callaza_l_iCVS++;
                            callaza_l_alChybHodnoty.Add(callaza_l_sCestaO + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_06") + callaza_l_sCestaM);
                        }
                    }
                }

                if (callaza_l_iCVS > 0)
                {
                    callaza_l_bKontrola = false;

                    // Without the reports directory no file is written, but the check still fails
                    // and the prompts below still run.
                    if (!this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath))
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_24");
                        callaza_i_sErrMsg += "\r\n";
                        callaza_i_sErrMsg += CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath));
                    }
                    else
                    {
                        // The file is written before the prompt, so it exists whether or not the
                        // user opens it.
                        this.CALLAZA_m_ZapisDoSuboruChybne(callaza_l_sOutputFile, callaza_l_alChybHodnoty);
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_01");
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_l_sOutputFile);

                        if (this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
                        {
                            try
                            {
                                // A failure to start Notepad is ignored.
                                Process.Start("notepad.exe", "\"" + callaza_l_sOutputFile + "\"");
                            }
                            catch { }
                        }
                    }

                    // A missing date anywhere blocks the export with only a cancel button.
                    // Otherwise the user may continue despite the errors, and Yes makes the result
                    // true again.
                    if (callaza_l_bPrazdneA4)
                    {
                        this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_18"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
                    }
                    else
                    {
                        if (this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_10"), 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
                        {
                            callaza_l_bKontrola = true;
                        }
                    }
                }
            }
            catch (Exception callaza_e_CallError)
            {
                callaza_l_bKontrola = false;
                // Rethrown with the method name, so the caller's button handler receives an
                // exception instead of a false result.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_KontrolaHodnot :: " + callaza_e_CallError.Message);
            }

            return callaza_l_bKontrola;
        }

        /// <summary>
        /// Writes each entry of the list as one line and replaces any existing file at that path.
        /// The writer is closed even when a write fails.
        /// </summary>
        void CALLAZA_m_ZapisDoSuboruChybne(String callaza_a_sOutputFile, ArrayList callaza_a_alChybne)
        {
            StreamWriter callaza_l_swSw = null;
            try
            {
                callaza_l_swSw = new StreamWriter(callaza_a_sOutputFile);

                for (Int32 callaza_l_iCntC = 0; callaza_l_iCntC <= callaza_a_alChybne.Count - 1; callaza_l_iCntC++)
                {
                    string callaza_l_strRiadok = callaza_a_alChybne[callaza_l_iCntC].ToString();
                    callaza_l_swSw.WriteLine(callaza_l_strRiadok);
                }
            }
            catch (Exception callaza_e_CallException)
            {
                throw new Exception("CALLAZA_m_ZapisDoSuboruChybne :: " + callaza_e_CallException.Message);
            }
            finally
            {
                if (callaza_l_swSw != null)
                {
                    callaza_l_swSw.Close();
                }
            }
        }

        /// <summary>
        /// Sets up a CALLAZA_TlacDPHZoznamDokladov from form items and values copied from the
        /// parent, then runs its print for the stored date strings. The status bar is cleared
        /// afterwards, even on error.
        /// </summary>
        void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                CALLAZA_TlacDPHZoznamDokladov callaza_l_TlacDPHZoznamDokladov = new CALLAZA_TlacDPHZoznamDokladov(this.CALLAZA_p_Bussiness);
                callaza_l_TlacDPHZoznamDokladov.CALLAZA_p_TemplateDPH = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                callaza_l_TlacDPHZoznamDokladov.CALLAZA_p_Sablona = callaza_i_sTemplateDPH;
                callaza_l_TlacDPHZoznamDokladov.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
                callaza_l_TlacDPHZoznamDokladov.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
                // CALLAZA_p_StatSablony is set to CZ here, and the currency argument below is CZK,
                // for every print.
                callaza_l_TlacDPHZoznamDokladov.CALLAZA_p_StatSablony = "CZ";
                callaza_l_TlacDPHZoznamDokladov.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                callaza_l_TlacDPHZoznamDokladov.CALLAZA_p_CasovaZnacka = this.callaza_i_sCasovaZnacka;

                // When option CALLAZA_OZDTV1 is 2, CALLAZA_p_Akcia3 is set to E. Otherwise it is
                // left unset here.
                if (this.CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "2")
                {
                    callaza_l_TlacDPHZoznamDokladov.CALLAZA_p_Akcia3 = "E";
                }

                callaza_l_TlacDPHZoznamDokladov.CALLAZA_m_TlacDPHZoznamDokladovKH(this.callaza_i_sDatumOd, this.callaza_i_sDatumDo, this.callaza_i_sPrepocetCM, "CZK");
            }
            catch (Exception callaza_e_CallError)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + callaza_e_CallError.Message);
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Freezes the form before the thread starts. The thread unfreezes it in its finally block.
        /// </summary>
        private void CALLAZA_m_LoadFromXML()
        {
            try
            {
                this.CALLAZA_p_SboForm.Freeze(true);
                Thread callaza_l_trdInsert = new Thread(CALLAZA_m_ThreadLoadFromXML);
                callaza_l_trdInsert.SetApartmentState(ApartmentState.STA);
                callaza_l_trdInsert.Start();
            }
            catch (Exception callaza_e_CallError)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadFromXML :: " + callaza_e_CallError.Message);
            }
        }

        void CALLAZA_m_ThreadLoadFromXML()
        {
            String callaza_l_sXMLFileFullPath = String.Empty;
            String callaza_l_sInitialDir = String.Empty;

            try
            {
                this.callaza_i_bThreadLoadFromXML = true;

                // The dialog's start folder depends on CALLAZA_m_GetOutputDir. An empty result
                // uses the reports directory, and an existing folder is used with a trailing
                // backslash. A missing folder only shows a message and leaves the path empty.
                callaza_l_sInitialDir = this.CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

                if (callaza_l_sInitialDir.Equals(String.Empty))
                {
                    // The suggested file name is a localized text with .xml appended, and the
                    // dialog is filtered to xml.
                    callaza_l_sXMLFileFullPath = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else if (this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sInitialDir))
                {
                    callaza_l_sXMLFileFullPath = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_l_sInitialDir + "\\", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_l_sInitialDir));
                }

                // An empty path skips the load, so only the finally block runs.
                if (!(callaza_l_sXMLFileFullPath.Equals(String.Empty)))
                {
                    this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_ThreadLoadFromXML_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                    CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                    // CALLAZA_m_LoadVykaz2 receives this form, the template code from
                    // CALLAZA_ESAB, the chosen file and the fixed name kv_dph_2014.
                    callaza_l_clsVykazy.CALLAZA_m_LoadVykaz2(this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_l_sXMLFileFullPath, "kv_dph_2014");

                    // The loaded values replace the grid contents, so every section's totals and
                    // formula targets are recomputed. The pane argument is the index plus 2, but a
                    // grid is named, so it is not used.
                    for (Int32 callaza_l_iCnt = 0; callaza_l_iCnt < this.callaza_i_dtSekcie.Rows.Count; callaza_l_iCnt++)
                        this.CALLAZA_m_PrepocetCelkom((callaza_l_iCnt + 2).ToString(), this.callaza_i_dtSekcie.Rows[callaza_l_iCnt]["Sekcia"].ToString().Replace(".", ""), "", -1, 0);

                    // Resets the ICDPH font colour in A.2, because the rows may have changed since
                    // an earlier check.
                    this.CALLAZA_m_OdznacenieICDPH();
                }
            }
            catch (Exception callaza_e_CallError)
            {
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadFromXML :: " + callaza_e_CallError.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            finally
            {
                // Cleared even after an error, so the close handler accepts a close again, and the
                // form is unfrozen.
                this.callaza_i_bThreadLoadFromXML = false;
                this.CALLAZA_p_SboForm.Freeze(false);
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Asks for confirmation, resets the progress items, and starts the check on an STA thread.
        /// Closing the form during the check clears callaza_i_bThreadOverenieICDPH, and the loops
        /// stop at their next test.
        /// </summary>
        private void CALLAZA_m_OverenieICDPH()
        {
            try
            {
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_03");
                // %par1% becomes a line break in the confirmation text.
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");

                if (this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
                {
                    // Must run before the thread starts, because the thread writes to the status
                    // edit text that this call assigns.
                    this.CALLAZA_m_InitItems();
                    Thread callaza_l_trdInsert = new Thread(CALLAZA_m_ThreadOverenieICDPH);
                    callaza_l_trdInsert.SetApartmentState(ApartmentState.STA);
                    callaza_l_trdInsert.Start();
                }
            }
            catch (Exception callaza_e_CallError)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_OverenieICDPH :: " + callaza_e_CallError.Message);
            }
        }

        /// <summary>
        /// Works in three phases: collect distinct ICDPH values from column 2 of section A.2, check
        /// each one through CALLAZA_VatService while raising progress events, then colour the cells
        /// and report. Each loop tests callaza_i_bThreadOverenieICDPH, so closing the form stops
        /// the work early.
        /// </summary>
        private void CALLAZA_m_ThreadOverenieICDPH()
        {
            this.callaza_i_bThreadOverenieICDPH = true;

            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                // Disables the three action buttons while the check runs. The finally block
                // re-enables them only if the form was not closed.
                this.CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = false;
                this.CALLAZA_p_Items["CALLAZA_BNXML"].CALLAZA_p_SboItem.Enabled = false;
                this.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;

                Int64 callaza_l_lMaxInsProgressValue = 0;
                Int64 callaza_l_lCurInsProgressValue = 0;

                ArrayList callaza_l_alIC = new ArrayList();

                SAPbouiCOM.DataTable callaza_l_sbodtGrid;
                String callaza_l_sDil = "";
                String callaza_l_sGrid = "";
                String callaza_l_strICDPH;


                ArrayList callaza_l_alNeplatiteli = new ArrayList();
                ArrayList callaza_l_alNeoverene = new ArrayList();

                // The report file path is the reports directory, the form name and _DIC_,
                // completed with a txt extension.
                String callaza_l_sOutputFile = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + this.CALLAZA_p_FormName + "_DIC_";
                callaza_l_sOutputFile = this.CALLAZA_p_Bussiness.CALLAZA_m_SetPath(callaza_l_sOutputFile, "txt");

                //Zostavenie a naplnenie zoznamu ICDPH, ktore sa maju overit
                for (Int32 callaza_l_iCnt1 = 0; callaza_l_iCnt1 <= this.callaza_i_dtSekcie.Rows.Count - 1; callaza_l_iCnt1++)
                {
                    if (!this.callaza_i_bThreadOverenieICDPH) break;

                    callaza_l_sDil = this.callaza_i_dtSekcie.Rows[callaza_l_iCnt1]["Sekcia"].ToString();

                    if (callaza_l_sDil == "A.2")
                    {
                        callaza_l_sGrid = callaza_l_sDil.Replace(".", "");

                        if (this.callaza_i_bThreadOverenieICDPH)
                        {
                            callaza_l_sbodtGrid = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sGrid);

                            callaza_l_strICDPH = "";
                            for (Int32 callaza_l_iCnt = 0; callaza_l_iCnt <= callaza_l_sbodtGrid.Rows.Count - 1; callaza_l_iCnt++)
                            {
                                callaza_l_strICDPH = callaza_l_sbodtGrid.GetValue("2", callaza_l_iCnt).ToString();

                                // A value is queued only if it is not empty, not already confirmed
                                // in the add-on's list, not already queued, and does not start
                                // with EU.
                                if (callaza_l_strICDPH != "" && !CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_l_strICDPH) && !callaza_l_alIC.Contains(callaza_l_strICDPH) && !callaza_l_strICDPH.StartsWith("EU"))
                                {
                                    callaza_l_alIC.Add(callaza_l_strICDPH);
                                }
                            }
                        }
                    }
                }
                //Konec Zostavenia zoznamu


                //Kontrola
                CALLAZA.Base.VatService.CALLAZA_VatService callaza_l_clsVS = new CALLAZA.Base.VatService.CALLAZA_VatService();
                String callaza_l_sStatus = "";
                String callaza_l_sVAT = "";

                //Nastavovanie Progress Baru
                callaza_l_lMaxInsProgressValue = callaza_l_alIC.Count;
                CALLAZA_m_ProgressMessage(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"));
                // The handler is attached just before the loop and detached in the finally block.
                this.callaza_Inserting += new callaza_InsertingEventHandler(CALLAZA_m_OnOverenieICDPH);

                //Cyklus na kontrolu ICDPH cez VatService
                foreach (string callaza_l_dtICDPH in callaza_l_alIC)
                {
                    if (!this.callaza_i_bThreadOverenieICDPH) break;

                    // Values longer than two characters are split after the second character, so
                    // XY123 gives XY and 123. Shorter values go to callaza_l_alNeplatiteli without
                    // a service call.
                    if (callaza_l_dtICDPH.Length > 2)
                    {
                        callaza_l_sStatus = callaza_l_dtICDPH.Substring(0, 2);
                        callaza_l_sVAT = callaza_l_dtICDPH.Substring(2, callaza_l_dtICDPH.Length - 2);

                        // A true result adds the value to the add-on's list, so later checks skip
                        // it. On false, a non-empty error text puts the value in
                        // callaza_l_alNeoverene, and an empty one puts it in
                        // callaza_l_alNeplatiteli.
                        if (callaza_l_clsVS.m_CheckVatService(callaza_l_sStatus, callaza_l_sVAT, out callaza_i_sErrMsg))
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Add(callaza_l_dtICDPH);
                        }
                        else
                        {
                            if (callaza_i_sErrMsg != "")
                                callaza_l_alNeoverene.Add(callaza_l_dtICDPH);
                            else
                                callaza_l_alNeplatiteli.Add(callaza_l_dtICDPH);
                        }
                    }
                    else
                    {
                        callaza_l_alNeplatiteli.Add(callaza_l_dtICDPH);
                    }

                    // Progress is raised after every value, whatever its result. For example, the
                    // third of eight values reports 3 of 8.
                    callaza_l_lCurInsProgressValue++;
                    CALLAZA_InsertingEventArgs e = new CALLAZA_InsertingEventArgs(callaza_l_lMaxInsProgressValue, callaza_l_lCurInsProgressValue);
                    CALLAZA_m_OnInserting(e);
                }
                //Koniec Cyklu na Kontrolu ICDPH cez VatService
                //Koniec Kontroly

                //Odznacovanie svetu
                Boolean callaza_l_bNeplatne = false;
                Boolean callaza_l_bNepoznam = false;
                Boolean callaza_l_bPlatne = false;

                // The form is frozen while colours are set. The finally block unfreezes it only
                // when the form was not closed.
                this.CALLAZA_p_SboForm.Freeze(true);

                for (Int32 callaza_l_iCnt1 = 0; callaza_l_iCnt1 <= this.callaza_i_dtSekcie.Rows.Count - 1; callaza_l_iCnt1++)
                {
                    if (!this.callaza_i_bThreadOverenieICDPH) break;

                    callaza_l_sDil = this.callaza_i_dtSekcie.Rows[callaza_l_iCnt1]["Sekcia"].ToString();

                    if (callaza_l_sDil == "A.2")
                    {
                        callaza_l_sGrid = callaza_l_sDil.Replace(".", "");

                        SAPbouiCOM.Grid callaza_l_sbogrdGrid = (SAPbouiCOM.Grid)this.CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_l_sGrid).Specific;
                        callaza_l_sbodtGrid = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sGrid);

                        callaza_l_strICDPH = "";
                        Int32 callaza_l_iColor = 0;

                        for (Int32 callaza_l_iCnt = 0; callaza_l_iCnt <= callaza_l_sbodtGrid.Rows.Count - 1; callaza_l_iCnt++)
                        {
                            // Column 2 is read again, and each value is matched in order:
                            // confirmed in the add-on's list, EU prefix, unverified, and otherwise
                            // invalid.
                            callaza_l_strICDPH = callaza_l_sbodtGrid.GetValue("2", callaza_l_iCnt).ToString();

                            if (callaza_l_strICDPH != "")
                            {
                                if (!this.callaza_i_bThreadOverenieICDPH) break;

                                if (CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_l_strICDPH))
                                {
                                    callaza_l_bPlatne = true;
                                    callaza_l_iColor = Color.Black.R | Color.Black.G | Color.Black.B;
                                    // SetCellFontColor takes the row as the data-table index plus
                                    // 1, and the column as 2.
                                    callaza_l_sbogrdGrid.CommonSetting.SetCellFontColor(callaza_l_iCnt + 1, 2, callaza_l_iColor);
                                }
                                else if (callaza_l_strICDPH.StartsWith("EU"))
                                {
                                    callaza_l_iColor = 16711680;
                                    callaza_l_sbogrdGrid.CommonSetting.SetCellFontColor(callaza_l_iCnt + 1, 2, callaza_l_iColor);
                                }
                                else if (callaza_l_alNeoverene.Contains(callaza_l_strICDPH))
                                {
                                    callaza_l_bNepoznam = true;
                                    callaza_l_iColor = 886527;
                                    callaza_l_sbogrdGrid.CommonSetting.SetCellFontColor(callaza_l_iCnt + 1, 2, callaza_l_iColor);
                                }
                                else
                                {
                                    callaza_l_bNeplatne = true;
                                    callaza_l_iColor = Color.Red.R | Color.Red.G | Color.Red.B;
                                    callaza_l_sbogrdGrid.CommonSetting.SetCellFontColor(callaza_l_iCnt + 1, 2, callaza_l_iColor);
                                }
                            }
                        }
                    }
                }

                //Oznamovanie o tom, co som nasiel
                if (!callaza_l_bNeplatne & callaza_l_bPlatne & this.callaza_i_bThreadOverenieICDPH & !callaza_l_bNepoznam) //DIC boly platne
                {
                    // The success message needs at least one confirmed value, no invalid or
                    // unverified value, and a check that was not stopped.
                    this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_02"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK);
                }
                else if ((callaza_l_bNeplatne || callaza_l_bNepoznam) && this.callaza_i_bThreadOverenieICDPH) //Nasli sa nejake chyby
                {
                    // The text has %par3% for the invalid note and %par4% for the unverified note,
                    // each filled or emptied, plus %par1% for a line break and %par2% for the
                    // report path.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_01");

                    if (callaza_l_bNeplatne)
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%", CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_07"));
                    else
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%", "");

                    if (callaza_l_bNepoznam)
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par4%", CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_08"));
                    else
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par4%", "");

                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", callaza_l_sOutputFile);

                    if (this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
                    {
                        // The report is written only if the user agrees.
                        this.CALLAZA_m_ZapisDoSuboruDIC(callaza_l_sOutputFile, ref callaza_l_alNeplatiteli, ref callaza_l_alNeoverene);

                        try
                        {
                            Process.Start("notepad.exe", "\"" + callaza_l_sOutputFile + "\"");
                        }
                        catch { }
                    }

                    // Clears the status text set before the loop.
                    CALLAZA_m_ProgressMessage("");
                }
                else if (this.callaza_i_bThreadOverenieICDPH)
                {
                    // Reached when no value was coloured as confirmed, invalid or unverified, such
                    // as when A.2 holds only EU values or no filled rows.
                    this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_06"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK);
                }
                //Koniec Oznamovania na konci

            }
            catch (Exception callaza_e_CallError)
            {
                try
                {
                    // Showing the error may itself fail, and that failure is ignored, so the
                    // finally block still runs.
                    this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadOverenieICDPH :: " + callaza_e_CallError.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
                }
                catch { }
            }
            finally
            {
                // When the form was closed the flag is already false, so the form is neither
                // unfrozen nor are its buttons touched.
                if (this.callaza_i_bThreadOverenieICDPH)
                {
                    this.CALLAZA_p_SboForm.Freeze(false);
                    this.callaza_i_bThreadOverenieICDPH = false;
                    this.CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = true;
                    this.CALLAZA_p_Items["CALLAZA_BNXML"].CALLAZA_p_SboItem.Enabled = true;
                    this.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = this.callaza_i_bZaokruhlovanie;
                }
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                // Removing a new delegate for the same method detaches the earlier one, because
                // delegates compare equal by target and method.
                this.callaza_Inserting -= new callaza_InsertingEventHandler(this.CALLAZA_m_OnOverenieICDPH);
            }
        }

        /// <summary>
        /// Sets the font colour of column index 1 in A.2 for rows with a value in column 2. Rows
        /// with an empty column 2 keep their colour.
        /// </summary>
        private void CALLAZA_m_OdznacenieICDPH()
        {
            try
            {
                ArrayList callaza_l_alIC = new ArrayList();
                SAPbouiCOM.DataTable callaza_l_dTable;

                String callaza_l_sDil = "";
                String callaza_l_sGrid = "";

                for (Int32 callaza_l_iCnt1 = 0; callaza_l_iCnt1 <= this.callaza_i_dtSekcie.Rows.Count - 1; callaza_l_iCnt1++)
                {
                    callaza_l_sDil = this.callaza_i_dtSekcie.Rows[callaza_l_iCnt1]["Sekcia"].ToString();

                    if (callaza_l_sDil == "A.2")
                    {
                        callaza_l_sGrid = callaza_l_sDil.Replace(".", "");

                        SAPbouiCOM.Grid callaza_l_sbogrdGrid = (SAPbouiCOM.Grid)this.CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_l_sGrid).Specific;
                        callaza_l_dTable = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sGrid);

                        Int32 callaza_l_iColor = 0;
                        for (Int32 callaza_l_iCnt = 0; callaza_l_iCnt <= callaza_l_dTable.Rows.Count - 1; callaza_l_iCnt++)
                        {
                            if (callaza_l_dTable.GetValue("2", callaza_l_iCnt).ToString() != "")
                            {
                                callaza_l_iColor = Color.Black.R | Color.Black.G | Color.Black.B;
                                callaza_l_sbogrdGrid.CommonSetting.SetCellFontColor(callaza_l_iCnt + 1, 1, callaza_l_iColor);
                            }
                        }
                    }
                }
            }
            catch (Exception callaza_e_CallError)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_OdznacenieICDPH :: " + callaza_e_CallError.Message);
            }
        }


        /// <summary>
        /// Only CALLAZA_ODPRR is handled. With CALLAZA_HDPO not Y, ODPR 1 gives 1 and ODPR 2 gives
        /// 3. With HDPO Y, ODPR 1 gives 2 and ODPR 2 gives 4. Any other ODPR value leaves
        /// CALLAZA_ODPRR as it was.
        /// </summary>
        void CALLAZA_m_NastavHodnoty(String callaza_a_sNastavit, String callaza_a_sHodnota)
        {
            try
            {
                if (callaza_a_sNastavit == "CALLAZA_ODPRR")  // Nastavenie Druhu Podania
                {
                    if (this.CALLAZA_p_Items["CALLAZA_HDPO"].CALLAZA_p_Value != "Y")
                    {
                        if (this.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "1")
                        {
                            this.CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "1";
                        }
                        if (this.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "2")
                        {
                            this.CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "3";
                        }
                    }
                    else
                    {
                        if (this.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "1")
                        {
                            this.CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "2";
                        }
                        if (this.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "2")
                        {
                            this.CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "4";
                        }

                    }
                }
            }
            catch (Exception callaza_e_CallException)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NastavHodnoty :: " + callaza_e_CallException.Message);
            }
        }


        /// <summary>
        /// Resets the status text, the progress bar and item CALLAZA_EPB before a new ICDPH check.
        /// Failures are rethrown as they are.
        /// </summary>
        private void CALLAZA_m_InitItems()
        {
            try
            {
                this.callaza_i_sboEPS = (EditText)this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Specific;
                this.callaza_i_sboEPS.String = "";
                this.callaza_i_clsProgressBar.CALLAZA_m_Restore();
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EPB", "");
            }
            catch (Exception callaza_e_CallException)
            {
                throw callaza_e_CallException;
            }
        }

        /// <summary>
        /// Copies the event's maximum and current values into the progress bar and redraws it. The
        /// finally block also forces a garbage collection after each update.
        /// </summary>
        private void CALLAZA_m_OnOverenieICDPH(Object sender, CALLAZA_InsertingEventArgs callaza_EventArgs)
        {
            try
            {
                this.callaza_i_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_InsertingProgressMaxValue;
                this.callaza_i_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_InsertingProgressCurrentValue;
                this.callaza_i_clsProgressBar.CALLAZA_m_Refresh();
            }
            catch (Exception callaza_e_CallException)
            {
                throw callaza_e_CallException;
            }
            finally
            {
                sender = null;
                GC.Collect();
            }
        }

        /// <summary>
        /// Writes straight to callaza_i_sboEPS, which CALLAZA_m_InitItems must already have
        /// assigned.
        /// </summary>
        private void CALLAZA_m_ProgressMessage(String callaza_a_sMessage)
        {
            this.callaza_i_sboEPS.String = callaza_a_sMessage;
        }

        /// <summary>
        /// Writes a heading and then the callaza_a_alNeplatne values, followed by a heading and the
        /// callaza_a_alNeoverene values. A heading is written only when its list has entries, and
        /// an existing file is replaced.
        /// </summary>
        void CALLAZA_m_ZapisDoSuboruDIC(String callaza_a_sOutputFile, ref ArrayList callaza_a_alNeplatne, ref ArrayList callaza_a_alNeoverene)
        {
            StreamWriter callaza_l_swSw = null;
            try
            {
                callaza_l_swSw = new StreamWriter(callaza_a_sOutputFile);
                String callaza_l_strRiadok;

                if (callaza_a_alNeplatne.Count > 0)
                {
                    callaza_l_strRiadok = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_09");
                    callaza_l_swSw.WriteLine(callaza_l_strRiadok);
                }

                for (Int32 callaza_l_iCntC = 0; callaza_l_iCntC <= callaza_a_alNeplatne.Count - 1; callaza_l_iCntC++)
                {
                    callaza_l_strRiadok = callaza_a_alNeplatne[callaza_l_iCntC].ToString();
                    callaza_l_swSw.WriteLine(callaza_l_strRiadok);
                }

                if (callaza_a_alNeoverene.Count > 0)
                {
                    callaza_l_strRiadok = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_10");
                    callaza_l_swSw.WriteLine(callaza_l_strRiadok);
                }

                for (Int32 callaza_l_iCntC = 0; callaza_l_iCntC <= callaza_a_alNeoverene.Count - 1; callaza_l_iCntC++)
                {
                    callaza_l_strRiadok = callaza_a_alNeoverene[callaza_l_iCntC].ToString();
                    callaza_l_swSw.WriteLine(callaza_l_strRiadok);
                }
            }
            catch (Exception callaza_e_CallException)
            {
                throw new Exception("CALLAZA_m_ZapisDoSuboruICDPH :: " + callaza_e_CallException.Message);
            }
            finally
            {
                if (callaza_l_swSw != null)
                {
                    callaza_l_swSw.Close();
                }
            }
        }

        /// <summary>
        /// Raises callaza_Inserting only when at least one handler is attached. The VAT-check
        /// thread attaches CALLAZA_m_OnOverenieICDPH before its loop and detaches it in its
        /// finally, so calls outside that window do nothing.
        /// </summary>
        private void CALLAZA_m_OnInserting(CALLAZA_InsertingEventArgs callaza_EventArgs)
        {
            // if the delegate object is not null then call it.
            if (this.callaza_Inserting != null)
                this.callaza_Inserting(this, callaza_EventArgs);
        }

    }
}
