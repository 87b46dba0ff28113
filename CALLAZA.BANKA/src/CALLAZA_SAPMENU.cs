/*
 * Builds, extends and removes this add-on's entries in the client menu, and opens forms or a
 * report when one of those entries is chosen. The layout is read from an XML file and its schema
 * into callaza_i_htMenus. The file is decrypted first when the add-on runs in secure mode. That
 * Hashtable maps each block's main UID to a flat ArrayList of ten-slot entries in depth-first file
 * order. Each load or unload method freezes the menu, resolves the module menu item, and then
 * walks those lists, keeping one parent pointer per level to create, find or delete items.
 * CALLAZA_m_SetMenuInfoGroups has to fill the info groups before any create pass, or no entry
 * matches a group, and the extended entries can only be added once the standard blocks exist. The
 * before-action menu handler checks the add-on status, sets a mode code that opened forms can
 * read, or starts the report on its own thread.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using System.Data;
using System.IO;

namespace CALLAZA.BANKA
{
    /// <summary>
    /// Menu class for this add-on, built on the shared menu base. The callaza_i_ fields it assigns
    /// are not declared in this class, so they are inherited from the base. All menu work here is
    /// done in the overridden methods and the private helpers they call.
    /// </summary>
    public class CALLAZA_SAPMENU : CALLAZA.Base.Menu.CALLAZA_Menu
    {
        /// <summary>
        /// The add-on is passed to the base constructor as the shared add-on type. Every piece of
        /// per-instance state is then reset, so a new instance starts with no layout, empty info
        /// groups, no mode code and no report settings.
        /// </summary>
        public CALLAZA_SAPMENU(CALLAZA.BANKA.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sMenuName)
            : base((CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_a_clsAddOn, callaza_a_sMenuName)
        {
            // Form name used as a lookup key for error texts in CALLAZA_m_EnabledMenuItem and as
            // the prefix of the report error messages.
            callaza_i_sFormName = "CALLAZA_SAPMENU";
            // Holds the last error text built by CALLAZA_m_EnabledMenuItem. It is overwritten on
            // each failed check and never cleared after its message is shown.
            callaza_i_sErrMsg = string.Empty;
            // Filled by CALLAZA_m_LoadCallazaMenu. Until then every create, delete and exist check
            // walks an empty table and changes nothing in the client.
            callaza_i_htMenus = new Hashtable();
            // The three info groups start empty and are filled by CALLAZA_m_SetMenuInfoGroups. A
            // second call to that method adds the same values again, which does not change the
            // result of any Contains check.
            callaza_i_alInfoNormal = new ArrayList();
            callaza_i_alInfoExtended = new ArrayList();
            callaza_i_alInfoUpgrade = new ArrayList();
            // Mode code that forms read through CALLAZA_p_KodCiselnika. The menu handler
            // overwrites it just before it opens a form that uses it, and otherwise it keeps its
            // last value.
            callaza_i_sKodCiselnika = "";
            // The report name, location and parameters are written by the report case of the menu
            // handler just before the report thread starts, and CALLAZA_m_ThreadTlac reads them.
            callaza_i_sRptName = "";
            callaza_i_sRptLocation = "";
            // Starts as an empty table. The report case replaces the whole table before each run
            // instead of adding to it.
            callaza_i_htRptParams = new Hashtable();

            // The casts in CALLAZA_p_AddOn and CALLAZA_p_Bussiness depend on this field holding
            // the BANKA add-on object that was passed to the constructor.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
        }
        #region vlastnosti

        /// <summary>
        /// Vlastnost vracia odkaz na AddOn triedu.
        /// </summary>
        public new CALLAZA.BANKA.CALLAZA_AddOn CALLAZA_p_AddOn
        {
            // The cast succeeds as long as the field still holds the value set in the constructor,
            // because that value came in typed as CALLAZA.BANKA.CALLAZA_AddOn.
            get { return (CALLAZA.BANKA.CALLAZA_AddOn)callaza_i_clsAddOn; }
        }
        /// <summary>
        /// Vlastnost vracia odkaz na Buissnes triedu.
        /// </summary>
        public CALLAZA.BANKA.CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Shortcut to the add-on's business object. This class uses it for decryption, module
            // registration checks, key padding and loading bank accounts.
            get { return ((CALLAZA.BANKA.CALLAZA_AddOn)callaza_i_clsAddOn).CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// Vlastnost vracia, eby bolo celpivanie Menu dovolen.
        /// </summary>
        public bool CALLAZA_p_MenuUserExtended
        {
            // Set to true by CALLAZA_m_CreateMenusExtended when it meets an extended entry and set
            // back to false by CALLAZA_m_DeleteMenusExtended. It records what this code did, not
            // what the client menu currently shows.
            set { callaza_i_bMenuUserExtended = value; }
            get { return callaza_i_bMenuUserExtended; }
        }

        /// <summary>
        /// Read-only view of the mode code chosen by the most recent menu event, for the forms that
        /// are opened with this object.
        /// </summary>
        public string CALLAZA_p_KodCiselnika
        {
            get { return callaza_i_sKodCiselnika; }
        }
        #endregion

        /// <summary>
        /// Metoda nastavuje palety (skupiny) poloiek menu, ktor sa teraj budu nasvaova s informciami poloiek menu.
        /// </summary>
        public override void CALLAZA_m_SetMenuInfoGroups()
        {
            // Normal and Licence entries are built by CALLAZA_m_CreateMenus. Extended and
            // LicenceExtended entries are added by CALLAZA_m_CreateMenusExtended and removed by
            // CALLAZA_m_DeleteMenusExtended. Upgrade entries are only built when the add-on is not
            // active.
            try
            {
                //znamienka poloiek menu, ktor upravujeme
                callaza_i_alInfoNormal.Add(CALLAZA.BANKA.CALLAZA_e_MenuInfo.Normal);
                // Licence entries go into the same group as Normal ones, so the standard create
                // pass treats both kinds alike.
                callaza_i_alInfoNormal.Add(CALLAZA.BANKA.CALLAZA_e_MenuInfo.Licence);

                //znamienka poloiek menu, ktor celpujeme
                callaza_i_alInfoExtended.Add(CALLAZA.BANKA.CALLAZA_e_MenuInfo.Extended);
                // LicenceExtended shares its group with Extended, so both kinds are added and
                // removed together by the extended methods.
                callaza_i_alInfoExtended.Add(CALLAZA.BANKA.CALLAZA_e_MenuInfo.LicenceExtended);

                //znamienka poloiek menu, ktor upgradujeme
                callaza_i_alInfoUpgrade.Add(CALLAZA.BANKA.CALLAZA_e_MenuInfo.Upgrade);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Metoda sprava menu podriadeneho systemu. Prida poloky CALLAZA menu do SAP, ak v SAP ete nie su vytvoren.
        /// </summary>
        public override void CALLAZA_m_LoadCallazaMenu()
        {
            // Order matters here. The module menu has to be resolved before CALLAZA_m_ExistMenus
            // runs, because that check and the create pass both search under
            // callaza_i_sboModuleMenuItem.
            try
            {
                // Menu drawing is frozen during the rebuild and released in the finally block, so
                // the client is unfrozen even when loading throws.
                base.CALLAZA_m_FreezeMenu(true);

                //selectne menu modulu - ak najde menu modulu nastav premennu
                callaza_i_sboModuleMenuItem = base.CALLAZA_m_GetModuleMenu();

                //nacitaj menu, ktorych description ma CALLAZA jazyk a nastavi ho do hashtable ako prvok
                callaza_i_htMenus = CALLAZA_m_GetMenusDescription(base.CALLAZA_p_MenuFileName, base.CALLAZA_p_MenuSchema, CALLAZA.Base.CALLAZA_Lang.CALLAZA_p_MessagesLng);

                // Menus are created only when none of the blocks is present yet. This makes a
                // second load harmless, because a block is never added twice.
                if (!CALLAZA_m_ExistMenus())
                {
                    // One existing block is enough to stop the whole creation. A partly present
                    // menu is therefore not completed here, and missing blocks stay missing until
                    // the menu is unloaded and loaded again.
                    CALLAZA_m_CreateMenus();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                base.CALLAZA_m_FreezeMenu(false);
            }
        }

        /// <summary>
        /// Metoda vym z SAP menu podriadeneho systemu CALLAZA.
        /// </summary>
        public override void CALLAZA_m_UnLoadCallazaMenu()
        {
            // Only items whose UIDs appear in the loaded blocks are removed. If the menu was never
            // loaded, the table is empty and the client menu is left as it is. The extended flag
            // is not reset by this method.
            try
            {
                // Freezes the menu for the removal; the finally block always releases it.
                base.CALLAZA_m_FreezeMenu(true);

                //selectne menu modulu - ak najde menu modulu nastav premennu
                callaza_i_sboModuleMenuItem = base.CALLAZA_m_GetModuleMenu();

                // Removal uses the layout that is held in callaza_i_htMenus, so it has to run
                // before that table is cleared.
                CALLAZA_m_DeleteMenus();

                // After the clear, a later CALLAZA_m_ExistMenus finds nothing until
                // CALLAZA_m_LoadCallazaMenu reads the file again.
                callaza_i_htMenus.Clear();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                base.CALLAZA_m_FreezeMenu(false);
            }
        }

        /// <summary>
        /// Adds the extended entries on top of the standard menu. It expects
        /// CALLAZA_m_LoadCallazaMenu to have filled callaza_i_htMenus first.
        /// </summary>
        public override void CALLAZA_m_LoadCallazaExtendedMenu()
        {
            // The module menu is looked up again because CALLAZA_m_ExistMenus and the extended
            // create pass both start from callaza_i_sboModuleMenuItem.
            try
            {
                base.CALLAZA_m_FreezeMenu(true);

                //selectne menu modulu - ak najde menu modulu nastav premennu
                callaza_i_sboModuleMenuItem = base.CALLAZA_m_GetModuleMenu();

                // Extended entries are added only when the standard blocks exist and the extended
                // flag is still off. This stops a second call from adding duplicates.
                if (CALLAZA_m_ExistMenus() && !CALLAZA_m_ExistMenusExtended())
                {
                    // If the file holds no extended entries, the flag stays false. A later call
                    // then walks the whole layout again but adds nothing.
                    CALLAZA_m_CreateMenusExtended();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                base.CALLAZA_m_FreezeMenu(false);
            }
        }
        /// <summary>
        /// Removes only the entries marked Extended or LicenceExtended and clears the extended
        /// flag. The standard menu stays in place.
        /// </summary>
        public override void CALLAZA_m_UnLoadCallazaExtendedMenu()
        {
            // Only the extended entries are touched. The block structure and the standard items
            // stay, so CALLAZA_m_LoadCallazaExtendedMenu can add the extended entries again later.
            try
            {
                base.CALLAZA_m_FreezeMenu(true);

                //selectne menu modulu - ak najde menu modulu nastav premennu
                callaza_i_sboModuleMenuItem = base.CALLAZA_m_GetModuleMenu();

                // A block with no Extended or LicenceExtended entry is skipped without any client
                // call, and the flag is cleared once all blocks have been processed.
                CALLAZA_m_DeleteMenusExtended();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                base.CALLAZA_m_FreezeMenu(false);
            }
        }

        /// <summary>
        /// metoda vytvor menu tree
        /// </summary>
        /// <param name="callaza_a_sXmlFilePath">cesta k XML sboru</param>
        /// <param name="callaza_a_sXmlSchemaPath">cesta k XML schme</param>
        /// <param name="callaza_a_sLng">jazyk SAP</param>
        /// <returns>menu tree</returns>
        private Hashtable CALLAZA_m_GetMenusDescription(string callaza_a_sXmlFilePath, string callaza_a_sXmlSchemaPath, string callaza_a_sLng)
        {
            // Result table. It maps each top-level row's main UID, the out value of
            // CALLAZA_m_GetMenuDescription, to that row's flattened list of entries.
            Hashtable l_htCurMenu = new Hashtable();
            // Name of the table that holds top-level rows. The nested tables level2 to level6 are
            // read in CALLAZA_m_GetMenuDescription through the schema relations.
            string callaza_l_sLevel1 = "level1";
            DataSet callaza_l_dsCanChooseMenus = null;
            ArrayList callaza_l_alMenu = new ArrayList();

            try
            {
                // Created inside the try so that the finally block disposes it on every path,
                // including a read failure.
                callaza_l_dsCanChooseMenus = new DataSet();

                // The inner try turns every read or decrypt failure into one exception with a
                // fixed message. The outer catch then passes that exception on to the caller
                // unchanged.
                try
                {
                    // In secure mode the file is decrypted into a string before it is parsed. The
                    // schema is still read from a plain path in both branches.
                    if (base.CALLAZA_p_AddOn.CALLAZA_p_Sec)
                    {
                        // In secure mode the data file is opened read-only and given to the
                        // business object's decryption helper, and the string it returns is the
                        // XML that is parsed.
                        FileStream file1 = new FileStream(callaza_a_sXmlFilePath, FileMode.Open, FileAccess.Read);
                        // decrypt
                        string contents = CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", file1);
                        // The stream is closed as soon as the decrypted string exists, because
                        // only that string is read after this point.
                        file1.Close();
                        // The schema is loaded before the data so that ReadXml keeps the nested
                        // level tables and the relations between them, which are used later as
                        // "level1_level2" and so on.
                        callaza_l_dsCanChooseMenus.ReadXmlSchema(callaza_a_sXmlSchemaPath);

                        // XmlReadMode.Auto keeps the schema loaded just before, so the decrypted
                        // text is mapped onto the same level tables and relations as in the plain
                        // branch.
                        StringReader stream = new StringReader(contents);
                        callaza_l_dsCanChooseMenus.ReadXml(stream, XmlReadMode.Auto);
                        stream.Close();
                    }
                    else
                    {
                        // The plain branch loads the same schema first and then reads the file
                        // from its path, so both branches give the same table layout.
                        callaza_l_dsCanChooseMenus.ReadXmlSchema(callaza_a_sXmlSchemaPath);
                        callaza_l_dsCanChooseMenus.ReadXml(callaza_a_sXmlFilePath);
                    }
                }
                catch
                {
                    // Every read or decrypt error, including a missing file, a missing schema or a
                    // failed decryption, ends up as this one exception with both paths in the
                    // message.
                    throw new Exception("Menu File or Schema not found: " + callaza_a_sXmlFilePath + " / " + callaza_a_sXmlSchemaPath);
                }

                // A file with no level1 table, or with no rows in the current language, shows a
                // message box and returns an empty table instead of throwing. In that case no
                // menus are created.
                if (callaza_l_dsCanChooseMenus.Tables.Contains(callaza_l_sLevel1))
                {
                    // Receives the main UID for each top-level row. CALLAZA_m_GetMenuDescription
                    // resets it to empty at the start of each call.
                    string strMenuId = "";
                    // The language goes into the filter text as it is, and the rows are sorted by
                    // the id column so that the menu order follows the file.
                    DataRow[] dr1 = callaza_l_dsCanChooseMenus.Tables[callaza_l_sLevel1].Select("lng='" + callaza_a_sLng + "'", "id");
                    // Zero matching rows is a normal case and not an error. Only a message is
                    // shown and the table stays empty.
                    if (dr1.Length > 0)
                    {
                        foreach (DataRow dr in dr1)
                        {
                            // Each top-level row becomes one block: a flat list of ten-slot
                            // entries for the row and all its descendants down to level 6, in
                            // depth-first order.
                            callaza_l_alMenu = CALLAZA_m_GetMenuDescription(dr, callaza_a_sLng, out strMenuId);
                            // Hashtable.Add throws on a duplicate key. This happens when two
                            // top-level rows share the same prefixed UID, or when neither of them
                            // has one, because both keys are then empty.
                            l_htCurMenu.Add(strMenuId, callaza_l_alMenu);
                        }
                    }
                    else
                    {
                        // After this message the method still returns, so
                        // CALLAZA_m_LoadCallazaMenu carries on with an empty table and the
                        // existence check finds nothing.
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox("Selected Language not found in Menu File!", 1, "", "", "");
                    }
                }
                else
                {
                    // Reached when the schema and data load but give no table named level1. The
                    // same empty-table path follows.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox("Invalid Menu File!", 1, "", "", "");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Disposed on every path. Nothing taken from it is used later, because the values
                // were already copied into the entry lists.
                if (callaza_l_dsCanChooseMenus != null)
                {
                    callaza_l_dsCanChooseMenus.Dispose();
                }
            }

            // The DataSet is disposed in finally. The returned table holds only copied values and
            // boxed objects, never DataRow references.
            return l_htCurMenu;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="dr1">dataset row s popismi menu z XML sboru</param>
        /// <param name="callaza_a_sLng">aktulny jazyk v SAP</param>
        /// <param name="callaza_a_sMainMenu">nzov hlavnho menu</param>
        /// <returns></returns>
        private ArrayList CALLAZA_m_GetMenuDescription(DataRow dr1, string callaza_a_sLng, out string callaza_a_sMainMenu)
        {
            // Each entry takes ten slots in this order: 0 level as text, 1 type (STRING or POPUP),
            // 2 item UID, 3 text, 4 info as CALLAZA_e_MenuInfo, 5 image file name, 6 beforeitem
            // UID, 7 modul, 8 submodul, 9 demo flag. Entry k starts at index 10 * k, so every
            // reader in this class steps through the list by 10 and reads index i plus the slot
            // number.
            ArrayList callaza_l_alMenu = new ArrayList();
            // Set before the try so that the out parameter has a value even when no UID in the row
            // or its descendants matches the prefix.
            callaza_a_sMainMenu = "";
            // The level counter starts at 1. Each nesting copies it and adds one, so a row at
            // depth n always gets level "n".
            int l_i_Point = 1;

            // Any exception, for example a missing column or an empty info value, goes up to
            // CALLAZA_m_GetMenusDescription and ends the whole read, so no partly built block is
            // stored.
            try
            {
                // These names are used only to build relation names. The column lookups by name
                // below need the same columns (item, txt, info, img, beforeitem, modul, submodul,
                // demo) in every level table. A missing column gives null from Columns, and
                // reading its Ordinal then throws.
                string callaza_l_sLevel1 = "level1", callaza_l_sLevel2 = "level2", callaza_l_sLevel3 = "level3", callaza_l_sLevel4 = "level4", callaza_l_sLevel5 = "level5", callaza_l_sLevel6 = "level6";
                // Holds the UID of the row being added. The same value is tested against the
                // prefix for the out parameter.
                string strItemId = "";

                #region level_1
                // The type starts as the placeholder "par" and is replaced below once the code
                // knows whether the row has children.
                int i1 = l_i_Point; callaza_l_alMenu.Add(i1.ToString()); callaza_l_alMenu.Add("par");
                // ItemArray returns a new copy of the row values on each access, and the value is
                // then taken by the column's position. A DBNull item becomes an empty string
                // through ToString.
                strItemId = dr1.ItemArray.GetValue(dr1.Table.Columns["item"].Ordinal).ToString();
                // Only the first UID that starts with the namespace prefix plus the add-on code
                // becomes the out value. Later matches do not overwrite it, and if nothing matches
                // it stays empty.
                callaza_a_sMainMenu = callaza_a_sMainMenu == "" && strItemId.StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode) ? strItemId : callaza_a_sMainMenu;
                callaza_l_alMenu.Add(strItemId);
                // Text, image, beforeitem, modul, submodul and demo are stored as the row's own
                // objects. Later readers call ToString on them, so a missing value reads as an
                // empty string there.
                callaza_l_alMenu.Add(dr1.ItemArray.GetValue(dr1.Table.Columns["txt"].Ordinal));
                // Only the first character of the info column is used (see
                // CALLAZA_m_ConvertStringToMenuInfo). An empty info value throws here.
                callaza_l_alMenu.Add(CALLAZA_m_ConvertStringToMenuInfo(dr1.ItemArray.GetValue(dr1.Table.Columns["info"].Ordinal).ToString()));
                // Slot 5 is joined to the images directory in CALLAZA_m_SetMenuItemImage.
                callaza_l_alMenu.Add(dr1.ItemArray.GetValue(dr1.Table.Columns["img"].Ordinal));
                // Slot 6 names a sibling UID. CALLAZA_m_GetMenuItemPosition turns it into the
                // insert position directly after that sibling.
                callaza_l_alMenu.Add(dr1.ItemArray.GetValue(dr1.Table.Columns["beforeitem"].Ordinal));
                // Slots 7 and 8 feed the module check in CALLAZA_m_IsPermittedMenuItem. Slot 9
                // drives both the demo permission and the demo suffix of the text.
                callaza_l_alMenu.Add(dr1.ItemArray.GetValue(dr1.Table.Columns["modul"].Ordinal));
                callaza_l_alMenu.Add(dr1.ItemArray.GetValue(dr1.Table.Columns["submodul"].Ordinal));
                callaza_l_alMenu.Add(dr1.ItemArray.GetValue(dr1.Table.Columns["demo"].Ordinal));

                // The relation names must match the schema exactly, as "level1_level2",
                // "level2_level3" and so on, or no children are found.
                DataRow[] dr2 = dr1.GetChildRows(callaza_l_sLevel1 + "_" + callaza_l_sLevel2);
                // Example: a level1 row has two level2 children, and the first of them has one
                // level3 child. The list ends up as entries 1 POPUP, 2 POPUP, 3 STRING, 2 STRING,
                // which is 40 slots. The second level 2 entry becomes STRING because its own scan
                // finds the first one already set to POPUP.
                if (dr2.Length == 0)
                {
                    // The scan walks the list in steps of 10 and resolves the only entry at this
                    // level that still says "par". Entries resolved earlier at the same level
                    // already hold STRING or POPUP, so they are left alone.
                    for (int r1 = 0; r1 < callaza_l_alMenu.Count; r1 += 10)
                    {
                        // The scan runs over the whole list each time, and the result is correct
                        // because only the newest entry at this level can still hold the
                        // placeholder.
                        if (callaza_l_alMenu[r1].ToString() == i1.ToString() && callaza_l_alMenu[r1 + 1].ToString() == "par")
                        {
                            callaza_l_alMenu[r1 + 1] = "STRING";
                        }
                    }
                }
                else
                {
                    // The same scan, setting POPUP because child rows exist. Only POPUP items are
                    // searched further and removed together with their subtree in the delete
                    // methods.
                    for (int r1 = 0; r1 < callaza_l_alMenu.Count; r1 += 10)
                    {
                        if (callaza_l_alMenu[r1].ToString() == i1.ToString() && callaza_l_alMenu[r1 + 1].ToString() == "par")
                        {
                            callaza_l_alMenu[r1 + 1] = "POPUP";
                        }
                    }
                }
                // After the increment, i1 is the level that is given to the children.
                i1++;
                #endregion
                // Children are appended directly after their parent and before the parent's next
                // sibling. The create passes depend on this order when they keep one parent
                // pointer per level.
                foreach (DataRow dr2item in dr2)
                {
                    #region level_2
                    // Repeats the level 1 steps for a child row. Because the prefix test also runs
                    // here, a block whose top-level item belongs to another module is still keyed
                    // by its first UID that has this add-on's prefix.
                    int i2 = i1; callaza_l_alMenu.Add(i2.ToString()); callaza_l_alMenu.Add("par");
                    strItemId = dr2item.ItemArray.GetValue(dr2item.Table.Columns["item"].Ordinal).ToString();
                    callaza_a_sMainMenu = callaza_a_sMainMenu == "" && strItemId.StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode) ? strItemId : callaza_a_sMainMenu;
                    callaza_l_alMenu.Add(strItemId);
                    callaza_l_alMenu.Add(dr2item.ItemArray.GetValue(dr2item.Table.Columns["txt"].Ordinal));
                    callaza_l_alMenu.Add(CALLAZA_m_ConvertStringToMenuInfo(dr2item.ItemArray.GetValue(dr2item.Table.Columns["info"].Ordinal).ToString()));
                    callaza_l_alMenu.Add(dr2item.ItemArray.GetValue(dr2item.Table.Columns["img"].Ordinal));
                    callaza_l_alMenu.Add(dr2item.ItemArray.GetValue(dr2item.Table.Columns["beforeitem"].Ordinal));
                    callaza_l_alMenu.Add(dr2item.ItemArray.GetValue(dr2item.Table.Columns["modul"].Ordinal));
                    callaza_l_alMenu.Add(dr2item.ItemArray.GetValue(dr2item.Table.Columns["submodul"].Ordinal));
                    callaza_l_alMenu.Add(dr2item.ItemArray.GetValue(dr2item.Table.Columns["demo"].Ordinal));

                    // GetChildRows returns an empty array when a row has no children, so the loop
                    // for the next level simply does not run.
                    DataRow[] dr3 = dr2item.GetChildRows(callaza_l_sLevel2 + "_" + callaza_l_sLevel3);
                    if (dr3.Length == 0)
                    {
                        for (int r1 = 0; r1 < callaza_l_alMenu.Count; r1 += 10)
                        {
                            if (callaza_l_alMenu[r1].ToString() == i2.ToString() && callaza_l_alMenu[r1 + 1].ToString() == "par")
                            {
                                callaza_l_alMenu[r1 + 1] = "STRING";
                            }
                        }
                    }
                    else
                    {
                        for (int r1 = 0; r1 < callaza_l_alMenu.Count; r1 += 10)
                        {
                            if (callaza_l_alMenu[r1].ToString() == i2.ToString() && callaza_l_alMenu[r1 + 1].ToString() == "par")
                            {
                                callaza_l_alMenu[r1 + 1] = "POPUP";
                            }
                        }
                    }
                    // Example: i2 was copied from i1, which is 2 here, so after this increment it
                    // is 3, the level given to this child's children.
                    i2++;
                    #endregion
                    // Each level 3 row is added with the same ten slots, and its own children are
                    // added before the next level 3 sibling.
                    foreach (DataRow dr3item in dr3)
                    {
                        #region level_3
                        // The level text is "3" for every row handled here, because i3 starts from
                        // i2, which is 3 at this point.
                        int i3 = i2; callaza_l_alMenu.Add(i3.ToString()); callaza_l_alMenu.Add("par");
                        strItemId = dr3item.ItemArray.GetValue(dr3item.Table.Columns["item"].Ordinal).ToString();
                        callaza_a_sMainMenu = callaza_a_sMainMenu == "" && strItemId.StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode) ? strItemId : callaza_a_sMainMenu;
                        callaza_l_alMenu.Add(strItemId);
                        callaza_l_alMenu.Add(dr3item.ItemArray.GetValue(dr3item.Table.Columns["txt"].Ordinal));
                        callaza_l_alMenu.Add(CALLAZA_m_ConvertStringToMenuInfo(dr3item.ItemArray.GetValue(dr3item.Table.Columns["info"].Ordinal).ToString()));
                        callaza_l_alMenu.Add(dr3item.ItemArray.GetValue(dr3item.Table.Columns["img"].Ordinal));
                        callaza_l_alMenu.Add(dr3item.ItemArray.GetValue(dr3item.Table.Columns["beforeitem"].Ordinal));
                        callaza_l_alMenu.Add(dr3item.ItemArray.GetValue(dr3item.Table.Columns["modul"].Ordinal));
                        callaza_l_alMenu.Add(dr3item.ItemArray.GetValue(dr3item.Table.Columns["submodul"].Ordinal));
                        callaza_l_alMenu.Add(dr3item.ItemArray.GetValue(dr3item.Table.Columns["demo"].Ordinal));

                        // The relation level3_level4 decides between POPUP and STRING for this
                        // entry, in the same way as at the levels above.
                        DataRow[] dr4 = dr3item.GetChildRows(callaza_l_sLevel3 + "_" + callaza_l_sLevel4);
                        if (dr4.Length == 0)
                        {
                            for (int r1 = 0; r1 < callaza_l_alMenu.Count; r1 += 10)
                            {
                                if (callaza_l_alMenu[r1].ToString() == i3.ToString() && callaza_l_alMenu[r1 + 1].ToString() == "par")
                                {
                                    callaza_l_alMenu[r1 + 1] = "STRING";
                                }
                            }
                        }
                        else
                        {
                            for (int r1 = 0; r1 < callaza_l_alMenu.Count; r1 += 10)
                            {
                                if (callaza_l_alMenu[r1].ToString() == i3.ToString() && callaza_l_alMenu[r1 + 1].ToString() == "par")
                                {
                                    callaza_l_alMenu[r1 + 1] = "POPUP";
                                }
                            }
                        }

                        i3++;
                        #endregion
                        // Level 4 rows follow the same pattern, and i4 starts from i3, which is 4
                        // here.
                        foreach (DataRow dr4item in dr4)
                        {
                            #region level_4
                            // The level text is "4". The prefix test for the out parameter still
                            // applies, so a first matching UID this deep can become the block key.
                            int i4 = i3; callaza_l_alMenu.Add(i4.ToString()); callaza_l_alMenu.Add("par");
                            strItemId = dr4item.ItemArray.GetValue(dr4item.Table.Columns["item"].Ordinal).ToString();
                            callaza_a_sMainMenu = callaza_a_sMainMenu == "" && strItemId.StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode) ? strItemId : callaza_a_sMainMenu;
                            callaza_l_alMenu.Add(strItemId);
                            callaza_l_alMenu.Add(dr4item.ItemArray.GetValue(dr4item.Table.Columns["txt"].Ordinal));
                            callaza_l_alMenu.Add(CALLAZA_m_ConvertStringToMenuInfo(dr4item.ItemArray.GetValue(dr4item.Table.Columns["info"].Ordinal).ToString()));
                            callaza_l_alMenu.Add(dr4item.ItemArray.GetValue(dr4item.Table.Columns["img"].Ordinal));
                            callaza_l_alMenu.Add(dr4item.ItemArray.GetValue(dr4item.Table.Columns["beforeitem"].Ordinal));
                            callaza_l_alMenu.Add(dr4item.ItemArray.GetValue(dr4item.Table.Columns["modul"].Ordinal));
                            callaza_l_alMenu.Add(dr4item.ItemArray.GetValue(dr4item.Table.Columns["submodul"].Ordinal));
                            callaza_l_alMenu.Add(dr4item.ItemArray.GetValue(dr4item.Table.Columns["demo"].Ordinal));

                            // The relation level4_level5 is used to find this entry's children.
                            DataRow[] dr5 = dr4item.GetChildRows(callaza_l_sLevel4 + "_" + callaza_l_sLevel5);
                            if (dr5.Length == 0)
                            {
                                #region level_4=0
                                for (int r1 = 0; r1 < callaza_l_alMenu.Count; r1 += 10)
                                {
                                    if (callaza_l_alMenu[r1].ToString() == i4.ToString() && callaza_l_alMenu[r1 + 1].ToString() == "par")
                                    {
                                        callaza_l_alMenu[r1 + 1] = "STRING";
                                    }
                                }
                                #endregion
                            }
                            else
                            {
                                #region level_4!=0
                                for (int r1 = 0; r1 < callaza_l_alMenu.Count; r1 += 10)
                                {
                                    if (callaza_l_alMenu[r1].ToString() == i4.ToString() && callaza_l_alMenu[r1 + 1].ToString() == "par")
                                    {
                                        callaza_l_alMenu[r1 + 1] = "POPUP";
                                    }
                                }
                                #endregion
                            }

                            i4++;
                            #endregion
                            // Level 5 rows get the level text "5" from i4, which was raised to 5
                            // just before this loop.
                            foreach (DataRow dr5item in dr5)
                            {
                                #region level_5
                                // Same ten slots as above, and the placeholder type is resolved
                                // after the child lookup that follows.
                                int i5 = i4; callaza_l_alMenu.Add(i5.ToString()); callaza_l_alMenu.Add("par");
                                strItemId = dr5item.ItemArray.GetValue(dr5item.Table.Columns["item"].Ordinal).ToString();
                                callaza_a_sMainMenu = callaza_a_sMainMenu == "" && strItemId.StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode) ? strItemId : callaza_a_sMainMenu;
                                callaza_l_alMenu.Add(strItemId);
                                callaza_l_alMenu.Add(dr5item.ItemArray.GetValue(dr5item.Table.Columns["txt"].Ordinal));
                                callaza_l_alMenu.Add(CALLAZA_m_ConvertStringToMenuInfo(dr5item.ItemArray.GetValue(dr5item.Table.Columns["info"].Ordinal).ToString()));
                                callaza_l_alMenu.Add(dr5item.ItemArray.GetValue(dr5item.Table.Columns["img"].Ordinal));
                                callaza_l_alMenu.Add(dr5item.ItemArray.GetValue(dr5item.Table.Columns["beforeitem"].Ordinal));
                                callaza_l_alMenu.Add(dr5item.ItemArray.GetValue(dr5item.Table.Columns["modul"].Ordinal));
                                callaza_l_alMenu.Add(dr5item.ItemArray.GetValue(dr5item.Table.Columns["submodul"].Ordinal));
                                callaza_l_alMenu.Add(dr5item.ItemArray.GetValue(dr5item.Table.Columns["demo"].Ordinal));

                                // The relation level5_level6 is the last one read. Children of
                                // level 6 rows are never looked up.
                                DataRow[] dr6 = dr5item.GetChildRows(callaza_l_sLevel5 + "_" + callaza_l_sLevel6);
                                if (dr6.Length == 0)
                                {
                                    #region level_5=0
                                    for (int r1 = 0; r1 < callaza_l_alMenu.Count; r1 += 10)
                                    {
                                        if (callaza_l_alMenu[r1].ToString() == i5.ToString() && callaza_l_alMenu[r1 + 1].ToString() == "par")
                                        {
                                            callaza_l_alMenu[r1 + 1] = "STRING";
                                        }
                                    }
                                    #endregion
                                }
                                else
                                {
                                    #region level_5!=0
                                    for (int r1 = 0; r1 < callaza_l_alMenu.Count; r1 += 10)
                                    {
                                        if (callaza_l_alMenu[r1].ToString() == i5.ToString() && callaza_l_alMenu[r1 + 1].ToString() == "par")
                                        {
                                            callaza_l_alMenu[r1 + 1] = "POPUP";
                                        }
                                    }
                                    #endregion
                                }

                                i5++;
                                #endregion
                                // Every row found here is added as a leaf entry with the level
                                // text "6".
                                foreach (DataRow dr6item in dr6)
                                {
                                    #region level_6
                                    // Level 6 is the deepest level read, so it is always STRING.
                                    // Any deeper nesting in the file is ignored.
                                    int i6 = i5; callaza_l_alMenu.Add(i6.ToString()); callaza_l_alMenu.Add("STRING");
                                    strItemId = dr6item.ItemArray.GetValue(dr6item.Table.Columns["item"].Ordinal).ToString();
                                    callaza_a_sMainMenu = callaza_a_sMainMenu == "" && strItemId.StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode) ? strItemId : callaza_a_sMainMenu;
                                    callaza_l_alMenu.Add(strItemId);
                                    callaza_l_alMenu.Add(dr6item.ItemArray.GetValue(dr6item.Table.Columns["txt"].Ordinal));
                                    callaza_l_alMenu.Add(CALLAZA_m_ConvertStringToMenuInfo(dr6item.ItemArray.GetValue(dr6item.Table.Columns["info"].Ordinal).ToString()));
                                    callaza_l_alMenu.Add(dr6item.ItemArray.GetValue(dr6item.Table.Columns["img"].Ordinal));
                                    callaza_l_alMenu.Add(dr6item.ItemArray.GetValue(dr6item.Table.Columns["beforeitem"].Ordinal));
                                    callaza_l_alMenu.Add(dr6item.ItemArray.GetValue(dr6item.Table.Columns["modul"].Ordinal));
                                    callaza_l_alMenu.Add(dr6item.ItemArray.GetValue(dr6item.Table.Columns["submodul"].Ordinal));
                                    callaza_l_alMenu.Add(dr6item.ItemArray.GetValue(dr6item.Table.Columns["demo"].Ordinal));
                                    #endregion
                                }
                                // These decrements act on copies that belong to one loop pass and
                                // have no effect on the result. Each pass starts again from its
                                // parent's value.
                                i5--;
                            }
                            i4--;
                        }
                        i3--;
                    }
                    i2--;
                }
                i1--;
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // Returns the list even when no UID matched the prefix. The caller then stores the
            // block under the empty string.
            return callaza_l_alMenu;
        }
        /// <summary>
        /// Konvertuje string na Enum typ menu.
        /// </summary>
        /// <param name="callaza_a_sString">string info</param>
        /// <returns>typ poloky menu</returns>
        private CALLAZA.BANKA.CALLAZA_e_MenuInfo CALLAZA_m_ConvertStringToMenuInfo(string callaza_a_sString)
        {
            // Takes the first character of the info text and casts its code to the enum, so the
            // enum members have to use the same character codes as the file. A character that
            // matches no member still casts without error, and the entry then belongs to none of
            // the info groups.
            return (CALLAZA.BANKA.CALLAZA_e_MenuInfo)callaza_a_sString.ToCharArray()[0];
        }
        /// <summary>
        /// Metoda ofrukuje i aspo jeden z CallaZa blockov poloiek menu je vytvorenm CALLAZA menu.
        /// </summary>
        /// <returns>TRUE - aspo jeden z CallaZa blockov poloiek menu je vytvoren,
        /// FALSE - Ani jeden z CallaZa blockov poloiek menu nie je vytvoren</returns>
        private bool CALLAZA_m_ExistMenus()
        {
            // Reused for each block inside the loop, then replaced by the count test at the end.
            bool l_b_ExistMenu = false;
            int l_i_ExistMenu = 0;
            // Any exception while walking the client menu, for example with a null module item, is
            // swallowed, and the count reached so far decides the result. A failure at the first
            // block therefore reports false and lets the creation go ahead.
            try
            {
                foreach (DictionaryEntry l_callaza_de_Menu in callaza_i_htMenus)
                {
                    l_b_ExistMenu = CALLAZA_m_ExistSelectedChilds(callaza_i_sboModuleMenuItem, l_callaza_de_Menu);
                    // Every block is checked even after a hit. The result is the same as stopping
                    // early, because only whether the count is above zero is used.
                    l_i_ExistMenu += l_b_ExistMenu ? 1 : 0;
                }
            }
            catch
            {
            }

            l_b_ExistMenu = l_i_ExistMenu > 0;

            return l_b_ExistMenu;
        }

        /// <summary>
        /// Metoda ofrukuje i je CALLAZA celpen.
        /// </summary>
        /// <returns>TRUE - CALLAZA je celpen, FALSE - CALLAZA je normlny</returns>
        private bool CALLAZA_m_ExistMenusExtended()
        {
            // No client lookup is made. The result is only the flag kept by the extended create
            // and delete methods.
            return CALLAZA_p_MenuUserExtended;
        }
        /// <summary>
        /// Metoda preverja i existuje zvolen poloka menu alebo jej child.
        /// </summary>
        /// <param name="callaza_a_sboParentMenuItem">rodiovsk blok poloiek menu</param>
        /// <param name="callaza_a_deMenu">najni blok poloiek menu</param>
        /// <returns>TRUE - zvolen poloka menu existuje, FALSE - zvolen poloka menu nei existuje</returns>
        private bool CALLAZA_m_ExistSelectedChilds(SAPbouiCOM.MenuItem callaza_a_sboParentMenuItem, DictionaryEntry callaza_a_deMenu)
        {
            // Result of the recursive search. It stays false unless a nested call finds a match.
            bool l_b_ExistMenu = false;

            // The key is the block's main UID, and the value is its ten-slot list.
            string LsKey = callaza_a_deMenu.Key.ToString();
            // Contains compares a UID with every slot of this list, so a child counts as listed
            // when its UID equals any stored value.
            ArrayList LalValue = (ArrayList)callaza_a_deMenu.Value;

            string l_s_ParentUID = callaza_a_sboParentMenuItem.UID;

            ArrayList l_al_recursion = new ArrayList();

            // Only children listed in this block are looked at. All direct children are checked
            // before any POPUP is searched, so a match near the top returns first.
            foreach (SAPbouiCOM.MenuItem l_sbo_SubMenu in callaza_a_sboParentMenuItem.SubMenus)
            {
                string itemUID = l_sbo_SubMenu.UID;
                if (LalValue.Contains(itemUID))
                {
                    // IndexOf(..., 0) == 0 is a case-sensitive prefix test on the block key.
                    if (l_sbo_SubMenu.UID.IndexOf(LsKey, 0) == 0)
                    {
                        // Example: the block's own main item is listed and starts with the key, so
                        // it returns true as soon as it is seen under the module menu.
                        return true;
                    }
                    //najdie menu modulu - kontroluju sa vetky itemy menu
                    if (l_sbo_SubMenu.Type == SAPbouiCOM.BoMenuType.mt_POPUP)
                    {
                        // A listed POPUP whose UID does not start with the key, such as another
                        // module's menu that holds this add-on's items, is searched in the next
                        // step.
                        l_al_recursion.Add(l_sbo_SubMenu);
                    }
                }
            }
            // Depth-first search through the collected POPUPs. The first subtree that contains a
            // match ends the search.
            foreach (SAPbouiCOM.MenuItem l_sbo_SubMenu in l_al_recursion)
            {
                // The same block entry is passed down, so the key and list stay the same at every
                // depth.
                l_b_ExistMenu = CALLAZA_m_ExistSelectedChilds(l_sbo_SubMenu, callaza_a_deMenu);
                if (l_b_ExistMenu)
                {
                    return true;
                }
            }

            // False when no listed child at any depth starts with the key, and also when the
            // parent has no children.
            return l_b_ExistMenu;
        }
        /// <summary>
        /// Removes every block in the current layout, together with its subtree, from under the
        /// module menu.
        /// </summary>
        private void CALLAZA_m_DeleteMenus()
        {
            // Blocks are removed one at a time. An exception in one block ends the loop, and the
            // blocks after it stay in the client.
            try
            {
                // Each removal starts at the module menu, so a block is found whether its main
                // item sits directly under the module or inside another listed POPUP.
                foreach (DictionaryEntry l_callaza_de_Menu in callaza_i_htMenus)
                {
                    CALLAZA_m_DeleteSelectedChilds(callaza_i_sboModuleMenuItem, l_callaza_de_Menu);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Removes only the Extended and LicenceExtended entries from each block, then clears the
        /// extended flag. The flag is not cleared if a removal throws.
        /// </summary>
        private void CALLAZA_m_DeleteMenusExtended()
        {
            // Uses the extended info group to choose what is removed. The standard and Upgrade
            // entries of each block are kept.
            try
            {
                // Each block is handled separately, and a block without selected entries makes no
                // client call.
                foreach (DictionaryEntry l_callaza_de_Menu in callaza_i_htMenus)
                {
                    CALLAZA_m_DeleteSelectedMenu(callaza_i_sboModuleMenuItem, l_callaza_de_Menu, callaza_i_alInfoExtended);
                }

                CALLAZA_p_MenuUserExtended = false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Metoda vyma uzol menu spolu so vetkmi jeho potomkami.
        /// </summary>
        /// <param name="callaza_a_sboParentMenuItem">rodiovsk objekt menu</param>
        /// <param name="callaza_a_sboMenuItem">menu prvok urit na vymazanie</param>
        private void CALLAZA_m_DeleteMenuTree(SAPbouiCOM.MenuItem callaza_a_sboParentMenuItem, SAPbouiCOM.MenuItem callaza_a_sboMenuItem)
        {
            // Removes depth-first. Children are removed before their parent, so the parent has no
            // children left when it is removed.
            SAPbouiCOM.Menus l_sbo_Menus = null;

            // The try protects only the read of SubMenus. Failures in the removals below go up to
            // the caller.
            try
            {
                // Reading SubMenus can throw for some items. A failure is treated as "no
                // children", so the item itself is still removed.
                l_sbo_Menus = callaza_a_sboMenuItem.SubMenus;
            }
            catch
            {
            }

            // With a children collection, each child's subtree goes first. Without one, the item
            // is treated as a leaf.
            if (l_sbo_Menus != null)
            {
                // The index runs from Count - 1 down to 0, so removing an item does not shift the
                // items that are still to be visited.
                for (int l_i_Menus = (l_sbo_Menus.Count - 1); l_i_Menus > -1; l_i_Menus--)
                {
                    // Item is called by position on the live collection, which is why the walk
                    // goes backwards.
                    SAPbouiCOM.MenuItem l_sbo_MenuItem = l_sbo_Menus.Item(l_i_Menus);
                    // The current item becomes the parent in the recursive call, because Remove is
                    // always called on the parent's SubMenus.
                    CALLAZA_m_DeleteMenuTree(callaza_a_sboMenuItem, l_sbo_MenuItem);
                }
                // Both branches end by removing the item from its parent. They differ only in
                // whether its children were removed first.
                callaza_a_sboParentMenuItem.SubMenus.Remove(callaza_a_sboMenuItem);
            }
            else
            {
                callaza_a_sboParentMenuItem.SubMenus.Remove(callaza_a_sboMenuItem);
            }
        }
        /// <summary>
        /// Metoda vyma celpen menu
        /// </summary>
        /// <param name="callaza_a_sboParentMenuItem">rodiovsk objekt menu</param>
        /// <param name="callaza_a_deMenu">allie dva zznamy pre CALLAZA_Module> 1)UID parenta 2)tenina menu</param>
        /// <param name="callaza_a_alInfo"></param>
        private void CALLAZA_m_DeleteSelectedMenu(SAPbouiCOM.MenuItem callaza_a_sboParentMenuItem, DictionaryEntry callaza_a_deMenu, ArrayList callaza_a_alInfo)
        {
            // Receives slot 4 of each entry for the group test.
            CALLAZA.BANKA.CALLAZA_e_MenuInfo l_info;
            ArrayList l_al_all = new ArrayList();
            // Collects the UIDs from slot 2 of entries whose info is in the given group. Only
            // these UIDs are removed from the client.
            ArrayList l_al_selected = new ArrayList();

            // Main UID of the block. The block's item is looked up by this UID directly under the
            // given parent.
            string LsKey = callaza_a_deMenu.Key.ToString();
            l_al_all = (ArrayList)callaza_a_deMenu.Value;

            // The list is read in steps of 10, with slot 4 for the info and slot 2 for the UID.
            for (int i = 0; i < l_al_all.Count; i += 10)
            {
                // The unboxing cast needs slot 4 to hold a CALLAZA_e_MenuInfo, which
                // CALLAZA_m_GetMenuDescription stores for every entry.
                l_info = (CALLAZA.BANKA.CALLAZA_e_MenuInfo)l_al_all[i + 4];
                // The group list holds boxed enum values, so Contains compares them by value.
                if (callaza_a_alInfo.Contains(l_info))
                {
                    // Slot 2 is the UID, so the selection holds UIDs and not list positions.
                    l_al_selected.Add(l_al_all[i + 2]);
                }
            }

            // With nothing selected, the client is not touched, so no lookup of the block item can
            // fail for this block.
            if (l_al_selected.Count > 0)
            {
                // The block's main item has to be a direct child of the given parent. Item throws
                // for a UID that does not exist there.
                SAPbouiCOM.MenuItem l_sbo = callaza_a_sboParentMenuItem.SubMenus.Item(LsKey);
                // The block item's children are walked directly below, and only one level under
                // them is searched again.
                SAPbouiCOM.Menus l_sbo_Menus = l_sbo.SubMenus;

                // A missing children collection is treated as a leaf, and then only the block item
                // itself is checked against the selection.
                if (l_sbo_Menus != null)
                {
                    // Goes backwards for the same reason as in CALLAZA_m_DeleteMenuTree: removals
                    // must not shift indices that have not been visited yet.
                    for (int l_i_Menus = (l_sbo_Menus.Count - 1); l_i_Menus > -1; l_i_Menus--)
                    {
                        // Each child is taken by position while the loop goes backwards.
                        SAPbouiCOM.MenuItem l_sbo_MenuItem = l_sbo_Menus.Item(l_i_Menus);
                        // A POPUP is removed with its whole subtree. A STRING item is removed by
                        // UID.
                        if (l_al_selected.Contains(l_sbo_MenuItem.UID))
                        {
                            // A POPUP is removed with everything under it, including children that
                            // are not in the selection.
                            if (l_sbo_MenuItem.Type == SAPbouiCOM.BoMenuType.mt_POPUP)
                            {
                                // The block item is passed as the parent, because the POPUP sits
                                // directly under it.
                                CALLAZA_m_DeleteMenuTree(l_sbo, l_sbo_MenuItem);
                            }
                            else
                            {
                                // RemoveEx removes by UID and is used here for leaf items.
                                l_sbo.SubMenus.RemoveEx(l_sbo_MenuItem.UID);
                            }
                        }
                        else
                        {
                            // A child that is not selected is kept, but selected items directly
                            // under it are still removed. This search goes one level deep only.
                            CALLAZA_m_DeleteSelectedSubmenu(l_sbo, l_sbo_MenuItem, l_al_selected);
                        }
                    }
                }
                else
                {
                    // Reached only when the block item has no children collection. The block item
                    // is removed only when its own UID is selected.
                    if (l_al_selected.Contains(l_sbo.UID))
                    {
                        // The block item is removed from the parent that was passed in, usually
                        // the module menu.
                        callaza_a_sboParentMenuItem.SubMenus.Remove(l_sbo);
                    }
                }
            }
        }
        /// <summary>
        /// Metoda vyma celpen podmenu
        /// </summary>
        /// <param name="callaza_a_sboParentMenuItem">rodiovsky objekt menu</param>
        /// <param name="callaza_a_sboMenuItem">register objektov menu, ktor neboli vymazan</param>
        /// <param name="callaza_a_alMenuSelected">zoznam celpench poloiek menu</param>
        private void CALLAZA_m_DeleteSelectedSubmenu(SAPbouiCOM.MenuItem callaza_a_sboParentMenuItem, SAPbouiCOM.MenuItem callaza_a_sboMenuItem, ArrayList callaza_a_alMenuSelected)
        {
            // Works one level below a child of the block that was not selected. Selected
            // grandchildren are removed, and a POPUP goes with its subtree. Grandchildren that are
            // not selected are not searched further.
            SAPbouiCOM.Menus l_sbo_Menus = callaza_a_sboMenuItem.SubMenus;

            // A missing collection means the child is a leaf, and it is then checked against the
            // selection itself.
            if (l_sbo_Menus != null)
            {
                // Walks backwards so that removals do not shift the positions still to be read.
                for (int l_i_Menus = (l_sbo_Menus.Count - 1); l_i_Menus > -1; l_i_Menus--)
                {
                    SAPbouiCOM.MenuItem l_sbo_MenuItem = l_sbo_Menus.Item(l_i_Menus);
                    // UIDs are matched exactly against the selected list, which holds slot 2
                    // values only.
                    if (callaza_a_alMenuSelected.Contains(l_sbo_MenuItem.UID))
                    {
                        // POPUPs go through CALLAZA_m_DeleteMenuTree so that their children are
                        // removed before them.
                        if (l_sbo_MenuItem.Type == SAPbouiCOM.BoMenuType.mt_POPUP)
                        {
                            CALLAZA_m_DeleteMenuTree(callaza_a_sboMenuItem, l_sbo_MenuItem);
                        }
                        else
                        {
                            // A leaf grandchild is removed by UID from the child's own collection.
                            callaza_a_sboMenuItem.SubMenus.RemoveEx(l_sbo_MenuItem.UID);
                        }
                    }
                }
            }
            else
            {
                // Reached only for a child without a children collection. The child itself is
                // removed from the block item when it is selected.
                if (callaza_a_alMenuSelected.Contains(callaza_a_sboMenuItem.UID))
                {
                    // Remove takes the item object, and the block item is the parent here.
                    callaza_a_sboParentMenuItem.SubMenus.Remove(callaza_a_sboMenuItem);
                }
            }
        }
        /// <summary>
        ///metoda rekurzvne sa vol pod menu a vymauj sa mu uzly  
        /// </summary>
        /// <param name="callaza_a_sboParentMenuItem">rodi uzla</param>
        /// <param name="callaza_a_deMenu">uzol rodia</param>
        private void CALLAZA_m_DeleteSelectedChilds(SAPbouiCOM.MenuItem callaza_a_sboParentMenuItem, DictionaryEntry callaza_a_deMenu)
        {
            // Uses the same key, list and matching rule as CALLAZA_m_ExistSelectedChilds, but
            // removes the matching items instead of reporting them.
            string LsKey = callaza_a_deMenu.Key.ToString();
            // Contains on this list compares a UID with every slot, as in the existence check.
            ArrayList LalValue = (ArrayList)callaza_a_deMenu.Value;
            // Holds the listed POPUPs that do not match, to be searched after the loop over the
            // current children.
            ArrayList l_al_recursion = new ArrayList();

            string l_s_ParentUID = callaza_a_sboParentMenuItem.UID;

            ////vtky polokz modulu vrtane menu modulu
            if (callaza_a_sboParentMenuItem.SubMenus.Count > 0)
            {
                // A listed child that starts with the key is removed together with its whole
                // subtree, and a listed POPUP that does not match is kept for the next level.
                foreach (SAPbouiCOM.MenuItem l_sbo_SubMenu in callaza_a_sboParentMenuItem.SubMenus)
                {
                    string itemUID = l_sbo_SubMenu.UID;
                    // Children that are not listed are never removed and never searched, even when
                    // they are POPUPs.
                    if (LalValue.Contains(itemUID))
                    {
                        // Case-sensitive prefix test on the key, the same as in the existence
                        // check.
                        if (l_sbo_SubMenu.UID.IndexOf(LsKey, 0) == 0)
                        {
                            // A matching item is removed at once, so the loop that is running over
                            // SubMenus sees one item fewer.
                            CALLAZA_m_DeleteMenuTree(callaza_a_sboParentMenuItem, l_sbo_SubMenu);
                        }
                        //najdie menu modulu - kontroluju sa vetky itemy menu
                        else if (l_sbo_SubMenu.Type == SAPbouiCOM.BoMenuType.mt_POPUP)
                        {
                            // Collecting first and recursing afterwards keeps the recursion from
                            // walking a collection that this loop is still going through.
                            l_al_recursion.Add(l_sbo_SubMenu);
                        }
                    }
                }
            }
            //rekuzvne sa vol pod menu a vymauj sa mu uzly  
            foreach (SAPbouiCOM.MenuItem l_sbo_SubMenu in l_al_recursion)
            {
                // Every collected POPUP is searched, so matches in several branches are all
                // removed.
                CALLAZA_m_DeleteSelectedChilds(l_sbo_SubMenu, callaza_a_deMenu);
            }
        }
        /// <summary>
        /// Metoda zoradzuje menu podriadeneho systemu.Samotn menu tvor pet rovn. Kad vychdza z predcho rovne. Uzly poloiek menu
        /// v danej rovni predstavuj uid rodiovskho prvku v predcho rovni.
        /// 1.rove - menu modulu
        /// 2.rove - hlavn Add-On menu, toto menu je potomkom menu modulu ~ menu modulov neobsahuj ikonu.
        /// 3.rove - menu v hlavnom Add-On menu
        /// 4.rove - podmenu poloiek v menu Add-On
        /// 5.rove - podmenu poloiek v podriadenom menu polokch.
        /// 6.rove - podmenu poloiek v podriadenom menu polokch.
        /// </summary>
        private void CALLAZA_m_CreateMenus()
        {
            // Any failure while creating, such as a null parent pointer or a lookup of a missing
            // UID, ends the whole pass. Items added up to that point stay in the client, and the
            // caller's finally block still unfreezes the menu.
            try
            {
                // One pointer per level holds the last item created or found at that level. An
                // entry at level n is added under the pointer that the last level n - 1 entry set,
                // which works because entries come in depth-first order.
                SAPbouiCOM.MenuItem l_sbo_MenuItem_Level2 = null;
                SAPbouiCOM.MenuItem l_sbo_MenuItem_Level3 = null;
                SAPbouiCOM.MenuItem l_sbo_MenuItem_Level4 = null;
                SAPbouiCOM.MenuItem l_sbo_MenuItem_Level5 = null;
                SAPbouiCOM.MenuItem l_sbo_MenuItem_Level6 = null;
                SAPbouiCOM.MenuItem l_sbo_MenuItemNiz = null;

                // Points at the list of the block being processed, and it is reassigned for each
                // block.
                ArrayList callaza_l_alMenu = new ArrayList();
                // Insert position for the next Add, worked out again for every item that is
                // created.
                int l_i_Position = 0;
                string callaza_l_sMenuTxt = "";

                // Recomputed for each Normal or Licence entry before the switch. Entries of other
                // groups do not read it.
                bool bEnable = true;
                // The blocks come out of the Hashtable in no fixed order, so the order between
                // top-level blocks depends on their beforeitem positions and not on the order in
                // the file.
                foreach (System.Collections.DictionaryEntry deMenu in callaza_i_htMenus)
                {
                    // The level pointers are declared outside this loop and keep their values
                    // between blocks. A block that does not start at level 1 is therefore added
                    // under the pointers left by the previous block.
                    callaza_l_alMenu = (ArrayList)deMenu.Value;
                    // When the add-on is active, Normal and Licence entries are created. When it
                    // is not, only blocks that hold Upgrade entries are built, in the else branch.
                    if (base.CALLAZA_p_AddOn.CALLAZA_p_AddOnActive)
                    {
                        // Steps through the block one entry at a time, ten slots per step.
                        for (int i = 0; i < callaza_l_alMenu.Count; i += 10)
                        {
                            // Reads slot 4 as the enum value stored when the file was read.
                            CALLAZA.BANKA.CALLAZA_e_MenuInfo l_info = (CALLAZA.BANKA.CALLAZA_e_MenuInfo)callaza_l_alMenu[i + 4];
                            // Entries outside the normal group are passed over, and every pointer
                            // keeps its value.
                            if (callaza_i_alInfoNormal.Contains(l_info))
                            {
                                //ak access je neplatn
                                bEnable = this.CALLAZA_m_IsPermittedMenuItem(ref callaza_l_alMenu, i);

                                // Slot 0 holds the level as text, so the cases compare strings. A
                                // level outside 1 to 6 matches no case and is ignored.
                                switch (callaza_l_alMenu[i].ToString())
                                {
                                    // A level 1 item is created under the module menu when its UID
                                    // has this add-on's prefix and code, or when it is missing.
                                    // Otherwise the existing item of another module is only taken
                                    // as the level 2 pointer.
                                    case "1":
                                        // The continue statements inside the switch move the for
                                        // loop on to the next entry of 10 slots.
                                        if (bEnable == false) continue;

                                        //MAIN MENU modulu ak je ten v menu ine je uz vytvoren a len mu nastavm pointer
                                        if (callaza_l_alMenu[i + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode) || !callaza_i_sboModuleMenuItem.SubMenus.Exists(callaza_l_alMenu[i + 2].ToString()))
                                        {
                                            if (callaza_l_alMenu[i + 6].ToString() == "")
                                            {
                                                // With no beforeitem the item is added at the end.
                                                // For example, with 7 children it goes at position
                                                // 7.
                                                l_i_Position = callaza_i_sboModuleMenuItem.SubMenus.Count;
                                            }
                                            else
                                            {
                                                // A beforeitem that is not found gives -1, which
                                                // falls back to adding at the end.
                                                l_i_Position = CALLAZA_m_GetMenuItemPosition(callaza_i_sboModuleMenuItem, callaza_l_alMenu[i + 6].ToString());
                                                l_i_Position = l_i_Position < 0 ? callaza_i_sboModuleMenuItem.SubMenus.Count : l_i_Position;
                                            }
                                            // The text gets the demo suffix only in demo mode and
                                            // when slot 9 is Y.
                                            callaza_l_sMenuTxt = this.CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[i + 2].ToString(), callaza_l_alMenu[i + 3].ToString(), callaza_l_alMenu[i + 9].ToString());
                                            // Slot 1 decides the item type. POPUP is set only for
                                            // entries that had child rows in the file.
                                            if (callaza_l_alMenu[i + 1].ToString() == "POPUP")
                                            {
                                                // Add returns the new item, which becomes the
                                                // pointer for the level 2 entries that follow.
                                                l_sbo_MenuItem_Level2 = callaza_i_sboModuleMenuItem.SubMenus.Add(callaza_l_alMenu[i + 2].ToString(),
                                                    callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_POPUP, l_i_Position);
                                            }
                                            else
                                            {
                                                l_sbo_MenuItem_Level2 = callaza_i_sboModuleMenuItem.SubMenus.Add(callaza_l_alMenu[i + 2].ToString(),
                                                    callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_STRING, l_i_Position);
                                            }

                                            //nastavenie ikony menu.
                                            this.CALLAZA_m_SetMenuItemImage(l_sbo_MenuItem_Level2, callaza_l_alMenu, i);

                                            continue;
                                        }
                                        //MAIN MENU modulu ak je ten v menu ine je uz vytvoren a len mu nastavm pointer
                                        else
                                        {
                                            // Reached only when the UID has another prefix and
                                            // Exists found it, so this lookup finds the item.
                                            l_sbo_MenuItem_Level2 = callaza_i_sboModuleMenuItem.SubMenus.Item(callaza_l_alMenu[i + 2].ToString());
                                            continue;
                                        }
                                    // Level 2 applies the level 1 rule under the level 2 pointer.
                                    // It needs a level 1 entry earlier in this block or an earlier
                                    // one, because the pointer is otherwise still null and the
                                    // call throws.
                                    case "2":
                                        if (bEnable == false) continue;

                                        //ak je male menu(prima child modulu) vlastn CALLAZA
                                        if (callaza_l_alMenu[i + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode) || !l_sbo_MenuItem_Level2.SubMenus.Exists(callaza_l_alMenu[i + 2].ToString()))
                                        {
                                            // Same position rule as level 1, counted among the
                                            // children of the level 2 pointer.
                                            if (callaza_l_alMenu[i + 6].ToString() == "")
                                            {
                                                l_i_Position = l_sbo_MenuItem_Level2.SubMenus.Count;
                                            }
                                            else
                                            {
                                                l_i_Position = CALLAZA_m_GetMenuItemPosition(l_sbo_MenuItem_Level2, callaza_l_alMenu[i + 6].ToString());
                                                l_i_Position = l_i_Position < 0 ? l_sbo_MenuItem_Level2.SubMenus.Count : l_i_Position;
                                            }
                                            // Slot 3 is the text from the file and slot 9 the demo
                                            // flag.
                                            callaza_l_sMenuTxt = this.CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[i + 2].ToString(), callaza_l_alMenu[i + 3].ToString(), callaza_l_alMenu[i + 9].ToString());
                                            if (callaza_l_alMenu[i + 1].ToString() == "POPUP")
                                            {
                                                // The new item becomes the level 3 pointer for the
                                                // level 3 entries that follow it.
                                                l_sbo_MenuItem_Level3 = l_sbo_MenuItem_Level2.SubMenus.Add(callaza_l_alMenu[i + 2].ToString(),
                                                    callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_POPUP, l_i_Position);
                                            }
                                            else
                                            {
                                                l_sbo_MenuItem_Level3 = l_sbo_MenuItem_Level2.SubMenus.Add(callaza_l_alMenu[i + 2].ToString(),
                                                    callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_STRING, l_i_Position);
                                            }

                                            //nastavenie ikony menu.
                                            this.CALLAZA_m_SetMenuItemImage(l_sbo_MenuItem_Level3, callaza_l_alMenu, i);
                                            continue;
                                        }
                                        //ak je iadne male menu vlastn CALLAZA
                                        else
                                        {
                                            // Found by UID because it already exists and has
                                            // another module's prefix.
                                            l_sbo_MenuItem_Level3 = l_sbo_MenuItem_Level2.SubMenus.Item(callaza_l_alMenu[i + 2].ToString());
                                            continue;
                                        }
                                    // Levels 3 to 5 follow the same pattern. Each one creates or
                                    // finds its item under the pointer of its own level and sets
                                    // the pointer one level deeper.
                                    case "3":
                                        if (bEnable == false) continue;

                                        //ak je level 4 vlastn CALLAZA
                                        if (callaza_l_alMenu[i + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode) || !l_sbo_MenuItem_Level3.SubMenus.Exists(callaza_l_alMenu[i + 2].ToString()))
                                        {
                                            if (callaza_l_alMenu[i + 6].ToString() == "")
                                            {
                                                l_i_Position = l_sbo_MenuItem_Level3.SubMenus.Count;
                                            }
                                            else
                                            {
                                                l_i_Position = CALLAZA_m_GetMenuItemPosition(l_sbo_MenuItem_Level3, callaza_l_alMenu[i + 6].ToString());
                                                l_i_Position = l_i_Position < 0 ? l_sbo_MenuItem_Level3.SubMenus.Count : l_i_Position;
                                            }
                                            callaza_l_sMenuTxt = this.CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[i + 2].ToString(), callaza_l_alMenu[i + 3].ToString(), callaza_l_alMenu[i + 9].ToString());
                                            if (callaza_l_alMenu[i + 1].ToString() == "POPUP")
                                            {
                                                l_sbo_MenuItem_Level4 = l_sbo_MenuItem_Level3.SubMenus.Add(callaza_l_alMenu[i + 2].ToString(),
                                                    callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_POPUP, l_i_Position);
                                            }
                                            else
                                            {
                                                l_sbo_MenuItem_Level4 = l_sbo_MenuItem_Level3.SubMenus.Add(callaza_l_alMenu[i + 2].ToString(),
                                                    callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_STRING, l_i_Position);
                                            }

                                            //nastavenie ikony menu.
                                            this.CALLAZA_m_SetMenuItemImage(l_sbo_MenuItem_Level4, callaza_l_alMenu, i);
                                            continue;
                                        }
                                        //ak low je vlastn CALLAZA
                                        else
                                        {
                                            // Reuses the existing item of another module as the
                                            // parent for the level 4 entries that follow.
                                            l_sbo_MenuItem_Level4 = l_sbo_MenuItem_Level3.SubMenus.Item(callaza_l_alMenu[i + 2].ToString());
                                            continue;
                                        }
                                    // Level 4 works under the level 4 pointer and sets the level 5
                                    // pointer.
                                    case "4":
                                        if (bEnable == false) continue;

                                        //ak je level 5 vlastn CALLAZA
                                        if (callaza_l_alMenu[i + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode) || !l_sbo_MenuItem_Level4.SubMenus.Exists(callaza_l_alMenu[i + 2].ToString()))
                                        {
                                            if (callaza_l_alMenu[i + 6].ToString() == "")
                                            {
                                                l_i_Position = l_sbo_MenuItem_Level4.SubMenus.Count;
                                            }
                                            else
                                            {
                                                l_i_Position = CALLAZA_m_GetMenuItemPosition(l_sbo_MenuItem_Level4, callaza_l_alMenu[i + 6].ToString());
                                                l_i_Position = l_i_Position < 0 ? l_sbo_MenuItem_Level4.SubMenus.Count : l_i_Position;
                                            }
                                            callaza_l_sMenuTxt = this.CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[i + 2].ToString(), callaza_l_alMenu[i + 3].ToString(), callaza_l_alMenu[i + 9].ToString());
                                            if (callaza_l_alMenu[i + 1].ToString() == "POPUP")
                                            {
                                                l_sbo_MenuItem_Level5 = l_sbo_MenuItem_Level4.SubMenus.Add(callaza_l_alMenu[i + 2].ToString(),
                                                    callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_POPUP, l_i_Position);
                                            }
                                            else
                                            {
                                                l_sbo_MenuItem_Level5 = l_sbo_MenuItem_Level4.SubMenus.Add(callaza_l_alMenu[i + 2].ToString(),
                                                    callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_STRING, l_i_Position);
                                            }

                                            //nastavenie ikony menu.
                                            this.CALLAZA_m_SetMenuItemImage(l_sbo_MenuItem_Level5, callaza_l_alMenu, i);
                                            continue;
                                        }
                                        //ak level4 je vlastn CALLAZA
                                        else
                                        {
                                            // Reuses an existing item as the level 5 pointer.
                                            l_sbo_MenuItem_Level5 = l_sbo_MenuItem_Level4.SubMenus.Item(callaza_l_alMenu[i + 2].ToString());
                                            continue;
                                        }
                                    // Level 5 works under the level 5 pointer and sets the level 6
                                    // pointer.
                                    case "5":
                                        if (bEnable == false) continue;

                                        //ak je level 6 vlastn CALLAZA
                                        if (callaza_l_alMenu[i + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode) || !l_sbo_MenuItem_Level5.SubMenus.Exists(callaza_l_alMenu[i + 2].ToString()))
                                        {
                                            if (callaza_l_alMenu[i + 6].ToString() == "")
                                            {
                                                l_i_Position = l_sbo_MenuItem_Level5.SubMenus.Count;
                                            }
                                            else
                                            {
                                                l_i_Position = CALLAZA_m_GetMenuItemPosition(l_sbo_MenuItem_Level5, callaza_l_alMenu[i + 6].ToString());
                                                l_i_Position = l_i_Position < 0 ? l_sbo_MenuItem_Level5.SubMenus.Count : l_i_Position;
                                            }
                                            callaza_l_sMenuTxt = this.CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[i + 2].ToString(), callaza_l_alMenu[i + 3].ToString(), callaza_l_alMenu[i + 9].ToString());
                                            if (callaza_l_alMenu[i + 1].ToString() == "POPUP")
                                            {
                                                l_sbo_MenuItem_Level6 = l_sbo_MenuItem_Level5.SubMenus.Add(callaza_l_alMenu[i + 2].ToString(),
                                                    callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_POPUP, l_i_Position);
                                            }
                                            else
                                            {
                                                l_sbo_MenuItem_Level6 = l_sbo_MenuItem_Level5.SubMenus.Add(callaza_l_alMenu[i + 2].ToString(),
                                                    callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_STRING, l_i_Position);
                                            }

                                            //nastavenie ikony menu.
                                            this.CALLAZA_m_SetMenuItemImage(l_sbo_MenuItem_Level6, callaza_l_alMenu, i);
                                            continue;
                                        }
                                        //ak level5 je vlastn CALLAZA
                                        else
                                        {
                                            // The existing item becomes the parent for level 6
                                            // entries.
                                            l_sbo_MenuItem_Level6 = l_sbo_MenuItem_Level5.SubMenus.Item(callaza_l_alMenu[i + 2].ToString());
                                            continue;
                                        }
                                    // Level 6 entries are added without checking whether they
                                    // already exist, and they go under the last level 6 pointer.
                                    case "6":
                                        // A denied level 6 entry is skipped, the same as at the
                                        // other levels.
                                        if (bEnable == false) continue;

                                        //Level 6 vdy vlastn CALLAZA .. lebo level5 je tiek vlastn CALLAZA
                                        if (callaza_l_alMenu[i + 6].ToString() == "")
                                        {
                                            // Without a beforeitem the leaf is added at the end.
                                            // For example, with 4 existing children it goes at
                                            // position 4.
                                            l_i_Position = l_sbo_MenuItem_Level6.SubMenus.Count;
                                        }
                                        else
                                        {
                                            // A beforeitem that is found puts the item directly
                                            // after that sibling.
                                            l_i_Position = CALLAZA_m_GetMenuItemPosition(l_sbo_MenuItem_Level6, callaza_l_alMenu[i + 6].ToString());
                                            l_i_Position = l_i_Position < 0 ? l_sbo_MenuItem_Level6.SubMenus.Count : l_i_Position;
                                        }
                                        callaza_l_sMenuTxt = this.CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[i + 2].ToString(), callaza_l_alMenu[i + 3].ToString(), callaza_l_alMenu[i + 9].ToString());
                                        if (callaza_l_alMenu[i + 1].ToString() == "POPUP")
                                        {
                                            l_sbo_MenuItemNiz = l_sbo_MenuItem_Level6.SubMenus.Add(callaza_l_alMenu[i + 2].ToString(),
                                                callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_POPUP, l_i_Position);
                                        }
                                        else
                                        {
                                            l_sbo_MenuItemNiz = l_sbo_MenuItem_Level6.SubMenus.Add(callaza_l_alMenu[i + 2].ToString(),
                                                callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_STRING, l_i_Position);
                                        }

                                        //nastavenie ikony menu.
                                        this.CALLAZA_m_SetMenuItemImage(l_sbo_MenuItemNiz, callaza_l_alMenu, i);

                                        // Leaves the switch, and the for loop goes on with the
                                        // next entry.
                                        break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // The inactive branch uses s = 3 as the width of the numeric parts of the
                        // cross-reference keys. The structure is rebuilt only when the block holds
                        // at least one Upgrade entry.
                        int s = 3;
                        // Maps each key to the index of its entry in the list.
                        Hashtable deXref = new Hashtable();
                        // Inverse table that maps an entry index to its key. The lookups below
                        // start from it.
                        Hashtable desLevel = new Hashtable();
                        // Both tables are filled from this block only. The block is skipped when
                        // none of its entries is in the Upgrade group.
                        if (this.CALLAZA_m_GetMenuStructure(ref deXref, ref desLevel, callaza_l_alMenu, 10, s, callaza_i_alInfoUpgrade))
                        {
                            // Holds a key while it is turned into the key of the parent entry.
                            string callaza_l_sLev;
                            // i2 to i5 hold the list indices of parent entries found through the
                            // keys. They are assigned before each use.
                            int i2, i3, i4, i5;
                            // This branch does not call CALLAZA_m_IsPermittedMenuItem, so module
                            // registration and the demo rules do not filter what is built here.
                            for (int i_Level = 0; i_Level < callaza_l_alMenu.Count; i_Level += 10)
                            {
                                // The info is read for every entry, because at levels 2 to 6 the
                                // Upgrade test decides whether the entry is built.
                                CALLAZA.BANKA.CALLAZA_e_MenuInfo l_info = (CALLAZA.BANKA.CALLAZA_e_MenuInfo)callaza_l_alMenu[i_Level + 4];
                                // Levels are compared as text, as in the active branch.
                                switch (callaza_l_alMenu[i_Level].ToString())
                                {
                                    case "1":
                                        // At level 1 only this add-on's own item is created. A
                                        // foreign module item must already exist, or Item throws.
                                        if (callaza_l_alMenu[i_Level + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
                                        {
                                            // Own level 1 items are positioned by the same
                                            // beforeitem rule as in the active branch.
                                            if (callaza_l_alMenu[i_Level + 6].ToString() == "")
                                            {
                                                l_i_Position = callaza_i_sboModuleMenuItem.SubMenus.Count;
                                            }
                                            else
                                            {
                                                l_i_Position = CALLAZA_m_GetMenuItemPosition(callaza_i_sboModuleMenuItem, callaza_l_alMenu[i_Level + 6].ToString());
                                                l_i_Position = l_i_Position < 0 ? callaza_i_sboModuleMenuItem.SubMenus.Count : l_i_Position;
                                            }
                                            callaza_l_sMenuTxt = this.CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[i_Level + 2].ToString(), callaza_l_alMenu[i_Level + 3].ToString(), callaza_l_alMenu[i_Level + 9].ToString());
                                            if (callaza_l_alMenu[i_Level + 1].ToString() == "POPUP")
                                            {
                                                l_sbo_MenuItem_Level2 = callaza_i_sboModuleMenuItem.SubMenus.Add(callaza_l_alMenu[i_Level + 2].ToString(),
                                                    callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_POPUP, l_i_Position);
                                            }
                                            else
                                            {
                                                l_sbo_MenuItem_Level2 = callaza_i_sboModuleMenuItem.SubMenus.Add(callaza_l_alMenu[i_Level + 2].ToString(),
                                                    callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_STRING, l_i_Position);
                                            }

                                            //nastavenie ikony menu.
                                            this.CALLAZA_m_SetMenuItemImage(l_sbo_MenuItem_Level2, callaza_l_alMenu, i_Level);
                                        }
                                        else
                                        {
                                            // Level 1 is created or looked up whatever its info,
                                            // because every deeper level needs the level 2
                                            // pointer.
                                            l_sbo_MenuItem_Level2 = callaza_i_sboModuleMenuItem.SubMenus.Item(callaza_l_alMenu[i_Level + 2].ToString());
                                        }
                                        // break instead of continue, but both go on to the next
                                        // entry here.
                                        break;
                                    case "2":
                                        // A non-Upgrade entry is skipped, and all deeper pointers
                                        // are set to null. A later Upgrade descendant then sees
                                        // null and rebuilds its parents from the cross-reference.
                                        if (!callaza_i_alInfoUpgrade.Contains(l_info))
                                        {
                                            // Clearing every deeper pointer makes sure that a
                                            // later Upgrade child does not reuse an item from a
                                            // skipped branch.
                                            l_sbo_MenuItemNiz = null;
                                            l_sbo_MenuItem_Level6 = null;
                                            l_sbo_MenuItem_Level5 = null;
                                            l_sbo_MenuItem_Level4 = null;
                                            l_sbo_MenuItem_Level3 = null;
                                            continue;
                                        }
                                        // Own level 2 items are created, and items of other
                                        // modules are looked up and have to exist.
                                        if (callaza_l_alMenu[i_Level + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
                                        {
                                            if (callaza_l_alMenu[i_Level + 6].ToString() == "")
                                            {
                                                l_i_Position = l_sbo_MenuItem_Level2.SubMenus.Count;
                                            }
                                            else
                                            {
                                                l_i_Position = CALLAZA_m_GetMenuItemPosition(l_sbo_MenuItem_Level2, callaza_l_alMenu[i_Level + 6].ToString());
                                                l_i_Position = l_i_Position < 0 ? l_sbo_MenuItem_Level2.SubMenus.Count : l_i_Position;
                                            }
                                            callaza_l_sMenuTxt = this.CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[i_Level + 2].ToString(), callaza_l_alMenu[i_Level + 3].ToString(), callaza_l_alMenu[i_Level + 9].ToString());
                                            if (callaza_l_alMenu[i_Level + 1].ToString() == "POPUP")
                                            {
                                                l_sbo_MenuItem_Level3 = l_sbo_MenuItem_Level2.SubMenus.Add(callaza_l_alMenu[i_Level + 2].ToString(),
                                                    callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_POPUP, l_i_Position);
                                            }
                                            else
                                            {
                                                l_sbo_MenuItem_Level3 = l_sbo_MenuItem_Level2.SubMenus.Add(callaza_l_alMenu[i_Level + 2].ToString(),
                                                    callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_STRING, l_i_Position);
                                            }

                                            //nastavenie ikony menu.
                                            this.CALLAZA_m_SetMenuItemImage(l_sbo_MenuItem_Level3, callaza_l_alMenu, i_Level);
                                        }
                                        else
                                        {
                                            // Looked up under the level 2 pointer set by the last
                                            // level 1 entry.
                                            l_sbo_MenuItem_Level3 = l_sbo_MenuItem_Level2.SubMenus.Item(callaza_l_alMenu[i_Level + 2].ToString());
                                        }
                                        break;
                                    // Level 3 clears only the pointers from level 4 down when it
                                    // is skipped. The level 3 pointer and the ones above keep
                                    // their values.
                                    case "3":
                                        // Non-Upgrade entries at this level produce no client
                                        // call.
                                        if (!callaza_i_alInfoUpgrade.Contains(l_info))
                                        {
                                            l_sbo_MenuItemNiz = null;
                                            l_sbo_MenuItem_Level6 = null;
                                            l_sbo_MenuItem_Level5 = null;
                                            l_sbo_MenuItem_Level4 = null;
                                            continue;
                                        }
                                        // The entry itself needs the prefix plus the add-on code
                                        // to be created. A rebuilt parent needs only the namespace
                                        // prefix.
                                        if (callaza_l_alMenu[i_Level + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
                                        {
                                            // The parent was skipped earlier, so it is created or
                                            // found now. Its entry index comes from this entry's
                                            // structure key.
                                            if (l_sbo_MenuItem_Level3 == null)
                                            {
                                                // desLevel holds the index of every entry in this
                                                // block, so this lookup finds the key for any entry
                                                // read from the list.
                                                if (desLevel.ContainsKey(i_Level))
                                                {
                                                    callaza_l_sLev = desLevel[i_Level].ToString();
                                                    // The key layout is counter + level digit +
                                                    // reference. Substring(s + 1, s) takes the reference
                                                    // part, and the parent's key is built as reference +
                                                    // parent level + padded 1. For example, "002" + "3"
                                                    // + "001" leads to the lookup "001" + "2" + "001",
                                                    // provided the padding helper returns three
                                                    // characters.
                                                    callaza_l_sLev = callaza_l_sLev.Substring(s + 1, s) + "2" + CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, s);
                                                    // The stored value is the parent entry's list index,
                                                    // so reading i2 plus a slot number reads the
                                                    // parent's UID, text, position and image.
                                                    i2 = int.Parse((deXref[callaza_l_sLev]).ToString());
                                                    // A rebuilt parent is created only when its UID has
                                                    // the namespace prefix. Otherwise the existing item
                                                    // is looked up and must exist.
                                                    if (callaza_l_alMenu[i2 + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                    {
                                                        // The rebuilt parent follows the same position rules
                                                        // as when it is created directly.
                                                        if (callaza_l_alMenu[i2 + 6].ToString() == "")
                                                        {
                                                            l_i_Position = l_sbo_MenuItem_Level2.SubMenus.Count;
                                                        }
                                                        else
                                                        {
                                                            l_i_Position = CALLAZA_m_GetMenuItemPosition(l_sbo_MenuItem_Level2, callaza_l_alMenu[i2 + 6].ToString());
                                                            l_i_Position = l_i_Position < 0 ? l_sbo_MenuItem_Level2.SubMenus.Count : l_i_Position;
                                                        }
                                                        callaza_l_sMenuTxt = this.CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[i2 + 2].ToString(), callaza_l_alMenu[i2 + 3].ToString(), callaza_l_alMenu[i2 + 9].ToString());
                                                        if (callaza_l_alMenu[i2 + 1].ToString() == "POPUP")
                                                        {
                                                            l_sbo_MenuItem_Level3 = l_sbo_MenuItem_Level2.SubMenus.Add(callaza_l_alMenu[i2 + 2].ToString(),
                                                                callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_POPUP, l_i_Position);
                                                        }
                                                        else
                                                        {
                                                            l_sbo_MenuItem_Level3 = l_sbo_MenuItem_Level2.SubMenus.Add(callaza_l_alMenu[i2 + 2].ToString(),
                                                                callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_STRING, l_i_Position);
                                                        }

                                                        //nastavenie ikony menu.
                                                        this.CALLAZA_m_SetMenuItemImage(l_sbo_MenuItem_Level3, callaza_l_alMenu, i2);
                                                    }
                                                    else
                                                    {
                                                        // A parent without the namespace prefix is expected
                                                        // to be in the client already.
                                                        l_sbo_MenuItem_Level3 = l_sbo_MenuItem_Level2.SubMenus.Item(callaza_l_alMenu[i2 + 2].ToString());
                                                    }
                                                }
                                            }
                                            // With the parent pointer in place, the entry itself
                                            // is added under the level 3 pointer.
                                            if (callaza_l_alMenu[i_Level + 6].ToString() == "")
                                            {
                                                l_i_Position = l_sbo_MenuItem_Level3.SubMenus.Count;
                                            }
                                            else
                                            {
                                                l_i_Position = CALLAZA_m_GetMenuItemPosition(l_sbo_MenuItem_Level3, callaza_l_alMenu[i_Level + 6].ToString());
                                                l_i_Position = l_i_Position < 0 ? l_sbo_MenuItem_Level3.SubMenus.Count : l_i_Position;
                                            }
                                            callaza_l_sMenuTxt = this.CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[i_Level + 2].ToString(), callaza_l_alMenu[i_Level + 3].ToString(), callaza_l_alMenu[i_Level + 9].ToString());
                                            if (callaza_l_alMenu[i_Level + 1].ToString() == "POPUP")
                                            {
                                                l_sbo_MenuItem_Level4 = l_sbo_MenuItem_Level3.SubMenus.Add(callaza_l_alMenu[i_Level + 2].ToString(),
                                                    callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_POPUP, l_i_Position);
                                            }
                                            else
                                            {
                                                l_sbo_MenuItem_Level4 = l_sbo_MenuItem_Level3.SubMenus.Add(callaza_l_alMenu[i_Level + 2].ToString(),
                                                    callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_STRING, l_i_Position);
                                            }

                                            //nastavenie ikony menu.
                                            this.CALLAZA_m_SetMenuItemImage(l_sbo_MenuItem_Level4, callaza_l_alMenu, i_Level);
                                        }
                                        else
                                        {
                                            // An entry of another module is looked up and becomes
                                            // the level 4 pointer.
                                            l_sbo_MenuItem_Level4 = l_sbo_MenuItem_Level3.SubMenus.Item(callaza_l_alMenu[i_Level + 2].ToString());
                                        }
                                        break;
                                    // Level 4 first rebuilds a missing level 4 pointer. Inside
                                    // that step it also rebuilds a missing level 3 pointer, and
                                    // each ancestor is created only when its pointer is null.
                                    case "4":
                                        // A skipped level 4 entry clears the pointers from level 5
                                        // down.
                                        if (!callaza_i_alInfoUpgrade.Contains(l_info))
                                        {
                                            l_sbo_MenuItemNiz = null;
                                            l_sbo_MenuItem_Level6 = null;
                                            l_sbo_MenuItem_Level5 = null;
                                            continue;
                                        }
                                        // Only entries with the prefix and add-on code are
                                        // created. Others are looked up under the level 4 pointer.
                                        if (callaza_l_alMenu[i_Level + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
                                        {
                                            // The pointer is null only when an ancestor was
                                            // skipped earlier in this block or in an earlier one.
                                            if (l_sbo_MenuItem_Level4 == null)
                                            {
                                                if (desLevel.ContainsKey(i_Level))
                                                {
                                                    callaza_l_sLev = desLevel[i_Level].ToString();
                                                    // The lookup key joins the reference part of this
                                                    // entry's key, level digit 3 and the padded 1, so it
                                                    // matches the level 3 entry whose counter equals
                                                    // that reference and whose own reference is the
                                                    // padded 1.
                                                    callaza_l_sLev = callaza_l_sLev.Substring(s + 1, s) + "3" + CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, s);
                                                    i3 = int.Parse((deXref[callaza_l_sLev]).ToString());
                                                    // The level 3 pointer is rebuilt first, because the
                                                    // level 4 parent is added under it.
                                                    if (l_sbo_MenuItem_Level3 == null)
                                                    {
                                                        // Uses the key of the level 3 entry found above to
                                                        // reach its level 2 parent.
                                                        if (desLevel.ContainsKey(i3))
                                                        {
                                                            callaza_l_sLev = desLevel[i3].ToString();
                                                            callaza_l_sLev = callaza_l_sLev.Substring(s + 1, s) + "2" + CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, s);
                                                            i2 = int.Parse((deXref[callaza_l_sLev]).ToString());
                                                            if (callaza_l_alMenu[i2 + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                            {
                                                                if (callaza_l_alMenu[i2 + 6].ToString() == "")
                                                                {
                                                                    l_i_Position = l_sbo_MenuItem_Level2.SubMenus.Count;
                                                                }
                                                                else
                                                                {
                                                                    l_i_Position = CALLAZA_m_GetMenuItemPosition(l_sbo_MenuItem_Level2, callaza_l_alMenu[i2 + 6].ToString());
                                                                    l_i_Position = l_i_Position < 0 ? l_sbo_MenuItem_Level2.SubMenus.Count : l_i_Position;
                                                                }
                                                                callaza_l_sMenuTxt = this.CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[i2 + 2].ToString(), callaza_l_alMenu[i2 + 3].ToString(), callaza_l_alMenu[i2 + 9].ToString());
                                                                if (callaza_l_alMenu[i2 + 1].ToString() == "POPUP")
                                                                {
                                                                    l_sbo_MenuItem_Level3 = l_sbo_MenuItem_Level2.SubMenus.Add(callaza_l_alMenu[i2 + 2].ToString(),
                                                                        callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_POPUP, l_i_Position);
                                                                }
                                                                else
                                                                {
                                                                    l_sbo_MenuItem_Level3 = l_sbo_MenuItem_Level2.SubMenus.Add(callaza_l_alMenu[i2 + 2].ToString(),
                                                                        callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_STRING, l_i_Position);
                                                                }

                                                                //nastavenie ikony menu.
                                                                this.CALLAZA_m_SetMenuItemImage(l_sbo_MenuItem_Level3, callaza_l_alMenu, i2);
                                                            }
                                                            else
                                                            {
                                                                l_sbo_MenuItem_Level3 = l_sbo_MenuItem_Level2.SubMenus.Item(callaza_l_alMenu[i2 + 2].ToString());
                                                            }
                                                        }
                                                    }
                                                    // With the level 3 pointer set, the level 3 entry is
                                                    // created as the level 4 pointer if it has the
                                                    // namespace prefix. Otherwise it is looked up.
                                                    if (callaza_l_alMenu[i3 + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                    {
                                                        if (callaza_l_alMenu[i3 + 6].ToString() == "")
                                                        {
                                                            l_i_Position = l_sbo_MenuItem_Level3.SubMenus.Count;
                                                        }
                                                        else
                                                        {
                                                            l_i_Position = CALLAZA_m_GetMenuItemPosition(l_sbo_MenuItem_Level3, callaza_l_alMenu[i3 + 6].ToString());
                                                            l_i_Position = l_i_Position < 0 ? l_sbo_MenuItem_Level3.SubMenus.Count : l_i_Position;
                                                        }
                                                        callaza_l_sMenuTxt = this.CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[i3 + 2].ToString(), callaza_l_alMenu[i3 + 3].ToString(), callaza_l_alMenu[i3 + 9].ToString());
                                                        if (callaza_l_alMenu[i3 + 1].ToString() == "POPUP")
                                                        {
                                                            l_sbo_MenuItem_Level4 = l_sbo_MenuItem_Level3.SubMenus.Add(callaza_l_alMenu[i3 + 2].ToString(),
                                                                callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_POPUP, l_i_Position);
                                                        }
                                                        else
                                                        {
                                                            l_sbo_MenuItem_Level4 = l_sbo_MenuItem_Level3.SubMenus.Add(callaza_l_alMenu[i3 + 2].ToString(),
                                                                callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_STRING, l_i_Position);
                                                        }

                                                        //nastavenie ikony menu.
                                                        this.CALLAZA_m_SetMenuItemImage(l_sbo_MenuItem_Level4, callaza_l_alMenu, i3);
                                                    }
                                                    else
                                                    {
                                                        // The existing item becomes the level 4 pointer.
                                                        l_sbo_MenuItem_Level4 = l_sbo_MenuItem_Level3.SubMenus.Item(callaza_l_alMenu[i3 + 2].ToString());
                                                    }
                                                }
                                            }
                                            // The entry itself is added under the level 4 pointer
                                            // with the usual position rule.
                                            if (callaza_l_alMenu[i_Level + 6].ToString() == "")
                                            {
                                                l_i_Position = l_sbo_MenuItem_Level4.SubMenus.Count;
                                            }
                                            else
                                            {
                                                l_i_Position = CALLAZA_m_GetMenuItemPosition(l_sbo_MenuItem_Level4, callaza_l_alMenu[i_Level + 6].ToString());
                                                l_i_Position = l_i_Position < 0 ? l_sbo_MenuItem_Level4.SubMenus.Count : l_i_Position;
                                            }
                                            callaza_l_sMenuTxt = this.CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[i_Level + 2].ToString(), callaza_l_alMenu[i_Level + 3].ToString(), callaza_l_alMenu[i_Level + 9].ToString());
                                            if (callaza_l_alMenu[i_Level + 1].ToString() == "POPUP")
                                            {
                                                l_sbo_MenuItem_Level5 = l_sbo_MenuItem_Level4.SubMenus.Add(callaza_l_alMenu[i_Level + 2].ToString(),
                                                    callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_POPUP, l_i_Position);
                                            }
                                            else
                                            {
                                                l_sbo_MenuItem_Level5 = l_sbo_MenuItem_Level4.SubMenus.Add(callaza_l_alMenu[i_Level + 2].ToString(),
                                                    callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_STRING, l_i_Position);
                                            }

                                            //nastavenie ikony menu.
                                            this.CALLAZA_m_SetMenuItemImage(l_sbo_MenuItem_Level5, callaza_l_alMenu, i_Level);
                                        }
                                        else
                                        {
                                            // An entry of another module at level 4 is looked up
                                            // and becomes the level 5 pointer.
                                            l_sbo_MenuItem_Level5 = l_sbo_MenuItem_Level4.SubMenus.Item(callaza_l_alMenu[i_Level + 2].ToString());
                                        }
                                        break;
                                    // Level 5 can rebuild up to three ancestors: levels 4, 3 and 2
                                    // in that nesting, each only when its pointer is null.
                                    case "5":
                                        // A skipped level 5 entry clears only the level 6 pointer
                                        // and the deepest one.
                                        if (!callaza_i_alInfoUpgrade.Contains(l_info))
                                        {
                                            l_sbo_MenuItemNiz = null;
                                            l_sbo_MenuItem_Level6 = null;
                                            continue;
                                        }
                                        // Entry creation needs the prefix and add-on code, as at
                                        // the levels above.
                                        if (callaza_l_alMenu[i_Level + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
                                        {
                                            // Rebuilding starts only when the level 5 pointer was
                                            // cleared by a skipped ancestor.
                                            if (l_sbo_MenuItem_Level5 == null)
                                            {
                                                if (desLevel.ContainsKey(i_Level))
                                                {
                                                    callaza_l_sLev = desLevel[i_Level].ToString();
                                                    // The key for the level 4 parent is built from this
                                                    // entry's reference part, level digit 4 and the
                                                    // padded 1.
                                                    callaza_l_sLev = callaza_l_sLev.Substring(s + 1, s) + "4" + CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, s);
                                                    i4 = int.Parse((deXref[callaza_l_sLev]).ToString());
                                                    if (l_sbo_MenuItem_Level4 == null)
                                                    {
                                                        if (desLevel.ContainsKey(i4))
                                                        {
                                                            callaza_l_sLev = desLevel[i4].ToString();
                                                            callaza_l_sLev = callaza_l_sLev.Substring(s + 1, s) + "3" + CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, s);
                                                            i3 = int.Parse((deXref[callaza_l_sLev]).ToString());
                                                            // The same step is repeated one level up for the
                                                            // level 3 pointer, using the key of the level 4
                                                            // entry just found.
                                                            if (l_sbo_MenuItem_Level3 == null)
                                                            {
                                                                if (desLevel.ContainsKey(i3))
                                                                {
                                                                    callaza_l_sLev = desLevel[i3].ToString();
                                                                    callaza_l_sLev = callaza_l_sLev.Substring(s + 1, s) + "2" + CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, s);
                                                                    i2 = int.Parse((deXref[callaza_l_sLev]).ToString());
                                                                    if (callaza_l_alMenu[i2 + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                                    {
                                                                        if (callaza_l_alMenu[i2 + 6].ToString() == "")
                                                                        {
                                                                            l_i_Position = l_sbo_MenuItem_Level2.SubMenus.Count;
                                                                        }
                                                                        else
                                                                        {
                                                                            l_i_Position = CALLAZA_m_GetMenuItemPosition(l_sbo_MenuItem_Level2, callaza_l_alMenu[i2 + 6].ToString());
                                                                            l_i_Position = l_i_Position < 0 ? l_sbo_MenuItem_Level2.SubMenus.Count : l_i_Position;
                                                                        }
                                                                        callaza_l_sMenuTxt = this.CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[i2 + 2].ToString(), callaza_l_alMenu[i2 + 3].ToString(), callaza_l_alMenu[i2 + 9].ToString());
                                                                        if (callaza_l_alMenu[i2 + 1].ToString() == "POPUP")
                                                                        {
                                                                            l_sbo_MenuItem_Level3 = l_sbo_MenuItem_Level2.SubMenus.Add(callaza_l_alMenu[i2 + 2].ToString(),
                                                                                callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_POPUP, l_i_Position);
                                                                        }
                                                                        else
                                                                        {
                                                                            l_sbo_MenuItem_Level3 = l_sbo_MenuItem_Level2.SubMenus.Add(callaza_l_alMenu[i2 + 2].ToString(),
                                                                                callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_STRING, l_i_Position);
                                                                        }

                                                                        //nastavenie ikony menu.
                                                                        this.CALLAZA_m_SetMenuItemImage(l_sbo_MenuItem_Level3, callaza_l_alMenu, i2);
                                                                    }
                                                                    else
                                                                    {
                                                                        l_sbo_MenuItem_Level3 = l_sbo_MenuItem_Level2.SubMenus.Item(callaza_l_alMenu[i2 + 2].ToString());
                                                                    }
                                                                }
                                                            }
                                                            // The level 3 parent entry becomes the level 4
                                                            // pointer once the level 3 pointer exists.
                                                            if (callaza_l_alMenu[i3 + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                            {
                                                                if (callaza_l_alMenu[i3 + 6].ToString() == "")
                                                                {
                                                                    l_i_Position = l_sbo_MenuItem_Level3.SubMenus.Count;
                                                                }
                                                                else
                                                                {
                                                                    l_i_Position = CALLAZA_m_GetMenuItemPosition(l_sbo_MenuItem_Level3, callaza_l_alMenu[i3 + 6].ToString());
                                                                    l_i_Position = l_i_Position < 0 ? l_sbo_MenuItem_Level3.SubMenus.Count : l_i_Position;
                                                                }
                                                                callaza_l_sMenuTxt = this.CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[i3 + 2].ToString(), callaza_l_alMenu[i3 + 3].ToString(), callaza_l_alMenu[i3 + 9].ToString());
                                                                if (callaza_l_alMenu[i3 + 1].ToString() == "POPUP")
                                                                {
                                                                    l_sbo_MenuItem_Level4 = l_sbo_MenuItem_Level3.SubMenus.Add(callaza_l_alMenu[i3 + 2].ToString(),
                                                                        callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_POPUP, l_i_Position);
                                                                }
                                                                else
                                                                {
                                                                    l_sbo_MenuItem_Level4 = l_sbo_MenuItem_Level3.SubMenus.Add(callaza_l_alMenu[i3 + 2].ToString(),
                                                                        callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_STRING, l_i_Position);
                                                                }

                                                                //nastavenie ikony menu.
                                                                this.CALLAZA_m_SetMenuItemImage(l_sbo_MenuItem_Level4, callaza_l_alMenu, i3);
                                                            }
                                                            else
                                                            {
                                                                l_sbo_MenuItem_Level4 = l_sbo_MenuItem_Level3.SubMenus.Item(callaza_l_alMenu[i3 + 2].ToString());
                                                            }
                                                        }
                                                    }
                                                    // The level 4 parent entry becomes the level 5
                                                    // pointer, created or looked up by the same prefix
                                                    // test.
                                                    if (callaza_l_alMenu[i4 + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                    {
                                                        if (callaza_l_alMenu[i4 + 6].ToString() == "")
                                                        {
                                                            l_i_Position = l_sbo_MenuItem_Level4.SubMenus.Count;
                                                        }
                                                        else
                                                        {
                                                            l_i_Position = CALLAZA_m_GetMenuItemPosition(l_sbo_MenuItem_Level4, callaza_l_alMenu[i4 + 6].ToString());
                                                            l_i_Position = l_i_Position < 0 ? l_sbo_MenuItem_Level4.SubMenus.Count : l_i_Position;
                                                        }
                                                        callaza_l_sMenuTxt = this.CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[i4 + 2].ToString(), callaza_l_alMenu[i4 + 3].ToString(), callaza_l_alMenu[i4 + 9].ToString());
                                                        if (callaza_l_alMenu[i4 + 1].ToString() == "POPUP")
                                                        {
                                                            l_sbo_MenuItem_Level5 = l_sbo_MenuItem_Level4.SubMenus.Add(callaza_l_alMenu[i4 + 2].ToString(),
                                                                callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_POPUP, l_i_Position);
                                                        }
                                                        else
                                                        {
                                                            l_sbo_MenuItem_Level5 = l_sbo_MenuItem_Level4.SubMenus.Add(callaza_l_alMenu[i4 + 2].ToString(),
                                                                callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_STRING, l_i_Position);
                                                        }

                                                        //nastavenie ikony menu.
                                                        this.CALLAZA_m_SetMenuItemImage(l_sbo_MenuItem_Level5, callaza_l_alMenu, i4);
                                                    }
                                                    else
                                                    {
                                                        l_sbo_MenuItem_Level5 = l_sbo_MenuItem_Level4.SubMenus.Item(callaza_l_alMenu[i4 + 2].ToString());
                                                    }
                                                }
                                            }
                                            // The level 5 entry is finally added under the level 5
                                            // pointer.
                                            if (callaza_l_alMenu[i_Level + 6].ToString() == "")
                                            {
                                                l_i_Position = l_sbo_MenuItem_Level5.SubMenus.Count;
                                            }
                                            else
                                            {
                                                l_i_Position = CALLAZA_m_GetMenuItemPosition(l_sbo_MenuItem_Level5, callaza_l_alMenu[i_Level + 6].ToString());
                                                l_i_Position = l_i_Position < 0 ? l_sbo_MenuItem_Level5.SubMenus.Count : l_i_Position;
                                            }
                                            callaza_l_sMenuTxt = this.CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[i_Level + 2].ToString(), callaza_l_alMenu[i_Level + 3].ToString(), callaza_l_alMenu[i_Level + 9].ToString());
                                            if (callaza_l_alMenu[i_Level + 1].ToString() == "POPUP")
                                            {
                                                l_sbo_MenuItem_Level6 = l_sbo_MenuItem_Level5.SubMenus.Add(callaza_l_alMenu[i_Level + 2].ToString(),
                                                    callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_POPUP, l_i_Position);
                                            }
                                            else
                                            {
                                                l_sbo_MenuItem_Level6 = l_sbo_MenuItem_Level5.SubMenus.Add(callaza_l_alMenu[i_Level + 2].ToString(),
                                                    callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_STRING, l_i_Position);
                                            }

                                            //nastavenie ikony menu.
                                            this.CALLAZA_m_SetMenuItemImage(l_sbo_MenuItem_Level6, callaza_l_alMenu, i_Level);
                                        }
                                        else
                                        {
                                            // An entry of another module at level 5 becomes the
                                            // level 6 pointer by lookup.
                                            l_sbo_MenuItem_Level6 = l_sbo_MenuItem_Level5.SubMenus.Item(callaza_l_alMenu[i_Level + 2].ToString());
                                        }
                                        break;
                                    // Level 6 can rebuild up to four ancestors, from level 5 down
                                    // to level 2.
                                    case "6":
                                        // Unlike levels 2 to 5, level 6 does not test the entry's
                                        // own UID prefix, so every Upgrade entry at this level is
                                        // added and none is only looked up.
                                        if (!callaza_i_alInfoUpgrade.Contains(l_info))
                                        {
                                            l_sbo_MenuItemNiz = null;
                                            continue;
                                        }
                                        // Level 6 rebuilds its whole chain of ancestors from level
                                        // 5 down to level 2, using the same key scheme, but only
                                        // for the pointers that are null.
                                        if (l_sbo_MenuItem_Level6 == null)
                                        {
                                            // The entry's key gives the reference part that leads
                                            // to its level 5 parent.
                                            if (desLevel.ContainsKey(i_Level))
                                            {
                                                callaza_l_sLev = desLevel[i_Level].ToString();
                                                // The key for the level 5 parent is built from the
                                                // reference part, level digit 5 and the padded 1.
                                                callaza_l_sLev = callaza_l_sLev.Substring(s + 1, s) + "5" + CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, s);
                                                i5 = int.Parse((deXref[callaza_l_sLev]).ToString());
                                                // Each deeper rebuild runs only for a pointer that
                                                // is still null, so pointers set by entries earlier
                                                // in the block are kept.
                                                if (l_sbo_MenuItem_Level5 == null)
                                                {
                                                    if (desLevel.ContainsKey(i5))
                                                    {
                                                        callaza_l_sLev = desLevel[i5].ToString();
                                                        callaza_l_sLev = callaza_l_sLev.Substring(s + 1, s) + "4" + CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, s);
                                                        i4 = int.Parse((deXref[callaza_l_sLev]).ToString());
                                                        if (l_sbo_MenuItem_Level4 == null)
                                                        {
                                                            if (desLevel.ContainsKey(i4))
                                                            {
                                                                callaza_l_sLev = desLevel[i4].ToString();
                                                                callaza_l_sLev = callaza_l_sLev.Substring(s + 1, s) + "3" + CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, s);
                                                                i3 = int.Parse((deXref[callaza_l_sLev]).ToString());
                                                                if (l_sbo_MenuItem_Level3 == null)
                                                                {
                                                                    if (desLevel.ContainsKey(i3))
                                                                    {
                                                                        callaza_l_sLev = desLevel[i3].ToString();
                                                                        callaza_l_sLev = callaza_l_sLev.Substring(s + 1, s) + "2" + CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, s);
                                                                        i2 = int.Parse((deXref[callaza_l_sLev]).ToString());
                                                                        // The innermost step rebuilds the level 3 pointer
                                                                        // from the level 2 parent entry under the level 2
                                                                        // pointer.
                                                                        if (callaza_l_alMenu[i2 + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                                        {
                                                                            if (callaza_l_alMenu[i2 + 6].ToString() == "")
                                                                            {
                                                                                l_i_Position = l_sbo_MenuItem_Level2.SubMenus.Count;
                                                                            }
                                                                            else
                                                                            {
                                                                                l_i_Position = CALLAZA_m_GetMenuItemPosition(l_sbo_MenuItem_Level2, callaza_l_alMenu[i2 + 6].ToString());
                                                                                l_i_Position = l_i_Position < 0 ? l_sbo_MenuItem_Level2.SubMenus.Count : l_i_Position;
                                                                            }
                                                                            callaza_l_sMenuTxt = this.CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[i2 + 2].ToString(), callaza_l_alMenu[i2 + 3].ToString(), callaza_l_alMenu[i2 + 9].ToString());
                                                                            if (callaza_l_alMenu[i2 + 1].ToString() == "POPUP")
                                                                            {
                                                                                l_sbo_MenuItem_Level3 = l_sbo_MenuItem_Level2.SubMenus.Add(callaza_l_alMenu[i2 + 2].ToString(),
                                                                                    callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_POPUP, l_i_Position);
                                                                            }
                                                                            else
                                                                            {
                                                                                l_sbo_MenuItem_Level3 = l_sbo_MenuItem_Level2.SubMenus.Add(callaza_l_alMenu[i2 + 2].ToString(),
                                                                                    callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_STRING, l_i_Position);
                                                                            }

                                                                            //nastavenie ikony menu.
                                                                            this.CALLAZA_m_SetMenuItemImage(l_sbo_MenuItem_Level3, callaza_l_alMenu, i2);
                                                                        }
                                                                        else
                                                                        {
                                                                            l_sbo_MenuItem_Level3 = l_sbo_MenuItem_Level2.SubMenus.Item(callaza_l_alMenu[i2 + 2].ToString());
                                                                        }
                                                                    }
                                                                }
                                                                if (callaza_l_alMenu[i3 + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                                {
                                                                    if (callaza_l_alMenu[i3 + 6].ToString() == "")
                                                                    {
                                                                        l_i_Position = l_sbo_MenuItem_Level3.SubMenus.Count;
                                                                    }
                                                                    else
                                                                    {
                                                                        l_i_Position = CALLAZA_m_GetMenuItemPosition(l_sbo_MenuItem_Level3, callaza_l_alMenu[i3 + 6].ToString());
                                                                        l_i_Position = l_i_Position < 0 ? l_sbo_MenuItem_Level3.SubMenus.Count : l_i_Position;
                                                                    }
                                                                    callaza_l_sMenuTxt = this.CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[i3 + 2].ToString(), callaza_l_alMenu[i3 + 3].ToString(), callaza_l_alMenu[i3 + 9].ToString());
                                                                    if (callaza_l_alMenu[i3 + 1].ToString() == "POPUP")
                                                                    {
                                                                        l_sbo_MenuItem_Level4 = l_sbo_MenuItem_Level3.SubMenus.Add(callaza_l_alMenu[i3 + 2].ToString(),
                                                                            callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_POPUP, l_i_Position);
                                                                    }
                                                                    else
                                                                    {
                                                                        l_sbo_MenuItem_Level4 = l_sbo_MenuItem_Level3.SubMenus.Add(callaza_l_alMenu[i3 + 2].ToString(),
                                                                            callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_STRING, l_i_Position);
                                                                    }

                                                                    //nastavenie ikony menu.
                                                                    this.CALLAZA_m_SetMenuItemImage(l_sbo_MenuItem_Level4, callaza_l_alMenu, i3);
                                                                }
                                                                else
                                                                {
                                                                    l_sbo_MenuItem_Level4 = l_sbo_MenuItem_Level3.SubMenus.Item(callaza_l_alMenu[i3 + 2].ToString());
                                                                }
                                                            }
                                                        }
                                                        if (callaza_l_alMenu[i4 + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                        {
                                                            if (callaza_l_alMenu[i4 + 6].ToString() == "")
                                                            {
                                                                l_i_Position = l_sbo_MenuItem_Level4.SubMenus.Count;
                                                            }
                                                            else
                                                            {
                                                                l_i_Position = CALLAZA_m_GetMenuItemPosition(l_sbo_MenuItem_Level4, callaza_l_alMenu[i4 + 6].ToString());
                                                                l_i_Position = l_i_Position < 0 ? l_sbo_MenuItem_Level4.SubMenus.Count : l_i_Position;
                                                            }
                                                            callaza_l_sMenuTxt = this.CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[i4 + 2].ToString(), callaza_l_alMenu[i4 + 3].ToString(), callaza_l_alMenu[i4 + 9].ToString());
                                                            if (callaza_l_alMenu[i4 + 1].ToString() == "POPUP")
                                                            {
                                                                l_sbo_MenuItem_Level5 = l_sbo_MenuItem_Level4.SubMenus.Add(callaza_l_alMenu[i4 + 2].ToString(),
                                                                    callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_POPUP, l_i_Position);
                                                            }
                                                            else
                                                            {
                                                                l_sbo_MenuItem_Level5 = l_sbo_MenuItem_Level4.SubMenus.Add(callaza_l_alMenu[i4 + 2].ToString(),
                                                                    callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_STRING, l_i_Position);
                                                            }

                                                            //nastavenie ikony menu.
                                                            this.CALLAZA_m_SetMenuItemImage(l_sbo_MenuItem_Level5, callaza_l_alMenu, i4);
                                                        }
                                                        else
                                                        {
                                                            l_sbo_MenuItem_Level5 = l_sbo_MenuItem_Level4.SubMenus.Item(callaza_l_alMenu[i4 + 2].ToString());
                                                        }
                                                    }
                                                }
                                                // The level 5 parent entry becomes the level 6
                                                // pointer, created when it has the namespace prefix.
                                                if (callaza_l_alMenu[i5 + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                {
                                                    if (callaza_l_alMenu[i5 + 6].ToString() == "")
                                                    {
                                                        l_i_Position = l_sbo_MenuItem_Level5.SubMenus.Count;
                                                    }
                                                    else
                                                    {
                                                        l_i_Position = CALLAZA_m_GetMenuItemPosition(l_sbo_MenuItem_Level5, callaza_l_alMenu[i5 + 6].ToString());
                                                        l_i_Position = l_i_Position < 0 ? l_sbo_MenuItem_Level5.SubMenus.Count : l_i_Position;
                                                    }
                                                    callaza_l_sMenuTxt = this.CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[i5 + 2].ToString(), callaza_l_alMenu[i5 + 3].ToString(), callaza_l_alMenu[i5 + 9].ToString());
                                                    if (callaza_l_alMenu[i5 + 1].ToString() == "POPUP")
                                                    {
                                                        l_sbo_MenuItem_Level6 = l_sbo_MenuItem_Level5.SubMenus.Add(callaza_l_alMenu[i5 + 2].ToString(),
                                                            callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_POPUP, l_i_Position);
                                                    }
                                                    else
                                                    {
                                                        l_sbo_MenuItem_Level6 = l_sbo_MenuItem_Level5.SubMenus.Add(callaza_l_alMenu[i5 + 2].ToString(),
                                                            callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_STRING, l_i_Position);
                                                    }

                                                    //nastavenie ikony menu.
                                                    this.CALLAZA_m_SetMenuItemImage(l_sbo_MenuItem_Level6, callaza_l_alMenu, i5);
                                                }
                                                else
                                                {
                                                    // The existing item becomes the level 6 pointer.
                                                    l_sbo_MenuItem_Level6 = l_sbo_MenuItem_Level5.SubMenus.Item(callaza_l_alMenu[i5 + 2].ToString());
                                                }
                                            }
                                        }
                                        // A level 6 Upgrade entry is attached under the level 5
                                        // pointer, unlike the active branch, which attaches it
                                        // under the level 6 pointer.
                                        if (callaza_l_alMenu[i_Level + 6].ToString() == "")
                                        {
                                            // The position is counted among the children of the
                                            // level 5 pointer, where this entry is added.
                                            l_i_Position = l_sbo_MenuItem_Level5.SubMenus.Count;
                                        }
                                        else
                                        {
                                            l_i_Position = CALLAZA_m_GetMenuItemPosition(l_sbo_MenuItem_Level5, callaza_l_alMenu[i_Level + 6].ToString());
                                            l_i_Position = l_i_Position < 0 ? l_sbo_MenuItem_Level5.SubMenus.Count : l_i_Position;
                                        }
                                        callaza_l_sMenuTxt = this.CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[i_Level + 2].ToString(), callaza_l_alMenu[i_Level + 3].ToString(), callaza_l_alMenu[i_Level + 9].ToString());
                                        if (callaza_l_alMenu[i_Level + 1].ToString() == "POPUP")
                                        {
                                            l_sbo_MenuItem_Level6 = l_sbo_MenuItem_Level5.SubMenus.Add(callaza_l_alMenu[i_Level + 2].ToString(),
                                                callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_POPUP, l_i_Position);
                                        }
                                        else
                                        {
                                            l_sbo_MenuItem_Level6 = l_sbo_MenuItem_Level5.SubMenus.Add(callaza_l_alMenu[i_Level + 2].ToString(),
                                                callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_STRING, l_i_Position);
                                        }

                                        //nastavenie ikony menu.
                                        this.CALLAZA_m_SetMenuItemImage(l_sbo_MenuItem_Level6, callaza_l_alMenu, i_Level);
                                        // The Add result replaces the level 6 pointer, so a later
                                        // level 6 entry finds it not null and skips the rebuild.
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Adds the Extended and LicenceExtended entries into the existing menu. For other entries
        /// it only walks the existing items so that the parent pointers are correct for the entries
        /// that come after them. Upgrade entries are skipped.
        /// </summary>
        private void CALLAZA_m_CreateMenusExtended()
        {
            // Any failure ends the pass, and items already added stay in the client. Because the
            // flag may already be true by then, the next extended load does not run again.
            try
            {
                // Same pointer scheme as in CALLAZA_m_CreateMenus. Standard entries are only
                // looked up so that the pointers follow the existing menu.
                SAPbouiCOM.MenuItem l_sbo_MenuItem_Level2 = null;
                SAPbouiCOM.MenuItem l_sbo_MenuItem_Level3 = null;
                SAPbouiCOM.MenuItem l_sbo_MenuItem_Level4 = null;
                SAPbouiCOM.MenuItem l_sbo_MenuItem_Level5 = null;
                SAPbouiCOM.MenuItem l_sbo_MenuItem_Level6 = null;
                SAPbouiCOM.MenuItem l_sbo_MenuItemNiz = null;

                ArrayList callaza_l_alMenu = new ArrayList();
                int l_i_Position = 0;
                string callaza_l_sMenuTxt = "";

                // Recomputed for every entry here.
                bool bEnable = true;

                // The pointers keep their values between blocks, as in the standard create pass.
                foreach (System.Collections.DictionaryEntry deMenu in callaza_i_htMenus)
                {
                    callaza_l_alMenu = (ArrayList)deMenu.Value;
                    // When the add-on is not active, nothing extended is added.
                    if (base.CALLAZA_p_AddOn.CALLAZA_p_AddOnActive)
                    {
                        // Walks every entry in the block, standard and extended alike, so that the
                        // parent pointers stay in step.
                        for (int i = 0; i < callaza_l_alMenu.Count; i += 10)
                        {
                            // Unlike CALLAZA_m_CreateMenus, the info and permission are read for
                            // every entry, so a denied standard entry also skips the pointer
                            // update for its level.
                            CALLAZA.BANKA.CALLAZA_e_MenuInfo l_info = (CALLAZA.BANKA.CALLAZA_e_MenuInfo)callaza_l_alMenu[i + 4];
                            //ak access je neplatn
                            bEnable = this.CALLAZA_m_IsPermittedMenuItem(ref callaza_l_alMenu, i);

                            // Levels are compared as text. An unknown level is ignored.
                            switch (callaza_l_alMenu[i].ToString())
                            {
                                // Level 1 does not look at the info group. Its item is created
                                // when missing or looked up when present, and the extended flag is
                                // not set at this level.
                                case "1":
                                    if (bEnable == false) continue;

                                    //MAIN MENU modulu ak je ten v menu ine je uz vytvoren a len mu nastavm pointer
                                    if (callaza_l_alMenu[i + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
                                    {
                                        // An own level 1 item is created only when it is missing,
                                        // so an existing standard menu is reused.
                                        if (!callaza_i_sboModuleMenuItem.SubMenus.Exists(callaza_l_alMenu[i + 2].ToString()))
                                        {
                                            if (callaza_l_alMenu[i + 6].ToString() == "")
                                            {
                                                l_i_Position = callaza_i_sboModuleMenuItem.SubMenus.Count;
                                            }
                                            else
                                            {
                                                l_i_Position = CALLAZA_m_GetMenuItemPosition(callaza_i_sboModuleMenuItem, callaza_l_alMenu[i + 6].ToString());
                                                l_i_Position = l_i_Position < 0 ? callaza_i_sboModuleMenuItem.SubMenus.Count : l_i_Position;
                                            }
                                            callaza_l_sMenuTxt = this.CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[i + 2].ToString(), callaza_l_alMenu[i + 3].ToString(), callaza_l_alMenu[i + 9].ToString());
                                            if (callaza_l_alMenu[i + 1].ToString() == "POPUP")
                                            {
                                                l_sbo_MenuItem_Level2 = callaza_i_sboModuleMenuItem.SubMenus.Add(callaza_l_alMenu[i + 2].ToString(),
                                                    callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_POPUP, l_i_Position);
                                            }
                                            else
                                            {
                                                l_sbo_MenuItem_Level2 = callaza_i_sboModuleMenuItem.SubMenus.Add(callaza_l_alMenu[i + 2].ToString(),
                                                    callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_STRING, l_i_Position);
                                            }

                                            //nastavenie ikony menu.
                                            this.CALLAZA_m_SetMenuItemImage(l_sbo_MenuItem_Level2, callaza_l_alMenu, i);

                                        }
                                        //MAIN MENU modulu ak je ten v menu ine je uz vytvoren a len mu nastavm pointer
                                        else
                                        {
                                            // The already existing own item becomes the level 2
                                            // pointer.
                                            l_sbo_MenuItem_Level2 = callaza_i_sboModuleMenuItem.SubMenus.Item(callaza_l_alMenu[i + 2].ToString());
                                        }
                                    }
                                    //MAIN MENU modulu ak je ten v menu ine je uz vytvoren a len mu nastavm pointer
                                    else
                                    {
                                        // An item of another module has to be in the client,
                                        // because Item throws otherwise.
                                        l_sbo_MenuItem_Level2 = callaza_i_sboModuleMenuItem.SubMenus.Item(callaza_l_alMenu[i + 2].ToString());
                                    }
                                    // Leaves the switch, and the for loop goes on with the next
                                    // entry.
                                    break;
                                // From level 2 down, extended entries are created when missing,
                                // standard entries are looked up, and Upgrade entries are skipped.
                                case "2":
                                    if (bEnable == false) continue;

                                    //ak je male menu(prima child modulu) vlastn CALLAZA
                                    if (callaza_i_alInfoExtended.Contains(l_info))
                                    {
                                        // The flag is set as soon as any extended entry is
                                        // processed, even when the item already existed. This is
                                        // what CALLAZA_m_ExistMenusExtended reports.
                                        CALLAZA_p_MenuUserExtended = true;
                                        // Exists keeps a second pass from adding the same UID
                                        // twice.
                                        if (!l_sbo_MenuItem_Level2.SubMenus.Exists(callaza_l_alMenu[i + 2].ToString()))
                                        {
                                            if (callaza_l_alMenu[i + 6].ToString() == "")
                                            {
                                                l_i_Position = l_sbo_MenuItem_Level2.SubMenus.Count;
                                            }
                                            else
                                            {
                                                l_i_Position = CALLAZA_m_GetMenuItemPosition(l_sbo_MenuItem_Level2, callaza_l_alMenu[i + 6].ToString());
                                                l_i_Position = l_i_Position < 0 ? l_sbo_MenuItem_Level2.SubMenus.Count : l_i_Position;
                                            }
                                            callaza_l_sMenuTxt = this.CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[i + 2].ToString(), callaza_l_alMenu[i + 3].ToString(), callaza_l_alMenu[i + 9].ToString());
                                            if (callaza_l_alMenu[i + 1].ToString() == "POPUP")
                                            {
                                                l_sbo_MenuItem_Level3 = l_sbo_MenuItem_Level2.SubMenus.Add(callaza_l_alMenu[i + 2].ToString(),
                                                    callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_POPUP, l_i_Position);
                                            }
                                            else
                                            {
                                                l_sbo_MenuItem_Level3 = l_sbo_MenuItem_Level2.SubMenus.Add(callaza_l_alMenu[i + 2].ToString(),
                                                    callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_STRING, l_i_Position);
                                            }

                                            //nastavenie ikony menu.
                                            this.CALLAZA_m_SetMenuItemImage(l_sbo_MenuItem_Level3, callaza_l_alMenu, i);
                                            continue;
                                        }
                                        //ak je iadne male menu vlastn CALLAZA
                                        else
                                        {
                                            // An extended item that already exists is reused as
                                            // the pointer for its children.
                                            l_sbo_MenuItem_Level3 = l_sbo_MenuItem_Level2.SubMenus.Item(callaza_l_alMenu[i + 2].ToString());
                                            continue;
                                        }
                                    }
                                    //ak je iadne male menu vlastn CALLAZA
                                    else
                                    {
                                        // Upgrade entries are not touched here, so the level
                                        // pointer keeps its previous value.
                                        if (callaza_i_alInfoUpgrade.Contains(l_info))
                                        {
                                            continue;
                                        }
                                        // A standard entry must already be present in the client,
                                        // because Item throws for a UID that does not exist.
                                        l_sbo_MenuItem_Level3 = l_sbo_MenuItem_Level2.SubMenus.Item(callaza_l_alMenu[i + 2].ToString());
                                        // The looked-up item becomes the level 3 pointer for the
                                        // entries after it.
                                        continue;
                                    }

                                // Level 3 uses the same three-way rule under the level 3 pointer.
                                case "3":
                                    if (bEnable == false) continue;

                                    //ak je level 4 vlastn CALLAZA
                                    if (callaza_i_alInfoExtended.Contains(l_info))
                                    {
                                        CALLAZA_p_MenuUserExtended = true;
                                        // Extended entries at level 3 are added as children of the
                                        // level 3 pointer.
                                        if (!l_sbo_MenuItem_Level3.SubMenus.Exists(callaza_l_alMenu[i + 2].ToString()))
                                        {
                                            if (callaza_l_alMenu[i + 6].ToString() == "")
                                            {
                                                l_i_Position = l_sbo_MenuItem_Level3.SubMenus.Count;
                                            }
                                            else
                                            {
                                                l_i_Position = CALLAZA_m_GetMenuItemPosition(l_sbo_MenuItem_Level3, callaza_l_alMenu[i + 6].ToString());
                                                l_i_Position = l_i_Position < 0 ? l_sbo_MenuItem_Level3.SubMenus.Count : l_i_Position;
                                            }
                                            callaza_l_sMenuTxt = this.CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[i + 2].ToString(), callaza_l_alMenu[i + 3].ToString(), callaza_l_alMenu[i + 9].ToString());
                                            if (callaza_l_alMenu[i + 1].ToString() == "POPUP")
                                            {
                                                l_sbo_MenuItem_Level4 = l_sbo_MenuItem_Level3.SubMenus.Add(callaza_l_alMenu[i + 2].ToString(),
                                                    callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_POPUP, l_i_Position);
                                            }
                                            else
                                            {
                                                l_sbo_MenuItem_Level4 = l_sbo_MenuItem_Level3.SubMenus.Add(callaza_l_alMenu[i + 2].ToString(),
                                                    callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_STRING, l_i_Position);
                                            }

                                            //nastavenie ikony menu.
                                            this.CALLAZA_m_SetMenuItemImage(l_sbo_MenuItem_Level4, callaza_l_alMenu, i);
                                            continue;
                                        }
                                        //ak low je vlastn CALLAZA
                                        else
                                        {
                                            // Reuses an existing extended item as the level 4
                                            // pointer.
                                            l_sbo_MenuItem_Level4 = l_sbo_MenuItem_Level3.SubMenus.Item(callaza_l_alMenu[i + 2].ToString());
                                            continue;
                                        }
                                    }
                                    //ak low je vlastn CALLAZA
                                    else
                                    {
                                        if (callaza_i_alInfoUpgrade.Contains(l_info))
                                        {
                                            continue;
                                        }
                                        // A standard level 3 entry has to be present already, or
                                        // Item throws.
                                        l_sbo_MenuItem_Level4 = l_sbo_MenuItem_Level3.SubMenus.Item(callaza_l_alMenu[i + 2].ToString());
                                        continue;
                                    }

                                // Level 4 follows the same rule and sets the level 5 pointer.
                                case "4":
                                    if (bEnable == false) continue;

                                    //ak je level 5 vlastn CALLAZA
                                    if (callaza_i_alInfoExtended.Contains(l_info))
                                    {
                                        CALLAZA_p_MenuUserExtended = true;
                                        if (!l_sbo_MenuItem_Level4.SubMenus.Exists(callaza_l_alMenu[i + 2].ToString()))
                                        {
                                            if (callaza_l_alMenu[i + 6].ToString() == "")
                                            {
                                                l_i_Position = l_sbo_MenuItem_Level4.SubMenus.Count;
                                            }
                                            else
                                            {
                                                l_i_Position = CALLAZA_m_GetMenuItemPosition(l_sbo_MenuItem_Level4, callaza_l_alMenu[i + 6].ToString());
                                                l_i_Position = l_i_Position < 0 ? l_sbo_MenuItem_Level4.SubMenus.Count : l_i_Position;
                                            }
                                            callaza_l_sMenuTxt = this.CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[i + 2].ToString(), callaza_l_alMenu[i + 3].ToString(), callaza_l_alMenu[i + 9].ToString());
                                            if (callaza_l_alMenu[i + 1].ToString() == "POPUP")
                                            {
                                                l_sbo_MenuItem_Level5 = l_sbo_MenuItem_Level4.SubMenus.Add(callaza_l_alMenu[i + 2].ToString(),
                                                    callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_POPUP, l_i_Position);
                                            }
                                            else
                                            {
                                                l_sbo_MenuItem_Level5 = l_sbo_MenuItem_Level4.SubMenus.Add(callaza_l_alMenu[i + 2].ToString(),
                                                    callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_STRING, l_i_Position);
                                            }

                                            //nastavenie ikony menu.
                                            this.CALLAZA_m_SetMenuItemImage(l_sbo_MenuItem_Level5, callaza_l_alMenu, i);
                                            continue;
                                        }
                                        //ak level4 je vlastn CALLAZA
                                        else
                                        {
                                            l_sbo_MenuItem_Level5 = l_sbo_MenuItem_Level4.SubMenus.Item(callaza_l_alMenu[i + 2].ToString());
                                            continue;
                                        }
                                    }
                                    //ak level4 je vlastn CALLAZA
                                    else
                                    {
                                        if (callaza_i_alInfoUpgrade.Contains(l_info))
                                        {
                                            continue;
                                        }
                                        // The standard level 4 item is looked up so that its
                                        // children attach to it.
                                        l_sbo_MenuItem_Level5 = l_sbo_MenuItem_Level4.SubMenus.Item(callaza_l_alMenu[i + 2].ToString());
                                        continue;
                                    }

                                // Level 5 follows the same rule and sets the level 6 pointer.
                                case "5":
                                    if (bEnable == false) continue;

                                    //ak je level 6 vlastn CALLAZA
                                    if (callaza_i_alInfoExtended.Contains(l_info))
                                    {
                                        CALLAZA_p_MenuUserExtended = true;
                                        if (!l_sbo_MenuItem_Level5.SubMenus.Exists(callaza_l_alMenu[i + 2].ToString()))
                                        {
                                            if (callaza_l_alMenu[i + 6].ToString() == "")
                                            {
                                                l_i_Position = l_sbo_MenuItem_Level5.SubMenus.Count;
                                            }
                                            else
                                            {
                                                l_i_Position = CALLAZA_m_GetMenuItemPosition(l_sbo_MenuItem_Level5, callaza_l_alMenu[i + 6].ToString());
                                                l_i_Position = l_i_Position < 0 ? l_sbo_MenuItem_Level5.SubMenus.Count : l_i_Position;
                                            }
                                            callaza_l_sMenuTxt = this.CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[i + 2].ToString(), callaza_l_alMenu[i + 3].ToString(), callaza_l_alMenu[i + 9].ToString());
                                            if (callaza_l_alMenu[i + 1].ToString() == "POPUP")
                                            {
                                                l_sbo_MenuItem_Level6 = l_sbo_MenuItem_Level5.SubMenus.Add(callaza_l_alMenu[i + 2].ToString(),
                                                    callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_POPUP, l_i_Position);
                                            }
                                            else
                                            {
                                                l_sbo_MenuItem_Level6 = l_sbo_MenuItem_Level5.SubMenus.Add(callaza_l_alMenu[i + 2].ToString(),
                                                    callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_STRING, l_i_Position);
                                            }

                                            //nastavenie ikony menu.
                                            this.CALLAZA_m_SetMenuItemImage(l_sbo_MenuItem_Level6, callaza_l_alMenu, i);
                                            continue;
                                        }
                                        //ak level5 je vlastn CALLAZA
                                        else
                                        {
                                            l_sbo_MenuItem_Level6 = l_sbo_MenuItem_Level5.SubMenus.Item(callaza_l_alMenu[i + 2].ToString());
                                            continue;
                                        }
                                    }
                                    //ak level5 je vlastn CALLAZA
                                    else
                                    {
                                        if (callaza_i_alInfoUpgrade.Contains(l_info))
                                        {
                                            continue;
                                        }
                                        // The standard level 5 item becomes the level 6 pointer.
                                        l_sbo_MenuItem_Level6 = l_sbo_MenuItem_Level5.SubMenus.Item(callaza_l_alMenu[i + 2].ToString());
                                        continue;
                                    }

                                // Level 6 creates or finds items under the level 6 pointer and
                                // does not set any deeper pointer that is read later.
                                case "6":
                                    if (bEnable == false) continue;

                                    if (callaza_i_alInfoExtended.Contains(l_info))
                                    {
                                        CALLAZA_p_MenuUserExtended = true;
                                        // The flag has already been set for this entry, even when
                                        // the item exists.
                                        if (!l_sbo_MenuItem_Level6.SubMenus.Exists(callaza_l_alMenu[i + 2].ToString()))
                                        {
                                            if (callaza_l_alMenu[i + 6].ToString() == "")
                                            {
                                                l_i_Position = l_sbo_MenuItem_Level6.SubMenus.Count;
                                            }
                                            else
                                            {
                                                l_i_Position = CALLAZA_m_GetMenuItemPosition(l_sbo_MenuItem_Level6, callaza_l_alMenu[i + 6].ToString());
                                                l_i_Position = l_i_Position < 0 ? l_sbo_MenuItem_Level6.SubMenus.Count : l_i_Position;
                                            }
                                            callaza_l_sMenuTxt = this.CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[i + 2].ToString(), callaza_l_alMenu[i + 3].ToString(), callaza_l_alMenu[i + 9].ToString());
                                            if (callaza_l_alMenu[i + 1].ToString() == "POPUP")
                                            {
                                                l_sbo_MenuItemNiz = l_sbo_MenuItem_Level6.SubMenus.Add(callaza_l_alMenu[i + 2].ToString(),
                                                    callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_POPUP, l_i_Position);
                                            }
                                            else
                                            {
                                                l_sbo_MenuItemNiz = l_sbo_MenuItem_Level6.SubMenus.Add(callaza_l_alMenu[i + 2].ToString(),
                                                    callaza_l_sMenuTxt, SAPbouiCOM.BoMenuType.mt_STRING, l_i_Position);
                                            }

                                            //nastavenie ikony menu.
                                            this.CALLAZA_m_SetMenuItemImage(l_sbo_MenuItemNiz, callaza_l_alMenu, i);
                                            continue;
                                        }
                                        //ak level6 je vlastn CALLAZA
                                        else
                                        {
                                            // An extended leaf that already exists is looked up,
                                            // and nothing further reads it.
                                            l_sbo_MenuItemNiz = l_sbo_MenuItem_Level6.SubMenus.Item(callaza_l_alMenu[i + 2].ToString());
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        if (callaza_i_alInfoUpgrade.Contains(l_info))
                                        {
                                            continue;
                                        }
                                        // Standard level 6 entries are only looked up, and the
                                        // lookup throws when the item is missing.
                                        l_sbo_MenuItemNiz = l_sbo_MenuItem_Level6.SubMenus.Item(callaza_l_alMenu[i + 2].ToString());
                                        continue;
                                    }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="callaza_a_htMenu1">menu v tvare [UIDzmenu] => [pozcia v datasete na prvku menu]</param>
        /// <param name="callaza_a_htMenu2">menu v tvare [pozcia v datasete na prvku menu] => [UIDzmenu]</param>
        /// <param name="callaza_a_alMenu">menu v tvare ArrayList</param>
        /// <param name="callaza_a_iItems">poet poloiek na jeden zznam menu</param>
        /// <param name="callaza_a_iMenuLength">3</param>
        /// <param name="callaza_a_alInfo">AddOn.callaza_i_alInfoUpgrade alebo AddOn.callaza_i_alInfoExtended</param>
        /// <returns></returns>
        private bool CALLAZA_m_GetMenuStructure(ref Hashtable callaza_a_htMenu1, ref Hashtable callaza_a_htMenu2, ArrayList callaza_a_alMenu, int callaza_a_iItems, int callaza_a_iMenuLength, ArrayList callaza_a_alInfo)
        {
            // Two passes. The first gives every entry a key and records whether any entry is in
            // the given info group, and the second builds the inverse table.
            bool callaza_l_bNeededCreateMenu = false;
            // Both tables are cleared first, so they hold only this block's entries.
            callaza_a_htMenu1.Clear();
            callaza_a_htMenu2.Clear();

            // Per-level counters. Each counter numbers the entries of its level within the block,
            // starting at 1.
            int l_i_Level1 = 0, l_i_Level2 = 0, l_i_Level3 = 0, l_i_Level4 = 0, l_i_Level5 = 0, l_i_Level6 = 0;
            // l_i_Order is never changed, so every level 2 key ends in the padded 1.
            int l_i_Order = 1, l_i_Level2Reference = 0, l_i_Level3Reference = 0;
            int l_i_Level4Reference = 0, l_i_Level5Reference = 0;
            // Level of the previous entry. The reference rules below use it to tell whether the
            // walk went deeper or came back up.
            int l_i_Level = 0;

            CALLAZA.BANKA.CALLAZA_e_MenuInfo l_info;
            string callaza_l_sIndex;

            // Index 0 must exist, so an empty list throws here.
            string callaza_l_sItem = callaza_a_alMenu[0].ToString();
            // The first entry's level sets the starting state, so that a block that does not begin
            // at level 1 still gets parent references of 1.
            switch (callaza_l_sItem)
            {
                // A block that starts at level 1 needs no preset references.
                case "1":
                    l_i_Level = 0; break;
                case "2":
                    l_i_Level = 1; break;
                case "3":
                    // From level 3 on, the references for the missing ancestors are preset to 1.
                    l_i_Level2Reference = 1; l_i_Level = 2; break;
                case "4":
                    l_i_Level2Reference = 1; l_i_Level3Reference = 1; l_i_Level = 3; break;
                case "5":
                    l_i_Level2Reference = 1; l_i_Level3Reference = 1; l_i_Level4Reference = 1; l_i_Level = 4; break;
                case "6":
                    l_i_Level2Reference = 1; l_i_Level3Reference = 1; l_i_Level4Reference = 1; l_i_Level5Reference = 1; l_i_Level = 5; break;
            }
            // Reads every entry in list order. The keys therefore follow the depth-first order of
            // the file.
            for (int i_Level = 0; i_Level < callaza_a_alMenu.Count; i_Level += callaza_a_iItems)
            {
                // Slot 4 is unboxed as the enum that was stored when the file was read.
                l_info = (CALLAZA.BANKA.CALLAZA_e_MenuInfo)callaza_a_alMenu[i_Level + 4];
                // |= keeps the result true once any entry matches.
                callaza_l_bNeededCreateMenu |= callaza_a_alInfo.Contains(l_info);

                // Slot 0 gives the level as text.
                callaza_l_sItem = callaza_a_alMenu[i_Level].ToString();
                switch (callaza_l_sItem)
                {
                    case "1":
                        // Level 1 has no reference part of its own.
                        l_i_Level = 1;
                        l_i_Level1++;
                        // Level 1 keys always end in the padded value 1.
                        callaza_l_sIndex = CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(l_i_Level1, callaza_a_iMenuLength) + "1" + CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_a_iMenuLength);
                        // Keys do not repeat within a block. Each level has its own counter, and
                        // the level digit keeps the levels apart, so Add does not throw here.
                        callaza_a_htMenu1.Add(callaza_l_sIndex, i_Level);
                        break;

                    case "2":
                        // When this entry comes after a deeper level, the level 2 reference is
                        // incremented. Otherwise it is set to the number this entry gets below,
                        // so the level 3 entries after it refer to it and not to an earlier
                        // level 2 entry.
                        if (l_i_Level > 2)
                        {
                            // Coming back up from a deeper level, the reference moves on by one.
                            l_i_Level2Reference++;
                        }
                        else
                        {
                            // Example: after a level 1 entry, the first level 2 entry sets the
                            // reference to 0 + 1 = 1.
                            l_i_Level2Reference = l_i_Level2 + 1;
                        }
                        l_i_Level = 2;
                        l_i_Level2++;
                        // Level 2 keys end in the padded l_i_Order (1). This is the suffix that
                        // the lookups in CALLAZA_m_CreateMenus append.
                        callaza_l_sIndex = CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(l_i_Level2, callaza_a_iMenuLength) + "2" + CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(l_i_Order, callaza_a_iMenuLength);
                        callaza_a_htMenu1.Add(callaza_l_sIndex, i_Level);
                        break;

                    case "3":
                        // After a level 1, 2 or 3 entry the level 2 reference is copied. After a
                        // deeper entry, the level 3 reference is incremented instead.
                        if (l_i_Level <= 3)
                        {
                            l_i_Level3Reference = l_i_Level2Reference;
                        }
                        else
                        {
                            l_i_Level3Reference++;
                        }
                        l_i_Level = 3;
                        l_i_Level3++;
                        // Example, writing pad(n) for the padded number: the entries L1, L2, L3,
                        // L3, L2, L3 get the keys pad(1)1pad(1), pad(1)2pad(1), pad(1)3pad(1),
                        // pad(2)3pad(1), pad(2)2pad(1) and pad(3)3pad(2). The last level 3 entry's
                        // reference part pad(2) then leads to pad(2)2pad(1), the second level 2
                        // entry.
                        callaza_l_sIndex = CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(l_i_Level3, callaza_a_iMenuLength) + "3" + CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(l_i_Level2Reference, callaza_a_iMenuLength);
                        callaza_a_htMenu1.Add(callaza_l_sIndex, i_Level);
                        break;

                    case "4":
                        // After an entry at level 4 or above in the tree, the level 3 reference is
                        // copied. After a deeper entry, the level 4 reference is incremented.
                        if (l_i_Level <= 4)
                        {
                            l_i_Level4Reference = l_i_Level3Reference;
                        }
                        else
                        {
                            l_i_Level4Reference++;
                        }
                        l_i_Level = 4;
                        l_i_Level4++;
                        // The level 4 key ends with the level 3 reference, not with the level 4
                        // reference set just before.
                        callaza_l_sIndex = CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(l_i_Level4, callaza_a_iMenuLength) + "4" + CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(l_i_Level3Reference, callaza_a_iMenuLength);
                        callaza_a_htMenu1.Add(callaza_l_sIndex, i_Level);
                        break;

                    case "5":
                        // Same copy-or-increment rule for the level 5 reference.
                        if (l_i_Level <= 5)
                        {
                            l_i_Level5Reference = l_i_Level4Reference;
                        }
                        else
                        {
                            l_i_Level5Reference++;
                        }
                        l_i_Level = 5;
                        l_i_Level5++;
                        // The level 5 key ends with the level 4 reference.
                        callaza_l_sIndex = CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(l_i_Level5, callaza_a_iMenuLength) + "5" + CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(l_i_Level4Reference, callaza_a_iMenuLength);
                        callaza_a_htMenu1.Add(callaza_l_sIndex, i_Level);
                        break;

                    case "6":
                        // Level 6 has no reference update of its own and uses the level 5
                        // reference as it stands.
                        l_i_Level = 6;
                        l_i_Level6++;
                        // The level 6 key ends with the level 5 reference.
                        callaza_l_sIndex = CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(l_i_Level6, callaza_a_iMenuLength) + "6" + CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(l_i_Level5Reference, callaza_a_iMenuLength);
                        callaza_a_htMenu1.Add(callaza_l_sIndex, i_Level);
                        break;
                }
            }

            // The inverse table lets CALLAZA_m_CreateMenus go from a list index to its key. The
            // indices are unique because each entry is added once.
            foreach (object o in callaza_a_htMenu1.Keys)
            {
                callaza_l_sIndex = o.ToString();
                // The value is the boxed int index of the entry, parsed back from its text.
                int i_Index = int.Parse(callaza_a_htMenu1[callaza_l_sIndex].ToString());
                // Indices are unique within the list, so Add cannot meet a duplicate here.
                callaza_a_htMenu2.Add(i_Index, callaza_l_sIndex);
            }

            // True when at least one entry is in the group. In that case CALLAZA_m_CreateMenus
            // builds the block.
            return callaza_l_bNeededCreateMenu;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="callaza_a_sboMenuItem"></param>
        /// <param name="callaza_a_sMenuUID"></param>
        /// <returns></returns>
        private int CALLAZA_m_GetMenuItemPosition(SAPbouiCOM.MenuItem callaza_a_sboMenuItem, string callaza_a_sMenuUID)
        {
            // -1 means no match. Every caller turns it into an append at the end.
            int l_i_Position = -1;

            // Only the direct children of the given item are searched.
            SAPbouiCOM.Menus l_sbo_Menus = callaza_a_sboMenuItem.SubMenus;
            for (int i = 0; i < l_sbo_Menus.Count; i++)
            {
                // Every child is checked and the loop does not stop at a match, so with repeated
                // UIDs the last match wins.
                if (l_sbo_Menus.Item(i).UID == callaza_a_sMenuUID)
                {
                    // Returns the index after the match, so the new item goes directly after the
                    // named sibling. For example, a match at index 2 gives position 3.
                    l_i_Position = i + 1;
                }
            }

            // The result lies between 1 and Count, or is -1.
            return l_i_Position;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="callaza_a_sMenuItem"></param>
        /// <param name="callaza_a_sMenuTxt"></param>
        /// <param name="callaza_a_sDemo"></param>
        /// <returns></returns>
        private string CALLAZA_m_SetMenuItemTxt(string callaza_a_sMenuItem, string callaza_a_sMenuTxt, string callaza_a_sDemo)
        {
            // The text from the file is used as it is unless the demo suffix applies.
            string l_s_MenuTxt = callaza_a_sMenuTxt;
            // Both conditions are needed: demo mode and slot 9 equal to the exact, case-sensitive
            // text Y.
            if (CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_p_UseDemo && callaza_a_sDemo == "Y")
            {
                // The suffix is only shown to the user. The UID stays the same, so the delete and
                // exist checks are not affected.
                l_s_MenuTxt += " (demo)";
            }

            // Returns a new string and leaves the list untouched.
            return l_s_MenuTxt;
        }
        /// <summary>
        /// Metoda nastav ikonu(obrzok) k menu.
        /// </summary>
        /// <param name="callaza_a_sboMenuItem">aktulny objekt menu</param>
        /// <param name="callaza_a_alMenu">poloiek menu</param>
        /// <param name="callaza_a_iPoc">aktulny riadok zoznamu menu</param>
        private void CALLAZA_m_SetMenuItemImage(SAPbouiCOM.MenuItem callaza_a_sboMenuItem, ArrayList callaza_a_alMenu, int callaza_a_iPoc)
        {
            // Slot 5 holds the image file name. An empty name leaves the item without an image.
            if (callaza_a_alMenu[callaza_a_iPoc + 5].ToString() != "")
            {
                // The name is joined to the images directory as a plain string, so that directory
                // path needs its trailing separator for the result to be a valid path.
                string l_s_PlatneCesty = CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_ImagesDirectoryPath + callaza_a_alMenu[callaza_a_iPoc + 5].ToString();
                // A missing file is skipped without any message, and the item keeps its default
                // look.
                if (File.Exists(l_s_PlatneCesty))
                {
                    // The full path is assigned to the item's Image property.
                    callaza_a_sboMenuItem.Image = l_s_PlatneCesty;
                }
            }
        }
        /// <summary>
        /// Metoda kontroluje licenciu Add-On-u.
        /// </summary>
        /// <returns>true or false</returns>
        private bool CALLAZA_m_EnabledMenuItem()
        {
            // Starts false, so the result is true only when the add-on's status flag says so.
            bool callaza_l_bEnabledAddOn = false;
            try
            {
                // The add-on's overall status flag is the only thing checked here.
                callaza_l_bEnabledAddOn = CALLAZA_p_AddOn.CALLAZA_p_AddOnWasAllOK;

                //AddOn nema spustenu licenciu.
                if (!callaza_l_bEnabledAddOn)
                {
                    // The message text is looked up in the language resources by add-on code, form
                    // name and a fixed message key.
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgMenu(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_EnabledMenuItem_01");
                    // %par1% in the text is replaced with the main add-on's name.
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnName);
                    // Shown on every denied click. Every case of the menu handler then skips its
                    // action.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // The same flag value is returned whether or not the message was shown.
            return callaza_l_bEnabledAddOn;
        }
        /// <summary>
        /// Metoda kontroluje povolenie na pku z menu(sheck user can Access Main Menu items).
        /// </summary>
        /// <param name="callaza_a_alMenu"></param>
        /// <param name="callaza_a_iPoc"></param>
        /// <returns></returns>
        private bool CALLAZA_m_IsPermittedMenuItem(ref ArrayList callaza_a_alMenu, int callaza_a_iPoc)
        {
            // Starts as true, so outside demo mode an entry with no module name is allowed.
            // Despite its name, true here means the entry is allowed.
            bool bAccesDenied = true;
            try
            {
                // Slot 7 is the module name and slot 8 the submodule.
                string sModuleName = callaza_a_alMenu[callaza_a_iPoc + 7].ToString();
                // The demo mode setting decides which of the two rules applies.
                if (CALLAZA_DEMO.CALLAZA_p_UseDemo)
                {
                    // In demo mode only entries with no module, or with the demo flag Y, are
                    // allowed, and registration is not checked.
                    bAccesDenied = sModuleName == "" || callaza_a_alMenu[callaza_a_iPoc + 9].ToString() == "Y";
                }
                else
                {
                    // Entries without a module stay allowed.
                    if (sModuleName != "")
                    {
                        // Outside demo mode, the business object's answer for the module and
                        // submodule pair is returned as it is.
                        bAccesDenied = base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_IsRegisteredModul(sModuleName, callaza_a_alMenu[callaza_a_iPoc + 8].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // The list is passed by reference but is not changed here.
            return bAccesDenied;
        }
        /// <summary>
        /// Metoda spracuje udalosti v menu.
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="BubbleEvent"></param>
        protected override void CALLAZA_m_MenuEvent_BeforeActionTRUE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            // Runs before the client's own action. The switch only acts on this add-on's menu
            // UIDs, and any other UID goes straight to the base handler.
            try
            {
                // Each case checks the add-on status first. A failed check only shows the message,
                // and then the event continues.
                switch (pVal.MenuUID)
                {
                    // Each case first checks the add-on status and then opens one form type, with
                    // this object passed as the second argument.
                    case "CALLAZA_KB_NastaveniaS": if (!CALLAZA_m_EnabledMenuItem()) break; CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDNAS", this); break;
                    // Opens its own form type. The mode code is not changed for this entry.
                    case "CALLAZA_KB_PlatNavrh": if (!CALLAZA_m_EnabledMenuItem()) break; CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVPLN", this); break;
                    case "CALLAZA_KB_PriamaPlatba": if (!CALLAZA_m_EnabledMenuItem()) break; CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVPZP", this); break;
                    case "CALLAZA_KB_PriprPlatby": if (!CALLAZA_m_EnabledMenuItem()) break; CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVPPL", this); break;
                    case "CALLAZA_KB_PrehlPlatNavrh": if (!CALLAZA_m_EnabledMenuItem()) break; CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVPPLN", this); break;
                    // Same pattern, with no mode code.
                    case "CALLAZA_KB_Pokladna": if (!CALLAZA_m_EnabledMenuItem()) break; CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVPOKL", this); break;
                    // Same pattern, with no mode code.
                    case "CALLAZA_KB_Zapocty": if (!CALLAZA_m_EnabledMenuItem()) break; CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDZAP", this); break;
                    // callaza_i_sKodCiselnika is set before the form is created so that the shared
                    // form type can read its mode through CALLAZA_p_KodCiselnika.
                    case "CALLAZA_KB_PrecMan": if (!CALLAZA_m_EnabledMenuItem()) break; callaza_i_sKodCiselnika = "M"; CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPREC", this); break;
                    // One form type is opened in three modes, and only the code set just before
                    // CreateForm tells them apart.
                    case "CALLAZA_KB_PrecDok": if (!CALLAZA_m_EnabledMenuItem()) break; callaza_i_sKodCiselnika = "P"; CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPREC", this); break;
                    case "CALLAZA_KB_PrecDop": if (!CALLAZA_m_EnabledMenuItem()) break; callaza_i_sKodCiselnika = "D"; CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPREC", this); break;
                    // Opens its form without touching the mode code.
                    case "CALLAZA_KB_Faktor": if (!CALLAZA_m_EnabledMenuItem()) break; CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDFAKT", this); break;
                    // Loads bank accounts through the business object instead of opening a form,
                    // and leaves the mode code as it was.
                    case "CALLAZA_KB_HOBU": if (!CALLAZA_m_EnabledMenuItem()) break; CALLAZA_p_Bussiness.CALLAZA_m_LoadBankAccounts(); break;
                    // This form type uses the codes I, O and P.
                    case "CALLAZA_KB_OBUIban": if (!CALLAZA_m_EnabledMenuItem()) break; callaza_i_sKodCiselnika = "I"; CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZOBU", this); break;
                    case "CALLAZA_KB_OBUOud": if (!CALLAZA_m_EnabledMenuItem()) break; callaza_i_sKodCiselnika = "O"; CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZOBU", this); break;
                    // The code P is also set by CALLAZA_KB_PrecDok. The field holds only the last
                    // value, so what P means depends on the form that reads it.
                    case "CALLAZA_KB_OBUPrehlad": if (!CALLAZA_m_EnabledMenuItem()) break; callaza_i_sKodCiselnika = "P"; CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZOBU", this); break;
                    // Both entries open the same form type, and a longer code word selects the
                    // mode.
                    case "CALLAZA_KB_BankVypis": if (!CALLAZA_m_EnabledMenuItem()) break; callaza_i_sKodCiselnika = "BankVypis"; CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FTLAC", this); break;
                    case "CALLAZA_KB_PoklKniha": if (!CALLAZA_m_EnabledMenuItem()) break; callaza_i_sKodCiselnika = "PoklKniha"; CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FTLAC", this); break;
                    // The only case that starts a thread. Everything else either opens a form or
                    // loads data on the event's own thread.
                    case "CALLAZA_KB_FaktVratDokl":
                        if (!CALLAZA_m_EnabledMenuItem())
                            break;
                        try
                        {
                            // The report is chosen by name, and the empty location is passed on to
                            // the report view as it is.
                            callaza_i_sRptName = "FaktVrat";
                            // The location is reset to empty on each run.
                            callaza_i_sRptLocation = "";
                            // The report parameters are replaced rather than reused. The thread
                            // reads these fields, so they must be filled in before Start.
                            callaza_i_htRptParams = new Hashtable();

                            // The only parameter is the company database name, stored under the
                            // key Schema@.
                            callaza_i_htRptParams.Add("Schema@", CALLAZA_p_AddOn.CALLAZA_p_SboCompany.CompanyDB);
                            // The thread runs CALLAZA_m_ThreadTlac, which reads the fields set
                            // above.
                            System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(CALLAZA_m_ThreadTlac));
                            // The report viewer runs on its own single-threaded apartment thread,
                            // which Windows Forms requires, so the client's event handler is not
                            // blocked.
                            thread.SetApartmentState(System.Threading.ApartmentState.STA);
                            // Start returns at once. Errors inside the report happen on that
                            // thread and do not reach the catch below, which only sees failures in
                            // setting up or starting it.
                            thread.Start();
                            break;
                        }
                        catch (System.Exception ex)
                        {
                            // Shows the message in the client, and the event then goes on to the
                            // base handler.
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sFormName + ".CALLAZA_m_ThreadTlac: " + ex.Message, 1, "", "", "");
                            break;
                        }
                    // Opens the list form with the code AD.
                    case "CALLAZA_KB_ZoznAktDodavatel": if (!CALLAZA_m_EnabledMenuItem()) break; callaza_i_sKodCiselnika = "AD"; CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZOP", this); break;
                    // Opens the code-list form with the code PYM.
                    case "CALLAZA_KB_DefABO": if (!CALLAZA_m_EnabledMenuItem()) break; callaza_i_sKodCiselnika = "PYM"; CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS", this); break;
                }
            }
            catch (Exception) { }
            // Any exception in the dispatch above is swallowed. The base handler always runs and
            // sets BubbleEvent.
            base.CALLAZA_m_MenuEvent_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Runs on the report thread and uses the report fields as they are at the time the thread
        /// reads them. The menu handler does not see an exception of this thread, so it is shown
        /// here (left on the thread, it would end the add-on).
        /// </summary>
        private void CALLAZA_m_ThreadTlac()
        {
            try
            {
                // A new report view is made for each run, so two report threads share nothing
                // except the fields of this object.
                CALLAZA.BANKA.CALLAZA_ReportView crw = new CALLAZA.BANKA.CALLAZA_ReportView(CALLAZA_p_AddOn);
                // Passes the name, location and parameters as read at this moment. A later click
                // on the same entry replaces the fields but not a table already passed here.
                crw.CALLAZA_m_ShowReport(callaza_i_sRptName, callaza_i_sRptLocation, callaza_i_htRptParams);
            }
            catch (System.Exception ex)
            {
                // The message box is called from the report thread, not from the thread that
                // handled the menu event.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sFormName + ".CALLAZA_m_ThreadTlac: " + ex.Message, 1, "", "", "");
            }
        }
    }
}
