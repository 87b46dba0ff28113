/*
 * Reads a per-language XML menu definition into flat ten-slot item lists, one per add-on top menu,
 * and then builds, extends or removes the matching entries under the module menu item through the
 * SAPbouiCOM menu API. Each normal load fills callaza_i_htMenus through
 * CALLAZA_m_GetMenusDescription. The normal existence check, both builds and both deletes read
 * that table, so a normal load has to run before the extended load or any delete can find
 * anything. Which records a pass builds depends on the info groups, on whether the add-on is
 * active, and on the licence or demo check of each record. A click on a known menu UID runs checks
 * that differ per item and then opens a form.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Runtime.InteropServices;
using SAPbouiCOM;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.Menu;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Kind of a menu item: the letter in slot 4 of the menu definition, as its character code.
    /// </summary>
    internal enum CALLAZA_e_MenuInfo
    {
        /// <summary>
        /// 'N' is character code 78. Records of this kind, and of Licence, are built by the
        /// ordinary load when the add-on is active, and each one still passes through the
        /// per-record licence or demo check.
        /// </summary>
        Normal = 'N',
        /// <summary>
        /// Shares the Normal group in CALLAZA_m_SetMenuInfoGroups. The builds and deletes in this
        /// class make no other distinction between Licence and Normal records.
        /// </summary>
        Licence = 'L',
        /// <summary>
        /// Built only by CALLAZA_m_CreateMenusExtended, which also sets the extended flag when it
        /// meets one, and removed by the extended unload.
        /// </summary>
        Extended = 'E',
        /// <summary>
        /// Grouped with Extended, so it takes the same add path in the extended build and the same
        /// remove path in the extended unload.
        /// </summary>
        LicenceExtended = 'X',
        /// <summary>
        /// Built only when the add-on is not active, through the code-table path of
        /// CALLAZA_m_CreateMenus. The extended build meets such records without changing its level
        /// holder.
        /// </summary>
        Upgrade = 'U'
    }

    /// <summary>
    /// Builds the add-on's report menu inside the client from a per-language XML definition and
    /// opens the matching form when one of its items is clicked. Each menu item is held as a flat
    /// record of 10 consecutive ArrayList slots: 0 level ("1".."6"), 1 type ("par", "POPUP" or
    /// "STRING"), 2 UID, 3 text, 4 CALLAZA_e_MenuInfo, 5 image file, 6 UID of the sibling to insert
    /// after, 7 modul, 8 submodul, 9 demo flag. Every loop in this class steps by 10 and reads
    /// these offsets, so the slot order must stay in step with CALLAZA_m_GetMenuDescription.
    /// </summary>
    public class CALLAZA_SAPMENU:CALLAZA_Menu
    {
        #region ========== Atributy ==========
        /// <summary>
        /// Kept here as well as passed to the base constructor. CALLAZA_p_AddOn returns it, and
        /// most calls to the client application, the company connection and the add-on settings go
        /// through it.
        /// </summary>
        private CALLAZA_AddOn  callaza_i_clsAddOn;
        /// <summary>
        /// Menu item returned by the base class's CALLAZA_m_GetModuleMenu. Every public load and
        /// unload fetches it again before use, and every build, lookup and delete of top-level
        /// entries starts from its SubMenus.
        /// </summary>
        private MenuItem   callaza_i_sboModuleMenuItem;
        /// <summary>
        /// True once the extended build has processed at least one Extended or LicenceExtended
        /// record, and false after the extended delete. It is the only state
        /// CALLAZA_m_ExistMenusExtended consults.
        /// </summary>
        private bool       callaza_i_bMenuUserExtended;
        /// <summary>
        /// Used as the form key when error texts for this menu are looked up by name.
        /// </summary>
        private string     callaza_i_sFormName = "CALLAZA_SAPMENU";
        /// <summary>
        /// Shared message buffer. The menu event fills it with the no-permission text.
        /// CALLAZA_m_EnabledMenuItem and CALLAZA_m_KontrolaVNAS overwrite it only on their failure
        /// paths, and after those paths the event reads it no more, so the prepared text is still
        /// in place whenever the permission branch shows it.
        /// </summary>
        private string     callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// Key is the UID of the add-on's own top menu item. Value is that menu's flat 10-slot item
        /// list. It is refilled on load and cleared on unload.
        /// </summary>
        private Hashtable  callaza_i_htMenus = new Hashtable();
        /// <summary>
        /// The three lists below group CALLAZA_e_MenuInfo values. Normal items are built by the
        /// ordinary load, Extended items only by the extended load, and Upgrade items only when the
        /// add-on is not active.
        /// </summary>
        private ArrayList  callaza_i_alInfoNormal = new ArrayList();
        /// <summary>
        /// Also the filter that CALLAZA_m_DeleteMenusExtended hands to
        /// CALLAZA_m_DeleteSelectedMenu, so this list decides which entries the extended unload
        /// removes.
        /// </summary>
        private ArrayList  callaza_i_alInfoExtended = new ArrayList();
        /// <summary>
        /// Passed to CALLAZA_m_GetMenuStructure as the group whose presence decides whether the
        /// inactive build runs at all. Both builds also test it per record.
        /// </summary>
        private ArrayList  callaza_i_alInfoUpgrade = new ArrayList();
        /// <summary>
        /// Set by the menu event just before a shared form opens. The form reads it back through
        /// CALLAZA_p_KodCiselnika to tell which register or variant was chosen.
        /// </summary>
        private string     callaza_i_sKodCiselnika = "";
        #endregion

        #region ========== Konstruktor==========
        /// <summary>
        /// Hands both arguments to the base constructor. The menu name is not kept in this class,
        /// while the add-on object is also stored in callaza_i_clsAddOn.
        /// </summary>
        public CALLAZA_SAPMENU(CALLAZA_AddOn  callaza_a_clsAddOn, string callaza_a_sMenuName)
            :base(callaza_a_clsAddOn, callaza_a_sMenuName)
        {
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
        }
        #endregion

        #region ========== Indexery ==========
        /// <summary>
        /// Read-only access to the add-on stored by the constructor. The description reader, the
        /// image and licence helpers and the menu event read the namespace prefix, the add-on code,
        /// paths and settings through it.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return this.callaza_i_clsAddOn;
            }
        }

        /// <summary>
        /// Shortcut to the add-on's business object. The demo check and the data query of
        /// CALLAZA_m_KontrolaVNAS receive it from here.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return callaza_i_clsAddOn.CALLAZA_p_Bussiness;
            }
        }

        //MenuUserExtended
        public bool CALLAZA_p_MenuUserExtended
        {
            get { return callaza_i_bMenuUserExtended; }
            // No check is made on set. CALLAZA_m_CreateMenusExtended sets it to true and
            // CALLAZA_m_DeleteMenusExtended to false, and since the setter is public, code outside
            // this class can change it as well.
            set { callaza_i_bMenuUserExtended = value; }
        }

        public string CALLAZA_p_KodCiselnika
        {
            // Holds whatever code the last handled menu click stored, or an empty string before
            // the first such click. Clicks that open other forms leave it unchanged.
            get { return callaza_i_sKodCiselnika; }
        }
        #endregion

        #region ========== Metódy CALLAZA_Menu ==========
        /// <summary>
        /// <para>Uloží jednotlivé zadania skupiny</para>
        /// </summary>
        public override void CALLAZA_m_SetMenuInfoGroups()
        {
            // Only appends. The lists are not cleared first, so a second call adds duplicate
            // entries, which does not change the result of any Contains test made on them.
            try
            {
                // The builds test membership in these lists, so they must be filled before the
                // first load. With an empty Normal list, the build for an active add-on adds no
                // item at all.
                callaza_i_alInfoNormal.Add(CALLAZA_e_MenuInfo.Normal);
                callaza_i_alInfoNormal.Add(CALLAZA_e_MenuInfo.Licence);

                callaza_i_alInfoExtended.Add(CALLAZA_e_MenuInfo.Extended);
                callaza_i_alInfoExtended.Add(CALLAZA_e_MenuInfo.LicenceExtended);

                // With an empty Upgrade list, CALLAZA_m_GetMenuStructure returns false, and the
                // build for an inactive add-on adds nothing for any top menu.
                callaza_i_alInfoUpgrade.Add(CALLAZA_e_MenuInfo.Upgrade);
            }
            catch (Exception callaza_a_cd)
            {
                // Rethrowing the caught object passes the same exception to the caller, with its
                // stack trace starting here. The same pattern recurs through the class.
                throw callaza_a_cd;
            }
        }

        /// <summary>
        /// <para>Načítanie CALLAZA menu</para>
        /// </summary>
        public override void CALLAZA_m_LoadCallazaMenu()
        {
            try
            {
                // CALLAZA_m_FreezeMenu is called with true before any menu change and with false
                // in finally, so each pass is bracketed by one matching pair.
                CALLAZA_m_FreezeMenu(true);

                // The module menu is fetched again on each call rather than cached across loads,
                // because every later lookup and insert starts from this item.
                callaza_i_sboModuleMenuItem = CALLAZA_m_GetModuleMenu();
                // This replaces the cached description every time. The existence check below
                // compares the live menu against this freshly read list.
                callaza_i_htMenus = CALLAZA_m_GetMenusDescription(CALLAZA_p_MenuFileName, CALLAZA_p_MenuSchema, CALLAZA.Base.CALLAZA_Lang.CALLAZA_p_MessagesLng);

                //Nahrávaj menu ak neexistuje
                if (!CALLAZA_m_ExistMenus())
                {
                    // Runs only when none of the described top menus is found under the module
                    // menu. If any one of them is found, nothing is built, including other top
                    // menus from the same file.
                    CALLAZA_m_CreateMenus();
                }
            }
            catch (System.Exception callaza_a_cd)
            {
                throw callaza_a_cd;
            }
            finally
            {
                // The unfreeze sits in finally so that a failed load does not leave the client
                // menu frozen.
                CALLAZA_m_FreezeMenu(false);
            }
        }

        /// <summary>
        /// <para>Zrušenie CALLAZA menu</para>
        /// </summary>
        public override void CALLAZA_m_UnLoadCallazaMenu()
        {
            try
            {
                CALLAZA_m_FreezeMenu(true);

                // Fetched again because the delete walks down from this item. An unload that runs
                // without a load in the same session still works from the fresh value.
                callaza_i_sboModuleMenuItem = CALLAZA_m_GetModuleMenu();

                //Zmaž všetky menu
                CALLAZA_m_DeleteMenus();
                // Cleared after the delete, because the delete walks this table. Until the next
                // normal load, the existence check then returns false and the extended delete
                // finds nothing to remove.
                callaza_i_htMenus.Clear();
            }
            catch (System.Exception callaza_a_cd)
            {
                throw callaza_a_cd;
            }
            finally
            {
                CALLAZA_m_FreezeMenu(false);
            }
        }

        /// <summary>
        /// <para>Načítanie Extended CALLAZA menu</para>
        /// </summary>
        public override void CALLAZA_m_LoadCallazaExtendedMenu()
        {
            try
            {
                CALLAZA_m_FreezeMenu(true);

                // The extended load does not read the XML again. It works from the description
                // cached by the last normal load, so with no earlier load the table is empty, the
                // existence check is false and nothing is built.
                callaza_i_sboModuleMenuItem = CALLAZA_m_GetModuleMenu();

                //Nahrávaj menu ak neexistuje a ak existuje a nie je extended teraz načítaj Extended
                if (CALLAZA_m_ExistMenus() && !CALLAZA_m_ExistMenusExtended())
                {
                    // After this call the flag is true only if the add-on is active and the build
                    // met an Extended or LicenceExtended record that passed its licence check.
                    CALLAZA_m_CreateMenusExtended();
                }
            }
            catch (System.Exception callaza_a_cd)
            {
                throw callaza_a_cd;
            }
            finally
            {
                CALLAZA_m_FreezeMenu(false);
            }
        }

        /// <summary>
        /// <para>Zrušenie Extended CALLAZA menu</para>
        /// </summary>
        public override void CALLAZA_m_UnLoadCallazaExtendedMenu()
        {
            try
            {
                CALLAZA_m_FreezeMenu(true);

                // Fetched again so that the search below starts from the current module menu
                // rather than from an item kept since an earlier load.
                callaza_i_sboModuleMenuItem = CALLAZA_m_GetModuleMenu();

                //Zmaž extended menu
                CALLAZA_m_DeleteMenusExtended();
            }
            catch (System.Exception callaza_a_cd)
            {
                throw callaza_a_cd;
            }
            finally
            {
                CALLAZA_m_FreezeMenu(false);
            }
        }

        /// <summary>
        /// <para>Funkcia zo zadaného xml súboru, jeho schémy a kódu lokalizačného jazyka
        /// vráti Hashtable s kľúčom CALLAZA menu a zoznam jednotlivých položiek menu pre danú lokalizáciu</para>
        /// </summary>
        private Hashtable CALLAZA_m_GetMenusDescription(string callaza_a_sXmlFilePath, string callaza_a_sXmlSchemaPath, string callaza_a_sLng)
        {
            // One entry per level-1 row of the chosen language. The key is the main-menu UID found
            // in that row's subtree, and the value is its flat item list.
            Hashtable callaza_l_htMenu = new Hashtable();
            // Table names come from the schema. The level tables must be named level1 to level6,
            // both for this lookup and for the child-row walk in CALLAZA_m_GetMenuDescription.
            string callaza_l_sXmlTableLevel1 = "level1";
            DataSet callaza_l_dsMenuDataSet = null;
            ArrayList callaza_l_alMenu = new ArrayList();

            try
            {
                callaza_l_dsMenuDataSet = new DataSet();

                try
                {
                    // In secured mode the file on disk is encrypted. It is decrypted into a string
                    // first and then parsed from memory.
                    if (base.CALLAZA_p_AddOn.CALLAZA_p_Sec)
                    {
                        // The stream is handed open to the decryption call and closed right after
                        // that call returns.
                        var streamMenu = new System.IO.FileStream(callaza_a_sXmlFilePath, FileMode.Open, FileAccess.Read);
                        string callaza_l_sEncodedXmlMenu = base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", streamMenu);
                        streamMenu.Close();

                        // The schema is read before the data so that the level tables, their
                        // parent/child relations and the columns read later already exist when the
                        // XML is parsed.
                        callaza_l_dsMenuDataSet.ReadXmlSchema(callaza_a_sXmlSchemaPath);

                        StringReader stringReader = new StringReader(callaza_l_sEncodedXmlMenu);
                        callaza_l_dsMenuDataSet.ReadXml(stringReader, XmlReadMode.Auto);
                        stringReader.Close();
                    }
                    else
                    {
                        callaza_l_dsMenuDataSet.ReadXmlSchema(callaza_a_sXmlSchemaPath);
                        callaza_l_dsMenuDataSet.ReadXml(callaza_a_sXmlFilePath);
                    }
                }
                catch
                {
                    // Any failure in the reads above, including a decryption or parse error, is
                    // replaced by this message, and the original exception is not attached as an
                    // inner exception.
                    throw new System.Exception("Menu File or Schema not found: " + callaza_a_sXmlFilePath + " / " + callaza_a_sXmlSchemaPath);
                }


                // When the level1 table is missing or the language has no rows, a message box is
                // shown and an empty table is returned. The load then finds no menus and builds
                // nothing, without raising an error.
                if (callaza_l_dsMenuDataSet.Tables.Contains(callaza_l_sXmlTableLevel1))
                {
                    string callaza_l_sMainMenu = "";

                    // The language code is pasted straight into the filter text, so a code that
                    // contains a quote character breaks the expression.
                    DataRow[] callaza_l_drMenus = callaza_l_dsMenuDataSet.Tables[callaza_l_sXmlTableLevel1].Select("lng='" + callaza_a_sLng + "'", "id");
                    // An empty filter result counts as an unknown language even when the file
                    // holds rows for other languages.
                    if (callaza_l_drMenus.Length > 0)
                    {
                        // Rows arrive sorted by the id column. The later builds enumerate a
                        // Hashtable, whose order is not tied to insertion, so top menus are not
                        // necessarily built in id order.
                        foreach (DataRow drMenu in callaza_l_drMenus)
                        {
                            // Each call returns a fresh list, and the main-menu key comes back
                            // through the out parameter.
                            callaza_l_alMenu = CALLAZA_m_GetMenuDescription(drMenu, callaza_a_sLng, out callaza_l_sMainMenu);
                            // Hashtable.Add throws on a duplicate key. Two level-1 rows that yield
                            // the same main-menu UID, including two that both yield "", stop the
                            // whole load.
                            callaza_l_htMenu.Add(callaza_l_sMainMenu, callaza_l_alMenu);
                        }
                    }
                    else
                    {
                        callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox("Selected Language not found in Menu File!", 1, "", "", "");
                    }
                }
                else
                {
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox("Invalid Menu File!", 1, "", "", "");
                }
            }
            catch (Exception callaza_a_cd)
            {
                throw callaza_a_cd;
            }
            finally
            {
                // Disposal runs on every path, including after the not-found exception and after a
                // duplicate-key failure.
                if (!(callaza_l_dsMenuDataSet is null))
                {
                    callaza_l_dsMenuDataSet.Dispose();
                }
            }

            // The table is returned even when it is empty, so the caller's existence check and
            // builds simply iterate nothing.
            return callaza_l_htMenu;
        }

        /// <summary>
        /// <para>Funkcia pre drMenu a lng vráti phMenu a alMenu</para>
        /// <list type="">
        /// <item>
        /// <term>drMenu</term>
        /// <description>DataRow s CALLAZA menu</description>
        /// </item>
        /// <item>
        /// <term>lng</term>
        /// <description>kód lokalizačného jazyka</description>
        /// </item>
        /// <item>
        /// <term>phMenu</term>
        /// <description>kľúč (UID) CALLAZA menu</description>
        /// </item>
        /// <item>
        /// <term>alMenu</term>
        /// <description>ArrayList s položkami menu</description>
        /// </item>
        /// </list>
        /// </summary>
        private ArrayList CALLAZA_m_GetMenuDescription(DataRow dr1, string callaza_a_sLng, out string callaza_a_sMainMenu)
        {
            // Filled in pre-order: each row's ten slots first, then those of its children, down to
            // level 6. A record's level therefore places it under the nearest earlier record one
            // level higher.
            ArrayList callaza_l_alMenu = new ArrayList();
            // Stays empty unless some row in this subtree has an item UID that starts with the
            // namespace prefix plus the add-on code. The first such row in pre-order wins.
            // Example: with level-1 UID X and level-2 UID P1 carrying that prefix, the key is P1.
            callaza_a_sMainMenu = "";

            int callaza_l_iLevel = 1;
            int callaza_l_iItemPos;
            string callaza_l_sXmlTableLevel1 = "level1";
            string callaza_l_sXmlTableLevel2 = "level2";
            string callaza_l_sXmlTableLevel3 = "level3";
            string callaza_l_sXmlTableLevel4 = "level4";
            string callaza_l_sXmlTableLevel5 = "level5";
            string callaza_l_sXmlTableLevel6 = "level6";
            string callaza_l_sItemDescription = "";

            try
            {
                // callaza_l_iLevel goes up by one before each deeper loop and down by one after
                // it, so the level written into slot 0 always matches the depth of the row being
                // read.
                callaza_l_iItemPos = callaza_l_iLevel;
                // Level is stored as text ("1" to "6"), and every reader compares strings, so slot
                // 0 must hold exactly these digits.
                callaza_l_alMenu.Add(callaza_l_iItemPos.ToString());
                // "par" is only a placeholder. It is replaced once the row's children have been
                // counted.
                callaza_l_alMenu.Add("par");
                // Values are read by the column's ordinal from ItemArray. A column missing from
                // the table gives a null column object and throws here. A DBNull cell later reads
                // as an empty string when the builders call ToString.
                callaza_l_sItemDescription = dr1.ItemArray.GetValue(dr1.Table.Columns["item"].Ordinal).ToString();
                // The plain & evaluates both sides. This is harmless here because neither side has
                // side effects.
                callaza_a_sMainMenu = ((callaza_a_sMainMenu == "") & (callaza_l_sItemDescription.StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))) ? callaza_l_sItemDescription : callaza_a_sMainMenu;
                callaza_l_alMenu.Add(callaza_l_sItemDescription);
                // Text, image, beforeitem, modul, submodul and demo are stored as raw cell
                // objects. Only the item UID and the info letter are converted at this point.
                callaza_l_alMenu.Add(dr1.ItemArray.GetValue(dr1.Table.Columns["txt"].Ordinal));
                // The info column must not be empty, because the conversion reads its first
                // character.
                callaza_l_alMenu.Add(this.CALLAZA_m_ConvertStringToMenuInfo(dr1.ItemArray.GetValue(dr1.Table.Columns["info"].Ordinal).ToString()));
                callaza_l_alMenu.Add(dr1.ItemArray.GetValue(dr1.Table.Columns["img"].Ordinal));
                // Slot 6 names the sibling after which the builders insert this item. An empty
                // value appends the item at the end of its parent.
                callaza_l_alMenu.Add(dr1.ItemArray.GetValue(dr1.Table.Columns["beforeitem"].Ordinal));
                callaza_l_alMenu.Add(dr1.ItemArray.GetValue(dr1.Table.Columns["modul"].Ordinal));
                callaza_l_alMenu.Add(dr1.ItemArray.GetValue(dr1.Table.Columns["submodul"].Ordinal));
                // Slot 9 is compared with "Y" by the demo text and licence checks. Any other value
                // counts as not demo.
                callaza_l_alMenu.Add(dr1.ItemArray.GetValue(dr1.Table.Columns["demo"].Ordinal));

                //Automatická zmena typu pre popup položky menu (POPUP)
                DataRow[] dr2 = dr1.GetChildRows(callaza_l_sXmlTableLevel1 + "_" + callaza_l_sXmlTableLevel2);
                // A row with no children becomes a STRING item, and one with children becomes a
                // POPUP. The scan covers the whole list, but earlier records at this level are
                // already resolved, so only the record just added still reads "par".
                if (dr2.Length == 0)
                {
                    for (int callaza_l_i = 0; callaza_l_i < callaza_l_alMenu.Count; callaza_l_i += 10)
                    {
                        if ((callaza_l_alMenu[callaza_l_i].ToString() == callaza_l_iItemPos.ToString()) && (callaza_l_alMenu[callaza_l_i + 1].ToString() == "par"))
                        {
                            callaza_l_alMenu[callaza_l_i + 1] = "STRING";
                        }
                    }
                }
                else
                {
                    for (int callaza_l_i = 0; callaza_l_i < callaza_l_alMenu.Count; callaza_l_i += 10)
                    {
                        if ((callaza_l_alMenu[callaza_l_i].ToString() == callaza_l_iItemPos.ToString()) && (callaza_l_alMenu[callaza_l_i + 1].ToString() == "par"))
                        {
                            callaza_l_alMenu[callaza_l_i + 1] = "POPUP";
                        }
                    }
                }
                callaza_l_iLevel += 1;

                // The rows are appended right after their parent, so the builders can rely on the
                // parent of any record being the nearest earlier record one level higher.
                foreach (DataRow dr2_1 in dr2)
                {
                    // Same ten-slot record as for the level-1 row, now for each level-2 row. The
                    // pattern repeats unchanged for levels 3 to 5.
                    callaza_l_iItemPos = callaza_l_iLevel;
                    callaza_l_alMenu.Add(callaza_l_iItemPos.ToString());
                    callaza_l_alMenu.Add("par");
                    callaza_l_sItemDescription = dr2_1.ItemArray.GetValue(dr2_1.Table.Columns["item"].Ordinal).ToString();
                    // The main-menu test runs at every level, because a client menu reused at
                    // level 1 can lead down to the add-on's own entry further in.
                    callaza_a_sMainMenu = ((callaza_a_sMainMenu == "") & (callaza_l_sItemDescription.StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))) ? callaza_l_sItemDescription : callaza_a_sMainMenu;
                    callaza_l_alMenu.Add(callaza_l_sItemDescription);
                    callaza_l_alMenu.Add(dr2_1.ItemArray.GetValue(dr2_1.Table.Columns["txt"].Ordinal));
                    callaza_l_alMenu.Add(this.CALLAZA_m_ConvertStringToMenuInfo(dr2_1.ItemArray.GetValue(dr2_1.Table.Columns["info"].Ordinal).ToString()));
                    callaza_l_alMenu.Add(dr2_1.ItemArray.GetValue(dr2_1.Table.Columns["img"].Ordinal));
                    callaza_l_alMenu.Add(dr2_1.ItemArray.GetValue(dr2_1.Table.Columns["beforeitem"].Ordinal));
                    callaza_l_alMenu.Add(dr2_1.ItemArray.GetValue(dr2_1.Table.Columns["modul"].Ordinal));
                    callaza_l_alMenu.Add(dr2_1.ItemArray.GetValue(dr2_1.Table.Columns["submodul"].Ordinal));
                    callaza_l_alMenu.Add(dr2_1.ItemArray.GetValue(dr2_1.Table.Columns["demo"].Ordinal));

                    //Automatická zmena typu pre popup položky menu (POPUP)
                    DataRow[] dr3 = dr2_1.GetChildRows(callaza_l_sXmlTableLevel2 + "_" + callaza_l_sXmlTableLevel3);
                    if (dr3.Length == 0)
                    {
                        for (int callaza_l_i = 0; callaza_l_i < callaza_l_alMenu.Count; callaza_l_i += 10)
                        {
                            if ((callaza_l_alMenu[callaza_l_i].ToString() == callaza_l_iItemPos.ToString()) && (callaza_l_alMenu[callaza_l_i + 1].ToString() == "par"))
                            {
                                callaza_l_alMenu[callaza_l_i + 1] = "STRING";
                            }
                        }
                    }
                    else
                    {
                        for (int callaza_l_i = 0; callaza_l_i < callaza_l_alMenu.Count; callaza_l_i += 10)
                        {
                            if ((callaza_l_alMenu[callaza_l_i].ToString() == callaza_l_iItemPos.ToString()) && (callaza_l_alMenu[callaza_l_i + 1].ToString() == "par"))
                            {
                                callaza_l_alMenu[callaza_l_i + 1] = "POPUP";
                            }
                        }
                    }
                    // Raised before descending, so the level-3 records appended below carry "3" in
                    // slot 0.
                    callaza_l_iLevel += 1;

                    foreach (DataRow dr3_1 in dr3)
                    {
                        callaza_l_iItemPos = callaza_l_iLevel;
                        callaza_l_alMenu.Add(callaza_l_iItemPos.ToString());
                        callaza_l_alMenu.Add("par");
                        callaza_l_sItemDescription = dr3_1.ItemArray.GetValue(dr3_1.Table.Columns["item"].Ordinal).ToString();
                        callaza_a_sMainMenu = ((callaza_a_sMainMenu == "") & (callaza_l_sItemDescription.StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))) ? callaza_l_sItemDescription : callaza_a_sMainMenu;
                        callaza_l_alMenu.Add(callaza_l_sItemDescription);
                        callaza_l_alMenu.Add(dr3_1.ItemArray.GetValue(dr3_1.Table.Columns["txt"].Ordinal));
                        callaza_l_alMenu.Add(this.CALLAZA_m_ConvertStringToMenuInfo(dr3_1.ItemArray.GetValue(dr3_1.Table.Columns["info"].Ordinal).ToString()));
                        callaza_l_alMenu.Add(dr3_1.ItemArray.GetValue(dr3_1.Table.Columns["img"].Ordinal));
                        callaza_l_alMenu.Add(dr3_1.ItemArray.GetValue(dr3_1.Table.Columns["beforeitem"].Ordinal));
                        callaza_l_alMenu.Add(dr3_1.ItemArray.GetValue(dr3_1.Table.Columns["modul"].Ordinal));
                        callaza_l_alMenu.Add(dr3_1.ItemArray.GetValue(dr3_1.Table.Columns["submodul"].Ordinal));
                        callaza_l_alMenu.Add(dr3_1.ItemArray.GetValue(dr3_1.Table.Columns["demo"].Ordinal));

                        //Automatická zmena typu pre popup položky menu (POPUP)
                        DataRow[] dr4 = dr3_1.GetChildRows(callaza_l_sXmlTableLevel3 + "_" + callaza_l_sXmlTableLevel4);
                        if (dr4.Length == 0)
                        {
                            for (int callaza_l_i = 0; callaza_l_i < callaza_l_alMenu.Count; callaza_l_i += 10)
                            {
                                if ((callaza_l_alMenu[callaza_l_i].ToString() == callaza_l_iItemPos.ToString()) && (callaza_l_alMenu[callaza_l_i + 1].ToString() == "par"))
                                {
                                    callaza_l_alMenu[callaza_l_i + 1] = "STRING";
                                }
                            }
                        }
                        else
                        {
                            for (int callaza_l_i = 0; callaza_l_i < callaza_l_alMenu.Count; callaza_l_i += 10)
                            {
                                if ((callaza_l_alMenu[callaza_l_i].ToString() == callaza_l_iItemPos.ToString()) && (callaza_l_alMenu[callaza_l_i + 1].ToString() == "par"))
                                {
                                    callaza_l_alMenu[callaza_l_i + 1] = "POPUP";
                                }
                            }
                        }
                        callaza_l_iLevel += 1;

                        foreach (DataRow dr4_1 in dr4)
                        {
                            callaza_l_iItemPos = callaza_l_iLevel;
                            callaza_l_alMenu.Add(callaza_l_iItemPos.ToString());
                            callaza_l_alMenu.Add("par");
                            callaza_l_sItemDescription = dr4_1.ItemArray.GetValue(dr4_1.Table.Columns["item"].Ordinal).ToString();
                            callaza_a_sMainMenu = ((callaza_a_sMainMenu == "") & (callaza_l_sItemDescription.StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))) ? callaza_l_sItemDescription : callaza_a_sMainMenu;
                            callaza_l_alMenu.Add(callaza_l_sItemDescription);
                            callaza_l_alMenu.Add(dr4_1.ItemArray.GetValue(dr4_1.Table.Columns["txt"].Ordinal));
                            callaza_l_alMenu.Add(this.CALLAZA_m_ConvertStringToMenuInfo(dr4_1.ItemArray.GetValue(dr4_1.Table.Columns["info"].Ordinal).ToString()));
                            callaza_l_alMenu.Add(dr4_1.ItemArray.GetValue(dr4_1.Table.Columns["img"].Ordinal));
                            callaza_l_alMenu.Add(dr4_1.ItemArray.GetValue(dr4_1.Table.Columns["beforeitem"].Ordinal));
                            callaza_l_alMenu.Add(dr4_1.ItemArray.GetValue(dr4_1.Table.Columns["modul"].Ordinal));
                            callaza_l_alMenu.Add(dr4_1.ItemArray.GetValue(dr4_1.Table.Columns["submodul"].Ordinal));
                            callaza_l_alMenu.Add(dr4_1.ItemArray.GetValue(dr4_1.Table.Columns["demo"].Ordinal));

                            //Automatická zmena typu pre popup položky menu (POPUP)
                            DataRow[] dr5 = dr4_1.GetChildRows(callaza_l_sXmlTableLevel4 + "_" + callaza_l_sXmlTableLevel5);
                            if (dr5.Length == 0)
                            {
                                for (int callaza_l_i = 0; callaza_l_i < callaza_l_alMenu.Count; callaza_l_i += 10)
                                {
                                    if ((callaza_l_alMenu[callaza_l_i].ToString() == callaza_l_iItemPos.ToString()) && (callaza_l_alMenu[callaza_l_i + 1].ToString() == "par"))
                                    {
                                        callaza_l_alMenu[callaza_l_i + 1] = "STRING";
                                    }
                                }
                            }
                            else
                            {
                                for (int callaza_l_i = 0; callaza_l_i < callaza_l_alMenu.Count; callaza_l_i += 10)
                                {
                                    if ((callaza_l_alMenu[callaza_l_i].ToString() == callaza_l_iItemPos.ToString()) && (callaza_l_alMenu[callaza_l_i + 1].ToString() == "par"))
                                    {
                                        callaza_l_alMenu[callaza_l_i + 1] = "POPUP";
                                    }
                                }
                            }
                            callaza_l_iLevel += 1;

                            foreach (DataRow dr5_1 in dr5)
                            {
                                callaza_l_iItemPos = callaza_l_iLevel;
                                callaza_l_alMenu.Add(callaza_l_iItemPos.ToString());
                                callaza_l_alMenu.Add("par");
                                callaza_l_sItemDescription = dr5_1.ItemArray.GetValue(dr5_1.Table.Columns["item"].Ordinal).ToString();
                                callaza_a_sMainMenu = ((callaza_a_sMainMenu == "") & (callaza_l_sItemDescription.StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))) ? callaza_l_sItemDescription : callaza_a_sMainMenu;
                                callaza_l_alMenu.Add(callaza_l_sItemDescription);
                                callaza_l_alMenu.Add(dr5_1.ItemArray.GetValue(dr5_1.Table.Columns["txt"].Ordinal));
                                callaza_l_alMenu.Add(this.CALLAZA_m_ConvertStringToMenuInfo(dr5_1.ItemArray.GetValue(dr5_1.Table.Columns["info"].Ordinal).ToString()));
                                callaza_l_alMenu.Add(dr5_1.ItemArray.GetValue(dr5_1.Table.Columns["img"].Ordinal));
                                callaza_l_alMenu.Add(dr5_1.ItemArray.GetValue(dr5_1.Table.Columns["beforeitem"].Ordinal));
                                callaza_l_alMenu.Add(dr5_1.ItemArray.GetValue(dr5_1.Table.Columns["modul"].Ordinal));
                                callaza_l_alMenu.Add(dr5_1.ItemArray.GetValue(dr5_1.Table.Columns["submodul"].Ordinal));
                                callaza_l_alMenu.Add(dr5_1.ItemArray.GetValue(dr5_1.Table.Columns["demo"].Ordinal));

                                //Automatická zmena typu pre popup položky menu (POPUP)
                                DataRow[] dr6 = dr5_1.GetChildRows(callaza_l_sXmlTableLevel5 + "_" + callaza_l_sXmlTableLevel6);
                                if (dr6.Length == 0)
                                {
                                    for (int callaza_l_i = 0; callaza_l_i < callaza_l_alMenu.Count; callaza_l_i += 10)
                                    {
                                        if ((callaza_l_alMenu[callaza_l_i].ToString() == callaza_l_iItemPos.ToString()) && (callaza_l_alMenu[callaza_l_i + 1].ToString() == "par"))
                                        {
                                            callaza_l_alMenu[callaza_l_i + 1] = "STRING";
                                        }
                                    }
                                }
                                else
                                {
                                    for (int callaza_l_i = 0; callaza_l_i < callaza_l_alMenu.Count; callaza_l_i += 10)
                                    {
                                        if ((callaza_l_alMenu[callaza_l_i].ToString() == callaza_l_iItemPos.ToString()) && (callaza_l_alMenu[callaza_l_i + 1].ToString() == "par"))
                                        {
                                            callaza_l_alMenu[callaza_l_i + 1] = "POPUP";
                                        }
                                    }
                                }
                                callaza_l_iLevel += 1;

                                foreach (DataRow dr6_1 in dr6)
                                {
                                    callaza_l_iItemPos = callaza_l_iLevel;
                                    callaza_l_alMenu.Add(callaza_l_iItemPos.ToString());
                                    // Level 6 is the deepest level read, so its items are always
                                    // plain entries with no placeholder step.
                                    callaza_l_alMenu.Add("STRING");
                                    callaza_l_sItemDescription = dr6_1.ItemArray.GetValue(dr6_1.Table.Columns["item"].Ordinal).ToString();
                                    callaza_a_sMainMenu = ((callaza_a_sMainMenu == "") & (callaza_l_sItemDescription.StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))) ? callaza_l_sItemDescription : callaza_a_sMainMenu;
                                    callaza_l_alMenu.Add(callaza_l_sItemDescription);
                                    callaza_l_alMenu.Add(dr6_1.ItemArray.GetValue(dr6_1.Table.Columns["txt"].Ordinal));
                                    callaza_l_alMenu.Add(this.CALLAZA_m_ConvertStringToMenuInfo(dr6_1.ItemArray.GetValue(dr6_1.Table.Columns["info"].Ordinal).ToString()));
                                    callaza_l_alMenu.Add(dr6_1.ItemArray.GetValue(dr6_1.Table.Columns["img"].Ordinal));
                                    callaza_l_alMenu.Add(dr6_1.ItemArray.GetValue(dr6_1.Table.Columns["beforeitem"].Ordinal));
                                    callaza_l_alMenu.Add(dr6_1.ItemArray.GetValue(dr6_1.Table.Columns["modul"].Ordinal));
                                    callaza_l_alMenu.Add(dr6_1.ItemArray.GetValue(dr6_1.Table.Columns["submodul"].Ordinal));
                                    callaza_l_alMenu.Add(dr6_1.ItemArray.GetValue(dr6_1.Table.Columns["demo"].Ordinal));
                                }
                                callaza_l_iLevel -= 1;
                            }
                            callaza_l_iLevel -= 1;
                        }
                        callaza_l_iLevel -= 1;
                    }
                    callaza_l_iLevel -= 1;
                }
                // The decrements mirror the increments one for one, so callaza_l_iLevel is back at
                // 1 when the walk ends.
                callaza_l_iLevel -= 1;
            }
            catch (Exception callaza_a_cd)
            {
                throw callaza_a_cd;
            }

            // Example: a level-1 row with no children yields a ten-element list whose only record
            // has type STRING.
            return callaza_l_alMenu;
        }

        /// <summary>
        /// <para>Konveruje reťazec na parameter menu CALLAZA_e_MenuInfo</para>
        /// </summary>
        private CALLAZA_e_MenuInfo CALLAZA_m_ConvertStringToMenuInfo(string callaza_a_sString)
        {
            // Example: "N" gives 78, which is Normal. A lower-case "n" gives 110, which matches no
            // named value, so that record falls into none of the three groups. An empty string
            // throws IndexOutOfRangeException.
            return (CALLAZA_e_MenuInfo)callaza_a_sString.ToCharArray()[0];
        }

        /// <summary>
        /// <para>Vráti či CALLAZA menu položky sa už načítali</para>
        /// </summary>
        private bool CALLAZA_m_ExistMenus()
        {
            bool callaza_l_bResult = false;
            int callaza_l_iItemsCount = 0;
            try
            {
                // Each top menu is searched separately from the module menu down. A count is kept
                // rather than the last result, so one found top menu is enough for true.
                foreach (DictionaryEntry deMenu in callaza_i_htMenus)
                {
                    callaza_l_bResult = CALLAZA_m_ExistSelectedChilds(callaza_i_sboModuleMenuItem, deMenu);
                    callaza_l_iItemsCount += callaza_l_bResult ? 1 : 0;
                }
            }
            catch
            { 
            }
            // Any exception in the search is swallowed, and the count reached so far decides. An
            // error before the first match gives false, and the load then builds.
            callaza_l_bResult = callaza_l_iItemsCount > 0;

            return callaza_l_bResult;
        }

        /// <summary>
        /// <para>Vráti či CALLAZA Extended menu položky sa už načítali</para>
        /// </summary>
        private bool CALLAZA_m_ExistMenusExtended()
        {
            // Only the flag is read, not the live menu, so the answer changes only when the
            // extended build or the extended delete sets the flag.
            return CALLAZA_p_MenuUserExtended;
        }

        /// <summary>
        /// <para>Vráti či vybrané CALLAZA menu položky sa už načítali
        /// Parameter callaza_a_sboParentMenuItem je pôvodné menu, v ktorom prebieha rekurzívna funkcia</para>
        /// </summary>
        private bool CALLAZA_m_ExistSelectedChilds(MenuItem callaza_a_sboParentMenuItem, DictionaryEntry callaza_a_deMenu)
        {
            bool callaza_l_bResult = false;
            // The key is the main-menu UID taken from the add-on's own entries.
            string callaza_l_sMenuKey = callaza_a_deMenu.Key.ToString();
            ArrayList callaza_l_alMenuSelected = (ArrayList)callaza_a_deMenu.Value;
            string callaza_l_sEnumerator = callaza_a_sboParentMenuItem.UID;
            ArrayList callaza_l_alSubmenu = new ArrayList();

            foreach (MenuItem callaza_l_sboItem2 in callaza_a_sboParentMenuItem.SubMenus)
            {
                string callaza_l_sUID = callaza_l_sboItem2.UID;
                // Contains compares against every slot of the flat list, UID slots and the others
                // alike.
                if (callaza_l_alMenuSelected.Contains(callaza_l_sUID))
                {
                    // IndexOf == 0 means the UID begins with the main-menu key. This separates the
                    // add-on's own top item from reused client menus that lead down to it.
                    if (callaza_l_sboItem2.UID.IndexOf(callaza_l_sMenuKey, 0) == 0)
                    {
                        return true;
                    }
                    else
                    {
                        // Entries that are in the list but do not start with the key are reused
                        // client menus on the way down. Only popups among them are kept for the
                        // deeper search, because plain items have no children.
                        if (callaza_l_sboItem2.Type == BoMenuType.mt_POPUP)
                        {
                            callaza_l_alSubmenu.Add(callaza_l_sboItem2);
                        }
                    }
                }
            }
            // Depth-first over the collected popups, after the loop over this level. The first hit
            // ends the whole search.
            foreach (MenuItem callaza_l_sboItem in callaza_l_alSubmenu)
            {
                if (CALLAZA_m_ExistSelectedChilds(callaza_l_sboItem, callaza_a_deMenu))
                {
                    return true;
                }
            }

            // False when no entry in this branch starts with the key.
            return callaza_l_bResult;
        }

        /// <summary>
        /// <para>SELECTION: Zmaž CALLAZA menu</para>
        /// </summary>
        private void CALLAZA_m_DeleteMenus()
        {
            try
            {
                // Each top menu is removed independently. An exception from one stops the rest and
                // goes to the caller.
                foreach (DictionaryEntry de1 in callaza_i_htMenus)
                {
                    // The search starts from the module menu fetched by the unload, and removes
                    // every entry that starts with the key, together with its subtree.
                    CALLAZA_m_DeleteSelectedChilds(callaza_i_sboModuleMenuItem, de1);
                }
            }
            catch (Exception callaza_a_cd)
            {
                throw callaza_a_cd;
            }
        }

        /// <summary>
        /// <para>Zmaž extended CALLAZA menu</para>
        /// </summary>
        private void CALLAZA_m_DeleteMenusExtended()
        {
            try
            {
                foreach (DictionaryEntry de1 in callaza_i_htMenus)
                {
                    // Passes the Extended group, so only Extended and LicenceExtended records are
                    // selected for removal in each top menu.
                    CALLAZA_m_DeleteSelectedMenu(callaza_i_sboModuleMenuItem, de1, callaza_i_alInfoExtended);
                }
                //SetMenuUserExtended - nastavil na false
                CALLAZA_p_MenuUserExtended = false;
            }
            catch (Exception callaza_a_cd)
            {
                throw callaza_a_cd;
            }
        }

        /// <summary>
        /// <para>Zmaž celú vetvu menu CALLAZA</para>
        /// </summary>
        private void CALLAZA_m_DeleteMenuTree(MenuItem callaza_a_sboParentMenuItem, MenuItem callaza_a_sboMenuItem)
        {
            Menus callaza_l_sboSubMenus = null;
            try
            {
                // Any exception while reading SubMenus is treated like a null collection, so the
                // item itself is still removed.
                callaza_l_sboSubMenus = callaza_a_sboMenuItem.SubMenus;
            }
            catch
            { 
            }

            if ((callaza_l_sboSubMenus != null))
            {
                // Children are removed first, last index first, so each child's own subtree goes
                // before the child, and removal does not shift indexes still to be visited.
                // Example: with children at 0, 1 and 2, the calls run for 2, 1 and 0.
                for (int callaza_l_i = (callaza_l_sboSubMenus.Count - 1); callaza_l_i > -1; callaza_l_i--)
                {
                    MenuItem callaza_l_sboMenuItem = callaza_l_sboSubMenus.Item(callaza_l_i);
                    CALLAZA_m_DeleteMenuTree(callaza_a_sboMenuItem, callaza_l_sboMenuItem);
                }
                // The item leaves its parent only after all its children are gone. Both branches
                // end with this same removal.
                callaza_a_sboParentMenuItem.SubMenus.Remove(callaza_a_sboMenuItem);
            }
            else
            {
                callaza_a_sboParentMenuItem.SubMenus.Remove(callaza_a_sboMenuItem);
            }
        }

        /// <summary>
        /// <para>METÓDA: Zmaž vybrané menu</para>
        /// </summary>
        private void CALLAZA_m_DeleteSelectedMenu(MenuItem callaza_a_sboParentMenuItem, DictionaryEntry callaza_a_deMenu, ArrayList callaza_a_alInfo)
        {
            CALLAZA_e_MenuInfo callaza_l_eInfo;
            ArrayList callaza_l_alMenu = new ArrayList();
            ArrayList callaza_l_alMenuSelected = new ArrayList();

            string callaza_l_sMenuKey = callaza_a_deMenu.Key.ToString();
            callaza_l_alMenu = (ArrayList)callaza_a_deMenu.Value;

            // Gathers the UIDs of every record whose info belongs to the given group. For the
            // extended unload these are the Extended and LicenceExtended entries.
            for (int callaza_l_i = 0; callaza_l_i < callaza_l_alMenu.Count; callaza_l_i += 10)
            {
                callaza_l_eInfo = (CALLAZA_e_MenuInfo)callaza_l_alMenu[callaza_l_i + 4];
                if (callaza_a_alInfo.Contains(callaza_l_eInfo))
                {
                    callaza_l_alMenuSelected.Add(callaza_l_alMenu[callaza_l_i + 2]);
                }
            }

            // With no such record the live menu is not touched, so the lookup below does not run
            // for a top menu without entries from the group.
            if (callaza_l_alMenuSelected.Count > 0)
            {
                // Item throws when the main-menu UID is not present under the parent, so this
                // assumes the normal menu is built. Through CALLAZA_m_UnLoadCallazaExtendedMenu,
                // any exception here reaches the caller.
                MenuItem callaza_l_sboMenuItem = callaza_a_sboParentMenuItem.SubMenus.Item(callaza_l_sMenuKey);
                // The main item's direct children are the starting point for the removal.
                Menus callaza_l_sboSubMenu = callaza_l_sboMenuItem.SubMenus;
                if (callaza_l_sboSubMenu != null)
                {
                    // The loop runs backwards so that indexes stay valid while items are removed.
                    for (int callaza_l_i = (callaza_l_sboSubMenu.Count - 1); callaza_l_i > -1; callaza_l_i--)
                    {
                        // Each child is fetched by its current index, which stays valid because
                        // the loop counts down.
                        MenuItem callaza_l_subMenuItempodMenu = callaza_l_sboSubMenu.Item(callaza_l_i);

                        if (callaza_l_alMenuSelected.Contains(callaza_l_subMenuItempodMenu.UID))
                        {
                            // A popup takes its whole subtree with it. A plain item is removed by
                            // its UID.
                            if (callaza_l_subMenuItempodMenu.Type == BoMenuType.mt_POPUP)
                            {
                                CALLAZA_m_DeleteMenuTree(callaza_l_sboMenuItem, callaza_l_subMenuItempodMenu);
                            }
                            else
                            {
                                callaza_l_sboMenuItem.SubMenus.RemoveEx(callaza_l_subMenuItempodMenu.UID);
                            }
                        }
                        else
                        {
                            // Children not in the selection are searched one level further for
                            // selected entries. This walk reaches the main item's children and
                            // grandchildren.
                            CALLAZA_m_DeleteSelectedSubmenu(callaza_l_sboMenuItem, callaza_l_subMenuItempodMenu, callaza_l_alMenuSelected);
                        }
                    }
                }
                else //ak subMenu z nejakého dôvodu je null
                {
                    // With no submenu collection, the main item itself is removed, and only if its
                    // own UID was selected.
                    if (callaza_l_alMenuSelected.Contains(callaza_l_sboMenuItem.UID))
                    {
                        callaza_a_sboParentMenuItem.SubMenus.Remove(callaza_l_sboMenuItem);
                    }
                }
            }
        }

        /// <summary>
        /// <para>METÓDA: Zmaž podmenu</para>
        /// </summary>
        private void CALLAZA_m_DeleteSelectedSubmenu(MenuItem callaza_a_sboParentMenuItem, MenuItem callaza_a_sboMenuItem, ArrayList callaza_a_alMenuSelected)
        {
            // Handles one level below a child of the main item for CALLAZA_m_DeleteSelectedMenu.
            // Selected entries are removed, and unselected ones are left without going deeper.
            Menus callaza_l_sboSubMenu = callaza_a_sboMenuItem.SubMenus;
            if (callaza_l_sboSubMenu != null)
            {
                // Runs backwards for the same reason as in the caller: removals do not disturb
                // indexes still to come.
                for (int callaza_l_i = (callaza_l_sboSubMenu.Count - 1); callaza_l_i > -1; callaza_l_i--)
                {
                    MenuItem callaza_l_sboMenuItem = callaza_l_sboSubMenu.Item(callaza_l_i);

                    if (callaza_a_alMenuSelected.Contains(callaza_l_sboMenuItem.UID))
                    {
                        // A selected popup takes its whole subtree through
                        // CALLAZA_m_DeleteMenuTree, and a plain entry is removed by UID.
                        if (callaza_l_sboMenuItem.Type == BoMenuType.mt_POPUP)
                        {
                            CALLAZA_m_DeleteMenuTree(callaza_a_sboMenuItem, callaza_l_sboMenuItem);
                        }
                        else
                        {
                            callaza_a_sboMenuItem.SubMenus.RemoveEx(callaza_l_sboMenuItem.UID);
                        }
                    }
                }
            }
            else //ak subMenu z nejakého dôvodu je null
            {
                // With no submenu collection, this item itself is removed from its parent, and
                // only when its own UID was selected.
                if (callaza_a_alMenuSelected.Contains(callaza_a_sboMenuItem.UID))
                {
                    callaza_a_sboParentMenuItem.SubMenus.Remove(callaza_a_sboMenuItem);
                }
            }
        }

        /// <summary>
        /// <para>METÓDA: Zmaž vybrané položky</para>
        /// </summary>
        private void CALLAZA_m_DeleteSelectedChilds(MenuItem callaza_a_sboParentMenuItem, DictionaryEntry callaza_a_deMenu)
        {
            // Same walk as CALLAZA_m_ExistSelectedChilds, but every entry whose UID starts with
            // the key is removed with its subtree instead of being reported.
            string callaza_l_sMenuKey = callaza_a_deMenu.Key.ToString();
            ArrayList callaza_l_alMenuSelected = (ArrayList)callaza_a_deMenu.Value;
            ArrayList callaza_l_alSubmenu = new ArrayList();
            string callaza_l_sEnumerator = callaza_a_sboParentMenuItem.UID;

            // The count check skips the enumeration of an empty collection. The recursion below
            // still runs, over an empty list.
            if (callaza_a_sboParentMenuItem.SubMenus.Count > 0)
            {
                foreach (MenuItem callaza_l_sboItem2 in callaza_a_sboParentMenuItem.SubMenus)
                {
                    string callaza_l_sUID = callaza_l_sboItem2.UID;
                    if (callaza_l_alMenuSelected.Contains(callaza_l_sUID))
                    {
                        // A match does not end the loop, so every sibling that starts with the key
                        // is removed, not only the first one.
                        if (callaza_l_sboItem2.UID.IndexOf(callaza_l_sMenuKey, 0) == 0)
                        {
                            //Toto je vybrané menu - zmaž
                            CALLAZA_m_DeleteMenuTree(callaza_a_sboParentMenuItem, callaza_l_sboItem2);
                        }
                        else
                        {
                            if (callaza_l_sboItem2.Type == BoMenuType.mt_POPUP)
                            {
                                //Toto nie je pôvodne vybrané menu
                                callaza_l_alSubmenu.Add(callaza_l_sboItem2);
                            }
                        }
                    }
                }
            }
            // Recursion happens after the enumeration so that the SubMenus collection being walked
            // is not changed by deeper deletes.
            foreach (MenuItem callaza_l_sboItem in callaza_l_alSubmenu)
            {
                CALLAZA_m_DeleteSelectedChilds(callaza_l_sboItem, callaza_a_deMenu);
            }
        }

        /// <summary>
        /// <para>SELECTION: Vytvorí typové SAP menu</para>
        /// </summary>
        private void CALLAZA_m_CreateMenus()
        {
            try
            {
                // One holder per level. Each holds the last entry built or found at its level, and
                // a record of level n hangs under the holder of level n-1. The holders are
                // declared outside the loop, so they carry over from one top menu to the next.
                MenuItem item = null;
                MenuItem item1 = null;
                MenuItem item2 = null;
                MenuItem item3 = null;
                MenuItem item4 = null;
                MenuItem item5 = null;

                ArrayList callaza_l_alMenu = new ArrayList();
                // Position for SubMenus.Add, recomputed for every record that is added.
                int callaza_l_iMenuPosition = 0;
                string callaza_l_sMenuTxt = "";
                // Reassigned for each Normal-group record before it is used. Records of other
                // groups do not touch it.
                bool callaza_l_bEnoughtLicence = true;
                CALLAZA_e_MenuInfo callaza_l_eMenuInfo;

                // Each hashtable entry is one top menu with its own flat list.
                foreach (DictionaryEntry callaza_l_deMenu in callaza_i_htMenus)
                {
                    callaza_l_alMenu = (ArrayList)callaza_l_deMenu.Value;

                    // An active add-on gets its Normal and Licence records built here. An inactive
                    // one gets only the code-table path below.
                    if (base.CALLAZA_p_AddOn.CALLAZA_p_AddOnActive)
                    {
                        // Records outside the Normal group are skipped without touching any holder
                        // or the licence flag.
                        for (int callaza_l_i = 0; callaza_l_i < callaza_l_alMenu.Count; callaza_l_i += 10)
                        {
                            callaza_l_eMenuInfo = (CALLAZA_e_MenuInfo)callaza_l_alMenu[callaza_l_i + 4];

                            if (callaza_i_alInfoNormal.Contains(callaza_l_eMenuInfo))
                            {
                                // In demo mode this checks the demo flag. Otherwise it checks the
                                // module registration. A denied item is skipped together with any
                                // structural effect it would have had.
                                callaza_l_bEnoughtLicence = CALLAZA_m_IsPermittedMenuItem(ref callaza_l_alMenu, callaza_l_i);

                                // Slot 0 selects the level. A value outside "1" to "6" matches no
                                // case, and the record is passed over.
                                switch (callaza_l_alMenu[callaza_l_i].ToString())
                                {
                                    case "1":
                                        if (callaza_l_bEnoughtLicence)
                                        {
                                            //Pridanie 1. úrovne
                                            if ((!callaza_l_alMenu[callaza_l_i + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode)) && (callaza_i_sboModuleMenuItem.SubMenus.Exists(callaza_l_alMenu[callaza_l_i + 2].ToString())))
                                            {
                                                // A UID outside the namespace prefix plus add-on
                                                // code that already exists is a client menu reused
                                                // as parent, and is only looked up. A prefixed UID
                                                // is always added. The load reaches this point only
                                                // after the existence check found none of the top
                                                // menus.
                                                item = callaza_i_sboModuleMenuItem.SubMenus.Item(callaza_l_alMenu[callaza_l_i + 2].ToString());
                                            }
                                            else
                                            {
                                                // With no "beforeitem" the new item is appended at
                                                // the end. Otherwise it goes to the position the
                                                // lookup returns. When the anchor is not found, -1
                                                // falls back to the end as well.
                                                if (callaza_l_alMenu[callaza_l_i + 6].ToString() == "")
                                                {
                                                    // Appending uses the current child count as the
                                                    // position.
                                                    callaza_l_iMenuPosition = callaza_i_sboModuleMenuItem.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    callaza_l_iMenuPosition = CALLAZA_m_GetMenuItemPosition(callaza_i_sboModuleMenuItem, callaza_l_alMenu[callaza_l_i + 6].ToString());
                                                    callaza_l_iMenuPosition = (callaza_l_iMenuPosition < 0) ? callaza_i_sboModuleMenuItem.SubMenus.Count : callaza_l_iMenuPosition;
                                                }
                                                // The text gets the demo suffix only in demo mode
                                                // and only for records flagged "Y".
                                                callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_alMenu[callaza_l_i + 3].ToString(), callaza_l_alMenu[callaza_l_i + 9].ToString());
                                                if (callaza_l_alMenu[callaza_l_i + 1].ToString() == "POPUP")
                                                {
                                                    // POPUP was decided from the row's children when the
                                                    // list was built, so only such entries receive
                                                    // deeper levels.
                                                    item = callaza_i_sboModuleMenuItem.SubMenus.Add(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iMenuPosition);
                                                }
                                                else
                                                {
                                                    item = callaza_i_sboModuleMenuItem.SubMenus.Add(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iMenuPosition);
                                                }
                                                // The image is set after the add, and only when the
                                                // file exists.
                                                CALLAZA_m_SetMenuItemImage(item, callaza_l_alMenu, callaza_l_i);
                                            }
                                        }
                                        break;
                                    case "2":
                                        if (callaza_l_bEnoughtLicence)
                                        {
                                            //Pridanie 2. úrovne
                                            if ((!callaza_l_alMenu[callaza_l_i + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode)) && (item.SubMenus.Exists(callaza_l_alMenu[callaza_l_i + 2].ToString())))
                                            {
                                                // Needs a level-1 record built or found earlier in
                                                // this top menu, since item is the parent here.
                                                item1 = item.SubMenus.Item(callaza_l_alMenu[callaza_l_i + 2].ToString());
                                            }
                                            else
                                            {
                                                if (callaza_l_alMenu[callaza_l_i + 6].ToString() == "")
                                                {
                                                    callaza_l_iMenuPosition = item.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    // The anchor is searched among item's children, so a
                                                    // beforeitem value only works when it names a
                                                    // sibling at level 2.
                                                    callaza_l_iMenuPosition = CALLAZA_m_GetMenuItemPosition(item, callaza_l_alMenu[callaza_l_i + 6].ToString());
                                                    callaza_l_iMenuPosition = (callaza_l_iMenuPosition < 0) ? item.SubMenus.Count : callaza_l_iMenuPosition;
                                                }
                                                callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_alMenu[callaza_l_i + 3].ToString(), callaza_l_alMenu[callaza_l_i + 9].ToString());
                                                if (callaza_l_alMenu[callaza_l_i + 1].ToString() == "POPUP")
                                                {
                                                    item1 = item.SubMenus.Add(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iMenuPosition);
                                                }
                                                else
                                                {
                                                    item1 = item.SubMenus.Add(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iMenuPosition);
                                                }
                                                // item1 now serves as parent for the following
                                                // level-3 records until another level-2 record
                                                // replaces it.
                                                CALLAZA_m_SetMenuItemImage(item1, callaza_l_alMenu, callaza_l_i);
                                            }
                                        }
                                        break;
                                    case "3":
                                        if (callaza_l_bEnoughtLicence)
                                        {
                                            //Pridanie 3. úrovne
                                            if ((!callaza_l_alMenu[callaza_l_i + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode)) && (item1.SubMenus.Exists(callaza_l_alMenu[callaza_l_i + 2].ToString())))
                                            {
                                                // Uses item1 from the nearest earlier level-2
                                                // record. Records are in pre-order, so that is this
                                                // record's parent whenever the parent was built.
                                                item2 = item1.SubMenus.Item(callaza_l_alMenu[callaza_l_i + 2].ToString());
                                            }
                                            else
                                            {
                                                if (callaza_l_alMenu[callaza_l_i + 6].ToString() == "")
                                                {
                                                    callaza_l_iMenuPosition = item1.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    // The anchor is searched among item1's children, the
                                                    // siblings at level 3.
                                                    callaza_l_iMenuPosition = CALLAZA_m_GetMenuItemPosition(item1, callaza_l_alMenu[callaza_l_i + 6].ToString());
                                                    callaza_l_iMenuPosition = (callaza_l_iMenuPosition < 0) ? item1.SubMenus.Count : callaza_l_iMenuPosition;
                                                }
                                                callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_alMenu[callaza_l_i + 3].ToString(), callaza_l_alMenu[callaza_l_i + 9].ToString());
                                                if (callaza_l_alMenu[callaza_l_i + 1].ToString() == "POPUP")
                                                {
                                                    item2 = item1.SubMenus.Add(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iMenuPosition);
                                                }
                                                else
                                                {
                                                    item2 = item1.SubMenus.Add(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iMenuPosition);
                                                }
                                                // item2 becomes the parent for the following level-4
                                                // records.
                                                CALLAZA_m_SetMenuItemImage(item2, callaza_l_alMenu, callaza_l_i);
                                            }
                                        }
                                        break;
                                    case "4":
                                        if (callaza_l_bEnoughtLicence)
                                        {
                                            //Pridanie 4. úrovne
                                            if ((!callaza_l_alMenu[callaza_l_i + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode)) && (item2.SubMenus.Exists(callaza_l_alMenu[callaza_l_i + 2].ToString())))
                                            {
                                                // Level 4 hangs under item2, the last level-3 entry
                                                // built or found.
                                                item3 = item2.SubMenus.Item(callaza_l_alMenu[callaza_l_i + 2].ToString());
                                            }
                                            else
                                            {
                                                if (callaza_l_alMenu[callaza_l_i + 6].ToString() == "")
                                                {
                                                    callaza_l_iMenuPosition = item2.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    // The anchor is searched among item2's children.
                                                    callaza_l_iMenuPosition = CALLAZA_m_GetMenuItemPosition(item2, callaza_l_alMenu[callaza_l_i + 6].ToString());
                                                    callaza_l_iMenuPosition = (callaza_l_iMenuPosition < 0) ? item2.SubMenus.Count : callaza_l_iMenuPosition;
                                                }
                                                callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_alMenu[callaza_l_i + 3].ToString(), callaza_l_alMenu[callaza_l_i + 9].ToString());
                                                if (callaza_l_alMenu[callaza_l_i + 1].ToString() == "POPUP")
                                                {
                                                    item3 = item2.SubMenus.Add(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iMenuPosition);
                                                }
                                                else
                                                {
                                                    item3 = item2.SubMenus.Add(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iMenuPosition);
                                                }
                                                // item3 becomes the parent for the following level-5
                                                // records.
                                                CALLAZA_m_SetMenuItemImage(item3, callaza_l_alMenu, callaza_l_i);
                                            }
                                        }
                                        break;
                                    case "5":
                                        if (callaza_l_bEnoughtLicence)
                                        {
                                            //Pridanie 5. úrovne
                                            if ((!callaza_l_alMenu[callaza_l_i + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode)) && (item3.SubMenus.Exists(callaza_l_alMenu[callaza_l_i + 2].ToString())))
                                            {
                                                // Level 5 hangs under item3, the last level-4 entry
                                                // built or found.
                                                item4 = item3.SubMenus.Item(callaza_l_alMenu[callaza_l_i + 2].ToString());
                                            }
                                            else
                                            {
                                                if (callaza_l_alMenu[callaza_l_i + 6].ToString() == "")
                                                {
                                                    callaza_l_iMenuPosition = item3.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    // The anchor is searched among item3's children.
                                                    callaza_l_iMenuPosition = CALLAZA_m_GetMenuItemPosition(item3, callaza_l_alMenu[callaza_l_i + 6].ToString());
                                                    callaza_l_iMenuPosition = (callaza_l_iMenuPosition < 0) ? item3.SubMenus.Count : callaza_l_iMenuPosition;
                                                }
                                                callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_alMenu[callaza_l_i + 3].ToString(), callaza_l_alMenu[callaza_l_i + 9].ToString());
                                                if (callaza_l_alMenu[callaza_l_i + 1].ToString() == "POPUP")
                                                {
                                                    item4 = item3.SubMenus.Add(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iMenuPosition);
                                                }
                                                else
                                                {
                                                    item4 = item3.SubMenus.Add(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iMenuPosition);
                                                }
                                                // item4 becomes the parent for the following level-6
                                                // records.
                                                CALLAZA_m_SetMenuItemImage(item4, callaza_l_alMenu, callaza_l_i);
                                            }
                                        }
                                        break;
                                    case "6":
                                        if (callaza_l_bEnoughtLicence)
                                        {
                                            //Pridanie 6. úrovne
                                            if (callaza_l_alMenu[callaza_l_i + 6].ToString() == "")
                                            {
                                                // Level 6 has no reuse branch: every permitted
                                                // level-6 record is added under item4.
                                                callaza_l_iMenuPosition = item4.SubMenus.Count;
                                            }
                                            else
                                            {
                                                callaza_l_iMenuPosition = CALLAZA_m_GetMenuItemPosition(item4, callaza_l_alMenu[callaza_l_i + 6].ToString());
                                                callaza_l_iMenuPosition = (callaza_l_iMenuPosition < 0) ? item4.SubMenus.Count : callaza_l_iMenuPosition;
                                            }
                                            callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_alMenu[callaza_l_i + 3].ToString(), callaza_l_alMenu[callaza_l_i + 9].ToString());
                                            // CALLAZA_m_GetMenuDescription always types level-6
                                            // records as STRING, so lists built there always take
                                            // the STRING branch.
                                            if (callaza_l_alMenu[callaza_l_i + 1].ToString() == "POPUP")
                                            {
                                                item5 = item4.SubMenus.Add(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iMenuPosition);
                                            }
                                            else
                                            {
                                                item5 = item4.SubMenus.Add(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iMenuPosition);
                                            }
                                            CALLAZA_m_SetMenuItemImage(item5, callaza_l_alMenu, callaza_l_i);
                                        }
                                        // After level 6 the loop moves to the next record. No
                                        // holder below item5 exists.
                                        break;
                                }
                            }
                        }
                    }
                    else //pridanie menu Upgrade
                    {
                        //Dĺžka jedného prvku výsledného reťazca
                        int callaza_l_iMenuLength = 3;
                        // htMenu1 maps each record's code to its index in the flat list, and
                        // htMenu2 maps the index back to the code. Together they let a record find
                        // its parent's index when the parent was never built, and the substrings
                        // below read each code field as 3 characters.
                        Hashtable callaza_l_htMenu1 = new Hashtable();
                        Hashtable callaza_l_htMenu2 = new Hashtable();

                        // Returns false when no record belongs to the Upgrade group, so nothing is
                        // built for this menu.
                        if (CALLAZA_m_GetMenuStructure(ref callaza_l_htMenu1, ref callaza_l_htMenu2, callaza_l_alMenu, 10, callaza_l_iMenuLength, callaza_i_alInfoUpgrade))
                        {
                            // Holds a record's code while a parent key is being formed from it.
                            string callaza_l_sResStr;

                            // Indexes of recovered ancestors: callaza_l_iMenu for level 2,
                            // callaza_l_iSubMenu for level 3, callaza_l_iSubMenu2 for level 4 and
                            // callaza_l_iSubMenu3 for level 5.
                            int callaza_l_iMenu;
                            int callaza_l_iSubMenu;
                            int callaza_l_iSubMenu2;
                            int callaza_l_iSubMenu3;

                            // Walks every record, Upgrade or not, because non-Upgrade records
                            // reset the holders and level-1 records are always resolved.
                            for (int callaza_l_i = 0; callaza_l_i < callaza_l_alMenu.Count; callaza_l_i += 10)
                            {
                                callaza_l_eMenuInfo = (CALLAZA_e_MenuInfo)callaza_l_alMenu[callaza_l_i + 4];

                                switch (callaza_l_alMenu[callaza_l_i].ToString())
                                {
                                    case "1":
                                        // Level-1 items are always added or looked up, even in
                                        // upgrade mode, because every later level hangs under
                                        // item.
                                        if ((callaza_l_alMenu[callaza_l_i + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode)))
                                        {
                                            // A prefixed top item is added at its anchor or at the
                                            // end, with no existence check. A non-prefixed one
                                            // must already exist in the client, or Item throws.
                                            if (callaza_l_alMenu[callaza_l_i + 6].ToString() == "")
                                            {
                                                callaza_l_iMenuPosition = callaza_i_sboModuleMenuItem.SubMenus.Count;
                                            }
                                            else
                                            {
                                                callaza_l_iMenuPosition = CALLAZA_m_GetMenuItemPosition(callaza_i_sboModuleMenuItem, callaza_l_alMenu[callaza_l_i + 6].ToString());
                                                callaza_l_iMenuPosition = (callaza_l_iMenuPosition < 0) ? callaza_i_sboModuleMenuItem.SubMenus.Count : callaza_l_iMenuPosition;
                                            }
                                            callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_alMenu[callaza_l_i + 3].ToString(), callaza_l_alMenu[callaza_l_i + 9].ToString());
                                            if (callaza_l_alMenu[callaza_l_i + 1].ToString() == "POPUP")
                                            {
                                                item = callaza_i_sboModuleMenuItem.SubMenus.Add(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iMenuPosition);
                                            }
                                            else
                                            {
                                                item = callaza_i_sboModuleMenuItem.SubMenus.Add(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iMenuPosition);
                                            }
                                            CALLAZA_m_SetMenuItemImage(item, callaza_l_alMenu, callaza_l_i);
                                        }
                                        else
                                        {
                                            // The client menu looked up here becomes the parent
                                            // for all following levels of this top menu.
                                            item = callaza_i_sboModuleMenuItem.SubMenus.Item(callaza_l_alMenu[callaza_l_i + 2].ToString());
                                        }
                                        break;
                                    case "2":
                                        // A non-Upgrade record at this level nulls every deeper
                                        // holder variable. A later Upgrade descendant then sees a
                                        // null parent and rebuilds its chain from the codes,
                                        // instead of attaching to an item from an earlier branch.
                                        if (!callaza_i_alInfoUpgrade.Contains(callaza_l_eMenuInfo))
                                        {
                                            item5 = null;
                                            item4 = null;
                                            item3 = null;
                                            item2 = null;
                                            item1 = null;
                                            break;
                                        }
                                        // An Upgrade record at level 2 is added under item when it
                                        // is prefixed, and otherwise looked up there. item1 then
                                        // serves as parent for the following Upgrade levels.
                                        if (callaza_l_alMenu[callaza_l_i + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
                                        {
                                            //Pridanie 2. úrovne
                                            if (callaza_l_alMenu[callaza_l_i + 6].ToString() == "")
                                            {
                                                callaza_l_iMenuPosition = item.SubMenus.Count;
                                            }
                                            else
                                            {
                                                callaza_l_iMenuPosition = CALLAZA_m_GetMenuItemPosition(item, callaza_l_alMenu[callaza_l_i + 6].ToString());
                                                callaza_l_iMenuPosition = (callaza_l_iMenuPosition < 0) ? item.SubMenus.Count : callaza_l_iMenuPosition;
                                            }
                                            callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_alMenu[callaza_l_i + 3].ToString(), callaza_l_alMenu[callaza_l_i + 9].ToString());
                                            if (callaza_l_alMenu[callaza_l_i + 1].ToString() == "POPUP")
                                            {
                                                item1 = item.SubMenus.Add(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iMenuPosition);
                                            }
                                            else
                                            {
                                                item1 = item.SubMenus.Add(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iMenuPosition);
                                            }
                                            CALLAZA_m_SetMenuItemImage(item1, callaza_l_alMenu, callaza_l_i);
                                        }
                                        else
                                        {
                                            // Needs the entry to exist under item already, or Item
                                            // throws.
                                            item1 = item.SubMenus.Item(callaza_l_alMenu[callaza_l_i + 2].ToString());
                                        }
                                        break;
                                    case "3":
                                        // A non-Upgrade level-3 record clears level 3 and deeper
                                        // but keeps item1, so later Upgrade records at level 4 or
                                        // below still see their level-2 ancestor.
                                        if (!callaza_i_alInfoUpgrade.Contains(callaza_l_eMenuInfo))
                                        {
                                            item5 = null;
                                            item4 = null;
                                            item3 = null;
                                            item2 = null;
                                            break;
                                        }
                                        if (callaza_l_alMenu[callaza_l_i + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
                                        {
                                            // The parent is missing, so its record index is
                                            // recovered from the code table. The three characters
                                            // after the counter and level digit of this record's
                                            // code are combined with the parent level digit and a
                                            // padded 1 to form the parent's key in htMenu1.
                                            // int.Parse, like the htMenu1 lookup, throws if that
                                            // key is absent.
                                            if ((item1 == null) && (callaza_l_htMenu2.ContainsKey(callaza_l_i)))
                                            {
                                                // The record's own code is fetched by its index.
                                                // htMenu2 holds an entry for every record whose
                                                // level is 1 to 6.
                                                callaza_l_sResStr = callaza_l_htMenu2[callaza_l_i].ToString();
                                                // Example traced through CALLAZA_m_GetMenuStructure:
                                                // for levels 1, 2, 3, 3, 2, 3 the level-2 records
                                                // get counters 1 and 2, and the last level-3 code
                                                // ends with the field for 2. That field, then "2",
                                                // then the field for 1 is exactly the code of the
                                                // second level-2 record, whose index htMenu1
                                                // returns.
                                                callaza_l_sResStr = callaza_l_sResStr.Substring(callaza_l_iMenuLength + 1, callaza_l_iMenuLength) + "2" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_l_iMenuLength);
                                                // The stored value was boxed as an int, so the
                                                // ToString and Parse round trip yields the same
                                                // index.
                                                callaza_l_iMenu = int.Parse(callaza_l_htMenu1[callaza_l_sResStr].ToString());

                                                // The recovered parent is created only when its UID
                                                // is in the add-on's namespace. Otherwise it is
                                                // expected to exist already and is only looked up.
                                                if (callaza_l_alMenu[callaza_l_iMenu + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                {
                                                    if (callaza_l_alMenu[callaza_l_iMenu + 6].ToString() == "")
                                                    {
                                                        // The recovered level-2 parent is placed under item
                                                        // using its own record's anchor and text, as if it
                                                        // had been met in order.
                                                        callaza_l_iMenuPosition = item.SubMenus.Count;
                                                    }
                                                    else
                                                    {
                                                        callaza_l_iMenuPosition = CALLAZA_m_GetMenuItemPosition(item, callaza_l_alMenu[callaza_l_iMenu + 6].ToString());
                                                        callaza_l_iMenuPosition = (callaza_l_iMenuPosition < 0) ? item.SubMenus.Count : callaza_l_iMenuPosition;
                                                    }
                                                    callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iMenu + 2].ToString(), callaza_l_alMenu[callaza_l_iMenu + 3].ToString(), callaza_l_alMenu[callaza_l_iMenu + 9].ToString());
                                                    if (callaza_l_alMenu[callaza_l_iMenu + 1].ToString() == "POPUP")
                                                    {
                                                        item1 = item.SubMenus.Add(callaza_l_alMenu[callaza_l_iMenu + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iMenuPosition);
                                                    }
                                                    else
                                                    {
                                                        item1 = item.SubMenus.Add(callaza_l_alMenu[callaza_l_iMenu + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iMenuPosition);
                                                    }
                                                    // The image comes from the recovered record, not
                                                    // from the current one.
                                                    CALLAZA_m_SetMenuItemImage(item1, callaza_l_alMenu, callaza_l_iMenu);
                                                }
                                                else
                                                {
                                                    // A recovered parent outside the namespace must
                                                    // already exist under item, or Item throws.
                                                    item1 = item.SubMenus.Item(callaza_l_alMenu[callaza_l_iMenu + 2].ToString());
                                                }
                                            }
                                            // The current record then goes under item1, which is
                                            // either the parent built by an earlier Upgrade record
                                            // or the one just recovered.
                                            if (callaza_l_alMenu[callaza_l_i + 6].ToString() == "")
                                            {
                                                callaza_l_iMenuPosition = item1.SubMenus.Count;
                                            }
                                            else
                                            {
                                                callaza_l_iMenuPosition = CALLAZA_m_GetMenuItemPosition(item1, callaza_l_alMenu[callaza_l_i + 6].ToString());
                                                callaza_l_iMenuPosition = (callaza_l_iMenuPosition < 0) ? item1.SubMenus.Count : callaza_l_iMenuPosition;
                                            }
                                            callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_alMenu[callaza_l_i + 3].ToString(), callaza_l_alMenu[callaza_l_i + 9].ToString());
                                            if (callaza_l_alMenu[callaza_l_i + 1].ToString() == "POPUP")
                                            {
                                                item2 = item1.SubMenus.Add(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iMenuPosition);
                                            }
                                            else
                                            {
                                                item2 = item1.SubMenus.Add(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iMenuPosition);
                                            }
                                            CALLAZA_m_SetMenuItemImage(item2, callaza_l_alMenu, callaza_l_i);
                                        }
                                        else
                                        {
                                            // A non-prefixed Upgrade record is only looked up
                                            // under item1.
                                            item2 = item1.SubMenus.Item(callaza_l_alMenu[callaza_l_i + 2].ToString());
                                        }
                                        break;
                                    case "4":
                                        // Clears level 4 and deeper. item1 and item2 survive, so a
                                        // later Upgrade record rebuilds only the levels that are
                                        // missing.
                                        if (!callaza_i_alInfoUpgrade.Contains(callaza_l_eMenuInfo))
                                        {
                                            item5 = null;
                                            item4 = null;
                                            item3 = null;
                                            break;
                                        }
                                        if (callaza_l_alMenu[callaza_l_i + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
                                        {
                                            // The same recovery applied twice: first the level-3
                                            // parent, then, if item1 is also missing, the level-2
                                            // grandparent. The grandparent must be resolved before
                                            // the parent can be attached to it.
                                            if ((item2 == null) && (callaza_l_htMenu2.ContainsKey(callaza_l_i)))
                                            {
                                                callaza_l_sResStr = callaza_l_htMenu2[callaza_l_i].ToString();
                                                // The record's code ends with the field that
                                                // CALLAZA_m_GetMenuStructure took from
                                                // callaza_l_iMenu2Holder. That field, "3" and the
                                                // field for 1 form the key searched among the
                                                // level-3 codes.
                                                callaza_l_sResStr = callaza_l_sResStr.Substring(callaza_l_iMenuLength + 1, callaza_l_iMenuLength) + "3" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_l_iMenuLength);
                                                callaza_l_iSubMenu = int.Parse(callaza_l_htMenu1[callaza_l_sResStr].ToString());

                                                // Level 2 is recovered from the level-3 parent's
                                                // code only when item1 is also null. Otherwise the
                                                // surviving item1 is the grandparent.
                                                if ((item1 == null) && (callaza_l_htMenu2.ContainsKey(callaza_l_iSubMenu)))
                                                {
                                                    callaza_l_sResStr = callaza_l_htMenu2[callaza_l_iSubMenu].ToString();
                                                    callaza_l_sResStr = callaza_l_sResStr.Substring(callaza_l_iMenuLength + 1, callaza_l_iMenuLength) + "2" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_l_iMenuLength);
                                                    callaza_l_iMenu = int.Parse(callaza_l_htMenu1[callaza_l_sResStr].ToString());

                                                    if (callaza_l_alMenu[callaza_l_iMenu + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                    {
                                                        if (callaza_l_alMenu[callaza_l_iMenu + 6].ToString() == "")
                                                        {
                                                            callaza_l_iMenuPosition = item.SubMenus.Count;
                                                        }
                                                        else
                                                        {
                                                            callaza_l_iMenuPosition = CALLAZA_m_GetMenuItemPosition(item, callaza_l_alMenu[callaza_l_iMenu + 6].ToString());
                                                            callaza_l_iMenuPosition = (callaza_l_iMenuPosition < 0) ? item.SubMenus.Count : callaza_l_iMenuPosition;
                                                        }
                                                        callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iMenu + 2].ToString(), callaza_l_alMenu[callaza_l_iMenu + 3].ToString(), callaza_l_alMenu[callaza_l_iMenu + 9].ToString());
                                                        if (callaza_l_alMenu[callaza_l_iMenu + 1].ToString() == "POPUP")
                                                        {
                                                            item1 = item.SubMenus.Add(callaza_l_alMenu[callaza_l_iMenu + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iMenuPosition);
                                                        }
                                                        else
                                                        {
                                                            item1 = item.SubMenus.Add(callaza_l_alMenu[callaza_l_iMenu + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iMenuPosition);
                                                        }
                                                        CALLAZA_m_SetMenuItemImage(item1, callaza_l_alMenu, callaza_l_iMenu);
                                                    }
                                                    else
                                                    {
                                                        item1 = item.SubMenus.Item(callaza_l_alMenu[callaza_l_iMenu + 2].ToString());
                                                    }
                                                }

                                                // The level-3 parent is built or looked up under
                                                // item1 after the grandparent step, so item1 is set
                                                // by then.
                                                if (callaza_l_alMenu[callaza_l_iSubMenu + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                {
                                                    if (callaza_l_alMenu[callaza_l_iSubMenu + 6].ToString() == "")
                                                    {
                                                        callaza_l_iMenuPosition = item1.SubMenus.Count;
                                                    }
                                                    else
                                                    {
                                                        callaza_l_iMenuPosition = CALLAZA_m_GetMenuItemPosition(item1, callaza_l_alMenu[callaza_l_iSubMenu + 6].ToString());
                                                        callaza_l_iMenuPosition = (callaza_l_iMenuPosition < 0) ? item1.SubMenus.Count : callaza_l_iMenuPosition;
                                                    }
                                                    callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iSubMenu + 2].ToString(), callaza_l_alMenu[callaza_l_iSubMenu + 3].ToString(), callaza_l_alMenu[callaza_l_iSubMenu + 9].ToString());
                                                    if (callaza_l_alMenu[callaza_l_iSubMenu + 1].ToString() == "POPUP")
                                                    {
                                                        item2 = item1.SubMenus.Add(callaza_l_alMenu[callaza_l_iSubMenu + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iMenuPosition);
                                                    }
                                                    else
                                                    {
                                                        item2 = item1.SubMenus.Add(callaza_l_alMenu[callaza_l_iSubMenu + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iMenuPosition);
                                                    }
                                                    CALLAZA_m_SetMenuItemImage(item2, callaza_l_alMenu, callaza_l_iSubMenu);
                                                }
                                                else
                                                {
                                                    item2 = item1.SubMenus.Item(callaza_l_alMenu[callaza_l_iSubMenu + 2].ToString());
                                                }
                                            }
                                            // Finally the level-4 record itself goes under item2.
                                            if (callaza_l_alMenu[callaza_l_i + 6].ToString() == "")
                                            {
                                                callaza_l_iMenuPosition = item2.SubMenus.Count;
                                            }
                                            else
                                            {
                                                callaza_l_iMenuPosition = CALLAZA_m_GetMenuItemPosition(item2, callaza_l_alMenu[callaza_l_i + 6].ToString());
                                                callaza_l_iMenuPosition = (callaza_l_iMenuPosition < 0) ? item2.SubMenus.Count : callaza_l_iMenuPosition;
                                            }
                                            callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_alMenu[callaza_l_i + 3].ToString(), callaza_l_alMenu[callaza_l_i + 9].ToString());
                                            if (callaza_l_alMenu[callaza_l_i + 1].ToString() == "POPUP")
                                            {
                                                item3 = item2.SubMenus.Add(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iMenuPosition);
                                            }
                                            else
                                            {
                                                item3 = item2.SubMenus.Add(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iMenuPosition);
                                            }
                                            CALLAZA_m_SetMenuItemImage(item3, callaza_l_alMenu, callaza_l_i);
                                        }
                                        else
                                        {
                                            // A non-prefixed Upgrade record at level 4 must
                                            // already exist under item2.
                                            item3 = item2.SubMenus.Item(callaza_l_alMenu[callaza_l_i + 2].ToString());
                                        }
                                        break;
                                    case "5":
                                        // Clears levels 5 and 6 only. Holders up to item3 stay for
                                        // later Upgrade records of the same branch.
                                        if (!callaza_i_alInfoUpgrade.Contains(callaza_l_eMenuInfo))
                                        {
                                            item5 = null;
                                            item4 = null;
                                            break;
                                        }
                                        if (callaza_l_alMenu[callaza_l_i + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
                                        {
                                            // Three levels of recovery, resolved outermost first:
                                            // level 2, then level 3, then level 4.
                                            if ((item3 == null) && (callaza_l_htMenu2.ContainsKey(callaza_l_i)))
                                            {
                                                callaza_l_sResStr = callaza_l_htMenu2[callaza_l_i].ToString();
                                                // First step of the chain for a level-5 record: its
                                                // code yields the key of its level-4 parent.
                                                callaza_l_sResStr = callaza_l_sResStr.Substring(callaza_l_iMenuLength + 1, callaza_l_iMenuLength) + "4" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_l_iMenuLength);
                                                callaza_l_iSubMenu2 = int.Parse(callaza_l_htMenu1[callaza_l_sResStr].ToString());

                                                // The level-3 step runs only when item2 is also
                                                // missing, starting from the level-4 parent's code.
                                                if ((item2 == null) && (callaza_l_htMenu2.ContainsKey(callaza_l_iSubMenu2)))
                                                {
                                                    callaza_l_sResStr = callaza_l_htMenu2[callaza_l_iSubMenu2].ToString();
                                                    callaza_l_sResStr = callaza_l_sResStr.Substring(callaza_l_iMenuLength + 1, callaza_l_iMenuLength) + "3" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_l_iMenuLength);
                                                    callaza_l_iSubMenu = int.Parse(callaza_l_htMenu1[callaza_l_sResStr].ToString());

                                                    // The level-2 step runs only when item1 is also
                                                    // missing, starting from the level-3 ancestor's
                                                    // code.
                                                    if ((item1 == null) && (callaza_l_htMenu2.ContainsKey(callaza_l_iSubMenu)))
                                                    {
                                                        callaza_l_sResStr = callaza_l_htMenu2[callaza_l_iSubMenu].ToString();
                                                        callaza_l_sResStr = callaza_l_sResStr.Substring(callaza_l_iMenuLength + 1, callaza_l_iMenuLength) + "2" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_l_iMenuLength);
                                                        callaza_l_iMenu = int.Parse(callaza_l_htMenu1[callaza_l_sResStr].ToString());

                                                        if (callaza_l_alMenu[callaza_l_iMenu + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                        {
                                                            if (callaza_l_alMenu[callaza_l_iMenu + 6].ToString() == "")
                                                            {
                                                                callaza_l_iMenuPosition = item.SubMenus.Count;
                                                            }
                                                            else
                                                            {
                                                                callaza_l_iMenuPosition = CALLAZA_m_GetMenuItemPosition(item, callaza_l_alMenu[callaza_l_iMenu + 6].ToString());
                                                                callaza_l_iMenuPosition = (callaza_l_iMenuPosition < 0) ? item.SubMenus.Count : callaza_l_iMenuPosition;
                                                            }
                                                            callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iMenu + 2].ToString(), callaza_l_alMenu[callaza_l_iMenu + 3].ToString(), callaza_l_alMenu[callaza_l_iMenu + 9].ToString());
                                                            if (callaza_l_alMenu[callaza_l_iMenu + 1].ToString() == "POPUP")
                                                            {
                                                                item1 = item.SubMenus.Add(callaza_l_alMenu[callaza_l_iMenu + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iMenuPosition);
                                                            }
                                                            else
                                                            {
                                                                item1 = item.SubMenus.Add(callaza_l_alMenu[callaza_l_iMenu + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iMenuPosition);
                                                            }
                                                            CALLAZA_m_SetMenuItemImage(item1, callaza_l_alMenu, callaza_l_iMenu);
                                                        }
                                                        else
                                                        {
                                                            item1 = item.SubMenus.Item(callaza_l_alMenu[callaza_l_iMenu + 2].ToString());
                                                        }
                                                    }

                                                    if (callaza_l_alMenu[callaza_l_iSubMenu + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                    {
                                                        if (callaza_l_alMenu[callaza_l_iSubMenu + 6].ToString() == "")
                                                        {
                                                            callaza_l_iMenuPosition = item1.SubMenus.Count;
                                                        }
                                                        else
                                                        {
                                                            callaza_l_iMenuPosition = CALLAZA_m_GetMenuItemPosition(item1, callaza_l_alMenu[callaza_l_iSubMenu + 6].ToString());
                                                            callaza_l_iMenuPosition = (callaza_l_iMenuPosition < 0) ? item1.SubMenus.Count : callaza_l_iMenuPosition;
                                                        }
                                                        callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iSubMenu + 2].ToString(), callaza_l_alMenu[callaza_l_iSubMenu + 3].ToString(), callaza_l_alMenu[callaza_l_iSubMenu + 9].ToString());
                                                        if (callaza_l_alMenu[callaza_l_iSubMenu + 1].ToString() == "POPUP")
                                                        {
                                                            item2 = item1.SubMenus.Add(callaza_l_alMenu[callaza_l_iSubMenu + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iMenuPosition);
                                                        }
                                                        else
                                                        {
                                                            item2 = item1.SubMenus.Add(callaza_l_alMenu[callaza_l_iSubMenu + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iMenuPosition);
                                                        }
                                                        CALLAZA_m_SetMenuItemImage(item2, callaza_l_alMenu, callaza_l_iSubMenu);
                                                    }
                                                    else
                                                    {
                                                        item2 = item1.SubMenus.Item(callaza_l_alMenu[callaza_l_iSubMenu + 2].ToString());
                                                    }
                                                }

                                                // The level-4 parent is resolved last, under item2,
                                                // which the inner steps have set by then.
                                                if (callaza_l_alMenu[callaza_l_iSubMenu2 + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                {
                                                    if (callaza_l_alMenu[callaza_l_iSubMenu2 + 6].ToString() == "")
                                                    {
                                                        callaza_l_iMenuPosition = item2.SubMenus.Count;
                                                    }
                                                    else
                                                    {
                                                        callaza_l_iMenuPosition = CALLAZA_m_GetMenuItemPosition(item2, callaza_l_alMenu[callaza_l_iSubMenu2 + 6].ToString());
                                                        callaza_l_iMenuPosition = (callaza_l_iMenuPosition < 0) ? item2.SubMenus.Count : callaza_l_iMenuPosition;
                                                    }
                                                    callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iSubMenu2 + 2].ToString(), callaza_l_alMenu[callaza_l_iSubMenu2 + 3].ToString(), callaza_l_alMenu[callaza_l_iSubMenu2 + 9].ToString());
                                                    if (callaza_l_alMenu[callaza_l_iSubMenu2 + 1].ToString() == "POPUP")
                                                    {
                                                        item3 = item2.SubMenus.Add(callaza_l_alMenu[callaza_l_iSubMenu2 + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iMenuPosition);
                                                    }
                                                    else
                                                    {
                                                        item3 = item2.SubMenus.Add(callaza_l_alMenu[callaza_l_iSubMenu2 + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iMenuPosition);
                                                    }
                                                    CALLAZA_m_SetMenuItemImage(item3, callaza_l_alMenu, callaza_l_iSubMenu2);
                                                }
                                                else
                                                {
                                                    item3 = item2.SubMenus.Item(callaza_l_alMenu[callaza_l_iSubMenu2 + 2].ToString());
                                                }
                                            }

                                            // The level-5 record itself then goes under item3.
                                            if (callaza_l_alMenu[callaza_l_i + 6].ToString() == "")
                                            {
                                                callaza_l_iMenuPosition = item3.SubMenus.Count;
                                            }
                                            else
                                            {
                                                callaza_l_iMenuPosition = CALLAZA_m_GetMenuItemPosition(item3, callaza_l_alMenu[callaza_l_i + 6].ToString());
                                                callaza_l_iMenuPosition = (callaza_l_iMenuPosition < 0) ? item3.SubMenus.Count : callaza_l_iMenuPosition;
                                            }
                                            callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_alMenu[callaza_l_i + 3].ToString(), callaza_l_alMenu[callaza_l_i + 9].ToString());
                                            if (callaza_l_alMenu[callaza_l_i + 1].ToString() == "POPUP")
                                            {
                                                item4 = item3.SubMenus.Add(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iMenuPosition);
                                            }
                                            else
                                            {
                                                item4 = item3.SubMenus.Add(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iMenuPosition);
                                            }
                                            CALLAZA_m_SetMenuItemImage(item4, callaza_l_alMenu, callaza_l_i);
                                        }
                                        else
                                        {
                                            // A non-prefixed Upgrade record at level 5 must
                                            // already exist under item3.
                                            item4 = item3.SubMenus.Item(callaza_l_alMenu[callaza_l_i + 2].ToString());
                                        }
                                        break;
                                    case "6":
                                        // Clears only item5, since nothing hangs below level 6.
                                        if (!callaza_i_alInfoUpgrade.Contains(callaza_l_eMenuInfo))
                                        {
                                            item5 = null;
                                            break;
                                        }
                                        // Level 6 can need up to four missing ancestors. They are
                                        // rebuilt from level 2 down to level 5 before the item
                                        // itself is added under item4.
                                        if ((item4 == null) && (callaza_l_htMenu2.ContainsKey(callaza_l_i)))
                                        {
                                            callaza_l_sResStr = callaza_l_htMenu2[callaza_l_i].ToString();
                                            callaza_l_sResStr = callaza_l_sResStr.Substring(callaza_l_iMenuLength + 1, callaza_l_iMenuLength) + "5" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_l_iMenuLength);
                                            // callaza_l_iSubMenu3 holds the index of the level-5
                                            // ancestor, the first link of the chain for a level-6
                                            // record.
                                            callaza_l_iSubMenu3 = int.Parse(callaza_l_htMenu1[callaza_l_sResStr].ToString());

                                            if ((item3 == null) && (callaza_l_htMenu2.ContainsKey(callaza_l_iSubMenu3)))
                                            {
                                                callaza_l_sResStr = callaza_l_htMenu2[callaza_l_iSubMenu3].ToString();
                                                callaza_l_sResStr = callaza_l_sResStr.Substring(callaza_l_iMenuLength + 1, callaza_l_iMenuLength) + "4" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_l_iMenuLength);
                                                callaza_l_iSubMenu2 = int.Parse(callaza_l_htMenu1[callaza_l_sResStr].ToString());

                                                if ((item2 == null) && (callaza_l_htMenu2.ContainsKey(callaza_l_iSubMenu2)))
                                                {
                                                    callaza_l_sResStr = callaza_l_htMenu2[callaza_l_iSubMenu2].ToString();
                                                    callaza_l_sResStr = callaza_l_sResStr.Substring(callaza_l_iMenuLength + 1, callaza_l_iMenuLength) + "3" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_l_iMenuLength);
                                                    callaza_l_iSubMenu = int.Parse(callaza_l_htMenu1[callaza_l_sResStr].ToString());

                                                    if ((item1 == null) && (callaza_l_htMenu2.ContainsKey(callaza_l_iSubMenu)))
                                                    {
                                                        callaza_l_sResStr = callaza_l_htMenu2[callaza_l_iSubMenu].ToString();
                                                        callaza_l_sResStr = callaza_l_sResStr.Substring(callaza_l_iMenuLength + 1, callaza_l_iMenuLength) + "2" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_l_iMenuLength);
                                                        callaza_l_iMenu = int.Parse(callaza_l_htMenu1[callaza_l_sResStr].ToString());

                                                        if (callaza_l_alMenu[callaza_l_iMenu + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                        {
                                                            if (callaza_l_alMenu[callaza_l_iMenu + 6].ToString() == "")
                                                            {
                                                                callaza_l_iMenuPosition = item.SubMenus.Count;
                                                            }
                                                            else
                                                            {
                                                                callaza_l_iMenuPosition = CALLAZA_m_GetMenuItemPosition(item, callaza_l_alMenu[callaza_l_iMenu + 6].ToString());
                                                                callaza_l_iMenuPosition = (callaza_l_iMenuPosition < 0) ? item.SubMenus.Count : callaza_l_iMenuPosition;
                                                            }
                                                            callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iMenu + 2].ToString(), callaza_l_alMenu[callaza_l_iMenu + 3].ToString(), callaza_l_alMenu[callaza_l_iMenu + 9].ToString());
                                                            if (callaza_l_alMenu[callaza_l_iMenu + 1].ToString() == "POPUP")
                                                            {
                                                                item1 = item.SubMenus.Add(callaza_l_alMenu[callaza_l_iMenu + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iMenuPosition);
                                                            }
                                                            else
                                                            {
                                                                item1 = item.SubMenus.Add(callaza_l_alMenu[callaza_l_iMenu + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iMenuPosition);
                                                            }
                                                            CALLAZA_m_SetMenuItemImage(item1, callaza_l_alMenu, callaza_l_iMenu);
                                                        }
                                                        else
                                                        {
                                                            item1 = item.SubMenus.Item(callaza_l_alMenu[callaza_l_iMenu + 2].ToString());
                                                        }
                                                    }

                                                    if (callaza_l_alMenu[callaza_l_iSubMenu + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                    {
                                                        if (callaza_l_alMenu[callaza_l_iSubMenu + 6].ToString() == "")
                                                        {
                                                            callaza_l_iMenuPosition = item1.SubMenus.Count;
                                                        }
                                                        else
                                                        {
                                                            callaza_l_iMenuPosition = CALLAZA_m_GetMenuItemPosition(item1, callaza_l_alMenu[callaza_l_iSubMenu + 6].ToString());
                                                            callaza_l_iMenuPosition = (callaza_l_iMenuPosition < 0) ? item1.SubMenus.Count : callaza_l_iMenuPosition;
                                                        }
                                                        callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iSubMenu + 2].ToString(), callaza_l_alMenu[callaza_l_iSubMenu + 3].ToString(), callaza_l_alMenu[callaza_l_iSubMenu + 9].ToString());
                                                        if (callaza_l_alMenu[callaza_l_iSubMenu + 1].ToString() == "POPUP")
                                                        {
                                                            item2 = item1.SubMenus.Add(callaza_l_alMenu[callaza_l_iSubMenu + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iMenuPosition);
                                                        }
                                                        else
                                                        {
                                                            item2 = item1.SubMenus.Add(callaza_l_alMenu[callaza_l_iSubMenu + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iMenuPosition);
                                                        }
                                                        CALLAZA_m_SetMenuItemImage(item2, callaza_l_alMenu, callaza_l_iSubMenu);
                                                    }
                                                    else
                                                    {
                                                        item2 = item1.SubMenus.Item(callaza_l_alMenu[callaza_l_iSubMenu + 2].ToString());
                                                    }
                                                }

                                                if (callaza_l_alMenu[callaza_l_iSubMenu2 + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                {
                                                    if (callaza_l_alMenu[callaza_l_iSubMenu2 + 6].ToString() == "")
                                                    {
                                                        callaza_l_iMenuPosition = item2.SubMenus.Count;
                                                    }
                                                    else
                                                    {
                                                        callaza_l_iMenuPosition = CALLAZA_m_GetMenuItemPosition(item2, callaza_l_alMenu[callaza_l_iSubMenu2 + 6].ToString());
                                                        callaza_l_iMenuPosition = (callaza_l_iMenuPosition < 0) ? item2.SubMenus.Count : callaza_l_iMenuPosition;
                                                    }
                                                    callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iSubMenu2 + 2].ToString(), callaza_l_alMenu[callaza_l_iSubMenu2 + 3].ToString(), callaza_l_alMenu[callaza_l_iSubMenu2 + 9].ToString());
                                                    if (callaza_l_alMenu[callaza_l_iSubMenu2 + 1].ToString() == "POPUP")
                                                    {
                                                        item3 = item2.SubMenus.Add(callaza_l_alMenu[callaza_l_iSubMenu2 + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iMenuPosition);
                                                    }
                                                    else
                                                    {
                                                        item3 = item2.SubMenus.Add(callaza_l_alMenu[callaza_l_iSubMenu2 + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iMenuPosition);
                                                    }
                                                    CALLAZA_m_SetMenuItemImage(item3, callaza_l_alMenu, callaza_l_iSubMenu2);
                                                }
                                                else
                                                {
                                                    item3 = item2.SubMenus.Item(callaza_l_alMenu[callaza_l_iSubMenu2 + 2].ToString());
                                                }
                                            }

                                            // The level-5 ancestor is built or looked up under
                                            // item3 once levels 2 to 4 are in place.
                                            if (callaza_l_alMenu[callaza_l_iSubMenu3 + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                            {
                                                if (callaza_l_alMenu[callaza_l_iSubMenu3 + 6].ToString() == "")
                                                {
                                                    callaza_l_iMenuPosition = item3.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    callaza_l_iMenuPosition = CALLAZA_m_GetMenuItemPosition(item3, callaza_l_alMenu[callaza_l_iSubMenu3 + 6].ToString());
                                                    callaza_l_iMenuPosition = (callaza_l_iMenuPosition < 0) ? item3.SubMenus.Count : callaza_l_iMenuPosition;
                                                }
                                                callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iSubMenu3 + 2].ToString(), callaza_l_alMenu[callaza_l_iSubMenu3 + 3].ToString(), callaza_l_alMenu[callaza_l_iSubMenu3 + 9].ToString());
                                                if (callaza_l_alMenu[callaza_l_iSubMenu3 + 1].ToString() == "POPUP")
                                                {
                                                    item4 = item3.SubMenus.Add(callaza_l_alMenu[callaza_l_iSubMenu3 + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iMenuPosition);
                                                }
                                                else
                                                {
                                                    item4 = item3.SubMenus.Add(callaza_l_alMenu[callaza_l_iSubMenu3 + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iMenuPosition);
                                                }
                                                CALLAZA_m_SetMenuItemImage(item4, callaza_l_alMenu, callaza_l_iSubMenu3);
                                            }
                                            else
                                            {
                                                item4 = item3.SubMenus.Item(callaza_l_alMenu[callaza_l_iSubMenu3 + 2].ToString());
                                            }
                                        }

                                        // Level-6 Upgrade records are not tested for the prefix:
                                        // the record is always added under item4.
                                        if (callaza_l_alMenu[callaza_l_i + 6].ToString() == "")
                                        {
                                            callaza_l_iMenuPosition = item4.SubMenus.Count;
                                        }
                                        else
                                        {
                                            callaza_l_iMenuPosition = CALLAZA_m_GetMenuItemPosition(item4, callaza_l_alMenu[callaza_l_i + 6].ToString());
                                            callaza_l_iMenuPosition = (callaza_l_iMenuPosition < 0) ? item4.SubMenus.Count : callaza_l_iMenuPosition;
                                        }
                                        callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_alMenu[callaza_l_i + 3].ToString(), callaza_l_alMenu[callaza_l_i + 9].ToString());
                                        if (callaza_l_alMenu[callaza_l_i + 1].ToString() == "POPUP")
                                        {
                                            item5 = item4.SubMenus.Add(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iMenuPosition);
                                        }
                                        else
                                        {
                                            item5 = item4.SubMenus.Add(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iMenuPosition);
                                        }
                                        CALLAZA_m_SetMenuItemImage(item5, callaza_l_alMenu, callaza_l_i);
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception callaza_a_cd)
            {
                throw callaza_a_cd;
            }
        }

        /// <summary>
        /// <para>EXTENDED: Vytvorí typové extendované SAP menu</para>
        /// </summary>
        private void CALLAZA_m_CreateMenusExtended()
        {
            try
            {
                // Holders as in CALLAZA_m_CreateMenus, but local to this pass, so each extended
                // build starts with every level null.
                SAPbouiCOM.MenuItem item = null;
                SAPbouiCOM.MenuItem item1 = null;
                SAPbouiCOM.MenuItem item2 = null;
                SAPbouiCOM.MenuItem item3 = null;
                SAPbouiCOM.MenuItem item4 = null;
                SAPbouiCOM.MenuItem item5 = null;

                ArrayList callaza_l_alMenu = new ArrayList();
                int callaza_l_iMenuPosition = 0;
                string callaza_l_sMenuTxt = "";
                bool callaza_l_bEnoughtLicence = true;
                CALLAZA_e_MenuInfo callaza_l_eMenuInfo;

                // Same per-top-menu loop as the normal build, over the description cached by the
                // last normal load.
                foreach (DictionaryEntry callaza_l_deMenu in callaza_i_htMenus)
                {
                    callaza_l_alMenu = (ArrayList)callaza_l_deMenu.Value;

                    // Nothing is built when the add-on is inactive, and the flag then stays as it
                    // was.
                    if (base.CALLAZA_p_AddOn.CALLAZA_p_AddOnActive)
                    {
                        for (int callaza_l_i = 0; callaza_l_i < callaza_l_alMenu.Count; callaza_l_i += 10)
                        {
                            callaza_l_eMenuInfo = (CALLAZA_e_MenuInfo)callaza_l_alMenu[callaza_l_i + 4];
                            // Unlike the normal build, the licence check is made for every record.
                            // A denied record is skipped, and its level variable keeps its
                            // previous value.
                            callaza_l_bEnoughtLicence = CALLAZA_m_IsPermittedMenuItem(ref callaza_l_alMenu, callaza_l_i);

                            switch (callaza_l_alMenu[callaza_l_i].ToString())
                            {
                                case "1":
                                    if (callaza_l_bEnoughtLicence)
                                    {
                                        //Pridanie 1. úrovne
                                        if ((callaza_l_alMenu[callaza_l_i + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode)) && (!callaza_i_sboModuleMenuItem.SubMenus.Exists(callaza_l_alMenu[callaza_l_i + 2].ToString())))
                                        {
                                            // Reached only for a prefixed UID not yet under the
                                            // module menu. The lookup in the else branch covers
                                            // both reused client menus and the add-on's own top
                                            // item built by the normal load.
                                            if (callaza_l_alMenu[callaza_l_i + 6].ToString() == "")
                                            {
                                                callaza_l_iMenuPosition = callaza_i_sboModuleMenuItem.SubMenus.Count;
                                            }
                                            else
                                            {
                                                callaza_l_iMenuPosition = CALLAZA_m_GetMenuItemPosition(callaza_i_sboModuleMenuItem, callaza_l_alMenu[callaza_l_i + 6].ToString());
                                                callaza_l_iMenuPosition = (callaza_l_iMenuPosition < 0) ? callaza_i_sboModuleMenuItem.SubMenus.Count : callaza_l_iMenuPosition;
                                            }
                                            callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_alMenu[callaza_l_i + 3].ToString(), callaza_l_alMenu[callaza_l_i + 9].ToString());
                                            if (callaza_l_alMenu[callaza_l_i + 1].ToString() == "POPUP")
                                            {
                                                item = callaza_i_sboModuleMenuItem.SubMenus.Add(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iMenuPosition);
                                            }
                                            else
                                            {
                                                item = callaza_i_sboModuleMenuItem.SubMenus.Add(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iMenuPosition);
                                            }
                                            CALLAZA_m_SetMenuItemImage(item, callaza_l_alMenu, callaza_l_i);
                                        }
                                        else
                                        {
                                            item = callaza_i_sboModuleMenuItem.SubMenus.Item(callaza_l_alMenu[callaza_l_i + 2].ToString());
                                        }
                                    }
                                    break;
                                case "2":
                                    if (callaza_l_bEnoughtLicence)
                                    {
                                        // Extended and LicenceExtended records are the only ones
                                        // this pass may add.
                                        if (callaza_i_alInfoExtended.Contains(callaza_l_eMenuInfo))
                                        {
                                            // The flag is set as soon as an Extended record is
                                            // processed, whether it was added or already existed.
                                            // This stops CALLAZA_m_LoadCallazaExtendedMenu from
                                            // running again.
                                            CALLAZA_p_MenuUserExtended = true;
                                            // Extended items that already exist are reused rather
                                            // than added a second time.
                                            if (item.SubMenus.Exists(callaza_l_alMenu[callaza_l_i + 2].ToString()))
                                            {
                                                item1 = item.SubMenus.Item(callaza_l_alMenu[callaza_l_i + 2].ToString());
                                            }
                                            else
                                            {
                                                // A missing Extended entry is placed at its anchor
                                                // among item's children, or appended.
                                                if (callaza_l_alMenu[callaza_l_i + 6].ToString() == "")
                                                {
                                                    callaza_l_iMenuPosition = item.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    callaza_l_iMenuPosition = CALLAZA_m_GetMenuItemPosition(item, callaza_l_alMenu[callaza_l_i + 6].ToString());
                                                    callaza_l_iMenuPosition = (callaza_l_iMenuPosition < 0) ? item.SubMenus.Count : callaza_l_iMenuPosition;
                                                }
                                                callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_alMenu[callaza_l_i + 3].ToString(), callaza_l_alMenu[callaza_l_i + 9].ToString());
                                                if (callaza_l_alMenu[callaza_l_i + 1].ToString() == "POPUP")
                                                {
                                                    item1 = item.SubMenus.Add(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iMenuPosition);
                                                }
                                                else
                                                {
                                                    item1 = item.SubMenus.Add(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iMenuPosition);
                                                }
                                                CALLAZA_m_SetMenuItemImage(item1, callaza_l_alMenu, callaza_l_i);
                                            }
                                        }
                                        else
                                        {
                                            //Upgrade menu previes add menu
                                            if (!callaza_i_alInfoUpgrade.Contains(callaza_l_eMenuInfo))
                                            {
                                                // Normal and Licence records are only looked up, so
                                                // the holder follows the entries the normal load
                                                // built. Upgrade records leave the holder unchanged.
                                                item1 = item.SubMenus.Item(callaza_l_alMenu[callaza_l_i + 2].ToString());
                                            }
                                        }
                                    }
                                    break;
                                case "3":
                                    if (callaza_l_bEnoughtLicence)
                                    {
                                        if (callaza_i_alInfoExtended.Contains(callaza_l_eMenuInfo))
                                        {
                                            CALLAZA_p_MenuUserExtended = true;
                                            // The parent is item1, set by the level-2 record
                                            // before it, whether that was an Extended add or the
                                            // lookup of a Normal entry.
                                            if (item1.SubMenus.Exists(callaza_l_alMenu[callaza_l_i + 2].ToString()))
                                            {
                                                item2 = item1.SubMenus.Item(callaza_l_alMenu[callaza_l_i + 2].ToString());
                                            }
                                            else
                                            {
                                                if (callaza_l_alMenu[callaza_l_i + 6].ToString() == "")
                                                {
                                                    callaza_l_iMenuPosition = item1.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    callaza_l_iMenuPosition = CALLAZA_m_GetMenuItemPosition(item1, callaza_l_alMenu[callaza_l_i + 6].ToString());
                                                    callaza_l_iMenuPosition = (callaza_l_iMenuPosition < 0) ? item1.SubMenus.Count : callaza_l_iMenuPosition;
                                                }
                                                callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_alMenu[callaza_l_i + 3].ToString(), callaza_l_alMenu[callaza_l_i + 9].ToString());
                                                if (callaza_l_alMenu[callaza_l_i + 1].ToString() == "POPUP")
                                                {
                                                    item2 = item1.SubMenus.Add(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iMenuPosition);
                                                }
                                                else
                                                {
                                                    item2 = item1.SubMenus.Add(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iMenuPosition);
                                                }
                                                CALLAZA_m_SetMenuItemImage(item2, callaza_l_alMenu, callaza_l_i);
                                            }
                                        }
                                        else
                                        {
                                            //Upgrade menu previes add menu
                                            if (!callaza_i_alInfoUpgrade.Contains(callaza_l_eMenuInfo))
                                            {
                                                // Looks up the Normal entry at level 3 so that later
                                                // Extended records can hang below it.
                                                item2 = item1.SubMenus.Item(callaza_l_alMenu[callaza_l_i + 2].ToString());
                                            }
                                        }
                                    }
                                    break;
                                case "4":
                                    if (callaza_l_bEnoughtLicence)
                                    {
                                        if (callaza_i_alInfoExtended.Contains(callaza_l_eMenuInfo))
                                        {
                                            CALLAZA_p_MenuUserExtended = true;
                                            // The parent is item2, the last level-3 entry added or
                                            // looked up in this pass.
                                            if (item2.SubMenus.Exists(callaza_l_alMenu[callaza_l_i + 2].ToString()))
                                            {
                                                item3 = item2.SubMenus.Item(callaza_l_alMenu[callaza_l_i + 2].ToString());
                                            }
                                            else
                                            {
                                                if (callaza_l_alMenu[callaza_l_i + 6].ToString() == "")
                                                {
                                                    callaza_l_iMenuPosition = item2.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    callaza_l_iMenuPosition = CALLAZA_m_GetMenuItemPosition(item2, callaza_l_alMenu[callaza_l_i + 6].ToString());
                                                    callaza_l_iMenuPosition = (callaza_l_iMenuPosition < 0) ? item2.SubMenus.Count : callaza_l_iMenuPosition;
                                                }
                                                callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_alMenu[callaza_l_i + 3].ToString(), callaza_l_alMenu[callaza_l_i + 9].ToString());
                                                if (callaza_l_alMenu[callaza_l_i + 1].ToString() == "POPUP")
                                                {
                                                    item3 = item2.SubMenus.Add(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iMenuPosition);
                                                }
                                                else
                                                {
                                                    item3 = item2.SubMenus.Add(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iMenuPosition);
                                                }
                                                CALLAZA_m_SetMenuItemImage(item3, callaza_l_alMenu, callaza_l_i);
                                            }
                                        }
                                        else
                                        {
                                            //Upgrade menu previes add menu
                                            if (!callaza_i_alInfoUpgrade.Contains(callaza_l_eMenuInfo))
                                            {
                                                // Item throws when the Normal entry is absent. The
                                                // same licence check ran in the normal load, so,
                                                // with the licence state unchanged, records denied
                                                // there are skipped here as well.
                                                item3 = item2.SubMenus.Item(callaza_l_alMenu[callaza_l_i + 2].ToString());
                                            }
                                        }
                                    }
                                    break;
                                case "5":
                                    if (callaza_l_bEnoughtLicence)
                                    {
                                        if (callaza_i_alInfoExtended.Contains(callaza_l_eMenuInfo))
                                        {
                                            CALLAZA_p_MenuUserExtended = true;
                                            // The parent is item3, the last level-4 entry added or
                                            // looked up in this pass.
                                            if (item3.SubMenus.Exists(callaza_l_alMenu[callaza_l_i + 2].ToString()))
                                            {
                                                item4 = item3.SubMenus.Item(callaza_l_alMenu[callaza_l_i + 2].ToString());
                                            }
                                            else
                                            {
                                                if (callaza_l_alMenu[callaza_l_i + 6].ToString() == "")
                                                {
                                                    callaza_l_iMenuPosition = item3.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    callaza_l_iMenuPosition = CALLAZA_m_GetMenuItemPosition(item3, callaza_l_alMenu[callaza_l_i + 6].ToString());
                                                    callaza_l_iMenuPosition = (callaza_l_iMenuPosition < 0) ? item3.SubMenus.Count : callaza_l_iMenuPosition;
                                                }
                                                callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_alMenu[callaza_l_i + 3].ToString(), callaza_l_alMenu[callaza_l_i + 9].ToString());
                                                if (callaza_l_alMenu[callaza_l_i + 1].ToString() == "POPUP")
                                                {
                                                    item4 = item3.SubMenus.Add(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iMenuPosition);
                                                }
                                                else
                                                {
                                                    item4 = item3.SubMenus.Add(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iMenuPosition);
                                                }
                                                CALLAZA_m_SetMenuItemImage(item4, callaza_l_alMenu, callaza_l_i);
                                            }
                                        }
                                        else
                                        {
                                            //Upgrade menu previes add menu
                                            if (!callaza_i_alInfoUpgrade.Contains(callaza_l_eMenuInfo))
                                            {
                                                // Looks up the Normal entry at level 5 so that a
                                                // later Extended level-6 record can hang below it.
                                                item4 = item3.SubMenus.Item(callaza_l_alMenu[callaza_l_i + 2].ToString());
                                            }
                                        }
                                    }
                                    break;
                                case "6":
                                    if (callaza_l_bEnoughtLicence)
                                    {
                                        if (callaza_i_alInfoExtended.Contains(callaza_l_eMenuInfo))
                                        {
                                            CALLAZA_p_MenuUserExtended = true;
                                            // The parent is item4. Unlike the normal build, level
                                            // 6 is reused here when it already exists.
                                            if (item4.SubMenus.Exists(callaza_l_alMenu[callaza_l_i + 2].ToString()))
                                            {
                                                item5 = item4.SubMenus.Item(callaza_l_alMenu[callaza_l_i + 2].ToString());
                                            }
                                            else
                                            {
                                                if (callaza_l_alMenu[callaza_l_i + 6].ToString() == "")
                                                {
                                                    callaza_l_iMenuPosition = item4.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    callaza_l_iMenuPosition = CALLAZA_m_GetMenuItemPosition(item4, callaza_l_alMenu[callaza_l_i + 6].ToString());
                                                    callaza_l_iMenuPosition = (callaza_l_iMenuPosition < 0) ? item4.SubMenus.Count : callaza_l_iMenuPosition;
                                                }
                                                callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_alMenu[callaza_l_i + 3].ToString(), callaza_l_alMenu[callaza_l_i + 9].ToString());
                                                if (callaza_l_alMenu[callaza_l_i + 1].ToString() == "POPUP")
                                                {
                                                    item5 = item4.SubMenus.Add(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iMenuPosition);
                                                }
                                                else
                                                {
                                                    item5 = item4.SubMenus.Add(callaza_l_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iMenuPosition);
                                                }
                                                CALLAZA_m_SetMenuItemImage(item5, callaza_l_alMenu, callaza_l_i);
                                            }
                                        }
                                        else
                                        {
                                            //Upgrade menu previes add menu
                                            if (!callaza_i_alInfoUpgrade.Contains(callaza_l_eMenuInfo))
                                            {
                                                // Looks up the Normal entry at level 6. Nothing
                                                // deeper uses item5.
                                                item5 = item4.SubMenus.Item(callaza_l_alMenu[callaza_l_i + 2].ToString());
                                            }
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception callaza_a_cd)
            {
                throw callaza_a_cd;
            }
        }

        /// <summary>
        /// <para>SELECTION: Z alMenu zostaví z alMenu (tabuľky reťazcov - zoradená podľa výsledného reťazca) a htMenu1, htMenu2 (prvky syntetického reťazca)</para>
        /// </summary>
        private bool CALLAZA_m_GetMenuStructure(ref Hashtable callaza_a_htMenu1, ref Hashtable callaza_a_htMenu2, ArrayList callaza_a_alMenu, int callaza_a_iItems, int callaza_a_iMenuLength, ArrayList callaza_a_alInfo)
        {
            // Set when any record belongs to callaza_a_alInfo. Codes are built for every record
            // regardless of its group.
            bool callaza_l_bInfoExists = false;
            // Clearing makes the result independent of whatever the passed tables held before.
            callaza_a_htMenu1.Clear();
            callaza_a_htMenu2.Clear();

            // Per-level counters of records seen so far: callaza_l_iMenu0 for level 1,
            // callaza_l_iMenu1 for level 2, up to callaza_l_iMenu5 for level 6. Each becomes the
            // first field of its record's code.
            int callaza_l_iMenu0 = 0;
            int callaza_l_iMenu1 = 0;
            int callaza_l_iMenu2 = 0;
            int callaza_l_iMenu3 = 0;
            int callaza_l_iMenu4 = 0;
            int callaza_l_iMenu5 = 0;
            // Always 1 and never changed. It fills the trailing field of every level-2 code, as
            // the literal 1 does for level 1.
            int callaza_l_iMenu6 = 1;
            // The holders carry the parent field written into the codes one level further down:
            // callaza_l_iMenu1Holder into level 3, callaza_l_iMenu2Holder into level 4, and so on
            // down to level 6.
            int callaza_l_iMenu1Holder = 0;
            int callaza_l_iMenu2Holder = 0;
            int callaza_l_iMenu3Holder = 0;
            int callaza_l_iMenu4Holder = 0;
            // Level of the previous record. Each case compares it with its own level to tell a
            // step down from a return out of deeper levels.
            int callaza_l_iLevel = 0;
            string callaza_l_sResStr;
            int callaza_l_iMenuPos;

            CALLAZA_e_MenuInfo callaza_l_eMenuInfo;

            // A list that starts below level 1 gets its parent holders preset to 1, so the first
            // codes still refer to a parent number.
            switch (callaza_a_alMenu[0].ToString())
            {
                case "1":
                    callaza_l_iLevel = 0;
                    break;
                case "2":
                    callaza_l_iLevel = 1;
                    break;
                case "3":
                    callaza_l_iMenu1Holder = 1;
                    callaza_l_iLevel = 2;
                    break;
                case "4":
                    callaza_l_iMenu1Holder = 1;
                    callaza_l_iMenu2Holder = 1;
                    callaza_l_iLevel = 3;
                    break;
                case "5":
                    callaza_l_iMenu1Holder = 1;
                    callaza_l_iMenu2Holder = 1;
                    callaza_l_iMenu3Holder = 1;
                    callaza_l_iLevel = 4;
                    break;
                case "6":
                    callaza_l_iMenu1Holder = 1;
                    callaza_l_iMenu2Holder = 1;
                    callaza_l_iMenu3Holder = 1;
                    callaza_l_iMenu4Holder = 1;
                    callaza_l_iLevel = 5;
                    break;
            }

            // callaza_a_iItems is the record width, which is 10 from the only caller.
            for (int callaza_l_i = 0; callaza_l_i < callaza_a_alMenu.Count; callaza_l_i += callaza_a_iItems)
            {
                callaza_l_eMenuInfo = (CALLAZA_e_MenuInfo)callaza_a_alMenu[callaza_l_i + 4];
                // The |= keeps the flag true once it is set, and the loop still visits every
                // record.
                callaza_l_bInfoExists |= callaza_a_alInfo.Contains(callaza_l_eMenuInfo);

                switch (callaza_a_alMenu[callaza_l_i].ToString())
                {
                    case "1":
                        callaza_l_iLevel = 1;
                        callaza_l_iMenu0 += 1;
                        // Level-1 code: counter, the digit 1, then the field for 1. Example: the
                        // second level-1 record gets the fields for 2, then "1", then 1.
                        callaza_l_sResStr = this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_iMenu0, callaza_a_iMenuLength) + "1" + this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_a_iMenuLength);

                        //callaza_a_htMenu1
                        callaza_a_htMenu1.Add(callaza_l_sResStr, callaza_l_i);
                        break;
                    case "2":
                        //callaza_l_iMenu1Holder - posledná hodnota z 2. stĺpca
                        if (callaza_l_iLevel > 2)
                        {
                            // Coming back from level 3 or deeper, both the holder and
                            // callaza_l_iMenu1 rise by one here, so they move together.
                            callaza_l_iMenu1Holder++;
                        }
                        else
                        {
                            // Arriving from level 1 or 2, the holder is set to the counter value
                            // this record is about to get. Example: after one level-2 record, a
                            // second one directly after it sets the holder to 2 and takes counter
                            // 2.
                            callaza_l_iMenu1Holder = callaza_l_iMenu1 + 1;
                        }
                        callaza_l_iLevel = 2;
                        callaza_l_iMenu1 += 1;
                        // The trailing field of level-2 codes is always the field for
                        // callaza_l_iMenu6, which is 1. That lets a level-3 record rebuild its
                        // parent's key from the counter alone.
                        callaza_l_sResStr = this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_iMenu1, callaza_a_iMenuLength) + "2" + this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_iMenu6, callaza_a_iMenuLength);

                        //callaza_a_htMenu1
                        callaza_a_htMenu1.Add(callaza_l_sResStr, callaza_l_i);
                        break;
                    case "3":
                        //callaza_l_iMenu2Holder - posledná hodnota z 3. stĺpca
                        if (callaza_l_iLevel > 3)
                        {
                            // From level 4 or deeper the holder just counts up. Otherwise it
                            // copies the level-2 holder.
                            callaza_l_iMenu2Holder++;
                        }
                        else
                        {
                            callaza_l_iMenu2Holder = callaza_l_iMenu1Holder;
                        }
                        callaza_l_iLevel = 3;
                        callaza_l_iMenu2 += 1;
                        // Level-3 code: own counter, "3", then the level-2 holder, which names the
                        // parent among the level-2 codes. Example: levels 1, 2, 3, 2, 3 give
                        // level-3 codes ending in the fields for 1 and 2.
                        callaza_l_sResStr = this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_iMenu2, callaza_a_iMenuLength) + "3" + this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_iMenu1Holder, callaza_a_iMenuLength);

                        //callaza_a_htMenu1
                        callaza_a_htMenu1.Add(callaza_l_sResStr, callaza_l_i);
                        break;
                    case "4":
                        //callaza_l_iMenu3Holder - posledná hodnota z 4. stĺpca
                        if (callaza_l_iLevel > 4)
                        {
                            callaza_l_iMenu3Holder++;
                        }
                        else
                        {
                            // Arriving from level 3 or above, the level-3 holder copies the
                            // current level-3 holder value kept in callaza_l_iMenu2Holder.
                            callaza_l_iMenu3Holder = callaza_l_iMenu2Holder;
                        }
                        callaza_l_iLevel = 4;
                        callaza_l_iMenu3 += 1;
                        // Level-4 code trails with callaza_l_iMenu2Holder, which the last level-3
                        // record set, either from the level-2 holder or by counting up.
                        callaza_l_sResStr = this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_iMenu3, callaza_a_iMenuLength) + "4" + this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_iMenu2Holder, callaza_a_iMenuLength);

                        //callaza_a_htMenu1
                        callaza_a_htMenu1.Add(callaza_l_sResStr, callaza_l_i);
                        break;
                    case "5":
                        //callaza_l_iMenu4Holder - posledná hodnota z 5. stĺpca
                        if (callaza_l_iLevel > 5)
                        {
                            callaza_l_iMenu4Holder++;
                        }
                        else
                        {
                            // Arriving from level 4 or above, the level-4 holder copies
                            // callaza_l_iMenu3Holder.
                            callaza_l_iMenu4Holder = callaza_l_iMenu3Holder;
                        }
                        callaza_l_iLevel = 5;
                        callaza_l_iMenu4 += 1;
                        // Level-5 code trails with callaza_l_iMenu3Holder, set by the last level-4
                        // record.
                        callaza_l_sResStr = this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_iMenu4, callaza_a_iMenuLength) + "5" + this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_iMenu3Holder, callaza_a_iMenuLength);

                        //callaza_a_htMenu1
                        callaza_a_htMenu1.Add(callaza_l_sResStr, callaza_l_i);
                        break;
                    case "6":
                        // Level 6 is the deepest level, so no holder is updated for a level below
                        // it.
                        callaza_l_iLevel = 6;
                        callaza_l_iMenu5 += 1;
                        // Level-6 code trails with callaza_l_iMenu4Holder, set by the last level-5
                        // record.
                        callaza_l_sResStr = this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_iMenu5, callaza_a_iMenuLength) + "6" + this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_iMenu4Holder, callaza_a_iMenuLength);

                        //callaza_a_htMenu1
                        callaza_a_htMenu1.Add(callaza_l_sResStr, callaza_l_i);
                        // Hashtable.Add throws on a repeated code. Within one level each counter
                        // only rises, and the level digit separates the levels, so each record's
                        // code differs from every other.
                        break;
                }
            }

            // Builds the reverse map only after all codes exist. Each record index is unique, so
            // Add cannot collide here.
            foreach (object callaza_l_oKey in callaza_a_htMenu1.Keys)
            {
                callaza_l_sResStr = callaza_l_oKey.ToString();
                // The index was stored as an int, so the parse gives back the same value.
                callaza_l_iMenuPos = int.Parse(callaza_a_htMenu1[callaza_l_sResStr].ToString());

                //callaza_a_htMenu2
                callaza_a_htMenu2.Add(callaza_l_iMenuPos, callaza_l_sResStr);
            }
            // True when at least one record of the given group exists in this top menu. Otherwise
            // the caller skips the whole build for it.
            return callaza_l_bInfoExists;
        }

        /// <summary>
        /// <para>Vráti pozíciu položky menu</para>
        /// </summary>
        private int CALLAZA_m_GetMenuItemPosition(MenuItem callaza_a_sboMenuItem, string callaza_a_sMenuUID)
        {
            // -1 means the anchor UID is not among the direct children, and every caller turns
            // that into an append.
            int callaza_l_iItemPosition = -1;
            Menus callaza_l_sboMenus = callaza_a_sboMenuItem.SubMenus;
            for (int callaza_l_iCount = 0; callaza_l_iCount < callaza_l_sboMenus.Count; callaza_l_iCount += 1)
            {
                // The loop does not stop at a match, so with duplicate UIDs the last one decides.
                if (callaza_l_sboMenus.Item(callaza_l_iCount).UID == callaza_a_sMenuUID)
                {
                    // The position is the anchor's index plus one, so the new item goes right
                    // after it. Example: an anchor at index 2 gives 3.
                    callaza_l_iItemPosition = callaza_l_iCount + 1;
                }
            }
            return callaza_l_iItemPosition;
        }

        /// <summary>
        /// <para>Text položky menu</para>
        /// </summary>
        private string CALLAZA_m_SetMenuItemTxt(string callaza_a_sMenuItem, string callaza_a_sMenuTxt, string callaza_a_sDemo)
        {
            string callaza_l_sResult = callaza_a_sMenuTxt;
            // Demo mode and the record's demo flag "Y" must both hold. Example: text "Report" with
            // flag "Y" in demo mode becomes "Report (demo)". Outside demo mode the text is
            // unchanged.
            if (CALLAZA_DEMO.CALLAZA_p_UseDemo)
            {
                if (callaza_a_sDemo == "Y")
                {
                    callaza_l_sResult += " (demo)";
                }
            }
            return callaza_l_sResult;
        }

        /// <summary>
        /// <para>Obrázok menu</para>
        /// </summary>
        private void CALLAZA_m_SetMenuItemImage(MenuItem callaza_a_sboMenuItem, ArrayList callaza_a_alMenu, int callaza_a_iPoc)
        {
            // An empty image slot means no image. The file name is appended to the images
            // directory path as is, with no separator added.
            if (callaza_a_alMenu[callaza_a_iPoc + 5].ToString() != "")
            {
                string callaza_l_sImagePath = CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_ImagesDirectoryPath + callaza_a_alMenu[callaza_a_iPoc + 5].ToString();
                // A missing file leaves the item without an image and raises nothing.
                if (System.IO.File.Exists(callaza_l_sImagePath))
                {
                    callaza_a_sboMenuItem.Image = callaza_l_sImagePath;
                }
            }
        }

        /// <summary>
        /// <para>Kontrola povolenia položky menu</para>
        /// </summary>
        private bool CALLAZA_m_EnabledMenuItem()
        {
            bool callaza_l_bResult = false;

            try
            {
                // Depends only on the add-on's CALLAZA_p_AddOnWasAllOK flag. The message is shown
                // here, so callers simply skip their action on false.
                callaza_l_bResult = CALLAZA_p_AddOn.CALLAZA_p_AddOnWasAllOK;
                if (!callaza_l_bResult)
                {
                    // The text is looked up by add-on code, this class's form key and a fixed
                    // message key, and %par1% is then replaced with the add-on name.
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgMenu(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_EnabledMenuItem_01");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnName);

                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (Exception callaza_a_cd)
            {
                throw callaza_a_cd;
            }

            // Every menu case except the two VNAS-checked ones tests this first, so a false result
            // blocks every form this handler opens.
            return callaza_l_bResult;
        }

        /// <summary>
        /// <para>Kontrola položky menu pomocou Licencií</para>
        /// </summary>
        private bool CALLAZA_m_IsPermittedMenuItem(ref ArrayList callaza_a_alMenu, int callaza_a_iPoc)
        {
            // True unless a rule below denies. A record with no modul is allowed in both modes.
            bool callaza_l_bResult = true;
            try
            {
                // A DBNull cell reads as "" here and therefore counts as no modul.
                string callaza_l_sModul = callaza_a_alMenu[callaza_a_iPoc + 7].ToString(); //modul
                if (CALLAZA_DEMO.CALLAZA_p_UseDemo)
                {
                    // Demo mode: allowed when the modul is empty or the demo flag is "Y". Example:
                    // a modul set with flag "N" gives false.
                    callaza_l_bResult = (callaza_l_sModul == "") || (callaza_a_alMenu[callaza_a_iPoc + 9].ToString() == "Y"); //demo
                }
                else
                {
                    if (callaza_l_sModul != "")
                    {
                        // Outside demo mode, a record with a modul is allowed only when the
                        // business object reports that modul and submodul as registered.
                        callaza_l_bResult = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_IsRegisteredModul(callaza_l_sModul, callaza_a_alMenu[callaza_a_iPoc + 8].ToString());
                    }
                }
            }
            catch (Exception callaza_a_cd)
            {
                throw callaza_a_cd;
            }
            // The list passed by ref is only read, never changed or replaced.
            return callaza_l_bResult;
        }

        /// <summary>
	    /// <para>Správanie sa pri kliknutí na CALLAZA_MENU</para>
	    /// </summary>
        protected override void CALLAZA_m_MenuEvent_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Receives the refusal text from the demo check whenever that check returns false.
                string callaza_l_sText = "";
                // The "no permission" text is prepared up front because almost every case below
                // may show it.
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgMenu(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MenuEvent_BeforeActionTRUE_01");
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnName);

                // UIDs not listed here fall through with no action from this class. The base
                // handler still runs afterwards.
                switch (pVal.MenuUID)
                {
                    case "CALLAZA_LV_NastaveniaS":
                        // This item skips the demo check. It is also the item that
                        // CALLAZA_m_KontrolaVNAS activates when its table is empty.
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            // Per-user permission is checked only when permission control is
                            // switched on with "Y". Otherwise every user may open the item.
                            if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni != "Y" || CALLAZA_m_UserPermission(pVal.MenuUID))
                            {
                                // Each case creates its form by name, with this menu object passed
                                // in.
                                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDLVNAS", this);
                            }
                            else
                            {
                                // Shows the no-permission text prepared at the top of the handler.
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                        }
                        break;
                    case "CALLAZA_LV_DPH_DanPrizn":
                        // The VAT return and summary need the VNAS settings table filled. The VNAS
                        // check comes first, and on failure it opens the settings menu itself.
                        if (CALLAZA_m_KontrolaVNAS() && CALLAZA_m_EnabledMenuItem())
                        {
                            // In demo mode this may refuse, returning the text to show in
                            // callaza_l_sText.
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_l_sText))
                            {
                                // Permission is asked with the clicked menu UID as the key.
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni != "Y" || CALLAZA_m_UserPermission(pVal.MenuUID))
                                {
                                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPDPH", this);
                                }
                                else
                                {
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }
                            }
                            else
                            {
                                // The demo refusal text is shown instead of the no-permission
                                // text.
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sText, 1, "", "", "");
                            }
                        }
                        break;
                    case "CALLAZA_LV_DPH_SuhrVyk":
                        // Same checks as the item above. The && stops at the first false, so a
                        // failed VNAS check shows only its own message and never reaches the
                        // enable check.
                        if (CALLAZA_m_KontrolaVNAS() && CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_l_sText))
                            {
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni != "Y" || CALLAZA_m_UserPermission(pVal.MenuUID))
                                {
                                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPSVDPH", this);
                                }
                                else
                                {
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }
                            }
                            else
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sText, 1, "", "", "");
                            }
                        }
                        break;
                    case "CALLAZA_LV_HK":
                        // From here on most items share one chain: enable check, demo check,
                        // permission, then the form.
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_l_sText))
                            {
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni != "Y" || CALLAZA_m_UserPermission(pVal.MenuUID))
                                {
                                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FHK", this);
                                }
                                else
                                {
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }
                            }
                            else
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sText, 1, "", "", "");
                            }
                        }
                        break;
                    case "CALLAZA_LV_ObratPredv":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_l_sText))
                            {
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni != "Y" || CALLAZA_m_UserPermission(pVal.MenuUID))
                                {
                                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FS", this);
                                }
                                else
                                {
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }
                            }
                            else
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sText, 1, "", "", "");
                            }
                        }
                        break;
                    case "CALLAZA_LV_Suvaha":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_l_sText))
                            {
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni != "Y" || CALLAZA_m_UserPermission(pVal.MenuUID))
                                {
                                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPSUV", this);
                                }
                                else
                                {
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }
                            }
                            else
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sText, 1, "", "", "");
                            }
                        }
                        break;
                    case "CALLAZA_LV_VykazZS":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_l_sText))
                            {
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni != "Y" || CALLAZA_m_UserPermission(pVal.MenuUID))
                                {
                                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPVZS", this);
                                }
                                else
                                {
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }
                            }
                            else
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sText, 1, "", "", "");
                            }
                        }
                        break;
                    case "CALLAZA_LV_SK":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_l_sText))
                            {
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni != "Y" || CALLAZA_m_UserPermission(pVal.MenuUID))
                                {
                                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVSK2007", this);
                                }
                                else
                                {
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }
                            }
                            else
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sText, 1, "", "", "");
                            }
                        }
                        break;
                    case "CALLAZA_LV_PD":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_l_sText))
                            {
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni != "Y" || CALLAZA_m_UserPermission(pVal.MenuUID))
                                {
                                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVPD", this);
                                }
                                else
                                {
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }
                            }
                            else
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sText, 1, "", "", "");
                            }
                        }
                        break;
                    case "CALLAZA_LV_NastavVZS":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_l_sText))
                            {
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni != "Y" || CALLAZA_m_UserPermission(pVal.MenuUID))
                                {
                                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDVZSE", this);
                                }
                                else
                                {
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }
                            }
                            else
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sText, 1, "", "", "");
                            }
                        }
                        break;
                    case "CALLAZA_LV_NastavSUV":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_l_sText))
                            {
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni != "Y" || CALLAZA_m_UserPermission(pVal.MenuUID))
                                {
                                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSUVE", this);
                                }
                                else
                                {
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }
                            }
                            else
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sText, 1, "", "", "");
                            }
                        }
                        break;
                    case "CALLAZA_LV_NastavSkupDPH":
                        // No demo check for this item, as for the settings item.
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni != "Y" || CALLAZA_m_UserPermission(pVal.MenuUID))
                            {
                                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDNSDPH", this);
                            }
                            else
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                        }
                        break;
                    case "CALLAZA_LV_UZPOD":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_l_sText))
                            {
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni != "Y" || CALLAZA_m_UserPermission(pVal.MenuUID))
                                {
                                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPUZPOD", this);
                                }
                                else
                                {
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }
                            }
                            else
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sText, 1, "", "", "");
                            }
                        }
                        break;
                    case "CALLAZA_LV_VykazPU":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_l_sText))
                            {
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni != "Y" || CALLAZA_m_UserPermission(pVal.MenuUID))
                                {
                                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPVPU", this);
                                }
                                else
                                {
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }
                            }
                            else
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sText, 1, "", "", "");
                            }
                        }
                        break;
                    case "CALLAZA_LV_NastavMJKV":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            // This opens a client menu item for a user-defined table rather than a
                            // form. The UID is looked up by caption, and an empty result reaches
                            // ActivateMenuItem unchanged.
                            string callaza_l_sMJKVMenuUID = CALLAZA_m_GetUserDefinedTablesMenuUID("CALLAZA_VMJKV");
                            // The UID is looked up before the permission check, so the menu scan
                            // runs even when access is then refused.
                            if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni != "Y" || CALLAZA_m_UserPermission(pVal.MenuUID))
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem(callaza_l_sMJKVMenuUID);
                            }
                            else
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                        }
                        break;
                    case "CALLAZA_LV_BV":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_l_sText))
                            {
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni != "Y" || CALLAZA_m_UserPermission(pVal.MenuUID))
                                {
                                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVBV", this);
                                }
                                else
                                {
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }
                            }
                            else
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sText, 1, "", "", "");
                            }
                        }
                        break;
                    case "CALLAZA_LV_DPH_OSS":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_l_sText))
                            {
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni != "Y" || CALLAZA_m_UserPermission(pVal.MenuUID))
                                {
                                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPOSS", this);
                                }
                                else
                                {
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }
                            }
                            else
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sText, 1, "", "", "");
                            }
                        }
                        break;
                    case "CALLAZA_LV_HOBU":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_l_sText))
                            {
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni != "Y" || CALLAZA_m_UserPermission(pVal.MenuUID))
                                {
                                    // This item opens no form. It calls the business object's
                                    // CALLAZA_m_LoadBankAccounts directly.
                                    CALLAZA_p_Bussiness.CALLAZA_m_LoadBankAccounts();
                                }
                                else
                                {
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }
                            }
                            else
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sText, 1, "", "", "");
                            }
                        }
                        break;
                    case "CALLAZA_LV_OBUIban":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_l_sText))
                            {
                                // The code is set before the shared form is created, so the form
                                // reads it through CALLAZA_p_KodCiselnika while it builds. The
                                // three bank-account register items differ only in this code.
                                callaza_i_sKodCiselnika = "I";
                                // The code is stored before the permission check, so a refused
                                // click still leaves the new value in place.
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni != "Y" || CALLAZA_m_UserPermission(pVal.MenuUID))
                                {
                                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZOBU", this);
                                }
                                else
                                {
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }
                            }
                            else
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sText, 1, "", "", "");
                            }
                        }
                        break;
                    case "CALLAZA_LV_OBUOud":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_l_sText))
                            {
                                // Same form as the item above, with code "O".
                                callaza_i_sKodCiselnika = "O";
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni != "Y" || CALLAZA_m_UserPermission(pVal.MenuUID))
                                {
                                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZOBU", this);
                                }
                                else
                                {
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }
                            }
                            else
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sText, 1, "", "", "");
                            }
                        }
                        break;
                    case "CALLAZA_LV_OBUPrehlad":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_l_sText))
                            {
                                // Code "P" here. A VAT list item further down stores the same
                                // letter for a different form.
                                callaza_i_sKodCiselnika = "P";
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni != "Y" || CALLAZA_m_UserPermission(pVal.MenuUID))
                                {
                                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZOBU", this);
                                }
                                else
                                {
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }
                            }
                            else
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sText, 1, "", "", "");
                            }
                        }
                        break;
                    case "CALLAZA_LV_SuvahaCZ":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_l_sText))
                            {
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni != "Y" || CALLAZA_m_UserPermission(pVal.MenuUID))
                                {
                                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPROZCZ", this);
                                }
                                else
                                {
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }
                            }
                            else
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sText, 1, "", "", "");
                            }
                        }
                        break;
                    case "CALLAZA_LV_VykazZSCZ":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_l_sText))
                            {
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni != "Y" || CALLAZA_m_UserPermission(pVal.MenuUID))
                                {
                                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPVZSCZ", this);
                                }
                                else
                                {
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }
                            }
                            else
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sText, 1, "", "", "");
                            }
                        }
                        break;
                    case "CALLAZA_LV_DPH_PNPohlSK":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_l_sText))
                            {
                                // The same shared form serves both VAT list variants, told apart
                                // by this code.
                                callaza_i_sKodCiselnika = "P";
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni != "Y" || CALLAZA_m_UserPermission(pVal.MenuUID))
                                {
                                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVPNPSK", this);
                                }
                                else
                                {
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }
                            }
                            else
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sText, 1, "", "", "");
                            }
                        }
                        break;
                    case "CALLAZA_LV_DPH_PNZavSK":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_l_sText))
                            {
                                // Code "Z" selects the other variant of CALLAZA_FVPNPSK.
                                callaza_i_sKodCiselnika = "Z";
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni != "Y" || CALLAZA_m_UserPermission(pVal.MenuUID))
                                {
                                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVPNPSK", this);
                                }
                                else
                                {
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }
                            }
                            else
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sText, 1, "", "", "");
                            }
                        }
                        break;

                    case "CALLAZA_LV_KFD":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_l_sText))
                            {
                                // Codes "D" and "O" tell apart the two items that open
                                // CALLAZA_FVKF.
                                callaza_i_sKodCiselnika = "D";
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni != "Y" || CALLAZA_m_UserPermission(pVal.MenuUID))
                                {
                                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVKF", this);
                                }
                                else
                                {
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }
                            }
                            else
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sText, 1, "", "", "");
                            }
                        }
                        break;
                    case "CALLAZA_LV_KFO":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_l_sText))
                            {
                                callaza_i_sKodCiselnika = "O";
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni != "Y" || CALLAZA_m_UserPermission(pVal.MenuUID))
                                {
                                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVKF", this);
                                }
                                else
                                {
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }
                            }
                            else
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sText, 1, "", "", "");
                            }
                        }
                        break;
                }
            }
            catch (Exception)
            {
            }

            // Any exception above is swallowed by the empty catch, and the base handler is called
            // on every path. BubbleEvent gets its value only from that call.
            base.CALLAZA_m_MenuEvent_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// <para>Kontrola, či je spustenie VNAS</para>
        /// </summary>
        private bool CALLAZA_m_KontrolaVNAS()
        {
            // True unless the query fails or returns no row.
            bool callaza_l_bResult = true;
            CALLAZA.Base.DataSupply.CALLAZA_DataSupply callaza_l_dsVNAS = null;

            // Only the presence of rows matters. Each row yields one constant column, so any row
            // in the table is enough.
            string callaza_l_sSelectVNAS = "SELECT 1 \"Col1\" FROM \"@CALLAZA_VNAS\"";

            try
            {
                callaza_l_dsVNAS = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_l_sSelectVNAS);
                if (callaza_l_dsVNAS.CALLAZA_p_Rows.Count == 0)
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgMenu(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_KontrolaVNAS_01");
                    // The empty-table case is thrown so that it goes through the same catch path
                    // as a read error: message box, open settings, return false.
                    throw new Exception(callaza_i_sErrMsg);
                }
            }
            catch (Exception ex)
            {
                callaza_l_bResult = false;
                // Read errors and the empty-table case show the same kind of message: the
                // exception's text.
                callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
                // The settings item is then activated by UID, the same UID this class's menu event
                // handles in its first case.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("CALLAZA_LV_NastaveniaS");
            }
            finally
            {
                if (callaza_l_dsVNAS != null)
                {
                    // The data supply object is disposed on every path, including after the thrown
                    // empty-table exception.
                    callaza_l_dsVNAS.Dispose();
                }
            }
            return callaza_l_bResult;
        }

        /// <summary>
        /// <para>Permission of the current user on a menu entry, read through the data API: only
        /// full access ("1") opens it. A failed read is shown and denies access; the caller shows
        /// the "no permission" text prepared in callaza_i_sErrMsg.</para>
        /// </summary>
        private bool CALLAZA_m_UserPermission(string callaza_a_sKey)
        {
            bool callaza_l_bResult = false;
            try
            {
                // A bridge object from the company connection reads the permission of the
                // logged-in company user for the given key.
                SAPbobsCOM.SBObob callaza_l_Bridge = (SAPbobsCOM.SBObob)CALLAZA_p_AddOn.CALLAZA_p_SboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoBridge);
                SAPbobsCOM.Recordset callaza_l_Rs = callaza_l_Bridge.GetSystemPermission(CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName, callaza_a_sKey);
                // Access needs at least one row with its first field equal to "1". Any other value
                // denies.
                callaza_l_bResult = callaza_l_Rs.RecordCount > 0 && callaza_l_Rs.Fields.Item(0).Value.ToString() == "1";
            }
            catch (Exception ex)
            {
                // The error is shown with this class's form key and method name in front, and the
                // result stays false.
                callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sFormName + ".CALLAZA_m_UserPermission :: " + ex.Message, 1, "", "", "");
            }
            return callaza_l_bResult;
        }

        /// <summary>
        /// <para>Vráti MenuUID pre užívateľom definovanú tabuľku</para>
        /// </summary>
        /// <param name="callaza_a_sTableName">Názov tabuľky</param>
        /// <returns>string</returns>
        private string CALLAZA_m_GetUserDefinedTablesMenuUID(string callaza_a_sTableName)
        {
            string callaza_l_sResult = string.Empty;
            string callaza_l_sMenuUID = string.Empty;
            Menus lo_subMenu = null;
            MenuItem lo_item = null;

            try
            {
                // The search covers the direct submenus of the item with UID "51200" only, not
                // deeper levels.
                lo_item = callaza_i_clsAddOn.CALLAZA_p_SboApplication.Menus.Item("51200");
                lo_subMenu = lo_item.SubMenus;

                foreach (MenuItem lo_menu in lo_subMenu)
                {
                    // The match is a substring test on the caption, so the first entry whose text
                    // contains the table name wins. No match leaves the result empty.
                    if (lo_menu.String.IndexOf(callaza_a_sTableName) != -1)
                    {
                        callaza_l_sResult = lo_menu.UID;
                        break;
                    }
                }
            }
            catch (Exception callaza_a_cd)
            {
                throw callaza_a_cd;
            }
            finally
            {
                // The COM references are released in finally so that they are freed even when the
                // search throws.
                if (lo_subMenu != null)
                {
                    if (Marshal.IsComObject(lo_subMenu)) Marshal.ReleaseComObject(lo_subMenu);
                    lo_subMenu = null;
                }
                if (lo_item != null)
                {
                    if (Marshal.IsComObject(lo_item)) Marshal.ReleaseComObject(lo_item);
                    lo_item = null;
                }
            }

            // Empty when the item was not found, and that value is passed to ActivateMenuItem
            // unchanged by the caller.
            return callaza_l_sResult;
        }
        #endregion
    }
}
