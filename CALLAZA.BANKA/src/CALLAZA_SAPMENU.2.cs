/*
 * Builds, detects and removes the add-on's entries in the ERP client menu from an XML menu file,
 * and turns clicks on those entries into forms or actions. Loading reads the file for the current
 * language into a table keyed by each tree's main UID. Each value is a flat list of ten-slot
 * records in depth-first order. Creation, the existence check and deletion all walk these lists
 * against the live items under the module menu. Every load and unload freezes the menu first and
 * unfreezes it in a finally block. Extended entries are added only after the normal menu exists,
 * and a flag tracks them until they are deleted.
 */
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Menu;
using SAPbouiCOM;
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Threading;

namespace CALLAZA.BANKA
{
    /// <summary>
    /// Rozširujúca trieda pre SAP menu.
    /// </summary>
    public class CALLAZA_SAPMENU : CALLAZA_Menu
    {
        /// <summary>
        /// Konštruktor triedy.
        /// </summary>
        public CALLAZA_SAPMENU(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sMenuName)
            : base(callaza_a_clsAddOn, callaza_a_sMenuName)
        {
            // The form name is the second key, after the add-on code, under which
            // CALLAZA_m_EnabledMenuItem looks up its localized error text. Changing this value
            // changes which message text is found for a blocked menu action.
            callaza_i_sFormName = "CALLAZA_SAPMENU";
            callaza_i_sErrMsg = string.Empty;
            // Starts empty so that unloading and the existence check can iterate it before any
            // load has run. CALLAZA_m_LoadCallazaMenu replaces it with the table read from the
            // menu file.
            callaza_i_htMenus = new Hashtable();
            // The three group lists stay empty until CALLAZA_m_SetMenuInfoGroups fills them.
            // Before that, every Contains test in the create and delete code is false, so the
            // active build creates nothing, the inactive build finds no upgrade entries, and the
            // extended build handles at most level-1 items.
            callaza_i_alInfoNormal = new ArrayList();
            callaza_i_alInfoExtended = new ArrayList();
            callaza_i_alInfoUpgrade = new ArrayList();
            // Empty until a menu choice in CALLAZA_m_MenuEvent_BeforeActionTRUE stores a code. The
            // value is exposed through CALLAZA_p_KodCiselnika, and this object is passed to the
            // forms that are created there.
            callaza_i_sKodCiselnika = "";
            // The report name, its location and its parameter table are written by the print menu
            // item and read later by CALLAZA_m_ThreadTlac on a separate worker thread.
            callaza_i_sRptName = "";
            callaza_i_sRptLocation = "";
            callaza_i_htRptParams = new Hashtable();
            // The add-on is also kept in a field of this class. Code here that writes
            // base.CALLAZA_p_AddOn goes through the base class property, while a plain
            // CALLAZA_p_AddOn reads this field through the property declared below.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
        }

