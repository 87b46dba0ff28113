/*
 * Shows a report whose values come from a parent CALLAZA_FDPSUV form, lets them be edited,
 * recalculates dependent rows, and prints, saves or reloads the report as XML. On load,
 * CALLAZA_m_LoadForm copies the parent's header values into items and into the first-page
 * hashtable. It then takes the first row of the parent's result table as the shared data row and
 * sets column visibility by two currency flags. Event overrides keep that hashtable and row in
 * step with edits; E0 and E9 edits go to CALLAZA_m_PrepocetHodnot, which sums dependent rows from
 * rule tables loaded by CALLAZA_m_GetValuesPSU. Printing reads this state, and loading XML writes
 * into the row.
 */
using System.Data;
using System.Collections;
using System;
using CALLAZA.Base;
using CALLAZA.Base.StoredProcs;
using SAPbouiCOM;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FDSUVNUJ : CALLAZA.Base.Form.CALLAZA_Form
    {
        /// <summary>
        /// Runs after the base constructor and prepares the state that the load and event handlers
        /// use: empty message and directory strings, an empty first-page hashtable, the add-on
        /// reference, the parent link and the description table with its key column. Nothing is
        /// read from the parent here; values are copied from it only in CALLAZA_m_LoadForm.
        /// </summary>
        public CALLAZA_FDSUVNUJ(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base((CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // The directory paths stay empty until CALLAZA_m_LoadForm sets them from the add-on,
            // and both save methods pass them on to CALLAZA_Vykazy.
            this.callaza_i_sErrMsg = string.Empty; this.callaza_i_TemplateDir = ""; this.callaza_i_OutputDir = "";
            // Keys are item UIDs of first-page fields, and values are the strings handed to the
            // print call. Only CALLAZA_m_LoadForm adds keys. The validate, combo and click
            // handlers only overwrite keys that already exist, so a field that was not added at
            // load is not tracked here at all.
            this.callaza_i_htPrvaStrana = new Hashtable();
            // Kept as the derived add-on type so CALLAZA_p_AddOn and CALLAZA_p_Bussiness reach its
            // members without a cast; the base constructor received the same object cast to the
            // base add-on type.
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
            // After this call callaza_i_clsFDPSUV is either the parent form or null, and every
            // later read of CALLAZA_p_ParentFormFDPSUV depends on which.
            this.CALLAZA_m_SettingParentForms();
            // Each row pairs a three-character row key with the caption of that row's label.
            // CALLAZA_m_LoadForm fills the table and the print call receives it. Because Riadok is
            // the primary key, adding a second row with an existing Riadok value throws a
            // ConstraintException.
            this.callaza_i_dtPopisy = new DataTable("Popisy");
            this.callaza_i_dtPopisy.Columns.Add("Riadok", typeof(System.String));
            this.callaza_i_dtPopisy.Columns.Add("Popis", typeof(System.String));
            //Vytvorenie primaneho kluca, inak DataView nedokaze odstranit duplikaty
            this.callaza_i_dtPopisy.PrimaryKey = new System.Data.DataColumn[] { this.callaza_i_dtPopisy.Columns["Riadok"] };
        }

        /// <summary>
        /// Nastavi parent formulare
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            if (this.CALLAZA_p_ParentObject != null)
            {
                // The parent is matched by its full type name, not by an is-check. A subclass of
                // CALLAZA_FDPSUV, or a parent of any other type, leaves callaza_i_clsFDPSUV null,
                // and CALLAZA_m_LoadForm then skips all of its loading.
                if (this.CALLAZA_p_ParentObject.GetType().FullName.Equals("CALLAZA.LEGVYKAZY.CALLAZA_FDPSUV"))
                {
                    this.callaza_i_clsFDPSUV = (CALLAZA_FDPSUV)this.CALLAZA_p_ParentObject;
                }
            }
        }

        /// <summary>
        /// Property CALLAZA_p_AddOn
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn { get { return this.callaza_i_clsAddOn; } }
        /// <summary>
        /// Property CALLAZA_p_Bussiness
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness { get { return this.callaza_i_clsAddOn.CALLAZA_p_Bussiness; } }
        /// <summary>
        /// Property CALLAZA_p_ParentForm
        /// </summary>
        public CALLAZA_FDPSUV CALLAZA_p_ParentFormFDPSUV { get { return this.callaza_i_clsFDPSUV; } }

        /// <summary>
        /// Udalost - Formular sa pri zobrazovani naplni hodnotami
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form items are filled before the base load handler runs. An exception from
            // CALLAZA_m_LoadForm propagates out of this method, so in that case the base handler
            // is skipped.
            this.CALLAZA_m_LoadForm();
            // Pri prichode udalosti sa zavola Load metoda zakladnej triedy
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Reakcia na aktivovanie itemov okna, pred ich defaultnou akciou
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Errors while switching panes are shown in a message box instead of propagating. The
            // base call sits in finally because it is the only statement that assigns the out
            // parameter BubbleEvent, which must be assigned before the method returns.
            try
            {
                // reakcia na prepinanie stran exportneho formulara pomocou tlacidla na danej strane
                switch (pVal.ItemUID)
                {
                    // Each page button selects its pane by number, 1 to 5, so only items bound to
                    // that pane level are shown. Any other item leaves the pane unchanged.
                    case "CALLAZA_FSUV1":
                        this.CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FSUV2":
                        this.CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                    case "CALLAZA_FSUV3":
                        this.CALLAZA_p_SboForm.PaneLevel = 3;
                        break;
                    case "CALLAZA_FSUV4":
                        this.CALLAZA_p_SboForm.PaneLevel = 4;
                        break;
                    case "CALLAZA_FSUV5":
                        this.CALLAZA_p_SboForm.PaneLevel = 5;
                        break;
                }
            }
            catch (System.Exception err)
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(err.Message, 1, "", "", "");
            }
            finally
            {
                // Na konci metody sa vola metoda zakladnej triedy
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Handles button presses after their default action: print, save, load from XML and save
        /// of the _VV variant. Exceptions from these calls are not caught here. When one is thrown,
        /// the base handler is not reached and the exception goes to the caller.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // reakcia na kliknutie na polozku okna
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BPRNT":
                    // With rounding off, as copied from the parent at load, printing first needs a
                    // confirmation.
                    if (!this.callaza_i_bZaokruhlovanie)	// pri nezaokruhlovani pyta potvrdenie
                    {
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        // The message box shows localized Yes and No captions with the second
                        // button as the default. It returns the number of the pressed button, and
                        // anything other than 1 leaves the switch without printing, while the base
                        // call below still runs.
                        if (this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") != 1)
                        {
                            break;
                        }
                    }
                    // Prints the current data row, the first-page hashtable and the description
                    // table as they stand after all edits so far.
                    this.CALLAZA_m_PrintSuvaha();
                    break;
                case "CALLAZA_BUS":
                    // Writes the report as XML using the template named in CALLAZA_ESAB.
                    this.CALLAZA_m_SaveSuvaha();
                    break;
                case "CALLAZA_BNS":
                    // Lets the user pick an XML file, then loads it into the form items and the
                    // shared data row.
                    this.CALLAZA_m_LoadSuvaha();
                    break;
                case "CALLAZA_BUPO":
                    // Writes the variant whose template name is the CALLAZA_ESAB value followed by
                    // _VV.
                    this.CALLAZA_m_SaveSuvahaVV();
                    break;
            }

            // Na konci metody sa vola metoda zakladnej triedy
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Ak sa nacita data do policka zmeni sa hodnota podla zmenenych podkladov
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Only a value that actually changed is processed; a validate without a change passes
            // straight to the base handler.
            if (pVal.ItemChanged)
            {
                // Ak sa jedna o zmenu hodnot v 0. alebo 9. stlpci v prepocitavanych datach v riadkoch, automaticky prepocitaj hodnoty naviazane na tuto polozku
                if (pVal.ItemUID.IndexOf("CALLAZA_E0", 0) > -1 || pVal.ItemUID.IndexOf("CALLAZA_E9", 0) > -1)
                {
                    // IndexOf finds the prefix anywhere in the UID, so any item containing
                    // CALLAZA_E0 or CALLAZA_E9 is recalculated. That method also writes the new
                    // value into the data row itself.
                    this.CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                }
                else
                {
                    // hashtable je naplnene iba polozkami na prvej strane
                    // ak policko existuje v tejto hashtable aktualizuj nie v nacitanom ResultSet-e ale v Hashtable lebo Load Fullform tie hodnoty najprv naplna do formulara
                    if (this.callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
                    {
                        // A registered first-page field stores the item's displayed value as a
                        // string.
                        this.callaza_i_htPrvaStrana[pVal.ItemUID] = this.CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_Value;
                    }
                    else
                    {
                        // Other items write into the shared data row using the item UID as the
                        // column name, so every editable item outside the hashtable needs a column
                        // of the same name in that row.
                        this.callaza_i_drResultSuvaha[pVal.ItemUID] = this.CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_Value;
                    }
                }
            }
            // Na konci metody sa vola metoda zakladnej triedy
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Ak sa vybere z combo aktualizovanie policka v Hashtable
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Only combos registered at load are tracked. CALLAZA_CD, CALLAZA_CM and CALLAZA_CR
            // start there as empty strings and get a value only through this handler.
            if (pVal.ItemChanged && this.callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_CR":
                        // The stored value is the label caption without its first character,
                        // followed by the selected code. CALLAZA_CRZ is built the same way at load
                        // time (line 266), and both must stay consistent.
                        this.callaza_i_htPrvaStrana["CALLAZA_CR"] = this.CALLAZA_p_Items.Item("CALLAZA_LR").CALLAZA_p_SboStaticText.Caption.Substring(1) + this.CALLAZA_p_Items.Item("CALLAZA_CR").CALLAZA_p_Value; break;
                    case "CALLAZA_CRZ":
                        this.callaza_i_htPrvaStrana["CALLAZA_CRZ"] = this.CALLAZA_p_Items.Item("CALLAZA_LRZ").CALLAZA_p_SboStaticText.Caption.Substring(1) + this.CALLAZA_p_Items.Item("CALLAZA_CRZ").CALLAZA_p_Value; break;
                    // Other registered combos store the description of the selected entry, not its
                    // value. For CALLAZA_CD or CALLAZA_CM this replaces the empty string added at
                    // load. CALLAZA_CDZ and CALLAZA_CMZ start with the item value from load and
                    // switch to the description after the first selection.
                    default:
                        this.callaza_i_htPrvaStrana[pVal.ItemUID] = this.CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ComboDescription; break;
                }
            }
            // Na konci metody sa vola metoda zakladnej triedy
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Ak sa zvoli radio button - aktualizovanie policka v Hashtable
        /// </summary>
        protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // There is no ItemChanged test here, so a click on any registered item reaches the
            // switch, but only the three option UIDs change anything.
            if (this.callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
            {
                switch (pVal.ItemUID)
                {
                    // The three flags are written together so that exactly one of them is "1"
                    // after a click on any of them, in the same "1"/"0" form used at load and
                    // after loading XML.
                    case "CALLAZA_OSPR":
                        this.callaza_i_htPrvaStrana["CALLAZA_OSPR"] = "1";
                        this.callaza_i_htPrvaStrana["CALLAZA_OSPO"] = "0";
                        this.callaza_i_htPrvaStrana["CALLAZA_OSPK"] = "0";
                        break;
                    case "CALLAZA_OSPO":
                        this.callaza_i_htPrvaStrana["CALLAZA_OSPR"] = "0";
                        this.callaza_i_htPrvaStrana["CALLAZA_OSPO"] = "1";
                        this.callaza_i_htPrvaStrana["CALLAZA_OSPK"] = "0";
                        break;
                    case "CALLAZA_OSPK":
                        this.callaza_i_htPrvaStrana["CALLAZA_OSPR"] = "0";
                        this.callaza_i_htPrvaStrana["CALLAZA_OSPO"] = "0";
                        this.callaza_i_htPrvaStrana["CALLAZA_OSPK"] = "1";
                        break;
                }
            }
            // Na konci metody sa vola metoda zakladnej triedy
            base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Fills the form from the parent and must run once per form instance. Hashtable.Add throws
        /// on a key that already exists, and the Left shifts below are relative, so a second run
        /// would throw or move items twice. Without a CALLAZA_FDPSUV parent, only the directory
        /// paths are set.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // Passes false for all six toolbar switches of the base form.
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // The template and output directories are read here and used later by both save
                // methods.
                this.callaza_i_TemplateDir = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                this.callaza_i_OutputDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                if (this.CALLAZA_p_ParentFormFDPSUV != null)
                {
                    // CALLAZA_ESAB holds the template name that saving, loading from XML and the
                    // _VV variant all read back from this item. Rule loading, by contrast, reads
                    // the parent's template directly.
                    this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha;
                    // The rounding flag is kept in a field because the print button reads it
                    // later.
                    this.callaza_i_bZaokruhlovanie = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie;
                    if (!this.callaza_i_bZaokruhlovanie)
                    {
                        // The localized message goes into CALLAZA_EOM2, which is then locked. Its
                        // text reaches the hashtable further down, and from there the print call.
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_01");
                        this.CALLAZA_p_Items.Item("CALLAZA_EOM2").CALLAZA_p_Value = this.callaza_i_sErrMsg;
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2", false);
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_EULC1", false);
                    }
                    // Each period value is copied from the parent's combo into a local item and
                    // then read back from that item into the hashtable, so the hashtable holds the
                    // value as this form's item reports it.
                    this.CALLAZA_p_Items.Item("CALLAZA_EMOO").CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items.Item("CALLAZA_CMOO").CALLAZA_p_Value;
                    this.callaza_i_htPrvaStrana.Add("CALLAZA_EMOO", this.CALLAZA_p_Items.Item("CALLAZA_EMOO").CALLAZA_p_Value);
                    this.CALLAZA_p_Items.Item("CALLAZA_EMOD").CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items.Item("CALLAZA_CMOD").CALLAZA_p_Value;
                    this.callaza_i_htPrvaStrana.Add("CALLAZA_EMOD", this.CALLAZA_p_Items.Item("CALLAZA_EMOD").CALLAZA_p_Value);
                    this.CALLAZA_p_Items.Item("CALLAZA_EROO").CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items.Item("CALLAZA_CROO").CALLAZA_p_Value;
                    this.callaza_i_htPrvaStrana.Add("CALLAZA_EROO", this.CALLAZA_p_Items.Item("CALLAZA_EROO").CALLAZA_p_Value);
                    this.CALLAZA_p_Items.Item("CALLAZA_EROD").CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items.Item("CALLAZA_CROD").CALLAZA_p_Value;
                    this.callaza_i_htPrvaStrana.Add("CALLAZA_EROD", this.CALLAZA_p_Items.Item("CALLAZA_EROD").CALLAZA_p_Value);
                    // Option buttons are stored as "1" or "0", the same form the click handler
                    // writes.
                    this.callaza_i_htPrvaStrana.Add("CALLAZA_OSPR", this.CALLAZA_p_Items.Item("CALLAZA_OSPR").CALLAZA_p_SboOptionButton.Selected ? "1" : "0");
                    this.callaza_i_htPrvaStrana.Add("CALLAZA_OSPO", this.CALLAZA_p_Items.Item("CALLAZA_OSPO").CALLAZA_p_SboOptionButton.Selected ? "1" : "0");
                    this.callaza_i_htPrvaStrana.Add("CALLAZA_OSPK", this.CALLAZA_p_Items.Item("CALLAZA_OSPK").CALLAZA_p_SboOptionButton.Selected ? "1" : "0");
                    // The prefix text is loaded once and joined below with the caption of
                    // whichever parent option CALLAZA_p_iTypOdDo names.
                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_02");
                    // Values 1, 2 and 3 pick the caption of the parent's CALLAZA_OUCT,
                    // CALLAZA_ODOK or CALLAZA_ODPH. Any other value leaves CALLAZA_EODD as
                    // designed, and its current value is still stored below.
                    switch (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_iTypOdDo)
                    {
                        case 1:
                            this.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = this.callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items.Item("CALLAZA_OUCT").CALLAZA_p_SboOptionButton.Caption; break;
                        case 2:
                            this.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = this.callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items.Item("CALLAZA_ODOK").CALLAZA_p_SboOptionButton.Caption; break;
                        case 3:
                            this.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = this.callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items.Item("CALLAZA_ODPH").CALLAZA_p_SboOptionButton.Caption; break;
                    }
                    this.callaza_i_htPrvaStrana.Add("CALLAZA_EODD", this.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value);
                    // These three start empty and are filled only by the combo handler. If no
                    // selection is made, the print call receives empty strings for them.
                    this.callaza_i_htPrvaStrana.Add("CALLAZA_CD", string.Empty);
                    this.callaza_i_htPrvaStrana.Add("CALLAZA_CM", string.Empty);
                    this.callaza_i_htPrvaStrana.Add("CALLAZA_CR", string.Empty);
                    // The remaining first-page fields are captured with their current item values.
                    this.callaza_i_htPrvaStrana.Add("CALLAZA_EOM2", this.CALLAZA_p_Items.Item("CALLAZA_EOM2").CALLAZA_p_Value);
                    this.callaza_i_htPrvaStrana.Add("CALLAZA_CPF", this.CALLAZA_p_Items.Item("CALLAZA_CPF").CALLAZA_p_Value);
                    this.callaza_i_htPrvaStrana.Add("CALLAZA_EULC2", this.CALLAZA_p_Items.Item("CALLAZA_EULC2").CALLAZA_p_Value);
                    this.callaza_i_htPrvaStrana.Add("CALLAZA_EMA", this.CALLAZA_p_Items.Item("CALLAZA_EMA").CALLAZA_p_Value);
                    this.callaza_i_htPrvaStrana.Add("CALLAZA_CDZ", this.CALLAZA_p_Items.Item("CALLAZA_CDZ").CALLAZA_p_Value);
                    this.callaza_i_htPrvaStrana.Add("CALLAZA_CMZ", this.CALLAZA_p_Items.Item("CALLAZA_CMZ").CALLAZA_p_Value);
                    // Substring(1) throws if the CALLAZA_LRZ caption is empty, so that label must
                    // have at least one character.
                    this.callaza_i_htPrvaStrana.Add("CALLAZA_CRZ", this.CALLAZA_p_Items.Item("CALLAZA_LRZ").CALLAZA_p_SboStaticText.Caption.Substring(1) + this.CALLAZA_p_Items.Item("CALLAZA_CRZ").CALLAZA_p_Value);
                    // When rounding is off, the CALLAZA_LZAO caption also changes to a localized
                    // text.
                    if (!this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie)
                    {
                        this.CALLAZA_p_Items.Item("CALLAZA_LZAO").CALLAZA_p_SboStaticText.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_03");
                    }
                    // The grid is filled only if the parent produced at least one result row.
                    // Otherwise callaza_i_drResultSuvaha stays null, and later edits or prints
                    // that use it will fail.
                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha != null && this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha.Rows.Count > 0)
                    {
                        // Najprv by sa mala (ak doslo k aktualizacii) preniest hodnota do suhrny
                        if (!callaza_i_bValuesPSU && this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena)
                        {
                            // The rules are read only once per form instance, as tracked by
                            // callaza_i_bValuesPSU.
                            this.CALLAZA_m_GetValuesPSU(this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha);
                        }

                        // Rows[0] returns the parent's own DataRow object, so every write to
                        // callaza_i_drResultSuvaha in this form also changes the parent's result
                        // table. Rows after the first are not used.
                        this.callaza_i_drResultSuvaha = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha.Rows[0];
                        // Each column is shown in the item of the same name if the form has one;
                        // columns without an item are kept only in the row.
                        foreach (DataColumn dtColumn in this.callaza_i_drResultSuvaha.Table.Columns)
                        {
                            if (this.CALLAZA_p_Items.CALLAZA_m_Contains(dtColumn.ColumnName))
                            {
                                // Values are passed as strings from the cell's ToString through
                                // CALLAZA_p_ValueConverted.
                                this.CALLAZA_p_Items.Item(dtColumn.ColumnName).CALLAZA_p_ValueConverted = this.callaza_i_drResultSuvaha[dtColumn.ColumnName].ToString();
                                //vypocitava sa suma stlpca 991+PS!
                                if (dtColumn.ColumnName.IndexOf("CALLAZA_E0", 0) > -1 || dtColumn.ColumnName.IndexOf("CALLAZA_E9", 0) > -1)
                                {
                                    //aktualizacia povolena - zamkne sa
                                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena)
                                    {
                                        // With "Y", every E0 or E9 item is enabled, since this
                                        // branch runs only when updating is allowed.
                                        if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                        {
                                            this.CALLAZA_p_Items.Item(dtColumn.ColumnName).CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena;
                                        }
                                        else
                                        {
                                            //sumacne riadky za aktualizovanych podmienok nie su modifikovatelne
                                            if (this.callaza_i_dtDistinctPSU != null && this.callaza_i_dtDistinctPSU.Rows.Count > 0)
                                            {
                                                // Otherwise an item is enabled only if all of these
                                                // hold: the distinct rule table has rows, no rule
                                                // there has an ItemOUT equal to the first eight
                                                // characters of the column name, and the ninth
                                                // character is neither 3 nor 7. With no rules, items
                                                // keep their designed state.
                                                if (this.callaza_i_dtDistinctPSU.Select("ItemOUT ='" + dtColumn.ColumnName.Substring(0, 8) + "'").Length == 0)
                                                {
                                                    if (dtColumn.ColumnName.Substring(8, 1) != "3" && dtColumn.ColumnName.Substring(8, 1) != "7")
                                                    {
                                                        this.CALLAZA_p_Items.Item(dtColumn.ColumnName).CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena;
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // Descriptions are collected from columns whose id ends in 1
                                    // or 5. The caption comes from the matching CALLAZA_L label,
                                    // which must exist, or Item() will fail.
                                    if (dtColumn.ColumnName.IndexOf("1", dtColumn.ColumnName.Length - 1) > -1 || dtColumn.ColumnName.IndexOf("5", dtColumn.ColumnName.Length - 1) > -1)
                                    {
                                        // The row key is the three characters starting at index 5
                                        // of the column name, and the label read is CALLAZA_L
                                        // followed by that key. Two columns giving the same key
                                        // would add a second row with the same primary key, and
                                        // that add throws.
                                        string callaza_a_sRiadok = dtColumn.ColumnName.Substring(5, 3);
                                        DataRow drPopisy = this.callaza_i_dtPopisy.NewRow();
                                        drPopisy["Riadok"] = callaza_a_sRiadok;
                                        drPopisy["Popis"] = this.CALLAZA_p_Items.Item("CALLAZA_L" + callaza_a_sRiadok).CALLAZA_p_SboStaticText.Caption;
                                        this.callaza_i_dtPopisy.Rows.Add(drPopisy);
                                    }
                                    //skryvanie stlpcov
                                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                    {
                                        switch (dtColumn.ColumnName.Substring(dtColumn.ColumnName.Length - 1, 1))
                                        {
                                            case "3":
                                            case "4":
                                                this.CALLAZA_p_Items.Item(dtColumn.ColumnName).CALLAZA_p_SboItem.Visible = true;
                                                if (!this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                                {
                                                    this.CALLAZA_p_Items.Item(dtColumn.ColumnName).CALLAZA_p_SboItem.Width = 170;
                                                }
                                                break;
                                            case "5":
                                            case "6":
                                                this.CALLAZA_p_Items.Item(dtColumn.ColumnName).CALLAZA_p_SboItem.Visible = true;
                                                if (!this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                                {
                                                    this.CALLAZA_p_Items.Item(dtColumn.ColumnName).CALLAZA_p_SboItem.Width = 251;
                                                }
                                                break;
                                        }
                                    }
                                    // System-currency columns with suffixes 7, 8, 9 and a are
                                    // shown. When the company currency is off, 7 and 8 move left
                                    // by 86 and get width 170, while 9 and a move left by 126 and
                                    // get width 251. For example, a suffix 9 item designed at Left
                                    // 400 ends at 274.
                                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                    {
                                        switch (dtColumn.ColumnName.Substring(dtColumn.ColumnName.Length - 1, 1))
                                        {
                                            case "7":
                                            case "8":
                                                this.CALLAZA_p_Items.Item(dtColumn.ColumnName).CALLAZA_p_SboItem.Visible = true;
                                                if (!this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                {
                                                    this.CALLAZA_p_Items.Item(dtColumn.ColumnName).CALLAZA_p_SboItem.Left -= 86;
                                                    this.CALLAZA_p_Items.Item(dtColumn.ColumnName).CALLAZA_p_SboItem.Width = 170;
                                                }
                                                break;
                                            case "9":
                                            case "a":
                                                this.CALLAZA_p_Items.Item(dtColumn.ColumnName).CALLAZA_p_SboItem.Visible = true;
                                                if (!this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                {
                                                    this.CALLAZA_p_Items.Item(dtColumn.ColumnName).CALLAZA_p_SboItem.Left -= 126;
                                                    this.CALLAZA_p_Items.Item(dtColumn.ColumnName).CALLAZA_p_SboItem.Width = 251;
                                                }
                                                break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    //este v pripade dvoch mien sa da uzemnit na prepocitanie a ulozenie
                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena || !this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie)
                    {
                        // Save, load and _VV save are disabled when the system currency is on or
                        // rounding is off.
                        this.CALLAZA_p_Items.Item("CALLAZA_BUPO").CALLAZA_p_SboItem.Enabled = false;
                        this.CALLAZA_p_Items.Item("CALLAZA_BUS").CALLAZA_p_SboItem.Enabled = false;
                        this.CALLAZA_p_Items.Item("CALLAZA_BNS").CALLAZA_p_SboItem.Enabled = false;
                    }

                    //podobne aj pri jednomestnej sustave a zaokruhlovani - tlacidlo je vypnute
                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                    {
                        // With the system currency on, print is disabled as well, so none of the
                        // four action buttons can be used.
                        this.CALLAZA_p_Items.Item("CALLAZA_BPRNT").CALLAZA_p_SboItem.Enabled = false;
                    }

                    //pri dvojmenovosti bude aktivne editacne pole 3an a 4an
                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena && this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                    {
                        // With both currencies, all eight CALLAZA_EM items are shown at their
                        // designed positions.
                        this.CALLAZA_p_Items.Item("CALLAZA_EM31").CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items.Item("CALLAZA_EM41").CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items.Item("CALLAZA_EM51").CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items.Item("CALLAZA_EM61").CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Visible = true;
                    }
                    else
                    {
                        //pri jednomenovosti sa nastavia stlpce zodpovedajuce prislusnej sustave
                        if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                        {
                            // With the system currency alone, the four items ending in 2 are
                            // shown, then moved and resized by the same steps used for the suffix
                            // 7 to a columns: 86 and 170, or 126 and 251.
                            this.CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Left -= 86;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Width = 170;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Left -= 86;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Width = 170;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Left -= 126;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Width = 251;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Left -= 126;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Width = 251;
                        }

                        if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                        {
                            // With the company currency alone, the four items ending in 1 are
                            // shown and resized without moving. With neither flag set, no
                            // CALLAZA_EM item is made visible.
                            this.CALLAZA_p_Items.Item("CALLAZA_EM31").CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM41").CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM51").CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM61").CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM31").CALLAZA_p_SboItem.Width = 170;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM41").CALLAZA_p_SboItem.Width = 170;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM51").CALLAZA_p_SboItem.Width = 251;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM61").CALLAZA_p_SboItem.Width = 251;
                        }
                    }

                    //nacitava sa vykaz VV
                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_UdajePO == "3" && !this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_File.Equals(string.Empty))
                    {
                        // The _VV variant is read from the parent's file only when
                        // CALLAZA_p_UdajePO is "3" and a file name is set.
                        this.CALLAZA_m_LoadSuvahaVV();
                    }
                    // The form opens on the first page once loading is done.
                    this.CALLAZA_p_SboForm.PaneLevel = 1;
                }
            }
            catch (System.Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// Loads the calculation rules for the template through the Ptab stored procedure. It then
        /// splits them into distinct outputs and the rules that feed Akt1, Akt2 and Pas5. On a
        /// procedure error, the rules are only reported, and callaza_i_bValuesPSU stays false, so
        /// the next call tries again.
        /// </summary>
        private void CALLAZA_m_GetValuesPSU(System.String callaza_a_sTemplateSuvaha)
        {
            try
            {
                // The procedure takes one parameter, the template name. Its own name is built from
                // "sp_", the add-on's namespace prefix, the add-on code and a fixed suffix.
                System.Collections.ArrayList alParameters = new System.Collections.ArrayList();
                DataRow[] drPSUs;
                System.String callaza_v_sVykaz = "";
                alParameters.Add(callaza_a_sTemplateSuvaha);
                CALLAZA.Base.StoredProcs.CALLAZA_ResultSP drProcedureOut = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_Suvaha2003sk_1_Ptab", alParameters, false);
                if (!drProcedureOut.CALLAZA_p_IsError)
                {
                    this.callaza_i_dtValuesPSU = drProcedureOut.CALLAZA_p_ResultTable;
                    // Clone copies only the schema, so each derived table starts empty with the
                    // same columns, and rows are then copied in with ImportRow.
                    this.callaza_i_dtDistinctPSU = this.callaza_i_dtValuesPSU.Clone();
                    // Select() with no filter returns every row of the result.
                    drPSUs = this.callaza_i_dtValuesPSU.Select();
                    for (int callaza_v_iRow = 0; callaza_v_iRow < drPSUs.Length; callaza_v_iRow++)
                    {
                        // A row is imported only when its value at position 2 differs from the
                        // previous row's. Distinct outputs therefore come out right only if the
                        // rows for one output arrive next to each other; for example, outputs A,
                        // A, B, A give A, B, A.
                        if (callaza_v_sVykaz != drPSUs[callaza_v_iRow].ItemArray[2].ToString())
                        {
                            this.callaza_i_dtDistinctPSU.ImportRow(drPSUs[callaza_v_iRow]);
                            callaza_v_sVykaz = drPSUs[callaza_v_iRow].ItemArray[2].ToString();
                        }
                    }

                    // Akt1 keeps rules with a non-empty ItemINAkt1, Akt2 those with a non-empty
                    // ItemINAkt2, and Pas5 those with a non-empty ItemINPas5. A rule can be in
                    // more than one of them.
                    this.callaza_i_dtValuesAkt1 = this.callaza_i_dtValuesPSU.Clone();
                    drPSUs = this.callaza_i_dtValuesPSU.Select("ItemINAkt1 <> ''");
                    for (int callaza_v_iRow = 0; callaza_v_iRow < drPSUs.Length; callaza_v_iRow++)
                    {
                        this.callaza_i_dtValuesAkt1.ImportRow(drPSUs[callaza_v_iRow]);
                    }

                    this.callaza_i_dtValuesAkt2 = this.callaza_i_dtValuesPSU.Clone();
                    drPSUs = this.callaza_i_dtValuesPSU.Select("ItemINAkt2 <> ''");
                    for (int callaza_v_iRow = 0; callaza_v_iRow < drPSUs.Length; callaza_v_iRow++)
                    {
                        this.callaza_i_dtValuesAkt2.ImportRow(drPSUs[callaza_v_iRow]);
                    }

                    this.callaza_i_dtValuesPas5 = this.callaza_i_dtValuesPSU.Clone();
                    drPSUs = this.callaza_i_dtValuesPSU.Select("ItemINPas5 <> ''");
                    for (int callaza_v_iRow = 0; callaza_v_iRow < drPSUs.Length; callaza_v_iRow++)
                    {
                        this.callaza_i_dtValuesPas5.ImportRow(drPSUs[callaza_v_iRow]);
                    }
                    // Both CALLAZA_m_LoadForm and CALLAZA_m_PrepocetHodnot test this flag before
                    // calling this method.
                    this.callaza_i_bValuesPSU = true;
                }
                else
                {
                    // The tables keep whatever they held before, which is null on the first
                    // attempt. CALLAZA_m_PrepocetHodnot then skips its sums because the rule table
                    // is null or empty.
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(drProcedureOut.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            catch (System.Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// Hands the data row, the first-page hashtable and the description table to
        /// CALLAZA_TlacSuvahaNUJ. The status bar text is set first and cleared in finally, so it is
        /// cleared even when printing fails.
        /// </summary>
        private void CALLAZA_m_PrintSuvaha()
        {
            try
            {
                // nastavi sa status bar
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                CALLAZA.LEGVYKAZY.CALLAZA_TlacSuvahaNUJ callaza_v_clsTlacSuvaha = new CALLAZA.LEGVYKAZY.CALLAZA_TlacSuvahaNUJ(this.CALLAZA_p_Bussiness);
                callaza_v_clsTlacSuvaha.CALLAZA_m_TlacSuvahaNUJ(this.callaza_i_drResultSuvaha, this.callaza_i_htPrvaStrana, this.callaza_i_dtPopisy);
            }
            catch (System.Exception err)
            {
                throw err;
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(string.Empty, BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Generates the XML output from the template named in CALLAZA_ESAB, passing this form
        /// itself as the source, along with the directories set at load. The status bar is cleared
        /// in finally whether or not generation succeeds.
        /// </summary>
        private void CALLAZA_m_SaveSuvaha()
        {
            CALLAZA.LEGVYKAZY.CALLAZA_Vykazy callaza_v_clsVykaz;
            try
            {
                // nastavi sa status bar
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_SaveSuvaha_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                callaza_v_clsVykaz = new CALLAZA.LEGVYKAZY.CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                callaza_v_clsVykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, this.callaza_i_TemplateDir, this.callaza_i_OutputDir);
            }
            catch (System.Exception err)
            {
                throw err;
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(string.Empty, BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Performs the same generation as the plain save, but with the _VV template and without
        /// status bar messages.
        /// </summary>
        private void CALLAZA_m_SaveSuvahaVV()
        {
            CALLAZA.LEGVYKAZY.CALLAZA_Vykazy callaza_v_clsVykaz;
            // The profit and loss variant uses the same template name with "_VV" appended. This
            // must match the name used by CALLAZA_m_LoadSuvahaVV.
            string callaza_v_sTemplateSuvahaVV = this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_VV";
            try
            {
                callaza_v_clsVykaz = new CALLAZA.LEGVYKAZY.CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                callaza_v_clsVykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, callaza_v_sTemplateSuvahaVV, this.callaza_i_TemplateDir, this.callaza_i_OutputDir);

            }
            catch (System.Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// Naplni formular CALLAZA_FDSUV datami zo suvahy v xml tvare ulozene na disku
        /// </summary>
        private void CALLAZA_m_LoadSuvaha()
        {
            String callaza_v_sInputDir = string.Empty;
            String callaza_v_sFile = string.Empty;

            try
            {
                callaza_v_sInputDir = this.CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

                if (callaza_v_sInputDir.Equals(string.Empty))
                {
                    // The suggested file name is a localized text followed by ".xml", and the
                    // dialog filters on xml.
                    callaza_v_sFile = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml", null);
                }
                else
                {
                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_v_sInputDir))
                    {
                        // A backslash is appended so the dialog gets the directory path with its
                        // separator.
                        callaza_v_sFile = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_v_sInputDir + "\\", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml", null);
                    }
                    else
                    {
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        // %par1% in the localized message is replaced with the missing directory.
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_v_sInputDir), 1, "", "", "");
                    }
                }

                //ak sa vybralo
                if (!callaza_v_sFile.Equals(string.Empty))
                {
                    this.CALLAZA_p_Items.Item("CALLAZA_FSUV1").CALLAZA_m_Click();			// najprv kliknut na prvu stranu
                    // CALLAZA_ESAB is enabled only for this load; the finally block disables it
                    // again.
                    this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = true;
                    this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_m_Click();       // potom aktivovat policko s nazvom suvahy kvoli natiahnutiu poli a potom vypnut tabulke policko
                    // nastavi sa status bar
                    this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadSuvaha_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    // Redraw is frozen during the load and released in finally.
                    this.CALLAZA_p_SboForm.Freeze(true);
                    CALLAZA.LEGVYKAZY.CALLAZA_Vykazy callaza_v_clsVykaz = new CALLAZA.LEGVYKAZY.CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                    // Fills the form items from the chosen file according to the template in
                    // CALLAZA_ESAB.
                    callaza_v_clsVykaz.CALLAZA_m_LoadVykaz(this, this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_v_sFile);

                    // Option states are read back from the buttons after the load so the hashtable
                    // matches what the file set. The other first-page keys in the hashtable are
                    // not refreshed here.
                    this.callaza_i_htPrvaStrana["CALLAZA_OSPR"] = this.CALLAZA_p_Items.Item("CALLAZA_OSPR").CALLAZA_p_SboOptionButton.Selected ? "1" : "0";
                    this.callaza_i_htPrvaStrana["CALLAZA_OSPO"] = this.CALLAZA_p_Items.Item("CALLAZA_OSPO").CALLAZA_p_SboOptionButton.Selected ? "1" : "0";
                    this.callaza_i_htPrvaStrana["CALLAZA_OSPK"] = this.CALLAZA_p_Items.Item("CALLAZA_OSPK").CALLAZA_p_SboOptionButton.Selected ? "1" : "0";

                    //naplni collection hodnotami pre dalsie spracovanie
                    foreach (CALLAZA.Base.Form.CALLAZA_Item callaza_v_clsItemSuvaha in this.CALLAZA_p_Items)
                    {
                        // Every item whose UID is also a column copies its value back into the
                        // shared row, so printing, and the parent's table that owns the row, see
                        // the loaded values.
                        if (this.callaza_i_drResultSuvaha.Table.Columns.Contains(callaza_v_clsItemSuvaha.CALLAZA_p_ItemUID))
                        {
                            this.callaza_i_drResultSuvaha[callaza_v_clsItemSuvaha.CALLAZA_p_ItemUID] = callaza_v_clsItemSuvaha.CALLAZA_p_ValueConverted;
                        }
                    }
                }
            }
            catch (System.Exception err)
            {
                throw err;
            }
            finally
            {
                this.CALLAZA_p_SboForm.Freeze(false);
                this.CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_m_Click();		// Vratit zameranie textu z policka so suvahou, aby bolo dal mozne pracovat:
                this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = false;
                this.CALLAZA_p_SboForm.Update();
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }

        }

        /// <summary>
        /// Naplni formular CALLAZA_FSUV_VV datami zo suvahy v xml tvare ulozene na disku
        /// </summary>
        private void CALLAZA_m_LoadSuvahaVV()
        {
            String callaza_v_sFile = string.Empty;
            string callaza_v_sTemplateSuvahaVV = this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_VV";
            try
            {
                // CALLAZA_m_LoadForm calls this method only when the parent's file name is
                // non-empty.
                callaza_v_sFile = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_File;
                this.CALLAZA_p_Items.Item("CALLAZA_FSUV1").CALLAZA_m_Click();			// najprv kliknut na prvu stranu
                this.CALLAZA_p_SboForm.Freeze(true);
                CALLAZA.LEGVYKAZY.CALLAZA_Vykazy callaza_v_clsVykaz = new CALLAZA.LEGVYKAZY.CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                callaza_v_clsVykaz.CALLAZA_m_LoadVykaz(this, callaza_v_sTemplateSuvahaVV, callaza_v_sFile);
                //naplni collection hodnotami pre dalsie spracovanie
                foreach (CALLAZA.Base.Form.CALLAZA_Item callaza_v_clsItemSuvaha in this.CALLAZA_p_Items)
                {
                    if (this.callaza_i_drResultSuvaha.Table.Columns.Contains(callaza_v_clsItemSuvaha.CALLAZA_p_ItemUID))
                    {
                        this.callaza_i_drResultSuvaha[callaza_v_clsItemSuvaha.CALLAZA_p_ItemUID] = callaza_v_clsItemSuvaha.CALLAZA_p_ValueConverted;
                    }
                }
            }
            catch (System.Exception err)
            {
                throw err;
            }
            finally
            {
                this.CALLAZA_p_SboForm.Freeze(false);
                this.CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_m_Click();		// Vratit zameranie textu z policka so suvahou, aby bolo dal mozne pracovat:
                this.CALLAZA_p_SboForm.Update();
            }
        }

        /// <summary>
        /// Prepocita hodnoty v riadkoch CALLAZA_E0XX a CALLAZA_E9XX naviazane na zmenenu polozku
        /// </summary>
        private void CALLAZA_m_PrepocetHodnot(System.String callaza_a_sItemUID)
        {
            // These are the current and next lists of UIDs whose dependants still have to be
            // recomputed.
            ArrayList alVykazRiadokTmp = new ArrayList();
            ArrayList alVykazRiadokTmp2 = new ArrayList();
            // The last character of the edited UID picks the column, for example "1" for
            // CALLAZA_E9911. It is not re-read for the UIDs derived in later passes.
            string callaza_v_sSloupec = callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);
            Int32 callaza_v_iCislo = 0;
            // This is the target column for the passive sums, set at each match below.
            string callaza_v_sSloupecPasiva = "";
            string callaza_v_sVykaz = "";
            string callaza_v_sRiadok = "";
            string callaza_v_sRiadokIN = "";
            string callaza_v_sRiadokOUT = "";
            double callaza_v_dVypocetovaHodnota = 0;
            // This column suffix, 3 or 7, is used for the E991 and E992 sums.
            System.String callaza_v_sRiadokDruhyPocitacka = String.Empty;
            // Tracks whether this call froze the form, so the catch block unfreezes only in that
            // case.
            bool callaza_l_bFrozen = false;
            try
            {
                // Rules are loaded on first need, with the template name taken from the parent
                // form.
                if (!callaza_i_bValuesPSU)
                {
                    this.CALLAZA_m_GetValuesPSU(this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha);
                }
                // The edited value is recorded in the row here, because the validate handler sends
                // E0 and E9 items to this method instead of writing the row itself.
                this.callaza_i_drResultSuvaha[callaza_a_sItemUID] = this.CALLAZA_p_Items.Item(callaza_a_sItemUID).CALLAZA_p_ValueConverted;

                // Without rules, only that row update happens.
                if (this.callaza_i_dtValuesPSU != null && this.callaza_i_dtValuesPSU.Rows.Count > 0)
                {
                    // nastavi sa status bar
                    this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    // Freeze is released after the loop, or in the catch if an exception is thrown
                    // inside the loop.
                    this.CALLAZA_p_SboForm.Freeze(true);
                    callaza_l_bFrozen = true;
                    // The first pass holds just the edited UID.
                    alVykazRiadokTmp.Add(callaza_a_sItemUID);
                    //azda interne dopocitanie riadkov na zaklade der. prac.
                    if (callaza_a_sItemUID.Substring(8, 1) == "1" || callaza_a_sItemUID.Substring(8, 1) == "2")
                    {
                        if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                        {
                            string callaza_v_sRiadokPHM = callaza_a_sItemUID.Substring(0, 8);
                            double callaza_v_dPHMVypocetovaHodnota = this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_v_sRiadokPHM + "1").CALLAZA_p_ValueConverted) - this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_v_sRiadokPHM + "2").CALLAZA_p_ValueConverted);
                            this.CALLAZA_p_Items.Item(callaza_v_sRiadokPHM + "3").CALLAZA_p_ValueConverted = callaza_v_dPHMVypocetovaHodnota.ToString();
                            this.callaza_i_drResultSuvaha[callaza_v_sRiadokPHM + "3"] = callaza_v_dPHMVypocetovaHodnota;
                        }
                        else
                        {
                            string callaza_v_sRiadokPHM = callaza_a_sItemUID.Substring(0, 8);
                            double callaza_v_dPHMVypocetovaHodnota = this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_v_sRiadokPHM + "1").CALLAZA_p_ValueConverted) - this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_v_sRiadokPHM + "2").CALLAZA_p_ValueConverted);
                            this.CALLAZA_p_Items.Item(callaza_v_sRiadokPHM + "7").CALLAZA_p_ValueConverted = callaza_v_dPHMVypocetovaHodnota.ToString();
                            this.callaza_i_drResultSuvaha[callaza_v_sRiadokPHM + "7"] = callaza_v_dPHMVypocetovaHodnota;
                        }
                    }
                    // Each pass handles the UIDs that the previous pass produced.
                    while (alVykazRiadokTmp.Count > 0)
                    {
                        alVykazRiadokTmp2.Clear();
                        foreach (System.Object sVykazRiadokTmp in alVykazRiadokTmp)
                        {
                            // These are reset for each UID, so the duplicate check below skips
                            // only consecutive rules with the same output while scanning one UID.
                            // The same output reached from two UIDs in one pass is computed twice
                            // and appears twice in the next list.
                            callaza_v_dVypocetovaHodnota = 0;
                            callaza_v_sVykaz = "";
                            callaza_v_sRiadokOUT = "";
                            switch (callaza_v_sSloupec)
                            {
                                case "1":
                                case "2":
                                    // E991 and E992 UIDs trigger no further sums, active or
                                    // passive, in columns 1 and 2.
                                    if (sVykazRiadokTmp.ToString().IndexOf("CALLAZA_E991") == -1 && sVykazRiadokTmp.ToString().IndexOf("CALLAZA_E992") == -1)
                                    {
                                        // The column digit becomes an offset into the rule row:
                                        // position 4 holds the input for column 1, and position 5
                                        // the input for column 2.
                                        callaza_v_iCislo = Convert.ToInt16(callaza_v_sSloupec);
                                        foreach (DataRow callaza_v_RowPocty in this.callaza_i_dtValuesPSU.Rows)
                                        {
                                            // A rule matches when its input text is non-empty and
                                            // occurs anywhere in the UID; for example, an input of
                                            // CALLAZA_E991 matches CALLAZA_E9911.
                                            if (callaza_v_RowPocty.ItemArray[3 + callaza_v_iCislo].ToString() != "" && sVykazRiadokTmp.ToString().IndexOf(callaza_v_RowPocty.ItemArray[3 + callaza_v_iCislo].ToString()) > -1)
                                            {
                                                //ak je pritomny riadok
                                                if (callaza_v_RowPocty.ItemArray[2].ToString() != callaza_v_sVykaz)
                                                {
                                                    callaza_v_sVykaz = callaza_v_RowPocty.ItemArray[2].ToString();
                                                    callaza_v_sRiadok = callaza_v_RowPocty.ItemArray[2].ToString();
                                                    // The output row, with the same column, goes into
                                                    // the next pass.
                                                    alVykazRiadokTmp2.Add(callaza_v_sRiadok + callaza_v_sSloupec);
                                                    callaza_v_dVypocetovaHodnota = 0;
                                                    switch (callaza_v_sSloupec)
                                                    {
                                                        //sloupec PU
                                                        case "1":
                                                            // Sums all Akt1 rules for this output, using the
                                                            // input at position 4 plus the column. A "+" adds
                                                            // the input, as an absolute value when the output is
                                                            // E991 or E992; a "-" subtracts it; other signs are
                                                            // ignored. For example, inputs 100 and -40, both
                                                            // with "+", give 60, or 140 for E991.
                                                            foreach (DataRow callaza_v_Row1 in this.callaza_i_dtValuesAkt1.Rows)
                                                            {
                                                                if (callaza_v_Row1.ItemArray[2].ToString() == callaza_v_RowPocty.ItemArray[2].ToString())
                                                                {
                                                                    callaza_v_sRiadokIN = callaza_v_Row1.ItemArray[3 + callaza_v_iCislo].ToString() + callaza_v_sSloupec;
                                                                    switch (callaza_v_Row1.ItemArray[3].ToString())
                                                                    {
                                                                        case "+":
                                                                            if (callaza_v_Row1["ItemOUT"].ToString() == "CALLAZA_E991" || callaza_v_Row1["ItemOUT"].ToString() == "CALLAZA_E992")
                                                                            {
                                                                                callaza_v_dVypocetovaHodnota += Math.Abs(this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_v_sRiadokIN).CALLAZA_p_ValueConverted));
                                                                            }
                                                                            else
                                                                            {
                                                                                callaza_v_dVypocetovaHodnota += this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_v_sRiadokIN).CALLAZA_p_ValueConverted);
                                                                            }
                                                                            break;
                                                                        case "-":
                                                                            callaza_v_dVypocetovaHodnota -= this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_v_sRiadokIN).CALLAZA_p_ValueConverted);
                                                                            break;
                                                                        default:
                                                                            break;
                                                                    }
                                                                }
                                                            }
                                                            break;
                                                        //sloupec MU
                                                        case "2":
                                                            // Computes the same sum for column 2, using the Akt2
                                                            // rules and the input at position 5.
                                                            foreach (DataRow callaza_v_Row2 in this.callaza_i_dtValuesAkt2.Rows)
                                                            {
                                                                if (callaza_v_Row2.ItemArray[2].ToString() == callaza_v_RowPocty.ItemArray[2].ToString())
                                                                {
                                                                    callaza_v_sRiadokIN = callaza_v_Row2.ItemArray[3 + callaza_v_iCislo].ToString() + callaza_v_sSloupec;
                                                                    switch (callaza_v_Row2.ItemArray[3].ToString())
                                                                    {
                                                                        case "+":
                                                                            if (callaza_v_Row2["ItemOUT"].ToString() == "CALLAZA_E991" || callaza_v_Row2["ItemOUT"].ToString() == "CALLAZA_E992")
                                                                            {
                                                                                callaza_v_dVypocetovaHodnota += Math.Abs(this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_v_sRiadokIN).CALLAZA_p_ValueConverted));
                                                                            }
                                                                            else
                                                                            {
                                                                                callaza_v_dVypocetovaHodnota += this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_v_sRiadokIN).CALLAZA_p_ValueConverted);
                                                                            }
                                                                            break;
                                                                        case "-":
                                                                            callaza_v_dVypocetovaHodnota -= this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_v_sRiadokIN).CALLAZA_p_ValueConverted);
                                                                            break;
                                                                        default:
                                                                            break;
                                                                    }
                                                                }
                                                            }
                                                            break;
                                                    }
                                                    // The item gets the sum as text through
                                                    // double.ToString, which follows the current
                                                    // culture, while the row gets the double itself.
                                                    this.CALLAZA_p_Items.Item(callaza_v_sRiadok + callaza_v_sSloupec).CALLAZA_p_ValueConverted = callaza_v_dVypocetovaHodnota.ToString();
                                                    this.callaza_i_drResultSuvaha[callaza_v_sRiadok + callaza_v_sSloupec] = callaza_v_dVypocetovaHodnota;
                                                    callaza_v_dVypocetovaHodnota = 0;
                                                    //PHM
                                                    if (callaza_v_sRiadok != "CALLAZA_E991" && callaza_v_sRiadok != "CALLAZA_E992")
                                                    {
                                                        if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                        {
                                                            callaza_v_dVypocetovaHodnota = this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_v_sRiadok + "1").CALLAZA_p_ValueConverted) - this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_v_sRiadok + "2").CALLAZA_p_ValueConverted);
                                                            this.CALLAZA_p_Items.Item(callaza_v_sRiadok + "3").CALLAZA_p_ValueConverted = callaza_v_dVypocetovaHodnota.ToString();
                                                            this.callaza_i_drResultSuvaha[callaza_v_sRiadok + "3"] = callaza_v_dVypocetovaHodnota;
                                                        }
                                                        else
                                                        {
                                                            callaza_v_dVypocetovaHodnota = this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_v_sRiadok + "1").CALLAZA_p_ValueConverted) - this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_v_sRiadok + "2").CALLAZA_p_ValueConverted);
                                                            this.CALLAZA_p_Items.Item(callaza_v_sRiadok + "7").CALLAZA_p_ValueConverted = callaza_v_dVypocetovaHodnota.ToString();
                                                            this.callaza_i_drResultSuvaha[callaza_v_sRiadok + "7"] = callaza_v_dVypocetovaHodnota;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // For E991 and E992, the derived column is instead
                                                        // the sum of the absolute values of the Akt1 inputs
                                                        // in that column, counting only "+" rules; for
                                                        // example, -200 and 50 give 250.
                                                        if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                        {
                                                            callaza_v_sRiadokDruhyPocitacka = "3";
                                                        }
                                                        else
                                                        {
                                                            callaza_v_sRiadokDruhyPocitacka = "7";
                                                        }

                                                        foreach (DataRow callaza_v_Row1 in this.callaza_i_dtValuesAkt1.Rows)
                                                        {
                                                            //ak je pritomny riadok
                                                            if (callaza_v_Row1["ItemOUT"].ToString() == callaza_v_RowPocty.ItemArray[2].ToString())
                                                            {
                                                                callaza_v_sRiadokIN = callaza_v_Row1["ItemINAkt1"].ToString() + callaza_v_sRiadokDruhyPocitacka;
                                                                if (callaza_v_Row1.ItemArray[3].ToString() == "+")
                                                                {
                                                                    callaza_v_dVypocetovaHodnota += Math.Abs(this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_v_sRiadokIN).CALLAZA_p_ValueConverted));
                                                                }
                                                            }
                                                        }

                                                        this.CALLAZA_p_Items.Item(callaza_v_sRiadok + callaza_v_sRiadokDruhyPocitacka).CALLAZA_p_ValueConverted = callaza_v_dVypocetovaHodnota.ToString();
                                                        // The row receives the same sum just placed in
                                                        // the item.
                                                        this.callaza_i_drResultSuvaha[callaza_v_sRiadok + callaza_v_sRiadokDruhyPocitacka] = callaza_v_dVypocetovaHodnota;
                                                    }
                                                }
                                            }
                                            // pasiva 5. stlpec
                                            if (callaza_v_RowPocty.ItemArray[6].ToString() != "" && sVykazRiadokTmp.ToString().IndexOf(callaza_v_RowPocty.ItemArray[6].ToString()) > -1)
                                            {
                                                //ak je pritomny riadok
                                                if (callaza_v_RowPocty.ItemArray[2].ToString() != callaza_v_sRiadokOUT)
                                                {
                                                    // Passive sum: a rule whose position 6 input occurs
                                                    // in the UID recomputes its output in column 5 when
                                                    // the company currency is on, otherwise in column 9.
                                                    // Consecutive rules with the same output are
                                                    // computed once per UID.
                                                    callaza_v_sRiadokOUT = callaza_v_RowPocty.ItemArray[2].ToString();
                                                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                    {
                                                        callaza_v_sSloupecPasiva = "5";
                                                    }
                                                    else
                                                    {
                                                        callaza_v_sSloupecPasiva = "9";
                                                    }
                                                    callaza_v_sRiadok = callaza_v_RowPocty.ItemArray[2].ToString() + callaza_v_sSloupecPasiva;
                                                    // The passive output joins the next pass.
                                                    alVykazRiadokTmp2.Add(callaza_v_sRiadok);
                                                    callaza_v_dVypocetovaHodnota = 0;
                                                    foreach (DataRow callaza_v_Row5 in this.callaza_i_dtValuesPas5.Rows)
                                                    {
                                                        if (callaza_v_Row5.ItemArray[2].ToString() == callaza_v_RowPocty.ItemArray[2].ToString())
                                                        {
                                                            // Inputs whose three characters from index 5 read as
                                                            // a number below 61 are taken from column 3 or 7;
                                                            // the rest come from the target passive column. For
                                                            // example, "060" gives 60, so with the company
                                                            // currency it reads column 3. Those characters must
                                                            // be digits, or Convert.ToInt16 throws.
                                                            if (Convert.ToInt16(callaza_v_Row5.ItemArray[6].ToString().Substring(5, 3)) < 61)
                                                            {
                                                                if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                                {
                                                                    callaza_v_sRiadokIN = callaza_v_Row5.ItemArray[6].ToString() + "3";
                                                                }
                                                                else
                                                                {
                                                                    callaza_v_sRiadokIN = callaza_v_Row5.ItemArray[6].ToString() + "7";
                                                                }
                                                            }
                                                            else
                                                            {
                                                                callaza_v_sRiadokIN = callaza_v_Row5.ItemArray[6].ToString() + callaza_v_sSloupecPasiva;
                                                            }
                                                            switch (callaza_v_Row5.ItemArray[3].ToString())
                                                            {
                                                                case "+":
                                                                    // For the E993 output, a "+" input adds its absolute
                                                                    // value; for other outputs it is added with its
                                                                    // sign.
                                                                    if (callaza_v_Row5["ItemOUT"].ToString() == ("CALLAZA_E993"))
                                                                    {
                                                                        callaza_v_dVypocetovaHodnota += Math.Abs(this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_v_sRiadokIN).CALLAZA_p_ValueConverted));
                                                                    }
                                                                    else
                                                                    {
                                                                        callaza_v_dVypocetovaHodnota += this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_v_sRiadokIN).CALLAZA_p_ValueConverted);
                                                                    }
                                                                    break;
                                                                case "-":
                                                                    callaza_v_dVypocetovaHodnota -= this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_v_sRiadokIN).CALLAZA_p_ValueConverted);
                                                                    break;
                                                                default:
                                                                    break;
                                                            }
                                                        }
                                                    }
                                                    // The passive result is written to the item and the
                                                    // row in the same way as the active sums.
                                                    this.CALLAZA_p_Items.Item(callaza_v_sRiadok).CALLAZA_p_ValueConverted = callaza_v_dVypocetovaHodnota.ToString();
                                                    this.callaza_i_drResultSuvaha[callaza_v_sRiadok] = callaza_v_dVypocetovaHodnota;
                                                    callaza_v_dVypocetovaHodnota = 0;
                                                }
                                            }
                                        }
                                    }
                                    break;
                                // Columns 3, 4, 7 and 8 match rules on the position 4 input for
                                // every column, and sum the Akt1 inputs from position 4 taken in
                                // the edited column.
                                case "3":
                                case "7":
                                case "4":
                                case "8":
                                    foreach (DataRow callaza_v_RowRows in this.callaza_i_dtValuesPSU.Rows)
                                    {
                                        //ak je pritomny riadok
                                        if (callaza_v_RowRows.ItemArray[4].ToString() != "" && sVykazRiadokTmp.ToString().IndexOf(callaza_v_RowRows.ItemArray[4].ToString()) > -1)
                                        {
                                            //ak je pritomny riadok
                                            if (callaza_v_RowRows.ItemArray[2].ToString() != callaza_v_sVykaz)
                                            {
                                                callaza_v_sVykaz = callaza_v_RowRows.ItemArray[2].ToString();
                                                // The output keeps the edited column, for example 4
                                                // when a column 4 item was edited.
                                                callaza_v_sRiadok = callaza_v_RowRows.ItemArray[2].ToString() + callaza_v_sSloupec;
                                                alVykazRiadokTmp2.Add(callaza_v_sRiadok);
                                                callaza_v_dVypocetovaHodnota = 0;

                                                foreach (DataRow callaza_v_Row1 in this.callaza_i_dtValuesAkt1.Rows)
                                                {
                                                    //ak je pritomny riadok
                                                    if (callaza_v_Row1.ItemArray[2].ToString() == callaza_v_RowRows.ItemArray[2].ToString())
                                                    {
                                                        callaza_v_sRiadokIN = callaza_v_Row1.ItemArray[4].ToString() + callaza_v_sSloupec;
                                                        switch (callaza_v_Row1.ItemArray[3].ToString())
                                                        {
                                                            case "+":
                                                                if (callaza_v_Row1["ItemOUT"].ToString() == "CALLAZA_E991" || callaza_v_Row1["ItemOUT"].ToString() == "CALLAZA_E992")
                                                                {
                                                                    callaza_v_dVypocetovaHodnota += Math.Abs(this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_v_sRiadokIN).CALLAZA_p_ValueConverted));
                                                                }
                                                                else
                                                                {
                                                                    callaza_v_dVypocetovaHodnota += this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_v_sRiadokIN).CALLAZA_p_ValueConverted);
                                                                }
                                                                break;
                                                            case "-":
                                                                callaza_v_dVypocetovaHodnota -= this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_v_sRiadokIN).CALLAZA_p_ValueConverted);
                                                                break;
                                                            default:
                                                                break;
                                                        }
                                                    }
                                                }
                                                this.CALLAZA_p_Items.Item(callaza_v_sRiadok).CALLAZA_p_ValueConverted = callaza_v_dVypocetovaHodnota.ToString();
                                                this.callaza_i_drResultSuvaha[callaza_v_sRiadok] = callaza_v_dVypocetovaHodnota;
                                                callaza_v_dVypocetovaHodnota = 0;
                                            }
                                        }
                                        // pasiva 5. stlpec
                                        if (callaza_v_RowRows.ItemArray[6].ToString() != "" && sVykazRiadokTmp.ToString().IndexOf(callaza_v_RowRows.ItemArray[6].ToString()) > -1)
                                        {
                                            //ak je pritomny riadok
                                            if (callaza_v_RowRows.ItemArray[2].ToString() != callaza_v_sRiadokOUT)
                                            {
                                                callaza_v_sRiadokOUT = callaza_v_RowRows.ItemArray[2].ToString();
                                                // The passive target column follows the edited one:
                                                // 3 goes to 5, 7 to 9, 4 to 6 and 8 to a.
                                                switch (callaza_v_sSloupec)
                                                {
                                                    case "3":
                                                        callaza_v_sSloupecPasiva = "5";
                                                        break;
                                                    case "7":
                                                        callaza_v_sSloupecPasiva = "9";
                                                        break;
                                                    case "4":
                                                        callaza_v_sSloupecPasiva = "6";
                                                        break;
                                                    case "8":
                                                        callaza_v_sSloupecPasiva = "a";
                                                        break;
                                                }

                                                callaza_v_sRiadok = callaza_v_RowRows.ItemArray[2].ToString() + callaza_v_sSloupecPasiva;
                                                alVykazRiadokTmp2.Add(callaza_v_sRiadok);
                                                callaza_v_dVypocetovaHodnota = 0;
                                                foreach (DataRow callaza_v_Row5 in this.callaza_i_dtValuesPas5.Rows)
                                                {
                                                    if (callaza_v_Row5.ItemArray[2].ToString() == callaza_v_RowRows.ItemArray[2].ToString())
                                                    {
                                                        // Here, inputs below 61 are read in the edited
                                                        // column and the others in the passive column.
                                                        if (Convert.ToInt16(callaza_v_Row5.ItemArray[6].ToString().Substring(5, 3)) < 61)
                                                        {
                                                            callaza_v_sRiadokIN = callaza_v_Row5.ItemArray[6].ToString() + callaza_v_sSloupec;
                                                        }
                                                        else
                                                        {
                                                            callaza_v_sRiadokIN = callaza_v_Row5.ItemArray[6].ToString() + callaza_v_sSloupecPasiva;
                                                        }

                                                        switch (callaza_v_Row5.ItemArray[3].ToString())
                                                        {
                                                            case "+":
                                                                if (callaza_v_Row5["ItemOUT"].ToString() == ("CALLAZA_E993"))
                                                                {
                                                                    callaza_v_dVypocetovaHodnota += Math.Abs(this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_v_sRiadokIN).CALLAZA_p_ValueConverted));
                                                                }
                                                                else
                                                                {
                                                                    callaza_v_dVypocetovaHodnota += this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_v_sRiadokIN).CALLAZA_p_ValueConverted);
                                                                }
                                                                break;
                                                            case "-":
                                                                callaza_v_dVypocetovaHodnota -= this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_v_sRiadokIN).CALLAZA_p_ValueConverted);
                                                                break;
                                                            default:
                                                                break;
                                                        }
                                                    }
                                                }
                                                this.CALLAZA_p_Items.Item(callaza_v_sRiadok).CALLAZA_p_ValueConverted = callaza_v_dVypocetovaHodnota.ToString();
                                                this.callaza_i_drResultSuvaha[callaza_v_sRiadok] = callaza_v_dVypocetovaHodnota;
                                                callaza_v_dVypocetovaHodnota = 0;
                                            }
                                        }

                                    }
                                    break;
                                // Passive columns 5, 6, 9 and a use only the Pas5 rules; no active
                                // sums are made.
                                case "5":
                                case "6":
                                case "9":
                                case "a":
                                    foreach (DataRow callaza_v_RowRows in this.callaza_i_dtValuesPas5.Rows)
                                    {
                                        // pasiva 5. stlpec
                                        if (callaza_v_RowRows.ItemArray[6].ToString() != "" && sVykazRiadokTmp.ToString().IndexOf(callaza_v_RowRows.ItemArray[6].ToString()) > -1)
                                        {
                                            //ak je pritomny riadok
                                            if (callaza_v_RowRows.ItemArray[2].ToString() != callaza_v_sRiadokOUT)
                                            {
                                                callaza_v_sRiadokOUT = callaza_v_RowRows.ItemArray[2].ToString();
                                                callaza_v_sRiadok = callaza_v_RowRows.ItemArray[2].ToString() + callaza_v_sSloupec;
                                                alVykazRiadokTmp2.Add(callaza_v_sRiadok);
                                                callaza_v_dVypocetovaHodnota = 0;
                                                foreach (DataRow callaza_v_Row5 in this.callaza_i_dtValuesPas5.Rows)
                                                {
                                                    if (callaza_v_Row5.ItemArray[2].ToString() == callaza_v_RowRows.ItemArray[2].ToString())
                                                    {
                                                        // Inputs below 61 are read in the matching active
                                                        // column: 5 reads from 3, 6 from 4, 9 from 7 and a
                                                        // from 8.
                                                        if (Convert.ToInt16(callaza_v_Row5.ItemArray[6].ToString().Substring(5, 3)) < 61)
                                                        {
                                                            switch (callaza_v_sSloupec)
                                                            {
                                                                case "5":
                                                                    callaza_v_sRiadokIN = callaza_v_Row5.ItemArray[6].ToString() + "3";
                                                                    break;
                                                                case "6":
                                                                    callaza_v_sRiadokIN = callaza_v_Row5.ItemArray[6].ToString() + "4";
                                                                    break;
                                                                case "9":
                                                                    callaza_v_sRiadokIN = callaza_v_Row5.ItemArray[6].ToString() + "7";
                                                                    break;
                                                                case "a":
                                                                    callaza_v_sRiadokIN = callaza_v_Row5.ItemArray[6].ToString() + "8";
                                                                    break;
                                                                default:
                                                                    break;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            callaza_v_sRiadokIN = callaza_v_Row5.ItemArray[6].ToString() + callaza_v_sSloupec;
                                                        }
                                                        switch (callaza_v_Row5.ItemArray[3].ToString())
                                                        {
                                                            case "+":
                                                                if (callaza_v_Row5["ItemOUT"].ToString() == ("CALLAZA_E993"))
                                                                {
                                                                    callaza_v_dVypocetovaHodnota += Math.Abs(this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_v_sRiadokIN).CALLAZA_p_ValueConverted));
                                                                }
                                                                else
                                                                {
                                                                    callaza_v_dVypocetovaHodnota += this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_v_sRiadokIN).CALLAZA_p_ValueConverted);
                                                                }
                                                                break;
                                                            case "-":
                                                                callaza_v_dVypocetovaHodnota -= this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_v_sRiadokIN).CALLAZA_p_ValueConverted);
                                                                break;
                                                            default:
                                                                break;
                                                        }
                                                    }
                                                }
                                                this.CALLAZA_p_Items.Item(callaza_v_sRiadok).CALLAZA_p_ValueConverted = callaza_v_dVypocetovaHodnota.ToString();
                                                this.callaza_i_drResultSuvaha[callaza_v_sRiadok] = callaza_v_dVypocetovaHodnota;
                                                callaza_v_dVypocetovaHodnota = 0;
                                            }
                                        }
                                    }
                                    break;
                                // Any other column character adds nothing, so the loop ends after
                                // one pass.
                                default:
                                    break;
                            }
                        }
                        // The next list becomes the current one. Clone makes a shallow copy, so
                        // clearing alVykazRiadokTmp2 at the start of the next pass does not empty
                        // it.
                        alVykazRiadokTmp.Clear();
                        alVykazRiadokTmp = (ArrayList)alVykazRiadokTmp2.Clone();
                    }
                    // Redraw is released and the form is repainted once, after all passes.
                    this.CALLAZA_p_SboForm.Freeze(false);
                    callaza_l_bFrozen = false;
                    this.CALLAZA_p_SboForm.Update();
                    // nastavi sa status bar
                    this.CALLAZA_p_SboApplication.StatusBar.SetText(string.Empty, BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }
            }
            catch (System.Exception err)
            {
                // The freeze is released only if this call set it, and the exception then goes to
                // the caller.
                if (callaza_l_bFrozen)
                {
                    this.CALLAZA_p_SboForm.Freeze(false);
                    this.CALLAZA_p_SboApplication.StatusBar.SetText(string.Empty, BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }
                throw err;
            }
        }
    }
}
