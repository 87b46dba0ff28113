/*
 * Runs an SAP Business One add-on form that gathers filter choices and turns them into one SQL
 * query built from templates read from an XML source. The constructor loads four templates by
 * index and fills in the placeholders that do not depend on user input. The form-load handler sets
 * default values, draws the interval captions, links two choose-from-list fields, fills the
 * account combo and takes the time stamp. Event handlers send validation, button presses and list
 * choices to the private procedures, each before calling the base handler. Pressing CALLAZA_BSK
 * either runs CALLAZA_m_GenerujSaldokonto on its own STA thread, which fills the rest of the
 * report template from the getters, or opens CALLAZA_FSK2007 with this form as parent.
 */
using System;
using System.Collections;
using System.Data;
using System.Threading;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.Form;
using CALLAZA.Base.Table;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FVSK2007 : CALLAZA_Form
    {
        /// <summary>
        /// Passes the add-on, form name and parent to CALLAZA_Form, then prepares the query
        /// templates; no form item is touched here, since items are filled only at form load.
        /// </summary>
        public CALLAZA_FVSK2007(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            #region Popis... nastavenie hodnôt pre formulár
            #endregion

            // Of these fields, callaza_i_sCasovaZnacka and callaza_i_sUcet stay empty until form
            // load and report generation fill them; the other select strings are overwritten at
            // once by CALLAZA_m_SettingFormSelects.
            callaza_i_sSelectVyberICO = "";
            callaza_i_sSelectUrovenRozbalenia = "";
            callaza_i_sSelectExecSaldokonto = string.Empty;
            callaza_i_sSelectUcty = "";
            callaza_i_sCasovaZnacka = string.Empty;
            callaza_i_sUcet = "";

            // Must be set before the next call, because CALLAZA_m_SettingFormSelects reads the
            // add-on through CALLAZA_p_AddOn and CALLAZA_p_Bussiness.
            callaza_i_clsAddOn = callaza_a_clsAddOn;


            CALLAZA_m_SettingFormSelects();
        }


        /// <summary>
        /// Reads the templates at indexes 0 to 3 of CALLAZA_p_SqlSourceFileName and fills only the
        /// placeholders that are fixed for the add-on; the user-dependent placeholders stay in the
        /// stored strings, so each lookup or run copies a template and fills the copy.
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            #region Popis... nastavenie SQL dopytov
            #endregion

            // Template 0 is the ICO lookup; its callaza_parameter2 is filled on each lookup in
            // CALLAZA_m_SpracujICO.
            callaza_i_sSelectVyberICO = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 0);
            callaza_i_sSelectVyberICO = callaza_i_sSelectVyberICO.Replace("callaza_parameter1", CALLAZA_p_AddOn.CALLAZA_p_CLCEx);

            // Template 1 is used once at form load, where its first value becomes the default of
            // CALLAZA_CSKUR.
            callaza_i_sSelectUrovenRozbalenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);

            // Template 2 is the report query; its remaining placeholders, from callaza_Day to
            // callaza_Akcia, are filled on each run in CALLAZA_m_GenerujSaldokonto.
            callaza_i_sSelectExecSaldokonto = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
            callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("PrefixNamespace", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace);
            callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("AddOnCode", CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_Lng", CALLAZA_Lang.CALLAZA_p_MessagesLng);
            callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_CLC", CALLAZA_p_AddOn.CALLAZA_p_CLCEx);

            // Template 3 supplies the accounts with the columns Kod, Popis and Ucet that
            // CALLAZA_m_LoadForm and CALLAZA_m_GenerujZostavu read.
            callaza_i_sSelectUcty = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
        }


        #region Popis... gettery nad privátnymi premennými formulára
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }

        /// <summary>
        /// Read through the add-on on each access rather than stored in this form.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return callaza_i_clsAddOn.CALLAZA_p_Bussiness;
            }
        }

        /// <summary>
        /// Filled by reference in CALLAZA_m_LoadForm; empty before the form has loaded.
        /// </summary>
        public string CALLAZA_p_CasovaZnacka
        {
            get
            {
                return callaza_i_sCasovaZnacka;
            }
        }

        public System.Data.DataTable CALLAZA_p_Saldokonto
        {
            get
            {
                return callaza_i_dtSaldokonto;
            }
        }
        #endregion


        #region Popis... gettery nad prvkami formulára pre inicializáciu procesu
        /// <summary>
        /// Raw text of CALLAZA_EICO; both callers double its single quotes before putting it into
        /// SQL.
        /// </summary>
        public string CALLAZA_p_ICO
        {
            get
            {
                return CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_p_Value;
            }
        }

        public string CALLAZA_p_KodOP
        {
            get
            {
                return CALLAZA_p_Items.Item("CALLAZA_EKOP").CALLAZA_p_Value;
            }
        }

        public string CALLAZA_p_NazovOP
        {
            get
            {
                return CALLAZA_p_Items.Item("CALLAZA_ENOP").CALLAZA_p_Value;
            }
        }

        /// <summary>
        /// Returns "D" or "O" only when exactly one of the two boxes is checked; both checked,
        /// which is the form-load default, or both clear give "".
        /// </summary>
        public string CALLAZA_p_DodavateliaOdberatelia
        {
            get
            {
                //Popis... v prípade, že sú zaškrtnuté dodávatelia áno a odberatelia nie... Y-N
                if (CALLAZA_p_Items.Item("CALLAZA_HOPD").CALLAZA_p_ValueConverted.Equals("Y") && CALLAZA_p_Items.Item("CALLAZA_HOPO").CALLAZA_p_ValueConverted.Equals("N"))
                    return "D";
                //Popis... v prípade, že sú zaškrtnuté dodávatelia nie a odberatelia áno... N-Y
                else if (CALLAZA_p_Items.Item("CALLAZA_HOPD").CALLAZA_p_ValueConverted.Equals("N") && CALLAZA_p_Items.Item("CALLAZA_HOPO").CALLAZA_p_ValueConverted.Equals("Y"))
                    return "O";
                else
                    return "";
            }
        }

        /// <summary>
        /// Same rule as the partner type: "P" or "Z" only when exactly one box is checked,
        /// otherwise "".
        /// </summary>
        public string CALLAZA_p_PohladavkyZavazky
        {
            get
            {
                //Popis... v prípade, že sú zaškrtnuté pohľadávky áno a záväzky nie... Y-N
                if (CALLAZA_p_Items.Item("CALLAZA_HPOHL").CALLAZA_p_ValueConverted.Equals("Y") && CALLAZA_p_Items.Item("CALLAZA_HZAV").CALLAZA_p_ValueConverted.Equals("N"))
                    return "P";
                //Popis... v prípade, že sú zaškrtnuté pohľadávky nie a záväzky áno... N-Y
                else if (CALLAZA_p_Items.Item("CALLAZA_HPOHL").CALLAZA_p_ValueConverted.Equals("N") && CALLAZA_p_Items.Item("CALLAZA_HZAV").CALLAZA_p_ValueConverted.Equals("Y"))
                    return "Z";
                else
                    return "";
            }
        }

        /// <summary>
        /// Converted value of CALLAZA_CZAL, which form load sets to "".
        /// </summary>
        public string CALLAZA_p_Zalohy
        {
            get
            {
                return CALLAZA_p_Items.Item("CALLAZA_CZAL").CALLAZA_p_ValueConverted;
            }
        }

        /// <summary>
        /// Compares the raw value and maps the check box to "A" or "N", not to "Y" or "N".
        /// </summary>
        public string CALLAZA_p_PoDokladoch
        {
            get
            {
                if (CALLAZA_p_Items.Item("CALLAZA_HDOKL").CALLAZA_p_Value == "Y")
                    return "A";
                return "N";
            }
        }

        /// <summary>
        /// Same "A"/"N" mapping as CALLAZA_p_PoDokladoch, for CALLAZA_HPVS.
        /// </summary>
        public string CALLAZA_p_PrehodVarSymbol
        {
            get
            {
                if (CALLAZA_p_Items.Item("CALLAZA_HPVS").CALLAZA_p_Value == "Y")
                    return "A";
                return "N";
            }
        }

        public string CALLAZA_p_Triedenie
        {
            get
            {
                return CALLAZA_p_Items.Item("CALLAZA_CORD").CALLAZA_p_ValueConverted;
            }
        }

        /// <summary>
        /// Builds a flag string from three check boxes. Each checked box adds "0" in front and each
        /// unchecked box adds "1". The box handled last (CALLAZA_HBSI) ends up leftmost. With
        /// CALLAZA_HBSU and CALLAZA_HBSK checked and CALLAZA_HBSI not, this gives "100001" before
        /// it is passed on with length 10.
        /// </summary>
        public string CALLAZA_p_Vystup
        {
            get
            {
                // The fixed "001" ends up as the last three characters, behind the three box
                // flags.
                string callaza_loc_sHodnota = "001";

                if (CALLAZA_p_Items.Item("CALLAZA_HBSU").CALLAZA_p_Value == "Y")
                    callaza_loc_sHodnota = "0" + callaza_loc_sHodnota;
                else
                    callaza_loc_sHodnota = "1" + callaza_loc_sHodnota;

                if (CALLAZA_p_Items.Item("CALLAZA_HBSK").CALLAZA_p_Value == "Y")
                    callaza_loc_sHodnota = "0" + callaza_loc_sHodnota;
                else
                    callaza_loc_sHodnota = "1" + callaza_loc_sHodnota;

                if (CALLAZA_p_Items.Item("CALLAZA_HBSI").CALLAZA_p_Value == "Y")
                    callaza_loc_sHodnota = "0" + callaza_loc_sHodnota;
                else
                    callaza_loc_sHodnota = "1" + callaza_loc_sHodnota;

                callaza_loc_sHodnota = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_loc_sHodnota, 10);

                return callaza_loc_sHodnota;
            }
        }

        /// <summary>
        /// The report takes year, month and day from positions 0 to 3, 4 to 5 and 6 to 7 of this
        /// value, so it relies on an eight-character year-month-day string.
        /// </summary>
        public string CALLAZA_p_Datum
        {
            get
            {
                return CALLAZA_p_Items.Item("CALLAZA_EDAT").CALLAZA_p_ValueConverted;
            }
        }

        /// <summary>
        /// Rebuilds the list from the form on each access and drops fields that are empty or "0":
        /// with CALLAZA_EI1 to CALLAZA_EI3 at 30 and the rest at 0 the list is 30, 30, 30 and its
        /// count is 3.
        /// </summary>
        public ArrayList CALLAZA_p_IntervalyDni
        {
            get
            {
                ArrayList callaza_loc_alIntervaly = new ArrayList();

                for (int callaza_loc_iI = 1; callaza_loc_iI <= 6; callaza_loc_iI++)
                {
                    if (!CALLAZA_p_Items.Item("CALLAZA_EI" + callaza_loc_iI.ToString()).CALLAZA_p_ValueConverted.Equals(string.Empty) & !CALLAZA_p_Items.Item("CALLAZA_EI" + callaza_loc_iI.ToString()).CALLAZA_p_ValueConverted.Equals("0"))
                    {
                        callaza_loc_alIntervaly.Add(CALLAZA_p_Items.Item("CALLAZA_EI" + callaza_loc_iI.ToString()).CALLAZA_p_ValueConverted);
                    }
                }

                return callaza_loc_alIntervaly;
            }
        }

        /// <summary>
        /// Always returns six captions, CALLAZA_SID1 to CALLAZA_SID6, including "-" for unused
        /// intervals; CALLAZA_SID7 is not read.
        /// </summary>
        public ArrayList CALLAZA_p_IntervalyPopis
        {
            get
            {
                ArrayList callaza_loc_alIntervaly = new ArrayList();

                for (int callaza_loc_iI = 1; callaza_loc_iI <= 6; callaza_loc_iI++)
                {
                    callaza_loc_alIntervaly.Add(CALLAZA_p_Items.Item("CALLAZA_SID" + callaza_loc_iI.ToString()).CALLAZA_p_SboStaticText.Caption);
                }

                return callaza_loc_alIntervaly;
            }
        }

        /// <summary>
        /// Set from CALLAZA_HG on each press of CALLAZA_BSK that passes the mandatory check.
        /// </summary>
        public bool CALLAZA_p_GenerovatVPozadi
        {
            get
            {
                return callaza_i_bGenerovatVPozadi;
            }
        }

        public int CALLAZA_p_FormNumber
        {
            get
            {
                return callaza_i_iFormNumber;
            }
        }

        /// <summary>
        /// Ucet of the combo row chosen at the last CALLAZA_BSK press; empty when no row matched.
        /// </summary>
        public string CALLAZA_p_Ucet
        {
            get
            {
                return callaza_i_sUcet;
            }
        }

        #endregion

        #region Popis... procedúry pre reakcie na event formulára

        protected override void CALLAZA_m_FormLoadEvent()
        {
            #region Popis... plnenie formulára
            #endregion

            // The form is filled before the base load handler runs.
            CALLAZA_m_LoadForm();
            //Procedúra... Načítania
            base.CALLAZA_m_FormLoadEvent();
        }


        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            #region Popis... procedúra podľa prvku formulára
            #endregion

            // Every validated item is marked as changed, whatever the switch below does with it.
            CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueChanged = true;//Poznačenie, že boli vykonané zmeny v hodnotách prvku formulára

            switch (pVal.ItemUID)
            {
                case "CALLAZA_EI1":
                case "CALLAZA_EI2":
                case "CALLAZA_EI3":
                case "CALLAZA_EI4":
                case "CALLAZA_EI5":
                case "CALLAZA_EI6":
                    // Captions are redrawn only when the value really changed, and with the checks
                    // on (second argument false).
                    if (pVal.ItemChanged)
                        CALLAZA_m_SetIntervals(pVal.ItemUID, false);
                    break;
                case "CALLAZA_EICO":
                    // Runs the lookup on every validate of CALLAZA_EICO; an empty value does
                    // nothing there.
                    CALLAZA_m_SpracujICO(pVal.ItemUID);
                    break;
            }

            //Procedúra... VALIDATE
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            #region Popis... procedúra podľa prvku formulára
            #endregion

            switch (pVal.ItemUID)
            {
                case "CALLAZA_BSK":
                    // Checks the mandatory items and then either starts a background run or opens
                    // the report form.
                    CALLAZA_m_GenerujZostavu();
                    break;
                case "CALLAZA_BICO":
                    // The button always opens the picker form, whatever CALLAZA_EICO holds.
                    CALLAZA_m_SpracujICO(pVal.ItemUID);
                    break;
                case "CALLAZA_BO":
                    // Opens the same form a foreground run opens; both run paths disable this
                    // button, and only a successful background run enables it again.
                    CALLAZA_m_OpenForm();
                    break;
            }

            //Procedúra ... ITEM_PRESSED
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            #region Popis... procedúra podľa prvku formulára
            #endregion

            switch (pVal.ItemUID)
            {
                case "CALLAZA_EKOP":
                    // Column 0 of the first selected row goes into CALLAZA_EKOP and column 1 into
                    // CALLAZA_ENOP.
                    CALLAZA_m_HandleChooseFromList(ref pVal, 0);
                    break;
                case "CALLAZA_ENOP":
                    CALLAZA_m_HandleChooseFromList(ref pVal, 1);
                    break;
            }

            //Procedúra ... CHOOSE_FROM_LIST
            base.CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Forced to true, so closing is never blocked here and the base handler always runs.
            BubbleEvent = true;

            //Procedúra ... Udalosť pri zatvorení formulára
            if (BubbleEvent)
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        #endregion

        #region Popis... vlastné procedúry formulára
        /// <summary>
        /// Popis... načítanie prvkov formulára
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // Redraws are held while the many items below are set; Freeze(false) follows after
                // the filling.
                CALLAZA_p_SboForm.Freeze(true);
                // All six toolbar switches are turned off for this form.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                #region Plnenie formulára

                CALLAZA_p_SboForm.Mode = SAPbouiCOM.BoFormMode.fm_UPDATE_MODE;

                // Defaults check both partner types and both claim types, so the two letter
                // getters return "" until the user clears one box.
                CALLAZA_p_Items.Item("CALLAZA_HOPD").CALLAZA_p_Value = "Y";
                CALLAZA_p_Items.Item("CALLAZA_HOPO").CALLAZA_p_Value = "Y";
                CALLAZA_p_Items.Item("CALLAZA_HPOHL").CALLAZA_p_Value = "Y";
                CALLAZA_p_Items.Item("CALLAZA_HZAV").CALLAZA_p_Value = "Y";
                CALLAZA_p_Items.Item("CALLAZA_CZAL").CALLAZA_p_Value = "";
                // The per-document box starts checked, so CALLAZA_p_PoDokladoch gives "A" by
                // default.
                CALLAZA_p_Items.Item("CALLAZA_HDOKL").CALLAZA_p_Value = "Y";
                CALLAZA_p_Items.Item("CALLAZA_HBSU").CALLAZA_p_Value = "Y";
                CALLAZA_p_Items.Item("CALLAZA_HBSK").CALLAZA_p_Value = "Y";
                // Today's date from the business layer becomes the default report date.
                CALLAZA_p_Items.Item("CALLAZA_EDAT").CALLAZA_p_Value = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSAP();
                // Six intervals of 30 days each by default.
                CALLAZA_p_Items.Item("CALLAZA_EI1").CALLAZA_p_Value = "30"; CALLAZA_p_Items.Item("CALLAZA_EI2").CALLAZA_p_Value = "30"; CALLAZA_p_Items.Item("CALLAZA_EI3").CALLAZA_p_Value = "30";
                CALLAZA_p_Items.Item("CALLAZA_EI4").CALLAZA_p_Value = "30"; CALLAZA_p_Items.Item("CALLAZA_EI5").CALLAZA_p_Value = "30"; CALLAZA_p_Items.Item("CALLAZA_EI6").CALLAZA_p_Value = "30";

                // The load flag skips the checks and only draws captions: CALLAZA_SID1 "<=30",
                // CALLAZA_SID2 ">30 <=60" and so on to CALLAZA_SID6 ">150 <=180", then
                // CALLAZA_SID7 ">180".
                CALLAZA_m_SetIntervals("CALLAZA_EI1", true);

                //Popis... SET CFL pre odberateľa
                CALLAZA_m_SetCFL_Item(CALLAZA_p_SboForm, "CALLAZA_EKOP", "CFL1", "2", "CardCode", BoConditionOperation.co_NOT_NULL, "");
                //Popis... SET CFL pre odberateľa
                CALLAZA_m_SetCFL_Item(CALLAZA_p_SboForm, "CALLAZA_ENOP", "CFL2", "2", "CardName", BoConditionOperation.co_NOT_NULL, "");

                //Popis... nastavenie úrovne rozpadu
                string callaza_loc_sRecord = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectUrovenRozbalenia);
                // The first value returned by template 1 becomes the default of CALLAZA_CSKUR.
                CALLAZA_p_Items.Item("CALLAZA_CSKUR").CALLAZA_p_Value = callaza_loc_sRecord;

                // The table is kept in the field because CALLAZA_m_GenerujZostavu later looks up
                // the Ucet of the chosen Kod in it.
                callaza_i_dtUcty = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectUcty);
                foreach (DataRow callaza_loc_dtRow in callaza_i_dtUcty.Rows)
                {
                    // Each row adds Kod as the combo value and Popis as its description.
                    CALLAZA_p_Items.Item("CALLAZA_CACC").CALLAZA_p_SboComboBox.ValidValues.Add(callaza_loc_dtRow["Kod"].ToString(), callaza_loc_dtRow["Popis"].ToString());
                }

                #endregion Plnenie formulára

                CALLAZA_p_SboForm.Freeze(false);


                // The time stamp is taken once per form load. All runs from this form share it in
                // callaza_Znacka.
                CALLAZA_p_Bussiness.CALLAZA_m_ZistiCasovuZnacku(ref callaza_i_sCasovaZnacka);

            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Popis... procedúra na nastavenie intervalov v prepočtovej tabuľke zav. | vzáť.
        /// </summary>
        /// <param name="callaza_a_sItemUID"></param>
        private void CALLAZA_m_SetIntervals(string callaza_a_sItemUID, bool callaza_a_bLoadForm)
        {
            // Holds the six raw values, read after any resets below, for drawing the captions.
            string[] callaza_loc_astrDni = new string[6];
            // The "from" and "to" bounds hold the running lower and upper limit of the cumulative
            // day ranges.
            int callaza_loc_iSetFrom = 0;
            int callaza_loc_iSetTo = 0;
            int callaza_loc_iRozsah = 0;
            string callaza_loc_sErrorMsg = "";

            try
            {
                // "CALLAZA_EI" has ten characters, so Substring(10, 1) is the interval digit:
                // "CALLAZA_EI4" gives 4.
                callaza_loc_iRozsah = Int32.Parse(callaza_a_sItemUID.Substring(10, 1));

                // At form load the checks are skipped and only the captions are drawn.
                if (!callaza_a_bLoadForm)
                {
                    // Clearing or zeroing an interval writes "0" into it and into every later one,
                    // so the used intervals always run unbroken from the first: zeroing
                    // CALLAZA_EI3 sets CALLAZA_EI3 to CALLAZA_EI6 to "0".
                    if (CALLAZA_p_Items.Item(callaza_a_sItemUID).CALLAZA_p_ValueConverted.Equals("") || CALLAZA_p_Items.Item(callaza_a_sItemUID).CALLAZA_p_ValueConverted.Equals("0"))
                    {
                        CALLAZA_p_Items.Item(callaza_a_sItemUID).CALLAZA_p_Value = "0";
                        for (int callaza_loc_iIdx = (callaza_loc_iRozsah + 1); callaza_loc_iIdx <= 6; callaza_loc_iIdx++)
                        {
                            CALLAZA_p_Items.Item("CALLAZA_EI" + callaza_loc_iIdx.ToString()).CALLAZA_p_Value = "0";
                        }
                    }
                    else
                    {
                        // A nonzero value placed after an interval that is "0" is refused: the
                        // field is reset, a message is shown and the method returns without
                        // redrawing the captions.
                        if (callaza_loc_iRozsah > 1)
                        {
                            if (CALLAZA_p_Items.Item("CALLAZA_EI" + (callaza_loc_iRozsah - 1).ToString()).CALLAZA_p_Value == "0")
                            {
                                CALLAZA_p_Items.Item(callaza_a_sItemUID).CALLAZA_p_Value = "0";
                                callaza_loc_sErrorMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_SetIntervals_01");
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_loc_sErrorMsg, 1, "", "", "");
                                return;
                            }
                        }
                    }
                }

                // Negative values are refused only for intervals 2 to 6; CALLAZA_EI1 may be
                // negative. A refused value zeroes its own field and all later ones, shows the
                // message and still goes on to redraw the captions.
                if (callaza_a_sItemUID != "CALLAZA_EI1" & CALLAZA_p_Bussiness.CALLAZA_m_ParseInt(CALLAZA_p_Items.Item(callaza_a_sItemUID).CALLAZA_p_ValueConverted) < 0)
                {
                    callaza_loc_sErrorMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_SetIntervals_02");

                    for (int callaza_loc_iIdx = callaza_loc_iRozsah; callaza_loc_iIdx <= 6; callaza_loc_iIdx++)
                    {
                        CALLAZA_p_Items.Item("CALLAZA_EI" + callaza_loc_iIdx.ToString()).CALLAZA_p_Value = "0";
                    }

                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_loc_sErrorMsg, 1, "", "", "");
                }

                // The values are read again after the resets above, so the captions show the
                // corrected state.
                for (int callaza_loc_iI = 1; callaza_loc_iI <= 6; callaza_loc_iI++)
                {
                    callaza_loc_astrDni[callaza_loc_iI - 1] = CALLAZA_p_Items.Item("CALLAZA_EI" + callaza_loc_iI.ToString()).CALLAZA_p_Value;
                }

                // The counter is reused as the caption index, running from 1 to 6.
                callaza_loc_iRozsah = 1;
                foreach (string callaza_loc_sInterval in callaza_loc_astrDni)
                {
                    // An interval of "0" shows "-" and leaves the running bound unchanged.
                    if (callaza_loc_sInterval.Equals("0"))
                    {
                        CALLAZA_p_Items.Item("CALLAZA_SID" + callaza_loc_iRozsah.ToString()).CALLAZA_p_SboStaticText.Caption = "-";
                        callaza_loc_iRozsah++;
                    }
                    else
                    {
                        // Bounds add up: with 30 and 60 the first caption is "<=30" and the second
                        // ">30 <=90".
                        callaza_loc_iSetFrom = callaza_loc_iSetTo;
                        callaza_loc_iSetTo += int.Parse(callaza_loc_sInterval);

                        //Potupanie pre 1. rozsah...chýba mínus znamienko pred 0
                        if (callaza_loc_iRozsah == 1)
                            CALLAZA_p_Items.Item("CALLAZA_SID" + callaza_loc_iRozsah.ToString()).CALLAZA_p_SboStaticText.Caption = "<=" + callaza_loc_iSetTo.ToString();
                        else
                            CALLAZA_p_Items.Item("CALLAZA_SID" + callaza_loc_iRozsah.ToString()).CALLAZA_p_SboStaticText.Caption = ">" + callaza_loc_iSetFrom.ToString() + " <=" + callaza_loc_iSetTo.ToString();

                        callaza_loc_iRozsah++;
                    }
                }
                // CALLAZA_SID7 covers everything past the last bound, for example ">60" when only
                // two intervals of 30 are in use.
                CALLAZA_p_Items.Item("CALLAZA_SID" + 7).CALLAZA_p_SboStaticText.Caption = ">" + callaza_loc_iSetTo.ToString();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void CALLAZA_m_GenerujZostavu()
        {
            #region Popis... procedúra na vygenerovanie zostavy
            #endregion

            try
            {
                string callaza_loc_smsg = "";

                // Nothing runs unless CALLAZA_m_TestMandatoryItems passes; otherwise its message
                // is shown in a box.
                if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_loc_smsg))
                {
                    // Reset first, so a code with no match in callaza_i_dtUcty leaves the account
                    // empty instead of keeping the one from an earlier run.
                    callaza_i_sUcet = "";

                    // The filter matches the combo value against Kod, and only the Ucet of the
                    // first matching row is taken.
                    DataRow[] callaza_loc_dtRows = callaza_i_dtUcty.Select("Kod='" + CALLAZA_p_Items.Item("CALLAZA_CACC").CALLAZA_p_Value + "'");
                    foreach (DataRow callaza_r in callaza_loc_dtRows)
                    {
                        callaza_i_sUcet = callaza_r["Ucet"].ToString();
                        break;
                    }

                    // A warning shows while the request is handled; the finally block clears the
                    // status bar again.
                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GenerujZostavu_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                    // Stored in the field because the background thread reads the choice through
                    // CALLAZA_p_GenerovatVPozadi.
                    callaza_i_bGenerovatVPozadi = (CALLAZA_p_Items.Item("CALLAZA_HG").CALLAZA_p_Value == "Y" ? true : false);

                    if (callaza_i_bGenerovatVPozadi)
                    {
                        // Each background run gets the next number. It is sent to the query as
                        // callaza_FormUID.
                        callaza_i_iFormNumber += 1;
                        CALLAZA_m_GenerujSaldokonto0();
                    }
                    else
                    {
                        // When the report opens in a separate window, CALLAZA_BO stays disabled
                        // while that window exists.
                        CALLAZA_p_Items.Item("CALLAZA_BO").CALLAZA_p_SboItem.Enabled = false;

                        // The new form gets this form as its parent object, and the selections can
                        // be read from this form through its public getters.
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FSK2007", this);
                    }
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_loc_smsg, 1, "", "", "");
                }

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // Clears the status bar on every exit, which for a background run is right after
                // the thread has been started.
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Popis... procedúra, ktorá zabezpečí výber IČO dodávateľa na základe pôvodného dokladu
        /// </summary>
        /// <param name="callaza_a_sItemUID"></param>
        private void CALLAZA_m_SpracujICO(string callaza_a_sItemUID)
        {
            // Only a non-empty value typed into CALLAZA_EICO is looked up. The button always opens
            // the picker form.
            if (callaza_a_sItemUID == "CALLAZA_EICO" && !CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_p_Value.Trim().Equals(""))
            {
                // The typed value has quotes doubled before it replaces callaza_parameter2.
                string callaza_loc_sSelect = callaza_i_sSelectVyberICO.Replace("callaza_parameter2", CALLAZA_p_ICO.Replace("'", "''"));
                // The number of rows in this lookup decides what happens next.
                CALLAZA_DataSupply callaza_loc_dsData = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_loc_sSelect);
                // A value other than "*" with at least one matching row is kept as typed; "*" or a
                // value with no match opens the CALLAZA_FVZ picker and clears the field.
                if (!CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_p_Value.Equals("*") && callaza_loc_dsData.CALLAZA_p_Rows.Count > 0)
                { }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVZ", this);
                    CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_p_Value = "";
                }
            }
            else if (callaza_a_sItemUID == "CALLAZA_BICO")
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVZ", this);
        }

        /// <summary>
        /// Copies one column of the first selected row into the item that raised the event; when
        /// SelectedObjects is null, the item is left as it is.
        /// </summary>
        private void CALLAZA_m_HandleChooseFromList(ref ItemEvent pVal, int callaza_loc_iColumn)
        {
            try
            {
                SAPbouiCOM.DataTable callaza_loc_dtData = ((SAPbouiCOM.IChooseFromListEvent)(pVal)).SelectedObjects;

                if (callaza_loc_dtData != null)
                {
                    CALLAZA_Item callaza_loc_ItX = CALLAZA_p_Items.Item(pVal.ItemUID);

                    callaza_loc_ItX.CALLAZA_p_ValueConverted = Convert.ToString(callaza_loc_dtData.GetValue(callaza_loc_iColumn, 0));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Popis... procedúra pre generovanie saldokonta v samostatnom vlákne...
        /// </summary>
        private void CALLAZA_m_GenerujSaldokonto0()
        {
            try
            {
                // Starts the report on a new thread with STA apartment state and returns at once,
                // so the form stays usable while the query runs.
                System.Threading.Thread callaza_loc_thrVykazy = new System.Threading.Thread(new System.Threading.ThreadStart(CALLAZA_m_GenerujSaldokonto));
                callaza_loc_thrVykazy.SetApartmentState(ApartmentState.STA);
                callaza_loc_thrVykazy.Start();
            }
            catch (Exception ex)
            {
                // Only failures in creating or starting the thread land here; errors inside the
                // run are caught by CALLAZA_m_GenerujSaldokonto itself.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GenerujSaldokonto0 :: " + ex.Message);
            }
        }

        /// <summary>
        /// Popis... procedúra pre generovanie saldokonta...
        /// </summary>
        private void CALLAZA_m_GenerujSaldokonto()
        {
            // The flag is read once into a local, so the button handling and the error branch
            // below all follow one mode even if the field changes while the thread runs.
            bool callaza_loc_bGenerovatVPozadi = CALLAZA_p_GenerovatVPozadi;
            // Stays null unless the query call assigns it; the finally block checks this before
            // disposing.
            System.Data.DataTable callaza_loc_dtSaldokonto = null;

            try
            {
                if (callaza_loc_bGenerovatVPozadi)
                {
                    // Both buttons stay disabled during a background run so a second run or an
                    // opening cannot start over it. Both paths below enable CALLAZA_BSK again, and
                    // only success enables CALLAZA_BO.
                    CALLAZA_p_Items.Item("CALLAZA_BO").CALLAZA_p_SboItem.Enabled = false;
                    CALLAZA_p_Items.Item("CALLAZA_BSK").CALLAZA_p_SboItem.Enabled = false;
                }

                // Day, month and year are cut from fixed positions of CALLAZA_p_Datum, as that
                // getter's rule requires.
                string callaza_loc_sSelect = callaza_i_sSelectExecSaldokonto.Replace("callaza_Day", CALLAZA_p_Datum.Substring(6, 2));
                callaza_loc_sSelect = callaza_loc_sSelect.Replace("callaza_Month", CALLAZA_p_Datum.Substring(4, 2));
                callaza_loc_sSelect = callaza_loc_sSelect.Replace("callaza_Year", CALLAZA_p_Datum.Substring(0, 4));
                // User-typed texts have their single quotes doubled before insertion, as in the
                // ICO lookup; the letter codes from the getters are inserted as they are.
                callaza_loc_sSelect = callaza_loc_sSelect.Replace("callaza_ICO", CALLAZA_p_ICO.Replace("'", "''"));
                callaza_loc_sSelect = callaza_loc_sSelect.Replace("callaza_KodOp", CALLAZA_p_KodOP.Replace("'", "''"));
                callaza_loc_sSelect = callaza_loc_sSelect.Replace("callaza_CardName", CALLAZA_p_NazovOP.Replace("'", "''"));
                // The partner and claim codes may be "", which then replaces the placeholder with
                // nothing.
                callaza_loc_sSelect = callaza_loc_sSelect.Replace("callaza_DodOdb", CALLAZA_p_DodavateliaOdberatelia);
                callaza_loc_sSelect = callaza_loc_sSelect.Replace("callaza_Detail", CALLAZA_p_PoDokladoch);
                callaza_loc_sSelect = callaza_loc_sSelect.Replace("callaza_Zalohy", CALLAZA_p_Zalohy);
                callaza_loc_sSelect = callaza_loc_sSelect.Replace("callaza_PohZav", CALLAZA_p_PohladavkyZavazky);

                string callaza_loc_sHodnoty = string.Empty;
                // The widths are joined with a trailing comma. The intervals 30, 30 give "30,30,",
                // and callaza_PocInterval gets 2.
                for (int callaza_loc_i = 0; callaza_loc_i < CALLAZA_p_IntervalyDni.Count; callaza_loc_i++)
                {
                    // Each use of CALLAZA_p_IntervalyDni reads the six fields from the form again.
                    callaza_loc_sHodnoty += (CALLAZA_p_IntervalyDni[callaza_loc_i].ToString() != "0" ? CALLAZA_p_IntervalyDni[callaza_loc_i].ToString() : "") + ",";
                }
                callaza_loc_sSelect = callaza_loc_sSelect.Replace("callaza_HodInterval", callaza_loc_sHodnoty);
                // callaza_PocInterval counts only the nonzero intervals, matching the entries in
                // callaza_HodInterval.
                callaza_loc_sSelect = callaza_loc_sSelect.Replace("callaza_PocInterval", CALLAZA_p_IntervalyDni.Count.ToString());
                callaza_loc_sSelect = callaza_loc_sSelect.Replace("callaza_PrehodVS", CALLAZA_p_PrehodVarSymbol);
                callaza_loc_sSelect = callaza_loc_sSelect.Replace("callaza_Tried", CALLAZA_p_Triedenie);
                callaza_loc_sSelect = callaza_loc_sSelect.Replace("callaza_Vystup", CALLAZA_p_Vystup);

                // The load-time stamp, the run number and the chosen account are inserted last.
                callaza_loc_sSelect = callaza_loc_sSelect.Replace("callaza_Znacka", CALLAZA_p_CasovaZnacka);
                callaza_loc_sSelect = callaza_loc_sSelect.Replace("callaza_FormUID", callaza_i_iFormNumber.ToString());
                callaza_loc_sSelect = callaza_loc_sSelect.Replace("callaza_Ucet", callaza_i_sUcet);

                // callaza_Akcia is set to "1" only here, just before the query runs.
                CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_loc_sSelect.Replace("callaza_Akcia", "1"), out callaza_loc_dtSaldokonto, false, CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);

                // The query reports failure as a result set with a CALLAZA_ErrCode column. Row 0
                // then holds the message in CALLAZA_ErrMsg.
                if (callaza_loc_dtSaldokonto.Columns.Contains("CALLAZA_ErrCode"))
                {
                    // Only row 0 is read, so the first error row of the result is the one shown.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_loc_dtSaldokonto.Rows[0]["CALLAZA_ErrMsg"].ToString(), 1, "", "", "");

                    // After an error only the run button is enabled again; CALLAZA_BO stays
                    // disabled.
                    if (callaza_loc_bGenerovatVPozadi)
                        CALLAZA_p_Items.Item("CALLAZA_BSK").CALLAZA_p_SboItem.Enabled = true;
                }
                else
                {
                    if (callaza_loc_bGenerovatVPozadi)
                    {
                        CALLAZA_p_Items.Item("CALLAZA_BSK").CALLAZA_p_SboItem.Enabled = true;
                        CALLAZA_p_Items.Item("CALLAZA_BO").CALLAZA_p_SboItem.Enabled = true;
                        // The success message uses CALLAZA_p_MessageCancel as the caption of its
                        // single button.
                        CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GenerujSaldokonto_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                    }
                }
            }
            catch (Exception e)
            {
                // "Invalid Form" during a background run means the form was closed before the
                // thread finished. In that case the form reference is handed to CALLAZA_m_FormNull
                // instead of showing a message.
                if (e.Message.IndexOf("Invalid Form") >= 0 && callaza_loc_bGenerovatVPozadi)
                    CALLAZA_p_Bussiness.CALLAZA_m_FormNull(CALLAZA_p_SboForm);
                else
                    CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_GenerujSaldokonto: " + e.Message, 1, "", "", "");
            }
            finally
            {
                // The result table is disposed after the messages, so nothing of it outlives the
                // run.
                if (callaza_loc_dtSaldokonto != null)
                    callaza_loc_dtSaldokonto.Dispose();

                // Clears the status bar after both success and failure.
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Popis... otvorí formulár na zadávanie nastavení...
        /// </summary>
        private void CALLAZA_m_OpenForm()
        {
            try
            {
                // Opens the same form, with this form as parent, that a foreground run of
                // CALLAZA_m_GenerujZostavu opens; no query runs here.
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FSK2007", this);
            }
            catch (Exception e)
            {
                // Wraps the error with the form and method name; only the message of the caught
                // exception is kept.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_OpenForm :: " + e.Message);
            }
        }        
        #endregion
    }
}