        /// <summary>
        /// Vlastnosť, pre získanie špecifického AddOna.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                // Returns the instance passed to the constructor. It is also what
                // CALLAZA_m_EnabledMenuItem and the menu event handler use to reach the
                // application, the forms and the business object.
                return callaza_i_clsAddOn;
            }
        }

        /// <summary>
        /// Vlastnosť, pre získanie business objektu AddOna.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                // Resolved through the add-on on every read rather than cached here, so it returns
                // whatever business object the add-on holds at that moment.
                return callaza_i_clsAddOn.CALLAZA_p_Bussiness;
            }
        }

        /// <summary>
        /// Vlastnosť, ktorá definuje, či existujú rozšírené menu.
        /// </summary>
        public bool CALLAZA_p_MenuUserExtended
        {
            set
            {
                // Set to true by CALLAZA_m_CreateMenusExtended when it meets a permitted extended
                // entry, and set to false by CALLAZA_m_DeleteMenusExtended.
                // CALLAZA_m_ExistMenusExtended returns this value, so it is the only test of
                // whether the extended items are built.
                callaza_i_bMenuUserExtended = value;
            }
            get
            {
                // Returns the stored flag without looking at the live menu, so it can differ from
                // the menu if items are changed by other means.
                return callaza_i_bMenuUserExtended;
            }
        }

        /// <summary>
        /// Vlastnosť, pre udržanie kódu číselníka.
        /// </summary>
        public string CALLAZA_p_KodCiselnika
        {
            // Read-only from outside. Only the menu event handler below assigns the underlying
            // field, immediately before it creates the form for the chosen item.
            get { return callaza_i_sKodCiselnika; }
        }

        /// <summary>
        /// Procedúra pre definovanie typov jednotlivých položiek menu.
        /// </summary>
        public override void CALLAZA_m_SetMenuInfoGroups()
        {
            // Each list is later tested with Contains against the info value in slot 4 of a
            // record. The normal list drives the active build, the extended list drives both the
            // extended build and its deletion, and the upgrade list drives the build used while
            // the add-on is inactive. Calling this method twice adds the values again, which
            // leaves the Contains results unchanged.
            try
            {
                //pre normálnu verziu
                callaza_i_alInfoNormal.Add(CALLAZA_e_MenuInfo.Normal);
                // Licence entries are created in the same pass as Normal ones, so both follow the
                // same permission and placement rules of the active build.
                callaza_i_alInfoNormal.Add(CALLAZA_e_MenuInfo.Licence);
                //pre rozšírenú verziu
                callaza_i_alInfoExtended.Add(CALLAZA_e_MenuInfo.Extended);
                // LicenceExtended counts as extended everywhere the extended list is used, so
                // these entries are built by the extended load and removed by the extended unload.
                callaza_i_alInfoExtended.Add(CALLAZA_e_MenuInfo.LicenceExtended);
                //pre nový produkt z rozšírenej
                callaza_i_alInfoUpgrade.Add(CALLAZA_e_MenuInfo.Upgrade);
            }
            catch (Exception callaza_a_e)
            {
                throw callaza_a_e;
            }
        }

        /// <summary>
        /// Procedúra pre načítanie menu.
        /// </summary>
        public override void CALLAZA_m_LoadCallazaMenu()
        {
            try
            {
                // Freezing keeps the client from redrawing while many items are added. The finally
                // block unfreezes it even when reading the file or creating an item throws, so the
                // menu is never left frozen by this method.
                CALLAZA_m_FreezeMenu(true);
                // The module menu is fetched again on every call and stored in a field, because
                // the existence check, the creation code and the deletion code all start their
                // walk from that field.
                callaza_i_sboModuleMenuItem = CALLAZA_m_GetModuleMenu();
                // The table is rebuilt from the file on every load, so changes to the file or to
                // the UI language take effect the next time the menu is loaded. The previous table
                // is dropped even if it still described items in the menu.
                callaza_i_htMenus = CALLAZA_m_GetMenusDescription(CALLAZA_p_MenuFileName, CALLAZA_p_MenuSchema, CALLAZA_Lang.CALLAZA_p_MessagesLng);

                // If any one tree from the file is already present, creation is skipped for all
                // trees. For example, with two trees where only the first exists, the second is
                // not created either. The same test keeps a repeated load from adding items a
                // second time.
                if (!CALLAZA_m_ExistMenus())
                {
                    CALLAZA_m_CreateMenus();
                }
            }
            catch (Exception callaza_a_e)
            {
                throw callaza_a_e;
            }
            finally
            {
                CALLAZA_m_FreezeMenu(false);
            }
        }

        /// <summary>
        /// Procedúra pre uvoľnenie menu.
        /// </summary>
        public override void CALLAZA_m_UnLoadCallazaMenu()
        {
            try
            {
                // Unloading freezes and unfreezes the menu in the same way as loading, with the
                // unfreeze in a finally block.
                CALLAZA_m_FreezeMenu(true);
                // The module menu is read again because deletion starts from this field and the
                // load may have run long before.
                callaza_i_sboModuleMenuItem = CALLAZA_m_GetModuleMenu();
                // Deletion walks the table left by the last load, so it must run before the clear
                // below. With an empty table, for example when no load has run, nothing is
                // removed.
                CALLAZA_m_DeleteMenus();
                // After the clear, the existence check finds nothing and deletion does nothing
                // until the next load fills the table again.
                callaza_i_htMenus.Clear();
            }
            catch (Exception callaza_a_e)
            {
                throw callaza_a_e;
            }
            finally
            {
                CALLAZA_m_FreezeMenu(false);
            }
        }

        /// <summary>
        /// Procedúra pre načítanie rozšíreného menu.
        /// </summary>
        public override void CALLAZA_m_LoadCallazaExtendedMenu()
        {
            try
            {
                CALLAZA_m_FreezeMenu(true);
                callaza_i_sboModuleMenuItem = CALLAZA_m_GetModuleMenu();
                // The normal menu must already be present, which also means the table from the
                // last load must be filled; with an empty table the existence check is false and
                // nothing extended is built. The flag test keeps a second call from building the
                // extended entries again.
                if (CALLAZA_m_ExistMenus() && !CALLAZA_m_ExistMenusExtended())
                {
                    CALLAZA_m_CreateMenusExtended();
                }
            }
            catch (Exception callaza_a_e)
            {
                throw callaza_a_e;
            }
            finally
            {
                CALLAZA_m_FreezeMenu(false);
            }
        }

        /// <summary>
        /// Procedúra pre uvoľnenie rozšíreného menu.
        /// </summary>
        public override void CALLAZA_m_UnLoadCallazaExtendedMenu()
        {
            try
            {
                CALLAZA_m_FreezeMenu(true);
                callaza_i_sboModuleMenuItem = CALLAZA_m_GetModuleMenu();
                // Only extended entries are removed. The table is kept, so the normal menu can
                // still be unloaded and the extended menu loaded again later.
                CALLAZA_m_DeleteMenusExtended();
            }
            catch (Exception callaza_a_e)
            {
                throw callaza_a_e;
            }
            finally
            {
                CALLAZA_m_FreezeMenu(false);
            }
        }

        /// <summary>
        /// Funkcia pre získanie popisu položiek menu.
        /// </summary>
        private Hashtable CALLAZA_m_GetMenusDescription(string callaza_a_sXmlFilePath, string callaza_a_sXmlSchemaPath, string callaza_a_sLng)
        {
            // Returns one entry per level1 row in the chosen language. The key is the first UID in
            // that subtree that starts with PrefixNamespace + AddOnCode, and the value is the flat
            // 10-slot list.
            Hashtable callaza_l_htMenus = new Hashtable();
            // Name of the DataTable that holds top-level rows. The schema must define it together
            // with the nested level2 to level6 tables and the relations between them.
            string callaza_l_sLevel1 = "level1";
            // Kept null until created so that the finally block can tell whether there is anything
            // to dispose.
            DataSet callaza_l_dsMenu = null;
            ArrayList callaza_l_alMenuDescription = new ArrayList();
            try
            {
                callaza_l_dsMenu = new DataSet();
                try
                {
                    // In secured mode the menu XML is decrypted in memory and parsed from a
                    // string. The schema is still read from disk in both branches and must be
                    // loaded before the data so the nested level tables and their relations exist.
                    if (base.CALLAZA_p_AddOn.CALLAZA_p_Sec)
                    {
                        // The encrypted file is opened for reading only, and the decryption call
                        // reads it from this stream.
                        FileStream callaza_l_fsFile = new FileStream(callaza_a_sXmlFilePath, FileMode.Open, FileAccess.Read);
                        // The stream must stay open until decryption has read it; it is closed
                        // right after.
                        string callaza_l_sDecrypt = base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", callaza_l_fsFile);
                        callaza_l_fsFile.Close();
                        callaza_l_dsMenu.ReadXmlSchema(callaza_a_sXmlSchemaPath);
                        StringReader callaza_l_srString = new StringReader(callaza_l_sDecrypt);
                        callaza_l_dsMenu.ReadXml(callaza_l_srString, System.Data.XmlReadMode.Auto);
                        callaza_l_srString.Close();
                    }
                    else
                    {
                        callaza_l_dsMenu.ReadXmlSchema(callaza_a_sXmlSchemaPath);
                        // Without secured mode the XML file is parsed straight from its path, with
                        // no decryption step, after the same schema has been loaded.
                        callaza_l_dsMenu.ReadXml(callaza_a_sXmlFilePath);
                    }
                }
                catch
                {
                    // Any failure while opening, decrypting or parsing is reported as a missing
                    // file, so a decryption or XML error shows this same message.
                    throw new Exception("Menu File or Schema not found: " + callaza_a_sXmlFilePath + " / " + callaza_a_sXmlSchemaPath);
                }

                // A file that parses but has no level1 table does not throw. The user gets a
                // message and an empty table is returned, so CALLAZA_m_LoadCallazaMenu finds no
                // existing menus and creates nothing.
                if (callaza_l_dsMenu.Tables.Contains(callaza_l_sLevel1))
                {
                    string callaza_l_sMainMenu = "";
                    // Only rows for the current UI language are taken, ordered by id. This order
                    // decides the order in which top-level menus are processed.
                    DataRow[] callaza_l_drRows = callaza_l_dsMenu.Tables[callaza_l_sLevel1].Select("lng='" + callaza_a_sLng + "'", "id");
                    // No matching rows means the file has no entries for the current UI language;
                    // the table stays empty.
                    if (callaza_l_drRows.Length > 0)
                    {
                        foreach (DataRow callaza_l_dr in callaza_l_drRows)
                        {
                            // CALLAZA_m_GetMenuDescription flattens the whole subtree of this row
                            // into one list and returns the main UID through its out parameter.
                            // That UID becomes the key under which the list is stored.
                            callaza_l_alMenuDescription = CALLAZA_m_GetMenuDescription(callaza_l_dr, callaza_a_sLng, out callaza_l_sMainMenu);
                            // Hashtable.Add throws on a duplicate key. Two level1 trees that
                            // resolve to the same main UID, or two that both find none and share
                            // the key "", fail here and abort loading.
                            callaza_l_htMenus.Add(callaza_l_sMainMenu, callaza_l_alMenuDescription);
                        }
                    }
                    else
                    {
                        // An empty result here is not an error. The method returns an empty table,
                        // and later steps simply find and create no menus.
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox("Selected Language not found in Menu File!");
                    }
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox("Invalid Menu File!");
                }
            }
            catch (Exception callaza_a_e)
            {
                throw callaza_a_e;
            }
            finally
            {
                // The DataSet can be disposed because every value needed has already been copied
                // out into the ArrayLists.
                if (callaza_l_dsMenu != null)
                {
                    callaza_l_dsMenu.Dispose();
                }
            }
            // The caller stores this table in callaza_i_htMenus, replacing the one from the
            // previous load.
            return callaza_l_htMenus;
        }

        /// <summary>
        /// Funkcia pre získanie informačného popisu jednotlivých položiek menu do ArrayListu.
        /// </summary>
        private ArrayList CALLAZA_m_GetMenuDescription(DataRow callaza_a_drMenu, string callaza_a_sLng, out string callaza_a_sMainMenu)
        {
            // Flattens one level1 row and all its descendants, up to six levels deep, in
            // depth-first order. Parents always come before their children, which the creation
            // code relies on when it keeps one "current parent" per level.
            ArrayList callaza_l_alMenuDescription = new ArrayList();
            // Set by the first item, in depth-first order, whose UID starts with PrefixNamespace +
            // AddOnCode. Later matches never override it. If no item matches, it stays "".
            callaza_a_sMainMenu = "";
            // Each record takes ten consecutive slots: 0 depth, 1 type, 2 UID, 3 text, 4 info
            // group, 5 image file name, 6 UID of the sibling to follow, 7 module, 8 submodule, 9
            // demo flag. Every other method in this class reads fields by these offsets, for
            // example slot 6 when it computes an insert position.
            int callaza_l_iDepth = 1;
            // Depth written into each record. It rises and falls around each child loop and ends
            // at 1 again once the whole tree has been visited.
            int callaza_l_iDepthLevel = 0;

            // Table names for the six levels; the relation between two levels is built from them
            // as parent name, underscore, child name.
            string callaza_l_sLevel1 = "level1";
            string callaza_l_sLevel2 = "level2";
            string callaza_l_sLevel3 = "level3";
            string callaza_l_sLevel4 = "level4";
            string callaza_l_sLevel5 = "level5";
            string callaza_l_sLevel6 = "level6";
            string callaza_l_sItem = "";

            try
            {
                // Example: a level1 row A with children B (no children) and C (one child D) gives
                // four records at offsets 0, 10, 20 and 30, whose depth and type are 1 POPUP, 2
                // STRING, 2 POPUP and 3 STRING, in that order.
                callaza_l_iDepthLevel = callaza_l_iDepth;
                // The depth is stored as a string, and all consumers compare it against "1" to
                // "6".
                callaza_l_alMenuDescription.Add(callaza_l_iDepthLevel.ToString());
                // "par" is a placeholder type. It is replaced with STRING or POPUP once it is
                // known whether the row has children.
                callaza_l_alMenuDescription.Add("par");
                // Columns are looked up by name on each row, so a schema without one of these
                // columns makes the lookup return null and the access throw. Only the UID is
                // converted to a string here; the other fields are stored as the raw cell objects.
                callaza_l_sItem = callaza_a_drMenu.ItemArray.GetValue(callaza_a_drMenu.Table.Columns["item"].Ordinal).ToString();
                callaza_a_sMainMenu = ((callaza_a_sMainMenu == "") && callaza_l_sItem.StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode)) ? callaza_l_sItem : callaza_a_sMainMenu;
                callaza_l_alMenuDescription.Add(callaza_l_sItem);
                // A missing cell value is DBNull, and its ToString gives the empty string that
                // later tests such as beforeitem == "" or modul == "" rely on.
                callaza_l_alMenuDescription.Add(callaza_a_drMenu.ItemArray.GetValue(callaza_a_drMenu.Table.Columns["txt"].Ordinal));
                callaza_l_alMenuDescription.Add(CALLAZA_m_ConvertStringToMenuInfo(callaza_a_drMenu.ItemArray.GetValue(callaza_a_drMenu.Table.Columns["info"].Ordinal).ToString()));
                callaza_l_alMenuDescription.Add(callaza_a_drMenu.ItemArray.GetValue(callaza_a_drMenu.Table.Columns["img"].Ordinal));
                callaza_l_alMenuDescription.Add(callaza_a_drMenu.ItemArray.GetValue(callaza_a_drMenu.Table.Columns["beforeitem"].Ordinal));
                // Module and submodule decide in CALLAZA_m_IsPermittedMenuItem whether the entry
                // is shown. Slot 9, the demo flag, is read there and by CALLAZA_m_SetMenuItemTxt.
                callaza_l_alMenuDescription.Add(callaza_a_drMenu.ItemArray.GetValue(callaza_a_drMenu.Table.Columns["modul"].Ordinal));
                callaza_l_alMenuDescription.Add(callaza_a_drMenu.ItemArray.GetValue(callaza_a_drMenu.Table.Columns["submodul"].Ordinal));
                callaza_l_alMenuDescription.Add(callaza_a_drMenu.ItemArray.GetValue(callaza_a_drMenu.Table.Columns["demo"].Ordinal));
                
                // Child rows are reached through the DataSet relation named "<parent>_<child>",
                // for example "level1_level2". These names come from the schema.
                DataRow[] callaza_l_drRows2 = callaza_a_drMenu.GetChildRows(callaza_l_sLevel1 + "_" + callaza_l_sLevel2);
                // With no level2 children the level1 entry becomes a STRING item, otherwise a
                // POPUP that can host children. The same test repeats at each level for the record
                // just added.
                if (callaza_l_drRows2.Length == 0)
                {
                    // This scans the whole list for entries at the current depth still marked
                    // "par". Earlier entries at this depth were already resolved, so only the one
                    // just added is changed. For example, with entries at offsets 0 and 10 both at
                    // depth 2, only offset 10 can still be "par".
                    for (int callaza_l_iPoc = 0; callaza_l_iPoc < callaza_l_alMenuDescription.Count; callaza_l_iPoc += 10)
                    {
                        if (callaza_l_alMenuDescription[callaza_l_iPoc].ToString() == callaza_l_iDepthLevel.ToString() & callaza_l_alMenuDescription[callaza_l_iPoc + 1].ToString() == "par")
                        {
                            callaza_l_alMenuDescription[callaza_l_iPoc + 1] = "STRING";
                        }
                    }
                }
                else
                {
                    for (int callaza_l_iPoc = 0; callaza_l_iPoc < callaza_l_alMenuDescription.Count; callaza_l_iPoc += 10)
                    {
                        if (callaza_l_alMenuDescription[callaza_l_iPoc].ToString() == callaza_l_iDepthLevel.ToString() & callaza_l_alMenuDescription[callaza_l_iPoc + 1].ToString() == "par")
                        {
                            callaza_l_alMenuDescription[callaza_l_iPoc + 1] = "POPUP";
                        }
                    }
                }

                // The depth counter goes up before the children are visited and down after them,
                // so that siblings at each level are recorded with the same depth.
                callaza_l_iDepthLevel++;
                // Each level2 child adds its own ten-slot record right after its parent's record,
                // and its whole subtree is written before the next sibling starts, which gives the
                // depth-first order.
                foreach (DataRow callaza_l_dr2 in callaza_l_drRows2)
                {
                    callaza_l_alMenuDescription.Add(callaza_l_iDepthLevel.ToString());
                    callaza_l_alMenuDescription.Add("par");
                    // The main-UID test repeats at every level, so the key can come from a deeper
                    // item when the level1 UID lacks the add-on prefix, for example when a shared
                    // ERP menu hosts the add-on's items.
                    callaza_l_sItem = callaza_l_dr2.ItemArray.GetValue(callaza_l_dr2.Table.Columns["item"].Ordinal).ToString();
                    callaza_a_sMainMenu = ((callaza_a_sMainMenu == "") && callaza_l_sItem.StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode)) ? callaza_l_sItem : callaza_a_sMainMenu;
                    callaza_l_alMenuDescription.Add(callaza_l_sItem);
                    callaza_l_alMenuDescription.Add(callaza_l_dr2.ItemArray.GetValue(callaza_l_dr2.Table.Columns["txt"].Ordinal));
                    callaza_l_alMenuDescription.Add(CALLAZA_m_ConvertStringToMenuInfo(callaza_l_dr2.ItemArray.GetValue(callaza_l_dr2.Table.Columns["info"].Ordinal).ToString()));
                    callaza_l_alMenuDescription.Add(callaza_l_dr2.ItemArray.GetValue(callaza_l_dr2.Table.Columns["img"].Ordinal));
                    callaza_l_alMenuDescription.Add(callaza_l_dr2.ItemArray.GetValue(callaza_l_dr2.Table.Columns["beforeitem"].Ordinal));
                    callaza_l_alMenuDescription.Add(callaza_l_dr2.ItemArray.GetValue(callaza_l_dr2.Table.Columns["modul"].Ordinal));
                    callaza_l_alMenuDescription.Add(callaza_l_dr2.ItemArray.GetValue(callaza_l_dr2.Table.Columns["submodul"].Ordinal));
                    callaza_l_alMenuDescription.Add(callaza_l_dr2.ItemArray.GetValue(callaza_l_dr2.Table.Columns["demo"].Ordinal));
                    // Level3 rows are reached through the relation level2_level3, and the same
                    // record and type steps then repeat one level deeper.
                    DataRow[] callaza_l_drRows3 = callaza_l_dr2.GetChildRows(callaza_l_sLevel2 + "_" + callaza_l_sLevel3);
                    if (callaza_l_drRows3.Length == 0)
                    {
                        // The scan compares against the current depth, 2 at this point, so of all
                        // depth-2 records only the one just added can still carry the placeholder
                        // type.
                        for (int callaza_l_iPoc = 0; callaza_l_iPoc < callaza_l_alMenuDescription.Count; callaza_l_iPoc += 10)
                        {
                            if (callaza_l_alMenuDescription[callaza_l_iPoc].ToString() == callaza_l_iDepthLevel.ToString() & callaza_l_alMenuDescription[callaza_l_iPoc + 1].ToString() == "par")
                            {
                                callaza_l_alMenuDescription[callaza_l_iPoc + 1] = "STRING";
                            }
                        }
                    }
                    else
                    {
                        for (int callaza_l_iPoc = 0; callaza_l_iPoc < callaza_l_alMenuDescription.Count; callaza_l_iPoc += 10)
                        {
                            if (callaza_l_alMenuDescription[callaza_l_iPoc].ToString() == callaza_l_iDepthLevel.ToString() & callaza_l_alMenuDescription[callaza_l_iPoc + 1].ToString() == "par")
                            {
                                callaza_l_alMenuDescription[callaza_l_iPoc + 1] = "POPUP";
                            }
                        }
                    }

                    callaza_l_iDepthLevel++;
                    foreach (DataRow callaza_l_dr3 in callaza_l_drRows3)
                    {
                        callaza_l_alMenuDescription.Add(callaza_l_iDepthLevel.ToString());
                        callaza_l_alMenuDescription.Add("par");
                        callaza_l_sItem = callaza_l_dr3.ItemArray.GetValue(callaza_l_dr3.Table.Columns["item"].Ordinal).ToString();
                        callaza_a_sMainMenu = ((callaza_a_sMainMenu == "") && callaza_l_sItem.StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode)) ? callaza_l_sItem : callaza_a_sMainMenu;
                        callaza_l_alMenuDescription.Add(callaza_l_sItem);
                        callaza_l_alMenuDescription.Add(callaza_l_dr3.ItemArray.GetValue(callaza_l_dr3.Table.Columns["txt"].Ordinal));
                        callaza_l_alMenuDescription.Add(CALLAZA_m_ConvertStringToMenuInfo(callaza_l_dr3.ItemArray.GetValue(callaza_l_dr3.Table.Columns["info"].Ordinal).ToString()));
                        callaza_l_alMenuDescription.Add(callaza_l_dr3.ItemArray.GetValue(callaza_l_dr3.Table.Columns["img"].Ordinal));
                        callaza_l_alMenuDescription.Add(callaza_l_dr3.ItemArray.GetValue(callaza_l_dr3.Table.Columns["beforeitem"].Ordinal));
                        callaza_l_alMenuDescription.Add(callaza_l_dr3.ItemArray.GetValue(callaza_l_dr3.Table.Columns["modul"].Ordinal));
                        callaza_l_alMenuDescription.Add(callaza_l_dr3.ItemArray.GetValue(callaza_l_dr3.Table.Columns["submodul"].Ordinal));
                        callaza_l_alMenuDescription.Add(callaza_l_dr3.ItemArray.GetValue(callaza_l_dr3.Table.Columns["demo"].Ordinal));
                        // Level4 children are reached through the relation level3_level4 with the
                        // same steps as above.
                        DataRow[] callaza_l_drRows4 = callaza_l_dr3.GetChildRows(callaza_l_sLevel3 + "_" + callaza_l_sLevel4);
                        if (callaza_l_drRows4.Length == 0)
                        {
                            for (int callaza_l_iPoc = 0; callaza_l_iPoc < callaza_l_alMenuDescription.Count; callaza_l_iPoc += 10)
                            {
                                if (callaza_l_alMenuDescription[callaza_l_iPoc].ToString() == callaza_l_iDepthLevel.ToString() & callaza_l_alMenuDescription[callaza_l_iPoc + 1].ToString() == "par")
                                {
                                    callaza_l_alMenuDescription[callaza_l_iPoc + 1] = "STRING";
                                }
                            }
                        }
                        else
                        {
                            for (int callaza_l_iPoc = 0; callaza_l_iPoc < callaza_l_alMenuDescription.Count; callaza_l_iPoc += 10)
                            {
                                if (callaza_l_alMenuDescription[callaza_l_iPoc].ToString() == callaza_l_iDepthLevel.ToString() & callaza_l_alMenuDescription[callaza_l_iPoc + 1].ToString() == "par")
                                {
                                    callaza_l_alMenuDescription[callaza_l_iPoc + 1] = "POPUP";
                                }
                            }
                        }

                        callaza_l_iDepthLevel++;
                        foreach (DataRow callaza_l_dr4 in callaza_l_drRows4)
                        {
                            callaza_l_alMenuDescription.Add(callaza_l_iDepthLevel.ToString());
                            callaza_l_alMenuDescription.Add("par");
                            callaza_l_sItem = callaza_l_dr4.ItemArray.GetValue(callaza_l_dr4.Table.Columns["item"].Ordinal).ToString();
                            callaza_a_sMainMenu = ((callaza_a_sMainMenu == "") && callaza_l_sItem.StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode)) ? callaza_l_sItem : callaza_a_sMainMenu;
                            callaza_l_alMenuDescription.Add(callaza_l_sItem);
                            callaza_l_alMenuDescription.Add(callaza_l_dr4.ItemArray.GetValue(callaza_l_dr4.Table.Columns["txt"].Ordinal));
                            callaza_l_alMenuDescription.Add(CALLAZA_m_ConvertStringToMenuInfo(callaza_l_dr4.ItemArray.GetValue(callaza_l_dr4.Table.Columns["info"].Ordinal).ToString()));
                            callaza_l_alMenuDescription.Add(callaza_l_dr4.ItemArray.GetValue(callaza_l_dr4.Table.Columns["img"].Ordinal));
                            callaza_l_alMenuDescription.Add(callaza_l_dr4.ItemArray.GetValue(callaza_l_dr4.Table.Columns["beforeitem"].Ordinal));
                            callaza_l_alMenuDescription.Add(callaza_l_dr4.ItemArray.GetValue(callaza_l_dr4.Table.Columns["modul"].Ordinal));
                            callaza_l_alMenuDescription.Add(callaza_l_dr4.ItemArray.GetValue(callaza_l_dr4.Table.Columns["submodul"].Ordinal));
                            callaza_l_alMenuDescription.Add(callaza_l_dr4.ItemArray.GetValue(callaza_l_dr4.Table.Columns["demo"].Ordinal));
                            // Level5 children are reached through the relation level4_level5 with
                            // the same steps as above.
                            DataRow[] callaza_l_drRows5 = callaza_l_dr4.GetChildRows(callaza_l_sLevel4 + "_" + callaza_l_sLevel5);
                            if (callaza_l_drRows5.Length == 0)
                            {
                                for (int callaza_l_iPoc = 0; callaza_l_iPoc < callaza_l_alMenuDescription.Count; callaza_l_iPoc += 10)
                                {
                                    if (callaza_l_alMenuDescription[callaza_l_iPoc].ToString() == callaza_l_iDepthLevel.ToString() & callaza_l_alMenuDescription[callaza_l_iPoc + 1].ToString() == "par")
                                    {
                                        callaza_l_alMenuDescription[callaza_l_iPoc + 1] = "STRING";
                                    }
                                }
                            }
                            else
                            {
                                for (int callaza_l_iPoc = 0; callaza_l_iPoc < callaza_l_alMenuDescription.Count; callaza_l_iPoc += 10)
                                {
                                    if (callaza_l_alMenuDescription[callaza_l_iPoc].ToString() == callaza_l_iDepthLevel.ToString() & callaza_l_alMenuDescription[callaza_l_iPoc + 1].ToString() == "par")
                                    {
                                        callaza_l_alMenuDescription[callaza_l_iPoc + 1] = "POPUP";
                                    }
                                }
                            }

                            callaza_l_iDepthLevel++;
                            foreach (DataRow callaza_l_dr5 in callaza_l_drRows5)
                            {                                
                                callaza_l_alMenuDescription.Add(callaza_l_iDepthLevel.ToString());
                                callaza_l_alMenuDescription.Add("par");
                                callaza_l_sItem = callaza_l_dr5.ItemArray.GetValue(callaza_l_dr5.Table.Columns["item"].Ordinal).ToString();
                                callaza_a_sMainMenu = ((callaza_a_sMainMenu == "") && callaza_l_sItem.StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode)) ? callaza_l_sItem : callaza_a_sMainMenu;
                                callaza_l_alMenuDescription.Add(callaza_l_sItem);
                                callaza_l_alMenuDescription.Add(callaza_l_dr5.ItemArray.GetValue(callaza_l_dr5.Table.Columns["txt"].Ordinal));
                                callaza_l_alMenuDescription.Add(CALLAZA_m_ConvertStringToMenuInfo(callaza_l_dr5.ItemArray.GetValue(callaza_l_dr5.Table.Columns["info"].Ordinal).ToString()));
                                callaza_l_alMenuDescription.Add(callaza_l_dr5.ItemArray.GetValue(callaza_l_dr5.Table.Columns["img"].Ordinal));
                                callaza_l_alMenuDescription.Add(callaza_l_dr5.ItemArray.GetValue(callaza_l_dr5.Table.Columns["beforeitem"].Ordinal));
                                callaza_l_alMenuDescription.Add(callaza_l_dr5.ItemArray.GetValue(callaza_l_dr5.Table.Columns["modul"].Ordinal));
                                callaza_l_alMenuDescription.Add(callaza_l_dr5.ItemArray.GetValue(callaza_l_dr5.Table.Columns["submodul"].Ordinal));
                                callaza_l_alMenuDescription.Add(callaza_l_dr5.ItemArray.GetValue(callaza_l_dr5.Table.Columns["demo"].Ordinal));
                                // Level6 rows are read, but their own children are not, so
                                // anything nested deeper in the file is left out of the list.
                                DataRow[] callaza_l_drRows6 = callaza_l_dr5.GetChildRows(callaza_l_sLevel5 + "_" + callaza_l_sLevel6);
                                if (callaza_l_drRows6.Length == 0)
                                {
                                    for (int callaza_l_iPoc = 0; callaza_l_iPoc < callaza_l_alMenuDescription.Count; callaza_l_iPoc += 10)
                                    {
                                        if (callaza_l_alMenuDescription[callaza_l_iPoc].ToString() == callaza_l_iDepthLevel.ToString() & callaza_l_alMenuDescription[callaza_l_iPoc + 1].ToString() == "par")
                                        {
                                            callaza_l_alMenuDescription[callaza_l_iPoc + 1] = "STRING";
                                        }
                                    }
                                }
                                else
                                {
                                    for (int callaza_l_iPoc = 0; callaza_l_iPoc < callaza_l_alMenuDescription.Count; callaza_l_iPoc += 10)
                                    {
                                        if (callaza_l_alMenuDescription[callaza_l_iPoc].ToString() == callaza_l_iDepthLevel.ToString() & callaza_l_alMenuDescription[callaza_l_iPoc + 1].ToString() == "par")
                                        {
                                            callaza_l_alMenuDescription[callaza_l_iPoc + 1] = "POPUP";
                                        }
                                    }
                                }

                                callaza_l_iDepthLevel++;
                                foreach (DataRow callaza_l_dr6 in callaza_l_drRows6)
                                {
                                    callaza_l_alMenuDescription.Add(callaza_l_iDepthLevel.ToString());
                                    // Level 6 is the deepest level read. Its items are always
                                    // plain STRING entries because their children are never
                                    // examined.
                                    callaza_l_alMenuDescription.Add("STRING");
                                    callaza_l_sItem = callaza_l_dr6.ItemArray.GetValue(callaza_l_dr6.Table.Columns["item"].Ordinal).ToString();
                                    callaza_a_sMainMenu = ((callaza_a_sMainMenu == "") && callaza_l_sItem.StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode)) ? callaza_l_sItem : callaza_a_sMainMenu;
                                    callaza_l_alMenuDescription.Add(callaza_l_sItem);
                                    callaza_l_alMenuDescription.Add(callaza_l_dr6.ItemArray.GetValue(callaza_l_dr6.Table.Columns["txt"].Ordinal));
                                    callaza_l_alMenuDescription.Add(CALLAZA_m_ConvertStringToMenuInfo(callaza_l_dr6.ItemArray.GetValue(callaza_l_dr6.Table.Columns["info"].Ordinal).ToString()));
                                    callaza_l_alMenuDescription.Add(callaza_l_dr6.ItemArray.GetValue(callaza_l_dr6.Table.Columns["img"].Ordinal));
                                    callaza_l_alMenuDescription.Add(callaza_l_dr6.ItemArray.GetValue(callaza_l_dr6.Table.Columns["beforeitem"].Ordinal));
                                    callaza_l_alMenuDescription.Add(callaza_l_dr6.ItemArray.GetValue(callaza_l_dr6.Table.Columns["modul"].Ordinal));
                                    callaza_l_alMenuDescription.Add(callaza_l_dr6.ItemArray.GetValue(callaza_l_dr6.Table.Columns["submodul"].Ordinal));
                                    callaza_l_alMenuDescription.Add(callaza_l_dr6.ItemArray.GetValue(callaza_l_dr6.Table.Columns["demo"].Ordinal));
                                }
                                callaza_l_iDepthLevel--;
                            }                            
                            callaza_l_iDepthLevel--;
                        }
                        callaza_l_iDepthLevel--;
                    }
                    callaza_l_iDepthLevel--;
                }
                callaza_l_iDepthLevel--;
            }
            catch (Exception callaza_a_e)
            {
                throw callaza_a_e;
            }
            // The list length is always a multiple of ten, because every record adds exactly ten
            // slots. Every caller relies on this when it steps through the list with a stride of
            // 10.
            return callaza_l_alMenuDescription;
        }

        /// <summary>
        /// Funkcia pre skonvertavanie textového reťazca na enumerátor typu položieu amenu.
        /// </summary>
        private CALLAZA_e_MenuInfo CALLAZA_m_ConvertStringToMenuInfo(string callaza_a_sString)
        {
            // The first character of the "info" text is cast directly to the enum, so the enum
            // values must be the character codes used in the XML. An empty info value throws
            // IndexOutOfRangeException.
            char callaza_l_cChar = callaza_a_sString.ToCharArray()[0];
            // Example: info text whose first character has the same code as an enum member yields
            // that member. Any other character still converts without an error and then matches
            // none of the group lists, so the entry is skipped by every build.
            return (CALLAZA_e_MenuInfo)callaza_l_cChar;
        }

        /// <summary>
        /// Funkcia pre overenie, či existuje menu.
        /// </summary>
        private bool CALLAZA_m_ExistMenus()
        {
            // Returns true if at least one main menu from the file is already present under the
            // module menu. Any exception thrown during the check is swallowed, and the count
            // reached so far decides the result.
            bool callaza_l_bExist = false;
            // Counts the trees found. The flag set inside the loop holds only the last tree's
            // result, so the count decides the outcome.
            int callaza_l_iPoc = 0;
            try
            {
                foreach (DictionaryEntry callaza_l_deMenu in callaza_i_htMenus)
                {
                    // Each tree is searched from the module menu downward, using that tree's own
                    // key and record list.
                    callaza_l_bExist = CALLAZA_m_ExistSelectedChilds(callaza_i_sboModuleMenuItem, callaza_l_deMenu);
                    callaza_l_iPoc += callaza_l_bExist ? 1 : 0;
                }
            }
            catch
            {
            }
            callaza_l_bExist = (callaza_l_iPoc > 0);
            return callaza_l_bExist;
        }

        /// <summary>
        /// Funkcia pre overenie existencie rozšířeného menu.
        /// </summary>
        private bool CALLAZA_m_ExistMenusExtended()
        {
            // This relies only on the flag set while building the extended menus, not on the live
            // menu tree.
            return CALLAZA_p_MenuUserExtended;
        }

        /// <summary>
        /// Funkcia pre overenie, existujúcich položiek menu z menu súboru.
        /// </summary>
        private bool CALLAZA_m_ExistSelectedChilds(MenuItem callaza_a_sboParentMenuItem, DictionaryEntry callaza_a_deMenu)
        {
            // Searches the parent's submenus for items whose UIDs appear in this entry's
            // description. It returns true when it finds the entry's own main UID. It descends
            // only into listed POPUP items that are not the main UID, such as ERP menus that host
            // add-on items.
            bool callaza_l_bExist = false;
            // The key is the tree's main UID. If no item in the tree carried the add-on prefix the
            // key is empty, and IndexOf with an empty string returns 0, so the first listed UID
            // found among the submenus already counts as a hit.
            string callaza_l_sKey = ((string)callaza_a_deMenu.Key);
            ArrayList callaza_l_alVal = (ArrayList)callaza_a_deMenu.Value;
            string callaza_l_sParentUID = callaza_a_sboParentMenuItem.UID;
            ArrayList callaza_l_alSubMenus = new ArrayList();


            // Only the direct submenus of this parent are scanned in this pass; deeper items are
            // reached through the second loop.
            foreach (MenuItem callaza_l_sboMenuItem in callaza_a_sboParentMenuItem.SubMenus)
            {
                string callaza_l_sUID = callaza_l_sboMenuItem.UID;
                // ArrayList.Contains compares this UID against every slot of the flat list, not
                // only UID slots. A UID equal to some text or module value would also match.
                if (callaza_l_alVal.Contains(callaza_l_sUID))
                {
                    // IndexOf(...) == 0 means the UID begins with the key. A key X1 would
                    // therefore also match a listed X10.
                    if (callaza_l_sboMenuItem.UID.IndexOf(callaza_l_sKey, 0) == 0)
                    {
                        return true;
                    }
                    else if (callaza_l_sboMenuItem.Type == BoMenuType.mt_POPUP)
                    {
                        // Listed ERP popups are remembered for the second pass. Listed STRING
                        // items that are not the main item are ignored, because they cannot hold
                        // children.
                        callaza_l_alSubMenus.Add(callaza_l_sboMenuItem);
                    }
                }
            }

            // Recursion is deferred until the whole level has been scanned, so a direct hit at a
            // shallower level always wins.
            foreach(MenuItem callaza_l_sboMenuItem in callaza_l_alSubMenus)
            {
                if (CALLAZA_m_ExistSelectedChilds(callaza_l_sboMenuItem, callaza_a_deMenu))
                {
                    return true;
                }
            }

            // Reaching this point means there was no hit at this level or below, and the value is
            // still false.
            return callaza_l_bExist;
        }

        /// <summary>
        /// Procedúra pre odstránenie menu.
        /// </summary>
        private void CALLAZA_m_DeleteMenus()
        {
            try
            {
                foreach (DictionaryEntry callaza_l_deMenu in callaza_i_htMenus)
                {
                    // Each tree is removed starting from the module menu, using the same descent
                    // rule as the existence check.
                    CALLAZA_m_DeleteSelectedChilds(callaza_i_sboModuleMenuItem, callaza_l_deMenu);
                }
            }
            catch (Exception callaza_a_e)
            {
                throw callaza_a_e;
            }
        }

        /// <summary>
        /// Procedúra pre odstránenie rozšíreného menu.
        /// </summary>
        private void CALLAZA_m_DeleteMenusExtended()
        {
            // Only entries whose info is Extended or LicenceExtended are removed. Normal and
            // licence entries stay in place.
            ArrayList callaza_l_alInfo = callaza_i_alInfoExtended;
            try
            {
                foreach (DictionaryEntry callaza_l_deMenu in callaza_i_htMenus)
                {
                    // The entry's key is used inside to find the main item directly under the
                    // module menu, and only the entries in the extended groups are removed below
                    // it.
                    CALLAZA_m_DeleteSelectedMenu(callaza_i_sboModuleMenuItem, callaza_l_deMenu, callaza_l_alInfo);
                }
                // Resets the flag so that a later load of the extended menu creates the entries
                // again.
                CALLAZA_p_MenuUserExtended = false;
            }
            catch (Exception callaza_a_e)
            {
                throw callaza_a_e;
            }
        }

        /// <summary>
        /// Procedúra pre odstránenie celého stromu menu.
        /// </summary>
        private void CALLAZA_m_DeleteMenuTree(MenuItem callaza_a_sboParentMenuItem, MenuItem callaza_a_sboMenuItem)
        {
            // Removes an item together with all of its descendants, children first. Reading
            // SubMenus may throw for a plain STRING item, and that case is treated as having no
            // children.
            Menus callaza_l_sboMenus = null;

            try
            {
                callaza_l_sboMenus = callaza_a_sboMenuItem.SubMenus;
            }
            catch
            {
            }
            if (callaza_l_sboMenus != null)
            {
                // Iteration runs backwards so that removing an item does not shift the indexes
                // still to be visited.
                for (int callaza_l_iPoc = callaza_l_sboMenus.Count - 1; callaza_l_iPoc > -1; callaza_l_iPoc--)
                {
                    // The child is read by index before the recursive call, which removes that
                    // child and everything below it.
                    MenuItem callaza_l_sboMenuItem = callaza_l_sboMenus.Item(callaza_l_iPoc);

                    // The current item becomes the parent for the next level, so each child is
                    // removed from the right collection.
                    CALLAZA_m_DeleteMenuTree(callaza_a_sboMenuItem, callaza_l_sboMenuItem);
                }
                // The item itself is removed from its parent only after all of its children are
                // gone.
                callaza_a_sboParentMenuItem.SubMenus.Remove(callaza_a_sboMenuItem);
            }
            else
            {
                callaza_a_sboParentMenuItem.SubMenus.Remove(callaza_a_sboMenuItem);
            }
        }

        /// <summary>
        /// Procedúra pre odstránenie vybraného menu.
        /// </summary>
        private void CALLAZA_m_DeleteSelectedMenu(MenuItem callaza_a_sboParentMenuItem, DictionaryEntry callaza_a_deMenu, ArrayList callaza_a_alInfo)
        {
            CALLAZA_e_MenuInfo callaza_l_enInfo;
            ArrayList callaza_l_alDescValues = new ArrayList();
            ArrayList callaza_l_alMenuSelected = new ArrayList();
            string callaza_l_sMenuUID;

            // The key is used below to find the main item directly under the given parent, so only
            // trees whose main item hangs there can be handled.
            callaza_l_sMenuUID = ((string)callaza_a_deMenu.Key);
            callaza_l_alDescValues = (ArrayList)callaza_a_deMenu.Value;

            // Collects the UIDs of all entries whose info group is in the given list. These are
            // the items to remove.
            for (int callaza_l_iPoc = 0; callaza_l_iPoc < callaza_l_alDescValues.Count; callaza_l_iPoc += 10)
            {
                // Slot 4 holds the info group and slot 2 the UID, following the record layout
                // built by CALLAZA_m_GetMenuDescription.
                callaza_l_enInfo = (CALLAZA_e_MenuInfo)callaza_l_alDescValues[callaza_l_iPoc + 4];
                if (callaza_a_alInfo.Contains(callaza_l_enInfo))
                {
                    callaza_l_alMenuSelected.Add(callaza_l_alDescValues[callaza_l_iPoc + 2]);
                }
            }

            // When no entry of the tree belongs to the given groups, the main item is not looked
            // up at all, so it does not need to exist.
            if (callaza_l_alMenuSelected.Count > 0)
            {
                // Assumes the main menu UID exists directly under the given parent. Item throws if
                // it does not.
                MenuItem callaza_l_sboMenuItem = callaza_a_sboParentMenuItem.SubMenus.Item(callaza_l_sMenuUID);
                Menus callaza_l_sboMenus = callaza_l_sboMenuItem.SubMenus;

                if (callaza_l_sboMenus != null)
                {
                    // Children are walked from the last index down, so removing one does not shift
                    // the indexes of those not yet visited.
                    for (int callaza_l_iPoc = callaza_l_sboMenus.Count - 1; callaza_l_iPoc > -1; callaza_l_iPoc--)
                    {
                        MenuItem callaza_l_sboMenuItemChild = callaza_l_sboMenus.Item(callaza_l_iPoc);

                        if (callaza_l_alMenuSelected.Contains(callaza_l_sboMenuItemChild.UID))
                        {
                            // A selected POPUP is removed with all of its descendants, including
                            // descendants that are not selected themselves.
                            if (callaza_l_sboMenuItemChild.Type == BoMenuType.mt_POPUP)
                            {
                                CALLAZA_m_DeleteMenuTree(callaza_l_sboMenuItem, callaza_l_sboMenuItemChild);
                            }
                            else
                            {
                                // A selected STRING item is removed by its UID.
                                callaza_l_sboMenuItem.SubMenus.RemoveEx(callaza_l_sboMenuItemChild.UID);
                            }
                        }
                        else
                        {
                            // Children that are not selected are kept, but one level below them is
                            // still checked for selected items. Selected items deeper than that
                            // are not reached from here.
                            CALLAZA_m_DeleteSelectedSubmenu(callaza_l_sboMenuItem, callaza_l_sboMenuItemChild, callaza_l_alMenuSelected);
                        }
                    }
                }
                else if (callaza_l_alMenuSelected.Contains(callaza_l_sboMenuItem.UID))
                {
                    callaza_a_sboParentMenuItem.SubMenus.Remove(callaza_l_sboMenuItem);
                }
            }
        }

        /// <summary>
        /// Procedúra pre odstránenie definovaného menu.
        /// </summary>
        private void CALLAZA_m_DeleteSelectedSubmenu(MenuItem callaza_a_sboParentMenuItem, MenuItem callaza_a_sboMenuItem, ArrayList callaza_a_alMenuSelected)
        {
            // Checks the children of one child of the main item and removes the selected ones,
            // with the same POPUP and STRING handling as one level up.
            Menus callaza_l_sboMenus = callaza_a_sboMenuItem.SubMenus;

            if (callaza_l_sboMenus != null)
            {
                // Walked backwards for the same reason as in CALLAZA_m_DeleteSelectedMenu:
                // removals must not shift the indexes still to be visited.
                for (int callaza_l_iPoc = callaza_l_sboMenus.Count - 1; callaza_l_iPoc > -1; callaza_l_iPoc--)
                {
                    MenuItem callaza_l_sboMenuItemChild = callaza_l_sboMenus.Item(callaza_l_iPoc);

                    if (callaza_a_alMenuSelected.Contains(callaza_l_sboMenuItemChild.UID))
                    {
                        if (callaza_l_sboMenuItemChild.Type == BoMenuType.mt_POPUP)
                        {
                            CALLAZA_m_DeleteMenuTree(callaza_a_sboMenuItem, callaza_l_sboMenuItemChild);
                        }
                        else
                        {
                            callaza_a_sboMenuItem.SubMenus.RemoveEx(callaza_l_sboMenuItemChild.UID);
                        }
                    }
                }
            }
            else if (callaza_a_alMenuSelected.Contains(callaza_a_sboMenuItem.UID))
            {
                callaza_a_sboParentMenuItem.SubMenus.Remove(callaza_a_sboMenuItem);
            }
        }

        /// <summary>
        /// Procedúra pre odstránenie menu ak sú zvolené "deti" menu.
        /// </summary>
        private void CALLAZA_m_DeleteSelectedChilds(MenuItem callaza_a_sboParentMenuItem, DictionaryEntry callaza_a_deMenu)
        {
            // Removes the entry's main menu wherever it is found among listed items, including
            // inside listed ERP popups, by using the same descent rule as the existence check.
            string callaza_l_sKey = ((string)callaza_a_deMenu.Key);
            ArrayList callaza_l_alVal = (ArrayList)callaza_a_deMenu.Value;
            ArrayList callaza_l_alSubMenus = new ArrayList();
            string callaza_l_sParentUID = callaza_a_sboParentMenuItem.UID;


            // A parent without children is skipped, and its list of popups to descend into stays
            // empty.
            if (callaza_a_sboParentMenuItem.SubMenus.Count > 0)
            {
                // DeleteMenuTree removes items from this collection while it is being enumerated.
                // The enumeration then depends on how the UI API collection behaves when it is
                // changed during iteration.
                foreach (MenuItem callaza_l_sboMenuItem in callaza_a_sboParentMenuItem.SubMenus)
                {                    
                    string callaza_l_sUID = callaza_l_sboMenuItem.UID;
                    if (callaza_l_alVal.Contains(callaza_l_sUID))
                    {
                        // A listed item whose UID begins with the key is the tree's main item, and
                        // it is removed together with all of its children.
                        if (callaza_l_sboMenuItem.UID.IndexOf(callaza_l_sKey, 0) == 0)
                        {
                            CALLAZA_m_DeleteMenuTree(callaza_a_sboParentMenuItem, callaza_l_sboMenuItem);
                        }
                        else if (callaza_l_sboMenuItem.Type == BoMenuType.mt_POPUP)
                        {
                            callaza_l_alSubMenus.Add(callaza_l_sboMenuItem);
                        }
                    }
                }
            }

            // Descent runs after the scan and only into listed ERP popups, so the main item is
            // also removed when it hangs inside such a popup.
            foreach(MenuItem callaza_l_sboMenuItem in callaza_l_alSubMenus)
            {
                CALLAZA_m_DeleteSelectedChilds(callaza_l_sboMenuItem, callaza_a_deMenu);
            }
        }

        /// <summary>
        /// Procedúra pre vytvorenie menu.
        /// </summary>
        private void CALLAZA_m_CreateMenus()
        {
            try
            {
                // One current item per level. They are declared outside the tree loop, so they
                // keep their values from one tree to the next until the first entries of the new
                // tree overwrite them.
                MenuItem callaza_l_sboLv1 = null;
                MenuItem callaza_l_sboLv2 = null;
                MenuItem callaza_l_sboLv3 = null;
                MenuItem callaza_l_sboLv4 = null;
                MenuItem callaza_l_sboLv5 = null;
                MenuItem callaza_l_sboLv6 = null;
                ArrayList callaza_l_alMenu = new ArrayList();
                // Zero-based insert index passed to SubMenus.Add, recomputed before each new item.
                int callaza_l_iPosition = 0;
                string callaza_l_sMenuText = "";
                bool callaza_l_bMenuPermitted = true;
                CALLAZA_e_MenuInfo callaza_l_enMenuType;

                // Two modes. When the add-on is active, every Normal or Licence entry the user is
                // permitted to see is created. Otherwise only Upgrade entries are built, together
                // with the parents they need.
                foreach (DictionaryEntry callaza_l_deMenu in callaza_i_htMenus)
                {
                    // Hashtable enumeration does not follow insertion order, so trees are built in
                    // the table's own order. Placement relative to other items comes from each
                    // record's beforeitem value.
                    callaza_l_alMenu = (ArrayList)callaza_l_deMenu.Value;

                    if (base.CALLAZA_p_AddOn.CALLAZA_p_AddOnActive)
                    {
                        for (int callaza_l_iPoc = 0; callaza_l_iPoc < callaza_l_alMenu.Count; callaza_l_iPoc += 10)
                        {
                            // Slot 4 holds the info group that CALLAZA_m_ConvertStringToMenuInfo
                            // produced from the file's info text.
                            callaza_l_enMenuType = (CALLAZA_e_MenuInfo)callaza_l_alMenu[callaza_l_iPoc + 4];                            
                            // Entries in other groups, such as Extended or Upgrade, are skipped
                            // here. The current-level variables keep pointing at the last created
                            // item of each level, so a skipped popup's children attach to the
                            // previous popup at that level.
                            if (callaza_i_alInfoNormal.Contains(callaza_l_enMenuType))
                            {
                                // Permission is checked only for entries in the normal groups,
                                // before the depth switch decides where the item goes.
                                callaza_l_bMenuPermitted = CALLAZA_m_IsPermittedMenuItem(ref callaza_l_alMenu, callaza_l_iPoc);
                                // Level N always hangs on the last item handled at level N-1. The
                                // flat depth-first order guarantees that this item is the right
                                // parent, provided the parent itself was created or looked up.
                                switch (callaza_l_alMenu[callaza_l_iPoc].ToString())
                                {
                                    case "1":
                                        if (callaza_l_bMenuPermitted)
                                        {
                                            // Own items, whose UIDs start with the add-on prefix,
                                            // are always added. A UID without the prefix names an
                                            // existing ERP menu: it is only reused via Item, and
                                            // created only if it is not there yet.
                                            if (callaza_l_alMenu[callaza_l_iPoc + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode) || !callaza_i_sboModuleMenuItem.SubMenus.Exists(callaza_l_alMenu[callaza_l_iPoc + 2].ToString()))
                                            {
                                                // An empty "beforeitem" appends the item at the end.
                                                // Otherwise the item goes right after the named
                                                // sibling, or at the end if that sibling is missing.
                                                if (callaza_l_alMenu[callaza_l_iPoc + 6].ToString() == "")
                                                {
                                                    // Using Count as the index places the new item after
                                                    // all existing items at this level.
                                                    callaza_l_iPosition = callaza_i_sboModuleMenuItem.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    // The sibling lookup returns the index just after
                                                    // the named sibling, or -1 when the sibling is
                                                    // missing.
                                                    callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_i_sboModuleMenuItem, callaza_l_alMenu[callaza_l_iPoc + 6].ToString());
                                                    callaza_l_iPosition = (callaza_l_iPosition < 0) ? callaza_i_sboModuleMenuItem.SubMenus.Count : callaza_l_iPosition;
                                                }
                                                // The demo flag in slot 9 may add a suffix to the
                                                // text from slot 3.
                                                callaza_l_sMenuText = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_alMenu[callaza_l_iPoc + 3].ToString(), callaza_l_alMenu[callaza_l_iPoc + 9].ToString());

                                                // POPUP or STRING comes from slot 1, which
                                                // CALLAZA_m_GetMenuDescription set according to
                                                // whether the row had children.
                                                if (callaza_l_alMenu[callaza_l_iPoc + 1].ToString() == "POPUP")
                                                {
                                                    // Add returns the new item, which then serves as the
                                                    // level-1 parent for the records that follow.
                                                    callaza_l_sboLv1 = callaza_i_sboModuleMenuItem.SubMenus.Add(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                }
                                                else
                                                {
                                                    callaza_l_sboLv1 = callaza_i_sboModuleMenuItem.SubMenus.Add(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_STRING, callaza_l_iPosition);
                                                }
                                                // The image is set after the item exists, using the
                                                // file name in slot 5.
                                                CALLAZA_m_SetMenuItemImage(callaza_l_sboLv1, callaza_l_alMenu, callaza_l_iPoc);                                               
                                            }
                                            else
                                            {
                                                // An ERP menu that is already present is taken as
                                                // the level-1 parent without being changed.
                                                callaza_l_sboLv1 = callaza_i_sboModuleMenuItem.SubMenus.Item(callaza_l_alMenu[callaza_l_iPoc + 2].ToString());
                                            }
                                        }
                                        break;
                                    // If the level-1 parent was not permitted, the level-1
                                    // variable still holds the previous tree's item or null.
                                    // Children are then attached to that item, or they fail.
                                    case "2":
                                        if (callaza_l_bMenuPermitted)
                                        {
                                            // Same rules as level 1, with the current level-1 item
                                            // as parent and its submenus searched for an existing
                                            // ERP menu.
                                            if (callaza_l_alMenu[callaza_l_iPoc + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode) || !callaza_l_sboLv1.SubMenus.Exists(callaza_l_alMenu[callaza_l_iPoc + 2].ToString()))
                                            {
                                                if (callaza_l_alMenu[callaza_l_iPoc + 6].ToString() == "")
                                                {
                                                    callaza_l_iPosition = callaza_l_sboLv1.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_sboLv1, callaza_l_alMenu[callaza_l_iPoc + 6].ToString());
                                                    callaza_l_iPosition = (callaza_l_iPosition < 0) ? callaza_l_sboLv1.SubMenus.Count : callaza_l_iPosition;
                                                }
                                                callaza_l_sMenuText = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_alMenu[callaza_l_iPoc + 3].ToString(), callaza_l_alMenu[callaza_l_iPoc + 9].ToString());

                                                if (callaza_l_alMenu[callaza_l_iPoc + 1].ToString() == "POPUP")
                                                {
                                                    callaza_l_sboLv2 = callaza_l_sboLv1.SubMenus.Add(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                }
                                                else
                                                {
                                                    callaza_l_sboLv2 = callaza_l_sboLv1.SubMenus.Add(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_STRING, callaza_l_iPosition);
                                                }
                                                CALLAZA_m_SetMenuItemImage(callaza_l_sboLv2, callaza_l_alMenu, callaza_l_iPoc);
                                            }
                                            else
                                            {
                                                // A non-prefixed UID that already exists under the
                                                // level-1 item is reused as the level-2 parent.
                                                callaza_l_sboLv2 = callaza_l_sboLv1.SubMenus.Item(callaza_l_alMenu[callaza_l_iPoc + 2].ToString());
                                            }
                                        }
                                        break;
                                    case "3":
                                        if (callaza_l_bMenuPermitted)
                                        {
                                            // Level 3 hangs on the current level-2 item under the
                                            // same rules.
                                            if (callaza_l_alMenu[callaza_l_iPoc + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode) || !callaza_l_sboLv2.SubMenus.Exists(callaza_l_alMenu[callaza_l_iPoc + 2].ToString()))
                                            {
                                                if (callaza_l_alMenu[callaza_l_iPoc + 6].ToString() == "")
                                                {
                                                    callaza_l_iPosition = callaza_l_sboLv2.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_sboLv2, callaza_l_alMenu[callaza_l_iPoc + 6].ToString());
                                                    callaza_l_iPosition = (callaza_l_iPosition < 0) ? callaza_l_sboLv2.SubMenus.Count : callaza_l_iPosition;
                                                }
                                                callaza_l_sMenuText = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_alMenu[callaza_l_iPoc + 3].ToString(), callaza_l_alMenu[callaza_l_iPoc + 9].ToString());

                                                if (callaza_l_alMenu[callaza_l_iPoc + 1].ToString() == "POPUP")
                                                {
                                                    callaza_l_sboLv3 = callaza_l_sboLv2.SubMenus.Add(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                }
                                                else
                                                {
                                                    callaza_l_sboLv3 = callaza_l_sboLv2.SubMenus.Add(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_STRING, callaza_l_iPosition);
                                                }
                                                CALLAZA_m_SetMenuItemImage(callaza_l_sboLv3, callaza_l_alMenu, callaza_l_iPoc);
                                            }
                                            else
                                            {
                                                callaza_l_sboLv3 = callaza_l_sboLv2.SubMenus.Item(callaza_l_alMenu[callaza_l_iPoc + 2].ToString());
                                            }
                                        }
                                        break;
                                    case "4":
                                        if (callaza_l_bMenuPermitted)
                                        {
                                            // Level 4 hangs on the current level-3 item under the
                                            // same rules.
                                            if (callaza_l_alMenu[callaza_l_iPoc + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode) || !callaza_l_sboLv3.SubMenus.Exists(callaza_l_alMenu[callaza_l_iPoc + 2].ToString()))
                                            {
                                                if (callaza_l_alMenu[callaza_l_iPoc + 6].ToString() == "")
                                                {
                                                    callaza_l_iPosition = callaza_l_sboLv3.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_sboLv3, callaza_l_alMenu[callaza_l_iPoc + 6].ToString());
                                                    callaza_l_iPosition = (callaza_l_iPosition < 0) ? callaza_l_sboLv3.SubMenus.Count : callaza_l_iPosition;
                                                }
                                                callaza_l_sMenuText = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_alMenu[callaza_l_iPoc + 3].ToString(), callaza_l_alMenu[callaza_l_iPoc + 9].ToString());

                                                if (callaza_l_alMenu[callaza_l_iPoc + 1].ToString() == "POPUP")
                                                {
                                                    callaza_l_sboLv4 = callaza_l_sboLv3.SubMenus.Add(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                }
                                                else
                                                {
                                                    callaza_l_sboLv4 = callaza_l_sboLv3.SubMenus.Add(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_STRING, callaza_l_iPosition);
                                                }
                                                CALLAZA_m_SetMenuItemImage(callaza_l_sboLv4, callaza_l_alMenu, callaza_l_iPoc);
                                            }
                                            else
                                            {
                                                callaza_l_sboLv4 = callaza_l_sboLv3.SubMenus.Item(callaza_l_alMenu[callaza_l_iPoc + 2].ToString());
                                            }
                                        }
                                        break;
                                    case "5":
                                        if (callaza_l_bMenuPermitted)
                                        {
                                            // Level 5 hangs on the current level-4 item under the
                                            // same rules.
                                            if (callaza_l_alMenu[callaza_l_iPoc + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode) || !callaza_l_sboLv4.SubMenus.Exists(callaza_l_alMenu[callaza_l_iPoc + 2].ToString()))
                                            {
                                                if (callaza_l_alMenu[callaza_l_iPoc + 6].ToString() == "")
                                                {
                                                    callaza_l_iPosition = callaza_l_sboLv4.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_sboLv4, callaza_l_alMenu[callaza_l_iPoc + 6].ToString());
                                                    callaza_l_iPosition = (callaza_l_iPosition < 0) ? callaza_l_sboLv4.SubMenus.Count : callaza_l_iPosition;
                                                }
                                                callaza_l_sMenuText = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_alMenu[callaza_l_iPoc + 3].ToString(), callaza_l_alMenu[callaza_l_iPoc + 9].ToString());

                                                if (callaza_l_alMenu[callaza_l_iPoc + 1].ToString() == "POPUP")
                                                {
                                                    callaza_l_sboLv5 = callaza_l_sboLv4.SubMenus.Add(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                }
                                                else
                                                {
                                                    callaza_l_sboLv5 = callaza_l_sboLv4.SubMenus.Add(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_STRING, callaza_l_iPosition);
                                                }
                                                CALLAZA_m_SetMenuItemImage(callaza_l_sboLv5, callaza_l_alMenu, callaza_l_iPoc);
                                            }
                                            else
                                            {
                                                callaza_l_sboLv5 = callaza_l_sboLv4.SubMenus.Item(callaza_l_alMenu[callaza_l_iPoc + 2].ToString());
                                            }
                                        }
                                        break;
                                    // Level 6 never checks for an existing ERP menu: its entries
                                    // are always added.
                                    case "6":
                                        if (callaza_l_bMenuPermitted)
                                        {
                                            // The position still follows beforeitem, but no Exists
                                            // or Item lookup is done, so a non-prefixed level-6
                                            // UID is added like an own item.
                                            if (callaza_l_alMenu[callaza_l_iPoc + 6].ToString() == "")
                                            {
                                                callaza_l_iPosition = callaza_l_sboLv5.SubMenus.Count;
                                            }
                                            else
                                            {
                                                callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_sboLv5, callaza_l_alMenu[callaza_l_iPoc + 6].ToString());
                                                callaza_l_iPosition = (callaza_l_iPosition < 0) ? callaza_l_sboLv5.SubMenus.Count : callaza_l_iPosition;
                                            }
                                            callaza_l_sMenuText = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_alMenu[callaza_l_iPoc + 3].ToString(), callaza_l_alMenu[callaza_l_iPoc + 9].ToString());

                                            if (callaza_l_alMenu[callaza_l_iPoc + 1].ToString() == "POPUP")
                                            {
                                                callaza_l_sboLv6 = callaza_l_sboLv5.SubMenus.Add(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                            }
                                            else
                                            {
                                                callaza_l_sboLv6 = callaza_l_sboLv5.SubMenus.Add(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_STRING, callaza_l_iPosition);
                                            }
                                            CALLAZA_m_SetMenuItemImage(callaza_l_sboLv6, callaza_l_alMenu, callaza_l_iPoc);
                                        }
                                        break;
                                }
                            }
                        }                        
                    }
                    else
                    {
                        // This is the width used when counters are padded in the structure keys.
                        // The Substring calls below assume every padded part is exactly this many
                        // characters long.
                        int callaza_l_iMenuLength = 3;
                        // htMenu1 maps a structure key to a list offset, and htMenu2 maps the
                        // offset back to its key. Both are filled by CALLAZA_m_GetMenuStructure
                        // for this tree only.
                        Hashtable callaza_l_htMenu1 = new Hashtable();
                        Hashtable callaza_l_htMenu2 = new Hashtable();
                        bool callaza_l_bUpgradeItems = false;

                        // Returns false when the tree has no Upgrade entries. In that case nothing
                        // at all is created for it while the add-on is inactive.
                        callaza_l_bUpgradeItems = CALLAZA_m_GetMenuStructure(ref callaza_l_htMenu1, ref callaza_l_htMenu2, callaza_l_alMenu, 10, callaza_l_iMenuLength, callaza_i_alInfoUpgrade);

                        if (callaza_l_bUpgradeItems)
                        {
                            string callaza_l_sIndex;
                            int callaza_l_iRodicL2, callaza_l_iRodicL3, callaza_l_iRodicL4, callaza_l_iRodicL5;
                            // The walk follows depth-first order, so the level variables still
                            // hold a record's ancestors unless a non-upgrade entry has cleared
                            // them.
                            for (int callaza_l_iPoc = 0; callaza_l_iPoc < callaza_l_alMenu.Count; callaza_l_iPoc += 10)
                            {
                                callaza_l_enMenuType = (CALLAZA_e_MenuInfo)callaza_l_alMenu[callaza_l_iPoc + 4];

                                switch (callaza_l_alMenu[callaza_l_iPoc].ToString())
                                {
                                    case "1": //level 1
                                        // Level 1 is always created or looked up, even when it is
                                        // not an Upgrade entry. It serves as the anchor for any
                                        // upgrade children below it.
                                        if (callaza_l_alMenu[callaza_l_iPoc + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
                                        {
                                            if (callaza_l_alMenu[callaza_l_iPoc + 6].ToString() == "")
                                            {
                                                callaza_l_iPosition = callaza_i_sboModuleMenuItem.SubMenus.Count;
                                            }
                                            else
                                            {
                                                callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_i_sboModuleMenuItem, callaza_l_alMenu[callaza_l_iPoc + 6].ToString());
                                                callaza_l_iPosition = (callaza_l_iPosition < 0) ? callaza_i_sboModuleMenuItem.SubMenus.Count : callaza_l_iPosition;
                                            }
                                            callaza_l_sMenuText = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_alMenu[callaza_l_iPoc + 3].ToString(), callaza_l_alMenu[callaza_l_iPoc + 9].ToString());

                                            if (callaza_l_alMenu[callaza_l_iPoc + 1].ToString() == "POPUP")
                                            {
                                                callaza_l_sboLv1 = callaza_i_sboModuleMenuItem.SubMenus.Add(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                            }
                                            else
                                            {
                                                callaza_l_sboLv1 = callaza_i_sboModuleMenuItem.SubMenus.Add(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_STRING, callaza_l_iPosition);
                                            }
                                            CALLAZA_m_SetMenuItemImage(callaza_l_sboLv1, callaza_l_alMenu, callaza_l_iPoc);
                                        }
                                        else
                                        {
                                            // A non-prefixed level-1 UID must already exist as an
                                            // ERP menu here, because Item is used without an
                                            // Exists check.
                                            callaza_l_sboLv1 = callaza_i_sboModuleMenuItem.SubMenus.Item(callaza_l_alMenu[callaza_l_iPoc + 2].ToString());
                                        }
                                        break;
                                    case "2": //level 2
                                        // Only Upgrade entries are built at level 2. Any other
                                        // entry only clears the deeper parent variables.
                                        if (callaza_i_alInfoUpgrade.Contains(callaza_l_enMenuType))
                                        {
                                            if (callaza_l_alMenu[callaza_l_iPoc + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
                                            {
                                                if (callaza_l_alMenu[callaza_l_iPoc + 6].ToString() == "")
                                                {
                                                    callaza_l_iPosition = callaza_l_sboLv1.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_sboLv1, callaza_l_alMenu[callaza_l_iPoc + 6].ToString());
                                                    callaza_l_iPosition = (callaza_l_iPosition < 0) ? callaza_l_sboLv1.SubMenus.Count : callaza_l_iPosition;
                                                }
                                                callaza_l_sMenuText = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_alMenu[callaza_l_iPoc + 3].ToString(), callaza_l_alMenu[callaza_l_iPoc + 9].ToString());

                                                if (callaza_l_alMenu[callaza_l_iPoc + 1].ToString() == "POPUP")
                                                {
                                                    callaza_l_sboLv2 = callaza_l_sboLv1.SubMenus.Add(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                }
                                                else
                                                {
                                                    callaza_l_sboLv2 = callaza_l_sboLv1.SubMenus.Add(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_STRING, callaza_l_iPosition);
                                                }
                                                CALLAZA_m_SetMenuItemImage(callaza_l_sboLv2, callaza_l_alMenu, callaza_l_iPoc);
                                            }
                                            else
                                            {
                                                // A non-prefixed upgrade UID is looked up under the
                                                // level-1 item instead of being added.
                                                callaza_l_sboLv2 = callaza_l_sboLv1.SubMenus.Item(callaza_l_alMenu[callaza_l_iPoc + 2].ToString());
                                            }
                                        }
                                        else
                                        {
                                            // When a non-upgrade entry is reached, the deeper
                                            // current-level variables are cleared. A following
                                            // upgrade child then knows that its ancestors were not
                                            // built and rebuilds them from the structure tables.
                                            callaza_l_sboLv6 = null;
                                            callaza_l_sboLv5 = null;
                                            callaza_l_sboLv4 = null;
                                            callaza_l_sboLv3 = null;
                                            callaza_l_sboLv2 = null;
                                        }
                                        break;
                                    case "3": //level 3
                                        if (callaza_i_alInfoUpgrade.Contains(callaza_l_enMenuType))
                                        {
                                            if (callaza_l_alMenu[callaza_l_iPoc + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
                                            {
                                                // The level-2 parent was skipped, so it is located
                                                // through the structure maps. htMenu2 maps the
                                                // child's list offset to its key. The key's middle
                                                // part (characters 4 to 6 when the width is 3) names
                                                // the parent's counter. That counter plus the level
                                                // digit and the padded value 1 form the parent's key
                                                // in htMenu1, which gives the parent's list offset.
                                                if (callaza_l_sboLv2 == null)
                                                {
                                                    // Example: a tree with level-1 A at offset 0,
                                                    // level-2 B at 10 (not an upgrade) and level-3 C at
                                                    // 20 (an upgrade). Writing P(n) for the padding
                                                    // helper's result, C's key is P(1)+"3"+P(1). Its
                                                    // middle part is P(1), so the parent key is
                                                    // P(1)+"2"+P(1), which htMenu1 maps to offset 10,
                                                    // and B is rebuilt from that record.
                                                    if (callaza_l_htMenu2.ContainsKey(callaza_l_iPoc))
                                                    {
                                                        callaza_l_sIndex = callaza_l_htMenu2[callaza_l_iPoc].ToString();
                                                        // The level-1 part of every level-2 key is P(1),
                                                        // because callaza_l_iL1K never changes from 1 and
                                                        // each list holds a single level-1 root, so
                                                        // appending the padded 1 restores the parent's full
                                                        // key.
                                                        callaza_l_sIndex = callaza_l_sIndex.Substring(callaza_l_iMenuLength + 1, callaza_l_iMenuLength) + "2" + CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_l_iMenuLength);
                                                        // int.Parse fails, and the menu build aborts, if the
                                                        // computed parent key is not present in htMenu1.
                                                        callaza_l_iRodicL2 = int.Parse(callaza_l_htMenu1[callaza_l_sIndex].ToString());

                                                        // Only the namespace prefix is checked here, not
                                                        // prefix + AddOnCode as for the entry itself. A
                                                        // recreated parent from another add-on under the
                                                        // same namespace is therefore added again instead of
                                                        // looked up.
                                                        if (callaza_l_alMenu[callaza_l_iRodicL2 + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                        {
                                                            // The rebuilt parent takes its position, text and
                                                            // image from its own record at offset
                                                            // callaza_l_iRodicL2, exactly as if it had been
                                                            // built in order.
                                                            if (callaza_l_alMenu[callaza_l_iRodicL2 + 6].ToString() == "")
                                                            {
                                                                callaza_l_iPosition = callaza_l_sboLv1.SubMenus.Count;
                                                            }
                                                            else
                                                            {
                                                                callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_sboLv1, callaza_l_alMenu[callaza_l_iRodicL2 + 6].ToString());
                                                                callaza_l_iPosition = (callaza_l_iPosition < 0) ? callaza_l_sboLv1.SubMenus.Count : callaza_l_iPosition;
                                                            }
                                                            callaza_l_sMenuText = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iRodicL2 + 2].ToString(), callaza_l_alMenu[callaza_l_iRodicL2 + 3].ToString(), callaza_l_alMenu[callaza_l_iRodicL2 + 9].ToString());

                                                            if (callaza_l_alMenu[callaza_l_iRodicL2 + 1].ToString() == "POPUP")
                                                            {
                                                                callaza_l_sboLv2 = callaza_l_sboLv1.SubMenus.Add(callaza_l_alMenu[callaza_l_iRodicL2 + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                            }
                                                            else
                                                            {
                                                                callaza_l_sboLv2 = callaza_l_sboLv1.SubMenus.Add(callaza_l_alMenu[callaza_l_iRodicL2 + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_STRING, callaza_l_iPosition);
                                                            }
                                                            CALLAZA_m_SetMenuItemImage(callaza_l_sboLv2, callaza_l_alMenu, callaza_l_iRodicL2);
                                                        }
                                                        else
                                                        {
                                                            // A parent UID without the namespace prefix is taken
                                                            // from the existing items under level 1.
                                                            callaza_l_sboLv2 = callaza_l_sboLv1.SubMenus.Item(callaza_l_alMenu[callaza_l_iRodicL2 + 2].ToString());
                                                        }
                                                    }
                                                }

                                                // If the parent could not be resolved because the
                                                // offset is not in htMenu2, the level-2 variable
                                                // stays null and the next statement throws.
                                                if (callaza_l_alMenu[callaza_l_iPoc + 6].ToString() == "")
                                                {
                                                    callaza_l_iPosition = callaza_l_sboLv2.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_sboLv2, callaza_l_alMenu[callaza_l_iPoc + 6].ToString());
                                                    callaza_l_iPosition = (callaza_l_iPosition < 0) ? callaza_l_sboLv2.SubMenus.Count : callaza_l_iPosition;
                                                }
                                                callaza_l_sMenuText = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_alMenu[callaza_l_iPoc + 3].ToString(), callaza_l_alMenu[callaza_l_iPoc + 9].ToString());

                                                if (callaza_l_alMenu[callaza_l_iPoc + 1].ToString() == "POPUP")
                                                {
                                                    callaza_l_sboLv3 = callaza_l_sboLv2.SubMenus.Add(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                }
                                                else
                                                {
                                                    callaza_l_sboLv3 = callaza_l_sboLv2.SubMenus.Add(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_STRING, callaza_l_iPosition);
                                                }
                                                CALLAZA_m_SetMenuItemImage(callaza_l_sboLv3, callaza_l_alMenu, callaza_l_iPoc);
                                            }
                                            else
                                            {
                                                // A non-prefixed upgrade UID is looked up under the
                                                // level-2 item instead of being added.
                                                callaza_l_sboLv3 = callaza_l_sboLv2.SubMenus.Item(callaza_l_alMenu[callaza_l_iPoc + 2].ToString());
                                            }
                                        }
                                        else
                                        {
                                            // A non-upgrade level-3 entry clears level 3 and
                                            // deeper but keeps the level-2 item as it is.
                                            callaza_l_sboLv3 = null;
                                            callaza_l_sboLv4 = null;
                                            callaza_l_sboLv5 = null;
                                            callaza_l_sboLv6 = null;
                                        }
                                        break;
                                    case "4": //level 4
                                        if (callaza_i_alInfoUpgrade.Contains(callaza_l_enMenuType))
                                        {
                                            if (callaza_l_alMenu[callaza_l_iPoc + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
                                            {
                                                // Missing ancestors are rebuilt from the nearest
                                                // missing one upward, each one through the same key
                                                // arithmetic, before the entry itself is added.
                                                if (callaza_l_sboLv3 == null)
                                                {
                                                    // First the level-3 parent's offset is found from
                                                    // this entry's key. Then, if level 2 is missing as
                                                    // well, the grandparent's offset is found from the
                                                    // parent's key in the same way.
                                                    if (callaza_l_htMenu2.ContainsKey(callaza_l_iPoc))
                                                    {
                                                        callaza_l_sIndex = callaza_l_htMenu2[callaza_l_iPoc].ToString();
                                                        callaza_l_sIndex = callaza_l_sIndex.Substring(callaza_l_iMenuLength + 1, callaza_l_iMenuLength) + "3" + CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_l_iMenuLength);
                                                        callaza_l_iRodicL3 = int.Parse(callaza_l_htMenu1[callaza_l_sIndex].ToString());

                                                        if (callaza_l_sboLv2 == null)
                                                        {
                                                            if (callaza_l_htMenu2.ContainsKey(callaza_l_iRodicL3))
                                                            {
                                                                callaza_l_sIndex = callaza_l_htMenu2[callaza_l_iRodicL3].ToString();
                                                                callaza_l_sIndex = callaza_l_sIndex.Substring(callaza_l_iMenuLength + 1, callaza_l_iMenuLength) + "2" + CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_l_iMenuLength);
                                                                callaza_l_iRodicL2 = int.Parse(callaza_l_htMenu1[callaza_l_sIndex].ToString());

                                                                if (callaza_l_alMenu[callaza_l_iRodicL2 + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                                {
                                                                    if (callaza_l_alMenu[callaza_l_iRodicL2 + 6].ToString() == "")
                                                                    {
                                                                        callaza_l_iPosition = callaza_l_sboLv1.SubMenus.Count;
                                                                    }
                                                                    else
                                                                    {
                                                                        callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_sboLv1, callaza_l_alMenu[callaza_l_iRodicL2 + 6].ToString());
                                                                        callaza_l_iPosition = (callaza_l_iPosition < 0) ? callaza_l_sboLv1.SubMenus.Count : callaza_l_iPosition;
                                                                    }
                                                                    callaza_l_sMenuText = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iRodicL2 + 2].ToString(), callaza_l_alMenu[callaza_l_iRodicL2 + 3].ToString(), callaza_l_alMenu[callaza_l_iRodicL2 + 9].ToString());

                                                                    if (callaza_l_alMenu[callaza_l_iRodicL2 + 1].ToString() == "POPUP")
                                                                    {
                                                                        callaza_l_sboLv2 = callaza_l_sboLv1.SubMenus.Add(callaza_l_alMenu[callaza_l_iRodicL2 + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                                    }
                                                                    else
                                                                    {
                                                                        callaza_l_sboLv2 = callaza_l_sboLv1.SubMenus.Add(callaza_l_alMenu[callaza_l_iRodicL2 + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_STRING, callaza_l_iPosition);
                                                                    }
                                                                    CALLAZA_m_SetMenuItemImage(callaza_l_sboLv2, callaza_l_alMenu, callaza_l_iRodicL2);
                                                                }
                                                                else
                                                                {
                                                                    callaza_l_sboLv2 = callaza_l_sboLv1.SubMenus.Item(callaza_l_alMenu[callaza_l_iRodicL2 + 2].ToString());
                                                                }
                                                            }
                                                        }

                                                        // The level-3 parent is built after any missing
                                                        // level-2 item, so it is added under the item that
                                                        // now holds level 2.
                                                        if (callaza_l_alMenu[callaza_l_iRodicL3 + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                        {
                                                            if (callaza_l_alMenu[callaza_l_iRodicL3 + 6].ToString() == "")
                                                            {
                                                                callaza_l_iPosition = callaza_l_sboLv2.SubMenus.Count;
                                                            }
                                                            else
                                                            {
                                                                callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_sboLv2, callaza_l_alMenu[callaza_l_iRodicL3 + 6].ToString());
                                                                callaza_l_iPosition = (callaza_l_iPosition < 0) ? callaza_l_sboLv2.SubMenus.Count : callaza_l_iPosition;
                                                            }
                                                            callaza_l_sMenuText = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iRodicL3 + 2].ToString(), callaza_l_alMenu[callaza_l_iRodicL3 + 3].ToString(), callaza_l_alMenu[callaza_l_iRodicL3 + 9].ToString());

                                                            if (callaza_l_alMenu[callaza_l_iRodicL3 + 1].ToString() == "POPUP")
                                                            {
                                                                callaza_l_sboLv3 = callaza_l_sboLv2.SubMenus.Add(callaza_l_alMenu[callaza_l_iRodicL3 + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                            }
                                                            else
                                                            {
                                                                callaza_l_sboLv3 = callaza_l_sboLv2.SubMenus.Add(callaza_l_alMenu[callaza_l_iRodicL3 + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_STRING, callaza_l_iPosition);
                                                            }
                                                            CALLAZA_m_SetMenuItemImage(callaza_l_sboLv3, callaza_l_alMenu, callaza_l_iRodicL3);
                                                        }
                                                        else
                                                        {
                                                            callaza_l_sboLv3 = callaza_l_sboLv2.SubMenus.Item(callaza_l_alMenu[callaza_l_iRodicL3 + 2].ToString());
                                                        }
                                                    }
                                                }

                                                if (callaza_l_alMenu[callaza_l_iPoc + 6].ToString() == "")
                                                {
                                                    callaza_l_iPosition = callaza_l_sboLv3.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_sboLv3, callaza_l_alMenu[callaza_l_iPoc + 6].ToString());
                                                    callaza_l_iPosition = (callaza_l_iPosition < 0) ? callaza_l_sboLv3.SubMenus.Count : callaza_l_iPosition;
                                                }
                                                callaza_l_sMenuText = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_alMenu[callaza_l_iPoc + 3].ToString(), callaza_l_alMenu[callaza_l_iPoc + 9].ToString());

                                                if (callaza_l_alMenu[callaza_l_iPoc + 1].ToString() == "POPUP")
                                                {
                                                    callaza_l_sboLv4 = callaza_l_sboLv3.SubMenus.Add(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                }
                                                else
                                                {
                                                    callaza_l_sboLv4 = callaza_l_sboLv3.SubMenus.Add(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_STRING, callaza_l_iPosition);
                                                }
                                                CALLAZA_m_SetMenuItemImage(callaza_l_sboLv4, callaza_l_alMenu, callaza_l_iPoc);
                                            }
                                            else
                                            {
                                                // A non-prefixed upgrade UID is looked up under the
                                                // level-3 item instead of being added.
                                                callaza_l_sboLv4 = callaza_l_sboLv3.SubMenus.Item(callaza_l_alMenu[callaza_l_iPoc + 2].ToString());
                                            }
                                        }
                                        else
                                        {
                                            // Clears level 4 and deeper; levels 2 and 3 stay as
                                            // they were.
                                            callaza_l_sboLv4 = null;
                                            callaza_l_sboLv5 = null;
                                            callaza_l_sboLv6 = null;
                                        }
                                        break;
                                    case "5": //level 5
                                        if (callaza_i_alInfoUpgrade.Contains(callaza_l_enMenuType))
                                        {
                                            if (callaza_l_alMenu[callaza_l_iPoc + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
                                            {
                                                // Up to three missing ancestors are resolved here.
                                                // Their offsets are found from the bottom up, and
                                                // the items are then built from the top down, level
                                                // 2 first, so each one has its parent in place.
                                                if (callaza_l_sboLv4 == null)
                                                {
                                                    if (callaza_l_htMenu2.ContainsKey(callaza_l_iPoc))
                                                    {
                                                        callaza_l_sIndex = callaza_l_htMenu2[callaza_l_iPoc].ToString();
                                                        callaza_l_sIndex = callaza_l_sIndex.Substring(callaza_l_iMenuLength + 1, callaza_l_iMenuLength) + "4" + CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_l_iMenuLength);
                                                        callaza_l_iRodicL4 = int.Parse(callaza_l_htMenu1[callaza_l_sIndex].ToString());

                                                        if (callaza_l_sboLv3 == null)
                                                        {
                                                            if (callaza_l_htMenu2.ContainsKey(callaza_l_iRodicL4))
                                                            {
                                                                callaza_l_sIndex = callaza_l_htMenu2[callaza_l_iRodicL4].ToString();
                                                                callaza_l_sIndex = callaza_l_sIndex.Substring(callaza_l_iMenuLength + 1, callaza_l_iMenuLength) + "3" + CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_l_iMenuLength);
                                                                callaza_l_iRodicL3 = int.Parse(callaza_l_htMenu1[callaza_l_sIndex].ToString());

                                                                if (callaza_l_sboLv2 == null)
                                                                {
                                                                    if (callaza_l_htMenu2.ContainsKey(callaza_l_iRodicL3))
                                                                    {
                                                                        callaza_l_sIndex = callaza_l_htMenu2[callaza_l_iRodicL3].ToString();
                                                                        callaza_l_sIndex = callaza_l_sIndex.Substring(callaza_l_iMenuLength + 1, callaza_l_iMenuLength) + "2" + CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_l_iMenuLength);
                                                                        callaza_l_iRodicL2 = int.Parse(callaza_l_htMenu1[callaza_l_sIndex].ToString());

                                                                        if (callaza_l_alMenu[callaza_l_iRodicL2 + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                                        {
                                                                            if (callaza_l_alMenu[callaza_l_iRodicL2 + 6].ToString() == "")
                                                                            {
                                                                                callaza_l_iPosition = callaza_l_sboLv1.SubMenus.Count;
                                                                            }
                                                                            else
                                                                            {
                                                                                callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_sboLv1, callaza_l_alMenu[callaza_l_iRodicL2 + 6].ToString());
                                                                                callaza_l_iPosition = (callaza_l_iPosition < 0) ? callaza_l_sboLv1.SubMenus.Count : callaza_l_iPosition;
                                                                            }
                                                                            callaza_l_sMenuText = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iRodicL2 + 2].ToString(), callaza_l_alMenu[callaza_l_iRodicL2 + 3].ToString(), callaza_l_alMenu[callaza_l_iRodicL2 + 9].ToString());

                                                                            if (callaza_l_alMenu[callaza_l_iRodicL2 + 1].ToString() == "POPUP")
                                                                            {
                                                                                callaza_l_sboLv2 = callaza_l_sboLv1.SubMenus.Add(callaza_l_alMenu[callaza_l_iRodicL2 + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                                            }
                                                                            else
                                                                            {
                                                                                callaza_l_sboLv2 = callaza_l_sboLv1.SubMenus.Add(callaza_l_alMenu[callaza_l_iRodicL2 + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_STRING, callaza_l_iPosition);
                                                                            }
                                                                            CALLAZA_m_SetMenuItemImage(callaza_l_sboLv2, callaza_l_alMenu, callaza_l_iRodicL2);
                                                                        }
                                                                        else
                                                                        {
                                                                            callaza_l_sboLv2 = callaza_l_sboLv1.SubMenus.Item(callaza_l_alMenu[callaza_l_iRodicL2 + 2].ToString());
                                                                        }
                                                                    }
                                                                }

                                                                if (callaza_l_alMenu[callaza_l_iRodicL3 + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                                {
                                                                    if (callaza_l_alMenu[callaza_l_iRodicL3 + 6].ToString() == "")
                                                                    {
                                                                        callaza_l_iPosition = callaza_l_sboLv2.SubMenus.Count;
                                                                    }
                                                                    else
                                                                    {
                                                                        callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_sboLv2, callaza_l_alMenu[callaza_l_iRodicL3 + 6].ToString());
                                                                        callaza_l_iPosition = (callaza_l_iPosition < 0) ? callaza_l_sboLv2.SubMenus.Count : callaza_l_iPosition;
                                                                    }
                                                                    callaza_l_sMenuText = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iRodicL3 + 2].ToString(), callaza_l_alMenu[callaza_l_iRodicL3 + 3].ToString(), callaza_l_alMenu[callaza_l_iRodicL3 + 9].ToString());

                                                                    if (callaza_l_alMenu[callaza_l_iRodicL3 + 1].ToString() == "POPUP")
                                                                    {
                                                                        callaza_l_sboLv3 = callaza_l_sboLv2.SubMenus.Add(callaza_l_alMenu[callaza_l_iRodicL3 + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                                    }
                                                                    else
                                                                    {
                                                                        callaza_l_sboLv3 = callaza_l_sboLv2.SubMenus.Add(callaza_l_alMenu[callaza_l_iRodicL3 + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_STRING, callaza_l_iPosition);
                                                                    }
                                                                    CALLAZA_m_SetMenuItemImage(callaza_l_sboLv3, callaza_l_alMenu, callaza_l_iRodicL3);
                                                                }
                                                                else
                                                                {
                                                                    callaza_l_sboLv3 = callaza_l_sboLv2.SubMenus.Item(callaza_l_alMenu[callaza_l_iRodicL3 + 2].ToString());
                                                                }
                                                            }
                                                        }

                                                        // The level-4 parent is built last, just before the
                                                        // level-5 entry that needs it.
                                                        if (callaza_l_alMenu[callaza_l_iRodicL4 + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                        {
                                                            if (callaza_l_alMenu[callaza_l_iRodicL4 + 6].ToString() == "")
                                                            {
                                                                callaza_l_iPosition = callaza_l_sboLv3.SubMenus.Count;
                                                            }
                                                            else
                                                            {
                                                                callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_sboLv3, callaza_l_alMenu[callaza_l_iRodicL4 + 6].ToString());
                                                                callaza_l_iPosition = (callaza_l_iPosition < 0) ? callaza_l_sboLv3.SubMenus.Count : callaza_l_iPosition;
                                                            }
                                                            callaza_l_sMenuText = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iRodicL4 + 2].ToString(), callaza_l_alMenu[callaza_l_iRodicL4 + 3].ToString(), callaza_l_alMenu[callaza_l_iRodicL4 + 9].ToString());

                                                            if (callaza_l_alMenu[callaza_l_iRodicL4 + 1].ToString() == "POPUP")
                                                            {
                                                                callaza_l_sboLv4 = callaza_l_sboLv3.SubMenus.Add(callaza_l_alMenu[callaza_l_iRodicL4 + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                            }
                                                            else
                                                            {
                                                                callaza_l_sboLv4 = callaza_l_sboLv3.SubMenus.Add(callaza_l_alMenu[callaza_l_iRodicL4 + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_STRING, callaza_l_iPosition);
                                                            }
                                                            CALLAZA_m_SetMenuItemImage(callaza_l_sboLv4, callaza_l_alMenu, callaza_l_iRodicL4);
                                                        }
                                                        else
                                                        {
                                                            callaza_l_sboLv4 = callaza_l_sboLv3.SubMenus.Item(callaza_l_alMenu[callaza_l_iRodicL4 + 2].ToString());
                                                        }
                                                    }
                                                }

                                                if (callaza_l_alMenu[callaza_l_iPoc + 6].ToString() == "")
                                                {
                                                    callaza_l_iPosition = callaza_l_sboLv4.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_sboLv4, callaza_l_alMenu[callaza_l_iPoc + 6].ToString());
                                                    callaza_l_iPosition = (callaza_l_iPosition < 0) ? callaza_l_sboLv4.SubMenus.Count : callaza_l_iPosition;
                                                }
                                                callaza_l_sMenuText = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_alMenu[callaza_l_iPoc + 3].ToString(), callaza_l_alMenu[callaza_l_iPoc + 9].ToString());

                                                if (callaza_l_alMenu[callaza_l_iPoc + 1].ToString() == "POPUP")
                                                {
                                                    callaza_l_sboLv5 = callaza_l_sboLv4.SubMenus.Add(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                }
                                                else
                                                {
                                                    callaza_l_sboLv5 = callaza_l_sboLv4.SubMenus.Add(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_STRING, callaza_l_iPosition);
                                                }
                                                CALLAZA_m_SetMenuItemImage(callaza_l_sboLv5, callaza_l_alMenu, callaza_l_iPoc);
                                            }
                                            else
                                            {
                                                callaza_l_sboLv5 = callaza_l_sboLv4.SubMenus.Item(callaza_l_alMenu[callaza_l_iPoc + 2].ToString());
                                            }
                                        }
                                        else
                                        {
                                            // Clears levels 5 and 6 only; the shallower parents
                                            // are kept.
                                            callaza_l_sboLv5 = null;
                                            callaza_l_sboLv6 = null;
                                        }
                                        break;
                                    case "6": // level 6
                                        if (callaza_i_alInfoUpgrade.Contains(callaza_l_enMenuType))
                                        {
                                            // Level 6 rebuilds up to four missing ancestors by the
                                            // same chained key lookups. Unlike levels 2 to 5, the
                                            // entry itself is added without a prefix test, so a
                                            // non-prefixed level-6 UID is also created rather than
                                            // looked up.
                                            if (callaza_l_sboLv5 == null)
                                            {
                                                if (callaza_l_htMenu2.ContainsKey(callaza_l_iPoc))
                                                {
                                                    callaza_l_sIndex = callaza_l_htMenu2[callaza_l_iPoc].ToString();
                                                    callaza_l_sIndex = callaza_l_sIndex.Substring(callaza_l_iMenuLength + 1, callaza_l_iMenuLength) + "5" + CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_l_iMenuLength);
                                                    callaza_l_iRodicL5 = int.Parse(callaza_l_htMenu1[callaza_l_sIndex].ToString());

                                                    if (callaza_l_sboLv4 == null)
                                                    {
                                                        if (callaza_l_htMenu2.ContainsKey(callaza_l_iRodicL5))
                                                        {
                                                            callaza_l_sIndex = callaza_l_htMenu2[callaza_l_iRodicL5].ToString();
                                                            callaza_l_sIndex = callaza_l_sIndex.Substring(callaza_l_iMenuLength + 1, callaza_l_iMenuLength) + "4" + CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_l_iMenuLength);
                                                            callaza_l_iRodicL4 = int.Parse(callaza_l_htMenu1[callaza_l_sIndex].ToString());

                                                            if (callaza_l_sboLv3 == null)
                                                            {
                                                                if (callaza_l_htMenu2.ContainsKey(callaza_l_iRodicL4))
                                                                {
                                                                    callaza_l_sIndex = callaza_l_htMenu2[callaza_l_iRodicL4].ToString();
                                                                    callaza_l_sIndex = callaza_l_sIndex.Substring(callaza_l_iMenuLength + 1, callaza_l_iMenuLength) + "3" + CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_l_iMenuLength);
                                                                    callaza_l_iRodicL3 = int.Parse(callaza_l_htMenu1[callaza_l_sIndex].ToString());

                                                                    if (callaza_l_sboLv2 == null)
                                                                    {
                                                                        if (callaza_l_htMenu2.ContainsKey(callaza_l_iRodicL3))
                                                                        {
                                                                            callaza_l_sIndex = callaza_l_htMenu2[callaza_l_iRodicL3].ToString();
                                                                            callaza_l_sIndex = callaza_l_sIndex.Substring(callaza_l_iMenuLength + 1, callaza_l_iMenuLength) + "2" + CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_l_iMenuLength);
                                                                            callaza_l_iRodicL2 = int.Parse(callaza_l_htMenu1[callaza_l_sIndex].ToString());

                                                                            if (callaza_l_alMenu[callaza_l_iRodicL2 + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                                            {
                                                                                if (callaza_l_alMenu[callaza_l_iRodicL2 + 6].ToString() == "")
                                                                                {
                                                                                    callaza_l_iPosition = callaza_l_sboLv1.SubMenus.Count;
                                                                                }
                                                                                else
                                                                                {
                                                                                    callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_sboLv1, callaza_l_alMenu[callaza_l_iRodicL2 + 6].ToString());
                                                                                    callaza_l_iPosition = (callaza_l_iPosition < 0) ? callaza_l_sboLv1.SubMenus.Count : callaza_l_iPosition;
                                                                                }
                                                                                callaza_l_sMenuText = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iRodicL2 + 2].ToString(), callaza_l_alMenu[callaza_l_iRodicL2 + 3].ToString(), callaza_l_alMenu[callaza_l_iRodicL2 + 9].ToString());

                                                                                if (callaza_l_alMenu[callaza_l_iRodicL2 + 1].ToString() == "POPUP")
                                                                                {
                                                                                    callaza_l_sboLv2 = callaza_l_sboLv1.SubMenus.Add(callaza_l_alMenu[callaza_l_iRodicL2 + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                                                }
                                                                                else
                                                                                {
                                                                                    callaza_l_sboLv2 = callaza_l_sboLv1.SubMenus.Add(callaza_l_alMenu[callaza_l_iRodicL2 + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_STRING, callaza_l_iPosition);
                                                                                }
                                                                                CALLAZA_m_SetMenuItemImage(callaza_l_sboLv2, callaza_l_alMenu, callaza_l_iRodicL2);
                                                                            }
                                                                            else
                                                                            {
                                                                                callaza_l_sboLv2 = callaza_l_sboLv1.SubMenus.Item(callaza_l_alMenu[callaza_l_iRodicL2 + 2].ToString());
                                                                            }
                                                                        }
                                                                    }

                                                                    if (callaza_l_alMenu[callaza_l_iRodicL3 + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                                    {
                                                                        if (callaza_l_alMenu[callaza_l_iRodicL3 + 6].ToString() == "")
                                                                        {
                                                                            callaza_l_iPosition = callaza_l_sboLv2.SubMenus.Count;
                                                                        }
                                                                        else
                                                                        {
                                                                            callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_sboLv2, callaza_l_alMenu[callaza_l_iRodicL3 + 6].ToString());
                                                                            callaza_l_iPosition = (callaza_l_iPosition < 0) ? callaza_l_sboLv2.SubMenus.Count : callaza_l_iPosition;
                                                                        }
                                                                        callaza_l_sMenuText = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iRodicL3 + 2].ToString(), callaza_l_alMenu[callaza_l_iRodicL3 + 3].ToString(), callaza_l_alMenu[callaza_l_iRodicL3 + 9].ToString());

                                                                        if (callaza_l_alMenu[callaza_l_iRodicL3 + 1].ToString() == "POPUP")
                                                                        {
                                                                            callaza_l_sboLv3 = callaza_l_sboLv2.SubMenus.Add(callaza_l_alMenu[callaza_l_iRodicL3 + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                                        }
                                                                        else
                                                                        {
                                                                            callaza_l_sboLv3 = callaza_l_sboLv2.SubMenus.Add(callaza_l_alMenu[callaza_l_iRodicL3 + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_STRING, callaza_l_iPosition);
                                                                        }
                                                                        CALLAZA_m_SetMenuItemImage(callaza_l_sboLv3, callaza_l_alMenu, callaza_l_iRodicL3);
                                                                    }
                                                                    else
                                                                    {
                                                                        callaza_l_sboLv3 = callaza_l_sboLv2.SubMenus.Item(callaza_l_alMenu[callaza_l_iRodicL3 + 2].ToString());
                                                                    }
                                                                }
                                                            }

                                                            if (callaza_l_alMenu[callaza_l_iRodicL4 + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                            {
                                                                if (callaza_l_alMenu[callaza_l_iRodicL4 + 6].ToString() == "")
                                                                {
                                                                    callaza_l_iPosition = callaza_l_sboLv3.SubMenus.Count;
                                                                }
                                                                else
                                                                {
                                                                    callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_sboLv3, callaza_l_alMenu[callaza_l_iRodicL4 + 6].ToString());
                                                                    callaza_l_iPosition = (callaza_l_iPosition < 0) ? callaza_l_sboLv3.SubMenus.Count : callaza_l_iPosition;
                                                                }
                                                                callaza_l_sMenuText = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iRodicL4 + 2].ToString(), callaza_l_alMenu[callaza_l_iRodicL4 + 3].ToString(), callaza_l_alMenu[callaza_l_iRodicL4 + 9].ToString());

                                                                if (callaza_l_alMenu[callaza_l_iRodicL4 + 1].ToString() == "POPUP")
                                                                {
                                                                    callaza_l_sboLv4 = callaza_l_sboLv3.SubMenus.Add(callaza_l_alMenu[callaza_l_iRodicL4 + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                                }
                                                                else
                                                                {
                                                                    callaza_l_sboLv4 = callaza_l_sboLv3.SubMenus.Add(callaza_l_alMenu[callaza_l_iRodicL4 + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_STRING, callaza_l_iPosition);
                                                                }
                                                                CALLAZA_m_SetMenuItemImage(callaza_l_sboLv4, callaza_l_alMenu, callaza_l_iRodicL4);
                                                            }
                                                            else
                                                            {
                                                                callaza_l_sboLv4 = callaza_l_sboLv3.SubMenus.Item(callaza_l_alMenu[callaza_l_iRodicL4 + 2].ToString());
                                                            }
                                                        }
                                                    }

                                                    if (callaza_l_alMenu[callaza_l_iRodicL5 + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                    {
                                                        if (callaza_l_alMenu[callaza_l_iRodicL5 + 6].ToString() == "")
                                                        {
                                                            callaza_l_iPosition = callaza_l_sboLv4.SubMenus.Count;
                                                        }
                                                        else
                                                        {
                                                            callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_sboLv4, callaza_l_alMenu[callaza_l_iRodicL5 + 6].ToString());
                                                            callaza_l_iPosition = (callaza_l_iPosition < 0) ? callaza_l_sboLv4.SubMenus.Count : callaza_l_iPosition;
                                                        }
                                                        callaza_l_sMenuText = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iRodicL5 + 2].ToString(), callaza_l_alMenu[callaza_l_iRodicL5 + 3].ToString(), callaza_l_alMenu[callaza_l_iRodicL5 + 9].ToString());

                                                        if (callaza_l_alMenu[callaza_l_iRodicL5 + 1].ToString() == "POPUP")
                                                        {
                                                            callaza_l_sboLv5 = callaza_l_sboLv4.SubMenus.Add(callaza_l_alMenu[callaza_l_iRodicL5 + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                        }
                                                        else
                                                        {
                                                            callaza_l_sboLv5 = callaza_l_sboLv4.SubMenus.Add(callaza_l_alMenu[callaza_l_iRodicL5 + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_STRING, callaza_l_iPosition);
                                                        }
                                                        CALLAZA_m_SetMenuItemImage(callaza_l_sboLv5, callaza_l_alMenu, callaza_l_iRodicL5);
                                                    }
                                                    else
                                                    {
                                                        callaza_l_sboLv5 = callaza_l_sboLv4.SubMenus.Item(callaza_l_alMenu[callaza_l_iRodicL5 + 2].ToString());
                                                    }
                                                }
                                            }

                                            if (callaza_l_alMenu[callaza_l_iPoc + 6].ToString() == "")
                                            {
                                                callaza_l_iPosition = callaza_l_sboLv5.SubMenus.Count;
                                            }
                                            else
                                            {
                                                callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_sboLv5, callaza_l_alMenu[callaza_l_iPoc + 6].ToString());
                                                callaza_l_iPosition = (callaza_l_iPosition < 0) ? callaza_l_sboLv5.SubMenus.Count : callaza_l_iPosition;
                                            }
                                            callaza_l_sMenuText = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_alMenu[callaza_l_iPoc + 3].ToString(), callaza_l_alMenu[callaza_l_iPoc + 9].ToString());

                                            if (callaza_l_alMenu[callaza_l_iPoc + 1].ToString() == "POPUP")
                                            {
                                                callaza_l_sboLv6 = callaza_l_sboLv5.SubMenus.Add(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                            }
                                            else
                                            {
                                                callaza_l_sboLv6 = callaza_l_sboLv5.SubMenus.Add(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_STRING, callaza_l_iPosition);
                                            }
                                            CALLAZA_m_SetMenuItemImage(callaza_l_sboLv6, callaza_l_alMenu, callaza_l_iPoc);
                                        }
                                        else
                                        {
                                            callaza_l_sboLv6 = null;
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception callaza_a_e)
            {
                throw callaza_a_e;
            }
        }

        /// <summary>
        /// Procedúra pre vytvorenie rozšíreného menu.
        /// </summary>
        private void CALLAZA_m_CreateMenusExtended()
        {
            try
            {
                MenuItem callaza_l_sboLv1 = null;
                MenuItem callaza_l_sboLv2 = null;
                MenuItem callaza_l_sboLv3 = null;
                MenuItem callaza_l_sboLv4 = null;
                MenuItem callaza_l_sboLv5 = null;
                MenuItem callaza_l_sboLv6 = null;
                ArrayList callaza_l_alMenu = new ArrayList();
                int callaza_l_iPosition = 0;
                string callaza_l_sMenuText = "";
                bool callaza_l_bMenuPermitted = true;


                foreach (DictionaryEntry callaza_l_deMenu in callaza_i_htMenus)
                {
                    callaza_l_alMenu = (ArrayList)callaza_l_deMenu.Value;
                    // While the add-on is inactive, nothing extended is built for any tree.
                    if (base.CALLAZA_p_AddOn.CALLAZA_p_AddOnActive)
                    {
                        for (int callaza_l_iPoc = 0; callaza_l_iPoc < callaza_l_alMenu.Count; callaza_l_iPoc += 10)
                        {
                            // Builds only the Extended and LicenceExtended entries on top of the
                            // normal menu, which must already exist. Other entries are only looked
                            // up so that they can act as parents.
                            CALLAZA_e_MenuInfo callaza_l_enMenuType = (CALLAZA_e_MenuInfo)callaza_l_alMenu[callaza_l_iPoc + 4];

                            // Unlike the normal build, permission is checked for every entry. A
                            // parent the user may not see is neither built nor looked up, and its
                            // children use whatever item that level variable still holds.
                            callaza_l_bMenuPermitted = CALLAZA_m_IsPermittedMenuItem(ref callaza_l_alMenu, callaza_l_iPoc);
                            switch (callaza_l_alMenu[callaza_l_iPoc].ToString())
                            {
                                case "1":
                                    if (callaza_l_bMenuPermitted)
                                    {
                                        // A non-prefixed level-1 UID must already exist as an ERP
                                        // menu, because Item throws otherwise.
                                        if (callaza_l_alMenu[callaza_l_iPoc + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
                                        {
                                            // A prefixed level-1 item is created only if the
                                            // normal build has not already added it; otherwise the
                                            // existing item is used as the parent.
                                            if (!callaza_i_sboModuleMenuItem.SubMenus.Exists(callaza_l_alMenu[callaza_l_iPoc + 2].ToString()))
                                            {
                                                if (callaza_l_alMenu[callaza_l_iPoc + 6].ToString() == "")
                                                {
                                                    callaza_l_iPosition = callaza_i_sboModuleMenuItem.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_i_sboModuleMenuItem, callaza_l_alMenu[callaza_l_iPoc + 6].ToString());
                                                    callaza_l_iPosition = (callaza_l_iPosition < 0) ? callaza_i_sboModuleMenuItem.SubMenus.Count : callaza_l_iPosition;
                                                }
                                                callaza_l_sMenuText = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_alMenu[callaza_l_iPoc + 3].ToString(), callaza_l_alMenu[callaza_l_iPoc + 9].ToString());
                                                if (callaza_l_alMenu[callaza_l_iPoc + 1].ToString() == "POPUP")
                                                {
                                                    callaza_l_sboLv1 = callaza_i_sboModuleMenuItem.SubMenus.Add(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                }
                                                else
                                                {
                                                    callaza_l_sboLv1 = callaza_i_sboModuleMenuItem.SubMenus.Add(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_STRING, callaza_l_iPosition);
                                                }
                                                CALLAZA_m_SetMenuItemImage(callaza_l_sboLv1, callaza_l_alMenu, callaza_l_iPoc);
                                            }
                                            else
                                            {
                                                callaza_l_sboLv1 = callaza_i_sboModuleMenuItem.SubMenus.Item(callaza_l_alMenu[callaza_l_iPoc + 2].ToString());
                                            }
                                        }
                                        else
                                        {
                                            callaza_l_sboLv1 = callaza_i_sboModuleMenuItem.SubMenus.Item(callaza_l_alMenu[callaza_l_iPoc + 2].ToString());
                                        }
                                    }
                                    break;
                                case "2":
                                    if (callaza_l_bMenuPermitted)
                                    {
                                        if (callaza_i_alInfoExtended.Contains(callaza_l_enMenuType))
                                        {
                                            // Set as soon as one extended entry is permitted. It
                                            // is never cleared here; only deleting the extended
                                            // menu clears it.
                                            CALLAZA_p_MenuUserExtended = true;
                                            // Unlike the normal build, an existing UID is reused
                                            // even when it has the add-on prefix, so a repeated
                                            // call does not add duplicates.
                                            if (!callaza_l_sboLv1.SubMenus.Exists(callaza_l_alMenu[callaza_l_iPoc + 2].ToString()))
                                            {
                                                if (callaza_l_alMenu[callaza_l_iPoc + 6].ToString() == "")
                                                {
                                                    callaza_l_iPosition = callaza_l_sboLv1.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_sboLv1, callaza_l_alMenu[callaza_l_iPoc + 6].ToString());
                                                    callaza_l_iPosition = (callaza_l_iPosition < 0) ? callaza_l_sboLv1.SubMenus.Count : callaza_l_iPosition;
                                                }
                                                callaza_l_sMenuText = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_alMenu[callaza_l_iPoc + 3].ToString(), callaza_l_alMenu[callaza_l_iPoc + 9].ToString());

                                                if (callaza_l_alMenu[callaza_l_iPoc + 1].ToString() == "POPUP")
                                                {
                                                    callaza_l_sboLv2 = callaza_l_sboLv1.SubMenus.Add(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                }
                                                else
                                                {
                                                    callaza_l_sboLv2 = callaza_l_sboLv1.SubMenus.Add(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_STRING, callaza_l_iPosition);
                                                }
                                                CALLAZA_m_SetMenuItemImage(callaza_l_sboLv2, callaza_l_alMenu, callaza_l_iPoc);
                                            }
                                            else
                                            {
                                                callaza_l_sboLv2 = callaza_l_sboLv1.SubMenus.Item(callaza_l_alMenu[callaza_l_iPoc + 2].ToString());
                                            }
                                        }
                                        else if (!callaza_i_alInfoUpgrade.Contains(callaza_l_enMenuType))
                                        {
                                            callaza_l_sboLv2 = callaza_l_sboLv1.SubMenus.Item(callaza_l_alMenu[callaza_l_iPoc + 2].ToString());
                                        }
                                    }
                                    break;
                                case "3":
                                    if (callaza_l_bMenuPermitted)
                                    {
                                        // Level 3 follows the same rules under the current level-2
                                        // item.
                                        if (callaza_i_alInfoExtended.Contains(callaza_l_enMenuType))
                                        {
                                            CALLAZA_p_MenuUserExtended = true;
                                            if (!callaza_l_sboLv2.SubMenus.Exists(callaza_l_alMenu[callaza_l_iPoc + 2].ToString()))
                                            {
                                                if (callaza_l_alMenu[callaza_l_iPoc + 6].ToString() == "")
                                                {
                                                    callaza_l_iPosition = callaza_l_sboLv2.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_sboLv2, callaza_l_alMenu[callaza_l_iPoc + 6].ToString());
                                                    callaza_l_iPosition = (callaza_l_iPosition < 0) ? callaza_l_sboLv2.SubMenus.Count : callaza_l_iPosition;
                                                }
                                                callaza_l_sMenuText = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_alMenu[callaza_l_iPoc + 3].ToString(), callaza_l_alMenu[callaza_l_iPoc + 9].ToString());

                                                if (callaza_l_alMenu[callaza_l_iPoc + 1].ToString() == "POPUP")
                                                {
                                                    callaza_l_sboLv3 = callaza_l_sboLv2.SubMenus.Add(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                }
                                                else
                                                {
                                                    callaza_l_sboLv3 = callaza_l_sboLv2.SubMenus.Add(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_STRING, callaza_l_iPosition);
                                                }
                                                CALLAZA_m_SetMenuItemImage(callaza_l_sboLv3, callaza_l_alMenu, callaza_l_iPoc);
                                            }
                                            else
                                            {
                                                callaza_l_sboLv3 = callaza_l_sboLv2.SubMenus.Item(callaza_l_alMenu[callaza_l_iPoc + 2].ToString());
                                            }
                                        }
                                        else if (!callaza_i_alInfoUpgrade.Contains(callaza_l_enMenuType))
                                        {
                                            callaza_l_sboLv3 = callaza_l_sboLv2.SubMenus.Item(callaza_l_alMenu[callaza_l_iPoc + 2].ToString());
                                        }
                                    }
                                    break;
                                case "4":
                                    if (callaza_l_bMenuPermitted)
                                    {
                                        // Level 4 follows the same rules under the current level-3
                                        // item.
                                        if (callaza_i_alInfoExtended.Contains(callaza_l_enMenuType))
                                        {
                                            CALLAZA_p_MenuUserExtended = true;
                                            if (!callaza_l_sboLv3.SubMenus.Exists(callaza_l_alMenu[callaza_l_iPoc + 2].ToString()))
                                            {
                                                if (callaza_l_alMenu[callaza_l_iPoc + 6].ToString() == "")
                                                {
                                                    callaza_l_iPosition = callaza_l_sboLv3.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_sboLv3, callaza_l_alMenu[callaza_l_iPoc + 6].ToString());
                                                    callaza_l_iPosition = (callaza_l_iPosition < 0) ? callaza_l_sboLv3.SubMenus.Count : callaza_l_iPosition;
                                                }
                                                callaza_l_sMenuText = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_alMenu[callaza_l_iPoc + 3].ToString(), callaza_l_alMenu[callaza_l_iPoc + 9].ToString());

                                                if (callaza_l_alMenu[callaza_l_iPoc + 1].ToString() == "POPUP")
                                                {
                                                    callaza_l_sboLv4 = callaza_l_sboLv3.SubMenus.Add(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                }
                                                else
                                                {
                                                    callaza_l_sboLv4 = callaza_l_sboLv3.SubMenus.Add(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_STRING, callaza_l_iPosition);
                                                }
                                                CALLAZA_m_SetMenuItemImage(callaza_l_sboLv4, callaza_l_alMenu, callaza_l_iPoc);
                                            }
                                            else
                                            {
                                                callaza_l_sboLv4 = callaza_l_sboLv3.SubMenus.Item(callaza_l_alMenu[callaza_l_iPoc + 2].ToString());
                                            }
                                        }
                                        else if (!callaza_i_alInfoUpgrade.Contains(callaza_l_enMenuType))
                                        {
                                            callaza_l_sboLv4 = callaza_l_sboLv3.SubMenus.Item(callaza_l_alMenu[callaza_l_iPoc + 2].ToString());
                                        }
                                    }
                                    break;
                                case "5":
                                    if (callaza_l_bMenuPermitted)
                                    {
                                        // Level 5 follows the same rules under the current level-4
                                        // item.
                                        if (callaza_i_alInfoExtended.Contains(callaza_l_enMenuType))
                                        {
                                            CALLAZA_p_MenuUserExtended = true;
                                            if (!callaza_l_sboLv4.SubMenus.Exists(callaza_l_alMenu[callaza_l_iPoc + 2].ToString()))
                                            {
                                                if (callaza_l_alMenu[callaza_l_iPoc + 6].ToString() == "")
                                                {
                                                    callaza_l_iPosition = callaza_l_sboLv4.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_sboLv4, callaza_l_alMenu[callaza_l_iPoc + 6].ToString());
                                                    callaza_l_iPosition = (callaza_l_iPosition < 0) ? callaza_l_sboLv4.SubMenus.Count : callaza_l_iPosition;
                                                }
                                                callaza_l_sMenuText = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_alMenu[callaza_l_iPoc + 3].ToString(), callaza_l_alMenu[callaza_l_iPoc + 9].ToString());

                                                if (callaza_l_alMenu[callaza_l_iPoc + 1].ToString() == "POPUP")
                                                {
                                                    callaza_l_sboLv5 = callaza_l_sboLv4.SubMenus.Add(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                }
                                                else
                                                {
                                                    callaza_l_sboLv5 = callaza_l_sboLv4.SubMenus.Add(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_STRING, callaza_l_iPosition);
                                                }
                                                CALLAZA_m_SetMenuItemImage(callaza_l_sboLv5, callaza_l_alMenu, callaza_l_iPoc);
                                            }
                                            else
                                            {
                                                callaza_l_sboLv5 = callaza_l_sboLv4.SubMenus.Item(callaza_l_alMenu[callaza_l_iPoc + 2].ToString());
                                            }
                                        }
                                        else if (!callaza_i_alInfoUpgrade.Contains(callaza_l_enMenuType))
                                        {
                                            callaza_l_sboLv5 = callaza_l_sboLv4.SubMenus.Item(callaza_l_alMenu[callaza_l_iPoc + 2].ToString());
                                        }
                                    }
                                    break;
                                case "6":
                                    if (callaza_l_bMenuPermitted)
                                    {
                                        // Level 6 still checks Exists and reuses an existing item,
                                        // unlike level 6 in the normal build.
                                        if (callaza_i_alInfoExtended.Contains(callaza_l_enMenuType))
                                        {
                                            CALLAZA_p_MenuUserExtended = true;
                                            if (!callaza_l_sboLv5.SubMenus.Exists(callaza_l_alMenu[callaza_l_iPoc + 2].ToString()))
                                            {
                                                if (callaza_l_alMenu[callaza_l_iPoc + 6].ToString() == "")
                                                {
                                                    callaza_l_iPosition = callaza_l_sboLv5.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_sboLv5, callaza_l_alMenu[callaza_l_iPoc + 6].ToString());
                                                    callaza_l_iPosition = (callaza_l_iPosition < 0) ? callaza_l_sboLv5.SubMenus.Count : callaza_l_iPosition;
                                                }
                                                callaza_l_sMenuText = CALLAZA_m_SetMenuItemTxt(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_alMenu[callaza_l_iPoc + 3].ToString(), callaza_l_alMenu[callaza_l_iPoc + 9].ToString());

                                                if (callaza_l_alMenu[callaza_l_iPoc + 1].ToString() == "POPUP")
                                                {
                                                    callaza_l_sboLv6 = callaza_l_sboLv5.SubMenus.Add(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                }
                                                else
                                                {
                                                    callaza_l_sboLv6 = callaza_l_sboLv5.SubMenus.Add(callaza_l_alMenu[callaza_l_iPoc + 2].ToString(), callaza_l_sMenuText, BoMenuType.mt_STRING, callaza_l_iPosition);
                                                }
                                                CALLAZA_m_SetMenuItemImage(callaza_l_sboLv6, callaza_l_alMenu, callaza_l_iPoc);
                                            }
                                            else
                                            {
                                                callaza_l_sboLv6 = callaza_l_sboLv5.SubMenus.Item(callaza_l_alMenu[callaza_l_iPoc + 2].ToString());
                                            }
                                        }
                                        else if (!callaza_i_alInfoUpgrade.Contains(callaza_l_enMenuType))
                                        {
                                            callaza_l_sboLv6 = callaza_l_sboLv5.SubMenus.Item(callaza_l_alMenu[callaza_l_iPoc + 2].ToString());
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception callaza_a_e)
            {
                throw callaza_a_e;
            }
        }

        /// <summary>
        /// Funkcia pre získanie usporiadania menu.
        /// </summary>
        private bool CALLAZA_m_GetMenuStructure(
            ref Hashtable callaza_a_htMenu1, 
            ref Hashtable callaza_a_htMenu2, 
            ArrayList callaza_a_alMenu,
            int callaza_a_iItems, 
            int callaza_a_iMenuLength,
            ArrayList callaza_a_alInfo)
        {
            // Builds two maps for the flat list. htMenu1 maps a key of the form "<own
            // counter><level digit><parent counter>" to the entry's list offset, and htMenu2 is
            // its inverse. With a width of 3, the first level-2 entry under the first level-1
            // entry has counter 1 and parent counter 1, giving the key of counter 1 padded, then
            // "2", then 1 padded. The method returns whether any entry belongs to the given info
            // groups.
            bool callaza_l_bUpgradeItems = false;
            // Both tables are cleared first, so keys left over from an earlier tree cannot satisfy
            // a lookup.
            callaza_a_htMenu1.Clear();
            callaza_a_htMenu2.Clear();
            // Own counters per level. They count entries at their level across the whole list and
            // are not reset, so, for example, the level-3 counter keeps running under a second
            // level-2 parent.
            int callaza_l_iL1 = 0, callaza_l_iL2 = 0, callaza_l_iL3 = 0, callaza_l_iL4 = 0, callaza_l_iL5 = 0, callaza_l_iL6 = 0;
            // The K variables hold the parent counter stamped into child keys. The first switch
            // seeds them to 1 when the list does not start at level 1.
            int callaza_l_iL1K = 1, callaza_l_iL2K = 0, callaza_l_iL3K = 0, callaza_l_iL4K = 0, callaza_l_iL5K = 0;
            string callaza_l_sIndex;
            int callaza_l_iLevel = 0;
            // Lists from CALLAZA_m_GetMenuDescription always start with depth "1", so only the
            // first case applies to them. An empty list throws on this index.
            string callaza_l_sAktLevel = callaza_a_alMenu[0].ToString();
            switch (callaza_l_sAktLevel)
            {
                case "1":
                    callaza_l_iLevel = 0;
                    break;
                case "2":
                    callaza_l_iL1K = 1;
                    callaza_l_iLevel = 1;
                    break;
                case "3":
                    callaza_l_iL2K = 1;
                    callaza_l_iL1K = 1;
                    callaza_l_iLevel = 2;
                    break;
                case "4":
                    callaza_l_iL3K = 1;
                    callaza_l_iL2K = 1;
                    callaza_l_iL1K = 1;
                    callaza_l_iLevel = 3;
                    break;
                case "5":
                    callaza_l_iL4K = 1;
                    callaza_l_iL3K = 1;
                    callaza_l_iL2K = 1;
                    callaza_l_iL1K = 1;
                    callaza_l_iLevel = 4;
                    break;
                case "6":
                    callaza_l_iL5K = 1;
                    callaza_l_iL4K = 1;
                    callaza_l_iL3K = 1;
                    callaza_l_iL2K = 1;
                    callaza_l_iL1K = 1;
                    callaza_l_iLevel = 5;
                    break;
            }
            int callaza_l_iIndex;
            CALLAZA_e_MenuInfo callaza_l_enInfo;
            // The stride is a parameter here, but callers pass 10 to match the record width.
            for (int callaza_l_iPoc = 0; callaza_l_iPoc < callaza_a_alMenu.Count; callaza_l_iPoc += callaza_a_iItems)
            {
                callaza_l_enInfo = (CALLAZA_e_MenuInfo)callaza_a_alMenu[callaza_l_iPoc + 4];
                // The result is an OR over all records, so one entry in the given groups anywhere
                // in the tree is enough to return true.
                callaza_l_bUpgradeItems |= callaza_a_alInfo.Contains(callaza_l_enInfo);
                callaza_l_sAktLevel = callaza_a_alMenu[callaza_l_iPoc].ToString();
                switch (callaza_l_sAktLevel)
                {
                    // Level-1 keys use P(1) as the parent part, so the single level-1 record of a
                    // list gets P(1)+"1"+P(1).
                    case "1": //výpočet indexu pre level1
                        callaza_l_iLevel = 1;
                        callaza_l_iL1++;
                        callaza_l_sIndex = CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_iL1, callaza_a_iMenuLength) +
                                    "1" +
                                    CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_a_iMenuLength);
                        // Hashtable.Add throws if two entries produce the same key, and the whole
                        // menu creation then aborts.
                        callaza_a_htMenu1.Add(callaza_l_sIndex, callaza_l_iPoc);
                        break;
                    case "2": //výpočet indexu pre level2
                        // When stepping down from level 1 or 2, or staying at level 2, the counter
                        // stamped into the level 3 keys is set to the number this entry gets below,
                        // so they refer to it and not to an earlier level 2 entry. When coming back
                        // up from a deeper level, it is incremented instead.
                        if (callaza_l_iLevel <= 2)
                        {
                            // Example: after the level-1 root, the first level-2 entry sets L2K to
                            // 0 + 1 = 1, and a second level-2 entry right after it sets L2K to 1 +
                            // 1 = 2, matching the counters the two entries receive.
                            callaza_l_iL2K = callaza_l_iL2 + 1;
                        }
                        else
                        {
                            // Example: level-2 B, then its level-3 child, then level-2 D. At D the
                            // previous level is 3, so L2K goes from 1 to 2, the counter D
                            // receives.
                            callaza_l_iL2K++;
                        }
                        callaza_l_iLevel = 2;
                        callaza_l_iL2++;
                        callaza_l_sIndex = CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_iL2, callaza_a_iMenuLength) +
                                      "2" +
                                      CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_iL1K, callaza_a_iMenuLength);
                        callaza_a_htMenu1.Add(callaza_l_sIndex, callaza_l_iPoc);
                        break;
                    case "3": //výpočet indexu pre level3
                        // Arriving from level 3 or above, the value stamped into level-4 keys is
                        // copied from the level-2 value; coming back up from a deeper level, it is
                        // incremented instead.
                        if (callaza_l_iLevel <= 3)
                        {
                            callaza_l_iL3K = callaza_l_iL2K;
                        }
                        else
                        {
                            callaza_l_iL3K++;
                        }
                        callaza_l_iLevel = 3;
                        callaza_l_iL3++;
                        callaza_l_sIndex = CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_iL3, callaza_a_iMenuLength) +
                                      "3" +
                                      CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_iL2K, callaza_a_iMenuLength);
                        callaza_a_htMenu1.Add(callaza_l_sIndex, callaza_l_iPoc);
                        break;
                    case "4": //výpočet indexu pre level4
                        // Levels 4 and 5 repeat the same pattern: each copies the value of the
                        // level above when arriving from above or from its own level, and
                        // increments its own value when coming back up.
                        if (callaza_l_iLevel <= 4)
                        {
                            callaza_l_iL4K = callaza_l_iL3K;
                        }
                        else
                        {
                            callaza_l_iL4K++;
                        }
                        callaza_l_iLevel = 4;
                        callaza_l_iL4++;
                        callaza_l_sIndex = CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_iL4, callaza_a_iMenuLength) +
                                      "4" +
                                      CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_iL3K, callaza_a_iMenuLength);
                        callaza_a_htMenu1.Add(callaza_l_sIndex, callaza_l_iPoc);
                        break;
                    case "5": //výpočet indexu pre level5
                        if (callaza_l_iLevel <= 5)
                        {
                            callaza_l_iL5K = callaza_l_iL4K;
                        }
                        else
                        {
                            callaza_l_iL5K++;
                        }
                        callaza_l_iLevel = 5;
                        callaza_l_iL5++;
                        callaza_l_sIndex = CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_iL5, callaza_a_iMenuLength) +
                                      "5" +
                                      CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_iL4K, callaza_a_iMenuLength);
                        callaza_a_htMenu1.Add(callaza_l_sIndex, callaza_l_iPoc);
                        break;
                    case "6": //výpočet indexu pre level6
                        // Level 6 has no children, so it updates no stamped value and only records
                        // its own key.
                        callaza_l_iLevel = 6;
                        callaza_l_iL6++;
                        callaza_l_sIndex = CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_iL6, callaza_a_iMenuLength) +
                                      "6" +
                                      CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_iL5K, callaza_a_iMenuLength);
                        callaza_a_htMenu1.Add(callaza_l_sIndex, callaza_l_iPoc);
                        break;
                }
            }

            //vytvorenie hashtable callaza_a_htMenu2 z hashtable callaza_a_htMenu1, pričom v tejto hashtable sú kľuč a hodnoty vymenené
            foreach (object callaza_l_oKey in callaza_a_htMenu1.Keys)
            {
                callaza_l_sIndex = ((string)callaza_l_oKey);
                // The values in htMenu1 are boxed list offsets and are unique, so the inverse
                // table gets no duplicate key.
                callaza_l_iIndex = int.Parse(callaza_a_htMenu1[callaza_l_sIndex].ToString());
                callaza_a_htMenu2.Add(callaza_l_iIndex, callaza_l_sIndex);
            }
            return callaza_l_bUpgradeItems;
        }

        /// <summary>
        /// Funkcia pre získanie indexu vybranej položky menu.
        /// </summary>
        private int CALLAZA_m_GetMenuItemPosition(MenuItem callaza_a_sboMenuItem, string callaza_a_sMenuUID)
        {
            // Returns the sibling's index + 1, so an item is inserted just after it. If several
            // siblings match, the last one counts. -1 means not found, and callers then append at
            // the end.
            int callaza_l_iPosition = -1;
            Menus callaza_l_sboMenus = callaza_a_sboMenuItem.SubMenus;
            
            // Example: siblings X, Y and Z at indexes 0 to 2 and a target of Y give 2, so the new
            // item lands between Y and Z.
            for (int callaza_l_iPoc = 0; callaza_l_iPoc < callaza_l_sboMenus.Count; callaza_l_iPoc++)
            {
                // Every index is checked; the loop does not stop at the first match.
                if (callaza_l_sboMenus.Item(callaza_l_iPoc).UID == callaza_a_sMenuUID)
                {
                    callaza_l_iPosition = callaza_l_iPoc+1;
                }
            }

            return callaza_l_iPosition;
        }

        /// <summary>
        /// Funkcia pre správne nastavenie textu menu položky podľa demo konštanty.
        /// </summary>
        private string CALLAZA_m_SetMenuItemTxt(string callaza_a_sMenuItem, string callaza_a_sMenuTxt, string callaza_a_sDemo)
        {
            // Example: the text Text with demo flag Y in demo mode becomes "Text (demo)". With any
            // other flag, or outside demo mode, the text stays as it is.
            string callaza_l_sMenuTxt = callaza_a_sMenuTxt;
            // The " (demo)" suffix is added only in demo mode and only for entries whose demo flag
            // is exactly "Y".
            if (CALLAZA_DEMO.CALLAZA_p_UseDemo && callaza_a_sDemo == "Y")
            {
                callaza_l_sMenuTxt = callaza_l_sMenuTxt + " (demo)";
            }
            return callaza_l_sMenuTxt;
        }

        /// <summary>
        /// Procedúra pre nastavenie ikony pre vybranú položku menu.
        /// </summary>
        private void CALLAZA_m_SetMenuItemImage(MenuItem callaza_a_sboMenuItem, ArrayList callaza_a_alMenu, int callaza_a_iPoc)
        {
            // No image is set when the image field is empty or the file is missing from the images
            // directory. The item is still created.
            if (callaza_a_alMenu[callaza_a_iPoc + 5].ToString() != "")
            {
                // The file name is appended directly to the images directory path, so that path
                // has to end with a directory separator for the existence check to find the file.
                string callaza_l_sFile = base.CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_ImagesDirectoryPath + callaza_a_alMenu[callaza_a_iPoc + 5].ToString();
                if (File.Exists(callaza_l_sFile))
                {
                    callaza_a_sboMenuItem.Image = callaza_l_sFile;
                }
            }
        }

        /// <summary>
        /// Procedúra pre overenie, či je povolená akcia pre vybranú položku menu.
        /// </summary>
        private bool CALLAZA_m_EnabledMenuItem()
        {
            // Menu actions are allowed only if the add-on reported a fully successful start.
            // Otherwise the user sees a localized message with %par1% replaced by the main add-on
            // name, and the action is not run.
            bool callaza_l_bEnabled = false;
            try
            {
                // The flag is read on every click, so the check reflects the add-on's state at
                // that moment.
                callaza_l_bEnabled = CALLAZA_p_AddOn.CALLAZA_p_AddOnWasAllOK;
                if (!callaza_l_bEnabled)
                {
                    // The message text is found by the add-on code, this class's form name and a
                    // fixed message key.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgMenu(
                        callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                        callaza_i_sFormName,
                        "CALLAZA_m_EnabledMenuItem_01");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnName);
                    // The message is shown before false is returned, so the caller only has to
                    // skip the action.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
            }
            catch (Exception callaza_a_e)
            {
                throw callaza_a_e;
            }
            return callaza_l_bEnabled;
        }

        /// <summary>
        /// Funkcia pre overenie povolenia položky menu.
        /// </summary>
        private bool CALLAZA_m_IsPermittedMenuItem(ref ArrayList callaza_a_alMenu, int callaza_a_iPoc)
        {
            // In demo mode only entries with no module, or entries flagged "Y" for demo, are
            // shown. Outside demo mode, entries that name a module are shown only if that module
            // and submodule are registered. Entries without a module are always shown.
            bool callaza_l_bIsPermitted = true;
            try
            {
                // Slot 7 holds the module, slot 8 the submodule and slot 9 the demo flag.
                string callaza_l_sModul = callaza_a_alMenu[callaza_a_iPoc + 7].ToString();
                if (CALLAZA_DEMO.CALLAZA_p_UseDemo)
                {
                    // Example: in demo mode, an entry with a module and demo flag N is hidden,
                    // while the same entry with flag Y, or any entry without a module, is shown.
                    callaza_l_bIsPermitted = (callaza_l_sModul == "" || callaza_a_alMenu[callaza_a_iPoc + 9].ToString() == "Y");
                }
                else
                {
                    if (callaza_l_sModul != "")
                    {
                        // The registration check receives both module and submodule, and its
                        // result is the answer for this entry.
                        callaza_l_bIsPermitted = base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_IsRegisteredModul(callaza_l_sModul, callaza_a_alMenu[callaza_a_iPoc + 8].ToString());
                    }
                }
            }
            catch (Exception callaza_a_e)
            {
                throw callaza_a_e;
            }
            return callaza_l_bIsPermitted;
        }

        /// <summary>
        /// Rozširujúca procedúra pre událosť pre výber položky menu.
        /// </summary>
        protected override void CALLAZA_m_MenuEvent_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Only the UIDs listed here are handled; any other menu event goes straight to the
                // base handler below.
                switch (pVal.MenuUID)
                {
                    case "CALLAZA_KB_NastaveniaS":
                        // Each case checks the add-on state first, so a failed start blocks every
                        // action, with the message shown once per click.
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            // The form receives this object, through which it can reach
                            // CALLAZA_p_KodCiselnika and the add-on.
                            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDNAS", this);
                        }
                        break;
                    case "CALLAZA_KB_PlatNavrh":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVPLN", this);
                        }
                        break;
                    case "CALLAZA_KB_PriamaPlatba":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVPZP", this);
                        }
                        break;
                    case "CALLAZA_KB_PriprPlatby":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVPPL", this);
                        }
                        break;
                    case "CALLAZA_KB_PrehlPlatNavrh":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVPPLN", this);
                        }
                        break;
                    case "CALLAZA_KB_Pokladna":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVPOKL", this);
                        }
                        break;
                    case "CALLAZA_KB_Zapocty":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDZAP", this);
                        }
                        break;
                    case "CALLAZA_KB_PrecMan":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            // CALLAZA_p_KodCiselnika is set before the form is created, so the
                            // shared form for these menu items can read which variant was opened.
                            // The value is left as it is afterwards and is overwritten by the next
                            // such menu choice.
                            callaza_i_sKodCiselnika = "M";
                            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPREC", this);
                        }
                        break;
                    case "CALLAZA_KB_PrecDok":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            // Same form as the case above, told apart only by the stored code.
                            callaza_i_sKodCiselnika = "P";
                            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPREC", this);
                        }
                        break;
                    case "CALLAZA_KB_PrecDop":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            callaza_i_sKodCiselnika = "D";
                            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPREC", this);
                        }
                        break;
                    case "CALLAZA_KB_Faktor":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDFAKT", this);
                        }
                        break;
                    case "CALLAZA_KB_HOBU":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            // This menu item opens no form and only runs the bank account load.
                            CALLAZA_p_Bussiness.CALLAZA_m_LoadBankAccounts();
                        }
                        break;
                    case "CALLAZA_KB_OBUIban":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            // The three cases for this form differ only in the code stored first.
                            // The letter P is also stored for another form above, so the stored
                            // value tells variants apart only together with the form being opened.
                            callaza_i_sKodCiselnika = "I";
                            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZOBU", this);
                        }
                        break;
                    case "CALLAZA_KB_OBUOud":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            callaza_i_sKodCiselnika = "O";
                            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZOBU", this);
                        }
                        break;
                    case "CALLAZA_KB_OBUPrehlad":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            callaza_i_sKodCiselnika = "P";
                            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZOBU", this);
                        }
                        break;
                    case "CALLAZA_KB_BankVypis":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            // Longer codes are stored for the print form, and its two cases differ
                            // only in this value.
                            callaza_i_sKodCiselnika = "BankVypis";
                            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FTLAC", this);
                        }
                        break;
                    case "CALLAZA_KB_PoklKniha":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            callaza_i_sKodCiselnika = "PoklKniha";
                            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FTLAC", this);
                        }
                        break;
                    case "CALLAZA_KB_FaktVratDokl":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            try
                            {
                                // The report name, location and parameters are kept in fields
                                // because the worker thread has no arguments. A second print
                                // started before the first thread reads these fields would replace
                                // them.
                                callaza_i_sRptName = "FaktVrat";
                                callaza_i_sRptLocation = "";
                                callaza_i_htRptParams = new Hashtable();
                                // The only report parameter passes the company database name under
                                // the key Schema@.
                                callaza_i_htRptParams.Add("Schema@", CALLAZA_p_AddOn.CALLAZA_p_SboCompany.CompanyDB);
                                System.Threading.Thread thNewThread;
                                // The thread entry point takes no arguments, which is why the
                                // report data was placed in fields just above.
                                thNewThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.CALLAZA_m_ThreadTlac));
                                // The report viewer UI runs on its own STA thread, because COM and
                                // WinForms report viewing require a single-threaded apartment, and
                                // the ERP UI thread stays free.
                                thNewThread.SetApartmentState(System.Threading.ApartmentState.STA);
                                // Start returns at once, so the menu event continues and reaches
                                // the base handler while the report opens.
                                thNewThread.Start();
                            }
                            catch (Exception callaza_a_e)
                            {
                                // Only a failure to start the thread is reported here. Errors
                                // inside the report thread are not caught by this handler.
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sFormName + ".CALLAZA_m_ThreadTlac: " + callaza_a_e.Message);
                            }
                        }
                        break;
                    case "CALLAZA_KB_ZoznAktDodavatel":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            // As in the other cases, the code is stored before the form is
                            // created, so it is already set while the form is being built.
                            callaza_i_sKodCiselnika = "AD";
                            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZOP", this);
                        }
                        break;
                    case "CALLAZA_KB_DefABO":
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            callaza_i_sKodCiselnika = "PYM";
                            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS", this);
                        }
                        break;
                }
            }
            catch (Exception)
            {
            }
            // The base handler runs for every menu event, whether or not a case matched or an
            // exception was caught, and it is what assigns BubbleEvent; none of the cases here
            // cancel the event.
            base.CALLAZA_m_MenuEvent_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Procedúra pre vytvorenie nového vlákna.
        /// </summary>
        private void CALLAZA_m_ThreadTlac()
        {
            // This runs on the worker thread. Errors are reported here, because an exception left
            // unhandled on that thread can end the process.
            try
            {
                // A new viewer is created for each print, using this menu's add-on.
                CALLAZA_ReportView callaza_l_rpReport = new CALLAZA_ReportView(CALLAZA_p_AddOn);
                // The fields are read when the thread reaches this point, not at the moment the
                // thread was started.
                callaza_l_rpReport.CALLAZA_m_ShowReport(callaza_i_sRptName, callaza_i_sRptLocation, callaza_i_htRptParams);
            }
            catch (Exception callaza_a_e)
            {
                // The error is shown in a message box from this worker thread, prefixed with the
                // form name and the method name.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sFormName + ".CALLAZA_m_ThreadTlac: " + callaza_a_e.Message);
            }
        }
    }
}
