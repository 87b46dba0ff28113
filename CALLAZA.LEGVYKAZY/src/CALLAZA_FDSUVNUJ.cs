/*
 * Fills a multi-pane balance-sheet form from the first row of the parent's result table. It then
 * keeps that DataRow and a hashtable of first-page values in step with every edit, combo choice
 * and option click. An edit to an E0/E9 amount field starts CALLAZA_m_PrepocetHodnot, which loads
 * the sum rules through a stored procedure and walks them pass by pass, rebuilding each dependent
 * total both on the form and in the row. Buttons hand the row, the hashtable and the row labels to
 * printing, or hand the form itself to XML export and import. CALLAZA_m_LoadForm must run first,
 * because it fixes the hashtable keys, sets the row and decides which columns and buttons are
 * visible.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.StoredProcs;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Balance-sheet form that is opened only from CALLAZA_FDPSUV. It shows that form's prepared
    /// result row, keeps the row in step with edits, and passes the row to printing and XML export.
    /// </summary>
    public class CALLAZA_FDSUVNUJ : CALLAZA_Form
    {
        /// <summary>
        /// Add-on instance passed to the constructor. The properties below expose it and its
        /// business object, which the form uses for language texts, stored procedures, file dialogs
        /// and message boxes.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Set to true only after CALLAZA_m_GetValuesPSU has loaded the rule tables without error.
        /// Both callers check it first, so the stored procedure runs again only while no load has
        /// succeeded.
        /// </summary>
        private bool callaza_i_bValuesPSU = false;
        /// <summary>
        /// Rounding flag copied from the parent at load. When it is false, printing asks for
        /// confirmation, and the load step writes a warning into CALLAZA_EOM2 and disables the save
        /// and load buttons.
        /// </summary>
        private bool callaza_i_bZaokruhlovanie = false;
        /// <summary>
        /// Full rule table returned by the stored procedure. The recalculation reads it by column
        /// position: index 2 is the target row prefix, index 3 the sign "+" or "-", index 3 plus
        /// the column digit (4 or 5) the input for columns 1 and 2, and index 6 the input used for
        /// the other column pairs.
        /// </summary>
        private DataTable callaza_i_dtValuesPSU;
        /// <summary>
        /// Copy of the rule table that keeps the first row of each run of equal target values at
        /// index 2. CALLAZA_m_LoadForm reads it only to check whether a row is the target of any
        /// rule.
        /// </summary>
        private DataTable callaza_i_dtDistinctPSU;
        /// <summary>
        /// Rules whose ItemINAkt1 is not empty. They are summed for column 1 edits and for columns
        /// 3, 4, 7 and 8, and they also build the E991/E992 totals.
        /// </summary>
        private DataTable callaza_i_dtValuesAkt1;
        /// <summary>
        /// Rules whose ItemINAkt2 is not empty. They are summed only when the edited field is in
        /// column 2.
        /// </summary>
        private DataTable callaza_i_dtValuesAkt2;
        /// <summary>
        /// Rules whose ItemINPas5 is not empty. They drive the cross-column sums written to columns
        /// 5, 6, 9 and a.
        /// </summary>
        private DataTable callaza_i_dtValuesPas5;
        /// <summary>
        /// First row of the parent's result table, held by reference, so every write here changes
        /// that row in the table the parent returned. It stays null when the parent has no rows.
        /// Printing and the write-backs after a load both use it.
        /// </summary>
        private DataRow callaza_i_drResultSuvaha;
        /// <summary>
        /// Maps a three-character row number to its label caption. CALLAZA_m_LoadForm fills it, and
        /// printing receives it.
        /// </summary>
        private DataTable callaza_i_dtPopisy;

        /// <summary>
        /// Set only when the parent object is a CALLAZA_FDPSUV. Every load step tests it through
        /// CALLAZA_p_ParentFormFDPSUV.
        /// </summary>
        private CALLAZA_FDPSUV callaza_i_clsFDPSUV;

        /// <summary>
        /// Scratch holder for language texts fetched for message boxes, labels and prefixes. Each
        /// use overwrites it.
        /// </summary>
        private String callaza_i_sErrMsg = String.Empty;
        /// <summary>
        /// Template folder read from the add-on at load and passed to the XML generator.
        /// </summary>
        private String callaza_i_TemplateDir = "";
        /// <summary>
        /// Report output folder read from the add-on at load and passed to the XML generator
        /// together with the template folder.
        /// </summary>
        private String callaza_i_OutputDir = "";

        /// <summary>
        /// Values for the first page of the printed statement, keyed by item UID. Validate, combo
        /// and click handlers update a field here only if its UID is already a key, so the set of
        /// keys is fixed by CALLAZA_m_LoadForm.
        /// </summary>
        private Hashtable callaza_i_htPrvaStrana = new Hashtable();

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="callaza_a_clsAddOn"></param>
        /// <param name="callaza_a_sFormName"></param>
        /// <param name="callaza_a_ParentObject"></param>
        public CALLAZA_FDSUVNUJ(CALLAZA_AddOn callaza_a_clsAddOn, String callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Must run before anything reads CALLAZA_p_ParentFormFDPSUV, because that property
            // returns the field set here.
            CALLAZA_m_SettingParentForms();


            // The primary key on Riadok makes Rows.Add throw a ConstraintException if the same row
            // number is added a second time.
            callaza_i_dtPopisy = new DataTable("Popisy");
            callaza_i_dtPopisy.Columns.Add("Riadok", typeof(String));
            callaza_i_dtPopisy.Columns.Add("Popis", typeof(String));
            callaza_i_dtPopisy.PrimaryKey = new DataColumn[] { callaza_i_dtPopisy.Columns["Riadok"] };
        }


        //**********************************************************
        // Metody pre nacitanie odkazov z nadradenych formularov
        //**********************************************************

        private void CALLAZA_m_SettingParentForms()
        {
            // The parent is recognised by its exact type name. Any other caller leaves
            // callaza_i_clsFDPSUV null, and then CALLAZA_m_LoadForm fills nothing.
            if (CALLAZA_p_ParentObject != null)
            {
                String sFullName = CALLAZA_p_ParentObject.GetType().FullName;

                // The full name must match exactly, so a subclass of CALLAZA_FDPSUV has a
                // different name and is not accepted as the parent.
                if (sFullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPSUV")
                {
                    callaza_i_clsFDPSUV = (CALLAZA_FDPSUV)CALLAZA_p_ParentObject;
                }
            }
        }

        /// <summary>
        /// Property AddOne
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Property Business
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Read through the add-on on every access. Nothing is cached in this form.
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// FDPSUV
        /// </summary>
        public CALLAZA_FDPSUV CALLAZA_p_ParentFormFDPSUV
        {
            get { return callaza_i_clsFDPSUV; }
        }

        /// <summary>
        /// Metoda vyvolaná v udalosti nacitania
        /// Metoda volá metodu CALLAZA_m_LoadForm()
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form fields and the first-page hashtable are filled before the base load handler
            // runs.
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        //***********************************************************
        // Metody pre vykonávanie akcií formulára
        //***********************************************************
        /// <summary>
        /// Metoda vyvolaná v udalosti ITEM_PRESSED, po spracovaní udalosti pred akciou UI API
        /// </summary>
        /// <param name="pVal"> SAPbouiCOM.ItemEvent </param>
        /// <param name="BubbleEvent"> bool BubbleEvent </param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Each folder button CALLAZA_FSUV1 to CALLAZA_FSUV5 shows the pane with its own
                // number. Any other item goes straight to the base handler.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FSUV1":
                        CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FSUV2":
                        CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                    case "CALLAZA_FSUV3":
                        CALLAZA_p_SboForm.PaneLevel = 3;
                        break;
                    case "CALLAZA_FSUV4":
                        CALLAZA_p_SboForm.PaneLevel = 4;
                        break;
                    case "CALLAZA_FSUV5":
                        CALLAZA_p_SboForm.PaneLevel = 5;
                        break;
                }//switch
            }
            catch (Exception ex)
            {
                // The error is shown in a message box and is not rethrown, so the event still
                // reaches the base handler.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            finally
            {
                // Calling the base handler in finally assigns the out parameter BubbleEvent on
                // every path, including after an exception.
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Metoda vyvolaná v udalosti ITEM_PRESSED, po spracovaní udalosti pred akciou UI API
        /// </summary>
        /// <param name="pVal"> SAPbouiCOM.ItemEvent </param>
        /// <param name="BubbleEvent"> bool BubbleEvent </param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BPRNT":
                    // Starts at 1, so printing goes ahead without a question when rounding is on.
                    // Otherwise the two-button box decides, and only its first button, labelled
                    // Yes, returns 1.
                    int iResult = 1;
                    if (!callaza_i_bZaokruhlovanie)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        iResult = CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "");
                    }
                    if (iResult == 1)
                    {
                        CALLAZA_m_PrintSuvaha();
                    }
                    break;
                // Export, import and VV export all go through CALLAZA_Vykazy. The load step
                // disables these buttons when the system currency is used or rounding is off.
                case "CALLAZA_BUS":
                    CALLAZA_m_SaveSuvaha();
                    break;
                case "CALLAZA_BNS":
                    CALLAZA_m_LoadSuvaha();
                    break;
                case "CALLAZA_BUPO":
                    CALLAZA_m_SaveSuvahaVV();
                    break;
            }

            // Runs after the button action, so an exception thrown by print, save or load skips
            // the base handler.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Metoda vyvolaná v udalosti VALIDATE, po spracovaní udalosti pred akciou UI API
        /// </summary>
        /// <param name="pVal"> SAPbouiCOM.ItemEvent </param>
        /// <param name="BubbleEvent"> bool BubbleEvent </param>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Only a real change updates state. Leaving a field without editing it does nothing
            // here.
            if (pVal.ItemChanged)
            {
                // Only fields whose UID contains CALLAZA_E0 or CALLAZA_E9 take part in the linked
                // sums. Every other edit is copied as it is into the first page or the result row.
                if (pVal.ItemUID.IndexOf("CALLAZA_E0", 0) > -1 || pVal.ItemUID.IndexOf("CALLAZA_E9", 0) > -1)
                {
                    // The recalculation also writes the edited value itself into the result row
                    // before it walks the rules.
                    CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                }
                else
                {
                    if(callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
                    {
                        // A first-page field keeps its raw text under its UID. Printing later
                        // reads it from the hashtable, not from the result row.
                        callaza_i_htPrvaStrana[pVal.ItemUID] = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
                    }
                    else
                    {
                        // The raw CALLAZA_p_Value is stored, while recalculated fields store
                        // CALLAZA_p_ValueConverted or a double. A UID that is not a column of the
                        // row makes the DataRow indexer throw.
                        callaza_i_drResultSuvaha[pVal.ItemUID] = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
                    }
                }
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Metoda vyvolaná v udalosti COMBO_SELECT, po spracovaní udalosti pred akciou UI API
        /// </summary>
        /// <param name="pVal"> SAPbouiCOM.ItemEvent </param>
        /// <param name="BubbleEvent"> bool BubbleEvent </param>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemChanged)
            {
                // Combos that CALLAZA_m_LoadForm did not register are ignored.
                if (callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
                {
                    switch (pVal.ItemUID)
                    {
                        case "CALLAZA_CR":
                            // The stored year is the label caption without its first character,
                            // followed by the selected value. It must match the value built at
                            // load for CALLAZA_CRZ.
                            callaza_i_htPrvaStrana["CALLAZA_CR"] = String.Concat(CALLAZA_p_Items["CALLAZA_LR"].CALLAZA_p_SboStaticText.Caption.Substring(1), CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value);
                            break;
                        case "CALLAZA_CRZ":
                            callaza_i_htPrvaStrana["CALLAZA_CRZ"] = String.Concat(CALLAZA_p_Items["CALLAZA_LRZ"].CALLAZA_p_SboStaticText.Caption.Substring(1), CALLAZA_p_Items["CALLAZA_CRZ"].CALLAZA_p_Value);
                            break;
                        default:
                            // Other registered combos store the description of the chosen entry,
                            // not its value.
                            callaza_i_htPrvaStrana[pVal.ItemUID] = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ComboDescription;
                            break;
                    }
                }
            }

            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        
        /// <summary>
        /// Metoda vyvolaná v udalosti CLICK, po spracovaní udalosti pred akciou UI API
        /// </summary>
        /// <param name="pVal"> SAPbouiCOM.ItemEvent </param>
        /// <param name="BubbleEvent"> bool BubbleEvent </param>
        protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Clicks reach the hashtable only for registered UIDs, which here means the three
            // option buttons.
            if (callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
            {
                switch (pVal.ItemUID)
                {
                    // Each case writes all three keys, so after any click on one of them exactly
                    // one of the three holds "1" and the other two hold "0".
                    case "CALLAZA_OSPR":
                        callaza_i_htPrvaStrana["CALLAZA_OSPR"] = "1";
                        callaza_i_htPrvaStrana["CALLAZA_OSPO"] = "0";
                        callaza_i_htPrvaStrana["CALLAZA_OSPK"] = "0";
                        break;
                    case "CALLAZA_OSPO":
                        callaza_i_htPrvaStrana["CALLAZA_OSPR"] = "0";
                        callaza_i_htPrvaStrana["CALLAZA_OSPO"] = "1";
                        callaza_i_htPrvaStrana["CALLAZA_OSPK"] = "0";
                        break;
                    case "CALLAZA_OSPK":
                        callaza_i_htPrvaStrana["CALLAZA_OSPR"] = "0";
                        callaza_i_htPrvaStrana["CALLAZA_OSPO"] = "0";
                        callaza_i_htPrvaStrana["CALLAZA_OSPK"] = "1";
                        break;
                }
            }

            base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        //***********************************************************
        // Metody pre prácu s formulárom
        //***********************************************************

        /// <summary>
        /// Metoda vykonávajúca nacítanie formulára
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar switches are turned off for this form.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // Both folders are captured here for the later XML export.
                callaza_i_TemplateDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                // Every remaining step needs the parent. Without one, no field, key or pane is
                // set, and the result row stays null.
                if (CALLAZA_p_ParentFormFDPSUV != null)
                {
                    // CALLAZA_ESAB holds the template name that export and import use to choose
                    // the template, and that VV files extend with "_VV".
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha;
                    callaza_i_bZaokruhlovanie = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie;

                    // A rounding warning is placed in CALLAZA_EOM2 and the field is locked, so the
                    // user cannot overwrite the warning.
                    if (!callaza_i_bZaokruhlovanie)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_01");
                        CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value = callaza_i_sErrMsg;
                        CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2", false);
                        CALLAZA_m_SwitchItemEnable("CALLAZA_EULC1", false);
                    }

                    // The four period fields are copied from the parent's combos, shown in edit
                    // fields, and registered as first-page keys. Hashtable.Add throws on a key
                    // that already exists, so this block can run only once per form instance.
                    CALLAZA_p_Items["CALLAZA_EMOO"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_CMOO"].CALLAZA_p_Value;
                    callaza_i_htPrvaStrana.Add("CALLAZA_EMOO", CALLAZA_p_Items["CALLAZA_EMOO"].CALLAZA_p_Value);
                    CALLAZA_p_Items["CALLAZA_EMOD"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value;
                    callaza_i_htPrvaStrana.Add("CALLAZA_EMOD", CALLAZA_p_Items["CALLAZA_EMOD"].CALLAZA_p_Value);
                    CALLAZA_p_Items["CALLAZA_EROO"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_Value;
                    callaza_i_htPrvaStrana.Add("CALLAZA_EROO", CALLAZA_p_Items["CALLAZA_EROO"].CALLAZA_p_Value);
                    CALLAZA_p_Items["CALLAZA_EROD"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value;
                    callaza_i_htPrvaStrana.Add("CALLAZA_EROD", CALLAZA_p_Items["CALLAZA_EROD"].CALLAZA_p_Value);
                    // The starting state of the three option buttons is stored as "1" or "0", the
                    // same format the click handler writes.
                    callaza_i_htPrvaStrana.Add("CALLAZA_OSPR", CALLAZA_p_Items["CALLAZA_OSPR"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0");
                    callaza_i_htPrvaStrana.Add("CALLAZA_OSPO", CALLAZA_p_Items["CALLAZA_OSPO"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0");
                    callaza_i_htPrvaStrana.Add("CALLAZA_OSPK", CALLAZA_p_Items["CALLAZA_OSPK"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0");

                    // This text is a prefix. The caption of the period option chosen on the parent
                    // is appended to it. If CALLAZA_p_iTypOdDo is not 1, 2 or 3, CALLAZA_EODD
                    // keeps its old value.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_02");
                    
                    switch (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_iTypOdDo)
                    {
                        case 1:
                            CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_OUCT"].CALLAZA_p_SboOptionButton.Caption;
                            break;
                        case 2:
                            CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_ODOK"].CALLAZA_p_SboOptionButton.Caption;
                            break;
                        case 3:
                            CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_ODPH"].CALLAZA_p_SboOptionButton.Caption;
                            break;
                    }
                    
                    callaza_i_htPrvaStrana.Add("CALLAZA_EODD", CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value);
                    // CALLAZA_CD, CALLAZA_CM and CALLAZA_CR start empty and are filled only by the
                    // combo handler. The "Z" variants are read from the form now.
                    callaza_i_htPrvaStrana.Add("CALLAZA_CD", String.Empty);
                    callaza_i_htPrvaStrana.Add("CALLAZA_CM", String.Empty);
                    callaza_i_htPrvaStrana.Add("CALLAZA_CR", String.Empty);
                    callaza_i_htPrvaStrana.Add("CALLAZA_EOM2", CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value);
                    callaza_i_htPrvaStrana.Add("CALLAZA_CPF", CALLAZA_p_Items["CALLAZA_CPF"].CALLAZA_p_Value);
                    callaza_i_htPrvaStrana.Add("CALLAZA_EULC2", CALLAZA_p_Items["CALLAZA_EULC2"].CALLAZA_p_Value);
                    callaza_i_htPrvaStrana.Add("CALLAZA_EMA", CALLAZA_p_Items["CALLAZA_EMA"].CALLAZA_p_Value);

                    callaza_i_htPrvaStrana.Add("CALLAZA_CDZ", CALLAZA_p_Items["CALLAZA_CDZ"].CALLAZA_p_Value);
                    callaza_i_htPrvaStrana.Add("CALLAZA_CMZ", CALLAZA_p_Items["CALLAZA_CMZ"].CALLAZA_p_Value);
                    // Built the same way as in the combo handler, so the stored value has the same
                    // format before and after a selection.
                    callaza_i_htPrvaStrana.Add("CALLAZA_CRZ", CALLAZA_p_Items["CALLAZA_LRZ"].CALLAZA_p_SboStaticText.Caption.Substring(1) + CALLAZA_p_Items["CALLAZA_CRZ"].CALLAZA_p_Value);

                    if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie)
                    {
                        // With rounding off, the label text is replaced by a language text.
                        CALLAZA_p_Items["CALLAZA_LZAO"].CALLAZA_p_SboStaticText.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_03");
                    }

                    // Fields are filled only when the parent produced at least one result row.
                    // Otherwise callaza_i_drResultSuvaha stays null.
                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha != null && CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha.Rows.Count > 0)
                    {
                        // The rules are loaded here only when the parent allows updates and they
                        // are not loaded yet. Otherwise callaza_i_dtDistinctPSU stays null and the
                        // non-sum branch below enables no field.
                        if (!callaza_i_bValuesPSU)
                        {
                            if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena)
                            {
                                CALLAZA_m_GetValuesPSU(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha);
                            }
                        }

                        callaza_i_drResultSuvaha = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha.Rows[0];

                        // Only columns that have a form item of the same UID are shown. Other
                        // columns stay in the row untouched.
                        foreach (DataColumn dcSource in callaza_i_drResultSuvaha.Table.Columns)
                        {
                            if (CALLAZA_p_Items.CALLAZA_m_Contains(dcSource.ColumnName))
                            {
                                // Each value goes through its string form into the converting
                                // setter of the item.
                                CALLAZA_p_Items[dcSource.ColumnName].CALLAZA_p_ValueConverted = callaza_i_drResultSuvaha[dcSource.ColumnName].ToString();

                                if (dcSource.ColumnName.IndexOf("CALLAZA_E0", 0) > -1 || dcSource.ColumnName.IndexOf("CALLAZA_E9", 0) > -1)
                                {
                                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena)
                                    {
                                        // When the parent allows edits to sum rows, every E0/E9
                                        // field is opened. Otherwise a field opens only if no rule
                                        // computes its row and its character at position 12 is not
                                        // "3" or "7".
                                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                        {
                                            // AktualizaciaPovolena is already known to be true at
                                            // this point, so this opens the field.
                                            CALLAZA_p_Items[dcSource.ColumnName].CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena;
                                        }
                                        else
                                        {
                                            if (callaza_i_dtDistinctPSU != null && callaza_i_dtDistinctPSU.Rows.Count > 0)
                                            {
                                                // The filter compares ItemOUT with the 12-character
                                                // row prefix of the column. Any match means a rule
                                                // computes that row, and the field stays closed.
                                                if (callaza_i_dtDistinctPSU.Select("ItemOUT ='" + dcSource.ColumnName.Substring(0, 12) + "'").Length == 0)
                                                {
                                                    if ((dcSource.ColumnName.Substring(12, 1) != "3") && (dcSource.ColumnName.Substring(12, 1) != "7"))
                                                    {
                                                        CALLAZA_p_Items[dcSource.ColumnName].CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena;
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // Columns that end in "1" or "5" supply the row label, taken
                                    // from the static text "CALLAZA_L" plus three characters of
                                    // the UID. This gives one label per row number.
                                    if (dcSource.ColumnName.IndexOf("1", dcSource.ColumnName.Length - 1) > -1 || dcSource.ColumnName.IndexOf("5", dcSource.ColumnName.Length - 1) > -1)
                                    {
                                        // Example: a column "CALLAZA_E0051" gives "005", and the
                                        // label comes from the item "CALLAZA_L005".
                                        var sRiadok = dcSource.ColumnName.Substring(9, 3);
                                        var dataRow = callaza_i_dtPopisy.NewRow();
                                        dataRow["Riadok"] = sRiadok;
                                        dataRow["Popis"] = CALLAZA_p_Items["CALLAZA_L" + sRiadok].CALLAZA_p_SboStaticText.Caption;

                                        callaza_i_dtPopisy.Rows.Add(dataRow);
                                    }

                                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                    {
						                // The last character of the column name is its column
						                // code: digits 1 to 9, or "a".
						                var sStlpec = dcSource.ColumnName.Substring(dcSource.ColumnName.Length - 1, 1);
                        
                                        switch (sStlpec)
                                        {
                                            case "3":
                                            case "4":
                                                // Company-currency columns 3/4 and 5/6 are shown.
                                                // They are widened to 170 and 251 only when the
                                                // system-currency columns are hidden.
                                                CALLAZA_p_Items[dcSource.ColumnName].CALLAZA_p_SboItem.Visible = true;

                                                if (!(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena))
                                                {
                                                    CALLAZA_p_Items[dcSource.ColumnName].CALLAZA_p_SboItem.Width = 170;
                                                }

                                                break;

                                            case "5":
                                            case "6":
                                                CALLAZA_p_Items[dcSource.ColumnName].CALLAZA_p_SboItem.Visible = true;

                                                if (!(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena))
                                                {
                                                    CALLAZA_p_Items[dcSource.ColumnName].CALLAZA_p_SboItem.Width = 251;
                                                }

                                                break;
                                        }
                                    }

                                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                    {
                                        switch (dcSource.ColumnName.Substring(dcSource.ColumnName.Length - 1, 1))
                                        {
                                            case "7":
                                            case "8":
                                                // System-currency columns 7/8 and 9/a are shown.
                                                // When company currency is off they move left by 86
                                                // and 126 and take widths 170 and 251.
                                                CALLAZA_p_Items[dcSource.ColumnName].CALLAZA_p_SboItem.Visible = true;

                                                if (!(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena))
                                                {
                                                    CALLAZA_p_Items[dcSource.ColumnName].CALLAZA_p_SboItem.Left = CALLAZA_p_Items[dcSource.ColumnName].CALLAZA_p_SboItem.Left - 86;
                                                    CALLAZA_p_Items[dcSource.ColumnName].CALLAZA_p_SboItem.Width = 170;
                                                }

                                                break;

                                            case "9":
                                            case "a":
                                                CALLAZA_p_Items[dcSource.ColumnName].CALLAZA_p_SboItem.Visible = true;

                                                if (!(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena))
                                                {
                                                    CALLAZA_p_Items[dcSource.ColumnName].CALLAZA_p_SboItem.Left = CALLAZA_p_Items[dcSource.ColumnName].CALLAZA_p_SboItem.Left - 126;
                                                    CALLAZA_p_Items[dcSource.ColumnName].CALLAZA_p_SboItem.Width = 251;
                                                }

                                                break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Export, import and VV export are disabled when the system currency is shown
                    // or rounding is off. Printing is disabled only by the system currency.
                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena || !CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie)
                    {
                        CALLAZA_p_Items["CALLAZA_BUPO"].CALLAZA_p_SboItem.Enabled = false;
                        CALLAZA_p_Items["CALLAZA_BUS"].CALLAZA_p_SboItem.Enabled = false;
                        CALLAZA_p_Items["CALLAZA_BNS"].CALLAZA_p_SboItem.Enabled = false;
                    }

                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                    {
                        CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = false;
                    }

                    // The EM headers follow the same rule as the field columns: headers ending in
                    // 1 go with company currency, headers ending in 2 with system currency. The
                    // same shifts and widths apply when only one of them is shown.
                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena && CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                    {
                        CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Visible = true;
                        CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Visible = true;
                        CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Visible = true;
                        CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Visible = true;
                        CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Visible = true;
                        CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Visible = true;
                        CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Visible = true;
                        CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Visible = true;
                    }
                    else
                    {
                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                        {
                            CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Visible = true;

                            CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Left = CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Left - 86;
                            CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Width = 170;
                            CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Left = CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Left - 86;
                            CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Width = 170;
                            CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Left = CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Left - 126;
                            CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Width = 251;
                            CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Left = CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Left - 126;
                            CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Width = 251;
                        }

                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                        {
                            CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Visible = true;

                            CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Width = 170;
                            CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Width = 170;
                            CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Width = 251;
                            CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Width = 251;
                        }
                    }

                    // Runs last, because the VV import writes loaded values into
                    // callaza_i_drResultSuvaha, which is set above.
                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_UdajePO == "3")
                    {
                        if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_File.Equals(String.Empty))
                        {
                            CALLAZA_m_LoadSuvahaVV();
                        }
                    }

                    // The form opens on the first pane, whichever pane the VV import left showing.
                    CALLAZA_p_SboForm.PaneLevel = 1;
                }
            }
            catch (Exception e)
            {
                // Errors reach the caller of the load event.
                throw e;
            }
        }

        /// <summary>
        /// Metoda pre ziskanie hodnot aktualizacie pozadovanej sumy. 
        /// Volá funkciu sp_LEGVYKAZY_Suvaha2003sk_1_Ptab
        /// </summary>
        /// <param name="callaza_a_sTemplateSuvaha"></param>
        private void CALLAZA_m_GetValuesPSU(String callaza_a_sTemplateSuvaha)
        {
            try
            {
                // The stored procedure takes a single parameter, the template name.
                ArrayList alParametresSP = new ArrayList();
                DataRow[] drAll;
                String itemPredchoziUID = "";

                alParametresSP.Add(callaza_a_sTemplateSuvaha);

                // The procedure name is built from the add-on's namespace prefix and code around
                // the fixed suffix.
                CALLAZA_ResultSP resultSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_Suvaha2003sk_1_Ptab", alParametresSP, false);

                if (!resultSP.CALLAZA_p_IsError)
                {
                    callaza_i_dtValuesPSU = resultSP.CALLAZA_p_ResultTable;
                    // Clone copies only the schema, so each subset below starts empty with the
                    // same columns and positions as the full table.
                    callaza_i_dtDistinctPSU = callaza_i_dtValuesPSU.Clone();

                    // Select with no filter returns all rows in table order, which decides which
                    // rows count as runs below.
                    drAll = callaza_i_dtValuesPSU.Select();

                    for (int i = 0; i < drAll.Length; i++)
                    {
                        // Only a change of the target value at index 2 from the previous row
                        // imports a row. A value that appears again after a different one is
                        // imported again.
                        if (itemPredchoziUID != drAll[i].ItemArray[2].ToString())
                        {
                            callaza_i_dtDistinctPSU.ImportRow(drAll[i]);
                            itemPredchoziUID = drAll[i].ItemArray[2].ToString();
                        }
                    }

                    callaza_i_dtValuesAkt1 = callaza_i_dtValuesPSU.Clone();
                    // DataTable filter syntax. Only rows with a non-empty input in that column go
                    // into the subset.
                    drAll = callaza_i_dtValuesPSU.Select("ItemINAkt1 <> ''");

                    for (int i = 0; i < drAll.Length; i++)
                    {
                        callaza_i_dtValuesAkt1.ImportRow(drAll[i]);
                    }

                    callaza_i_dtValuesAkt2 = callaza_i_dtValuesPSU.Clone();
                    drAll = callaza_i_dtValuesPSU.Select("ItemINAkt2 <> ''");

                    for (int i = 0; i < drAll.Length; i++)
                    {
                        callaza_i_dtValuesAkt2.ImportRow(drAll[i]);
                    }

                    callaza_i_dtValuesPas5 = callaza_i_dtValuesPSU.Clone();
                    drAll = callaza_i_dtValuesPSU.Select("ItemINPas5 <> ''");

                    for (int i = 0; i < drAll.Length; i++)
                    {
                        callaza_i_dtValuesPas5.ImportRow(drAll[i]);
                    }

                    // Set only on this success path. On an error the tables stay as they were, and
                    // callaza_i_dtValuesPSU may still be null.
                    callaza_i_bValuesPSU = true;
                }
                else
                {
                    // The procedure's error text is shown. The method returns normally, and the
                    // recalculation's null check then skips the rule walk.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(resultSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Metoda pre tlac suvahy.
        /// </summary>
        private void CALLAZA_m_PrintSuvaha()
        {
            try
            {
                // The status-bar text stays visible while printing runs and is cleared in finally.
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"),
                SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                // A new printer object is created on every print. It receives the row, the
                // first-page values and the row labels, and nothing else.
                CALLAZA_TlacSuvahaNUJ tlacSuvahaNUJ = new CALLAZA_TlacSuvahaNUJ(CALLAZA_p_Bussiness);

                tlacSuvahaNUJ.CALLAZA_m_TlacSuvahaNUJ(callaza_i_drResultSuvaha, callaza_i_htPrvaStrana, callaza_i_dtPopisy);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // The status bar is cleared even when printing throws.
                CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Metoda pre ulozenie suvahy. 
        /// Tato metoda vytvori xml vystup. 
        /// </summary>
        private void CALLAZA_m_SaveSuvaha()
        {
            try
            {
                // A status text is shown during the export and cleared in finally.
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_SaveSuvaha_01"),
                SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy vykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);

                // The name in CALLAZA_ESAB identifies the template. The generator reads values
                // from this form.
                vykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Metoda pre ulozenie vecneho vyplatu. 
        /// Tato metoda vytvori xml vystup a prida pridavok _VV. 
        /// </summary>
        private void CALLAZA_m_SaveSuvahaVV()
        {
            // The VV file name is the template name from CALLAZA_ESAB plus "_VV". The import
            // reader builds the same name in CALLAZA_m_LoadSuvahaVV.
            String fileNameVV = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";

            try
            {
                // Unlike the normal export, no status message is shown and there is no cleanup
                // block.
                CALLAZA_Vykazy vykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);

                vykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, fileNameVV, callaza_i_TemplateDir, callaza_i_OutputDir);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Metoda pre nacitanie vykazu zo suboru. 
        /// </summary>
        private void CALLAZA_m_LoadSuvaha()
        {
            String callaza_l_sOutputDir = String.Empty;
            String sFilePath = String.Empty;

            try
            {
                // An empty folder opens the dialog in the add-on reports folder. An existing
                // folder opens the dialog there. A missing folder only shows a message, and the
                // path stays empty.
                callaza_l_sOutputDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

                if (callaza_l_sOutputDir.Equals(String.Empty))//Initial state when directory variable is empty
                {
                    sFilePath =
                    CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath
                        , CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml"
                        , "xml", null);
                }
                else
                {
                    if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sOutputDir))//Directory exist
                    {
                        // The suggested file name is a language text with ".xml" added, and the
                        // dialog filter is "xml".
                        sFilePath = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_l_sOutputDir + @"\"
                        , CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml"
                        , "xml", null);
                    }
                    else//Directory does not exist
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        // %par1% in the language text is replaced by the folder path that was not
                        // found.
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_l_sOutputDir), 1, "", "", "");
                    }
                }

                // An empty path (dialog cancelled or folder missing) loads nothing. The finally
                // block still runs, so focus moves and CALLAZA_ESAB is disabled anyway.
                if (!sFilePath.Equals(String.Empty))
                {
                    // Pane 1 is shown and CALLAZA_ESAB is opened and clicked before loading. It is
                    // locked again in finally.
                    CALLAZA_p_Items["CALLAZA_FSUV1"].CALLAZA_m_Click();
                    // The field must be enabled to take the click. The finally block disables it
                    // again on every path.
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_m_Click();

                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadSuvaha_01"),
                    SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                    // Freezing stops the form from redrawing while the import writes many fields.
                    // The finally block always unfreezes it, even when the import throws.
                    CALLAZA_p_SboForm.Freeze(true);

                    CALLAZA_Vykazy vykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);

                    // The import fills the form's items from the file, using the template name in
                    // CALLAZA_ESAB.
                    vykazy.CALLAZA_m_LoadVykaz(this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, sFilePath);

                    // The import may have changed the option buttons, so their "1"/"0" state is
                    // read again. Other first-page keys keep their earlier values.
                    callaza_i_htPrvaStrana["CALLAZA_OSPR"] = CALLAZA_p_Items["CALLAZA_OSPR"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0";
                    callaza_i_htPrvaStrana["CALLAZA_OSPO"] = CALLAZA_p_Items["CALLAZA_OSPO"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0";
                    callaza_i_htPrvaStrana["CALLAZA_OSPK"] = CALLAZA_p_Items["CALLAZA_OSPK"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0";

                    // Every item whose UID is a column of the result row writes its converted
                    // value back, so printing sees the imported numbers.
                    foreach (CALLAZA_Item item in CALLAZA_p_Items)
                    {
                        if (callaza_i_drResultSuvaha.Table.Columns.Contains(item.CALLAZA_p_ItemUID))
                        {
                            callaza_i_drResultSuvaha[item.CALLAZA_p_ItemUID] = item.CALLAZA_p_ValueConverted;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                CALLAZA_p_SboForm.Freeze(false);
                // The click moves focus away from CALLAZA_ESAB, so the field can be disabled in
                // the next line.
                CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();
                CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = false;
                // Update redraws the form after the unfreeze and the focus change.
                CALLAZA_p_SboForm.Update();
                CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Metoda pre nacitanie vecneho vyplatu zo suboru. 
        /// </summary>
        private void CALLAZA_m_LoadSuvahaVV()
        {
            String fileNameVV = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";

            try
            {
                // The file path is taken from the parent and not from a dialog.
                String sFilePath = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_File;

                // Switching to pane 1 happens before the freeze.
                CALLAZA_p_Items["CALLAZA_FSUV1"].CALLAZA_m_Click();
                CALLAZA_p_SboForm.Freeze(true);

                CALLAZA_Vykazy vykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // The template name used here already carries the "_VV" suffix built above.
                vykazy.CALLAZA_m_LoadVykaz(this, fileNameVV, sFilePath);

                // As in CALLAZA_m_LoadSuvaha, loaded values are written back into the result row.
                // The option buttons are not read back here.
                foreach (CALLAZA_Item item in CALLAZA_p_Items)
                {
                    if (callaza_i_drResultSuvaha.Table.Columns.Contains(item.CALLAZA_p_ItemUID))
                    {
                        callaza_i_drResultSuvaha[item.CALLAZA_p_ItemUID] = item.CALLAZA_p_ValueConverted;
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                CALLAZA_p_SboForm.Freeze(false);
                // Focus moves to CALLAZA_EICO in the same way as in CALLAZA_m_LoadSuvaha, but
                // CALLAZA_ESAB is left in its current state.
                CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();
                CALLAZA_p_SboForm.Update();
            }
        }

        /// <summary>
        /// Metoda pre prepocet hodnot. 
        /// Metoda vola funkciu sp_LEGVYKAZY_Suvaha2003sk_1_Ptab. 
        /// </summary>
        /// <param name="callaza_a_sItemUID"></param>
        private void CALLAZA_m_PrepocetHodnot(String callaza_a_sItemUID)
        {
            // UIDs whose dependants are computed in the current pass.
            ArrayList alParametresSP = new ArrayList();
            // Target UIDs found in the current pass. They become the next pass's list.
            ArrayList alParametresSPNAP = new ArrayList();
            String callaza_l_sPredchoziPlus = "";
            String callaza_l_sADPlus = "";
            String callaza_l_sADMinus = "";
            String callaza_l_sPredchoziMinus = "";
            Double dhValue = 0;
            // These hold the last target row handled through the plus and minus paths. They live
            // across all passes and only stop the same target being handled twice in a row.
            String callaza_l_sItemINPredchoziPlus = "";
            String callaza_l_sItemINPredchoziMinus = "";

            // Records whether this call froze the form, so the catch unfreezes only then.
            bool callaza_l_bFrozen = false;
            try
            {
                // The rules load on the first edit if the load step did not load them.
                if (!callaza_i_bValuesPSU)
                {
                    CALLAZA_m_GetValuesPSU(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha);
                }

                // The edited value goes into the row first, so the row matches the form even when
                // no rule uses the field.
                callaza_i_drResultSuvaha[callaza_a_sItemUID] = (CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_ValueConverted);

                // Without rules only the edited value is stored. There is no freeze, no status
                // text and no propagation.
                if (callaza_i_dtValuesPSU != null && callaza_i_dtValuesPSU.Rows.Count > 0)
                {
                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"),
                    SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                    CALLAZA_p_SboForm.Freeze(true);
                    callaza_l_bFrozen = true;

                    alParametresSP.Add(callaza_a_sItemUID); //Zadané ItemUID polozky, ktora sa upravila a je zdrojom pre z nej sa volajúci prepocet na vsetky ostatné naviazané polozky

                    #region Prepocet Sumacnych riadkov
                    // An edit in column 1 or 2 first rebuilds its own row's difference, column 1
                    // minus column 2, into column 3 with company currency or column 7 otherwise.
                    // Example: 100 and 30 give 70.
                    if (callaza_a_sItemUID.Substring(12, 1) == "1" || callaza_a_sItemUID.Substring(12, 1) == "2")
                    {
                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                        {
                            callaza_l_sPredchoziPlus = callaza_a_sItemUID.Substring(0, 12);
                            dhValue = CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sPredchoziPlus + "1"].CALLAZA_p_ValueConverted) - CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sPredchoziPlus + "2"].CALLAZA_p_ValueConverted);
                            CALLAZA_p_Items[callaza_l_sPredchoziPlus + "3"].CALLAZA_p_ValueConverted = dhValue.ToString();
                            callaza_i_drResultSuvaha[callaza_l_sPredchoziPlus + "3"] = dhValue;
                        }
                        else
                        {
                            callaza_l_sPredchoziPlus = callaza_a_sItemUID.Substring(0, 12);
                            dhValue = CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sPredchoziPlus + "1"].CALLAZA_p_ValueConverted) - CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sPredchoziPlus + "2"].CALLAZA_p_ValueConverted);
                            CALLAZA_p_Items[callaza_l_sPredchoziPlus + "7"].CALLAZA_p_ValueConverted = dhValue.ToString();
                            callaza_i_drResultSuvaha[callaza_l_sPredchoziPlus + "7"] = dhValue;
                        }

                    }
                    #endregion

                    // Breadth-first walk. Each pass finds the rules fed by any UID in the list,
                    // recomputes their targets, and queues those targets. The loop stops when a
                    // pass queues nothing.
                    while (alParametresSP.Count > 0)
                    {
                        alParametresSPNAP.Clear();
                        foreach (object o in alParametresSP)
                        {
                            dhValue = 0;
                            callaza_l_sADPlus = "";
                            callaza_l_sADMinus = "";
                            // The column code comes from the edited UID and not from o, so every
                            // pass uses the column of the original edit.
                            switch (callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1))
                            {
                                case "1":
                                case "2":
                                    #region  Prepocet pre aktualny rok
                                    // E991/E992 UIDs in the list are not used as sources in
                                    // columns 1 and 2.
                                    if (o.ToString().IndexOf("CALLAZA_E991") == -1 && o.ToString().IndexOf("CALLAZA_E992") == -1)
                                    {
                                        var sStlpec = callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);
                                        // Column 1 or 2 selects rule position 4 or 5 as the input
                                        // to match.
                                        var iStlpec = Convert.ToInt16(sStlpec);
                                        foreach (DataRow drHlavny in callaza_i_dtValuesPSU.Rows)
                                        {
                                            // A rule matches when its input prefix occurs inside
                                            // the UID o.
                                            if (drHlavny.ItemArray[3 + iStlpec].ToString() != "" && o.ToString().IndexOf(drHlavny.ItemArray[3 + iStlpec].ToString()) > -1
                                                && drHlavny.ItemArray[2].ToString() != callaza_l_sItemINPredchoziPlus)
                                            {
                                                callaza_l_sItemINPredchoziPlus = drHlavny.ItemArray[2].ToString();
                                                callaza_l_sPredchoziPlus = drHlavny.ItemArray[2].ToString();
                                                // The target row with the edited column code is
                                                // queued, so its own dependants are recomputed in
                                                // the next pass.
                                                alParametresSPNAP.Add(callaza_l_sPredchoziPlus + callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1));
                                                dhValue = 0;

                                                switch (callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1))
                                                {
                                                    case "1":
                                                        // The target is rebuilt from scratch: every rule
                                                        // with that target adds or subtracts its input field
                                                        // in the same column. Example: rules +A, +B and -C
                                                        // with values 50, 20 and 5 give 65.
                                                        foreach (DataRow drMinusPlus in callaza_i_dtValuesAkt1.Rows)
                                                        {
                                                            if (drMinusPlus.ItemArray[2].ToString() == drHlavny.ItemArray[2].ToString())
                                                            {
                                                                callaza_l_sADPlus = drMinusPlus.ItemArray[3 + iStlpec].ToString() + callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);
                                                                switch (drMinusPlus.ItemArray[3].ToString())
                                                                {
                                                                    case "+":
                                                                        // For E991 and E992 targets, the absolute value of
                                                                        // each "+" input is added. "-" inputs are subtracted
                                                                        // as they stand.
                                                                        if (drMinusPlus["ItemOUT"].ToString() == "CALLAZA_E991" || drMinusPlus["ItemOUT"].ToString() == "CALLAZA_E992")
                                                                        {
                                                                            dhValue = dhValue + Math.Abs(CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sADPlus].CALLAZA_p_ValueConverted));
                                                                        }
                                                                        else
                                                                        {
                                                                            dhValue = dhValue + CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sADPlus].CALLAZA_p_ValueConverted);
                                                                        }
                                                                        break;
                                                                    case "-":
                                                                        dhValue = dhValue - CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sADPlus].CALLAZA_p_ValueConverted);
                                                                        break;
                                                                }
                                                            }
                                                        }
                                                        break;
                                                    case "2":
                                                        foreach (DataRow drMinusPlus in callaza_i_dtValuesAkt2.Rows)
                                                        {
                                                            if (drMinusPlus.ItemArray[2].ToString() == drHlavny.ItemArray[2].ToString())
                                                            {
                                                                callaza_l_sADPlus = drMinusPlus.ItemArray[3 + iStlpec].ToString() + callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);
                                                                switch (drMinusPlus.ItemArray[3].ToString())
                                                                {
                                                                    case "+":
                                                                        if (drMinusPlus["ItemOUT"].ToString() == "CALLAZA_E991" || drMinusPlus["ItemOUT"].ToString() == "CALLAZA_E992")
                                                                        {
                                                                            dhValue = dhValue + Math.Abs(CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sADPlus].CALLAZA_p_ValueConverted));
                                                                        }
                                                                        else
                                                                        {
                                                                            dhValue = dhValue + CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sADPlus].CALLAZA_p_ValueConverted);
                                                                        }
                                                                        break;
                                                                    case "-":
                                                                        dhValue = dhValue - CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sADPlus].CALLAZA_p_ValueConverted);
                                                                        break;
                                                                }
                                                            }
                                                        }
                                                        break;
                                                }
                                                // The total is written both to the form field, as a
                                                // string, and to the result row, as a double.
                                                CALLAZA_p_Items[callaza_l_sPredchoziPlus + callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1)].CALLAZA_p_ValueConverted = dhValue.ToString();
                                                callaza_i_drResultSuvaha[callaza_l_sPredchoziPlus + callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1)] = dhValue;
                                                dhValue = 0;

                                                #region Prepocet sumacnych riadkov Aktiva a Pasiva
                                                // Ordinary targets also rebuild their column 3 or 7
                                                // difference, as for the edited row above.
                                                if (callaza_l_sPredchoziPlus != "CALLAZA_E991" && callaza_l_sPredchoziPlus != "CALLAZA_E992")
                                                {
                                                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                    {
                                                        dhValue = CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sPredchoziPlus + "1"].CALLAZA_p_ValueConverted) - CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sPredchoziPlus + "2"].CALLAZA_p_ValueConverted);
                                                        CALLAZA_p_Items[callaza_l_sPredchoziPlus + "3"].CALLAZA_p_ValueConverted = dhValue.ToString();
                                                        callaza_i_drResultSuvaha[callaza_l_sPredchoziPlus + "3"] = dhValue;
                                                    }
                                                    else
                                                    {
                                                        dhValue = CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sPredchoziPlus + "1"].CALLAZA_p_ValueConverted) - CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sPredchoziPlus + "2"].CALLAZA_p_ValueConverted);
                                                        CALLAZA_p_Items[callaza_l_sPredchoziPlus + "7"].CALLAZA_p_ValueConverted = dhValue.ToString();
                                                        callaza_i_drResultSuvaha[callaza_l_sPredchoziPlus + "7"] = dhValue;
                                                    }

                                                }
                                                else
                                                {
                                                    // E991 and E992 have no difference. Their column 3
                                                    // or 7 is the sum of the absolute values of their
                                                    // "+" Akt1 inputs in that same column. "-" rules are
                                                    // skipped here.
                                                    String callaza_l_sSucetX;

                                                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                    {
                                                        callaza_l_sSucetX = "3";
                                                    }
                                                    else
                                                    {
                                                        callaza_l_sSucetX = "7";
                                                    }

                                                    foreach (DataRow drHlavny1 in callaza_i_dtValuesAkt1.Rows)
                                                    {
                                                        if (drHlavny1["ItemOUT"].ToString() == drHlavny.ItemArray[2].ToString())
                                                        {
                                                            callaza_l_sADPlus = drHlavny1["ItemINAkt1"].ToString() + callaza_l_sSucetX;
                                                            if (drHlavny1.ItemArray[3].ToString() == "+")
                                                            {
                                                                dhValue = dhValue + Math.Abs(CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sADPlus].CALLAZA_p_ValueConverted));
                                                            }
                                                        }
                                                    }
                                                    CALLAZA_p_Items[callaza_l_sPredchoziPlus + callaza_l_sSucetX].CALLAZA_p_ValueConverted = dhValue.ToString();
                                                    callaza_i_drResultSuvaha[callaza_l_sPredchoziPlus + callaza_l_sSucetX] = dhValue;

                                                }
                                                #endregion
                                            }

                                            // Second check on the same rule: an input at position
                                            // 6 inside o makes the target's column 5 (company
                                            // currency) or 9 the next field to rebuild.
                                            if (drHlavny.ItemArray[6].ToString() != "" && o.ToString().IndexOf(drHlavny.ItemArray[6].ToString()) > -1
                                                && drHlavny.ItemArray[2].ToString() != callaza_l_sItemINPredchoziMinus)
                                            {
                                                callaza_l_sItemINPredchoziMinus = drHlavny.ItemArray[2].ToString();

                                                if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                {
                                                    callaza_l_sPredchoziMinus = "5";
                                                }
                                                else
                                                {
                                                    callaza_l_sPredchoziMinus = "9";
                                                }

                                                callaza_l_sPredchoziPlus = drHlavny.ItemArray[2].ToString() + callaza_l_sPredchoziMinus;

                                                alParametresSPNAP.Add(callaza_l_sPredchoziPlus);
                                                dhValue = 0;

                                                // vykonane aj pre aktiva aj pasiva
                                                foreach (DataRow drMinusPlus in callaza_i_dtValuesPas5.Rows)
                                                {
                                                    if (drMinusPlus.ItemArray[2].ToString() == drHlavny.ItemArray[2].ToString())
                                                    {
                                                        // Row numbers at positions 9 to 11 below 61 read the
                                                        // input's column 3 or 7. Others read the same column
                                                        // as the target. Example: "CALLAZA_E042" gives 42,
                                                        // so with company currency it reads CALLAZA_E0423.
                                                        if (Convert.ToInt16(drMinusPlus.ItemArray[6].ToString().Substring(9, 3)) < 61)
                                                        {
                                                            if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                            {
                                                                callaza_l_sADMinus = drMinusPlus.ItemArray[6].ToString() + "3";
                                                            }
                                                            else
                                                            {
                                                                callaza_l_sADMinus = drMinusPlus.ItemArray[6].ToString() + "7";
                                                            }
                                                        }
                                                        else
                                                        {
                                                            callaza_l_sADMinus = drMinusPlus.ItemArray[6].ToString() + callaza_l_sPredchoziMinus;
                                                        }

                                                        switch (drMinusPlus.ItemArray[3].ToString())
                                                        {
                                                            case "+":
                                                                // Only the E993 target takes absolute values of its
                                                                // "+" inputs on this path.
                                                                if (drMinusPlus["ItemOUT"].ToString() == "CALLAZA_E993")
                                                                {
                                                                    dhValue = dhValue + Math.Abs(CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sADMinus].CALLAZA_p_ValueConverted));
                                                                }
                                                                else
                                                                {
                                                                    dhValue = dhValue + CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sADMinus].CALLAZA_p_ValueConverted);
                                                                }
                                                                break;
                                                            case "-":
                                                                dhValue = dhValue - CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sADMinus].CALLAZA_p_ValueConverted);
                                                                break;
                                                        }
                                                    }
                                                }
                                                CALLAZA_p_Items[callaza_l_sPredchoziPlus].CALLAZA_p_ValueConverted = dhValue.ToString();
                                                callaza_i_drResultSuvaha[callaza_l_sPredchoziPlus] = dhValue;
                                                dhValue = 0;
                                            }
                                        }
                                        break;
                                    }
                                    #endregion
                                    break;
                                // Columns 3, 7, 4 and 8 share one block. It matches the input at
                                // position 4 and sums the Akt1 inputs in the edited column.
                                case "3":
                                case "7":
                        #region Prepocet pre aktualny rok pre Aktiva
                                case "4":
                                case "8":
                                    foreach (DataRow drHlavny in callaza_i_dtValuesPSU.Rows)
                                    {
                                        if (drHlavny.ItemArray[4].ToString() != "" && o.ToString().IndexOf(drHlavny.ItemArray[4].ToString()) > -1 && drHlavny.ItemArray[2].ToString() != callaza_l_sItemINPredchoziPlus)
                                        {
                                            callaza_l_sItemINPredchoziPlus = drHlavny.ItemArray[2].ToString();

                                            callaza_l_sPredchoziPlus = drHlavny.ItemArray[2].ToString() + callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);
                                            alParametresSPNAP.Add(callaza_l_sPredchoziPlus);
                                            dhValue = 0;

                                            foreach (DataRow drMinusPlus in callaza_i_dtValuesAkt1.Rows)
                                            {
                                                if (drMinusPlus.ItemArray[2].ToString() == drHlavny.ItemArray[2].ToString())
                                                {
                                                    callaza_l_sADPlus = drMinusPlus.ItemArray[4].ToString() + callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);
                                                    switch (drMinusPlus.ItemArray[3].ToString())
                                                    {
                                                        case "+":
                                                            if (drMinusPlus["ItemOUT"].ToString() == "CALLAZA_E991" || drMinusPlus["ItemOUT"].ToString() == "CALLAZA_E992")
                                                            {
                                                                dhValue = dhValue + Math.Abs(CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sADPlus].CALLAZA_p_ValueConverted));
                                                            }
                                                            else
                                                            {
                                                                dhValue = dhValue + CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sADPlus].CALLAZA_p_ValueConverted);
                                                            }
                                                            break;
                                                        case "-":
                                                            dhValue = dhValue - CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sADPlus].CALLAZA_p_ValueConverted);
                                                            break;
                                                    }
                                                }
                                            }
                                            CALLAZA_p_Items[callaza_l_sPredchoziPlus].CALLAZA_p_ValueConverted = dhValue.ToString();
                                            callaza_i_drResultSuvaha[callaza_l_sPredchoziPlus] = dhValue;
                                            dhValue = 0;
                                        }

                                        if (drHlavny.ItemArray[6].ToString() != "" && o.ToString().IndexOf(drHlavny.ItemArray[6].ToString()) > -1 && drHlavny.ItemArray[2].ToString() != callaza_l_sItemINPredchoziMinus)
                                        {
                                            callaza_l_sItemINPredchoziMinus = drHlavny.ItemArray[2].ToString();

                                            // Each column maps to its partner for the position 6
                                            // path: 3 to 5, 7 to 9, 4 to 6, and 8 to a.
                                            switch (callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1))
                                            {
                                                case "3":
                                                    callaza_l_sPredchoziMinus = "5";
                                                    break;
                                                case "7":
                                                    callaza_l_sPredchoziMinus = "9";
                                                    break;
                                                case "4":
                                                    callaza_l_sPredchoziMinus = "6";
                                                    break;
                                                case "8":
                                                    callaza_l_sPredchoziMinus = "a";
                                                    break;
                                            }

                                            callaza_l_sPredchoziPlus = drHlavny.ItemArray[2].ToString() + callaza_l_sPredchoziMinus;

                                            alParametresSPNAP.Add(callaza_l_sPredchoziPlus);
                                            dhValue = 0;

                                            // vykonane aj pre aktiva aj pasiva
                                            foreach (DataRow drMinusPlus in callaza_i_dtValuesPas5.Rows)
                                            {
                                                if (drMinusPlus.ItemArray[2].ToString() == drHlavny.ItemArray[2].ToString())
                                                {
                                                    // Inputs with row numbers below 61 are read in the
                                                    // edited column. Others are read in the partner
                                                    // column chosen above.
                                                    if (Convert.ToInt16(drMinusPlus.ItemArray[6].ToString().Substring(9, 3)) < 61)
                                                    {
                                                        callaza_l_sADMinus = drMinusPlus.ItemArray[6].ToString() + callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);
                                                    }
                                                    else
                                                    {
                                                        callaza_l_sADMinus = drMinusPlus.ItemArray[6].ToString() + callaza_l_sPredchoziMinus;
                                                    }
                                                    switch (drMinusPlus.ItemArray[3].ToString())
                                                    {
                                                        case "+":
                                                            if (drMinusPlus["ItemOUT"].ToString() == "CALLAZA_E993")
                                                            {
                                                                dhValue = dhValue + Math.Abs(CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sADMinus].CALLAZA_p_ValueConverted));
                                                            }
                                                            else
                                                            {
                                                                dhValue = dhValue + CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sADMinus].CALLAZA_p_ValueConverted);
                                                            }
                                                            break;
                                                        case "-":
                                                            dhValue = dhValue - CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sADMinus].CALLAZA_p_ValueConverted);
                                                            break;
                                                    }
                                                }
                                            }
                                            CALLAZA_p_Items[callaza_l_sPredchoziPlus].CALLAZA_p_ValueConverted = dhValue.ToString();
                                            callaza_i_drResultSuvaha[callaza_l_sPredchoziPlus] = dhValue;
                                            dhValue = 0;
                                        }
                                    }
                                    break;
                        #endregion

                        #region Prepocet pre aktualny rok pre Aktiva
                                case "5":
                                case "6":
                                case "9":
                                case "a":
                                    // Edits in columns 5, 6, 9 or a only follow the position 6
                                    // rules, and the target stays in the edited column.
                                    foreach (DataRow drHlavny in callaza_i_dtValuesPas5.Rows)
                                    {
                                        if (drHlavny.ItemArray[6].ToString() != "" && o.ToString().IndexOf(drHlavny.ItemArray[6].ToString()) > -1 && drHlavny.ItemArray[2].ToString() != callaza_l_sItemINPredchoziMinus)
                                        {
                                            callaza_l_sItemINPredchoziMinus = drHlavny.ItemArray[2].ToString();

                                            callaza_l_sPredchoziPlus = drHlavny.ItemArray[2].ToString() + callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);

                                            alParametresSPNAP.Add(callaza_l_sPredchoziPlus);
                                            dhValue = 0;

                                            // vykonane aj pre aktiva aj pasiva
                                            foreach (DataRow drMinusPlus in callaza_i_dtValuesPas5.Rows)
                                            {
                                                if (drMinusPlus.ItemArray[2].ToString() == drHlavny.ItemArray[2].ToString())
                                                {
                                                    // For inputs with row numbers below 61, the read
                                                    // column maps back: 5 to 3, 6 to 4, 9 to 7, and a to
                                                    // 8. Others are read in the edited column.
                                                    if (Convert.ToInt16(drMinusPlus.ItemArray[6].ToString().Substring(9, 3)) < 61)
                                                    {

                                                        switch (callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1))
                                                        {
                                                            case "5":
                                                                callaza_l_sADMinus = drMinusPlus.ItemArray[6].ToString() + "3";
                                                                break;
                                                            case "6":
                                                                callaza_l_sADMinus = drMinusPlus.ItemArray[6].ToString() + "4";
                                                                break;
                                                            case "9":
                                                                callaza_l_sADMinus = drMinusPlus.ItemArray[6].ToString() + "7";
                                                                break;
                                                            case "a":
                                                                callaza_l_sADMinus = drMinusPlus.ItemArray[6].ToString() + "8";
                                                                break;

                                                        }
                                                    }
                                                    else
                                                    {
                                                        callaza_l_sADMinus = drMinusPlus.ItemArray[6].ToString() + callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);
                                                    }
                                                    switch (drMinusPlus.ItemArray[3].ToString())
                                                    {
                                                        case "+":
                                                            if (drMinusPlus["ItemOUT"].ToString() == "CALLAZA_E993")
                                                            {
                                                                dhValue = dhValue + Math.Abs(CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sADMinus].CALLAZA_p_ValueConverted));
                                                            }
                                                            else
                                                            {
                                                                dhValue = dhValue + CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sADMinus].CALLAZA_p_ValueConverted);
                                                            }
                                                            break;
                                                        case "-":
                                                            dhValue = dhValue - CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sADMinus].CALLAZA_p_ValueConverted);
                                                            break;
                                                    }
                                                }
                                            }
                                            CALLAZA_p_Items[callaza_l_sPredchoziPlus].CALLAZA_p_ValueConverted = dhValue.ToString();
                                            callaza_i_drResultSuvaha[callaza_l_sPredchoziPlus] = dhValue;
                                            dhValue = 0;
                                        }
                                    }
                                    break;
                        #endregion
                            }
                        }

                        // The next pass takes a copy of the targets found in this pass, and the
                        // target list is cleared at the start of that pass.
                        alParametresSP.Clear();
                        alParametresSP = (ArrayList)alParametresSPNAP.Clone();
                    }

                    // An exception during recalculation unfreezes the form in the catch before it
                    // is rethrown.
                    CALLAZA_p_SboForm.Freeze(false);
                    // The flag is cleared so the catch does not unfreeze a second time if the
                    // later calls throw.
                    callaza_l_bFrozen = false;
                    CALLAZA_p_SboForm.Update();

                    CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
                }
            }
            catch (Exception e)
            {
                // The status text is cleared only together with the unfreeze, because both were
                // set in the same step.
                if (callaza_l_bFrozen)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                    CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
                }
                throw e;
            }
        }
    }
}
