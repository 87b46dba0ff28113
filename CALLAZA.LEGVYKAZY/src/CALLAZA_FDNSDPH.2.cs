/*
 * Runs a settings form with five folder panes (DPH, SVDPH, KVDPH, KHDPH and OSS). Each pane has a
 * template combo, a matrix of saved rows from the user table CALLAZA_VNDS, and edit items that a
 * Hashtable ties to the matrix columns. The constructor loads SQL texts by index and builds those
 * tables, and the load event fills the combos and refreshes each pane from the saved templates.
 * Later events re-check permission for a changed template, reset the dependent combos and reload
 * the matrix; double-click copies a row into the items, and buttons insert, update, delete or copy
 * rows. The form's PaneLevel is the shared state every per-pane routine switches on, so it must be
 * set before those routines run.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.IO.Compression;

using SAPbouiCOM;

using CALLAZA.Base;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.StoredProcs;
using CALLAZA.Base.Form;
using CALLAZA.Base.Record;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Form handler built on CALLAZA_Form that overrides the base event hooks and forwards to the
    /// base implementation after its own work, usually only while BubbleEvent is still true.
    /// </summary>
    public class CALLAZA_FDNSDPH : CALLAZA_Form
    {
        #region Atributy formulare

        /// <summary>
        /// Each value is written to the form's PaneLevel when its folder item is pressed, and every
        /// per-pane switch in this class compares PaneLevel against these numbers to pick the
        /// matrix, template combo, tax group combo and mapping table to work on.
        /// </summary>
        private enum CALLAZA_FolderPane
        {
            pgDPH = 1,
            pgSVDPH = 2,
            pgKVDPH = 3,
            pgKHDPH = 4,
            pgOSS = 5
        }

        /// <summary>
        /// Add-on object passed to the constructor; both public properties read through it, so it
        /// must be set before anything touches CALLAZA_p_Bussiness.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Template list loaded once in CALLAZA_m_LoadForm and then only filtered with
        /// DataTable.Select on Kod (and Tlacovka for the KV and KH panes); its rows supply the
        /// Stat, U_CALLAZA_MENA and column-count values the handlers branch on.
        /// </summary>
        private DataTable callaza_i_dtZoznamSablon;

        #region "Subory pre zostavy"

        /// <summary>
        /// Single user table name shared by record insert, update, delete and every additive value,
        /// so all five panes store their rows in the same table.
        /// </summary>
        private string callaza_i_sUserTableName;
        /// <summary>
        /// Current template codes, one per pane, passed by ref to the refresh, insert and delete
        /// routines; combo handlers set them from the combo and put back the previous code when
        /// permission is refused.
        /// </summary>
        private string callaza_i_sTemplateDPH; //Sablona DPH
        private string callaza_i_sTemplateDPH2; //Sablona DPH2
        private string callaza_i_sTemplateSVDPH; //Sablona SVDPH
        private string callaza_i_sTemplateKVDPH; //Sablona KVDPH
        private string callaza_i_sTemplateKHDPH; //Sablona KHDPH
        private string callaza_i_sTemplateOSS; //Sablona OSS

        #endregion

        /// <summary>
        /// Message buffer shared by the insert and copy routines; each use overwrites it, and both
        /// routines strip the button captions off it before showing it.
        /// </summary>
        private string callaza_i_sErrMsg;

        /// <summary>
        /// Each table maps a matrix column name (key) to a form item UID (value). Row loading reads
        /// it column to item, and clearing walks its values; Hashtable.Add rejects duplicate keys,
        /// so a column can map to one item only.
        /// </summary>
        private Hashtable callaza_i_htMapovanieDPH;
        private Hashtable callaza_i_htMapovanieSVDPH;
        private Hashtable callaza_i_htMapovanieKVDPH;
        private Hashtable callaza_i_htMapovanieKHDPH;
        private Hashtable callaza_i_htMapovanieOSS;

        /// <summary>
        /// Combo value captured in the before-action TRUE handler so the FALSE handler can put it
        /// back when permission is refused; one field is shared by all template combos and is
        /// emptied after each handled change.
        /// </summary>
        private string callaza_i_sSablonaOld;
        /// <summary>
        /// Value of CALLAZA_CKH44 before the selection, restored when the "P" choice is rejected
        /// for template "46".
        /// </summary>
        private string callaza_i_sKH44Old;

        /// <summary>
        /// SQL texts read from the XML source in CALLAZA_m_SettingFormSelects; most keep
        /// callaza_parameter placeholders that are replaced with a copy at each use, leaving the
        /// stored text reusable.
        /// </summary>
        private string callaza_i_sSelectNastavenieDPH;
        private string callaza_i_sSelectExistujeNastavenie;
        private string callaza_i_sSelectNastaveneSablony;
        private string callaza_i_sSelectZoznamSablon;
        private string callaza_i_sSelectKolonkyZakladPodlaSablony;
        private string callaza_i_sSelectKolonkyDanPodlaSablony;
        private string callaza_i_sSelectKolonkyZakladPodlaKrajiny;
        private string callaza_i_sSelectKolonkyDanPodlaKrajiny;
        private string callaza_i_sSelectKolonkyKVPodlaSablony;

        private string callaza_i_sSelectNastavenieSVDPH;
        private string callaza_i_sSelectNastavenieKVDPH;
        private string callaza_i_sSelectDanoveSkupiny;
        private string callaza_i_sSelectKodPredmetuPlnenia;
        private string callaza_i_sSelectKolonkyKHPodlaSablony;
        private string callaza_i_sSelectNastavenieKHDPH;
        private string callaza_i_sSelectCZKolonkySumarPreZaklad;
        private string callaza_i_sSelectNastavenieOSS;
        private string callaza_i_sSelectOSSTypSadzbyCZ;
        private string callaza_i_sSelectOSSTypSadzbySK;
        private string callaza_i_sSelectOSSDanoveSkupiny;

        private string callaza_i_sSelectSelectVNIC;
        private string callaza_i_sSelectOSSTypDodaniaCZ;
        private string callaza_i_sSelectOSSTypDodaniaSK;

        #endregion

        #region Konstruktory
        /// <summary>
        /// Base constructor runs first, then fields are given empty defaults, the SQL texts are
        /// loaded and the five column-to-item tables are filled.
        /// </summary>
        public CALLAZA_FDNSDPH(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            //Atributy
            callaza_i_sUserTableName = "CALLAZA_VNDS";

            // Templates stay empty until CALLAZA_m_LoadForm reads saved ones or a template combo
            // is changed.
            callaza_i_sTemplateDPH = "";
            callaza_i_sTemplateDPH2 = "";
            callaza_i_sTemplateSVDPH = "";
            callaza_i_sTemplateKVDPH = "";
            callaza_i_sTemplateKHDPH = "";
            callaza_i_sTemplateOSS = "";

            callaza_i_sErrMsg = "";

            // Tables must exist before the Add calls below and before any double-click or template
            // change reads them.
            callaza_i_htMapovanieDPH = new Hashtable();
            callaza_i_htMapovanieSVDPH = new Hashtable();
            callaza_i_htMapovanieKVDPH = new Hashtable();
            callaza_i_htMapovanieKHDPH = new Hashtable();
            callaza_i_htMapovanieOSS = new Hashtable();

            callaza_i_sSablonaOld = "";
            callaza_i_sKH44Old = "";

            callaza_i_sSelectNastavenieDPH = "";
            callaza_i_sSelectExistujeNastavenie = "";
            callaza_i_sSelectNastaveneSablony = "";
            callaza_i_sSelectZoznamSablon = "";
            callaza_i_sSelectKolonkyZakladPodlaSablony = "";
            callaza_i_sSelectKolonkyDanPodlaSablony = "";
            callaza_i_sSelectKolonkyZakladPodlaKrajiny = "";
            callaza_i_sSelectKolonkyDanPodlaKrajiny = "";
            callaza_i_sSelectKolonkyKVPodlaSablony = "";

            callaza_i_sSelectNastavenieSVDPH = "";
            callaza_i_sSelectNastavenieKVDPH = "";
            callaza_i_sSelectDanoveSkupiny = "";
            callaza_i_sSelectKodPredmetuPlnenia = "";
            callaza_i_sSelectKolonkyKHPodlaSablony = "";
            callaza_i_sSelectNastavenieKHDPH = "";
            callaza_i_sSelectCZKolonkySumarPreZaklad = "";

            callaza_i_sSelectNastavenieOSS = "";
            callaza_i_sSelectOSSTypSadzbyCZ = "";
            callaza_i_sSelectOSSTypSadzbySK = "";
            callaza_i_sSelectOSSDanoveSkupiny = "";

            callaza_i_sSelectSelectVNIC = "";
            callaza_i_sSelectOSSTypDodaniaCZ = "";
            callaza_i_sSelectOSSTypDodaniaSK = "";

            //Nastavenie hodnot z datovych suborov
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Must come after callaza_i_clsAddOn is assigned, because CALLAZA_p_Bussiness
            // dereferences it to reach the XML reader.
            CALLAZA_m_SettingFormSelects();

            //DPH nastavenie
            callaza_i_htMapovanieDPH.Add("Col2", "CALLAZA_CDDS");
            // DPH pane mapping. Col0 and Col1 have no entry because row loading skips those
            // columns; CALLAZA_CKP is the one item here that clearing leaves alone.
            callaza_i_htMapovanieDPH.Add("Col3", "CALLAZA_CZD");
            callaza_i_htMapovanieDPH.Add("Col4", "CALLAZA_CDAN");
            callaza_i_htMapovanieDPH.Add("Col12", "CALLAZA_CZD2");
            callaza_i_htMapovanieDPH.Add("Col5", "CALLAZA_CDAN2");
            callaza_i_htMapovanieDPH.Add("Col6", "CALLAZA_COZD");
            callaza_i_htMapovanieDPH.Add("Col7", "CALLAZA_CODAN");
            callaza_i_htMapovanieDPH.Add("Col8", "CALLAZA_CODN2");
            callaza_i_htMapovanieDPH.Add("Col9", "CALLAZA_CKP");
            callaza_i_htMapovanieDPH.Add("Col10", "CALLAZA_HPZ");
            callaza_i_htMapovanieDPH.Add("Col13", "CALLAZA_HDKDOK");
            callaza_i_htMapovanieDPH.Add("Col15", "CALLAZA_CKPP");
            callaza_i_htMapovanieDPH.Add("Col16", "CALLAZA_HVZF");
            callaza_i_htMapovanieDPH.Add("Col17", "CALLAZA_HNC");
            callaza_i_htMapovanieDPH.Add("Col18", "CALLAZA_CSPZ");

            //SVDPH nastavenie
            callaza_i_htMapovanieSVDPH.Add("SCol2", "CALLAZA_CSDS");
            // SVDPH pane mapping; SCol0 and SCol1 are likewise skipped by row loading.
            callaza_i_htMapovanieSVDPH.Add("SCol11", "CALLAZA_HDSL");
            callaza_i_htMapovanieSVDPH.Add("SCol14", "CALLAZA_HPOM");
            callaza_i_htMapovanieSVDPH.Add("SCol16", "CALLAZA_HSVZF");

            //KVDPH nastavenie
            callaza_i_htMapovanieKVDPH.Add("KCol2", "CALLAZA_CKDS");
            // KVDPH pane mapping; KCol5 and KCol6 feed the two checkboxes whose enabled state
            // depends on the KCol3 and KCol4 combos.
            callaza_i_htMapovanieKVDPH.Add("KCol3", "CALLAZA_CSKVR");
            callaza_i_htMapovanieKVDPH.Add("KCol4", "CALLAZA_CSKVO");
            callaza_i_htMapovanieKVDPH.Add("KCol5", "CALLAZA_HSKSP");
            callaza_i_htMapovanieKVDPH.Add("KCol6", "CALLAZA_HSKONP");

            //KHDPH nastavenie
            callaza_i_htMapovanieKHDPH.Add("KHCol2", "CALLAZA_CKHDS");
            // KHDPH pane mapping; KHCol8 feeds CALLAZA_CKH44, whose "P" choice the combo handler
            // refuses for template "46".
            callaza_i_htMapovanieKHDPH.Add("KHCol3", "CALLAZA_CKHSBL");
            callaza_i_htMapovanieKHDPH.Add("KHCol4", "CALLAZA_CKHSPL");
            callaza_i_htMapovanieKHDPH.Add("KHCol5", "CALLAZA_CKHTS");
            callaza_i_htMapovanieKHDPH.Add("KHCol6", "CALLAZA_CKHKPP");
            callaza_i_htMapovanieKHDPH.Add("KHCol7", "CALLAZA_CKHKRP");
            callaza_i_htMapovanieKHDPH.Add("KHCol8", "CALLAZA_CKH44");
            callaza_i_htMapovanieKHDPH.Add("KHCol9", "CALLAZA_HKHPN");

            //OSS nastavenie
            callaza_i_htMapovanieOSS.Add("OSSCol2", "CALLAZA_COSSDS");
            // OSS pane mapping; clearing refills CALLAZA_COSSSD from the VNIC query instead of
            // leaving it empty.
            callaza_i_htMapovanieOSS.Add("OSSCol3", "CALLAZA_COSSS");
            callaza_i_htMapovanieOSS.Add("OSSCol4", "CALLAZA_COSSSD");
            callaza_i_htMapovanieOSS.Add("OSSCol5", "CALLAZA_COSSTS");
            callaza_i_htMapovanieOSS.Add("OSSCol6", "CALLAZA_COSSTD");
        }

        /// <summary>
        /// Inicializácia select príkazov
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            // Statements are fetched by position 1 to 23 in CALLAZA_p_SqlSourceFileName, so each
            // index fixes which statement lands in which field; reordering the XML would swap
            // queries.
            callaza_i_sSelectNastavenieDPH = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectExistujeNastavenie = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
            callaza_i_sSelectNastaveneSablony = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
            callaza_i_sSelectZoznamSablon = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);

            callaza_i_sSelectKolonkyZakladPodlaSablony = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
            callaza_i_sSelectKolonkyDanPodlaSablony = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
            callaza_i_sSelectKolonkyZakladPodlaKrajiny = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 7);
            callaza_i_sSelectKolonkyDanPodlaKrajiny = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 8);
            callaza_i_sSelectKolonkyKVPodlaSablony = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 9);

            callaza_i_sSelectNastavenieSVDPH = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 10);
            callaza_i_sSelectNastavenieKVDPH = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 11);
            callaza_i_sSelectDanoveSkupiny = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 12);
            callaza_i_sSelectKodPredmetuPlnenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 13);
            callaza_i_sSelectKolonkyKHPodlaSablony = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 14);
            callaza_i_sSelectNastavenieKHDPH = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 15);
            callaza_i_sSelectCZKolonkySumarPreZaklad = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 16);

            callaza_i_sSelectNastavenieOSS = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 17);
            callaza_i_sSelectOSSTypSadzbyCZ = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 18);
            callaza_i_sSelectOSSTypSadzbySK = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 19);
            callaza_i_sSelectOSSDanoveSkupiny = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 20);

            // This query is the only one whose placeholder is filled here, with CALLAZA_p_CLCEx,
            // because that value does not change while the form is open; later uses run it as is.
            callaza_i_sSelectSelectVNIC = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 21);
            callaza_i_sSelectSelectVNIC = callaza_i_sSelectSelectVNIC.Replace("callaza_parameter1", CALLAZA_p_AddOn.CALLAZA_p_CLCEx);

            // OSS delivery type queries for the CZ and SK cases; CALLAZA_m_LoadForm picks one by
            // CALLAZA_p_CLCEx and fills its language placeholder.
            callaza_i_sSelectOSSTypDodaniaCZ = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 22);
            callaza_i_sSelectOSSTypDodaniaSK = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 23);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Vracia AddOn
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn { get { return callaza_i_clsAddOn; } }

        /// <summary>
        /// Vracia obchodna vrstvu
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness { get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; } }
        #endregion

        #region FormEventInterface

        /// <summary>
        /// Form-specific loading runs before the base load handler, so combos and matrices are
        /// filled by the time the base code runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        #endregion

        #region ItemEventInterface

        /// <summary>
        /// Runs before the combo value changes, so the current value read here is the old one the
        /// FALSE handler may need to restore.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_CDSAB":
                case "CALLAZA_CSAB2":
                case "CALLAZA_CKSAB":
                case "CALLAZA_CSSAB":
                case "CALLAZA_CKHSAB":
                    // All five template combos share callaza_i_sSablonaOld; only one combo can be
                    // mid-selection, so one field is enough.
                    callaza_i_sSablonaOld = CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_Value;
                    break;
                case "CALLAZA_CKH44":
                    callaza_i_sKH44Old = CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_Value;
                    break;
                default:
                    break;
            }

            // CALLAZA_m_ModeOk is called and the item is flagged as changed before the base
            // handler runs, which also sets BubbleEvent.
            CALLAZA_m_ModeOk();
            CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueChanged = true;

            base.CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Starts as true and is set false only when a permission check or the CKH44 rule
            // refuses the choice; it then gates both the pane refresh and the base handler.
            BubbleEvent = true;

            switch (pVal.ItemUID)
            {
                case "CALLAZA_CDSAB":
                    if (pVal.ItemChanged)
                    {
                        // The new combo value is taken first; it may be replaced by the old value
                        // below.
                        callaza_i_sTemplateDPH = CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_Value;

                        // With an empty template list the new choice is not accepted and the
                        // previous code is kept in the field, although the refresh below still
                        // runs.
                        if (callaza_i_dtZoznamSablon.Rows.Count > 0)
                        {
                            // Permission is checked only when the template's U_CALLAZA_MENA
                            // differs from the local currency. For example, Stat "CZ" with a
                            // foreign currency asks for module "DPHCZ"; a refusal restores both
                            // the combo and the field to the old code.
                            if (callaza_i_dtZoznamSablon.Select("Kod='" + callaza_i_sTemplateDPH + "'").Length != 0)
                            {
                                string Stat = callaza_i_dtZoznamSablon.Select("Kod='" + callaza_i_sTemplateDPH + "'")[0]["Stat"].ToString();
                                if (CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency != callaza_i_dtZoznamSablon.Select("Kod='" + callaza_i_sTemplateDPH + "'")[0]["U_CALLAZA_MENA"].ToString())
                                {
                                    if (!CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("DPH" + Stat, false, true))
                                    {
                                        BubbleEvent = false;
                                        CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_Value = callaza_i_sSablonaOld;
                                        callaza_i_sTemplateDPH = callaza_i_sSablonaOld;
                                    }
                                }
                            }

                            // The listed descriptions disable the three checkboxes. Any other
                            // description enables HDKDOK and HVZF, and enables HNC only when it
                            // contains "sk_", so "dph2013cz_1" leaves HNC disabled.
                            string DPHDescription = CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ComboDescription;
                            if (DPHDescription == "dph2005sk_1" || DPHDescription == "dph2007sk_1" || DPHDescription == "dph2009sk_1" || DPHDescription == "dph2009sk_2" || DPHDescription == "dph2010sk_1")
                            {
                                CALLAZA_m_SwitchItemEnable("CALLAZA_HDKDOK", false);
                                CALLAZA_m_SwitchItemEnable("CALLAZA_HVZF", false);
                                CALLAZA_m_SwitchItemEnable("CALLAZA_HNC", false);
                            }
                            else
                            {
                                CALLAZA_m_SwitchItemEnable("CALLAZA_HDKDOK", true);
                                CALLAZA_m_SwitchItemEnable("CALLAZA_HVZF", true);
                                if (CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ComboDescription.Contains("sk_"))
                                {
                                    CALLAZA_m_SwitchItemEnable("CALLAZA_HNC", true);
                                }
                                else
                                {
                                    CALLAZA_m_SwitchItemEnable("CALLAZA_HNC", false);
                                }
                            }
                        }
                        else
                        {
                            callaza_i_sTemplateDPH = callaza_i_sSablonaOld;
                        }

                        // CALLAZA_m_HandleCDSAB resets the dependent combos and clears the edit
                        // items before the matrix is reloaded for the accepted template.
                        if (BubbleEvent)
                        {
                            CALLAZA_m_HandleCDSAB();
                            CALLAZA_m_RefreshMatrix(false, ref callaza_i_sSelectNastavenieDPH, ref callaza_i_sTemplateDPH, "CALLAZA_CDSAB");
                        }

                        // Emptied so the next selection captures a fresh old value.
                        callaza_i_sSablonaOld = "";
                    }
                    break;
                case "CALLAZA_CSAB2":
                    if (pVal.ItemChanged)
                    {
                        // The CSAB2 combo is the copy target for the DPH pane, so only the
                        // permission check runs here; no combos are reset and no matrix is
                        // reloaded.
                        callaza_i_sTemplateDPH2 = CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_Value;

                        if (callaza_i_dtZoznamSablon.Rows.Count > 0)
                        {
                            if (callaza_i_dtZoznamSablon.Select("Kod='" + callaza_i_sTemplateDPH2 + "'").Length != 0)
                            {
                                string Stat = callaza_i_dtZoznamSablon.Select("Kod='" + callaza_i_sTemplateDPH2 + "'")[0]["Stat"].ToString();
                                if (CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency != callaza_i_dtZoznamSablon.Select("Kod='" + callaza_i_sTemplateDPH2 + "'")[0]["U_CALLAZA_MENA"].ToString())
                                {
                                    if (!CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("DPH" + Stat, false, true))
                                    {
                                        BubbleEvent = false;
                                        CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_Value = callaza_i_sSablonaOld;
                                        callaza_i_sTemplateDPH2 = callaza_i_sSablonaOld;
                                    }
                                }
                            }
                        }

                        callaza_i_sSablonaOld = "";
                    }
                    break;
                case "CALLAZA_CSSAB":
                    if (pVal.ItemChanged)
                    {
                        // Same permission rule as the DPH combo, applied to the SVDPH template.
                        callaza_i_sTemplateSVDPH = CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_Value;

                        if (callaza_i_dtZoznamSablon.Rows.Count > 0)
                        {
                            if (callaza_i_dtZoznamSablon.Select("Kod='" + callaza_i_sTemplateSVDPH + "'").Length != 0)
                            {
                                string Stat = callaza_i_dtZoznamSablon.Select("Kod='" + callaza_i_sTemplateSVDPH + "'")[0]["Stat"].ToString();
                                if (CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency != callaza_i_dtZoznamSablon.Select("Kod='" + callaza_i_sTemplateSVDPH + "'")[0]["U_CALLAZA_MENA"].ToString())
                                {
                                    if (!CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("DPH" + Stat, false, true))
                                    {
                                        BubbleEvent = false;
                                        CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_Value = callaza_i_sSablonaOld;
                                        callaza_i_sTemplateSVDPH = callaza_i_sSablonaOld;
                                    }
                                }
                            }

                            // The three listed descriptions disable HSVZF; every other description
                            // enables it.
                            string SVDPHDescription = CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ComboDescription;
                            if (SVDPHDescription == "svdph2004sk_1" || SVDPHDescription == "svdph2009sk_1" || SVDPHDescription == "svdph2010cz_1")
                            {
                                CALLAZA_m_SwitchItemEnable("CALLAZA_HSVZF", false);
                            }
                            else
                            {
                                CALLAZA_m_SwitchItemEnable("CALLAZA_HSVZF", true);
                            }
                        }
                        else
                        {
                            callaza_i_sTemplateSVDPH = callaza_i_sSablonaOld;
                        }

                        if (BubbleEvent)
                        {
                            CALLAZA_m_HandleCSSAB();
                            CALLAZA_m_RefreshMatrix(false, ref callaza_i_sSelectNastavenieSVDPH, ref callaza_i_sTemplateSVDPH, "CALLAZA_CSSAB");
                        }
                        callaza_i_sSablonaOld = "";
                    }
                    break;
                case "CALLAZA_CKSAB":
                    if (pVal.ItemChanged)
                    {
                        // Same permission rule as the DPH combo, applied to the KVDPH template.
                        callaza_i_sTemplateKVDPH = CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_Value;

                        if (callaza_i_dtZoznamSablon.Rows.Count > 0)
                        {
                            // The lookup is limited to rows with Tlacovka 5; if nothing matches,
                            // no permission check is made and the choice is accepted.
                            DataRow[] drKV = callaza_i_dtZoznamSablon.Select("Kod='" + callaza_i_sTemplateKVDPH + "' AND Tlacovka=5");
                            if (drKV.Length != 0)
                            {
                                string Stat = drKV[0]["Stat"].ToString();
                                if (CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency != drKV[0]["U_CALLAZA_MENA"].ToString())
                                {
                                    if (!CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("DPH" + Stat, false, true))
                                    {
                                        BubbleEvent = false;
                                        CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_Value = callaza_i_sSablonaOld;
                                        callaza_i_sTemplateKVDPH = callaza_i_sSablonaOld;
                                    }
                                }
                            }
                        }

                        // CALLAZA_m_HandleCKSAB refills the row combos and resets the two KV
                        // checkboxes before the matrix reload.
                        if (BubbleEvent)
                        {
                            CALLAZA_m_HandleCKSAB();
                            CALLAZA_m_RefreshMatrix(false, ref callaza_i_sSelectNastavenieKVDPH, ref callaza_i_sTemplateKVDPH, "CALLAZA_CKSAB");
                        }

                        callaza_i_sSablonaOld = "";
                    }
                    break;
                case "CALLAZA_CKHSAB":
                    if (pVal.ItemChanged)
                    {
                        // Same permission rule as the DPH combo, applied to the KHDPH template.
                        callaza_i_sTemplateKHDPH = CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_Value;

                        if (callaza_i_dtZoznamSablon.Rows.Count > 0)
                        {
                            // KH lookup is limited to rows with Tlacovka 7; as with KV, an empty
                            // list or no match skips the permission check.
                            DataRow[] drKH = callaza_i_dtZoznamSablon.Select("Kod='" + callaza_i_sTemplateKHDPH + "' AND Tlacovka=7");
                            if (drKH.Length != 0)
                            {
                                string Stat = drKH[0]["Stat"].ToString();
                                if (CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency != drKH[0]["U_CALLAZA_MENA"].ToString())
                                {
                                    if (!CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("DPH" + Stat, false, true))
                                    {
                                        BubbleEvent = false;
                                        CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_Value = callaza_i_sSablonaOld;
                                        callaza_i_sTemplateKHDPH = callaza_i_sSablonaOld;
                                    }
                                }
                            }
                        }

                        if (BubbleEvent)
                        {
                            CALLAZA_m_HandleCKHSAB();
                            CALLAZA_m_RefreshMatrix(false, ref callaza_i_sSelectNastavenieKHDPH, ref callaza_i_sTemplateKHDPH, "CALLAZA_CKHSAB");
                        }

                        callaza_i_sSablonaOld = "";
                    }

                    break;
                // HSKSP can be edited only while it is visible and CSKVR holds "A.2"; any other
                // case forces it to "N" and disables it. Row loading applies the same rule.
                case "CALLAZA_CSKVR":
                    if (CALLAZA_p_Items.Item("CALLAZA_HSKSP").CALLAZA_p_SboItem.Visible && CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueConverted == "A.2")
                    {
                        CALLAZA_m_SwitchItemEnable("CALLAZA_HSKSP", true);
                    }
                    else
                    {
                        CALLAZA_p_Items.Item("CALLAZA_HSKSP").CALLAZA_p_Value = "N";
                        CALLAZA_m_SwitchItemEnable("CALLAZA_HSKSP", false);
                    }

                    break;
                case "CALLAZA_CKH44":
                    // Template "46" does not accept "P" in CALLAZA_CKH44. The old value is put
                    // back, the event stops and a message from the language file is shown.
                    if (pVal.ItemChanged && CALLAZA_p_Items.Item("CALLAZA_CKHSAB").CALLAZA_p_Value == "46" && CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_Value == "P")
                    {
                        BubbleEvent = false;
                        CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_Value = callaza_i_sKH44Old;
                        CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_COMBO_SELECT_BeforeActionFALSE_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                    }

                    break;
                case "CALLAZA_CSKVO":
                    // Same rule as for HSKSP, but HSKONP is enabled for "C.1" or "C.2" in CSKVO.
                    if (CALLAZA_p_Items.Item("CALLAZA_HSKONP").CALLAZA_p_SboItem.Visible && (CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueConverted == "C.1" || CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueConverted == "C.2"))
                    {
                        CALLAZA_m_SwitchItemEnable("CALLAZA_HSKONP", true);
                    }
                    else
                    {
                        CALLAZA_p_Items.Item("CALLAZA_HSKONP").CALLAZA_p_Value = "N";
                        CALLAZA_m_SwitchItemEnable("CALLAZA_HSKONP", false);
                    }

                    break;
                // OSS templates get no permission check; BubbleEvent is still true here, so a
                // changed value always resets the OSS items and reloads the matrix.
                case "CALLAZA_COSSSA":
                    if (pVal.ItemChanged)
                    {
                        callaza_i_sTemplateOSS = CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_Value;
                        if (BubbleEvent)
                        {
                            CALLAZA_m_HandleCOSSSA();
                            CALLAZA_m_RefreshMatrix(false, ref callaza_i_sSelectNastavenieOSS, ref callaza_i_sTemplateOSS, "CALLAZA_COSSSA");
                        }
                        callaza_i_sSablonaOld = "";
                    }
                    break;
                default:
                    break;
            }

            // The base handler is skipped when the choice was refused, so the reverted value is
            // not processed further.
            if (BubbleEvent)
            {
                base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// A folder press sets PaneLevel and marks only that pane's template combo as mandatory.
        /// CALLAZA_m_InsertRiadku's mandatory-item test therefore checks the active pane's template
        /// and ignores the others.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FDPH":
                        CALLAZA_p_SboForm.PaneLevel = (int)CALLAZA_FolderPane.pgDPH;
                        CALLAZA_p_Items.Item("CALLAZA_CDSAB").CALLAZA_p_Mandatory = true;
                        CALLAZA_p_Items.Item("CALLAZA_CSSAB").CALLAZA_p_Mandatory = false;
                        CALLAZA_p_Items.Item("CALLAZA_CKSAB").CALLAZA_p_Mandatory = false;
                        CALLAZA_p_Items.Item("CALLAZA_CKHSAB").CALLAZA_p_Mandatory = false;
                        CALLAZA_p_Items.Item("CALLAZA_COSSSA").CALLAZA_p_Mandatory = false;
                        break;
                    case "CALLAZA_FSV":
                        CALLAZA_p_SboForm.PaneLevel = (int)CALLAZA_FolderPane.pgSVDPH;
                        CALLAZA_p_Items.Item("CALLAZA_CDSAB").CALLAZA_p_Mandatory = false;
                        CALLAZA_p_Items.Item("CALLAZA_CSSAB").CALLAZA_p_Mandatory = true;
                        CALLAZA_p_Items.Item("CALLAZA_CKSAB").CALLAZA_p_Mandatory = false;
                        CALLAZA_p_Items.Item("CALLAZA_CKHSAB").CALLAZA_p_Mandatory = false;
                        CALLAZA_p_Items.Item("CALLAZA_COSSSA").CALLAZA_p_Mandatory = false;
                        break;
                    case "CALLAZA_FKV":
                        CALLAZA_p_SboForm.PaneLevel = (int)CALLAZA_FolderPane.pgKVDPH;
                        CALLAZA_p_Items.Item("CALLAZA_CDSAB").CALLAZA_p_Mandatory = false;
                        CALLAZA_p_Items.Item("CALLAZA_CSSAB").CALLAZA_p_Mandatory = false;
                        CALLAZA_p_Items.Item("CALLAZA_CKSAB").CALLAZA_p_Mandatory = true;
                        CALLAZA_p_Items.Item("CALLAZA_CKHSAB").CALLAZA_p_Mandatory = false;
                        CALLAZA_p_Items.Item("CALLAZA_COSSSA").CALLAZA_p_Mandatory = false;
                        break;
                    case "CALLAZA_FKH":
                        CALLAZA_p_SboForm.PaneLevel = (int)CALLAZA_FolderPane.pgKHDPH;
                        CALLAZA_p_Items.Item("CALLAZA_CDSAB").CALLAZA_p_Mandatory = false;
                        CALLAZA_p_Items.Item("CALLAZA_CSSAB").CALLAZA_p_Mandatory = false;
                        CALLAZA_p_Items.Item("CALLAZA_CKSAB").CALLAZA_p_Mandatory = false;
                        CALLAZA_p_Items.Item("CALLAZA_CKHSAB").CALLAZA_p_Mandatory = true;
                        CALLAZA_p_Items.Item("CALLAZA_COSSSA").CALLAZA_p_Mandatory = false;
                        break;
                    case "CALLAZA_FOSS":
                        CALLAZA_p_SboForm.PaneLevel = (int)CALLAZA_FolderPane.pgOSS;
                        CALLAZA_p_Items.Item("CALLAZA_CDSAB").CALLAZA_p_Mandatory = false;
                        CALLAZA_p_Items.Item("CALLAZA_CSSAB").CALLAZA_p_Mandatory = false;
                        CALLAZA_p_Items.Item("CALLAZA_CKSAB").CALLAZA_p_Mandatory = false;
                        CALLAZA_p_Items.Item("CALLAZA_CKHSAB").CALLAZA_p_Mandatory = false;
                        CALLAZA_p_Items.Item("CALLAZA_COSSSA").CALLAZA_p_Mandatory = true;
                        break;
                }
            }
            catch (Exception exp)
            {
                // A failure is shown to the user, but BubbleEvent stays true and the base handler
                // still runs.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(exp.Message, 1, "", "", "");
            }

            if (BubbleEvent)
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Button handling for the active pane: BZM deletes the selected rows, BPR inserts or
        /// updates one row, and the BK buttons copy a template's settings to the template chosen in
        /// a second combo. PaneLevel picks which select text, template field and combo are passed
        /// on.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BZM":
                    switch (CALLAZA_p_SboForm.PaneLevel)
                    {
                        case (int)CALLAZA_FolderPane.pgDPH:
                            CALLAZA_m_VymazRiadku(ref callaza_i_sSelectNastavenieDPH, ref callaza_i_sTemplateDPH, "CALLAZA_CDSAB");
                            break;
                        case (int)CALLAZA_FolderPane.pgSVDPH:
                            CALLAZA_m_VymazRiadku(ref callaza_i_sSelectNastavenieSVDPH, ref callaza_i_sTemplateSVDPH, "CALLAZA_CSSAB");
                            break;
                        case (int)CALLAZA_FolderPane.pgKVDPH:
                            CALLAZA_m_VymazRiadku(ref callaza_i_sSelectNastavenieKVDPH, ref callaza_i_sTemplateKVDPH, "CALLAZA_CKSAB");
                            break;
                        case (int)CALLAZA_FolderPane.pgKHDPH:
                            CALLAZA_m_VymazRiadku(ref callaza_i_sSelectNastavenieKHDPH, ref callaza_i_sTemplateKHDPH, "CALLAZA_CKHSAB");
                            break;
                        case (int)CALLAZA_FolderPane.pgOSS:
                            CALLAZA_m_VymazRiadku(ref callaza_i_sSelectNastavenieOSS, ref callaza_i_sTemplateOSS, "CALLAZA_COSSSA");
                            break;
                    }
                    break;
                case "CALLAZA_BPR":
                    // CALLAZA_m_ModeUpdate is called before the insert; CALLAZA_m_RefreshMatrix
                    // calls CALLAZA_m_ModeOk in its finally block after a successful save.
                    CALLAZA_m_ModeUpdate();
                    switch (CALLAZA_p_SboForm.PaneLevel)
                    {
                        case (int)CALLAZA_FolderPane.pgDPH:
                            CALLAZA_m_InsertRiadku(ref callaza_i_sSelectNastavenieDPH, ref callaza_i_sTemplateDPH, "CALLAZA_CDSAB");
                            break;
                        case (int)CALLAZA_FolderPane.pgSVDPH:
                            CALLAZA_m_InsertRiadku(ref callaza_i_sSelectNastavenieSVDPH, ref callaza_i_sTemplateSVDPH, "CALLAZA_CSSAB");
                            break;
                        case (int)CALLAZA_FolderPane.pgKVDPH:
                            CALLAZA_m_InsertRiadku(ref callaza_i_sSelectNastavenieKVDPH, ref callaza_i_sTemplateKVDPH, "CALLAZA_CKSAB");
                            break;
                        case (int)CALLAZA_FolderPane.pgKHDPH:
                            CALLAZA_m_InsertRiadku(ref callaza_i_sSelectNastavenieKHDPH, ref callaza_i_sTemplateKHDPH, "CALLAZA_CKHSAB");
                            break;
                        case (int)CALLAZA_FolderPane.pgOSS:
                            CALLAZA_m_InsertRiadku(ref callaza_i_sSelectNastavenieOSS, ref callaza_i_sTemplateOSS, "CALLAZA_COSSSA");
                            break;
                    }
                    break;
                case "CALLAZA_BK":
                    // The copy source is the current template field of the pane and the target is
                    // read from the named second combo; BK is for DPH, BK3 for KV, BK4 for KH and
                    // BK5 for OSS.
                    CALLAZA_m_KopirujNastavenie(callaza_i_sTemplateDPH, "CALLAZA_CSAB2");
                    break;
                case "CALLAZA_BK3":
                    CALLAZA_m_KopirujNastavenie(callaza_i_sTemplateKVDPH, "CALLAZA_CKSAB2");
                    break;
                case "CALLAZA_BK4":
                    CALLAZA_m_KopirujNastavenie(callaza_i_sTemplateKHDPH, "CALLAZA_CKHSA2");
                    break;
                case "CALLAZA_BK5":
                    CALLAZA_m_KopirujNastavenie(callaza_i_sTemplateOSS, "CALLAZA_COSSS2");
                    break;
                default:
                    break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Double click
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="BubbleEvent"></param>
        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Double-click on a pane's matrix loads that row into the pane's edit items through
            // the pane's mapping. Rows numbered 0 or less are ignored, so only data rows are
            // loaded.
            switch (pVal.ItemUID)
            {
                case "CALLAZA_MDPH":
                    if (pVal.Row > 0)
                    {
                        CALLAZA_m_NacitanieHodnotRiadku(pVal.Row, ref callaza_i_htMapovanieDPH);
                    }
                    break;
                case "CALLAZA_MSV":
                    if (pVal.Row > 0)
                    {
                        CALLAZA_m_NacitanieHodnotRiadku(pVal.Row, ref callaza_i_htMapovanieSVDPH);
                    }
                    break;
                case "CALLAZA_MKV":
                    if (pVal.Row > 0)
                    {
                        CALLAZA_m_NacitanieHodnotRiadku(pVal.Row, ref callaza_i_htMapovanieKVDPH);
                    }
                    break;
                case "CALLAZA_MKH":
                    if (pVal.Row > 0)
                    {
                        CALLAZA_m_NacitanieHodnotRiadku(pVal.Row, ref callaza_i_htMapovanieKHDPH);
                    }
                    break;
                case "CALLAZA_MOSS":
                    if (pVal.Row > 0)
                    {
                        CALLAZA_m_NacitanieHodnotRiadku(pVal.Row, ref callaza_i_htMapovanieOSS);
                    }
                    break;
            }

            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // A changed CALLAZA_EKPPD value refills the CKPP combo with the codes valid for that
            // value.
            if (pVal.ItemChanged && (pVal.ItemUID == "CALLAZA_EKPPD"))
            {
                CALLAZA_m_HandleEKPPD("CALLAZA_CKPP");
            }

            base.CALLAZA_m_VALIDATE_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region Vlastne metody
        /// <summary>
        /// Sets up combos and loads saved templates pane by pane. The template list must be loaded
        /// before any Handle method runs, because each of them looks up the chosen code in it.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            // All six toolbar icon flags are passed as false.
            CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

            // Copy-target combos become mandatory only for the moment a copy runs, so they start
            // as not mandatory.
            CALLAZA_p_Items.Item("CALLAZA_CSAB2").CALLAZA_p_Mandatory = false;
            CALLAZA_p_Items.Item("CALLAZA_CKSAB2").CALLAZA_p_Mandatory = false;
            CALLAZA_p_Items.Item("CALLAZA_CKHSA2").CALLAZA_p_Mandatory = false;
            CALLAZA_p_Items.Item("CALLAZA_COSSS2").CALLAZA_p_Mandatory = false;

            callaza_i_dtZoznamSablon = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectZoznamSablon);
            // Adds a blank entry with description "-" to CALLAZA_CSABKV.
            CALLAZA_p_Items.Item("CALLAZA_CSABKV").CALLAZA_p_SboComboBox.ValidValues.Add("", "-");

            //Vstupy Combo
            //DPH nastavenie
            CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.Item("CALLAZA_CDDS").CALLAZA_p_SboComboBox, callaza_i_sSelectDanoveSkupiny, true);

            //SVDPH nastavenie
            CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.Item("CALLAZA_CSDS").CALLAZA_p_SboComboBox, callaza_i_sSelectDanoveSkupiny, true);

            //KVDPH nastavenie
            CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.Item("CALLAZA_CKDS").CALLAZA_p_SboComboBox, callaza_i_sSelectDanoveSkupiny, true);

            //KHDPH nastavenie
            CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.Item("CALLAZA_CKHDS").CALLAZA_p_SboComboBox, callaza_i_sSelectDanoveSkupiny, true);

            //OSS nastavenie
            CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.Item("CALLAZA_COSSDS").CALLAZA_p_SboComboBox, callaza_i_sSelectOSSDanoveSkupiny, true);
            // Any CALLAZA_p_CLCEx other than "SK" uses the CZ rate and delivery type queries. The
            // language placeholder is replaced in the field itself, so the stored text loses it.
            if (CALLAZA_p_AddOn.CALLAZA_p_CLCEx != "SK")
            {
                callaza_i_sSelectOSSTypSadzbyCZ = callaza_i_sSelectOSSTypSadzbyCZ.Replace("callaza_parameter1", CALLAZA_Lang.CALLAZA_p_MessagesLng);
                CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.Item("CALLAZA_COSSTS").CALLAZA_p_SboComboBox, callaza_i_sSelectOSSTypSadzbyCZ, true);

                callaza_i_sSelectOSSTypDodaniaCZ = callaza_i_sSelectOSSTypDodaniaCZ.Replace("callaza_parameter1", CALLAZA_Lang.CALLAZA_p_MessagesLng);
                CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.Item("CALLAZA_COSSTD").CALLAZA_p_SboComboBox, callaza_i_sSelectOSSTypDodaniaCZ, true);
            }
            else
            {
                callaza_i_sSelectOSSTypSadzbySK = callaza_i_sSelectOSSTypSadzbySK.Replace("callaza_parameter1", CALLAZA_Lang.CALLAZA_p_MessagesLng);
                CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.Item("CALLAZA_COSSTS").CALLAZA_p_SboComboBox, callaza_i_sSelectOSSTypSadzbySK, true);

                callaza_i_sSelectOSSTypDodaniaSK = callaza_i_sSelectOSSTypDodaniaSK.Replace("callaza_parameter1", CALLAZA_Lang.CALLAZA_p_MessagesLng);
                CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.Item("CALLAZA_COSSTD").CALLAZA_p_SboComboBox, callaza_i_sSelectOSSTypDodaniaSK, true);
            }

            DataTable dtNastaveneSablony;
            dtNastaveneSablony = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectNastaveneSablony);

            // Saved templates are applied only when the query returns exactly one row. With zero
            // or several rows every pane stays empty and no folder is hidden.
            if (dtNastaveneSablony.Rows.Count == 1)
            {
                // PaneLevel is switched before each pane's refresh, because
                // CALLAZA_m_RefreshMatrix picks its matrix by PaneLevel.
                CALLAZA_p_SboForm.PaneLevel = (int)CALLAZA_FolderPane.pgDPH;
                callaza_i_sTemplateDPH = dtNastaveneSablony.Rows[0]["DPH"].ToString();
                if (callaza_i_sTemplateDPH != "")
                {
                    CALLAZA_p_Items.Item("CALLAZA_CDSAB").CALLAZA_p_Value = callaza_i_sTemplateDPH;
                    CALLAZA_m_HandleCDSAB();
                    CALLAZA_m_RefreshMatrix(true, ref callaza_i_sSelectNastavenieDPH, ref callaza_i_sTemplateDPH, "CALLAZA_CDSAB");
                    // The CKPP combo is filled only when CALLAZA_m_HandleCDSAB left it enabled,
                    // which happens for Stat "CZ".
                    if (CALLAZA_p_Items.Item("CALLAZA_CKPP").CALLAZA_p_SboItem.Enabled)
                    {
                        CALLAZA_m_HandleEKPPD("CALLAZA_CKPP");
                    }
                }

                CALLAZA_p_SboForm.PaneLevel = (int)CALLAZA_FolderPane.pgSVDPH;
                callaza_i_sTemplateSVDPH = dtNastaveneSablony.Rows[0]["SVDPH"].ToString();
                if (callaza_i_sTemplateSVDPH != "")
                {
                    CALLAZA_p_Items.Item("CALLAZA_CSSAB").CALLAZA_p_Value = callaza_i_sTemplateSVDPH;
                    CALLAZA_m_HandleCSSAB();
                    CALLAZA_m_RefreshMatrix(true, ref callaza_i_sSelectNastavenieSVDPH, ref callaza_i_sTemplateSVDPH, "CALLAZA_CSSAB");
                }

                // The KV folder is shown when CALLAZA_p_CLCEx is "SK" or module DPHSK is
                // permitted; otherwise it is hidden and its template is not loaded.
                if (CALLAZA_p_AddOn.CALLAZA_p_CLCEx == "SK" || CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("DPHSK", false, false))
                {
                    CALLAZA_p_SboForm.PaneLevel = (int)CALLAZA_FolderPane.pgKVDPH;
                    callaza_i_sTemplateKVDPH = dtNastaveneSablony.Rows[0]["KVDPH"].ToString();
                    if (callaza_i_sTemplateKVDPH != "")
                    {
                        CALLAZA_p_Items.Item("CALLAZA_CKSAB").CALLAZA_p_Value = callaza_i_sTemplateKVDPH;
                        CALLAZA_m_HandleCKSAB();
                        CALLAZA_m_RefreshMatrix(true, ref callaza_i_sSelectNastavenieKVDPH, ref callaza_i_sTemplateKVDPH, "CALLAZA_CKSAB");
                    }
                }
                else
                {
                    CALLAZA_p_Items.Item("CALLAZA_FKV").CALLAZA_p_SboItem.Visible = false;
                }

                // The KH folder needs "CZ" or DPHCZ, plus KHDPHCZ in every case. Its code combo is
                // filled for today's date, because only CALLAZA_CKPP reads the date item.
                if ((CALLAZA_p_AddOn.CALLAZA_p_CLCEx == "CZ" || CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("DPHCZ", false, false)) && CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("KHDPHCZ", false, false))
                {
                    CALLAZA_p_SboForm.PaneLevel = (int)CALLAZA_FolderPane.pgKHDPH;
                    callaza_i_sTemplateKHDPH = dtNastaveneSablony.Rows[0]["KHDPH"].ToString();
                    if (callaza_i_sTemplateKHDPH != "")
                    {
                        CALLAZA_p_Items.Item("CALLAZA_CKHSAB").CALLAZA_p_Value = callaza_i_sTemplateKHDPH;
                        CALLAZA_m_HandleCKHSAB();
                        CALLAZA_m_RefreshMatrix(true, ref callaza_i_sSelectNastavenieKHDPH, ref callaza_i_sTemplateKHDPH, "CALLAZA_CKHSAB");
                    }
                    CALLAZA_m_HandleEKPPD("CALLAZA_CKHKPP");
                }
                else
                {
                    CALLAZA_p_Items.Item("CALLAZA_FKH").CALLAZA_p_SboItem.Visible = false;
                }

                // OSS is hidden only for "CZ" without OSSCZ or "SK" without OSSSK; any other
                // CALLAZA_p_CLCEx value, such as "PL", shows it. COSSSD is prefilled from the VNIC
                // query.
                if (!(CALLAZA_p_AddOn.CALLAZA_p_CLCEx == "CZ" && !CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("OSSCZ", false, false) 
                    || CALLAZA_p_AddOn.CALLAZA_p_CLCEx == "SK" && !CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("OSSSK", false, false)))
                {
                    CALLAZA_p_Items.Item("CALLAZA_COSSSD").CALLAZA_p_Value = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectSelectVNIC);
                    CALLAZA_p_SboForm.PaneLevel = (int)CALLAZA_FolderPane.pgOSS;
                    callaza_i_sTemplateOSS = dtNastaveneSablony.Rows[0]["OSS"].ToString();
                    if (callaza_i_sTemplateOSS != "")
                    {
                        CALLAZA_p_Items.Item("CALLAZA_COSSSA").CALLAZA_p_Value = callaza_i_sTemplateOSS;
                        CALLAZA_m_HandleCOSSSA();
                        CALLAZA_m_RefreshMatrix(true, ref callaza_i_sSelectNastavenieOSS, ref callaza_i_sTemplateOSS, "CALLAZA_COSSSA");
                    }
                }
                else
                {
                    CALLAZA_p_Items.Item("CALLAZA_FOSS").CALLAZA_p_SboItem.Visible = false;
                }
            }

            // Leaves the form on the DPH pane, whatever pane the last refresh used.
            CALLAZA_p_SboForm.PaneLevel = (int)CALLAZA_FolderPane.pgDPH;
        }

        /// <summary>
        /// Funkcia na vyprazdnenie poloziek na formulari
        /// </summary>
        /// <param name="callaza_a_htMapovanie">Hashtable s mapovanim poloziek</param>
        private void CALLAZA_m_VyprazdneniePoloziek(ref Hashtable callaza_a_htMapovanie)
        {
            // Empties every mapped item except CALLAZA_CKP, which keeps the "1" chosen just before
            // in CALLAZA_m_HandleCDSAB. Each entry is handled on its own, so Hashtable order does
            // not matter.
            foreach (DictionaryEntry entry in callaza_a_htMapovanie)
            {
                if (entry.Value.ToString() != "CALLAZA_CKP")
                {
                    CALLAZA_p_Items.Item(entry.Value.ToString()).CALLAZA_p_Value = "";
                }

                // COSSSD is first emptied by the step above and then refilled with the VNIC value,
                // so the OSS pane never ends up with it blank.
                if (entry.Value.ToString() == "CALLAZA_COSSSD")
                {
                    CALLAZA_p_Items.Item("CALLAZA_COSSSD").CALLAZA_p_Value = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectSelectVNIC);
                }
            }
        }

        /// <summary>
        /// Funckia na refresh maticovych poloziek charakterizujucich sablony
        /// </summary>
        /// <param name="callaza_a_bLoadForm"></param>
        /// <param name="callaza_a_sSelectNastavenieSablony"></param>
        /// <param name="callaza_a_sTemplate"></param>
        public void CALLAZA_m_RefreshMatrix(bool callaza_a_bLoadForm, ref string callaza_a_sSelectNastavenieSablony, ref string callaza_a_sTemplate, string callaza_a_sItemSAB)
        {
            // Reloads the matrix for the current PaneLevel from the pane's settings query with
            // callaza_parameter1 set to the template code, e.g. "46". When the template combo is
            // empty, a message is shown and nothing reloads. Load-time calls skip the status bar
            // text. The finally block calls CALLAZA_m_ModeOk on every path.
            string sSelect = "";

            string sErrMessage = "";
            try
            {
                if (CALLAZA_m_TestCSAB(out sErrMessage, ref callaza_a_sItemSAB))
                {
                    if (!callaza_a_bLoadForm)
                    {
                        CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    }

                    sSelect = callaza_a_sSelectNastavenieSablony.Replace("callaza_parameter1", callaza_a_sTemplate);
                    // The form is frozen while the matrix is cleared, filled, given auto selection
                    // and updated, and unfrozen afterwards.
                    CALLAZA_p_SboForm.Freeze(true);
                    switch (CALLAZA_p_SboForm.PaneLevel)
                    {
                        case (int)CALLAZA_FolderPane.pgDPH:

                            CALLAZA_p_Matrixes.Item("CALLAZA_MDPH").CALLAZA_m_Clear();
                            CALLAZA_p_Matrixes.Item("CALLAZA_MDPH").CALLAZA_m_SetMatrixFromDataSupply(sSelect);
                            CALLAZA_p_Matrixes.Item("CALLAZA_MDPH").CALLAZA_m_SelectionModeAuto();
                            CALLAZA_p_Matrixes.Item("CALLAZA_MDPH").CALLAZA_m_Update();

                            break;
                        case (int)CALLAZA_FolderPane.pgSVDPH:

                            CALLAZA_p_Matrixes.Item("CALLAZA_MSV").CALLAZA_m_Clear();
                            CALLAZA_p_Matrixes.Item("CALLAZA_MSV").CALLAZA_m_SetMatrixFromDataSupply(sSelect);
                            CALLAZA_p_Matrixes.Item("CALLAZA_MSV").CALLAZA_m_SelectionModeAuto();
                            CALLAZA_p_Matrixes.Item("CALLAZA_MSV").CALLAZA_m_Update();

                            break;
                        case (int)CALLAZA_FolderPane.pgKVDPH:

                            CALLAZA_p_Matrixes.Item("CALLAZA_MKV").CALLAZA_m_Clear();
                            CALLAZA_p_Matrixes.Item("CALLAZA_MKV").CALLAZA_m_SetMatrixFromDataSupply(sSelect);
                            CALLAZA_p_Matrixes.Item("CALLAZA_MKV").CALLAZA_m_SelectionModeAuto();
                            CALLAZA_p_Matrixes.Item("CALLAZA_MKV").CALLAZA_m_Update();

                            break;
                        case (int)CALLAZA_FolderPane.pgKHDPH:

                            CALLAZA_p_Matrixes.Item("CALLAZA_MKH").CALLAZA_m_Clear();
                            CALLAZA_p_Matrixes.Item("CALLAZA_MKH").CALLAZA_m_SetMatrixFromDataSupply(sSelect);
                            CALLAZA_p_Matrixes.Item("CALLAZA_MKH").CALLAZA_m_SelectionModeAuto();
                            CALLAZA_p_Matrixes.Item("CALLAZA_MKH").CALLAZA_m_Update();

                            break;
                        case (int)CALLAZA_FolderPane.pgOSS:

                            CALLAZA_p_Matrixes.Item("CALLAZA_MOSS").CALLAZA_m_Clear();
                            CALLAZA_p_Matrixes.Item("CALLAZA_MOSS").CALLAZA_m_SetMatrixFromDataSupply(sSelect);
                            CALLAZA_p_Matrixes.Item("CALLAZA_MOSS").CALLAZA_m_SelectionModeAuto();
                            CALLAZA_p_Matrixes.Item("CALLAZA_MOSS").CALLAZA_m_Update();

                            break;
                    }
                    CALLAZA_p_SboForm.Freeze(false);

                    if (!callaza_a_bLoadForm)
                    {
                        CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                    }
                }
                else
                {
                    // CALLAZA_m_TestCSAB has already shown its own message, and its out text is
                    // empty.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sErrMessage, 1, "", "", "");
                }
            }
            catch (Exception exp)
            {
                // Errors go back to the caller; only the finally block runs here.
                throw (exp);
            }
            finally
            {
                CALLAZA_m_ModeOk();
            }
        }

        /// <summary>
        /// Nacitanie hodnot aktualneho riadku
        /// </summary>
        /// <param name="callaza_a_iRow">Index riadka</param>
        /// <param name="callaza_a_htMapovanie">Hashtable s mapovanim poloziek</param>
        private void CALLAZA_m_NacitanieHodnotRiadku(int callaza_a_iRow, ref Hashtable callaza_a_htMapovanie)
        {
            // Checks that the pane's matrix has a selection, then reads the record of the
            // double-clicked row. Each column except the two leading ones of each pane is written
            // to its mapped item as a converted value; a column without a mapping entry would make
            // the Hashtable lookup return null.
            const string callaza_c_sTrace = "CALLAZA_m_NacitanieHodnotRiadku";
            try
            {
                ArrayList clsRows = new ArrayList();
                switch (CALLAZA_p_SboForm.PaneLevel)
                {
                    case (int)CALLAZA_FolderPane.pgDPH:
                        clsRows = CALLAZA_p_Matrixes.Item("CALLAZA_MDPH").CALLAZA_m_GetSelectedRows();
                        break;
                    case (int)CALLAZA_FolderPane.pgSVDPH:
                        clsRows = CALLAZA_p_Matrixes.Item("CALLAZA_MSV").CALLAZA_m_GetSelectedRows();
                        break;
                    case (int)CALLAZA_FolderPane.pgKVDPH:
                        clsRows = CALLAZA_p_Matrixes.Item("CALLAZA_MKV").CALLAZA_m_GetSelectedRows();
                        break;
                    case (int)CALLAZA_FolderPane.pgKHDPH:
                        clsRows = CALLAZA_p_Matrixes.Item("CALLAZA_MKH").CALLAZA_m_GetSelectedRows();
                        break;
                    case (int)CALLAZA_FolderPane.pgOSS:
                        clsRows = CALLAZA_p_Matrixes.Item("CALLAZA_MOSS").CALLAZA_m_GetSelectedRows();
                        break;
                }
                

                if (clsRows.Count > 0)
                {
                    DataTable dtSelected = new DataTable();
                    switch (CALLAZA_p_SboForm.PaneLevel)
                    {
                        case (int)CALLAZA_FolderPane.pgDPH:
                            dtSelected = CALLAZA_p_Matrixes.Item("CALLAZA_MDPH").CALLAZA_m_GetRecord(callaza_a_iRow);
                            break;
                        case (int)CALLAZA_FolderPane.pgSVDPH:
                            dtSelected = CALLAZA_p_Matrixes.Item("CALLAZA_MSV").CALLAZA_m_GetRecord(callaza_a_iRow);
                            break;
                        case (int)CALLAZA_FolderPane.pgKVDPH:
                            dtSelected = CALLAZA_p_Matrixes.Item("CALLAZA_MKV").CALLAZA_m_GetRecord(callaza_a_iRow);
                            break;
                        case (int)CALLAZA_FolderPane.pgKHDPH:
                            dtSelected = CALLAZA_p_Matrixes.Item("CALLAZA_MKH").CALLAZA_m_GetRecord(callaza_a_iRow);
                            break;
                        case (int)CALLAZA_FolderPane.pgOSS:
                            dtSelected = CALLAZA_p_Matrixes.Item("CALLAZA_MOSS").CALLAZA_m_GetRecord(callaza_a_iRow);
                            break;
                    }

                    // Frozen while the values are written, so the form redraws once.
                    CALLAZA_p_SboForm.Freeze(true);
                    foreach (DataColumn clmn in dtSelected.Columns)
                    {
                        switch (clmn.ColumnName)
                        {
                            case "Col0": break;
                            case "Col1": break;
                            case "SCol0": break;
                            case "SCol1": break;
                            case "KCol0": break;
                            case "KCol1": break;
                            case "KHCol0": break;
                            case "KHCol1": break;
                            case "OSSCol0": break;
                            case "OSSCol1": break;
                            default:
                                string sValue = dtSelected.Rows[0][clmn.ColumnName].ToString();
                                string sFieldId = callaza_a_htMapovanie[clmn.ColumnName].ToString();
                                
                                CALLAZA_p_Items.Item(sFieldId).CALLAZA_p_ValueConverted = sValue;

                                // The check reads whatever CSKVR holds when the HSKSP column is
                                // reached, so the row's own CSKVR value is used only if its column
                                // comes first in the record.
                                if (sFieldId == "CALLAZA_HSKSP")
                                {
                                    if (CALLAZA_p_Items.Item("CALLAZA_HSKSP").CALLAZA_p_SboItem.Visible && CALLAZA_p_Items.Item("CALLAZA_CSKVR").CALLAZA_p_ValueConverted == "A.2")
                                    {
                                        CALLAZA_m_SwitchItemEnable("CALLAZA_HSKSP", true);
                                    }
                                    else
                                    {
                                        CALLAZA_p_Items.Item("CALLAZA_HSKSP").CALLAZA_p_Value = "N";
                                        CALLAZA_m_SwitchItemEnable("CALLAZA_HSKSP", false);
                                    }
                                }

                                // Same ordering rule as above, applied to HSKONP and CSKVO with
                                // "C.1" or "C.2".
                                if (sFieldId == "CALLAZA_HSKONP")
                                {
                                    if (CALLAZA_p_Items.Item("CALLAZA_HSKONP").CALLAZA_p_SboItem.Visible && (CALLAZA_p_Items.Item("CALLAZA_CSKVO").CALLAZA_p_ValueConverted == "C.1" || CALLAZA_p_Items.Item("CALLAZA_CSKVO").CALLAZA_p_ValueConverted == "C.2"))
                                    {
                                        CALLAZA_m_SwitchItemEnable("CALLAZA_HSKONP", true);
                                    }
                                    else
                                    {
                                        CALLAZA_p_Items.Item("CALLAZA_HSKONP").CALLAZA_p_Value = "N";
                                        CALLAZA_m_SwitchItemEnable("CALLAZA_HSKONP", false);
                                    }
                                }

                                break;
                        }
                    }

                    CALLAZA_p_SboForm.Freeze(false);
                }
            }
            catch (Exception exp)
            {
                // Errors are shown with the form name and method name instead of being thrown.
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + "." + callaza_c_sTrace + ": " + exp.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Vymazanie poloziek
        /// </summary>
        /// <param name="callaza_a_sSelectNastavenie">Select nastavenia</param>
        /// <param name="callaza_a_sTemplate">Dana sablona</param>
        private void CALLAZA_m_VymazRiadku(ref string callaza_a_sSelectNastavenie, ref string callaza_a_sTemplate, string callaza_a_sItemSAB)
        {

            // Deletes every selected row of the active pane's matrix, keyed by the pane's second
            // column. The key is padded to 8 characters by the business layer before
            // CALLAZA_m_RecordDelete; e.g. a one-character code becomes an 8-character key. A
            // failed delete shows a message and the loop goes on.
            string sDS = "";

            try
            {
                ArrayList clsRows = new ArrayList();
                switch (CALLAZA_p_SboForm.PaneLevel)
                {
                    case (int)CALLAZA_FolderPane.pgDPH:
                        clsRows = CALLAZA_p_Matrixes.Item("CALLAZA_MDPH").CALLAZA_m_GetSelectedRows();
                        break;
                    case (int)CALLAZA_FolderPane.pgSVDPH:
                        clsRows = CALLAZA_p_Matrixes.Item("CALLAZA_MSV").CALLAZA_m_GetSelectedRows();
                        break;
                    case (int)CALLAZA_FolderPane.pgKVDPH:
                        clsRows = CALLAZA_p_Matrixes.Item("CALLAZA_MKV").CALLAZA_m_GetSelectedRows();
                        break;
                    case (int)CALLAZA_FolderPane.pgKHDPH:
                        clsRows = CALLAZA_p_Matrixes.Item("CALLAZA_MKH").CALLAZA_m_GetSelectedRows();
                        break;
                    case (int)CALLAZA_FolderPane.pgOSS:
                        clsRows = CALLAZA_p_Matrixes.Item("CALLAZA_MOSS").CALLAZA_m_GetSelectedRows();
                        break;
                }

                if (clsRows.Count > 0)
                {
                    DataTable dtSelected = new DataTable();
                    string sFieldDS = "";
                    switch (CALLAZA_p_SboForm.PaneLevel)
                    {
                        case (int)CALLAZA_FolderPane.pgDPH:
                            dtSelected = CALLAZA_p_Matrixes.Item("CALLAZA_MDPH").CALLAZA_m_GetRecords(clsRows);
                            sFieldDS = "Col1";
                            break;
                        case (int)CALLAZA_FolderPane.pgSVDPH:
                            dtSelected = CALLAZA_p_Matrixes.Item("CALLAZA_MSV").CALLAZA_m_GetRecords(clsRows);
                            sFieldDS = "SCol1";
                            break;
                        case (int)CALLAZA_FolderPane.pgKVDPH:
                            dtSelected = CALLAZA_p_Matrixes.Item("CALLAZA_MKV").CALLAZA_m_GetRecords(clsRows);
                            sFieldDS = "KCol1";
                            break;
                        case (int)CALLAZA_FolderPane.pgKHDPH:
                            dtSelected = CALLAZA_p_Matrixes.Item("CALLAZA_MKH").CALLAZA_m_GetRecords(clsRows);
                            sFieldDS = "KHCol1";
                            break;
                        case (int)CALLAZA_FolderPane.pgOSS:
                            dtSelected = CALLAZA_p_Matrixes.Item("CALLAZA_MOSS").CALLAZA_m_GetRecords(clsRows);
                            sFieldDS = "OSSCol1";
                            break;
                    }

                    foreach (DataRow drRow in dtSelected.Rows)
                    {
                        sDS = drRow[sFieldDS].ToString();
                        sDS = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(sDS, 8);
                        CALLAZA_RecordResult clsVysledok = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(callaza_i_sUserTableName, sDS);
                        if (clsVysledok.CALLAZA_p_IsError)
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsVysledok.CALLAZA_p_ErrorDescription, 1, "", "", "");
                        }
                    }                    

                    // Additive values are cleared so no leftovers reach the next insert, and the
                    // matrix is reloaded to show the remaining rows.
                    CALLAZA_p_AdditiveValues.Clear();
                    CALLAZA_m_RefreshMatrix(false, ref callaza_a_sSelectNastavenie, ref callaza_a_sTemplate, callaza_a_sItemSAB);
                }
            }
            catch (Exception exp)
            {
                throw (exp);
            }
        }

        /// <summary>
        /// Vlozenie noveho riadku
        /// </summary>
        /// <param name="callaza_a_sSelectNastavenie">Select nastavenia</param>
        /// <param name="callaza_a_sTemplate">Dana sablona</param>
        private void CALLAZA_m_InsertRiadku(ref string callaza_a_sSelectNastavenie, ref string callaza_a_sTemplate, string callaza_a_sItemSAB)
        {
            
            // Saves one row for the active pane. Checks in order: mandatory items (the active
            // template), a non-empty tax group, then whether a row for this template and tax group
            // already exists. Quotes are doubled before the values go into the lookup text.
            string sRecordId = "";

            string sSelect = "";
            string sErrMessage = "";

            int iResult;
            CALLAZA_RecordResult clsVysledok = null;
            try
            {
                string sItemKodDPH = "";
                switch (CALLAZA_p_SboForm.PaneLevel)
                {
                    case (int)CALLAZA_FolderPane.pgDPH:
                        sItemKodDPH = CALLAZA_p_Items.Item("CALLAZA_CDDS").CALLAZA_p_Value;
                        break;
                    case (int)CALLAZA_FolderPane.pgSVDPH:
                        sItemKodDPH = CALLAZA_p_Items.Item("CALLAZA_CSDS").CALLAZA_p_Value;
                        break;
                    case (int)CALLAZA_FolderPane.pgKVDPH:
                        sItemKodDPH = CALLAZA_p_Items.Item("CALLAZA_CKDS").CALLAZA_p_Value;
                        break;
                    case (int)CALLAZA_FolderPane.pgKHDPH:
                        sItemKodDPH = CALLAZA_p_Items.Item("CALLAZA_CKHDS").CALLAZA_p_Value;
                        break;
                    case (int)CALLAZA_FolderPane.pgOSS:
                        sItemKodDPH = CALLAZA_p_Items.Item("CALLAZA_COSSDS").CALLAZA_p_Value;
                        break;
                    default:
                        break;
                }
                if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out sErrMessage))
                {
                    if (CALLAZA_m_TestDanovejSkupiny(out sErrMessage, ref sItemKodDPH))
                    {

                        sSelect = callaza_i_sSelectExistujeNastavenie.Replace("callaza_parameter1", (callaza_a_sTemplate ?? "").Replace("'", "''"));
                        sSelect = sSelect.Replace("callaza_parameter2", (sItemKodDPH ?? "").Replace("'", "''"));

                        CALLAZA_DataSupply clsDataSupply;
                        clsDataSupply = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(sSelect);
                        iResult = 0;

                        //Ak sa nachadza dane nastavenie v DB, informuj uzivatela a daj mu moznost vyplnit
                        if (clsDataSupply.CALLAZA_p_Rows.Count == 1)
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_InsertRiadku_01");
                            string callaza_sNo, callaza_sYes;

                            // No + caption
                            callaza_sNo = callaza_i_sErrMsg.Substring(callaza_i_sErrMsg.LastIndexOf('%') + 1).Replace("#","&");
                            callaza_i_sErrMsg = callaza_i_sErrMsg.Substring(0, callaza_i_sErrMsg.LastIndexOf('%'));
                            // Yes + caption
                            callaza_sYes = callaza_i_sErrMsg.Substring(callaza_i_sErrMsg.LastIndexOf('%') + 1).Replace("#", "&");
                            callaza_i_sErrMsg = callaza_i_sErrMsg.Substring(0, callaza_i_sErrMsg.LastIndexOf('%'));
                            // The return value is 1 for Yes and 2 for No; 2 fails the iResult <= 1
                            // test below, so nothing is saved.
                            iResult = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, callaza_sYes, callaza_sNo, "");
                        }

                        //Ak hodnota iResult = 0 znamena, ze sa nenachadza take nastavenie, cize sa moze pridat
                        //Ak hodnota iResult = 1 znamena, ze uzivatel chce update na existujuceho nastavenia
                        if (iResult <= 1)
                        {
                            // Each pane writes its own set of user-table columns. The KV and KH
                            // panes reuse U_CALLAZA_SSKV and U_CALLAZA_SOKV for their row combos.
                            switch (CALLAZA_p_SboForm.PaneLevel)
                            {
                                case (int)CALLAZA_FolderPane.pgDPH:
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("DS", callaza_i_sUserTableName, "U_CALLAZA_DS", sItemKodDPH);
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("ZD", callaza_i_sUserTableName, "U_CALLAZA_ZD", CALLAZA_p_Items.Item("CALLAZA_CZD").CALLAZA_p_Value);
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("DAN", callaza_i_sUserTableName, "U_CALLAZA_DAN", CALLAZA_p_Items.Item("CALLAZA_CDAN").CALLAZA_p_Value);
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("ZD2", callaza_i_sUserTableName, "U_CALLAZA_ZD2", CALLAZA_p_Items.Item("CALLAZA_CZD2").CALLAZA_p_Value);
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("DAN2", callaza_i_sUserTableName, "U_CALLAZA_DAN2", CALLAZA_p_Items.Item("CALLAZA_CDAN2").CALLAZA_p_Value);
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("OZD", callaza_i_sUserTableName, "U_CALLAZA_OZD", CALLAZA_p_Items.Item("CALLAZA_COZD").CALLAZA_p_Value);
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("ODAN", callaza_i_sUserTableName, "U_CALLAZA_ODAN", CALLAZA_p_Items.Item("CALLAZA_CODAN").CALLAZA_p_Value);
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("ODN2", callaza_i_sUserTableName, "U_CALLAZA_ODN2", CALLAZA_p_Items.Item("CALLAZA_CODN2").CALLAZA_p_Value);
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("KP", callaza_i_sUserTableName, "U_CALLAZA_KP", CALLAZA_p_Items.Item("CALLAZA_CKP").CALLAZA_p_Value);
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("PZ", callaza_i_sUserTableName, "U_CALLAZA_PZ", CALLAZA_p_Items.Item("CALLAZA_HPZ").CALLAZA_p_Value);
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("DKDOK", callaza_i_sUserTableName, "U_CALLAZA_DKDOK", CALLAZA_p_Items.Item("CALLAZA_HDKDOK").CALLAZA_p_Value);
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("KPP", callaza_i_sUserTableName, "U_CALLAZA_KPP", CALLAZA_p_Items.Item("CALLAZA_CKPP").CALLAZA_p_Value);
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("VZF", callaza_i_sUserTableName, "U_CALLAZA_VZF", CALLAZA_p_Items.Item("CALLAZA_HVZF").CALLAZA_p_Value);
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("NC", callaza_i_sUserTableName, "U_CALLAZA_NC", CALLAZA_p_Items.Item("CALLAZA_HNC").CALLAZA_p_Value);
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("SAB", callaza_i_sUserTableName, "U_CALLAZA_SAB", CALLAZA_p_Items.Item("CALLAZA_CDSAB").CALLAZA_p_Value);
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("SPZ", callaza_i_sUserTableName, "U_CALLAZA_SPZ", CALLAZA_p_Items.Item("CALLAZA_CSPZ").CALLAZA_p_Value);
                                    break;
                                case (int)CALLAZA_FolderPane.pgSVDPH:
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("SAB", callaza_i_sUserTableName, "U_CALLAZA_SAB", CALLAZA_p_Items.Item("CALLAZA_CSSAB").CALLAZA_p_Value);
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("DS", callaza_i_sUserTableName, "U_CALLAZA_DS", sItemKodDPH);
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("DSL", callaza_i_sUserTableName, "U_CALLAZA_DSL", CALLAZA_p_Items.Item("CALLAZA_HDSL").CALLAZA_p_Value);
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("POM", callaza_i_sUserTableName, "U_CALLAZA_POM", CALLAZA_p_Items.Item("CALLAZA_HPOM").CALLAZA_p_Value);
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("VZF", callaza_i_sUserTableName, "U_CALLAZA_VZF", CALLAZA_p_Items.Item("CALLAZA_HSVZF").CALLAZA_p_Value);
                                    break;
                                case (int)CALLAZA_FolderPane.pgKVDPH:
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("SAB", callaza_i_sUserTableName, "U_CALLAZA_SAB", CALLAZA_p_Items.Item("CALLAZA_CKSAB").CALLAZA_p_Value);
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("DS", callaza_i_sUserTableName, "U_CALLAZA_DS", sItemKodDPH);
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("DSL", callaza_i_sUserTableName, "U_CALLAZA_SSKV", CALLAZA_p_Items.Item("CALLAZA_CSKVR").CALLAZA_p_Value);
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("POM", callaza_i_sUserTableName, "U_CALLAZA_SOKV", CALLAZA_p_Items.Item("CALLAZA_CSKVO").CALLAZA_p_Value);
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("SKSP", callaza_i_sUserTableName, "U_CALLAZA_SP", CALLAZA_p_Items.Item("CALLAZA_HSKSP").CALLAZA_p_Value);
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("SKONP", callaza_i_sUserTableName, "U_CALLAZA_ONP", CALLAZA_p_Items.Item("CALLAZA_HSKONP").CALLAZA_p_Value);
                                    break;
                                case (int)CALLAZA_FolderPane.pgKHDPH:
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("SAB", callaza_i_sUserTableName, "U_CALLAZA_SAB", CALLAZA_p_Items.Item("CALLAZA_CKHSAB").CALLAZA_p_Value);
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("DS", callaza_i_sUserTableName, "U_CALLAZA_DS", sItemKodDPH);
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("DSL", callaza_i_sUserTableName, "U_CALLAZA_SSKV", CALLAZA_p_Items.Item("CALLAZA_CKHSBL").CALLAZA_p_Value);
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("POM", callaza_i_sUserTableName, "U_CALLAZA_SOKV", CALLAZA_p_Items.Item("CALLAZA_CKHSPL").CALLAZA_p_Value);
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("TS", callaza_i_sUserTableName, "U_CALLAZA_TS", CALLAZA_p_Items.Item("CALLAZA_CKHTS").CALLAZA_p_Value);
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("KPP", callaza_i_sUserTableName, "U_CALLAZA_KPP", CALLAZA_p_Items.Item("CALLAZA_CKHKPP").CALLAZA_p_Value);
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("KRP", callaza_i_sUserTableName, "U_CALLAZA_KRP", CALLAZA_p_Items.Item("CALLAZA_CKHKRP").CALLAZA_p_Value);
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("P44", callaza_i_sUserTableName, "U_CALLAZA_P44", CALLAZA_p_Items.Item("CALLAZA_CKH44").CALLAZA_p_Value);
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("PON", callaza_i_sUserTableName, "U_CALLAZA_PON", CALLAZA_p_Items.Item("CALLAZA_HKHPN").CALLAZA_p_Value);
                                    break;
                                case (int)CALLAZA_FolderPane.pgOSS:
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("SAB", callaza_i_sUserTableName, "U_CALLAZA_SAB", CALLAZA_p_Items.Item("CALLAZA_COSSSA").CALLAZA_p_Value);
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("DS", callaza_i_sUserTableName, "U_CALLAZA_DS", sItemKodDPH);
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S", callaza_i_sUserTableName, "U_CALLAZA_STAT", CALLAZA_p_Items.Item("CALLAZA_COSSS").CALLAZA_p_Value);
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("SD", callaza_i_sUserTableName, "U_CALLAZA_STATD", CALLAZA_p_Items.Item("CALLAZA_COSSSD").CALLAZA_p_Value);
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("TSA", callaza_i_sUserTableName, "U_CALLAZA_TSA", CALLAZA_p_Items.Item("CALLAZA_COSSTS").CALLAZA_p_Value);
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("TDO", callaza_i_sUserTableName, "U_CALLAZA_TDO", CALLAZA_p_Items.Item("CALLAZA_COSSTD").CALLAZA_p_Value);
                                    break;
                            }

                            // 0 inserts a new record and returns its id in sRecordId; 1 updates
                            // the record whose ID came from the lookup row. Both pass the changed
                            // items and the additive values.
                            switch (iResult)
                            {
                                //Ak sa jedna o pridanie noveho udaja, tak sa pouzije insert
                                case 0:
                                    clsVysledok = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordInsert(callaza_i_sUserTableName, out sRecordId, CALLAZA_p_ItemsChanged, CALLAZA_p_AdditiveValues);
                                    break;
                                //Ak sa jedna o modifikaciu udaja, potom sa pouzije funkcia update poloziek pre danu tabulku
                                case 1:
                                    sRecordId = clsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns["ID"].CALLAZA_p_Value;
                                    clsVysledok = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, sRecordId, CALLAZA_p_ItemsChanged, CALLAZA_p_AdditiveValues);
                                    break;
                            }
                            // Cleared right after the save so the next insert or delete starts
                            // empty.
                            CALLAZA_p_AdditiveValues.Clear();

                            if (!clsVysledok.CALLAZA_p_IsError)
                            {
                                CALLAZA_m_RefreshMatrix(false, ref callaza_a_sSelectNastavenie, ref callaza_a_sTemplate, callaza_a_sItemSAB);
                            }
                            else
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsVysledok.CALLAZA_p_ErrorDescription, 1, "", "", "");
                            }

                        }
                    }
                    else
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sErrMessage, 1, "", "", "");
                    }
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sErrMessage, 1, "", "", "");
                }
            }
            catch (Exception exp)
            {
                throw (exp);
            }
        }

        /// <summary>
        /// Funkcia na testovanie poloziek na kontrolu z hladiska povinnosti vyplnenie 
        /// </summary>
        /// <param name="callaza_a_sErrMessage"></param>
        /// <param name="callaza_a_sItemKodDPH"></param>        
        /// <returns></returns>
        private bool CALLAZA_m_TestDanovejSkupiny(out string callaza_a_sErrMessage, ref string callaza_a_sItemKodDPH)
        {
            // Fails only when the tax group value is empty, and shows its own message. The out
            // message is always empty, so the caller's message box has no text of its own.
            callaza_a_sErrMessage = "";
            bool bResult = true;

            if (callaza_a_sItemKodDPH == "")
            {
                bResult = false;
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_TestDanovejSkupiny_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
            }

            return bResult;
        }

        /// <summary>
        /// Pomocna funkcia zabezpecujuca nastavenie dat na DPH formulari
        /// </summary>
        private void CALLAZA_m_HandleCDSAB()
        {
            // Resets the DPH pane for the chosen template. The template list must hold a row with
            // this code, because drZoz[0] is read without a count check. Stat picks the enabled
            // fields, the column-count values pick the queries behind the column combos, and the
            // edit items are cleared last.
            callaza_i_sTemplateDPH = CALLAZA_p_Items.Item("CALLAZA_CDSAB").CALLAZA_p_Value;
            DataRow[] drZoz = callaza_i_dtZoznamSablon.Select("Kod='" + CALLAZA_p_Items.Item("CALLAZA_CDSAB").CALLAZA_p_Value + "'");

            string Stat = drZoz[0]["Stat"].ToString();
            // "CZ" and "PL" share the second-base layout. "CZ" also enables the code-date pair and
            // stamps today's date, and picks CSPZ by description; "PL" disables those and hides
            // both template labels.
            if (Stat == "CZ" || Stat == "PL")
            {
                CALLAZA_m_SwitchItemEnable("CALLAZA_CZD2", true);
                CALLAZA_m_SwitchItemEnable("CALLAZA_COZD", false);
                CALLAZA_m_SwitchItemEnable("CALLAZA_CODAN", false);
                CALLAZA_m_SwitchItemEnable("CALLAZA_CODN2", false);
                CALLAZA_m_SwitchItemEnable("CALLAZA_HPZ", false);

                if (Stat == "CZ")
                {
                    CALLAZA_m_SwitchItemEnable("CALLAZA_CKPP", true);
                    CALLAZA_m_SwitchItemEnable("CALLAZA_EKPPD", true);
                    CALLAZA_p_Items.Item("CALLAZA_EKPPD").CALLAZA_p_Value = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSAP();
                    CALLAZA_p_Items.Item("CALLAZA_LSABKH").CALLAZA_p_SboItem.Visible = true;

                    string sDescription = CALLAZA_p_Items.Item("CALLAZA_CDSAB").CALLAZA_p_SboComboBox.Selected.Description;
                    // Selects the CSABKV entry whose value equals the DPH combo's description.
                    CALLAZA_p_Items.Item("CALLAZA_CSABKV").CALLAZA_p_SboComboBox.Select(sDescription, BoSearchKey.psk_ByValue);

                    string callaza_loc_sItemDphSab = CALLAZA_p_Items.Item("CALLAZA_CDSAB").CALLAZA_p_ComboDescription;
                    // The three listed descriptions disable CSPZ; any other CZ template enables
                    // it.
                    if (callaza_loc_sItemDphSab == "dph2013cz_1" || callaza_loc_sItemDphSab == "dph2011cz_1" || callaza_loc_sItemDphSab == "dph2010cz_1")
                    {
                        CALLAZA_m_SwitchItemEnable("CALLAZA_CSPZ", false);
                    }
                    else
                    {
                        CALLAZA_m_SwitchItemEnable("CALLAZA_CSPZ", true);
                    }
                }
                else
                {
                    CALLAZA_m_SwitchItemEnable("CALLAZA_CKPP", false);
                    CALLAZA_m_SwitchItemEnable("CALLAZA_EKPPD", false);
                    CALLAZA_p_Items.Item("CALLAZA_LSABKH").CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_p_Items.Item("CALLAZA_CSABKV").CALLAZA_p_SboItem.Visible = false;

                    CALLAZA_m_SwitchItemEnable("CALLAZA_CSPZ", false);
                }
                CALLAZA_p_Items.Item("CALLAZA_LSABKV").CALLAZA_p_SboItem.Visible = false;
                CALLAZA_m_SwitchItemEnable("CALLAZA_HNC", false);
            }
            else
            {
                // Any Stat other than "CZ" or "PL" gets the opposite layout: O-fields and HPZ
                // enabled, CKPP and the date disabled, CSABKV shown.
                CALLAZA_m_SwitchItemEnable("CALLAZA_CZD2", false);
                CALLAZA_m_SwitchItemEnable("CALLAZA_COZD", true);
                CALLAZA_m_SwitchItemEnable("CALLAZA_CODAN", true);
                CALLAZA_m_SwitchItemEnable("CALLAZA_CODN2", true);
                CALLAZA_m_SwitchItemEnable("CALLAZA_HPZ", true);
                CALLAZA_m_SwitchItemEnable("CALLAZA_HPOM", false);
                CALLAZA_m_SwitchItemEnable("CALLAZA_CKPP", false);
                CALLAZA_m_SwitchItemEnable("CALLAZA_EKPPD", false);
                CALLAZA_p_Items.Item("CALLAZA_LSABKV").CALLAZA_p_SboItem.Visible = true;
                CALLAZA_p_Items.Item("CALLAZA_CSABKV").CALLAZA_p_SboItem.Visible = true;

                string sDescription = CALLAZA_p_Items.Item("CALLAZA_CDSAB").CALLAZA_p_SboComboBox.Selected.Description;
                CALLAZA_p_Items.Item("CALLAZA_CSABKV").CALLAZA_p_SboComboBox.Select(sDescription, BoSearchKey.psk_ByValue);

                CALLAZA_p_Items.Item("CALLAZA_LSABKH").CALLAZA_p_SboItem.Visible = false;
                CALLAZA_m_SwitchItemEnable("CALLAZA_CSPZ", false);
            }

            // int.Parse needs the column to hold an integer string. A value above zero loads
            // column choices for this template; zero or less loads them by Stat. For example,
            // KolonkyZakl 0 with Stat "SK" runs the Stat query with "SK".
            int iKolonkyZakl = int.Parse(drZoz[0]["KolonkyZakl"].ToString());
            string sSelect = "";
            string sSelectDan = "";
            
            if (iKolonkyZakl > 0)
            {
                // The whole token "callaza_parameter" is replaced here, not "callaza_parameter1".
                sSelect = callaza_i_sSelectKolonkyZakladPodlaSablony.Replace("callaza_parameter", CALLAZA_p_Items.Item("CALLAZA_CDSAB").CALLAZA_p_Value);
            }
            else
            {
                sSelect = callaza_i_sSelectKolonkyZakladPodlaKrajiny.Replace("callaza_parameter", Stat);
            }

            CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.Item("CALLAZA_CZD").CALLAZA_p_SboComboBox, sSelect, true);
            CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.Item("CALLAZA_CZD2").CALLAZA_p_SboComboBox, sSelect, true);
            CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.Item("CALLAZA_COZD").CALLAZA_p_SboComboBox, sSelect, true);

            // Same rule for the tax column combos, using KolonkyDan.
            int iKolonkyDan = int.Parse(drZoz[0]["KolonkyDan"].ToString());
            if (iKolonkyDan > 0)
            {
                sSelectDan = callaza_i_sSelectKolonkyDanPodlaSablony.Replace("callaza_parameter", CALLAZA_p_Items.Item("CALLAZA_CDSAB").CALLAZA_p_Value);
            }
            else
            {
                sSelectDan = callaza_i_sSelectKolonkyDanPodlaKrajiny.Replace("callaza_parameter", Stat);
            }

            CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.Item("CALLAZA_CDAN").CALLAZA_p_SboComboBox, sSelectDan, true);
            CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.Item("CALLAZA_CDAN2").CALLAZA_p_SboComboBox, sSelectDan, true);
            CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.Item("CALLAZA_CODAN").CALLAZA_p_SboComboBox, sSelectDan, true);
            CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.Item("CALLAZA_CODN2").CALLAZA_p_SboComboBox, sSelectDan, true);
            // Picks "1" in CKP before clearing; the clearing routine skips CKP, so this value
            // stays.
            CALLAZA_p_Items.Item("CALLAZA_CKP").CALLAZA_p_SboComboBox.Select("1", BoSearchKey.psk_ByValue);

            CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.Item("CALLAZA_CSPZ").CALLAZA_p_SboComboBox, callaza_i_sSelectCZKolonkySumarPreZaklad, true);            

            CALLAZA_m_VyprazdneniePoloziek(ref callaza_i_htMapovanieDPH);
        }

        /// <summary>
        /// Pomocna funkcia zabezpecujuca nastavenie dat na SVDPH formulari
        /// </summary>
        private void CALLAZA_m_HandleCSSAB()
        {
            // HPOM is enabled only for Stat "CZ"; the SVDPH items are then cleared. As with DPH,
            // the template list must contain the code.
            callaza_i_sTemplateSVDPH = CALLAZA_p_Items.Item("CALLAZA_CSSAB").CALLAZA_p_Value;
            DataRow[] drZoz = callaza_i_dtZoznamSablon.Select("Kod='" + CALLAZA_p_Items.Item("CALLAZA_CSSAB").CALLAZA_p_Value + "'");

            string Stat = drZoz[0]["Stat"].ToString();
            if (Stat == "CZ")
            {
                CALLAZA_m_SwitchItemEnable("CALLAZA_HPOM", true);
            }
            else
            {
                CALLAZA_m_SwitchItemEnable("CALLAZA_HPOM", false);
            }

            CALLAZA_m_VyprazdneniePoloziek(ref callaza_i_htMapovanieSVDPH);
        }

        /// <summary>
        /// Pomocna funkcia zabezpecujuca nastavenie dat na KVDPH formulari
        /// </summary>
        private void CALLAZA_m_HandleCKSAB()
        {
            // Fills the two row combos for the chosen KV template when KolonkyKV is above zero,
            // using both the template and the message language; otherwise they keep their earlier
            // choices. The items are cleared, then the checkboxes are set by template code.
            callaza_i_sTemplateKVDPH = CALLAZA_p_Items.Item("CALLAZA_CKSAB").CALLAZA_p_Value;
            DataRow[] drZoz = callaza_i_dtZoznamSablon.Select("Kod='" + CALLAZA_p_Items.Item("CALLAZA_CKSAB").CALLAZA_p_Value + "'");

            string Stat = drZoz[0]["Stat"].ToString();
            int iKolonkyKV = int.Parse(drZoz[0]["KolonkyKV"].ToString());
            string sSelectKV = "";
            if (iKolonkyKV > 0)
            {
                sSelectKV = callaza_i_sSelectKolonkyKVPodlaSablony.Replace("callaza_parameter", CALLAZA_p_Items.Item("CALLAZA_CKSAB").CALLAZA_p_Value);
                sSelectKV = sSelectKV.Replace("callaza_jazyk", CALLAZA_Lang.CALLAZA_p_MessagesLng);
                CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.Item("CALLAZA_CSKVR").CALLAZA_p_SboComboBox, sSelectKV, true);
                CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.Item("CALLAZA_CSKVO").CALLAZA_p_SboComboBox, sSelectKV, true);
            }

            CALLAZA_m_VyprazdneniePoloziek(ref callaza_i_htMapovanieKVDPH);

            // Templates "42" and "47" hide HSKSP and force "N"; any other template shows it
            // disabled until CSKVR holds "A.2".
            switch (callaza_i_sTemplateKVDPH)
            {
                case "42":
                case "47":
                    CALLAZA_p_Items.Item("CALLAZA_HSKSP").CALLAZA_p_Value = "N";
                    CALLAZA_p_Items.Item("CALLAZA_HSKSP").CALLAZA_p_SboItem.Visible = false;
                    break;
                default:
                    CALLAZA_p_Items.Item("CALLAZA_HSKSP").CALLAZA_p_SboItem.Visible = true;
                    CALLAZA_m_SwitchItemEnable("CALLAZA_HSKSP", false);
                    break;
            }

            // HSKONP is hidden and set to "N" for "42", "47" and "50"; other templates show it
            // disabled until CSKVO holds "C.1" or "C.2".
            switch (callaza_i_sTemplateKVDPH)
            {
                case "42":
                case "47":
                case "50":
                    CALLAZA_p_Items.Item("CALLAZA_HSKONP").CALLAZA_p_Value = "N";
                    CALLAZA_p_Items.Item("CALLAZA_HSKONP").CALLAZA_p_SboItem.Visible = false;
                    break;
                default:
                    CALLAZA_p_Items.Item("CALLAZA_HSKONP").CALLAZA_p_SboItem.Visible = true;
                    CALLAZA_m_SwitchItemEnable("CALLAZA_HSKONP", false);
                    break;
            }
        }

        /// <summary>
        /// Pomocna funkcia zabezpecujuca nastavenie dat na KHDPH formulari
        /// </summary>
        private void CALLAZA_m_HandleCKHSAB()
        {
            // KH version of the KV handler: when KolonkyKH is above zero, CKHSBL and CKHSPL get
            // the template's row choices in the message language; the KH items are then cleared.
            callaza_i_sTemplateKHDPH = CALLAZA_p_Items.Item("CALLAZA_CKHSAB").CALLAZA_p_Value;
            DataRow[] drZoz = callaza_i_dtZoznamSablon.Select("Kod='" + CALLAZA_p_Items.Item("CALLAZA_CKHSAB").CALLAZA_p_Value + "'");

            string Stat = drZoz[0]["Stat"].ToString();
            int iKolonkyKH = int.Parse(drZoz[0]["KolonkyKH"].ToString());
            string sSelectKH = "";
            if (iKolonkyKH > 0)
            {
                sSelectKH = callaza_i_sSelectKolonkyKHPodlaSablony.Replace("callaza_parameter", CALLAZA_p_Items.Item("CALLAZA_CKHSAB").CALLAZA_p_Value);
                sSelectKH = sSelectKH.Replace("callaza_jazyk", CALLAZA_Lang.CALLAZA_p_MessagesLng);
                CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.Item("CALLAZA_CKHSBL").CALLAZA_p_SboComboBox, sSelectKH, true);
                CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.Item("CALLAZA_CKHSPL").CALLAZA_p_SboComboBox, sSelectKH, true);
            }

            CALLAZA_m_VyprazdneniePoloziek(ref callaza_i_htMapovanieKHDPH);
        }

        /// <summary>
        /// Metoda zabezpecujuca test, ci je vyplnena polozka so sablonou
        /// </summary>
        /// <param name="callaza_a_sErrMessage">Chybova hlaska</param>
        /// <returns>True / False - Sablona je / nie je vyplnena</returns>
        private bool CALLAZA_m_TestCSAB(out string callaza_a_sErrMessage, ref string callaza_a_sItemSAB)
        {
            // Fails only when the named template combo is empty, showing the message itself; the
            // out text is always empty.
            bool bResult = true;
            callaza_a_sErrMessage = string.Empty;

            if (CALLAZA_p_Items.Item(callaza_a_sItemSAB).CALLAZA_p_Value == "")
            {
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_TestDanovejSkupiny_02"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Pomocna funkcia na kopirovanie nastavenia sablony do inej sablony
        /// </summary>
        private void CALLAZA_m_KopirujNastavenie(string callaza_a_sTemplateIn, string callaza_a_sItemTemplateOut)
        {
            // Makes the target combo mandatory for this check only, and the finally block removes
            // the flag on every path. The copy needs all mandatory items filled and a target that
            // differs from the source.
            try
            {
                CALLAZA_p_Items.Item(callaza_a_sItemTemplateOut).CALLAZA_p_Mandatory = true;

                CALLAZA_m_ModeUpdate();
                if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_i_sErrMsg))
                {
                    if (callaza_a_sTemplateIn != CALLAZA_p_Items.Item(callaza_a_sItemTemplateOut).CALLAZA_p_ValueConverted)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KopirujNastavenie_01");
                        // %par1% becomes the target's description, and the captions are then cut
                        // off the message the same way as in the insert routine.
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", CALLAZA_p_Items.Item(callaza_a_sItemTemplateOut).CALLAZA_p_ComboDescription);
                        
                        string callaza_sNo, callaza_sYes;
                        // No + caption
                        callaza_sNo = callaza_i_sErrMsg.Substring(callaza_i_sErrMsg.LastIndexOf('%') + 1).Replace("#", "&");
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Substring(0, callaza_i_sErrMsg.LastIndexOf('%'));
                        // Yes + caption
                        callaza_sYes = callaza_i_sErrMsg.Substring(callaza_i_sErrMsg.LastIndexOf('%') + 1).Replace("#", "&");
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Substring(0, callaza_i_sErrMsg.LastIndexOf('%'));

                        // Only Yes (1) runs the copy. The stored procedure name is built as "sp_"
                        // + prefix + add-on code + "_DPH_KopirujNDS", with the source code and
                        // then the target code as parameters.
                        if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, callaza_sYes, callaza_sNo, "") == 1)
                        {
                            ArrayList callaza_i_myArrList = new ArrayList();
                            callaza_i_myArrList.Add(callaza_a_sTemplateIn);
                            callaza_i_myArrList.Add(CALLAZA_p_Items.Item(callaza_a_sItemTemplateOut).CALLAZA_p_ValueConverted);

                            CALLAZA_ResultSP clsResultSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DPH_KopirujNDS", callaza_i_myArrList);
                            if (clsResultSP.CALLAZA_p_IsError)
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsResultSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
                            }
                        }

                    }
                    else
                    {
                        // Source and target are the same template, so the user gets a message and
                        // nothing is copied.
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KopirujNastavenie_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (Exception exp)
            {
                throw (exp);
            }
            finally
            {
                CALLAZA_p_Items.Item(callaza_a_sItemTemplateOut).CALLAZA_p_Mandatory = false;
            }
        }

        /// <summary>
        /// Pomocna funkcia zabezpecujuca doplnenie poloziek s kodmi plnenia
        /// </summary>
        private void CALLAZA_m_HandleEKPPD(string callaza_a_sItem)
        {
            // Fills a code combo for a date. CALLAZA_CKPP uses the date typed in CALLAZA_EKPPD;
            // any other item uses the current date. An empty date becomes SQL NULL; any other
            // value is quoted with inner quotes doubled, e.g. O'x becomes 'O''x'.
            try
            {
                string sDatum;

                if (callaza_a_sItem == "CALLAZA_CKPP")
                {
                    sDatum = CALLAZA_p_Items.Item("CALLAZA_EKPPD").CALLAZA_p_ValueConverted;
                } else
                {
                    sDatum = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
                }

                string sSelectKodPredmetuPlnenia = callaza_i_sSelectKodPredmetuPlnenia.Replace("callaza_parameter1", (sDatum == "" ? "NULL" : ("'" + (sDatum ?? "").Replace("'", "''") + "'")));
                CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.Item(callaza_a_sItem).CALLAZA_p_SboComboBox, sSelectKodPredmetuPlnenia, true);
            }
            catch (Exception exp)
            {
                // Errors are shown with the method name and not thrown, so a failed fill leaves
                // the combo as it was.
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_HandleEKPPD: " + exp.Message, 1, "", "", "");
            }
        }
        /// <summary>
        /// Pomocna funkcia zabezpecujuca nastavenie dat na OSS formulari
        /// </summary>
        private void CALLAZA_m_HandleCOSSSA()
        {
            // OSS needs no per-template combos: the template is stored and the OSS items are
            // cleared, with COSSSD refilled from the VNIC query.
            callaza_i_sTemplateOSS = CALLAZA_p_Items.Item("CALLAZA_COSSSA").CALLAZA_p_Value;

            CALLAZA_m_VyprazdneniePoloziek(ref callaza_i_htMapovanieOSS);
        }
        #endregion
    }
}
