/*
 * Maintains, per report template, how tax groups map onto report columns, using five panes of one
 * SAPbouiCOM form and one user table, CALLAZA_VNDS. The constructor loads 23 SQL texts by index
 * from the form's XML query file and builds one hashtable per pane that links each matrix column
 * to the edit item it fills. The form-load step then fills the combos, restores each pane's saved
 * template and hides panes whose module checks fail. Picking a template may run a module
 * permission check, adjusts items and combo lists for it and reloads that pane's matrix, while the
 * Add, Remove and copy buttons write to the user table or run a stored procedure.
 * CALLAZA_p_SboForm.PaneLevel is the shared state that decides which matrix, tax-group combo and
 * ID column every helper works on, and the previous combo value is carried from the before-action
 * handler to the after-action one in a field.
 */
using CALLAZA.Base;
using CALLAZA.Base.Record;
using SAPbouiCOM;
using System;
using System.Collections;
using System.Data;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Derives from CALLAZA_Form, whose CALLAZA_p_Items, CALLAZA_p_Matrixes,
    /// CALLAZA_p_AdditiveValues and CALLAZA_p_FormDataProcess members carry all item access and
    /// record writes here. Each overridden event handler does its own work and then calls the base
    /// handler. The one exception is the combo-select BeforeActionFALSE handler, which skips the
    /// base call when it has cancelled the event. The ITEM_PRESSED BeforeActionTRUE handler also
    /// guards its base call, but its BubbleEvent is never cleared.
    /// </summary>
    public class CALLAZA_FDNSDPH : CALLAZA.Base.Form.CALLAZA_Form
    {
        #region Declarations

        #region Private - DataTables

        /// <summary>
        /// Template list read once in CALLAZA_m_LoadForm with query index 4 and then looked up by
        /// its Kod column. The handlers read its Stat, U_CALLAZA_MENA, Tlacovka, KolonkyZakl,
        /// KolonkyDan, KolonkyKV and KolonkyKH columns. It stays null until CALLAZA_m_LoadForm
        /// assigns it, so every template handler depends on the form load having run first.
        /// </summary>
        private System.Data.DataTable callaza_i_dtZoznamSablon;

        #endregion Private - DataTables

        #region Private - Classes

        /// <summary>
        /// Kept in its own field so that the two properties below can reach the add-on, and through
        /// it the business object, independently of the base class.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;

        #endregion Private - Classes

        #region Private - Strings

        /// <summary>
        /// Every record insert, update and delete in this form targets this user table. Each
        /// additive value is also registered against it, so a change here moves all writes at once.
        /// </summary>
        private string callaza_i_sUserTableName = "CALLAZA_VNDS";
        /// <summary>
        /// Current code of the DPH template. It is passed by ref to CALLAZA_m_RefreshMatrix, which
        /// substitutes it into the settings query. When the module check refuses a new selection,
        /// it is set back to the previous value held in callaza_i_sSablonaOld.
        /// </summary>
        private string callaza_i_sTemplateDPH = "";
        /// <summary>
        /// Set only by the CALLAZA_CSAB2 combo handler. That handler runs the same currency and
        /// module check as for CALLAZA_CDSAB, but it neither refreshes a matrix nor switches items.
        /// </summary>
        private string callaza_i_sTemplateDPH2 = "";
        /// <summary>
        /// Templates for panes 2 to 5. Each one travels by ref together with its pane's settings
        /// query whenever that pane's matrix is refreshed, or a row is added to or removed from it.
        /// </summary>
        private string callaza_i_sTemplateSVDPH = "";
        private string callaza_i_sTemplateKVDPH = "";
        private string callaza_i_sTemplateKHDPH = "";
        /// <summary>
        /// Unlike the other template fields, this one is copied from CALLAZA_COSSSA without any
        /// currency or module check.
        /// </summary>
        private string callaza_i_sTemplateOSS = "";

        /// <summary>
        /// Shared scratch text for messages. CALLAZA_m_TestMandatoryItems writes into it through an
        /// out parameter, and CALLAZA_m_InsertRiadku and CALLAZA_m_KopirujNastavenie cut button
        /// captions off its end before showing the rest.
        /// </summary>
        private string callaza_i_sErrMsg = "";

        #endregion Private - Strings

        #region Private - Hashtables

        /// <summary>
        /// Each table maps a matrix column UID (key) to the form item UID (value) that shows that
        /// column's value. CALLAZA_m_NacitanieHodnotRiadku uses it to copy a double-clicked row
        /// into the items, and CALLAZA_m_VyprazdneniePoloziek uses it to blank those items.
        /// Example: a DPH row whose Col3 holds a value puts that value into CALLAZA_CZD.
        /// </summary>
        private System.Collections.Hashtable callaza_i_htMapovanieDPH = new System.Collections.Hashtable();
        /// <summary>
        /// The other tables use the column prefixes SCol, KCol, KHCol and OSSCol. These prefixes
        /// match the ID column names that CALLAZA_m_VymazRiadku reads per pane and the
        /// Col0/Col1-style columns that CALLAZA_m_NacitanieHodnotRiadku skips.
        /// </summary>
        private System.Collections.Hashtable callaza_i_htMapovanieSVDPH = new System.Collections.Hashtable();
        private System.Collections.Hashtable callaza_i_htMapovanieKVDPH = new System.Collections.Hashtable();
        private System.Collections.Hashtable callaza_i_htMapovanieKHDPH = new System.Collections.Hashtable();
        private System.Collections.Hashtable callaza_i_htMapovanieOSS = new System.Collections.Hashtable();

        #endregion Private - Hashtables

        #region Private - Others

        /// <summary>
        /// Value of a template combo captured in the combo-select BeforeActionTRUE handler just
        /// before the selection changes. The BeforeActionFALSE handler uses it to roll the combo
        /// and its template field back when the module check fails, and then blanks it.
        /// </summary>
        private string callaza_i_sSablonaOld = "";
        /// <summary>
        /// Value of CALLAZA_CKH44 captured before a selection. It is written back when the
        /// BeforeActionFALSE handler rejects the value "P" while the KH template is "46".
        /// </summary>
        private string callaza_i_sKH44Old = "";
        /// <summary>
        /// SQL texts loaded by CALLAZA_m_SettingFormSelects. Several contain the placeholders
        /// callaza_parameter1, callaza_parameter2, callaza_parameter or callaza_jazyk, which are
        /// replaced with template codes, tax groups, countries, dates or the message language just
        /// before the query runs. Most replacements go into a local copy, but a few are written
        /// back into the field itself.
        /// </summary>
        private string callaza_i_sSelectNastavenieDPH = "";
        private string callaza_i_sSelectExistujeNastavenie = "";
        private string callaza_i_sSelectNastaveneSablony = "";
        private string callaza_i_sSelectZoznamSablon = "";
        private string callaza_i_sSelectKolonkyZakladPodlaSablony = "";
        private string callaza_i_sSelectKolonkyDanPodlaSablony = "";
        private string callaza_i_sSelectKolonkyZakladPodlaKrajiny = "";
        private string callaza_i_sSelectKolonkyDanPodlaKrajiny = "";
        private string callaza_i_sSelectKolonkyKVPodlaSablony = "";
        private string callaza_i_sSelectNastavenieSVDPH = "";
        private string callaza_i_sSelectNastavenieKVDPH = "";
        private string callaza_i_sSelectDanoveSkupiny = "";
        private string callaza_i_sSelectKodPredmetuPlnenia = "";
        private string callaza_i_sSelectKolonkyKHPodlaSablony = "";
        private string callaza_i_sSelectNastavenieKHDPH = "";
        private string callaza_i_sSelectCZKolonkySumarPreZaklad = "";
        private string callaza_i_sSelectNastavenieOSS = "";
        private string callaza_i_sSelectOSSTypSadzbyCZ = "";
        private string callaza_i_sSelectOSSTypSadzbySK = "";
        private string callaza_i_sSelectOSSDanoveSkupiny = "";
        private string callaza_i_sSelectSelectVNIC = "";
        private string callaza_i_sSelectOSSTypDodaniaCZ = "";
        private string callaza_i_sSelectOSSTypDodaniaSK = "";

        #endregion Private - Others

        #endregion Declarations

        #region Constructors

        /// <summary>
        /// Konstruktor třídy
        /// </summary>
        /// <param name="callaza_a_clsAddOn">Třída addonu</param>
        /// <param name="callaza_a_sFormName">Název formuláře</param>
        /// <param name="callaza_a_ParentObject">Parent objekt předka (Hlavní okno addonu)</param>
        public CALLAZA_FDNSDPH(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Must be assigned before CALLAZA_m_SettingFormSelects runs, because
            // CALLAZA_p_Bussiness reads the business object through this field. Without this
            // assignment, the first query load would dereference null.
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Query texts are loaded after the base constructor has run, which is where
            // CALLAZA_p_SqlSourceFileName is expected to be available.
            this.CALLAZA_m_SettingFormSelects();

            #region Mapovanie - DPH

            // Hashtable.Add throws on a duplicate key, so each column may appear only once.
            // CALLAZA_m_NacitanieHodnotRiadku looks up every matrix column except the Col0/Col1
            // pair in this table. A column that the DPH settings query returns without an entry
            // here makes that lookup fail, and the row load ends in its catch message.
            this.callaza_i_htMapovanieDPH.Add("Col2", "CALLAZA_CDDS"); // Daňová skupina
            this.callaza_i_htMapovanieDPH.Add("Col3", "CALLAZA_CZD"); // Základové kódy pro daň na výstupu
            this.callaza_i_htMapovanieDPH.Add("Col4", "CALLAZA_CDAN"); // Daně na výstupu
            this.callaza_i_htMapovanieDPH.Add("Col12", "CALLAZA_CZD2"); // Řetězení ZP a Výpočet daně
            this.callaza_i_htMapovanieDPH.Add("Col5", "CALLAZA_CDAN2"); // Výpočet daně
            this.callaza_i_htMapovanieDPH.Add("Col6", "CALLAZA_COZD"); // Základové kódy pro daň na vstupu
            this.callaza_i_htMapovanieDPH.Add("Col7", "CALLAZA_CODAN"); // Daně na vstupu
            this.callaza_i_htMapovanieDPH.Add("Col8", "CALLAZA_CODN2"); // Řetězení ZP a Výpočet daně
            // CALLAZA_CKP is the one mapped item that CALLAZA_m_VyprazdneniePoloziek does not
            // blank. CALLAZA_m_HandleCDSAB instead selects value "1" in it every time a DPH
            // template is handled.
            this.callaza_i_htMapovanieDPH.Add("Col9", "CALLAZA_CKP"); // Kontrola plnění
            this.callaza_i_htMapovanieDPH.Add("Col10", "CALLAZA_HPZ"); // Přenesení daruňové povinnosti
            this.callaza_i_htMapovanieDPH.Add("Col13", "CALLAZA_HDKDOK"); // Daňové kódy neuvádějte do daňového dokladu
            this.callaza_i_htMapovanieDPH.Add("Col15", "CALLAZA_CKPP"); // Kód předmětu plnění
            this.callaza_i_htMapovanieDPH.Add("Col16", "CALLAZA_HVZF"); // Vztah k NSA
            this.callaza_i_htMapovanieDPH.Add("Col17", "CALLAZA_HNC"); // Nákupní cena pro vyúčtování přijatých služeb
            this.callaza_i_htMapovanieDPH.Add("Col18", "CALLAZA_CSPZ"); // Sumar pro poskytnuté služby a dodanou přeshraniční mateiralovou dopravu

            #endregion Mapovanie - DPH

            #region Mapovanie - Súhrnné výkazy

            // SCol11 and SCol14 feed the two check items that CALLAZA_m_InsertRiadku stores as
            // U_CALLAZA_DSL and U_CALLAZA_POM for pane 2.
            this.callaza_i_htMapovanieSVDPH.Add("SCol2", "CALLAZA_CSDS"); // Daňová skupina
            this.callaza_i_htMapovanieSVDPH.Add("SCol11", "CALLAZA_HDSL"); // Kód pro řádek 4 dle sumáře DPH (pro přiznání)

            this.callaza_i_htMapovanieSVDPH.Add("SCol14", "CALLAZA_HPOM"); // Kód pro řádek 7 dle sumáře DPH (pro přiznání)
            this.callaza_i_htMapovanieSVDPH.Add("SCol16", "CALLAZA_HSVZF"); // Vztah k NSA

            #endregion  Mapovanie - Súhrnné výkazy

            #region Mapovanie - KV DPH

            // After a row is loaded, the items behind KCol5 and KCol6 are re-enabled or forced to
            // "N". The decision depends on the values just loaded into CALLAZA_CSKVR and
            // CALLAZA_CSKVO.
            this.callaza_i_htMapovanieKVDPH.Add("KCol2", "CALLAZA_CKDS"); // Daňová skupina
            this.callaza_i_htMapovanieKVDPH.Add("KCol3", "CALLAZA_CSKVR"); // Základ dane
            this.callaza_i_htMapovanieKVDPH.Add("KCol4", "CALLAZA_CSKVO"); // Operace
            this.callaza_i_htMapovanieKVDPH.Add("KCol5", "CALLAZA_HSKSP"); // Povinně souhrnné hlášení
            this.callaza_i_htMapovanieKVDPH.Add("KCol6", "CALLAZA_HSKONP"); // Opravné souhrnné hlášení

            #endregion Mapovanie - KV DPH

            #region Mapovanie - Kontrolný výkaz DPH

            // KHCol8 feeds CALLAZA_CKH44, whose value "P" the combo handler refuses while the KH
            // template is "46".
            this.callaza_i_htMapovanieKHDPH.Add("KHCol2", "CALLAZA_CKHDS"); // Daňová skupina
            this.callaza_i_htMapovanieKHDPH.Add("KHCol3", "CALLAZA_CKHSBL"); // Základ daně - Sekce B
            this.callaza_i_htMapovanieKHDPH.Add("KHCol4", "CALLAZA_CKHSPL"); // Pořízení zboží plátcem - Sekce A
            this.callaza_i_htMapovanieKHDPH.Add("KHCol5", "CALLAZA_CKHTS"); // Transakce se zdaněním v tuzemsku
            this.callaza_i_htMapovanieKHDPH.Add("KHCol6", "CALLAZA_CKHKPP"); // Kód předmětu plnění
            this.callaza_i_htMapovanieKHDPH.Add("KHCol7", "CALLAZA_CKHKRP"); // Aktivování koeficientu poměru
            this.callaza_i_htMapovanieKHDPH.Add("KHCol8", "CALLAZA_CKH44"); // Podrobný výčet plnění pro §44
            this.callaza_i_htMapovanieKHDPH.Add("KHCol9", "CALLAZA_HKHPN"); // Povinnost nahlásit ve FU

            #endregion Mapovanie - Kontrolný výkaz DPH

            #region Mapovanie - OSS

            // When OSS items are blanked, CALLAZA_COSSSD is refilled from the VNIC query instead
            // of being left empty, so a loaded row's OSSCol4 value is the only other way it
            // changes.
            this.callaza_i_htMapovanieOSS.Add("OSSCol2", "CALLAZA_COSSDS"); // Daňová skupina
            this.callaza_i_htMapovanieOSS.Add("OSSCol3", "CALLAZA_COSSS"); // Stát spotřeby
            this.callaza_i_htMapovanieOSS.Add("OSSCol4", "CALLAZA_COSSSD"); // Stát původu
            this.callaza_i_htMapovanieOSS.Add("OSSCol5", "CALLAZA_COSSTS"); // Typ sazby
            this.callaza_i_htMapovanieOSS.Add("OSSCol6", "CALLAZA_COSSTD"); // Typ dodání

            #endregion Mapovanie - OSS
        }

        /// <summary>
        /// Each index selects one SQL text from the form's XML source. The numbers 1 to 23 must
        /// stay aligned with the entries in that file, because nothing else links a field to its
        /// query.
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            this.callaza_i_sSelectNastavenieDPH = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
            this.callaza_i_sSelectExistujeNastavenie = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
            this.callaza_i_sSelectNastaveneSablony = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
            this.callaza_i_sSelectZoznamSablon = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 4);
            this.callaza_i_sSelectKolonkyZakladPodlaSablony = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 5);
            this.callaza_i_sSelectKolonkyDanPodlaSablony = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 6);
            this.callaza_i_sSelectKolonkyZakladPodlaKrajiny = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 7);
            this.callaza_i_sSelectKolonkyDanPodlaKrajiny = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 8);
            this.callaza_i_sSelectKolonkyKVPodlaSablony = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 9);
            this.callaza_i_sSelectNastavenieSVDPH = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 10);
            this.callaza_i_sSelectNastavenieKVDPH = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 11);
            this.callaza_i_sSelectDanoveSkupiny = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 12);
            this.callaza_i_sSelectKodPredmetuPlnenia = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 13);
            this.callaza_i_sSelectKolonkyKHPodlaSablony = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 14);
            this.callaza_i_sSelectNastavenieKHDPH = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 15);
            this.callaza_i_sSelectCZKolonkySumarPreZaklad = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 16);
            this.callaza_i_sSelectNastavenieOSS= this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 17);
            this.callaza_i_sSelectOSSTypSadzbyCZ = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 18);
            this.callaza_i_sSelectOSSTypSadzbySK = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 19);
            this.callaza_i_sSelectOSSDanoveSkupiny = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 20);
            this.callaza_i_sSelectSelectVNIC = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 21);
            // The VNIC query gets the add-on's CALLAZA_p_CLCEx value written into the field once
            // here. Later calls from CALLAZA_m_LoadForm and CALLAZA_m_VyprazdneniePoloziek run the
            // already filled text.
            this.callaza_i_sSelectSelectVNIC = this.callaza_i_sSelectSelectVNIC.Replace("callaza_parameter1", this.CALLAZA_p_AddOn.CALLAZA_p_CLCEx);
            this.callaza_i_sSelectOSSTypDodaniaCZ = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 22);
            this.callaza_i_sSelectOSSTypDodaniaSK = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 23);
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Exposes the add-on passed to the constructor. It is the source of localisation, local
        /// currency and the SBO application used throughout this form.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return this.callaza_i_clsAddOn;
            }
        }

        /// <summary>
        /// Read through the add-on on every access, so it returns null until the constructor has
        /// stored the add-on.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return this.callaza_i_clsAddOn.CALLAZA_p_Bussiness;
            }
        }

        #endregion Properties

        #region Events

        /// <summary>
        /// Handler udalosti události CALLAZA_m_Form_Load (ohraničenie virtuálnej metódy).
        /// </summary>
        /// <remarks>Jedna sa o udalosť která nastáva pri vzniknutí formulára. Ide o VIRTUALNÚ metodu s vlastnou funkcionalitou.
        /// Pri tvorbe nového formulára musí obsahovať volanie príslušnej metódy o úroveň vyššie v jednotlivých Helperoch, 
        /// ale NESMIE obsahovať volanie tejto metódy o úroveň vyššie.
        /// Preto na potrebnú funkcionalitu použite taktiež VIRTUALNÚ metódu "CALLAZA_m_FormLoadEvent".</remarks>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // Form content is prepared before the base load event runs, so the base handler
            // already sees filled combos and matrices.
            this.CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Handler udalosti Action po udalosti COMBO_SELECT (ohraničenie virtuálnej metódy).
        /// </summary>
        /// <remarks>Jedna sa o udalosť, ktorá nastáva po výbere hodnoty v COMBO zložke. Ide o VIRTUALNÚ metodu s vlastnou funkcionalitou.
        /// Pri tvorbe nového formulára musí obsahovať volanie príslušnej metódy o úroveň vyššie v jednotlivých Helperoch, 
        /// ale NESMIE obsahovať volanie tejto metódy o úroveň vyššie.
        /// Preto na potrebnú funkcionalitu použite taktiež VIRTUALNÚ metódu "CALLAZA_m_COMBO_SELECT_BeforeActionTRUEEvent" / "CALLAZA_m_COMBO_SELECT_BeforeActionFALSEEvent".</remarks>
        /// <param name="pVal">Informácia o udalosti.</param>
        /// <param name="BubbleEvent">BubbleEvent.</param>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref ItemEvent pVal, out Boolean BubbleEvent)
        {
            // Runs before a combo's value changes. For the five template combos and CALLAZA_CKH44,
            // it stores the current value so the after-action handler can restore it.
            // CALLAZA_COSSSA and CALLAZA_CKSAB2-style copy targets other than CALLAZA_CSAB2 are
            // not captured.
            switch (pVal.ItemUID)
            {
                case "CALLAZA_CDSAB":
                case "CALLAZA_CSAB2":
                case "CALLAZA_CKSAB":
                case "CALLAZA_CSSAB":
                case "CALLAZA_CKHSAB":
                    {
                        this.callaza_i_sSablonaOld = this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
                        break;
                    }
                case "CALLAZA_CKH44":
                    {
                        this.callaza_i_sKH44Old = this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
                        break;
                    }
            }

            // Runs for every combo on the form, not only templates: the form is put back to OK
            // mode and the item is flagged as changed before the base handler runs.
            this.CALLAZA_m_ModeOk();
            this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
            // This override never assigns BubbleEvent itself. The out argument of the base call
            // gives it its value.
            base.CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Handler udalosti Action po udalosti COMBO_SELECT (ohraničenie virtuálnej metódy).
        /// </summary>
        /// <remarks>Jedna sa o udalosť, ktorá nastáva po výbere hodnoty v COMBO zložke. Ide o virtuálnu metodu s vlastnou funkcionalitou.
        /// Pri tvorbe nového formulára musí obsahovať volanie príslušnej metódy o úroveň vyššie v jednotlivých Helperoch, 
        /// ale NESMIE obsahovať volanie tejto metódy o úroveň vyššie.
        /// Preto na potrebnú funkcionalitu použite taktiež VIRTUALNÚ metódu "CALLAZA_m_COMBO_SELECT_BeforeActionTRUEEvent" / "CALLAZA_m_COMBO_SELECT_BeforeActionFALSEEvent".</remarks>
        /// <param name="pVal">Informácia o udalosti.</param>
        /// <param name="BubbleEvent">BubbleEvent.</param>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out Boolean BubbleEvent)
        {
            // Starts as true. It is cleared only when a template's module check fails or when the
            // CALLAZA_CKH44 rule rejects a value, and a cleared flag also suppresses the base
            // handler.
            BubbleEvent = true;
            
            switch (pVal.ItemUID)
            {
                #region Základné nastavenia DPH

                case "CALLAZA_CDSAB": // Šablóna
                    {
                        // ItemChanged is false when the same entry was picked again, so
                        // re-selecting the current template does no work and leaves
                        // callaza_i_sSablonaOld as captured.
                        if (pVal.ItemChanged)
                        {
                            this.callaza_i_sTemplateDPH = this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;

                            // With an empty template list, no check is made and the template field
                            // falls back to the captured previous value. The combo itself keeps
                            // the new selection.
                            if (this.callaza_i_dtZoznamSablon.Rows.Count > 0)
                            {
                                if (this.callaza_i_dtZoznamSablon.Select("Kod='" + this.callaza_i_sTemplateDPH + "'").Length > 0)
                                {
                                    string krajina = this.callaza_i_dtZoznamSablon.Select("Kod='" + this.callaza_i_sTemplateDPH + "'")[0]["Stat"].ToString();

                                    // The module check runs only for templates whose currency
                                    // differs from the add-on's local currency. Example: with
                                    // local currency EUR, a template row with U_CALLAZA_MENA "CZK"
                                    // and Stat "CZ" requires module "DPHCZ". A template in EUR
                                    // passes without any check.
                                    if (this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency != this.callaza_i_dtZoznamSablon.Select("Kod='" + this.callaza_i_sTemplateDPH + "'")[0]["U_CALLAZA_MENA"].ToString())
                                    {
                                        // On refusal, the combo and callaza_i_sTemplateDPH are
                                        // both set back to the captured previous value, and the
                                        // cleared BubbleEvent stops the handler, the refresh and
                                        // the base call.
                                        if (!this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("DPH" + krajina, false, true))
                                        { BubbleEvent = false; this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value = this.callaza_i_sSablonaOld; this.callaza_i_sTemplateDPH = this.callaza_i_sSablonaOld; }
                                    }
                                }

                                // The switch reads the combo description after any rollback, so
                                // after a refusal the items are set for the restored template. The
                                // listed SK descriptions lock three items. Any other description
                                // unlocks HDKDOK and HVZF, and unlocks HNC only when it contains
                                // "sk_". For example, a description "dph2012sk_1" would unlock
                                // HNC, while "dph2013cz_1" leaves it locked.
                                switch (this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ComboDescription)
                                {
                                    case "dph2005sk_1":
                                    case "dph2007sk_1":
                                    case "dph2009sk_1":
                                    case "dph2009sk_2":
                                    case "dph2010sk_1":
                                        {
                                            this.CALLAZA_m_SwitchItemEnable("CALLAZA_HDKDOK", false);
                                            this.CALLAZA_m_SwitchItemEnable("CALLAZA_HVZF", false);
                                            this.CALLAZA_m_SwitchItemEnable("CALLAZA_HNC", false);
                                            break;
                                        }
                                    default:
                                        {
                                            this.CALLAZA_m_SwitchItemEnable("CALLAZA_HDKDOK", true);
                                            this.CALLAZA_m_SwitchItemEnable("CALLAZA_HVZF", true);
                                            if (this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ComboDescription.Contains("sk_"))
                                                { this.CALLAZA_m_SwitchItemEnable("CALLAZA_HNC", true); }
                                            else { this.CALLAZA_m_SwitchItemEnable("CALLAZA_HNC", false); }
                                            break;
                                        }
                                }
                            }
                            else
                            {
                                this.callaza_i_sTemplateDPH = this.callaza_i_sSablonaOld;
                            }

                            // CALLAZA_m_HandleCDSAB runs first, because it re-reads the template
                            // from the combo and loads the column lists. The refresh then
                            // substitutes that template into the settings query for the matrix of
                            // the current pane.
                            if (BubbleEvent)
                            {
                                this.CALLAZA_m_HandleCDSAB();
                                this.CALLAZA_m_RefreshMatrix(false, ref this.callaza_i_sSelectNastavenieDPH, ref this.callaza_i_sTemplateDPH, "CALLAZA_CDSAB");
                            }
                            
                            // Blanked in every ItemChanged path, so a later failed check cannot
                            // restore a stale value from an earlier selection.
                            this.callaza_i_sSablonaOld = "";
                        }

                        break;
                    }

                // Copy-target combo. It gets the same currency and module check as the DPH
                // template, but no item switching or refresh, because it only supplies the target
                // for the CALLAZA_BK copy button.
                case "CALLAZA_CSAB2": // Kopírování
                    {
                        if (pVal.ItemChanged)
                        {
                            this.callaza_i_sTemplateDPH2 = this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;

                            if (this.callaza_i_dtZoznamSablon.Rows.Count > 0)
                            {
                                if (this.callaza_i_dtZoznamSablon.Select("Kod='" + this.callaza_i_sTemplateDPH2 + "'").Length > 0)
                                {
                                    string krajina = this.callaza_i_dtZoznamSablon.Select("Kod='" + this.callaza_i_sTemplateDPH2 + "'")[0]["Stat"].ToString();

                                    if (this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency != this.callaza_i_dtZoznamSablon.Select("Kod='" + this.callaza_i_sTemplateDPH2 + "'")[0]["U_CALLAZA_MENA"].ToString())
                                    {
                                        if (!this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("DPH" + krajina, false, true))
                                        { BubbleEvent = false; this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value = this.callaza_i_sSablonaOld; this.callaza_i_sTemplateDPH2 = this.callaza_i_sSablonaOld; }
                                    }
                                }
                            }

                            this.callaza_i_sSablonaOld = "";
                        }

                        break;
                    }

                #endregion Základné nastavenia DPH

                #region Súhrnné DPH

                // Summary-report template. Same check-and-rollback sequence as the DPH template.
                // Afterwards, HSVZF is locked only for the three listed descriptions and unlocked
                // for all others.
                case "CALLAZA_CSSAB": // Šablóna
                    {
                        if (pVal.ItemChanged)
                        {
                            this.callaza_i_sTemplateSVDPH = this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;

                            if (this.callaza_i_dtZoznamSablon.Rows.Count > 0)
                            {
                                if (this.callaza_i_dtZoznamSablon.Select("Kod='" + this.callaza_i_sTemplateSVDPH + "'").Length > 0)
                                {
                                    string krajina = this.callaza_i_dtZoznamSablon.Select("Kod='" + this.callaza_i_sTemplateSVDPH + "'")[0]["Stat"].ToString();

                                    if (this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency != this.callaza_i_dtZoznamSablon.Select("Kod='" + this.callaza_i_sTemplateSVDPH + "'")[0]["U_CALLAZA_MENA"].ToString())
                                    {
                                        if (!this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("DPH" + krajina, false, true))
                                        { BubbleEvent = false; this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value = this.callaza_i_sSablonaOld; this.callaza_i_sTemplateSVDPH = this.callaza_i_sSablonaOld; }
                                    }
                                }

                                switch (this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ComboDescription)
                                {
                                    case "svdph2004sk_1":
                                    case "svdph2009sk_1":
                                    case "svdph2010cz_1":
                                        {
                                            this.CALLAZA_m_SwitchItemEnable("CALLAZA_HSVZF", false);
                                            break;
                                        }
                                    default:
                                        {
                                            this.CALLAZA_m_SwitchItemEnable("CALLAZA_HSVZF", true);
                                            break;
                                        }
                                }
                            }
                            else
                            {
                                this.callaza_i_sTemplateSVDPH = this.callaza_i_sSablonaOld;
                            }

                            if (BubbleEvent)
                            {
                                this.CALLAZA_m_HandleCSSAB();
                                this.CALLAZA_m_RefreshMatrix(false, ref this.callaza_i_sSelectNastavenieSVDPH, ref this.callaza_i_sTemplateSVDPH, "CALLAZA_CSSAB");
                            }

                            this.callaza_i_sSablonaOld = "";
                        }

                        break;
                    }

                #endregion Súhrnné DPH

                #region KV DPH

                // KV template. The lookup is narrowed to rows with Tlacovka=5, so a code that
                // appears only with another Tlacovka value skips the currency and module check
                // entirely.
                case "CALLAZA_CKSAB": // Šablóna
                    {
                        if (pVal.ItemChanged)
                        {
                            this.callaza_i_sTemplateKVDPH = this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;

                            if (this.callaza_i_dtZoznamSablon.Rows.Count > 0)
                            {
                                DataRow[] loc_drSablona = this.callaza_i_dtZoznamSablon.Select("Kod='" + this.callaza_i_sTemplateKVDPH + "' AND Tlacovka=5");

                                if (loc_drSablona.Length > 0)
                                {
                                    string krajina = loc_drSablona[0]["Stat"].ToString();

                                    if (this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency != loc_drSablona[0]["U_CALLAZA_MENA"].ToString())
                                    {
                                        if (!this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("DPH" + krajina, false, true))
                                        { BubbleEvent = false; this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value = this.callaza_i_sSablonaOld; this.callaza_i_sTemplateKVDPH = this.callaza_i_sSablonaOld; }
                                    }
                                }
                            }
                            
                            // Unlike the DPH and summary panes, there is no else branch for an
                            // empty template list here. The template field keeps the new combo
                            // value in that case.
                            if (BubbleEvent)
                            {
                                this.CALLAZA_m_HandleCKSAB();
                                this.CALLAZA_m_RefreshMatrix(false, ref this.callaza_i_sSelectNastavenieKVDPH, ref this.callaza_i_sTemplateKVDPH, "CALLAZA_CKSAB");
                            }

                            this.callaza_i_sSablonaOld = "";
                        }

                        break;
                    }

                #endregion KV DPH

                #region Kontrolný výkaz DPH

                // KH template. Same pattern as the KV template, but the lookup is narrowed to rows
                // with Tlacovka=7.
                case "CALLAZA_CKHSAB": // Šablóna
                    {
                        if (pVal.ItemChanged)
                        {
                            this.callaza_i_sTemplateKHDPH = this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;

                            if (this.callaza_i_dtZoznamSablon.Rows.Count > 0)
                            {
                                DataRow[] loc_drSablona = this.callaza_i_dtZoznamSablon.Select("Kod='" + this.callaza_i_sTemplateKHDPH + "' AND Tlacovka=7");

                                if (loc_drSablona.Length > 0)
                                {
                                    string krajina = loc_drSablona[0]["Stat"].ToString();

                                    if (this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency != loc_drSablona[0]["U_CALLAZA_MENA"].ToString())
                                    {
                                        if (!this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("DPH" + krajina, false, true))
                                        { BubbleEvent = false; this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value = this.callaza_i_sSablonaOld; this.callaza_i_sTemplateKHDPH = this.callaza_i_sSablonaOld; }
                                    }
                                }
                            }
                            
                            if (BubbleEvent)
                            {
                                this.CALLAZA_m_HandleCKHSAB();
                                this.CALLAZA_m_RefreshMatrix(false, ref this.callaza_i_sSelectNastavenieKHDPH, ref this.callaza_i_sTemplateKHDPH, "CALLAZA_CKHSAB");
                            }

                            this.callaza_i_sSablonaOld = "";
                        }

                        break;
                    }

                // Not guarded by ItemChanged. HSKSP becomes editable only while it is visible and
                // CALLAZA_CSKVR shows "A.2"; otherwise it is forced to "N" and locked.
                // CALLAZA_m_NacitanieHodnotRiadku repeats this rule after loading a row, so both
                // places must change together.
                case "CALLAZA_CSKVR":
                    {
                        if (this.CALLAZA_p_Items["CALLAZA_HSKSP"].CALLAZA_p_SboItem.Visible && this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted == "A.2")
                        {
                            this.CALLAZA_m_SwitchItemEnable("CALLAZA_HSKSP", true);
                        }
                        else
                        {
                            this.CALLAZA_p_Items["CALLAZA_HSKSP"].CALLAZA_p_Value = "N";
                            this.CALLAZA_m_SwitchItemEnable("CALLAZA_HSKSP", false);
                        }

                        break;
                    }

                case "CALLAZA_CKH44":
                    {
                        // Three conditions must all hold: the selection changed, the KH template
                        // code is "46", and the new value is "P". Then the event is cancelled, the
                        // captured previous value is written back, and a localised message is
                        // shown.
                        if (pVal.ItemChanged && this.CALLAZA_p_Items["CALLAZA_CKHSAB"].CALLAZA_p_Value == "46" && this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value == "P")
                        {
                            BubbleEvent = false;
                            this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value = this.callaza_i_sKH44Old;
                            this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_COMBO_SELECT_BeforeActionFALSE_01"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                        }

                        break;
                    }

                #endregion Kontrolný výkaz DPH

                #region OSS

                // Same pattern as CALLAZA_CSKVR: HSKONP is editable only while it is visible and
                // CALLAZA_CSKVO shows "C.1" or "C.2". Otherwise it is forced to "N" and locked.
                case "CALLAZA_CSKVO":
                    {
                        if (this.CALLAZA_p_Items["CALLAZA_HSKONP"].CALLAZA_p_SboItem.Visible &&
                            (this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted == "C.1" || this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted == "C.2"))
                        {
                            this.CALLAZA_m_SwitchItemEnable("CALLAZA_HSKONP", true);
                        }
                        else
                        {
                            this.CALLAZA_p_Items["CALLAZA_HSKONP"].CALLAZA_p_Value = "N";
                            this.CALLAZA_m_SwitchItemEnable("CALLAZA_HSKONP", false);
                        }

                        break;
                    }

                // OSS template. No check can clear BubbleEvent in this case, so every changed
                // selection runs CALLAZA_m_HandleCOSSSA and the refresh.
                case "CALLAZA_COSSSA": // Šablóna
                    {
                        if (pVal.ItemChanged)
                        {
                            this.callaza_i_sTemplateOSS = this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;

                            if (BubbleEvent)
                            {
                                this.CALLAZA_m_HandleCOSSSA();
                                this.CALLAZA_m_RefreshMatrix(false, ref this.callaza_i_sSelectNastavenieOSS, ref this.callaza_i_sTemplateOSS, "CALLAZA_COSSSA");
                            }

                            // CALLAZA_COSSSA is not among the combos captured before the
                            // selection, so this only blanks whatever another combo left behind.
                            this.callaza_i_sSablonaOld = "";
                        }

                        break;
                    }

                #endregion OSS
            }

            // A cancelled selection never reaches the base handler, so base-class after-action
            // processing happens only for accepted values.
            if (BubbleEvent)
            {
                base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Handler udalosti Action po udalosti ITEM_PRESSED (ohraničenie virtuálnej metódy).
        /// </summary>
        /// <remarks>Jedna sa o udalosť, ktorá nastáva po stlačení ľavého tlačidla myši nad zložkou formulára. Ide o VIRTUALNÚ metodu s vlastnou funkcionalitou.
        /// Pri tvorbe nového formulára musí obsahovať volanie príslušnej metódy o úroveň vyššie v jednotlivých Helperoch, 
        /// ale NESMIE obsahovať volanie tejto metódy o úroveň vyššie.
        /// Preto na potrebnú funkcionalitu použite taktiež VIRTUALNÚ metódu "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUEEvent" / "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSEEvent".</remarks>
        /// <param name="pVal">Informácia o udalosti.</param>
        /// <param name="BubbleEvent">BubbleEvent.</param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out Boolean BubbleEvent)
        {
            // The five folder items switch PaneLevel 1 to 5. They also make only that pane's
            // template combo mandatory, so the mandatory test in CALLAZA_m_InsertRiadku demands a
            // template only for the pane in view. Every PaneLevel switch elsewhere in this form
            // assumes this numbering.
            BubbleEvent = true;

            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FDPH":
                        {
                            this.CALLAZA_p_SboForm.PaneLevel = 1;
                            this.CALLAZA_p_Items["CALLAZA_CDSAB"].CALLAZA_p_Mandatory = true;
                            this.CALLAZA_p_Items["CALLAZA_CSSAB"].CALLAZA_p_Mandatory = false;
                            this.CALLAZA_p_Items["CALLAZA_CKSAB"].CALLAZA_p_Mandatory = false;
                            this.CALLAZA_p_Items["CALLAZA_CKHSAB"].CALLAZA_p_Mandatory = false;
                            this.CALLAZA_p_Items["CALLAZA_COSSSA"].CALLAZA_p_Mandatory = false;
                            break;
                        }

                    case "CALLAZA_FSV":
                        {
                            this.CALLAZA_p_SboForm.PaneLevel = 2;
                            this.CALLAZA_p_Items["CALLAZA_CDSAB"].CALLAZA_p_Mandatory = false;
                            this.CALLAZA_p_Items["CALLAZA_CSSAB"].CALLAZA_p_Mandatory = true;
                            this.CALLAZA_p_Items["CALLAZA_CKSAB"].CALLAZA_p_Mandatory = false;
                            this.CALLAZA_p_Items["CALLAZA_CKHSAB"].CALLAZA_p_Mandatory = false;
                            this.CALLAZA_p_Items["CALLAZA_COSSSA"].CALLAZA_p_Mandatory = false;
                            break;
                        }

                    case "CALLAZA_FKV":
                        {
                            this.CALLAZA_p_SboForm.PaneLevel = 3;
                            this.CALLAZA_p_Items["CALLAZA_CDSAB"].CALLAZA_p_Mandatory = false;
                            this.CALLAZA_p_Items["CALLAZA_CSSAB"].CALLAZA_p_Mandatory = false;
                            this.CALLAZA_p_Items["CALLAZA_CKSAB"].CALLAZA_p_Mandatory = true;
                            this.CALLAZA_p_Items["CALLAZA_CKHSAB"].CALLAZA_p_Mandatory = false;
                            this.CALLAZA_p_Items["CALLAZA_COSSSA"].CALLAZA_p_Mandatory = false;
                            break;
                        }

                    case "CALLAZA_FKH":
                        {
                            this.CALLAZA_p_SboForm.PaneLevel = 4;
                            this.CALLAZA_p_Items["CALLAZA_CDSAB"].CALLAZA_p_Mandatory = false;
                            this.CALLAZA_p_Items["CALLAZA_CSSAB"].CALLAZA_p_Mandatory = false;
                            this.CALLAZA_p_Items["CALLAZA_CKSAB"].CALLAZA_p_Mandatory = false;
                            this.CALLAZA_p_Items["CALLAZA_CKHSAB"].CALLAZA_p_Mandatory = true;
                            this.CALLAZA_p_Items["CALLAZA_COSSSA"].CALLAZA_p_Mandatory = false;
                            break;
                        }

                    case "CALLAZA_FOSS":
                        {
                            this.CALLAZA_p_SboForm.PaneLevel = 5;
                            this.CALLAZA_p_Items["CALLAZA_CDSAB"].CALLAZA_p_Mandatory = false;
                            this.CALLAZA_p_Items["CALLAZA_CSSAB"].CALLAZA_p_Mandatory = false;
                            this.CALLAZA_p_Items["CALLAZA_CKSAB"].CALLAZA_p_Mandatory = false;
                            this.CALLAZA_p_Items["CALLAZA_CKHSAB"].CALLAZA_p_Mandatory = false;
                            this.CALLAZA_p_Items["CALLAZA_COSSSA"].CALLAZA_p_Mandatory = true;
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                // An exception here is reported in a message box and BubbleEvent stays true, so
                // the base handler still runs.
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message);
            }

            if (BubbleEvent)
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Handler udalosti Action po udalosti ITEM_PRESSED (ohraničenie virtuálnej metódy).
        /// </summary>
        /// <remarks>Jedna sa o udalosť, ktorá nastáva po stlačení ľavého tlačidla myši nad zložkou formulára. Ide o VIRTUALNÚ metodu s vlastnou funkcionalitou.
        /// Pri tvorbe nového formulára musí obsahovať volanie príslušnej metódy o úroveň vyššie v jednotlivých Helperoch, 
        /// ale NESMIE obsahovať volanie tejto metódy o úroveň vyššie.
        /// Preto na potrebnú funkcionalitu použite taktiež VIRTUALNÚ metódu "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUEEvent" / "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSEEvent".</remarks>
        /// <param name="pVal">Informácia o udalosti.</param>
        /// <param name="BubbleEvent">BubbleEvent.</param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out Boolean BubbleEvent)
        {
            // The Add and Remove buttons work on whichever pane is showing. PaneLevel selects the
            // settings query, template field and template combo passed on, and a PaneLevel outside
            // 1 to 5 does nothing.
            switch (pVal.ItemUID)
            {
                #region DPH

                case "CALLAZA_BZM": // Odstrániť
                    {
                        switch (this.CALLAZA_p_SboForm.PaneLevel)
                        {
                            case 1: { this.CALLAZA_m_VymazRiadku(ref this.callaza_i_sSelectNastavenieDPH, ref this.callaza_i_sTemplateDPH, "CALLAZA_CDSAB"); break; }
                            case 2: { this.CALLAZA_m_VymazRiadku(ref this.callaza_i_sSelectNastavenieSVDPH, ref this.callaza_i_sTemplateSVDPH, "CALLAZA_CSSAB"); break; }
                            case 3: { this.CALLAZA_m_VymazRiadku(ref this.callaza_i_sSelectNastavenieKVDPH, ref this.callaza_i_sTemplateKVDPH, "CALLAZA_CKSAB"); break; }
                            case 4: { this.CALLAZA_m_VymazRiadku(ref this.callaza_i_sSelectNastavenieKHDPH, ref this.callaza_i_sTemplateKHDPH, "CALLAZA_CKHSAB"); break; }
                            case 5: { this.CALLAZA_m_VymazRiadku(ref this.callaza_i_sSelectNastavenieOSS, ref this.callaza_i_sTemplateOSS, "CALLAZA_COSSSA"); break; }
                        }
                        break;
                    }

                case "CALLAZA_BPR": // Pridať
                    {
                        // The form is switched to update mode before the insert helper runs. This
                        // holds even when the insert is later refused by the mandatory or
                        // tax-group tests.
                        this.CALLAZA_m_ModeUpdate();
                        switch (this.CALLAZA_p_SboForm.PaneLevel)
                        {
                            case 1: { this.CALLAZA_m_InsertRiadku(ref this.callaza_i_sSelectNastavenieDPH, ref this.callaza_i_sTemplateDPH, "CALLAZA_CDSAB"); break; }
                            case 2: { this.CALLAZA_m_InsertRiadku(ref this.callaza_i_sSelectNastavenieSVDPH, ref this.callaza_i_sTemplateSVDPH, "CALLAZA_CSSAB"); break; }
                            case 3: { this.CALLAZA_m_InsertRiadku(ref this.callaza_i_sSelectNastavenieKVDPH, ref this.callaza_i_sTemplateKVDPH, "CALLAZA_CKSAB"); break; }
                            case 4: { this.CALLAZA_m_InsertRiadku(ref this.callaza_i_sSelectNastavenieKHDPH, ref this.callaza_i_sTemplateKHDPH, "CALLAZA_CKHSAB"); break; }
                            case 5: { this.CALLAZA_m_InsertRiadku(ref this.callaza_i_sSelectNastavenieOSS, ref this.callaza_i_sTemplateOSS, "CALLAZA_COSSSA"); break; }
                        }
                        break;
                    }

                // Each copy button pairs a pane's current template, as the source, with a target
                // combo. Pane 2 has no copy case here, and the CALLAZA_BK button uses the DPH
                // template with CALLAZA_CSAB2.
                case "CALLAZA_BK": // Kopírovať
                    {
                        this.CALLAZA_m_KopirujNastavenie(this.callaza_i_sTemplateDPH, "CALLAZA_CSAB2");
                        break;
                    }

                case "CALLAZA_BK3": // Kopírovať3
                    {
                        this.CALLAZA_m_KopirujNastavenie(this.callaza_i_sTemplateKVDPH, "CALLAZA_CKSAB2");
                        break;
                    }

                case "CALLAZA_BK4": // Kopírovať4
                    {
                        this.CALLAZA_m_KopirujNastavenie(this.callaza_i_sTemplateKHDPH, "CALLAZA_CKHSA2");
                        break;
                    }

                case "CALLAZA_BK5": // Kopírovať5
                    {
                        this.CALLAZA_m_KopirujNastavenie(this.callaza_i_sTemplateOSS, "CALLAZA_COSSS2");
                        break;
                    }

                #endregion DPH
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Handler udalosti Action po udalosti DOUBLE_CLICK (ohraničenie virtuálnej metódy).
        /// </summary>
        /// <remarks>Jedna sa o udalosť, ktorá nastáva po dvojitom stlačení ľavého tlačidla myši nad matricovou zložkou formulára. Ide o VIRTUALNÚ metodu s vlastnou funkcionalitou.
        /// Pri tvorbe nového formulára musí obsahovať volanie príslušnej metódy o úroveň vyššie v jednotlivých Helperoch, 
        /// ale NESMIE obsahovať volanie tejto metódy o úroveň vyššie.
        /// Preto na potrebnú funkcionalitu použite taktiež VIRTUALNÚ metódu "CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUEEvent" / "CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSEEvent".</remarks>
        /// <param name="pVal">Informácia o udalosti.</param>
        /// <param name="BubbleEvent">BubbleEvent.</param>
        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out Boolean BubbleEvent)
        {
            // Double-clicking a matrix loads the clicked row into that pane's edit items through
            // the pane's mapping table. The Row > 0 guard keeps row 0 out for the first four
            // matrices.
            switch (pVal.ItemUID)
            {
                case "CALLAZA_MDPH":
                    {
                        if (pVal.Row > 0)
                        {
                            this.CALLAZA_m_NacitanieHodnotRiadku(pVal.Row, ref this.callaza_i_htMapovanieDPH);
                        }

                        break;
                    }

                case "CALLAZA_MSV":
                    {
                        if (pVal.Row > 0)
                        {
                            this.CALLAZA_m_NacitanieHodnotRiadku(pVal.Row, ref this.callaza_i_htMapovanieSVDPH);
                        }

                        break;
                    }

                case "CALLAZA_MKV":
                    {
                        if (pVal.Row > 0)
                        {
                            this.CALLAZA_m_NacitanieHodnotRiadku(pVal.Row, ref this.callaza_i_htMapovanieKVDPH);
                        }

                        break;
                    }
                case "CALLAZA_MKH":
                    {
                        if (pVal.Row > 0)
                        {
                            this.CALLAZA_m_NacitanieHodnotRiadku(pVal.Row, ref this.callaza_i_htMapovanieKHDPH);
                        }

                        break;
                    }

                case "CALLAZA_MOSS":
                    {
                        this.CALLAZA_m_NacitanieHodnotRiadku(pVal.Row, ref this.callaza_i_htMapovanieOSS);
                        break;
                    }
            }
            
            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Handler udalosti Action po udalosti VALIDATE (ohraničenie virtuálnej metódy).
        /// </summary>
        /// <remarks>Jedna sa o udalosť, ktorá nastáva po zmene hodnoty a uvoľnení zložky formulára. Ide o VIRTUALNÚ metodu s vlastnou funkcionalitou.
        /// Pri tvorbe nového formulára musí obsahovať volanie príslušnej metódy o úroveň vyššie v jednotlivých Helperoch, 
        /// ale NESMIE obsahovať volanie tejto metódy o úroveň vyššie.
        /// Preto na potrebnú funkcionalitu použite taktiež VIRTUALNÚ metódu "CALLAZA_m_VALIDATE_BeforeActionTRUEEvent" / "CALLAZA_m_VALIDATE_BeforeActionFALSEEvent".</remarks>
        /// <param name="pVal">Informácia o udalosti.</param>
        /// <param name="BubbleEvent">BubbleEvent.</param>
        protected override void CALLAZA_m_VALIDATE_BeforeActionTRUE(ref ItemEvent pVal, out Boolean BubbleEvent)
        {
            // A changed CALLAZA_EKPPD value reloads the CALLAZA_CKPP list for the new date before
            // the value is validated by the base handler.
            if (pVal.ItemChanged == true && pVal.ItemUID == "CALLAZA_EKPPD")
            {
                this.CALLAZA_m_HandleEKPPD("CALLAZA_CKPP");
            }
            
            base.CALLAZA_m_VALIDATE_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
        
        #endregion Events

        #region Methods

        #region Private

        private void CALLAZA_m_LoadForm()
        {
            // All six toolbar icons are switched off, because this form saves through its own Add,
            // Remove and copy buttons.
            this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

            // The copy-target combos must not block the mandatory test for ordinary adds.
            // CALLAZA_m_KopirujNastavenie makes its target mandatory only for the duration of a
            // copy.
            this.CALLAZA_p_Items["CALLAZA_CSAB2"].CALLAZA_p_Mandatory = false;
            this.CALLAZA_p_Items["CALLAZA_CKSAB2"].CALLAZA_p_Mandatory = false;
            this.CALLAZA_p_Items["CALLAZA_CKHSA2"].CALLAZA_p_Mandatory = false;
            this.CALLAZA_p_Items["CALLAZA_COSSS2"].CALLAZA_p_Mandatory = false;

            // The template list is read here and nowhere else, so templates added to the database
            // after the form opened are not seen by the handlers.
            this.callaza_i_dtZoznamSablon = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(this.callaza_i_sSelectZoznamSablon);
            
            // An entry with an empty value and "-" description is added to CALLAZA_CSABKV, which
            // otherwise gets its selection from CALLAZA_m_HandleCDSAB.
            this.CALLAZA_p_Items["CALLAZA_CSABKV"].CALLAZA_p_SboComboBox.ValidValues.Add("", "-");

            // The four tax-group combos of panes 1 to 4 share one query. The OSS pane uses its own
            // tax-group query.
            this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CDDS"].CALLAZA_p_SboComboBox, this.callaza_i_sSelectDanoveSkupiny, true);
            this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CSDS"].CALLAZA_p_SboComboBox, this.callaza_i_sSelectDanoveSkupiny, true);
            this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CKDS"].CALLAZA_p_SboComboBox, this.callaza_i_sSelectDanoveSkupiny, true);
            this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CKHDS"].CALLAZA_p_SboComboBox, this.callaza_i_sSelectDanoveSkupiny, true);
            this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_COSSDS"].CALLAZA_p_SboComboBox, this.callaza_i_sSelectOSSDanoveSkupiny, true);

            // Any localisation other than "SK" gets the CZ lists for rate type and delivery type.
            // The language placeholder is replaced in the fields themselves, so after this point
            // those texts no longer contain callaza_parameter1.
            if (this.CALLAZA_p_AddOn.CALLAZA_p_CLCEx != "SK")
            {
                this.callaza_i_sSelectOSSTypSadzbyCZ = this.callaza_i_sSelectOSSTypSadzbyCZ.Replace("callaza_parameter1", CALLAZA_Lang.CALLAZA_p_MessagesLng);
                this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_COSSTS"].CALLAZA_p_SboComboBox, this.callaza_i_sSelectOSSTypSadzbyCZ, true);
                this.callaza_i_sSelectOSSTypDodaniaCZ = this.callaza_i_sSelectOSSTypDodaniaCZ.Replace("callaza_parameter1", CALLAZA_Lang.CALLAZA_p_MessagesLng);
                this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_COSSTD"].CALLAZA_p_SboComboBox, this.callaza_i_sSelectOSSTypDodaniaCZ, true);
            }
            else
            {
                this.callaza_i_sSelectOSSTypSadzbySK = this.callaza_i_sSelectOSSTypSadzbySK.Replace("callaza_parameter1", CALLAZA_Lang.CALLAZA_p_MessagesLng);
                this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_COSSTS"].CALLAZA_p_SboComboBox, this.callaza_i_sSelectOSSTypSadzbySK, true);
                this.callaza_i_sSelectOSSTypDodaniaSK = this.callaza_i_sSelectOSSTypDodaniaSK.Replace("callaza_parameter1", CALLAZA_Lang.CALLAZA_p_MessagesLng);
                this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_COSSTD"].CALLAZA_p_SboComboBox, this.callaza_i_sSelectOSSTypDodaniaSK, true);
            }

            // The saved template per pane comes from a single row. Zero or several rows skip the
            // whole restore block, including the folder-visibility checks, so every pane stays
            // visible with an empty template.
            System.Data.DataTable dtSablonaNastaveneDF = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(this.callaza_i_sSelectNastaveneSablony);

            if (dtSablonaNastaveneDF.Rows.Count == 1)
            {
                #region DPH

                // PaneLevel is set before each pane's refresh because CALLAZA_m_RefreshMatrix
                // picks the matrix from PaneLevel, not from the item UID it receives.
                this.CALLAZA_p_SboForm.PaneLevel = 1;
                this.callaza_i_sTemplateDPH = dtSablonaNastaveneDF.Rows[0]["DPH"].ToString();
                if (this.callaza_i_sTemplateDPH != "")
                {
                    this.CALLAZA_p_Items["CALLAZA_CDSAB"].CALLAZA_p_Value = this.callaza_i_sTemplateDPH;
                    this.CALLAZA_m_HandleCDSAB();
                    this.CALLAZA_m_RefreshMatrix(true, ref this.callaza_i_sSelectNastavenieDPH, ref this.callaza_i_sTemplateDPH, "CALLAZA_CDSAB");

                    // CALLAZA_CKPP is enabled only after CALLAZA_m_HandleCDSAB has switched it on
                    // for a CZ template. In that case, CALLAZA_m_HandleCDSAB has also set
                    // CALLAZA_EKPPD to the current date, which is the date used for the code list
                    // here.
                    if (this.CALLAZA_p_Items["CALLAZA_CKPP"].CALLAZA_p_SboItem.Enabled) { this.CALLAZA_m_HandleEKPPD("CALLAZA_CKPP"); }
                }

                #endregion

                #region Súhrnné DPH

                this.CALLAZA_p_SboForm.PaneLevel = 2;
                this.callaza_i_sTemplateSVDPH = dtSablonaNastaveneDF.Rows[0]["SVDPH"].ToString();
                if (this.callaza_i_sTemplateSVDPH != "")
                {
                    this.CALLAZA_p_Items["CALLAZA_CSSAB"].CALLAZA_p_Value = this.callaza_i_sTemplateSVDPH;
                    this.CALLAZA_m_HandleCSSAB();
                    this.CALLAZA_m_RefreshMatrix(true, ref this.callaza_i_sSelectNastavenieSVDPH, ref this.callaza_i_sTemplateSVDPH, "CALLAZA_CSSAB");
                }

                #endregion Súhrnné DPH

                #region KV DPH

                // The KV folder is hidden only when the localisation is not SK and the DPHSK
                // module is not permitted. For SK, the pane is always loaded.
                if (this.CALLAZA_p_AddOn.CALLAZA_p_CLCEx != "SK" && !this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("DPHSK", false, false))
                {
                    this.CALLAZA_p_Items["CALLAZA_FKV"].CALLAZA_p_SboItem.Visible = false;
                }
                else
                {
                    this.CALLAZA_p_SboForm.PaneLevel = 3;
                    this.callaza_i_sTemplateKVDPH = dtSablonaNastaveneDF.Rows[0]["KVDPH"].ToString();
                    if (this.callaza_i_sTemplateKVDPH != "")
                    {
                        this.CALLAZA_p_Items["CALLAZA_CKSAB"].CALLAZA_p_Value = this.callaza_i_sTemplateKVDPH;
                        this.CALLAZA_m_HandleCKSAB();
                        this.CALLAZA_m_RefreshMatrix(true, ref this.callaza_i_sSelectNastavenieKVDPH, ref this.callaza_i_sTemplateKVDPH, "CALLAZA_CKSAB");
                    }
                }

                #endregion KV DPH

                #region Kontrolný výkaz DPH

                // The KH folder stays visible only when the localisation is CZ or DPHCZ is
                // permitted, and KHDPHCZ is permitted as well. Either failure hides it.
                if (this.CALLAZA_p_AddOn.CALLAZA_p_CLCEx != "CZ" && !this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("DPHCZ", false, false))
                {
                    this.CALLAZA_p_Items["CALLAZA_FKH"].CALLAZA_p_SboItem.Visible = false;
                }
                else if (!this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("KHDPHCZ", false, false))
                {
                    this.CALLAZA_p_Items["CALLAZA_FKH"].CALLAZA_p_SboItem.Visible = false;
                }
                else
                {
                    this.CALLAZA_p_SboForm.PaneLevel = 4;
                    this.callaza_i_sTemplateKHDPH = dtSablonaNastaveneDF.Rows[0]["KHDPH"].ToString();
                    if (this.callaza_i_sTemplateKHDPH != "")
                    {
                        this.CALLAZA_p_Items["CALLAZA_CKHSAB"].CALLAZA_p_Value = this.callaza_i_sTemplateKHDPH;
                        this.CALLAZA_m_HandleCKHSAB();
                        this.CALLAZA_m_RefreshMatrix(true, ref this.callaza_i_sSelectNastavenieKHDPH, ref this.callaza_i_sTemplateKHDPH, "CALLAZA_CKHSAB");
                    }

                    // The KH code list is filled for the current date whether or not a saved KH
                    // template exists.
                    this.CALLAZA_m_HandleEKPPD("CALLAZA_CKHKPP");
                }

                #endregion Kontrolný výkaz DPH

                #region OSS

                // Only the CZ and SK localisations can hide the OSS folder, each when its own OSS
                // module is not permitted. Any other localisation always shows it.
                if ((this.CALLAZA_p_AddOn.CALLAZA_p_CLCEx == "CZ" && !this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("OSSCZ", false, false))
                    || (this.CALLAZA_p_AddOn.CALLAZA_p_CLCEx == "SK" && !this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("OSSSK", false, false)))
                {
                    this.CALLAZA_p_Items["CALLAZA_FOSS"].CALLAZA_p_SboItem.Visible = false;
                }
                else
                {
                    // The origin-state item gets its default from the VNIC query before the
                    // template is restored. The clear step in CALLAZA_m_HandleCOSSSA puts the same
                    // default back.
                    this.CALLAZA_p_Items["CALLAZA_COSSSD"].CALLAZA_p_Value = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(this.callaza_i_sSelectSelectVNIC);

                    this.CALLAZA_p_SboForm.PaneLevel = 5;
                    this.callaza_i_sTemplateOSS = dtSablonaNastaveneDF.Rows[0]["OSS"].ToString();
                    if (this.callaza_i_sTemplateOSS != "")
                    {
                        this.CALLAZA_p_Items["CALLAZA_COSSSA"].CALLAZA_p_Value = this.callaza_i_sTemplateOSS;
                        this.CALLAZA_m_HandleCOSSSA();
                        this.CALLAZA_m_RefreshMatrix(true, ref this.callaza_i_sSelectNastavenieOSS, ref this.callaza_i_sTemplateOSS, "CALLAZA_COSSSA");
                    }
                }

                #endregion OSS
            }

            // After all restores, the form is left on the first pane. This matches the Mandatory
            // flag CALLAZA_CDSAB has from the designer unless a folder press changes it.
            this.CALLAZA_p_SboForm.PaneLevel = 1;
        }

        /// <summary>
        /// Blanks every item named in the given mapping table so a newly selected template starts
        /// with empty edit fields. CALLAZA_CKP is skipped, and CALLAZA_COSSSD is first blanked and
        /// then refilled with the VNIC default. Each entry is handled on its own, so the
        /// Hashtable's enumeration order does not matter.
        /// </summary>
        private void CALLAZA_m_VyprazdneniePoloziek(ref System.Collections.Hashtable callaza_a_htMapovanie)
        {
            foreach (DictionaryEntry loc_hteMapovanie in callaza_a_htMapovanie)
            {
                if (loc_hteMapovanie.Value.ToString() != "CALLAZA_CKP")
                {
                    this.CALLAZA_p_Items[loc_hteMapovanie.Value.ToString()].CALLAZA_p_Value = "";
                }

                switch (loc_hteMapovanie.Value.ToString())
                {
                    case "CALLAZA_COSSSD":
                        {
                            this.CALLAZA_p_Items["CALLAZA_COSSSD"].CALLAZA_p_Value = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(this.callaza_i_sSelectSelectVNIC);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Obnovenie matrice
        /// </summary>
        /// <param name="callaza_a_bLoadForm">Ak bolo nacitanie matice volane pri loeade formulara</param>
        /// <param name="callaza_a_sSelectNastavenieSablony">Select pre nacitanie dat matice</param>
        /// <param name="callaza_a_sTemplate">Sablona DPH</param>
        /// <param name="callaza_a_sItemSAB">Uid SAB polozky</param>
        public void CALLAZA_m_RefreshMatrix(bool callaza_a_bLoadForm, ref string callaza_a_sSelectNastavenieSablony, ref string callaza_a_sTemplate,
                                             string callaza_a_sItemSAB)
        {
            // Reloads the matrix of the current pane from the given settings query with the
            // template substituted. The status bar text is shown only for user-triggered
            // refreshes, not during form load. An unselected template combo ends the refresh with
            // a message instead of loading.
            string loc_sSelect = "";
            string loc_sMessage = "";

            try
            {
                // CALLAZA_m_TestCSAB checks the template combo named by callaza_a_sItemSAB. It
                // shows its own message when the combo is empty.
                if (this.CALLAZA_m_TestCSAB(out loc_sMessage, ref callaza_a_sItemSAB))
                {
                    if (!callaza_a_bLoadForm)
                    {
                        this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_01"),
                            BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);
                    }

                    // The settings query takes the template code as callaza_parameter1.
                    loc_sSelect = callaza_a_sSelectNastavenieSablony.Replace("callaza_parameter1", callaza_a_sTemplate);

                    this.CALLAZA_p_SboForm.Freeze(true);

                    // The matrix is chosen by PaneLevel alone, so callers must have PaneLevel on
                    // the pane the query and template belong to. CALLAZA_m_LoadForm sets it before
                    // each call, and the combo and button handlers rely on the user being on that
                    // pane.
                    switch (this.CALLAZA_p_SboForm.PaneLevel)
                    {
                        case 1:
                            {
                                // Each matrix is cleared, refilled from the query, given automatic
                                // selection mode and updated, in that order, so no rows from the
                                // previous template remain.
                                this.CALLAZA_p_Matrixes["CALLAZA_MDPH"].CALLAZA_m_Clear();
                                this.CALLAZA_p_Matrixes["CALLAZA_MDPH"].CALLAZA_m_SetMatrixFromDataSupply(loc_sSelect);
                                this.CALLAZA_p_Matrixes["CALLAZA_MDPH"].CALLAZA_m_SelectionModeAuto();
                                this.CALLAZA_p_Matrixes["CALLAZA_MDPH"].CALLAZA_m_Update();
                                break;
                            }

                        case 2:
                            {
                                this.CALLAZA_p_Matrixes["CALLAZA_MSV"].CALLAZA_m_Clear();
                                this.CALLAZA_p_Matrixes["CALLAZA_MSV"].CALLAZA_m_SetMatrixFromDataSupply(loc_sSelect);
                                this.CALLAZA_p_Matrixes["CALLAZA_MSV"].CALLAZA_m_SelectionModeAuto();
                                this.CALLAZA_p_Matrixes["CALLAZA_MSV"].CALLAZA_m_Update();
                                break;
                            }

                        case 3:
                            {
                                this.CALLAZA_p_Matrixes["CALLAZA_MKV"].CALLAZA_m_Clear();
                                this.CALLAZA_p_Matrixes["CALLAZA_MKV"].CALLAZA_m_SetMatrixFromDataSupply(loc_sSelect);
                                this.CALLAZA_p_Matrixes["CALLAZA_MKV"].CALLAZA_m_SelectionModeAuto();
                                this.CALLAZA_p_Matrixes["CALLAZA_MKV"].CALLAZA_m_Update();
                                break;
                            }

                        case 4:
                            {
                                this.CALLAZA_p_Matrixes["CALLAZA_MKH"].CALLAZA_m_Clear();
                                this.CALLAZA_p_Matrixes["CALLAZA_MKH"].CALLAZA_m_SetMatrixFromDataSupply(loc_sSelect);
                                this.CALLAZA_p_Matrixes["CALLAZA_MKH"].CALLAZA_m_SelectionModeAuto();
                                this.CALLAZA_p_Matrixes["CALLAZA_MKH"].CALLAZA_m_Update();
                                break;
                            }

                        case 5:
                            {
                                this.CALLAZA_p_Matrixes["CALLAZA_MOSS"].CALLAZA_m_Clear();
                                this.CALLAZA_p_Matrixes["CALLAZA_MOSS"].CALLAZA_m_SetMatrixFromDataSupply(loc_sSelect);
                                this.CALLAZA_p_Matrixes["CALLAZA_MOSS"].CALLAZA_m_SelectionModeAuto();
                                this.CALLAZA_p_Matrixes["CALLAZA_MOSS"].CALLAZA_m_Update();
                                break;
                            }
                    }

                    this.CALLAZA_p_SboForm.Freeze(false);

                    if (!callaza_a_bLoadForm)
                    {
                        this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                    }
                }
                else
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(loc_sMessage);
                }
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The form is returned to OK mode whether the refresh loaded data, was refused by
                // the template test or threw.
                this.CALLAZA_m_ModeOk();
            }
        }

        /// <summary>
        /// Copies one matrix row into the edit items through the mapping table. The row is only
        /// read when the current pane's matrix has at least one selected row. The record read is
        /// the clicked row number, not the selected rows. Item-by-item follow-up keeps the HSKSP
        /// and HSKONP enablement consistent with the loaded values.
        /// </summary>
        private void CALLAZA_m_NacitanieHodnotRiadku(int callaza_a_iRow, ref System.Collections.Hashtable callaza_a_htMapovanie)
        {
            string loc_sMethodName = "CALLAZA_m_NacitanieHodnotRiadku";

            try
            {
                System.Collections.ArrayList loc_arSelectedRows = new System.Collections.ArrayList();
                switch (this.CALLAZA_p_SboForm.PaneLevel)
                {
                    case 1:
                        {
                            loc_arSelectedRows = this.CALLAZA_p_Matrixes["CALLAZA_MDPH"].CALLAZA_m_GetSelectedRows();
                            break;
                        }

                    case 2:
                        {
                            loc_arSelectedRows = this.CALLAZA_p_Matrixes["CALLAZA_MSV"].CALLAZA_m_GetSelectedRows();
                            break;
                        }

                    case 3:
                        {
                            loc_arSelectedRows = this.CALLAZA_p_Matrixes["CALLAZA_MKV"].CALLAZA_m_GetSelectedRows();
                            break;
                        }

                    case 4:
                        {
                            loc_arSelectedRows = this.CALLAZA_p_Matrixes["CALLAZA_MKH"].CALLAZA_m_GetSelectedRows();
                            break;
                        }

                    case 5:
                        {
                            loc_arSelectedRows = this.CALLAZA_p_Matrixes["CALLAZA_MOSS"].CALLAZA_m_GetSelectedRows();
                            break;
                        }
                }

                if (loc_arSelectedRows.Count > 0)
                {
                    System.Data.DataTable loc_dtMatrixRow = new System.Data.DataTable();
                    switch (this.CALLAZA_p_SboForm.PaneLevel)
                    {
                        case 1:
                            {
                                loc_dtMatrixRow = this.CALLAZA_p_Matrixes["CALLAZA_MDPH"].CALLAZA_m_GetRecord(callaza_a_iRow);
                                break;
                            }

                        case 2:
                            {
                                loc_dtMatrixRow = this.CALLAZA_p_Matrixes["CALLAZA_MSV"].CALLAZA_m_GetRecord(callaza_a_iRow);
                                break;
                            }

                        case 3:
                            {
                                loc_dtMatrixRow = this.CALLAZA_p_Matrixes["CALLAZA_MKV"].CALLAZA_m_GetRecord(callaza_a_iRow);
                                break;
                            }

                        case 4:
                            {
                                loc_dtMatrixRow = this.CALLAZA_p_Matrixes["CALLAZA_MKH"].CALLAZA_m_GetRecord(callaza_a_iRow);
                                break;
                            }

                        case 5:
                            {
                                loc_dtMatrixRow = this.CALLAZA_p_Matrixes["CALLAZA_MOSS"].CALLAZA_m_GetRecord(callaza_a_iRow);
                                break;
                            }
                    }

                    this.CALLAZA_p_SboForm.Freeze(true);

                    // Col0 and Col1 and their per-pane equivalents are skipped; the Col1 family is
                    // the ID column that CALLAZA_m_VymazRiadku deletes by. Every other column must
                    // have a mapping entry.
                    foreach (System.Data.DataColumn column in loc_dtMatrixRow.Columns)
                    {
                        switch (column.ColumnName)
                        {
                            case "Col0": { break; }
                            case "Col1": { break; }
                            case "SCol0": { break; }
                            case "SCol1": { break; }
                            case "KCol0": { break; }
                            case "KCol1": { break; }
                            case "KHCol0": { break; }
                            case "KHCol1": { break; }
                            case "OSSCol0": { break; }
                            case "OSSCol1": { break; }

                            default:
                                {
                                    string loc_sColValue = loc_dtMatrixRow.Rows[0][column.ColumnName].ToString();

                                    // A column without a mapping entry yields null here. The
                                    // resulting exception aborts the rest of the row and is
                                    // reported by the catch block at the end.
                                    string loc_sItem = callaza_a_htMapovanie[column.ColumnName].ToString();
                                    this.CALLAZA_p_Items[loc_sItem].CALLAZA_p_ValueConverted = loc_sColValue;

                                    switch (loc_sItem)
                                    {
                                        // This re-applies the CALLAZA_CSKVR rule right after HSKSP
                                        // is loaded. It sees the new CALLAZA_CSKVR value only when
                                        // that column came earlier in the record; otherwise the
                                        // item still holds its previous value.
                                        case "CALLAZA_HSKSP":
                                            {
                                                if (this.CALLAZA_p_Items["CALLAZA_HSKSP"].CALLAZA_p_SboItem.Visible && this.CALLAZA_p_Items["CALLAZA_CSKVR"].CALLAZA_p_ValueConverted == "A.2")
                                                {
                                                    this.CALLAZA_m_SwitchItemEnable("CALLAZA_HSKSP", true);
                                                }
                                                else
                                                {
                                                    this.CALLAZA_p_Items["CALLAZA_HSKSP"].CALLAZA_p_Value = "N";
                                                    this.CALLAZA_m_SwitchItemEnable("CALLAZA_HSKSP", false);
                                                }
                                                break;
                                            }

                                        // Same rule for HSKONP, based on CALLAZA_CSKVO showing
                                        // "C.1" or "C.2".
                                        case "CALLAZA_HSKONP":
                                            {
                                                if (this.CALLAZA_p_Items["CALLAZA_HSKONP"].CALLAZA_p_SboItem.Visible &&
                                                    (this.CALLAZA_p_Items["CALLAZA_CSKVO"].CALLAZA_p_ValueConverted == "C.1" || this.CALLAZA_p_Items["CALLAZA_CSKVO"].CALLAZA_p_ValueConverted == "C.2"))
                                                {
                                                    this.CALLAZA_m_SwitchItemEnable("CALLAZA_HSKONP", true);
                                                }
                                                else
                                                {
                                                    this.CALLAZA_p_Items["CALLAZA_HSKONP"].CALLAZA_p_Value = "N";
                                                    this.CALLAZA_m_SwitchItemEnable("CALLAZA_HSKONP", false);
                                                }
                                                break;
                                            }
                                    }
                                    break;
                                }
                        }
                    }

                    this.CALLAZA_p_SboForm.Freeze(false);

                }
            }
            catch (Exception ex)
            {
                // Errors are reported with the form name and this method's name prefixed, and are
                // not rethrown. The double-click handler therefore still calls its base.
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + "." + loc_sMethodName + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Deletes every selected row of the current pane's matrix from the user table by its ID,
        /// then refreshes that pane. With no selection, nothing is deleted and no refresh happens.
        /// </summary>
        private void CALLAZA_m_VymazRiadku(ref string callaza_a_sSelectNastavenie, ref string callaza_a_sTemplate, string callaza_a_sItemSAB)
        {
            string loc_sNastavenieID = "";

            try
            {
                System.Collections.ArrayList loc_arSelectedRows = new System.Collections.ArrayList();
                switch (this.CALLAZA_p_SboForm.PaneLevel)
                {
                    case 1:
                        {
                            loc_arSelectedRows = this.CALLAZA_p_Matrixes["CALLAZA_MDPH"].CALLAZA_m_GetSelectedRows();
                            break;
                        }

                    case 2:
                        {
                            loc_arSelectedRows = this.CALLAZA_p_Matrixes["CALLAZA_MSV"].CALLAZA_m_GetSelectedRows();
                            break;
                        }

                    case 3:
                        {
                            loc_arSelectedRows = this.CALLAZA_p_Matrixes["CALLAZA_MKV"].CALLAZA_m_GetSelectedRows();
                            break;
                        }

                    case 4:
                        {
                            loc_arSelectedRows = this.CALLAZA_p_Matrixes["CALLAZA_MKH"].CALLAZA_m_GetSelectedRows();
                            break;
                        }

                    case 5:
                        {
                            loc_arSelectedRows = this.CALLAZA_p_Matrixes["CALLAZA_MOSS"].CALLAZA_m_GetSelectedRows();
                            break;
                        }
                }

                if (loc_arSelectedRows.Count > 0)
                {
                    System.Data.DataTable loc_dtMatrixRows = new System.Data.DataTable();
                    string loc_sColNastavenieID = "";

                    switch (this.CALLAZA_p_SboForm.PaneLevel)
                    {
                        // Each pane's ID column follows its prefix: Col1, SCol1, KCol1, KHCol1,
                        // OSSCol1.
                        case 1: { loc_dtMatrixRows = this.CALLAZA_p_Matrixes["CALLAZA_MDPH"].CALLAZA_m_GetRecords(loc_arSelectedRows); loc_sColNastavenieID = "Col1"; break; }
                        case 2: { loc_dtMatrixRows = this.CALLAZA_p_Matrixes["CALLAZA_MSV"].CALLAZA_m_GetRecords(loc_arSelectedRows); loc_sColNastavenieID = "SCol1"; break; }
                        case 3: { loc_dtMatrixRows = this.CALLAZA_p_Matrixes["CALLAZA_MKV"].CALLAZA_m_GetRecords(loc_arSelectedRows); loc_sColNastavenieID = "KCol1"; break; }
                        case 4: { loc_dtMatrixRows = this.CALLAZA_p_Matrixes["CALLAZA_MKH"].CALLAZA_m_GetRecords(loc_arSelectedRows); loc_sColNastavenieID = "KHCol1"; break; }
                        case 5: { loc_dtMatrixRows = this.CALLAZA_p_Matrixes["CALLAZA_MOSS"].CALLAZA_m_GetRecords(loc_arSelectedRows); loc_sColNastavenieID = "OSSCol1"; break; }
                    }

                    foreach (System.Data.DataRow loc_drRow in loc_dtMatrixRows.Rows)
                    {
                        loc_sNastavenieID = loc_drRow[loc_sColNastavenieID].ToString();
                        // The ID read from the matrix is brought to eight characters by
                        // CALLAZA_m_DoplnNaPocetZnakov before it is used as the record key for the
                        // delete.
                        loc_sNastavenieID = this.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(loc_sNastavenieID, 8);

                        CALLAZA_RecordResult loc_callazaRecDeleteResult;
                        loc_callazaRecDeleteResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(this.callaza_i_sUserTableName, loc_sNastavenieID);

                        // A failed delete is shown and the loop goes on with the next selected
                        // row, so some rows can be deleted while others remain.
                        if (loc_callazaRecDeleteResult.CALLAZA_p_IsError)
                        {
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(loc_callazaRecDeleteResult.CALLAZA_p_ErrorDescription);
                        }
                    }

                    // Additive values are cleared before the refresh, so none registered earlier
                    // can leak into the next insert or update.
                    this.CALLAZA_p_AdditiveValues.Clear();
                    this.CALLAZA_m_RefreshMatrix(false, ref callaza_a_sSelectNastavenie, ref callaza_a_sTemplate, callaza_a_sItemSAB);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Adds a mapping row for the current pane's template and tax group, or updates the
        /// existing one after confirmation. The mandatory-item test and a non-empty tax group gate
        /// the write. Which items are stored depends on PaneLevel, and the matrix is refreshed only
        /// after a successful write.
        /// </summary>
        private void CALLAZA_m_InsertRiadku(ref string callaza_a_sSelectNastavenie, ref string callaza_a_sTemplate, string callaza_a_sItemSAB)
        {
            string loc_sID = "";
            string loc_sSelectExistuje = "";
            string loc_sMessage = "";
            int MessStav = 0;

            CALLAZA_RecordResult loc_callazaRecResult = null;

            try
            {
                string danSkup = "";

                // The tax group comes from the pane's own combo. A PaneLevel outside 1 to 5 leaves
                // it empty, so the tax-group test refuses the add.
                switch (this.CALLAZA_p_SboForm.PaneLevel)
                {
                    case 1: { danSkup = this.CALLAZA_p_Items["CALLAZA_CDDS"].CALLAZA_p_Value; break; }
                    case 2: { danSkup = this.CALLAZA_p_Items["CALLAZA_CSDS"].CALLAZA_p_Value; break; }
                    case 3: { danSkup = this.CALLAZA_p_Items["CALLAZA_CKDS"].CALLAZA_p_Value; break; }
                    case 4: { danSkup = this.CALLAZA_p_Items["CALLAZA_CKHDS"].CALLAZA_p_Value; break; }
                    case 5: { danSkup = this.CALLAZA_p_Items["CALLAZA_COSSDS"].CALLAZA_p_Value; break; }
                }
                
                if (this.CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out loc_sMessage))
                {
                    if (this.CALLAZA_m_TestDanovejSkupiny(out loc_sMessage, ref danSkup))
                    {
                        // The existence query takes the template as callaza_parameter1 and the tax
                        // group as callaza_parameter2. Each template and tax group pair is treated
                        // as one mapping row.
                        loc_sSelectExistuje = this.callaza_i_sSelectExistujeNastavenie.Replace("callaza_parameter1", callaza_a_sTemplate);
                        loc_sSelectExistuje = loc_sSelectExistuje.Replace("callaza_parameter2", danSkup);
                        CALLAZA.Base.DataSupply.CALLAZA_DataSupply loc_callazaDataSupply = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(loc_sSelectExistuje);

                        // MessStav 0 means insert; 1 means update the existing row. Any other
                        // button number from the confirmation box means do nothing.
                        MessStav = 0;

                        // nastavenie pre danovu skupinu existuje, pre dane tab Zakladne nastavenia DPH je potrebne sa spytat ci robime update
                        if (loc_callazaDataSupply.CALLAZA_p_Rows.Count == 1)
                        {
                            // The localised text carries its two button captions at the end,
                            // separated by "%". For text "Q%A%B", the first cut gives "B" as the
                            // second caption, the second cut gives "A" as the first caption, and
                            // "Q" is shown. Any "#" in a caption becomes "&". Text with fewer than
                            // two "%" makes Substring throw.
                            this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_InsertRiadku_01");
                            string loc_butOneText, loc_butOneMessage;

                            loc_butOneMessage = this.callaza_i_sErrMsg.Substring(this.callaza_i_sErrMsg.LastIndexOf("%") + 1).Replace("#", "&");
                            this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Substring(0, this.callaza_i_sErrMsg.LastIndexOf("%"));
                            loc_butOneText = this.callaza_i_sErrMsg.Substring(this.callaza_i_sErrMsg.LastIndexOf("%") + 1).Replace("#", "&");
                            this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Substring(0, this.callaza_i_sErrMsg.LastIndexOf("%"));

                            // The box uses two buttons with the second as default and returns the
                            // number of the button pressed. Only the first button, value 1, leads
                            // to an update.
                            MessStav = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, loc_butOneText, loc_butOneMessage);
                        }

                        if (MessStav <= 1)
                        {
                            switch (this.CALLAZA_p_SboForm.PaneLevel)
                            {
                                case 1:
                                    {
                                        // Each entry registers a key, the user table, the target
                                        // field and the value from the current pane's items. Panes
                                        // 3 and 4 reuse the keys DSL and POM for the
                                        // U_CALLAZA_SSKV and U_CALLAZA_SOKV fields.
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("DS", this.callaza_i_sUserTableName, "U_CALLAZA_DS", danSkup);
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("ZD", this.callaza_i_sUserTableName, "U_CALLAZA_ZD", this.CALLAZA_p_Items["CALLAZA_CZD"].CALLAZA_p_Value);
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("DAN", this.callaza_i_sUserTableName, "U_CALLAZA_DAN", this.CALLAZA_p_Items["CALLAZA_CDAN"].CALLAZA_p_Value);
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("ZD2", this.callaza_i_sUserTableName, "U_CALLAZA_ZD2", this.CALLAZA_p_Items["CALLAZA_CZD2"].CALLAZA_p_Value);
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("DAN2", this.callaza_i_sUserTableName, "U_CALLAZA_DAN2", this.CALLAZA_p_Items["CALLAZA_CDAN2"].CALLAZA_p_Value);
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("OZD", this.callaza_i_sUserTableName, "U_CALLAZA_OZD", this.CALLAZA_p_Items["CALLAZA_COZD"].CALLAZA_p_Value);
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("ODAN", this.callaza_i_sUserTableName, "U_CALLAZA_ODAN", this.CALLAZA_p_Items["CALLAZA_CODAN"].CALLAZA_p_Value);
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("ODN2", this.callaza_i_sUserTableName, "U_CALLAZA_ODN2", this.CALLAZA_p_Items["CALLAZA_CODN2"].CALLAZA_p_Value);
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("KP", this.callaza_i_sUserTableName, "U_CALLAZA_KP", this.CALLAZA_p_Items["CALLAZA_CKP"].CALLAZA_p_Value);
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("PZ", this.callaza_i_sUserTableName, "U_CALLAZA_PZ", this.CALLAZA_p_Items["CALLAZA_HPZ"].CALLAZA_p_Value);
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("DKDOK", this.callaza_i_sUserTableName, "U_CALLAZA_DKDOK", this.CALLAZA_p_Items["CALLAZA_HDKDOK"].CALLAZA_p_Value);
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("KPP", this.callaza_i_sUserTableName, "U_CALLAZA_KPP", this.CALLAZA_p_Items["CALLAZA_CKPP"].CALLAZA_p_Value);
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("VZF", this.callaza_i_sUserTableName, "U_CALLAZA_VZF", this.CALLAZA_p_Items["CALLAZA_HVZF"].CALLAZA_p_Value);
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("NC", this.callaza_i_sUserTableName, "U_CALLAZA_NC", this.CALLAZA_p_Items["CALLAZA_HNC"].CALLAZA_p_Value);
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("SAB", this.callaza_i_sUserTableName, "U_CALLAZA_SAB", this.CALLAZA_p_Items["CALLAZA_CDSAB"].CALLAZA_p_Value);
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("SPZ", this.callaza_i_sUserTableName, "U_CALLAZA_SPZ", this.CALLAZA_p_Items["CALLAZA_CSPZ"].CALLAZA_p_Value);
                                        break;
                                    }
                                case 2:
                                    {
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("SAB", this.callaza_i_sUserTableName, "U_CALLAZA_SAB", this.CALLAZA_p_Items["CALLAZA_CSSAB"].CALLAZA_p_Value);
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("DS", this.callaza_i_sUserTableName, "U_CALLAZA_DS", danSkup);
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("DSL", this.callaza_i_sUserTableName, "U_CALLAZA_DSL", this.CALLAZA_p_Items["CALLAZA_HDSL"].CALLAZA_p_Value);
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("POM", this.callaza_i_sUserTableName, "U_CALLAZA_POM", this.CALLAZA_p_Items["CALLAZA_HPOM"].CALLAZA_p_Value);
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("VZF", this.callaza_i_sUserTableName, "U_CALLAZA_VZF", this.CALLAZA_p_Items["CALLAZA_HSVZF"].CALLAZA_p_Value);
                                        break;
                                    }
                                case 3:
                                    {
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("SAB", this.callaza_i_sUserTableName, "U_CALLAZA_SAB", this.CALLAZA_p_Items["CALLAZA_CKSAB"].CALLAZA_p_Value);
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("DS", this.callaza_i_sUserTableName, "U_CALLAZA_DS", danSkup);
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("DSL", this.callaza_i_sUserTableName, "U_CALLAZA_SSKV", this.CALLAZA_p_Items["CALLAZA_CSKVR"].CALLAZA_p_Value);
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("POM", this.callaza_i_sUserTableName, "U_CALLAZA_SOKV", this.CALLAZA_p_Items["CALLAZA_CSKVO"].CALLAZA_p_Value);
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("SKSP", this.callaza_i_sUserTableName, "U_CALLAZA_SP", this.CALLAZA_p_Items["CALLAZA_HSKSP"].CALLAZA_p_Value);
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("SKONP", this.callaza_i_sUserTableName, "U_CALLAZA_ONP", this.CALLAZA_p_Items["CALLAZA_HSKONP"].CALLAZA_p_Value);
                                        break;
                                    }

                                case 4:
                                    {
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("SAB", this.callaza_i_sUserTableName, "U_CALLAZA_SAB", this.CALLAZA_p_Items["CALLAZA_CKHSAB"].CALLAZA_p_Value);
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("DS", this.callaza_i_sUserTableName, "U_CALLAZA_DS", danSkup);
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("DSL", this.callaza_i_sUserTableName, "U_CALLAZA_SSKV", this.CALLAZA_p_Items["CALLAZA_CKHSBL"].CALLAZA_p_Value);
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("POM", this.callaza_i_sUserTableName, "U_CALLAZA_SOKV", this.CALLAZA_p_Items["CALLAZA_CKHSPL"].CALLAZA_p_Value);
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("TS", this.callaza_i_sUserTableName, "U_CALLAZA_TS", this.CALLAZA_p_Items["CALLAZA_CKHTS"].CALLAZA_p_Value);
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("KPP", this.callaza_i_sUserTableName, "U_CALLAZA_KPP", this.CALLAZA_p_Items["CALLAZA_CKHKPP"].CALLAZA_p_Value);
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("KRP", this.callaza_i_sUserTableName, "U_CALLAZA_KRP", this.CALLAZA_p_Items["CALLAZA_CKHKRP"].CALLAZA_p_Value);
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("P44", this.callaza_i_sUserTableName, "U_CALLAZA_P44", this.CALLAZA_p_Items["CALLAZA_CKH44"].CALLAZA_p_Value);
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("PON", this.callaza_i_sUserTableName, "U_CALLAZA_PON", this.CALLAZA_p_Items["CALLAZA_HKHPN"].CALLAZA_p_Value);
                                        break;
                                    }

                                case 5:
                                    {
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("SAB", this.callaza_i_sUserTableName, "U_CALLAZA_SAB", this.CALLAZA_p_Items["CALLAZA_COSSSA"].CALLAZA_p_Value);
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("DS", this.callaza_i_sUserTableName, "U_CALLAZA_DS", danSkup);
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S", this.callaza_i_sUserTableName, "U_CALLAZA_STAT", this.CALLAZA_p_Items["CALLAZA_COSSS"].CALLAZA_p_Value);
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("SD", this.callaza_i_sUserTableName, "U_CALLAZA_STATD", this.CALLAZA_p_Items["CALLAZA_COSSSD"].CALLAZA_p_Value);
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("TSA", this.callaza_i_sUserTableName, "U_CALLAZA_TSA", this.CALLAZA_p_Items["CALLAZA_COSSTS"].CALLAZA_p_Value);
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("TDO", this.callaza_i_sUserTableName, "U_CALLAZA_TDO", this.CALLAZA_p_Items["CALLAZA_COSSTD"].CALLAZA_p_Value);
                                        break;
                                    }
                            }

                            switch (MessStav)
                            {
                                // An insert gets its new ID through the out parameter. An update
                                // takes the ID from the single row found by the existence query.
                                case 0: { loc_callazaRecResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordInsert(this.callaza_i_sUserTableName, out loc_sID, this.CALLAZA_p_ItemsChanged, this.CALLAZA_p_AdditiveValues); break; }
                                case 1: { loc_sID = loc_callazaDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns["ID"].CALLAZA_p_Value; loc_callazaRecResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(this.callaza_i_sUserTableName, loc_sID, this.CALLAZA_p_ItemsChanged, this.CALLAZA_p_AdditiveValues); break; }
                            }

                            // Cleared whatever the outcome, so the next add or delete starts with
                            // no additive values.
                            this.CALLAZA_p_AdditiveValues.Clear();

                            // Within this branch MessStav is 0 or 1, so one of the two cases has
                            // set the result before it is read here.
                            if (!loc_callazaRecResult.CALLAZA_p_IsError)
                            {
                                this.CALLAZA_m_RefreshMatrix(false, ref callaza_a_sSelectNastavenie, ref callaza_a_sTemplate, callaza_a_sItemSAB);
                            }
                            else
                            {
                                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(loc_callazaRecResult.CALLAZA_p_ErrorDescription);
                            }
                        }
                    }
                    else
                    {
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(loc_sMessage);
                    }
                }
                else
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(loc_sMessage);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// This only rejects an empty tax group. When it does, the message box is shown here and
        /// callaza_a_sErrMessage stays empty.
        /// </summary>
        private bool CALLAZA_m_TestDanovejSkupiny(out string callaza_a_sErrMessage, ref string callaza_a_sItemKodDPH)
        {
            callaza_a_sErrMessage = "";
            bool callaza_loc_bReturnValue = true;

            if (callaza_a_sItemKodDPH == "")
            {
                callaza_loc_bReturnValue = false;
                this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_TestDanovejSkupiny_01"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
            }

            return callaza_loc_bReturnValue;
        }

        private void CALLAZA_m_HandleCDSAB()
        {
            // The template field is re-read from the combo here, so callers that rolled the combo
            // back get the restored value.
            this.callaza_i_sTemplateDPH = this.CALLAZA_p_Items["CALLAZA_CDSAB"].CALLAZA_p_Value;
            // Indexing [0] requires the selected code to exist in the template list, which the
            // combo is expected to draw from. The row's Stat column decides the item layout below.
            DataRow drSablona = this.callaza_i_dtZoznamSablon.Select("Kod='" + this.CALLAZA_p_Items["CALLAZA_CDSAB"].CALLAZA_p_Value + "'")[0];
            string krajina = drSablona["Stat"].ToString();

            // Odstepnova sadzba
            switch (krajina)
            {
                // CZ and PL templates share one layout: the CZD2 list is open, the input-side code
                // and tax items and HPZ are locked, and HNC is locked. CZ then adds the CKPP date
                // items and the CSABKV link, while PL hides both.
                case "CZ":
                case "PL":
                    {
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_CZD2", true);
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_COZD", false);
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_CODAN", false);
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_CODN2", false);
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_HPZ", false);

                        if (krajina == "CZ")
                        {
                            this.CALLAZA_m_SwitchItemEnable("CALLAZA_CKPP", true);
                            this.CALLAZA_m_SwitchItemEnable("CALLAZA_EKPPD", true);
                            // The date item gets today's date, which CALLAZA_m_LoadForm and the
                            // VALIDATE handler later use to fill the CALLAZA_CKPP list.
                            this.CALLAZA_p_Items["CALLAZA_EKPPD"].CALLAZA_p_Value = this.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSAP();

                            this.CALLAZA_p_Items["CALLAZA_LSABKH"].CALLAZA_p_SboItem.Visible = true;
                            // CALLAZA_CSABKV is selected by value, using CALLAZA_CDSAB's
                            // description as that value.
                            string loc_sAbb = this.CALLAZA_p_Items["CALLAZA_CDSAB"].CALLAZA_p_SboComboBox.Selected.Description;
                            this.CALLAZA_p_Items["CALLAZA_CSABKV"].CALLAZA_p_SboComboBox.Select(loc_sAbb, BoSearchKey.psk_ByValue);

                            // The three listed CZ descriptions lock CALLAZA_CSPZ. Any other CZ
                            // description unlocks it.
                            switch (this.CALLAZA_p_Items["CALLAZA_CDSAB"].CALLAZA_p_ComboDescription)
                            {
                                case "dph2013cz_1":
                                case "dph2011cz_1":
                                case "dph2010cz_1":
                                    {
                                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_CSPZ", false);
                                        break;
                                    }

                                default:
                                    {
                                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_CSPZ", true);
                                        break;
                                    }
                            }
                        }
                        else
                        {
                            this.CALLAZA_m_SwitchItemEnable("CALLAZA_CKPP", false);
                            this.CALLAZA_m_SwitchItemEnable("CALLAZA_EKPPD", false);

                            this.CALLAZA_p_Items["CALLAZA_LSABKH"].CALLAZA_p_SboItem.Visible = false;
                            this.CALLAZA_p_Items["CALLAZA_CSABKV"].CALLAZA_p_SboItem.Visible = false;

                            this.CALLAZA_m_SwitchItemEnable("CALLAZA_CSPZ", false);
                        }

                        this.CALLAZA_p_Items["CALLAZA_LSABKV"].CALLAZA_p_SboItem.Visible = false;

                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_HNC", false);
                        break;
                    }
                // Every other country opens the input-side items and HPZ, locks HPOM and the CKPP
                // date items, and shows the CSABKV link selected as for CZ.
                default:
                    {
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_CZD2", false);
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_COZD", true);
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_CODAN", true);
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_CODN2", true);
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_HPZ", true);
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_HPOM", false);
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_CKPP", false);
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_EKPPD", false);

                        this.CALLAZA_p_Items["CALLAZA_LSABKV"].CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items["CALLAZA_CSABKV"].CALLAZA_p_SboItem.Visible = true;
                        string loc_sAbb = this.CALLAZA_p_Items["CALLAZA_CDSAB"].CALLAZA_p_SboComboBox.Selected.Description;
                        this.CALLAZA_p_Items["CALLAZA_CSABKV"].CALLAZA_p_SboComboBox.Select(loc_sAbb, BoSearchKey.psk_ByValue);

                        this.CALLAZA_p_Items["CALLAZA_LSABKH"].CALLAZA_p_SboItem.Visible = false;
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_CSPZ", false);
                        break;
                    }
            }

            // KolonkyZakl must parse as an integer, or int.Parse throws. A positive count takes
            // the base-column list per template; zero or less takes it per country. Example:
            // KolonkyZakl "0" with Stat "SK" runs the per-country query with "SK" substituted.
            int loc_kolonkyZakl = int.Parse(drSablona["KolonkyZakl"].ToString());
            string loc_select = "";
            if (loc_kolonkyZakl > 0)
            {
                // Replace matches the bare token "callaza_parameter", so it would also hit the
                // start of any "callaza_parameter1" in this query.
                loc_select = this.callaza_i_sSelectKolonkyZakladPodlaSablony.Replace("callaza_parameter", this.CALLAZA_p_Items["CALLAZA_CDSAB"].CALLAZA_p_Value);
            }
            else
            {
                loc_select = this.callaza_i_sSelectKolonkyZakladPodlaKrajiny.Replace("callaza_parameter", krajina);
            }
            // One list feeds all three base-code combos, so output and input sides offer the same
            // columns.
            this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CZD"].CALLAZA_p_SboComboBox, loc_select, true);
            this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CZD2"].CALLAZA_p_SboComboBox, loc_select, true);
            this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_COZD"].CALLAZA_p_SboComboBox, loc_select, true);

            // Same choice for the tax-amount columns, driven by KolonkyDan. Its list fills the
            // four tax combos.
            int loc_kolonkyDan = int.Parse(drSablona["KolonkyDan"].ToString());
            loc_select = "";
            if (loc_kolonkyDan > 0)
            {
                loc_select = this.callaza_i_sSelectKolonkyDanPodlaSablony.Replace("callaza_parameter", this.CALLAZA_p_Items["CALLAZA_CDSAB"].CALLAZA_p_Value);
            }
            else
            {
                loc_select = this.callaza_i_sSelectKolonkyDanPodlaKrajiny.Replace("callaza_parameter", krajina);
            }
            this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CDAN"].CALLAZA_p_SboComboBox, loc_select, true);
            this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CDAN2"].CALLAZA_p_SboComboBox, loc_select, true);
            this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CODAN"].CALLAZA_p_SboComboBox, loc_select, true);
            this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CODN2"].CALLAZA_p_SboComboBox, loc_select, true);

            // CALLAZA_CKP is reset to value "1" on every DPH template change. The clear step that
            // follows leaves it alone.
            this.CALLAZA_p_Items["CALLAZA_CKP"].CALLAZA_p_SboComboBox.Select("1", BoSearchKey.psk_ByValue);
            
            this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CSPZ"].CALLAZA_p_SboComboBox, this.callaza_i_sSelectCZKolonkySumarPreZaklad, true);

            // Items are blanked last, after their value lists have been reloaded for the new
            // template.
            this.CALLAZA_m_VyprazdneniePoloziek(ref this.callaza_i_htMapovanieDPH);
        }

        private void CALLAZA_m_HandleCSSAB() // Sablona - Súhrnné DPH
        {
            // Summary pane: only HPOM depends on the template, and it is open for CZ templates and
            // locked for all others.
            this.callaza_i_sTemplateSVDPH = this.CALLAZA_p_Items["CALLAZA_CSSAB"].CALLAZA_p_Value;
            DataRow drSablona = this.callaza_i_dtZoznamSablon.Select("Kod='" + this.CALLAZA_p_Items["CALLAZA_CSSAB"].CALLAZA_p_Value + "'")[0];
            string krajina = drSablona["Stat"].ToString();
            
            if (krajina == "CZ")
            {
                this.CALLAZA_m_SwitchItemEnable("CALLAZA_HPOM", true);
            }
            else
            {
                this.CALLAZA_m_SwitchItemEnable("CALLAZA_HPOM", false);
            }

            this.CALLAZA_m_VyprazdneniePoloziek(ref this.callaza_i_htMapovanieSVDPH);
        }

        private void CALLAZA_m_HandleCKSAB() // Sablona - Kontrolný výkaz DPH
        {
            // KV pane. The code and language lists for CALLAZA_CSKVR and CALLAZA_CSKVO are
            // reloaded only when KolonkyKV is positive; otherwise both combos keep their previous
            // lists.
            this.callaza_i_sTemplateKVDPH = this.CALLAZA_p_Items["CALLAZA_CKSAB"].CALLAZA_p_Value;
            DataRow drSablona = this.callaza_i_dtZoznamSablon.Select("Kod='" + this.CALLAZA_p_Items["CALLAZA_CKSAB"].CALLAZA_p_Value + "'")[0];
            string krajina = drSablona["Stat"].ToString();

            int kolonkyKV = int.Parse(drSablona["KolonkyKV"].ToString());
            string loc_select = "";
            if (kolonkyKV > 0)
            {
                loc_select = this.callaza_i_sSelectKolonkyKVPodlaSablony.Replace("callaza_parameter", this.CALLAZA_p_Items["CALLAZA_CKSAB"].CALLAZA_p_Value);
                loc_select = loc_select.Replace("callaza_jazyk", CALLAZA_Lang.CALLAZA_p_MessagesLng);
                this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CSKVR"].CALLAZA_p_SboComboBox, loc_select, true);
                this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CSKVO"].CALLAZA_p_SboComboBox, loc_select, true);
            }
            
            // Clearing happens before the two switches, so the "N" they write into HSKSP and
            // HSKONP is not blanked again.
            this.CALLAZA_m_VyprazdneniePoloziek(ref this.callaza_i_htMapovanieKVDPH);

            // Template codes "42" and "47" hide HSKSP with value "N". Other codes show it but
            // locked until CALLAZA_CSKVR selects "A.2".
            switch (this.callaza_i_sTemplateKVDPH)
            {
                case "42":
                case "47":
                    {
                        this.CALLAZA_p_Items["CALLAZA_HSKSP"].CALLAZA_p_Value = "N";
                        this.CALLAZA_p_Items["CALLAZA_HSKSP"].CALLAZA_p_SboItem.Visible = false;
                        break;
                    }
                default:
                    {
                        this.CALLAZA_p_Items["CALLAZA_HSKSP"].CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_HSKSP", false);
                        break;
                    }
            }

            // Codes "42", "47" and "50" hide HSKONP with value "N". Other codes show it locked
            // until CALLAZA_CSKVO selects "C.1" or "C.2".
            switch (this.callaza_i_sTemplateKVDPH)
            {
                case "42":
                case "47":
                case "50":
                    {
                        this.CALLAZA_p_Items["CALLAZA_HSKONP"].CALLAZA_p_Value = "N";
                        this.CALLAZA_p_Items["CALLAZA_HSKONP"].CALLAZA_p_SboItem.Visible = false;
                        break;
                    }
                default:
                    {
                        this.CALLAZA_p_Items["CALLAZA_HSKONP"].CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_HSKONP", false);
                        break;
                    }
            }
        }

        private void CALLAZA_m_HandleCKHSAB() // Sablona - Kontrolný výkaz DPH
        {
            // KH pane: the two section combos share one list, reloaded only when KolonkyKH is
            // positive, with the template code and message language substituted.
            this.callaza_i_sTemplateKHDPH = this.CALLAZA_p_Items["CALLAZA_CKHSAB"].CALLAZA_p_Value;
            DataRow drSablona = this.callaza_i_dtZoznamSablon.Select("Kod='" + this.CALLAZA_p_Items["CALLAZA_CKHSAB"].CALLAZA_p_Value + "'")[0];
            string krajina = drSablona["Stat"].ToString();

            int kolonkyKH = int.Parse(drSablona["KolonkyKH"].ToString());
            string loc_select = "";
            if (kolonkyKH > 0)
            {
                loc_select = this.callaza_i_sSelectKolonkyKHPodlaSablony.Replace("callaza_parameter", this.CALLAZA_p_Items["CALLAZA_CKHSAB"].CALLAZA_p_Value);
                loc_select = loc_select.Replace("callaza_jazyk", CALLAZA_Lang.CALLAZA_p_MessagesLng);
                this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CKHSBL"].CALLAZA_p_SboComboBox, loc_select, true);
                this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CKHSPL"].CALLAZA_p_SboComboBox, loc_select, true);
            }
            
            this.CALLAZA_m_VyprazdneniePoloziek(ref this.callaza_i_htMapovanieKHDPH);
        }

        /// <summary>
        /// Metoda, ktorá skontroluje, či je vybraná šablóna, a ak nie je, vyhodí správu
        /// </summary>
        /// <param name="callaza_a_sErrMessage">chybová hláška</param>
        /// <returns> True / False </returns>
        private bool CALLAZA_m_TestCSAB(out string callaza_a_sErrMessage, ref string callaza_a_sItemSAB)
        {
            bool callaza_l_bRetTest = true;
            // The out message is always empty on return. An empty template combo is reported
            // through the box shown here, using the message key named
            // CALLAZA_m_TestDanovejSkupiny_02.
            callaza_a_sErrMessage = string.Empty;

            if (this.CALLAZA_p_Items[callaza_a_sItemSAB].CALLAZA_p_Value == "")
            {
                this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_TestDanovejSkupiny_02"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                callaza_l_bRetTest = false;
            }

            return callaza_l_bRetTest;
        }

        /// <summary>
        /// Kopírovanie nastavení DPH
        /// </summary>
        /// <param name="callaza_a_sTemplateIn">Šablona pre skopírovanie nastavení</param>
        /// <param name="callaza_a_sItemTemplateOut">Šablóna kde sa nastavenia kopírujú</param>
        private void CALLAZA_m_KopirujNastavenie(string callaza_a_sTemplateIn, string callaza_a_sItemTemplateOut)
        {
            // The copy target is mandatory only while this method runs, and the finally block
            // resets it. A copy happens only when source and target differ and the user confirms
            // with the first button. Equal templates produce a message instead. No matrix is
            // refreshed afterwards.
            try
            {
                this.CALLAZA_p_Items[callaza_a_sItemTemplateOut].CALLAZA_p_Mandatory = true;
                this.CALLAZA_m_ModeUpdate();
                if (this.CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out this.callaza_i_sErrMsg))
                {
                    if (callaza_a_sTemplateIn != this.CALLAZA_p_Items[callaza_a_sItemTemplateOut].CALLAZA_p_ValueConverted)
                    {
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KopirujNastavenie_01");
                        // The target's description replaces %par1% before the captions are cut
                        // from the end, so the text must still end with its two "%"-separated
                        // captions after the substitution.
                        this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", this.CALLAZA_p_Items[callaza_a_sItemTemplateOut].CALLAZA_p_ComboDescription);
                        string loc_butOneText, loc_butOneMessage;

                        loc_butOneMessage = this.callaza_i_sErrMsg.Substring(this.callaza_i_sErrMsg.LastIndexOf("%") + 1).Replace("#", "&");
                        this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Substring(0, this.callaza_i_sErrMsg.LastIndexOf("%"));
                        loc_butOneText = this.callaza_i_sErrMsg.Substring(this.callaza_i_sErrMsg.LastIndexOf("%") + 1).Replace("#", "&");
                        this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Substring(0, this.callaza_i_sErrMsg.LastIndexOf("%"));

                        if (this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, loc_butOneText, loc_butOneMessage) == 1)
                        {
                            System.Collections.ArrayList parametre = new System.Collections.ArrayList();
                            parametre.Add(callaza_a_sTemplateIn);
                            parametre.Add(this.CALLAZA_p_Items[callaza_a_sItemTemplateOut].CALLAZA_p_ValueConverted);

                            // The procedure name is built from the add-on's prefix and code. With
                            // prefix "X_" and code "ABC", it is sp_X_ABC_DPH_KopirujNDS. The
                            // procedure receives the source template first and the target template
                            // second.
                            CALLAZA.Base.StoredProcs.CALLAZA_ResultSP vysledok = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DPH_KopirujNDS", parametre);

                            if (vysledok.CALLAZA_p_IsError)
                            {
                                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(vysledok.CALLAZA_p_ErrorDescription);
                            }
                        }
                    }
                    else
                    {
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KopirujNastavenie_02");
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg);
                    }
                }
                else
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs on every path, including a refused test or an exception, so the copy target
                // never stays mandatory for later adds.
                this.CALLAZA_p_Items[callaza_a_sItemTemplateOut].CALLAZA_p_Mandatory = false;
            }
        }

        /// <summary>
        /// Metoda nastavenia hodnôt do validValues pre ComboBox kód PP pri fyzickom výkone.
        /// </summary>
        private void CALLAZA_m_HandleEKPPD(string callaza_a_sItem)
        {
            // CALLAZA_CKPP takes its date from CALLAZA_EKPPD. Any other item, such as
            // CALLAZA_CKHKPP, uses the current date in SQL form. An empty date is written into the
            // query as NULL, and any other date is wrapped in single quotes. Errors are shown with
            // the form and method name and not rethrown.
            try
            {
                string loc_sDátum;
                if (callaza_a_sItem == "CALLAZA_CKPP")
                { loc_sDátum = this.CALLAZA_p_Items["CALLAZA_EKPPD"].CALLAZA_p_ValueConverted; }
                else { loc_sDátum = this.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false); }

                string loc_select = this.callaza_i_sSelectKodPredmetuPlnenia.Replace("callaza_parameter1", loc_sDátum == "" ? "NULL" : "'" + loc_sDátum + "'");
                this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items[callaza_a_sItem].CALLAZA_p_SboComboBox, loc_select, true);
            }
            catch (Exception ex)
            {
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_HandleEKPPD: " + ex.Message);
            }
        }

        private void CALLAZA_m_HandleCOSSSA()  // Sablona - OSS
        {
            // OSS templates have no country-dependent items. The handler only records the template
            // and blanks the OSS items, restoring the origin-state default.
            this.callaza_i_sTemplateOSS = this.CALLAZA_p_Items["CALLAZA_COSSSA"].CALLAZA_p_Value;

            this.CALLAZA_m_VyprazdneniePoloziek(ref this.callaza_i_htMapovanieOSS);
        }

        #endregion Private

        #endregion Methods
    }
}
