/*
 * Collects the options of a saldokonto report on an SAP Business One form, builds one SQL command
 * from them and either runs it on a separate thread or opens the CALLAZA_FSK2007 form with this
 * form as its parent. The constructor loads four query templates from the form's SQL source file
 * and fills the placeholders that do not change. Form load sets default values, fills the account
 * combo and fetches the session time stamp. Field events keep the six day intervals consistent,
 * redraw their range captions and open the CALLAZA_FVZ form for ICO selection. Pressing
 * CALLAZA_BSK validates the mandatory fields, stores the chosen account and the background flag,
 * and then starts generation; the worker reads these shared fields and the form values when it
 * builds the command.
 */
using System;
using System.Collections;
using System.Data;
using System.Threading;

using SAPbobsCOM;
using SAPbouiCOM;
using CALLAZA.Base;
using DataTable = System.Data.DataTable;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// DASH FORM - CALLAZA_FVSK2007() :: LEG Saldokonto Faktúrovo 
    /// </summary>
    public class CALLAZA_FVSK2007 : Base.Form.CALLAZA_Form
    {
        /// <summary>
        /// Set once in the constructor. The properties CALLAZA_p_AddOn and CALLAZA_p_Bussiness and
        /// every template load depend on it.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        private DataTable callaza_i_dtSaldokonto;
        /// <summary>
        /// Rewritten from the CALLAZA_HG checkbox on each press of CALLAZA_BSK, before generation
        /// starts, and read again by the worker thread.
        /// </summary>
        private bool callaza_i_bGenerovatVPozadi;
        /// <summary>
        /// Starts at 0 and only goes up, by one per background run started from this form object.
        /// It is never reset while the form lives.
        /// </summary>
        private int callaza_i_iFormNumber;
        /// <summary>
        /// Rows from the account query, kept after form load. The combo shows Kod/Popis, and
        /// CALLAZA_m_GenerujZostavu later looks up the Ucet column by the selected Kod.
        /// </summary>
        private DataTable callaza_i_dtUcty;

        private string callaza_i_sSelectVyberICO = "";      // Select pre ICO
        private string callaza_i_sSelectUrovenRozbalenia = ""; // Select pre combo uroven rozbalenia
        /// <summary>
        /// After the constructor runs, only the per-run placeholders (date parts, partner filters,
        /// intervals, output flags, stamp, form number, account, action) are left in this template
        /// for CALLAZA_m_GenerujSaldokonto to fill.
        /// </summary>
        private string callaza_i_sSelectExecSaldokonto = string.Empty;
        /// <summary>
        /// Must return at least the columns Kod, Popis and Ucet, because the combo filling and the
        /// account lookup read those names.
        /// </summary>
        private string callaza_i_sSelectUcty = "";
        private string callaza_i_sCasovaZnacka = string.Empty;	// Rieši to, že pomenutie tabuľky je dané v rámci sesie, kedže kvôli fungovaniu v paraleli
                                                            // nie je možné generovať tabuľku pod rovnakým pomenovaním, ako paralelná sezuia
        private string callaza_i_sUcet = ""; // Uchovávaný účet

        // Query numbers in the form's SQL source file, and the forms it opens (by name).
        private enum SqlSource { VYBER_ICO, UROVEN_ROZBALENIA, EXEC_SALDOKONTO, UCTY }
        /// <summary>
        /// The member names are passed through ToString() as the form names to create, so renaming
        /// a member changes which form opens. The SqlSource members above are cast to int (0 to 3),
        /// so reordering them changes which query each field receives.
        /// </summary>
        private enum FormName { CALLAZA_FSK2007, CALLAZA_FVZ }

        /// <summary>
        /// Konštruktor
        /// </summary>
        /// <param name="callaza_a_clsAddOn">Object predopjeného AddOn-u</param>
        /// <param name="callaza_a_sFormName">Meno formulára</param>
        /// <param name="callaza_a_ParentObject"></param>
        public CALLAZA_FVSK2007(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Assigned before CALLAZA_m_SettingFormSelects is called, because that method reaches
            // the business layer and add-on values through this field. Calling it first would
            // dereference null.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Pridelenie SQLka do premennej
            this.CALLAZA_m_SettingFormSelects();
        }

        /// <summary>
        /// Priradenie hodnote do premenných zo súboru .xml pre dany form
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            // ICO
            this.callaza_i_sSelectVyberICO = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, (int)SqlSource.VYBER_ICO);
            // callaza_parameter1 is replaced once here. callaza_parameter2 stays in the template
            // and is filled with the escaped ICO on each lookup in CALLAZA_m_SpracujICO.
            this.callaza_i_sSelectVyberICO = callaza_i_sSelectVyberICO.Replace("callaza_parameter1", this.CALLAZA_p_AddOn.CALLAZA_p_CLCEx);

            // Uroven rozbalenia
            this.callaza_i_sSelectUrovenRozbalenia = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, (int)SqlSource.UROVEN_ROZBALENIA);

            // Exec
            this.callaza_i_sSelectExecSaldokonto = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, (int)SqlSource.EXEC_SALDOKONTO);
            // string.Replace changes every occurrence and is case-sensitive, so a placeholder
            // written with different casing in the template would stay in the SQL unchanged.
            this.callaza_i_sSelectExecSaldokonto = this.callaza_i_sSelectExecSaldokonto.Replace("PrefixNamespace", this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace);
            this.callaza_i_sSelectExecSaldokonto = this.callaza_i_sSelectExecSaldokonto.Replace("AddOnCode", this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            this.callaza_i_sSelectExecSaldokonto = this.callaza_i_sSelectExecSaldokonto.Replace("callaza_Lng", Base.CALLAZA_Lang.CALLAZA_p_MessagesLng);
            // These four substitutions are the same for every run of this form, so they happen
            // once here. The other placeholders are filled per run from current field values.
            this.callaza_i_sSelectExecSaldokonto = this.callaza_i_sSelectExecSaldokonto.Replace("callaza_CLC", this.CALLAZA_p_AddOn.CALLAZA_p_CLCEx);

            // ComboBox Účty
            this.callaza_i_sSelectUcty = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, (int)SqlSource.UCTY);
        }

        /// <summary>
        /// Vrati obsah premennej CALLAZA_p_AddOn
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return this.callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Obsah CALLAZA_Bussiness
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Read through the add-on object on each access; nothing is cached in this form.
            get { return this.callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// Vrati časovú značku
        /// </summary>
        public string CALLAZA_p_CasovaZnacka
        {
            // Empty until form load calls CALLAZA_m_ZistiCasovuZnacka. After that it is the value
            // substituted for callaza_Znacka in the command.
            get { return callaza_i_sCasovaZnacka; }
        }

        /// <summary>
        /// Dát. Tab. pre Saldokonto
        /// </summary>
        public DataTable CALLAZA_p_Saldokonto
        {
            get { return callaza_i_dtSaldokonto; }
        }

        /// <summary>
        /// ICO
        /// </summary>
        public String CALLAZA_p_ICO
        {
            // Raw field text. Every place that puts it into SQL passes it through
            // CALLAZA_m_EscapeSql first.
            get { return this.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value; }
        }

        /// <summary>
        /// OP - kód
        /// </summary>
        public String CALLAZA_p_KodOP
        {
            get { return this.CALLAZA_p_Items["CALLAZA_EKOP"].CALLAZA_p_Value; }
        }

        /// <summary>
        /// OP - iné meno/názov
        /// </summary>
        public String CALLAZA_p_NazovOP
        {
            get { return this.CALLAZA_p_Items["CALLAZA_ENOP"].CALLAZA_p_Value; }
        }

        /// <summary>
        /// OP - Dodávatelia/odberatelia
        /// </summary>
        public string CALLAZA_p_DodavateliaOdberatelia
        {
            get
            {
                // Exactly one of the two partner-type checkboxes must be checked to get a filter.
                // HOPD=Y, HOPO=N gives "D" and the reverse gives "O". Both checked (the load
                // default) or both unchecked gives "".
                if (this.CALLAZA_p_Items["CALLAZA_HOPD"].CALLAZA_p_ValueConverted.Equals("Y") && this.CALLAZA_p_Items["CALLAZA_HOPO"].CALLAZA_p_ValueConverted.Equals("N"))
                {
                    return "D";
                }
                else if (this.CALLAZA_p_Items["CALLAZA_HOPD"].CALLAZA_p_ValueConverted.Equals("N") && this.CALLAZA_p_Items["CALLAZA_HOPO"].CALLAZA_p_ValueConverted.Equals("Y"))
                {
                    return "O";
                }
                else
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// OP Závozky/pohľadávky
        /// </summary>
        public string CALLAZA_p_PohladavkyZavazky
        {
            get
            {
                // Same scheme as the partner type. Only HPOHL checked gives "P", only HZAV checked
                // gives "Z", and both or neither give "".
                if (this.CALLAZA_p_Items["CALLAZA_HPOHL"].CALLAZA_p_ValueConverted.Equals("Y") && this.CALLAZA_p_Items["CALLAZA_HZAV"].CALLAZA_p_ValueConverted.Equals("N"))
                {
                    return "P";
                }
                else if (this.CALLAZA_p_Items["CALLAZA_HPOHL"].CALLAZA_p_ValueConverted.Equals("N") && this.CALLAZA_p_Items["CALLAZA_HZAV"].CALLAZA_p_ValueConverted.Equals("Y"))
                {
                    return "Z";
                }
                else
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// OP - Zálohy
        /// </summary>
        public string CALLAZA_p_Zalohy
        {
            // The converted combo value is passed as is. Form load sets it to "", so that is what
            // goes into callaza_Zalohy until the user picks something.
            get { return this.CALLAZA_p_Items["CALLAZA_CZAL"].CALLAZA_p_ValueConverted; }
        }
        /// <summary>
        /// OP - Po dokladoch
        /// </summary>
        public string CALLAZA_p_PoDokladoch
        {
            get
            {
                // Compares the raw item value, not the converted one. Anything other than "Y"
                // counts as unchecked and yields "N".
                if (this.CALLAZA_p_Items["CALLAZA_HDOKL"].CALLAZA_p_Value == "Y")
                {
                    return "A";
                }
                else
                {
                    return "N";
                }
            }
        }
        /// <summary>
        /// OP - Prehod. VarSymbol
        /// </summary>
        public string CALLAZA_p_PrehodVarSymbol
        {
            get
            {
                // Same "Y" to "A" / otherwise "N" mapping as CALLAZA_p_PoDokladoch, for the
                // CALLAZA_HPVS checkbox.
                if (this.CALLAZA_p_Items["CALLAZA_HPVS"].CALLAZA_p_Value == "Y")
                {
                    return "A";
                }
                else
                {
                    return "N";
                }
            }
        }
        /// <summary>
        /// OP - Triedenie
        /// </summary>
        public string CALLAZA_p_Triedenie
        {
            get { return this.CALLAZA_p_Items["CALLAZA_CORD"].CALLAZA_p_ValueConverted; }
        }
        /// <summary>
        /// OP - Výstup
        /// </summary>
        public string CALLAZA_p_Vystup
        {
            get
            {
                // The seed "001" always ends up as the last three characters; the three checkbox
                // digits are placed in front of it.
                string callaza_loc_sTmp = "001";

                // Each checkbox prepends one digit, "0" when it is checked and "1" when it is not,
                // so the last checkbox tested ends up leftmost. With all three checked the result
                // is "000001". With only CALLAZA_HBSI unchecked it is "100001". The digit order is
                // fixed by the order of these tests.
                if (this.CALLAZA_p_Items["CALLAZA_HBSU"].CALLAZA_p_Value == "Y")
                {
                    callaza_loc_sTmp = "0" + callaza_loc_sTmp;
                }
                else
                {
                    callaza_loc_sTmp = "1" + callaza_loc_sTmp;
                }

                if (this.CALLAZA_p_Items["CALLAZA_HBSK"].CALLAZA_p_Value == "Y")
                {
                    callaza_loc_sTmp = "0" + callaza_loc_sTmp;
                }
                else
                {
                    callaza_loc_sTmp = "1" + callaza_loc_sTmp;
                }

                if (this.CALLAZA_p_Items["CALLAZA_HBSI"].CALLAZA_p_Value == "Y")
                {
                    callaza_loc_sTmp = "0" + callaza_loc_sTmp;
                }
                else
                {
                    callaza_loc_sTmp = "1" + callaza_loc_sTmp;
                }

                // The 6-character flag string is brought to 10 characters before it goes into
                // callaza_Vystup.
                callaza_loc_sTmp = this.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_loc_sTmp, 10);
                return callaza_loc_sTmp;
            }
        }
        /// <summary>
        /// OP - Dátum
        /// </summary>
        public string CALLAZA_p_Datum
        {
            // Returned in the converted form. CALLAZA_m_GenerujSaldokonto slices this string by
            // fixed positions.
            get { return this.CALLAZA_p_Items["CALLAZA_EDAT"].CALLAZA_p_ValueConverted; }
        }
        /// <summary>
        /// Intervale dni
        /// </summary>
        public ArrayList CALLAZA_p_IntervalyDni
        {
            get
            {
                ArrayList callaza_loc_alIntervalyDni = new ArrayList();

                // Scans the fields CALLAZA_EI1 to CALLAZA_EI6 in order, so the result keeps field
                // order and has between 0 and 6 entries.
                for (int callaza_loc_i = 1; callaza_loc_i <= 6; callaza_loc_i++)
                {
                    // Fields that are empty or "0" are skipped. For example, the values 30, 60, 0,
                    // 0, 0, 0 give the list ["30", "60"]. The entries stay strings; they are not
                    // parsed.
                    if (!this.CALLAZA_p_Items["CALLAZA_EI" + callaza_loc_i.ToString()].CALLAZA_p_ValueConverted.Equals(String.Empty) & !this.CALLAZA_p_Items["CALLAZA_EI" + callaza_loc_i.ToString()].CALLAZA_p_ValueConverted.Equals("0"))
                    {
                        callaza_loc_alIntervalyDni.Add(this.CALLAZA_p_Items["CALLAZA_EI" + callaza_loc_i.ToString()].CALLAZA_p_ValueConverted);
                    }
                }
                return callaza_loc_alIntervalyDni;
            }
        }
        /// <summary>
        /// Popisy intervalov
        /// </summary>
        public ArrayList CALLAZA_p_IntervalyPopis
        {
            get
            {
                ArrayList callaza_loc_alIntervalyPopis = new ArrayList();

                // All six captions are always returned, including "-" for unused intervals, so
                // indexes here do not line up with CALLAZA_p_IntervalyDni when some fields are
                // zero.
                for (int callaza_loc_i = 1; callaza_loc_i <= 6; callaza_loc_i++)
                {
                    // Reads the captions last written by CALLAZA_m_SetIntervals, so the text
                    // reflects the most recent recalculation.
                    callaza_loc_alIntervalyPopis.Add(this.CALLAZA_p_Items["CALLAZA_SID" + callaza_loc_i.ToString()].CALLAZA_p_SboStaticText.Caption);
                }
                return callaza_loc_alIntervalyPopis;
            }
        }

        /// <summary>
        /// Generovat v pozadí?
        /// </summary>
        public bool CALLAZA_p_GenerovatVPozadi
        {
            // Reflects the most recent press of CALLAZA_BSK, not necessarily the run a worker
            // thread is currently executing.
            get { return callaza_i_bGenerovatVPozadi; }
        }

        /// <summary>
        /// Číslo formulára
        /// </summary>
        public int CALLAZA_p_FormNumber
        {
            get { return callaza_i_iFormNumber; }
        }

        /// <summary>
        /// Obsahuje vybratý účet
        /// </summary>
        public string CALLAZA_p_Ucet
        {
            // Empty until CALLAZA_BSK is pressed, and also empty when no account row matches the
            // selected combo code.
            get { return this.callaza_i_sUcet; }
        }


        /// <summary>
        /// FORM_LOAD
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // Naplnenie dát pre combobox + dat. polí
            this.CALLAZA_m_LoadForm();

            // Metóda pre "finalizáciu" 
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// VALIDATE LEAVE EVENTY - akcie hneď po eventoch pred zaradením do queue
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="BubbleEvent"></param>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Obsah v poli sa zmenil
            this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;

            // Runs after the field has been flagged as changed, and before the base class finishes
            // the event.
            switch (pVal.ItemUID)
            {
                case "CALLAZA_EI1":	// první ind
                case "CALLAZA_EI2":
                case "CALLAZA_EI3":
                case "CALLAZA_EI4":
                case "CALLAZA_EI5":
                case "CALLAZA_EI6":
                    // Captions are recomputed only when the value really changed, so leaving an
                    // interval field untouched does not reset anything.
                    if (pVal.ItemChanged)
                    {
                        this.CALLAZA_m_SetIntervals(pVal.ItemUID, false);
                    }
                    break;

                case "CALLAZA_EICO":	// zadávacie IČO
                    // Unlike the interval fields, this runs on every validate of the ICO field,
                    // whether or not the value changed.
                    this.CALLAZA_m_SpracujICO(pVal.ItemUID);
                    break;
            }
            // Metóda pre "finalizáciu" 
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// ITEM_PRESSED EVENTY - akcie hneď po eventoch pred zaradením do queue
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="BubbleEvent"></param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BSK":
                    // Starts report generation. Validation, account lookup and the choice between
                    // background and foreground all happen inside CALLAZA_m_GenerujZostavu.
                    this.CALLAZA_m_GenerujZostavu();	// OK
                    break;

                case "CALLAZA_BICO":	// Tlačidlo pre výber ICO
                    this.CALLAZA_m_SpracujICO(pVal.ItemUID);
                    break;

                case "CALLAZA_BO":	// Tlačidlo pre zoznam vygenerovaných zostav
                    // Opens the same form name that the foreground path of
                    // CALLAZA_m_GenerujZostavu opens, but without checking fields or generating
                    // anything.
                    this.CALLAZA_m_OpenForm();
                    break;
            }
            // Metóda pre "finalizáciu" 
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// CHOOSE_FROM_LIST EVENTY - akcie hneď po eventoch pred zaradením do queue
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="BubbleEvent"></param>
        protected override void CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_EKOP":	// Obchodný partner. Aktualizacia mena opartnera
                    // The second argument is the column index read from the first selected
                    // business partner row, and the value is written back into the field that
                    // raised the event.
                    this.CALLAZA_m_HandleChooseFromList(ref pVal, 0);
                    break;

                case "CALLAZA_ENOP":	// Obchodný partner. Aktualizacia kodu opartnera
                    this.CALLAZA_m_HandleChooseFromList(ref pVal, 1);
                    break;
            }

            // Metóda pre "finalizáciu" 
            base.CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Zatvorenie formuláru pred vykonaním event
        /// </summary>
        /// <param name="pVal">ItemEvent</param>
        /// <param name="BubbleEvent">Žiadost o zrušenie eventu</param>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Always true here, so the base close handler always runs and closing is never blocked
            // by this form.
            BubbleEvent = true;

            // Predaj eventu predkovi pre skončenie
            if (BubbleEvent)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        #region Metódy pre spracovanie

        /// <summary>
        /// Natavenie hodnot pre combobox a dat. polia
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // Freeze okna + generovanie tlačidiel
                this.CALLAZA_p_SboForm.Freeze(true);
                // All six toolbar icons are switched off while the form is set up.
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // Update mod
                this.CALLAZA_p_SboForm.Mode = BoFormMode.fm_UPDATE_MODE;
                // Ostatné polia
                this.CALLAZA_p_Items["CALLAZA_HOPD"].CALLAZA_p_Value = "Y";
                this.CALLAZA_p_Items["CALLAZA_HOPO"].CALLAZA_p_Value = "Y";
                this.CALLAZA_p_Items["CALLAZA_HPOHL"].CALLAZA_p_Value = "Y";
                this.CALLAZA_p_Items["CALLAZA_HZAV"].CALLAZA_p_Value = "Y";
                this.CALLAZA_p_Items["CALLAZA_CZAL"].CALLAZA_p_Value = "";
                this.CALLAZA_p_Items["CALLAZA_HDOKL"].CALLAZA_p_Value = "Y";
                // Only CALLAZA_HBSU and CALLAZA_HBSK are preset. CALLAZA_HBSI is left as it is,
                // which decides the leftmost digit of CALLAZA_p_Vystup.
                this.CALLAZA_p_Items["CALLAZA_HBSU"].CALLAZA_p_Value = "Y";
                this.CALLAZA_p_Items["CALLAZA_HBSK"].CALLAZA_p_Value = "Y";
                // The date comes from the business layer in the format the SAP field expects. It
                // is later sliced as YYYYMMDD.
                this.CALLAZA_p_Items["CALLAZA_EDAT"].CALLAZA_p_Value = this.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSAP();
                // Six intervals of 30 days each. The following call turns them into the captions
                // "<=30", ">30 <=60" and so on up to ">150 <=180", and CALLAZA_SID7 becomes
                // ">180".
                this.CALLAZA_p_Items["CALLAZA_EI1"].CALLAZA_p_Value = "30";
                this.CALLAZA_p_Items["CALLAZA_EI2"].CALLAZA_p_Value = "30";
                this.CALLAZA_p_Items["CALLAZA_EI3"].CALLAZA_p_Value = "30";
                this.CALLAZA_p_Items["CALLAZA_EI4"].CALLAZA_p_Value = "30";
                this.CALLAZA_p_Items["CALLAZA_EI5"].CALLAZA_p_Value = "30";
                this.CALLAZA_p_Items["CALLAZA_EI6"].CALLAZA_p_Value = "30";
                // The true flag skips the input checks, since all six values were just set to
                // non-zero numbers.
                this.CALLAZA_m_SetIntervals("CALLAZA_EI1", true);

                // Obchodný partner
                this.CALLAZA_m_SetCFL_Item(this.CALLAZA_p_SboForm, "CALLAZA_EKOP", "CFL1", "2", "CardCode", BoConditionOperation.co_NOT_NULL, "");
                this.CALLAZA_m_SetCFL_Item(this.CALLAZA_p_SboForm, "CALLAZA_ENOP", "CFL2", "2", "CardName", BoConditionOperation.co_NOT_NULL, "");

                // ComboBox - úroveň roztiahnutia
                string callaza_loc_sFirstValue = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(this.callaza_i_sSelectUrovenRozbalenia);
                this.CALLAZA_p_Items["CALLAZA_CSKUR"].CALLAZA_p_Value = callaza_loc_sFirstValue;

                // ComboBox Účty
                this.callaza_i_dtUcty = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(this.callaza_i_sSelectUcty);
                // Each account row becomes one combo entry, with Kod as the value and Popis as the
                // description. The table is kept so that Ucet can be looked up by Kod later.
                foreach (DataRow callaza_loc_Row in this.callaza_i_dtUcty.Rows)
                {
                    this.CALLAZA_p_Items["CALLAZA_CACC"].CALLAZA_p_SboComboBox.ValidValues.Add(callaza_loc_Row["Kod"].ToString(), callaza_loc_Row["Popis"].ToString());
                }

                // Unfreeze formulára
                this.CALLAZA_p_SboForm.Freeze(false);

                // Ziske Casovú Známku 
                this.CALLAZA_p_Bussiness.CALLAZA_m_ZistiCasovuZnacku(ref this.callaza_i_sCasovaZnacka);

            }
            catch (System.Exception callaza_loc_exc)
            {
                // Rethrows without adding context. The caller's event handling gets the original
                // exception object.
                throw callaza_loc_exc;
            }
        }

        /// <summary>
        /// Natavenie kumulatívnych popisov pre intervaly
        /// </summary>
        /// <param name="callaza_a_sItemUID">Item ako sa toho zmena udiala</param>
        /// <param name="callaza_a_bLoadForm">Bolo volané pri načítaní formu</param>
        private void CALLAZA_m_SetIntervals(string callaza_a_sItemUID, bool callaza_a_bLoadForm)
        {
            // Holds the raw text of the six interval fields, in field order, after any corrections
            // made below.
            string[] callaza_loc_sItems = new string[6];
            int callaza_loc_iSucet = 0;
            // The running total before the current interval is added; it is the lower bound shown
            // in each caption.
            int callaza_loc_iSucetPred = 0;
            int callaza_loc_iItemUIDPos = 0;
            string callaza_loc_sErrMsg = "";

            try
            {
                // For the items used here (CALLAZA_EI1 to CALLAZA_EI6) this gives 1 to 6, which
                // serves as the lower bound of the zeroing loops below.
                callaza_loc_iItemUIDPos = int.Parse(callaza_a_sItemUID.Substring(10, 1));//The interval number, the digit after "CALLAZA_EI"

                // At form load the values are known to be valid, so the checks are skipped and
                // only the captions are redrawn.
                if (!callaza_a_bLoadForm)
                {
                    // Check nevalidny vstup
                    if (this.CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_ValueConverted.Equals("") || this.CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_ValueConverted.Equals("0"))
                    {
                        // Clearing or zeroing an interval also zeros every later one. For example,
                        // setting CALLAZA_EI3 to "" makes EI3 to EI6 all "0", so the non-zero
                        // intervals always form a prefix.
                        this.CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_Value = "0";
                        for (int callaza_loc_i = callaza_loc_iItemUIDPos + 1; callaza_loc_i <= 6; ++callaza_loc_i)
                        {
                            this.CALLAZA_p_Items["CALLAZA_EI" + callaza_loc_i.ToString()].CALLAZA_p_Value = "0";
                        }
                    }
                    else if (callaza_loc_iItemUIDPos > 1)
                    {
                        // A value entered after a zero interval is refused. It is reset to "0", a
                        // message is shown and the method returns before the captions are redrawn.
                        if (this.CALLAZA_p_Items["CALLAZA_EI" + (callaza_loc_iItemUIDPos - 1).ToString()].CALLAZA_p_Value == "0")
                        {
                            this.CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_Value = "0";
                            callaza_loc_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_SetIntervals_01");
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_loc_sErrMsg, 1);
                            return;
                        }
                    }
                }

                // Negative values are checked for every field except CALLAZA_EI1. Because & does
                // not short-circuit, CALLAZA_m_ParseInt is still evaluated for EI1.
                if ((callaza_a_sItemUID != "CALLAZA_EI1") & this.CALLAZA_p_Bussiness.CALLAZA_m_ParseInt(this.CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_ValueConverted) < 0)
                {
                    callaza_loc_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_SetIntervals_02");
                    // Unlike the empty case, zeroing starts at the field itself. Processing then
                    // continues, so the captions are redrawn with the corrected values.
                    for (int callaza_loc_i = callaza_loc_iItemUIDPos; callaza_loc_i <= 6; ++callaza_loc_i)
                    {
                        this.CALLAZA_p_Items["CALLAZA_EI" + callaza_loc_i.ToString()].CALLAZA_p_Value = "0";
                    }

                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_loc_sErrMsg, 1);
                }

                // Pole pre položky
                for (int callaza_loc_i = 1; callaza_loc_i <= 6; callaza_loc_i++)
                {
                    // Raw CALLAZA_p_Value is used here, so the strings compared with "0" and
                    // parsed below are the displayed texts.
                    callaza_loc_sItems[callaza_loc_i - 1] = this.CALLAZA_p_Items["CALLAZA_EI" + callaza_loc_i.ToString()].CALLAZA_p_Value;
                }
                // Index of the caption label CALLAZA_SID1 to CALLAZA_SID6 that matches the field
                // being processed.
                int callaza_loc_iIcka = 1;
                foreach (string callaza_loc_sItem in callaza_loc_sItems)
                {
                    if (callaza_loc_sItem.Equals("0"))
                    {
                        // A zero interval gets the caption "-", and the running total is left
                        // unchanged.
                        this.CALLAZA_p_Items["CALLAZA_SID" + callaza_loc_iIcka].CALLAZA_p_SboStaticText.Caption = "-";
                        callaza_loc_iIcka++;
                    }
                    else
                    {
                        callaza_loc_iSucetPred = callaza_loc_iSucet;
                        // int.Parse throws on text that is not an integer, and the catch below
                        // rethrows it. For 30, 30, 0, 0, 0, 0 the totals are 30, then 60.
                        callaza_loc_iSucet = callaza_loc_iSucet + int.Parse(callaza_loc_sItem);
                        if (callaza_loc_iIcka == 1)
                        {
                            // Only the first caption has no lower bound. A non-zero first interval
                            // of 30 gives "<=30".
                            this.CALLAZA_p_Items["CALLAZA_SID" + callaza_loc_iIcka].CALLAZA_p_SboStaticText.Caption = "<=" + callaza_loc_iSucet.ToString();
                        }
                        else
                        {
                            // Later captions span the previous total and the new one. With 30, 30
                            // the second caption is ">30 <=60".
                            this.CALLAZA_p_Items["CALLAZA_SID" + callaza_loc_iIcka].CALLAZA_p_SboStaticText.Caption = ">" + callaza_loc_iSucetPred + " <=" + callaza_loc_iSucet.ToString();
                        }
                        callaza_loc_iIcka++;
                    }
                }
                // The last caption is open-ended above the grand total. With 30, 30, 0, 0, 0, 0 it
                // reads ">60".
                this.CALLAZA_p_Items["CALLAZA_SID7"].CALLAZA_p_SboStaticText.Caption = ">" + callaza_loc_iSucet.ToString();
            }
            catch (System.Exception callaza_loc_exc)
            {
                throw callaza_loc_exc;
            }
        }

        /// <summary>
        /// CALLAZA_m_GenerujZostavu
        /// </summary>
        private void CALLAZA_m_GenerujZostavu()
        {
            int callaza_loc_i = 0;

            try
            {
                // Kontrola vstupov formu
                string callaza_loc_sErrMsg = "";
                // The out parameter holds the message listing what is missing, which is shown in
                // the else branch.
                if (this.CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_loc_sErrMsg))
                {
                    // Zbericam Účet z tabulky 
                    this.callaza_i_sUcet = "";
                    // Filters the kept account table with a DataTable.Select expression in which
                    // the selected combo code is placed inside single quotes.
                    DataRow[] hodnoty = this.callaza_i_dtUcty.Select("Kod='" + this.CALLAZA_p_Items["CALLAZA_CACC"].CALLAZA_p_Value + "'");
                    // Only the first matching row is used, and its Ucet value goes into the
                    // command as callaza_Ucet.
                    for (callaza_loc_i = 0; callaza_loc_i < hodnoty.Length; ++callaza_loc_i)
                    {
                        DataRow row = hodnoty[callaza_loc_i];

                        // Zobrať 1 hodnonu a prerušiť For
                        this.callaza_i_sUcet = row["Ucet"].ToString();
                        break;
                    }

                    // Generovanie saldokonto do pozadia
                    this.CALLAZA_p_SboApplication.StatusBar.SetText(Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GenerujZostavu_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                    // Captured before branching. The worker thread reads this field again,
                    // together with the form number and account fields.
                    this.callaza_i_bGenerovatVPozadi = this.CALLAZA_p_Items["CALLAZA_HG"].CALLAZA_p_Value == "Y" ? true : false;

                    if (this.callaza_i_bGenerovatVPozadi)
                    {
                        // Each background run gets the next number. It goes into the command as
                        // callaza_FormUID, so several runs from the same form can be told apart.
                        this.callaza_i_iFormNumber++;
                        // The thread is started and this method returns at once; the finally below
                        // clears the status bar while the thread may still be running.
                        this.CALLAZA_m_GenerujSaldokonto0();

                    }
                    else
                    {// Otvorenie formuláru zo vstupnými param.
                        // The list button is disabled before the report form is opened in the
                        // foreground path. This method does not enable it again.
                        this.CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = false;

                        // This form is passed as the parent object of the new form.
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm(FormName.CALLAZA_FSK2007.ToString(), this);

                    }
                }
                else
                {
                    // Reached when mandatory fields are missing; nothing is generated and no
                    // shared field is changed.
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_loc_sErrMsg);
                }
            }
            catch (System.Exception callaza_loc_exc)
            {
                throw callaza_loc_exc;
            }
            finally
            {
                // Runs on every outcome, so the warning set above lasts only as long as this
                // method.
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Spracuje a vyplni ICOs do formu CALLAZA_FVZ z CLC.dbo.Osoby 
        /// </summary>
        /// <param name="callaza_a_sItemUID">Item ID</param>
        private void CALLAZA_m_SpracujICO(String callaza_a_sItemUID)
        {
            switch (callaza_a_sItemUID)
            {
                case "CALLAZA_EICO":
                    // A blank or whitespace-only ICO does nothing: no query runs and no form
                    // opens.
                    if (!this.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value.Trim().Equals(""))
                    {
                        // The template's callaza_parameter2 is replaced with the escaped ICO, and
                        // the resulting query runs through the data supply object.
                        string callaza_loc_sSelect = this.callaza_i_sSelectVyberICO.Replace("callaza_parameter2", this.CALLAZA_m_EscapeSql(this.CALLAZA_p_ICO));
                        Base.DataSupply.CALLAZA_DataSupply callaza_loc_clsDataSupply = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_loc_sSelect);

                        // Entering "*" or an ICO with no matching rows opens the CALLAZA_FVZ form
                        // and clears the field. A matching ICO is left in place.
                        if (this.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value.Equals("*") || callaza_loc_clsDataSupply.CALLAZA_p_Rows.Count == 0)
                        {
                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm(FormName.CALLAZA_FVZ.ToString(), this);
                            this.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = "";
                        }
                    }
                    break;
                case "CALLAZA_BICO":
                    // The button always opens the selection form, whatever the field holds.
                    this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm(FormName.CALLAZA_FVZ.ToString(), this);
                    break;
            }
        }

        /// <summary>
        /// Zdvojenie apostrofov pre vloženie hodnoty do SQL
        /// </summary>
        /// <param name="callaza_a_sValue">Hodnota</param>
        private string CALLAZA_m_EscapeSql(string callaza_a_sValue)
        {
            // Null becomes "", and each apostrophe is doubled so that the value stays inside a
            // quoted SQL literal. For example, O'Brien becomes O''Brien.
            return callaza_a_sValue == null ? "" : callaza_a_sValue.Replace("'", "''");
        }

        /// <summary>
        /// Manažovanie chooseFromList výsledkov
        /// </summary>
        /// <param name="callaza_a_ItemEvent">ItemEvent</param>
        /// <param name="callaza_loc_iColumn">Priradené pole</param>
        private void CALLAZA_m_HandleChooseFromList(ref SAPbouiCOM.ItemEvent callaza_a_ItemEvent, int callaza_loc_iColumn)
        {
            try
            {
                SAPbouiCOM.DataTable callaza_loc_CFLTable = ((SAPbouiCOM.IChooseFromListEvent)callaza_a_ItemEvent).SelectedObjects;
                // Null SelectedObjects is skipped, leaving the field unchanged.
                if (callaza_loc_CFLTable != null)
                {
                    // Only row 0 is read, so when several objects are selected just the first one
                    // is used.
                    this.CALLAZA_p_Items[callaza_a_ItemEvent.ItemUID].CALLAZA_p_ValueConverted = Convert.ToString(callaza_loc_CFLTable.GetValue(callaza_loc_iColumn, 0));
                }
            }
            catch (System.Exception callaza_loc_exc)
            {
                throw callaza_loc_exc;
            }
        }

        /// <summary>
        /// Generovanie saldokonto
        /// Wrapper kvoli vlaknam
        /// </summary>
        private void CALLAZA_m_GenerujSaldokonto0()
        {
            try
            {
                Thread genThread = new Thread(CALLAZA_m_GenerujSaldokonto);
                // The apartment state has to be set before Start; .NET rejects changing it on a
                // started thread. STA is the apartment the SAP UI COM objects are used from.
                genThread.SetApartmentState(ApartmentState.STA);
                genThread.Start();

            }
            catch (System.Exception callaza_loc_exc)
            {
                // Catches only failures in creating or starting the thread. Errors inside the
                // thread are handled by that method's own catch.
                throw new System.Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GenerujSaldokonto0 :: " + callaza_loc_exc.Message);
            }
        }

        /// <summary>
        /// Generovenie Saldokonto
        /// </summary>
        private void CALLAZA_m_GenerujSaldokonto()
        {
            // The local copy keeps every branch in this run consistent, even if another press
            // rewrites the field in the meantime.
            bool genVPozadi = this.callaza_i_bGenerovatVPozadi;
            DataTable callaza_loc_dtSaldokonto = null;

            try
            {
                if (genVPozadi)
                {
                    // Both buttons stay disabled until the command returns, which stops a second
                    // run or the list from being started from this form during the run.
                    this.CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = false;
                    this.CALLAZA_p_Items["CALLAZA_BSK"].CALLAZA_p_SboItem.Enabled = false;
                }
                
                // CALLAZA_p_Datum is read as YYYYMMDD: characters 6-7 are the day, 4-5 the month
                // and 0-3 the year. A date in any other layout would put the wrong parts into the
                // command or make Substring throw.
                string callaza_loc_sSqlSelect = this.callaza_i_sSelectExecSaldokonto.Replace("callaza_Day", this.CALLAZA_p_Datum.Substring(6, 2));
                // Example: a date value of 20240315 gives Day "15", Month "03" and Year "2024".
                callaza_loc_sSqlSelect = callaza_loc_sSqlSelect.Replace("callaza_Month", this.CALLAZA_p_Datum.Substring(4, 2));
                callaza_loc_sSqlSelect = callaza_loc_sSqlSelect.Replace("callaza_Year", this.CALLAZA_p_Datum.Substring(0, 4));
                // Free-text values are escaped. The flag values below come from fixed
                // single-letter or digit results and go in unescaped.
                callaza_loc_sSqlSelect = callaza_loc_sSqlSelect.Replace("callaza_ICO", this.CALLAZA_m_EscapeSql(this.CALLAZA_p_ICO));
                callaza_loc_sSqlSelect = callaza_loc_sSqlSelect.Replace("callaza_KodOp", this.CALLAZA_m_EscapeSql(this.CALLAZA_p_KodOP));
                callaza_loc_sSqlSelect = callaza_loc_sSqlSelect.Replace("callaza_CardName", this.CALLAZA_m_EscapeSql(this.CALLAZA_p_NazovOP));
                // An empty string here means no partner-type filter, because both or neither
                // checkbox was set.
                callaza_loc_sSqlSelect = callaza_loc_sSqlSelect.Replace("callaza_DodOdb", this.CALLAZA_p_DodavateliaOdberatelia);
                callaza_loc_sSqlSelect = callaza_loc_sSqlSelect.Replace("callaza_Detail", this.CALLAZA_p_PoDokladoch);
                callaza_loc_sSqlSelect = callaza_loc_sSqlSelect.Replace("callaza_Zalohy", this.CALLAZA_p_Zalohy);
                callaza_loc_sSqlSelect = callaza_loc_sSqlSelect.Replace("callaza_PohZav", this.CALLAZA_p_PohladavkyZavazky);

                // Pole pre položky
                string callaza_loc_sIntervalyDni = string.Empty;
                for (int callaza_loc_i = 0; callaza_loc_i < this.CALLAZA_p_IntervalyDni.Count; callaza_loc_i++)
                {
                    // Every interval is followed by a comma, so the list always ends with one. For
                    // example, 30, 30, 30 gives "30,30,30,". Zeros and empty values are already
                    // left out by CALLAZA_p_IntervalyDni.
                    callaza_loc_sIntervalyDni = callaza_loc_sIntervalyDni + (this.CALLAZA_p_IntervalyDni[callaza_loc_i].ToString() != "0" ? this.CALLAZA_p_IntervalyDni[callaza_loc_i].ToString() : "") + ",";
                }
                callaza_loc_sSqlSelect = callaza_loc_sSqlSelect.Replace("callaza_HodInterval", callaza_loc_sIntervalyDni);
                // The count matches the number of entries in callaza_HodInterval, from 0 up to 6.
                callaza_loc_sSqlSelect = callaza_loc_sSqlSelect.Replace("callaza_PocInterval", this.CALLAZA_p_IntervalyDni.Count.ToString());
                callaza_loc_sSqlSelect = callaza_loc_sSqlSelect.Replace("callaza_PrehodVS", this.CALLAZA_p_PrehodVarSymbol);
                callaza_loc_sSqlSelect = callaza_loc_sSqlSelect.Replace("callaza_Tried", this.CALLAZA_p_Triedenie);
                callaza_loc_sSqlSelect = callaza_loc_sSqlSelect.Replace("callaza_Vystup", this.CALLAZA_p_Vystup);
                // The session time stamp makes the temporary table name differ from parallel
                // sessions running the same procedure.
                callaza_loc_sSqlSelect = callaza_loc_sSqlSelect.Replace("callaza_Znacka", this.CALLAZA_p_CasovaZnacka); // tempTable name
                // These two values are read from the shared fields at this moment, not from the
                // copies taken when the run started.
                callaza_loc_sSqlSelect = callaza_loc_sSqlSelect.Replace("callaza_FormUID", this.callaza_i_iFormNumber.ToString());
                // callaza_Akcia is the only placeholder left after this; it is set to "1" in the
                // call that runs the command.
                callaza_loc_sSqlSelect = callaza_loc_sSqlSelect.Replace("callaza_Ucet", this.callaza_i_sUcet);

                // Akcia pre generovanie
                this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_loc_sSqlSelect.Replace("callaza_Akcia", "1"), ref callaza_loc_dtSaldokonto, false, this.CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);

                // Otvorenie formulára
                if (callaza_loc_dtSaldokonto.Columns.Contains("CALLAZA_ErrCode"))
                {
                    // The command reports failure through a CALLAZA_ErrCode column, and the text
                    // is taken from the first row's CALLAZA_ErrMsg. Only CALLAZA_BSK is re-enabled
                    // in this case, and CALLAZA_BO stays disabled.
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_loc_dtSaldokonto.Rows[0]["CALLAZA_ErrMsg"].ToString());
                    if (genVPozadi)
                    {
                        this.CALLAZA_p_Items["CALLAZA_BSK"].CALLAZA_p_SboItem.Enabled = true;
                    }
                }
                else
                {
                    if (genVPozadi)
                    {
                        // On success both buttons are enabled again and a completion message is
                        // shown with the business layer's cancel caption as its button text.
                        this.CALLAZA_p_Items["CALLAZA_BSK"].CALLAZA_p_SboItem.Enabled = true;
                        this.CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = true;

                        this.CALLAZA_p_SboApplication.MessageBox(Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GenerujSaldokonto_01"),
                            1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
                    }
                }
            }
            catch (System.Exception callaza_loc_exc)
            {
                // An exception message containing "Invalid Form" during a background run is taken
                // to mean the form is gone. It is then cleared through CALLAZA_m_FormNull and no
                // message is shown; every other error is shown with the form and method name.
                if (callaza_loc_exc.Message.IndexOf("Invalid Form") < 0 || !genVPozadi)
                {
                    this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_GenerujSaldokonto: " + callaza_loc_exc.Message);
                }
                else
                {
                    this.CALLAZA_p_Bussiness.CALLAZA_m_FormNull(CALLAZA_p_SboForm);
                }
            }
            finally
            {
                // The result table exists only for this run and is disposed here whether the run
                // succeeded or failed; nothing from it is kept on the form.
                if (callaza_loc_dtSaldokonto != null)
                {
                    callaza_loc_dtSaldokonto.Dispose();
                }
                // Runs last on the worker thread and clears the status bar once the run has
                // finished.
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }
        #endregion

        private void CALLAZA_m_OpenForm()
        {
            try
            {
                // Opens the same form name that the foreground path opens, with this form as its
                // parent, without validating or generating.
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm(FormName.CALLAZA_FSK2007.ToString(), this);
            }
            catch (System.Exception callaza_loc_exc)
            {
                // Only the message of the inner exception is kept, prefixed with the form and
                // method name; the inner exception object is not attached.
                throw new System.Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_OpenForm :: " + callaza_loc_exc.Message);
            }
        }
    }
}
