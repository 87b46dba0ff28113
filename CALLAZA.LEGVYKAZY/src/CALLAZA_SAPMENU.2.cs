/*
 * Turns an XML menu description into SAP Business One client menus for this add-on, and routes
 * clicks on those menus to the add-on's forms. Reading the file flattens each level-1 row and its
 * descendants into one ArrayList of ten-slot records. These lists are kept in callaza_i_htMenus
 * under a key taken from the first add-on UID in each tree. The create passes walk the records in
 * order, keep the latest item at each level as the parent for deeper records, and use the
 * info-code lists filled by CALLAZA_m_SetMenuInfoGroups to choose which records to add. The
 * existence check and the delete passes reuse the same lists and keys to find items under the
 * module menu held in callaza_i_sboModuleMenuItem, so the lists must still be loaded when menus
 * are removed. Clicks go through start, settings, demo and permission checks before a form opens,
 * and some clicks first set callaza_i_sKodCiselnika for the form to read.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.Menu;
using SAPbobsCOM;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_SAPMENU: CALLAZA_Menu
    {
        #region Constructor
        /// <summary>
        /// Builds the add-on's menu tree inside the module menu from an XML description and opens
        /// the report forms when their items are clicked. The order of calls matters:
        /// CALLAZA_m_SetMenuInfoGroups must fill the info groups before any create or delete pass,
        /// because those passes test each item's info code against these lists.
        /// </summary>
        public CALLAZA_SAPMENU(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sMenuName):
            base(callaza_a_clsAddOn, callaza_a_sMenuName)
        {
            // The form name is the second lookup key, after the add-on code, in every
            // CALLAZA_Lang.CALLAZA_m_GetErrMsgMenu call in this class. It also prefixes the error
            // text in CALLAZA_m_UserPermission. Changing it therefore changes which localized
            // messages are found.
            callaza_i_sFormName = "CALLAZA_SAPMENU";
            // Shared message buffer. CALLAZA_m_EnabledMenuItem, the menu event handler and
            // CALLAZA_m_KontrolaVNAS each overwrite it, so its content is only meaningful right
            // after the call that last set it.
            callaza_i_sErrMsg = string.Empty;
            // Starts empty, so CALLAZA_m_ExistMenus and the delete passes loop over nothing until
            // CALLAZA_m_LoadCallazaMenu replaces the table with the parsed trees.
            callaza_i_htMenus = new Hashtable();
            // The three info lists stay empty until CALLAZA_m_SetMenuInfoGroups runs. While they
            // are empty, every Contains test on them returns false. The normal pass then adds
            // nothing, and the upgrade structure reports no Upgrade item.
            callaza_i_alInfoNormal = new ArrayList();
            callaza_i_alInfoExtended = new ArrayList();
            callaza_i_alInfoUpgrade = new ArrayList();
            // Empty until a menu click chooses a code-list kind. The value then stays in place
            // across later clicks until another case assigns it, so a form that reads it sees the
            // last value set.
            callaza_i_sKodCiselnika = "";

            // Kept for the public CALLAZA_p_AddOn property. The message, permission and
            // form-creation calls below also read the add-on through this field.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Forms are created with this object as the second argument of CALLAZA_m_CreateForm, so
        /// public properties such as this one are what that code can read back from it.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        { get { return callaza_i_clsAddOn; } }
        /// <summary>
        /// A shortcut to the add-on's business object. The demo checks in the click handler and the
        /// query in CALLAZA_m_KontrolaVNAS take it from here.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        { get { return this.callaza_i_clsAddOn.CALLAZA_p_Bussiness; } }
        /// <summary>
        /// Becomes true once the extended pass has seen at least one permitted Extended or
        /// LicenceExtended record. CALLAZA_m_ExistMenusExtended returns this flag and
        /// CALLAZA_m_DeleteMenusExtended resets it. Because the setter is public, other code can
        /// also decide whether a later extended load runs.
        /// </summary>
        public bool CALLAZA_p_MenuUserExtended
        {
            set { callaza_i_bMenuUserExtended = value; }
            get { return callaza_i_bMenuUserExtended; }
        }
        /// <summary>
        /// Read-only view of the code-list kind chosen by the last click. Before opening a form,
        /// the click cases set I, O or P for CALLAZA_FZOBU, P or Z for CALLAZA_FVPNPSK, and D or O
        /// for CALLAZA_FVKF. Every other click leaves the previous value unchanged.
        /// </summary>
        public string CALLAZA_p_KodCiselnika
        { get { return callaza_i_sKodCiselnika; } }
        #endregion
        #region Public Methods
        /// <summary>
        /// Fills the three info groups by appending to them, without clearing first. A second call
        /// adds duplicates, which makes no difference to the Contains tests that read these lists.
        /// A level-2 or deeper record whose code is in none of the lists is added by neither the
        /// normal pass nor the extended pass.
        /// </summary>
        public override void CALLAZA_m_SetMenuInfoGroups()
        {
            try
            {
                // Licence records are treated exactly like Normal ones when the base tree is built
                // while the add-on is active.
                callaza_i_alInfoNormal.Add(CALLAZA_e_MenuInfo.Normal);
                callaza_i_alInfoNormal.Add(CALLAZA_e_MenuInfo.Licence);

                // The extended pass adds records with these two codes, and the extended delete
                // removes items with the same two codes.
                callaza_i_alInfoExtended.Add(CALLAZA_e_MenuInfo.Extended);
                callaza_i_alInfoExtended.Add(CALLAZA_e_MenuInfo.LicenceExtended);

                // Upgrade records are the only ones built below level 1 while the add-on is
                // inactive, apart from the parents rebuilt for them.
                callaza_i_alInfoUpgrade.Add(CALLAZA_e_MenuInfo.Upgrade);
            }
            catch (Exception ex)
            { throw ex; }
        }
        /// <summary>
        /// Builds the base menus once. It reads the XML into callaza_i_htMenus and creates the
        /// trees only if none of their items is present yet. An exception is passed on to the
        /// caller after the finally block has unfrozen the menu.
        /// </summary>
        public override void CALLAZA_m_LoadCallazaMenu()
        {
            try
            {
                // The menu is frozen during changes so that the client does not redraw after each
                // item. The finally block always unfreezes it, even after an error.
                CALLAZA_m_FreezeMenu(true);

                // The module menu is fetched again on every load. All create helpers hang level-1
                // items from this reference, so it must be current before CALLAZA_m_CreateMenus
                // runs.
                callaza_i_sboModuleMenuItem = CALLAZA_m_GetModuleMenu();

                // The parsed trees replace the previous table entirely. The language comes from
                // CALLAZA_Lang.CALLAZA_p_MessagesLng, so only XML rows whose lng value equals it
                // are read. A language with no rows leaves the table empty after a message box.
                callaza_i_htMenus = CALLAZA_m_GetMenusDescription(CALLAZA_p_MenuFileName, CALLAZA_p_MenuSchema, CALLAZA_Lang.CALLAZA_p_MessagesLng);

                // The check is all or nothing. If any item of any tree is found, nothing is
                // created, even when other items of the same or other trees are missing from the
                // client.
                if (!CALLAZA_m_ExistMenus())
                {
                    CALLAZA_m_CreateMenus();
                }
            }
            catch (Exception ex)
            { throw ex; }
            finally
            {
                CALLAZA_m_FreezeMenu(false);
            }
        }
        /// <summary>
        /// Removes the base menus for the trees currently held in callaza_i_htMenus. If no load has
        /// filled the table, or an earlier unload has already cleared it, the delete pass finds no
        /// trees and removes nothing.
        /// </summary>
        public override void CALLAZA_m_UnLoadCallazaMenu()
        {
            try
            {
                CALLAZA_m_FreezeMenu(true);

                // The module menu reference is refreshed because the delete pass starts its search
                // beneath it.
                callaza_i_sboModuleMenuItem = CALLAZA_m_GetModuleMenu();

                // For each tree, every item whose UID starts with the tree's key is removed
                // together with its whole subtree.
                CALLAZA_m_DeleteMenus();

                // The tree list is cleared after deletion, so a later load reads the file again.
                callaza_i_htMenus.Clear();
            }
            catch (Exception ex)
            { throw ex; }
            finally
            {
                CALLAZA_m_FreezeMenu(false);
            }
        }
        /// <summary>
        /// Adds the extended items on top of the base tree. It neither reads the XML nor changes
        /// callaza_i_htMenus, so an earlier CALLAZA_m_LoadCallazaMenu must have filled the trees.
        /// Otherwise the existence check finds nothing and no extended item is added.
        /// </summary>
        public override void CALLAZA_m_LoadCallazaExtendedMenu()
        {
            try
            {
                CALLAZA_m_FreezeMenu(true);

                callaza_i_sboModuleMenuItem = CALLAZA_m_GetModuleMenu();

                // Extended items need the base tree to exist first, because they attach to its
                // parents. They are skipped if already added.
                if (CALLAZA_m_ExistMenus()
                    && !CALLAZA_m_ExistMenusExtended())
                {
                    CALLAZA_m_CreateMenusExtended();
                }
            }
            catch (Exception ex)
            { throw ex; }
            finally
            {
                CALLAZA_m_FreezeMenu(false);
            }
        }
        /// <summary>
        /// Removes the Extended and LicenceExtended items and clears the extended flag. It works
        /// from callaza_i_htMenus, so it has to run before CALLAZA_m_UnLoadCallazaMenu clears that
        /// table. If it runs afterwards, it removes nothing but still resets the flag.
        /// </summary>
        public override void CALLAZA_m_UnLoadCallazaExtendedMenu()
        {
            try
            {
                CALLAZA_m_FreezeMenu(true);

                // The module menu is refreshed because CALLAZA_m_DeleteSelectedMenu looks up each
                // tree's root among its direct children.
                callaza_i_sboModuleMenuItem = CALLAZA_m_GetModuleMenu();

                CALLAZA_m_DeleteMenusExtended();
            }
            catch (Exception ex)
            { throw ex; }
            finally
            {
                CALLAZA_m_FreezeMenu(false);
            }
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Reads the menu XML, decrypting it first when CALLAZA_p_Sec is set, and returns one
        /// flattened item list per level-1 row in the requested language, keyed by main menu UID.
        /// Read errors are replaced with a message that names both paths. A missing language or
        /// table only shows a message box and returns an empty table, and then no menus are built.
        /// </summary>
        private Hashtable CALLAZA_m_GetMenusDescription(string callaza_a_sXmlFilePath, string callaza_a_sXmlSchemaPath, string callaza_a_sLng)
        {
            // Result table: key is the tree's main UID, value is that tree's flat record list. It
            // is returned empty when the file has no level1 table or no rows in the requested
            // language.
            Hashtable htMenus = new Hashtable();

            // Only the top table is named here. The deeper tables are reached through the
            // relations that CALLAZA_m_GetMenuDescription follows.
            string sTableMenu1 = "level1";

            DataSet dsTest = null;
            ArrayList alMenu = new ArrayList();

            try
            {
                // Created inside the try block, so the finally block disposes it however the
                // method ends.
                dsTest = new DataSet();

                try
                {
                    // CALLAZA_p_Sec selects the encrypted path. There the file is decrypted into a
                    // string in memory and then parsed. On the plain path, ReadXml reads the file
                    // directly.
                    if (base.CALLAZA_p_AddOn.CALLAZA_p_Sec)
                    {
                        // The stream is opened for reading only and handed to the decryption
                        // routine, which returns the whole document as one string.
                        FileStream fs = new FileStream(callaza_a_sXmlFilePath, FileMode.Open, FileAccess.Read);
                        string sXml = base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", fs);
                        fs.Close();

                        // The schema must be loaded before ReadXml so the level tables and the
                        // levelN_levelN+1 relations exist for GetChildRows. Auto mode then keeps
                        // that schema.
                        dsTest.ReadXmlSchema(callaza_a_sXmlSchemaPath);

                        StringReader objSr = new StringReader(sXml);
                        // The decrypted text is parsed through a StringReader, because ReadXml
                        // takes a reader, stream or path rather than a string of XML.
                        dsTest.ReadXml(objSr, System.Data.XmlReadMode.Auto);
                        objSr.Close();
                    }
                    else
                    {
                        // The plain path also loads the schema before the data, so both paths
                        // produce the same tables and relations.
                        dsTest.ReadXmlSchema(callaza_a_sXmlSchemaPath);
                        dsTest.ReadXml(callaza_a_sXmlFilePath);
                    }
                }
                catch
                { throw new Exception("Menu File or Schema not found: " + callaza_a_sXmlFilePath + " / " + callaza_a_sXmlSchemaPath); }

                // A file without a level1 table is reported only by a message box. The empty table
                // that is then returned means the create pass builds nothing.
                if (dsTest.Tables.Contains(sTableMenu1))
                {
                    string sMainMenu = "";

                    // Load Menu Description
                    DataRow[] objDataRow1 = dsTest.Tables[sTableMenu1].Select(string.Concat("lng='", callaza_a_sLng, "'"), "id");
                    // Rows are filtered by language and sorted by id. The results go into a
                    // Hashtable, however, which does not keep insertion order, so later passes may
                    // visit the trees in any order.
                    if (objDataRow1.Length > 0)
                    {
                        foreach (DataRow objDataRow in objDataRow1)
                        {
                            // Each level-1 row yields one flat list and, through the out
                            // parameter, the key under which that list is stored.
                            alMenu = CALLAZA_m_GetMenuDescription(objDataRow, callaza_a_sLng, out sMainMenu);
                            // Add throws ArgumentException when two level-1 rows produce the same
                            // key, for example when both trees start with the same add-on UID. The
                            // exception leaves through the outer catch, and no table is returned.
                            htMenus.Add(sMainMenu, alMenu);
                        }
                    }
                    else
                    { base.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox("Selected Language not found in Menu File!", 1, "", "", ""); }
                }
                else
                { base.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox("Invalid Menu File!", 1, "", "", ""); }
            }
            catch (Exception ex)
            { throw ex; }
            finally
            {
                // The records hold the cell values themselves, not references to rows, so the
                // lists stay usable after the DataSet is disposed here.
                if (dsTest != null)
                { dsTest.Dispose(); }
            }

            return htMenus;
        }

        /// <summary>
        /// Flattens one level-1 row and its descendants, up to level 6, into a single ArrayList of
        /// 10-slot records in depth-first order. The slots are: 0 level, 1 type, 2 UID, 3 text, 4
        /// info code, 5 image, 6 UID to insert after, 7 module, 8 submodule, 9 demo flag. Every
        /// consumer steps through the list with i += 10 and indexes fields by these offsets, so the
        /// slot order must not change.
        /// </summary>
        private ArrayList CALLAZA_m_GetMenuDescription(DataRow dr1, string callaza_a_sLng, out string callaza_a_sMainMenu)
        {
            // Records are appended in visiting order: a parent comes before its children, and each
            // child's subtree comes before the child's next sibling.
            ArrayList alMenu = new ArrayList();

            // The out parameter must be set before any exit. It starts empty and takes the first
            // UID that carries the add-on prefix and code.
            callaza_a_sMainMenu = "";
            // Level of the row passed in. The caller only passes level1 rows, so the first record
            // of every list carries 1.
            int iMenuItemID = 1;
            // Running level number for the record being written. It is raised before each descent
            // and lowered after each child loop.
            int iMenuItemID2;
            
            // The table names are joined as levelN_levelN+1 to name the relations, so the schema
            // must define relations with exactly these names.
            string sTableMenu1 = "level1";
            string sTableMenu2 = "level2";
            string sTableMenu3 = "level3";
            string sTableMenu4 = "level4";
            string sTableMenu5 = "level5";
            string sTableMenu6 = "level6";

            string sMenuItem = "";

            try
            {
                iMenuItemID2 = iMenuItemID;
                // Slot 0 stores the level as a string. Every consumer compares it with string
                // literals such as "1", so it must not be stored as a number.
                alMenu.Add(iMenuItemID2.ToString());
                // "par" is a placeholder type. It becomes STRING or POPUP below, once it is known
                // whether the row has children.
                alMenu.Add("par");
                // A missing cell is DBNull, whose ToString is an empty string. Such a row
                // therefore gets an empty UID rather than throwing here.
                sMenuItem = dr1.ItemArray.GetValue(dr1.Table.Columns["item"].Ordinal).ToString();
                // The key under which this tree is stored is the first UID in depth-first order
                // that starts with the add-on prefix and code. If no row matches, the key stays
                // empty, and a second tree with an empty key would make htMenus.Add throw.
                callaza_a_sMainMenu = (callaza_a_sMainMenu == "" && sMenuItem.StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode) ? sMenuItem : callaza_a_sMainMenu);
                alMenu.Add(sMenuItem);
                // The text, image, insert-after, module, submodule and demo slots keep the raw
                // cell objects. Consumers call ToString on them, so a DBNull cell reads as an
                // empty string there and counts as "not set".
                alMenu.Add(dr1.ItemArray.GetValue(dr1.Table.Columns["txt"].Ordinal));
                // Slot 4 is the only typed slot. The info text becomes a CALLAZA_e_MenuInfo value
                // here, so an empty or missing info cell throws while the list is being built.
                alMenu.Add(CALLAZA_m_ConvertStringToMenuInfo(dr1.ItemArray.GetValue(dr1.Table.Columns["info"].Ordinal).ToString()));
                alMenu.Add(dr1.ItemArray.GetValue(dr1.Table.Columns["img"].Ordinal));
                alMenu.Add(dr1.ItemArray.GetValue(dr1.Table.Columns["beforeitem"].Ordinal));
                alMenu.Add(dr1.ItemArray.GetValue(dr1.Table.Columns["modul"].Ordinal));
                alMenu.Add(dr1.ItemArray.GetValue(dr1.Table.Columns["submodul"].Ordinal));
                alMenu.Add(dr1.ItemArray.GetValue(dr1.Table.Columns["demo"].Ordinal));

                // Child rows come through the level1_level2 relation of the loaded schema, in the
                // order the DataSet returns them.
                DataRow[] drChilds = dr1.GetChildRows(sTableMenu1 + "_" + sTableMenu2);
                // Example: when the root has children, the record at index 0 holds level "1" and
                // "par" and becomes "POPUP". No other record exists yet, so the scan touches only
                // that one.
                if (drChilds.Length == 0)
                {
                    // The scan finds the one record still marked "par" at the current level. It
                    // does this by matching the level number, not the index, which works because
                    // only the record just added at this level still carries "par".
                    for (int i = 0; i < alMenu.Count; i += 10)
                    {
                        if (alMenu[i].ToString() == iMenuItemID2.ToString() &
                            alMenu[i + 1].ToString() == "par")
                        {
                            alMenu[i + 1] = "STRING";
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < alMenu.Count; i += 10)
                    {
                        if (alMenu[i].ToString() == iMenuItemID2.ToString() &
                            alMenu[i + 1].ToString() == "par")
                        {
                            alMenu[i + 1] = "POPUP";
                        }
                    }
                }

                // The counter holds the level of the next child row. It goes up before descending
                // and back down after each nested loop, so siblings always get the same level
                // number.
                iMenuItemID2++;
                
                // Example of the result: for a root R with children A and B, where A has a child
                // A1, the list becomes R (1, POPUP), A (2, POPUP), A1 (3, STRING), B (2, STRING).
                // That is forty slots, and each record's level equals its depth.
                foreach (DataRow dr2 in drChilds)
                {
                    // Each child record is written with the raised level number, so all children
                    // of one parent share the same level.
                    alMenu.Add(iMenuItemID2.ToString());
                    alMenu.Add("par");
                    sMenuItem = dr2.ItemArray.GetValue(dr2.Table.Columns["item"].Ordinal).ToString();
                    callaza_a_sMainMenu = (callaza_a_sMainMenu == "" && sMenuItem.StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode) ? sMenuItem : callaza_a_sMainMenu);
                    alMenu.Add(sMenuItem);
                    alMenu.Add(dr2.ItemArray.GetValue(dr2.Table.Columns["txt"].Ordinal));
                    alMenu.Add(CALLAZA_m_ConvertStringToMenuInfo(dr2.ItemArray.GetValue(dr2.Table.Columns["info"].Ordinal).ToString()));
                    alMenu.Add(dr2.ItemArray.GetValue(dr2.Table.Columns["img"].Ordinal));
                    alMenu.Add(dr2.ItemArray.GetValue(dr2.Table.Columns["beforeitem"].Ordinal));
                    alMenu.Add(dr2.ItemArray.GetValue(dr2.Table.Columns["modul"].Ordinal));
                    alMenu.Add(dr2.ItemArray.GetValue(dr2.Table.Columns["submodul"].Ordinal));
                    alMenu.Add(dr2.ItemArray.GetValue(dr2.Table.Columns["demo"].Ordinal));

                    // The children of a level-2 row are read through the level2_level3 relation.
                    DataRow[] drChilds2 = dr2.GetChildRows(sTableMenu2 + "_" + sTableMenu3);
                    if (drChilds2.Length == 0)
                    {
                        for (int i = 0; i < alMenu.Count; i += 10)
                        {
                            if (alMenu[i].ToString() == iMenuItemID2.ToString() &
                                alMenu[i + 1].ToString() == "par")
                            {
                                alMenu[i + 1] = "STRING";
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < alMenu.Count; i += 10)
                        {
                            if (alMenu[i].ToString() == iMenuItemID2.ToString() &
                                alMenu[i + 1].ToString() == "par")
                            {
                                alMenu[i + 1] = "POPUP";
                            }
                        }
                    }

                    // Raised to 3 for the root's grandchildren. This increment and the matching
                    // decrement after the nested loop keep the level in step with the loop depth.
                    iMenuItemID2++;

                    foreach (DataRow dr3 in drChilds2)
                    {
                        alMenu.Add(iMenuItemID2.ToString());
                        alMenu.Add("par");
                        sMenuItem = dr3.ItemArray.GetValue(dr3.Table.Columns["item"].Ordinal).ToString();
                        callaza_a_sMainMenu = (callaza_a_sMainMenu == "" && sMenuItem.StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode) ? sMenuItem : callaza_a_sMainMenu);
                        alMenu.Add(sMenuItem);
                        alMenu.Add(dr3.ItemArray.GetValue(dr3.Table.Columns["txt"].Ordinal));
                        alMenu.Add(CALLAZA_m_ConvertStringToMenuInfo(dr3.ItemArray.GetValue(dr3.Table.Columns["info"].Ordinal).ToString()));
                        alMenu.Add(dr3.ItemArray.GetValue(dr3.Table.Columns["img"].Ordinal));
                        alMenu.Add(dr3.ItemArray.GetValue(dr3.Table.Columns["beforeitem"].Ordinal));
                        alMenu.Add(dr3.ItemArray.GetValue(dr3.Table.Columns["modul"].Ordinal));
                        alMenu.Add(dr3.ItemArray.GetValue(dr3.Table.Columns["submodul"].Ordinal));
                        alMenu.Add(dr3.ItemArray.GetValue(dr3.Table.Columns["demo"].Ordinal));

                        // The level3_level4 relation gives this row's children.
                        DataRow[] drChilds3 = dr3.GetChildRows(sTableMenu3 + "_" + sTableMenu4);
                        if (drChilds3.Length == 0)
                        {
                            for (int i = 0; i < alMenu.Count; i += 10)
                            {
                                if (alMenu[i].ToString() == iMenuItemID2.ToString() &
                                    alMenu[i + 1].ToString() == "par")
                                {
                                    alMenu[i + 1] = "STRING";
                                }
                            }
                        }
                        else
                        {
                            for (int i = 0; i < alMenu.Count; i += 10)
                            {
                                if (alMenu[i].ToString() == iMenuItemID2.ToString() &
                                    alMenu[i + 1].ToString() == "par")
                                {
                                    alMenu[i + 1] = "POPUP";
                                }
                            }
                        }

                        // Raised to 4 before the level-4 rows are written.
                        iMenuItemID2++;

                        foreach (DataRow dr4 in drChilds3)
                        {
                            alMenu.Add(iMenuItemID2.ToString());
                            alMenu.Add("par");
                            sMenuItem = dr4.ItemArray.GetValue(dr4.Table.Columns["item"].Ordinal).ToString();
                            callaza_a_sMainMenu = (callaza_a_sMainMenu == "" && sMenuItem.StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode) ? sMenuItem : callaza_a_sMainMenu);
                            alMenu.Add(sMenuItem);
                            alMenu.Add(dr4.ItemArray.GetValue(dr4.Table.Columns["txt"].Ordinal));
                            alMenu.Add(CALLAZA_m_ConvertStringToMenuInfo(dr4.ItemArray.GetValue(dr4.Table.Columns["info"].Ordinal).ToString()));
                            alMenu.Add(dr4.ItemArray.GetValue(dr4.Table.Columns["img"].Ordinal));
                            alMenu.Add(dr4.ItemArray.GetValue(dr4.Table.Columns["beforeitem"].Ordinal));
                            alMenu.Add(dr4.ItemArray.GetValue(dr4.Table.Columns["modul"].Ordinal));
                            alMenu.Add(dr4.ItemArray.GetValue(dr4.Table.Columns["submodul"].Ordinal));
                            alMenu.Add(dr4.ItemArray.GetValue(dr4.Table.Columns["demo"].Ordinal));

                            // The children of a level-4 row come from level4_level5.
                            DataRow[] drChilds4 = dr4.GetChildRows(sTableMenu4 + "_" + sTableMenu5);
                            if (drChilds4.Length == 0)
                            {
                                for (int i = 0; i < alMenu.Count; i += 10)
                                {
                                    if (alMenu[i].ToString() == iMenuItemID2.ToString() &
                                        alMenu[i + 1].ToString() == "par")
                                    {
                                        alMenu[i + 1] = "STRING";
                                    }
                                }
                            }
                            else
                            {
                                for (int i = 0; i < alMenu.Count; i += 10)
                                {
                                    if (alMenu[i].ToString() == iMenuItemID2.ToString() &
                                        alMenu[i + 1].ToString() == "par")
                                    {
                                        alMenu[i + 1] = "POPUP";
                                    }
                                }
                            }

                            // Raised to 5 for the level-5 rows.
                            iMenuItemID2++;

                            foreach (DataRow dr5 in drChilds4)
                            {
                                alMenu.Add(iMenuItemID2.ToString());
                                alMenu.Add("par");
                                sMenuItem = dr5.ItemArray.GetValue(dr5.Table.Columns["item"].Ordinal).ToString();
                                callaza_a_sMainMenu = (callaza_a_sMainMenu == "" && sMenuItem.StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode) ? sMenuItem : callaza_a_sMainMenu);
                                alMenu.Add(sMenuItem);
                                alMenu.Add(dr5.ItemArray.GetValue(dr5.Table.Columns["txt"].Ordinal));
                                alMenu.Add(CALLAZA_m_ConvertStringToMenuInfo(dr5.ItemArray.GetValue(dr5.Table.Columns["info"].Ordinal).ToString()));
                                alMenu.Add(dr5.ItemArray.GetValue(dr5.Table.Columns["img"].Ordinal));
                                alMenu.Add(dr5.ItemArray.GetValue(dr5.Table.Columns["beforeitem"].Ordinal));
                                alMenu.Add(dr5.ItemArray.GetValue(dr5.Table.Columns["modul"].Ordinal));
                                alMenu.Add(dr5.ItemArray.GetValue(dr5.Table.Columns["submodul"].Ordinal));
                                alMenu.Add(dr5.ItemArray.GetValue(dr5.Table.Columns["demo"].Ordinal));

                                // The last relation read is level5_level6. Rows in any deeper
                                // table are not included in the list.
                                DataRow[] drChilds5 = dr5.GetChildRows(sTableMenu5 + "_" + sTableMenu6);
                                if (drChilds5.Length == 0)
                                {
                                    for (int i = 0; i < alMenu.Count; i += 10)
                                    {
                                        if (alMenu[i].ToString() == iMenuItemID2.ToString() &
                                            alMenu[i + 1].ToString() == "par")
                                        {
                                            alMenu[i + 1] = "STRING";
                                        }
                                    }
                                }
                                else
                                {
                                    for (int i = 0; i < alMenu.Count; i += 10)
                                    {
                                        if (alMenu[i].ToString() == iMenuItemID2.ToString() &
                                            alMenu[i + 1].ToString() == "par")
                                        {
                                            alMenu[i + 1] = "POPUP";
                                        }
                                    }
                                }

                                // Raised to 6 for the leaf rows.
                                iMenuItemID2++;

                                foreach (DataRow dr6 in drChilds5)
                                {
                                    alMenu.Add(iMenuItemID2.ToString());
                                    // Level 6 is the deepest table read, so its rows are always
                                    // leaves. No child lookup is made for them.
                                    alMenu.Add("STRING");
                                    sMenuItem = dr6.ItemArray.GetValue(dr6.Table.Columns["item"].Ordinal).ToString();
                                    callaza_a_sMainMenu = (callaza_a_sMainMenu == "" && sMenuItem.StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode) ? sMenuItem : callaza_a_sMainMenu);
                                    alMenu.Add(sMenuItem);
                                    alMenu.Add(dr6.ItemArray.GetValue(dr6.Table.Columns["txt"].Ordinal));
                                    alMenu.Add(CALLAZA_m_ConvertStringToMenuInfo(dr6.ItemArray.GetValue(dr6.Table.Columns["info"].Ordinal).ToString()));
                                    alMenu.Add(dr6.ItemArray.GetValue(dr6.Table.Columns["img"].Ordinal));
                                    alMenu.Add(dr6.ItemArray.GetValue(dr6.Table.Columns["beforeitem"].Ordinal));
                                    alMenu.Add(dr6.ItemArray.GetValue(dr6.Table.Columns["modul"].Ordinal));
                                    alMenu.Add(dr6.ItemArray.GetValue(dr6.Table.Columns["submodul"].Ordinal));
                                    alMenu.Add(dr6.ItemArray.GetValue(dr6.Table.Columns["demo"].Ordinal));
                                }
                                // Back to 5 after the level-6 rows, so the next level-5 sibling is
                                // written with 5 again.
                                iMenuItemID2--;
                            }
                            // Back to 4 for the next level-4 sibling.
                            iMenuItemID2--;
                        }
                        // Back to 3 for the next level-3 sibling.
                        iMenuItemID2--;
                    }
                    // Back to 2 for the next child of the root.
                    iMenuItemID2--;
                }
                // Returns to 1. The value is not read after this point.
                iMenuItemID2--;
            }
            catch (Exception ex)
            { throw ex; }
            // The list starts with the root's record, so callers can read slot 0 without checking
            // the length.
            return alMenu;
        }

        /// <summary>
        /// Only the first character of the info column is used, cast straight to the enum. An empty
        /// string throws IndexOutOfRangeException.
        /// </summary>
        private CALLAZA_e_MenuInfo CALLAZA_m_ConvertStringToMenuInfo(string callaza_a_sString)
        {
            // Casting a char to an enum is not validated. A first character that matches no
            // defined member still yields a value, and that value then matches none of the info
            // lists.
            return (CALLAZA_e_MenuInfo)callaza_a_sString.ToCharArray()[0];
        }

        /// <summary>
        /// Returns true when any item from any loaded tree is already present under the module
        /// menu. Exceptions are swallowed, so a failure counts as "not present" and leads to
        /// creation.
        /// </summary>
        private bool CALLAZA_m_ExistMenus()
        {
            bool bExistSelectedChilds = false;
            // Counts the trees that have at least one item present. Only whether the count is
            // above zero is used.
            int iMenusExist = 0;

            try
            {
                // With an empty table the loop does nothing and the method returns false. The load
                // then goes on to the create pass, which has no trees to build.
                foreach (DictionaryEntry deMenu in callaza_i_htMenus)
                {
                    // Each tree is searched from the module menu down.
                    bExistSelectedChilds = CALLAZA_m_ExistSelectedChilds(callaza_i_sboModuleMenuItem, deMenu);

                    iMenusExist += (bExistSelectedChilds ? 1 : 0);
                }
            }
            catch
            {}

            bExistSelectedChilds = iMenusExist > 0;
            return bExistSelectedChilds;
        }

        /// <summary>
        /// The answer comes from the flag alone, not from the client's current menus. Items removed
        /// by other means while the flag is true are therefore not added again by the extended
        /// load.
        /// </summary>
        private bool CALLAZA_m_ExistMenusExtended()
        {
            return this.CALLAZA_p_MenuUserExtended;
        }

        /// <summary>
        /// Searches the tree depth-first for a submenu that belongs to this tree and whose UID
        /// starts with the tree's key. It only descends into popups that belong to the tree.
        /// </summary>
        private bool CALLAZA_m_ExistSelectedChilds(MenuItem callaza_a_sboParentMenuItem, DictionaryEntry callaza_a_deMenu)
        {
            bool bExistSelectedChilds = false;
            // The tree's key: the first UID in the tree that starts with the add-on prefix and
            // code.
            string sMenuItem = callaza_a_deMenu.Key.ToString();
            // The tree's flat list of ten-slot records.
            ArrayList alMenus = (ArrayList)callaza_a_deMenu.Value;
            string sMenu = callaza_a_sboParentMenuItem.UID;
            ArrayList alSubMenus = new ArrayList();

            foreach (MenuItem objSubMenu in callaza_a_sboParentMenuItem.SubMenus)
            {
                string sSubMenu = objSubMenu.UID;
                // Contains searches every slot of the flat list, not only the UID slots. A submenu
                // is therefore treated as part of the tree when its UID equals any value stored in
                // the list.
                if (alMenus.Contains(sSubMenu))
                {
                    // IndexOf at start 0 returning 0 means the UID begins with the key. The item
                    // whose UID is the key itself matches too, so a root sitting directly under
                    // the module menu is found in this first loop.
                    if (objSubMenu.UID.IndexOf(sMenuItem, 0) == 0)
                    { return true; }

                    // Only popups can hold further items, so string items are not searched
                    // further.
                    if (objSubMenu.Type == BoMenuType.mt_POPUP)
                    { alSubMenus.Add(objSubMenu); }
                }
            }

            // All direct children are tested before any popup is searched. A match near the top
            // ends the search without descending.
            foreach (MenuItem objSubMenu in alSubMenus)
            {
                if (CALLAZA_m_ExistSelectedChilds(objSubMenu, callaza_a_deMenu))
                { return true; }
            }

            return bExistSelectedChilds;
        }

        /// <summary>
        /// Removes each tree in turn. An exception from one tree is passed on, and the trees not
        /// yet reached stay in the menu.
        /// </summary>
        private void CALLAZA_m_DeleteMenus()
        {
            try
            {
                foreach (DictionaryEntry deMenu in callaza_i_htMenus)
                {
                    CALLAZA_m_DeleteSelectedChilds(callaza_i_sboModuleMenuItem, deMenu);
                }
            }
            catch (Exception ex)
            { throw ex; }
        }

        /// <summary>
        /// Runs the selective delete with the Extended group for every tree, so Normal, Licence and
        /// Upgrade items stay in place.
        /// </summary>
        private void CALLAZA_m_DeleteMenusExtended()
        {
            try
            {
                foreach (DictionaryEntry deMenu in callaza_i_htMenus)
                {
                    CALLAZA_m_DeleteSelectedMenu(callaza_i_sboModuleMenuItem, deMenu, callaza_i_alInfoExtended);
                }

                // The flag is cleared only after every tree was processed without an exception. A
                // failed delete leaves CALLAZA_m_ExistMenusExtended reporting the items as
                // present.
                this.CALLAZA_p_MenuUserExtended = false;
            }
            catch (Exception ex)
            { throw ex; }
        }

        /// <summary>
        /// Deletes children before the parent, going backwards so that removing items does not
        /// shift the indexes still to be visited. If reading SubMenus throws, the item is treated
        /// as a leaf.
        /// </summary>
        private void CALLAZA_m_DeleteMenuTree(MenuItem callaza_a_sboParentMenuItem, MenuItem callaza_a_sboMenuItem)
        {
            // Stays null when reading SubMenus throws, which sends the item down the leaf branch.
            Menus sboSubMenus = null;

            try
            { sboSubMenus = callaza_a_sboMenuItem.SubMenus; }
            catch
            { }

            if (sboSubMenus != null)
            {
                // Example: for a popup with children 0, 1 and 2, the loop removes 2, then 1, then
                // 0. Each index it uses is still valid after the previous removal.
                for (int i = sboSubMenus.Count - 1; i > -1; i--)
                {
                    MenuItem sboSubMenuItem = sboSubMenus.Item(i);
                    CALLAZA_m_DeleteMenuTree(callaza_a_sboMenuItem, sboSubMenuItem);
                }
                // The parent's entry is removed only after its children are gone.
                callaza_a_sboParentMenuItem.SubMenus.Remove(callaza_a_sboMenuItem);
            }
            else
            { callaza_a_sboParentMenuItem.SubMenus.Remove(callaza_a_sboMenuItem); }
        }
                
        /// <summary>
        /// Removes only the items whose info code is in callaza_a_alInfo. Matching popups go with
        /// their whole subtree, and non-matching children are searched one level deeper. The root
        /// named by the key must exist, or Item throws.
        /// </summary>
        private void CALLAZA_m_DeleteSelectedMenu(MenuItem callaza_a_sboParentMenuItem, DictionaryEntry callaza_a_deMenu, ArrayList callaza_a_alInfo)
        {
            CALLAZA_e_MenuInfo eMenuInfo;
            ArrayList alMenus = new ArrayList();
            ArrayList alMenusSelected = new ArrayList();
            // The tree's key names the root from which the deletion starts.
            string sMenu = callaza_a_deMenu.Key.ToString();
            alMenus = (ArrayList)callaza_a_deMenu.Value;

            // First collects the UIDs of all records whose info code is in the given list. The
            // client menus are not touched until this list is complete.
            for (int i = 0; i < alMenus.Count; i += 10)
            {
                // Slot 4 holds the enum value stored when the list was built, so this cast is a
                // plain unboxing.
                eMenuInfo = (CALLAZA_e_MenuInfo)alMenus[i + 4];

                if (callaza_a_alInfo.Contains(eMenuInfo))
                {
                    // Slot 2 is the record's UID.
                    alMenusSelected.Add(alMenus[i + 2]);
                }
            }

            // With no selected UIDs the method returns before reading any menu, so a missing root
            // causes no error in that case.
            if (alMenusSelected.Count > 0)
            {
                // The root is looked up among the direct children of the given parent. Called from
                // CALLAZA_m_DeleteMenusExtended, that parent is the module menu, so the key must
                // name a level-1 item there.
                MenuItem sboMenuItem = callaza_a_sboParentMenuItem.SubMenus.Item(sMenu);
                Menus sboSubMenus = sboMenuItem.SubMenus;
                if (sboSubMenus != null)
                {
                    // Walks backwards, as in CALLAZA_m_DeleteMenuTree, so removals leave the lower
                    // indexes in place.
                    for (int i = sboSubMenus.Count - 1; i > -1; i--)
                    {
                        MenuItem sboSubMenuItem = sboSubMenus.Item(i);
                        // A selected child of the root is removed here. A child that is not
                        // selected is searched one level deeper.
                        if (alMenusSelected.Contains(sboSubMenuItem.UID))
                        {
                            // A selected popup goes with its whole subtree, and a selected string
                            // is removed by its UID.
                            if (sboSubMenuItem.Type == BoMenuType.mt_POPUP)
                            { CALLAZA_m_DeleteMenuTree(sboMenuItem, sboSubMenuItem); }
                            else
                            { sboMenuItem.SubMenus.RemoveEx(sboSubMenuItem.UID); }
                        }
                        else
                        { CALLAZA_m_DeleteSelectedSubmenu(sboMenuItem, sboSubMenuItem, alMenusSelected); }
                    }
                }
                else
                {                    
                    // When the root has no submenu collection, the root itself is removed if its
                    // own UID is selected.
                    if (alMenusSelected.Contains(sboMenuItem.UID))
                    { callaza_a_sboParentMenuItem.SubMenus.Remove(sboMenuItem); }
                }
            }
        }

        /// <summary>
        /// This covers one nested level only. Matching items deeper than the grandchildren of the
        /// root are not reached from here.
        /// </summary>
        private void CALLAZA_m_DeleteSelectedSubmenu(MenuItem callaza_a_sboParentMenuItem, MenuItem callaza_a_sboMenuItem, ArrayList callaza_a_alMenuSelected)
        {
            // The submenu collection of the child under test. When it is null, the child is
            // treated as a leaf.
            Menus sboSubMenus = callaza_a_sboMenuItem.SubMenus;
            if (sboSubMenus != null)
            {
                // Walks backwards so that removals do not shift indexes still to be visited.
                for (int i = sboSubMenus.Count - 1; i > -1; i--)
                {
                    MenuItem sboSubMenuItem = sboSubMenus.Item(i);

                    if (callaza_a_alMenuSelected.Contains(sboSubMenuItem.UID))
                    {
                        // Same rule as one level up: popups go with their subtree, strings are
                        // removed by UID.
                        if (sboSubMenuItem.Type == BoMenuType.mt_POPUP)
                        { CALLAZA_m_DeleteMenuTree(callaza_a_sboMenuItem, sboSubMenuItem); }
                        else
                        { callaza_a_sboMenuItem.SubMenus.RemoveEx(sboSubMenuItem.UID); }
                    }
                }
            }
            else
            {
                if (callaza_a_alMenuSelected.Contains(callaza_a_sboMenuItem.UID))
                { callaza_a_sboParentMenuItem.SubMenus.Remove(callaza_a_sboMenuItem); }
            }
        }

        /// <summary>
        /// Removes the whole subtree under every submenu that belongs to this tree and starts with
        /// its key. It recurses into the tree's other popups to find such roots deeper down.
        /// </summary>
        private void CALLAZA_m_DeleteSelectedChilds(MenuItem callaza_a_sboParentMenuItem, DictionaryEntry callaza_a_deMenu)
        {
            // The key is the prefix that marks the roots to remove.
            string sMenuItem = callaza_a_deMenu.Key.ToString();
            ArrayList alMenus = (ArrayList)callaza_a_deMenu.Value;
            ArrayList alSubMenus = new ArrayList();
            string sMenu = callaza_a_sboParentMenuItem.UID;

            // Items without children skip the scan, and no recursion follows from them.
            if (callaza_a_sboParentMenuItem.SubMenus.Count > 0)
            {
                foreach (MenuItem objSubMenu in callaza_a_sboParentMenuItem.SubMenus)
                {
                    string sSubMenu = objSubMenu.UID;
                    if (alMenus.Contains(sSubMenu))
                    {
                        // A submenu of the tree whose UID starts with the key is removed with its
                        // subtree and is not searched any further.
                        if (objSubMenu.UID.IndexOf(sMenuItem, 0) == 0)
                        { CALLAZA_m_DeleteMenuTree(callaza_a_sboParentMenuItem, objSubMenu); }
                        else
                        {
                            // Other popups of the tree are kept for a later search, because roots
                            // can sit deeper than the first level.
                            if (objSubMenu.Type == BoMenuType.mt_POPUP)
                            { alSubMenus.Add(objSubMenu); }
                        }
                    }
                }
            }

            // The search descends only after the current level is finished.
            foreach (MenuItem objSubMenu in alSubMenus)
            {
                CALLAZA_m_DeleteSelectedChilds(objSubMenu, callaza_a_deMenu);
            }
        }

        /// <summary>
        /// Creates the menus. While the add-on is active, it builds the Normal and Licence items
        /// that pass the module check. sboMenuItem1..5 hold the latest parent at each level, so a
        /// child relies on the depth-first order. If a parent was not permitted, the child's level
        /// reference is null or left over from earlier.
        /// </summary>
        private void CALLAZA_m_CreateMenus()
        {
            try
            {
                // Holds the latest item at each level. A record at level N is added under the
                // reference for level N-1, with the module menu above level 1. These references
                // are declared outside the tree loop, so they carry over from one tree to the
                // next.
                MenuItem sboMenuItem1 = null;
                MenuItem sboMenuItem2 = null;
                MenuItem sboMenuItem3 = null;
                MenuItem sboMenuItem4 = null;
                MenuItem sboMenuItem5 = null;
                MenuItem sboMenuItem6 = null;
                ArrayList alMenu = new ArrayList();
                // Insert position for the next Add. It is computed again for each item that is
                // created.
                int iPosition = 0;
                string sItemTxt = "";
                // Result of the module and demo check for the current record.
                bool bAllowed = true;
                CALLAZA_e_MenuInfo eMenuInfo;

                // The trees come from a Hashtable, so they are not visited in the order of the XML
                // rows.
                foreach (DictionaryEntry deMenu in callaza_i_htMenus)
                {
                    alMenu = (ArrayList)deMenu.Value;
                    // An inactive add-on takes the upgrade branch, which shows only items tagged
                    // Upgrade together with the parents they need.
                    if (base.CALLAZA_p_AddOn.CALLAZA_p_AddOnActive)
                    {
                        //normalStructure
                        for (int i = 0; i < alMenu.Count; i += 10)
                        {
                            eMenuInfo = (CALLAZA_e_MenuInfo)alMenu[i + 4];

                            // Only Normal and Licence records take part here. Other records are
                            // skipped without updating any level reference.
                            if (callaza_i_alInfoNormal.Contains(eMenuInfo))
                            {
                                // The permission check reads the module, submodule and demo slots
                                // of this record.
                                bAllowed = CALLAZA_m_IsPermittedMenuItem(ref alMenu, i);

                                // The level slot chooses the parent: a level-N record hangs under
                                // the reference for level N-1.
                                switch (alMenu[i].ToString())
                                {
                                    // Level 1 hangs directly under the module menu.
                                    case "1":
                                        if (bAllowed)
                                        {
                                            // The add-on's own items are always added. A foreign
                                            // item is added only when it is missing; otherwise the
                                            // existing one is reused as the parent.
                                            if (alMenu[i + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode) ||
                                                    !callaza_i_sboModuleMenuItem.SubMenus.Exists(alMenu[i + 2].ToString()))
                                            {
                                                // Slot 6 names the sibling to insert after. When it
                                                // is empty, or the sibling is not found, the item is
                                                // added at the end.
                                                if (alMenu[i + 6].ToString() == "")
                                                { iPosition = callaza_i_sboModuleMenuItem.SubMenus.Count; }
                                                else
                                                {
                                                    // Example: for siblings A, B and C at positions 0, 1
                                                    // and 2, an insert-after value of B gives 2. The new
                                                    // item is placed right after B, and C moves to 3. A
                                                    // name that is not found gives -1.
                                                    iPosition = CALLAZA_m_GetMenuItemPosition(callaza_i_sboModuleMenuItem, alMenu[i + 6].ToString());
                                                    // A missing sibling falls back to Count, which
                                                    // appends the item at the end.
                                                    iPosition = (iPosition < 0 ? callaza_i_sboModuleMenuItem.SubMenus.Count : iPosition);
                                                }

                                                // The caption gets the demo suffix when demo mode is
                                                // on and the record's demo slot is Y.
                                                sItemTxt = CALLAZA_m_SetMenuItemTxt(alMenu[i + 2].ToString(), alMenu[i + 3].ToString(), alMenu[i + 9].ToString());

                                                // The type stored in the flat list sets the client
                                                // type: rows that have child rows become popups, and
                                                // the others become strings.
                                                if (alMenu[i + 1].ToString() == "POPUP")
                                                {
                                                    // The new level-1 item becomes the parent for the
                                                    // level-2 records that follow it.
                                                    sboMenuItem1 = callaza_i_sboModuleMenuItem.SubMenus.Add(alMenu[i + 2].ToString(),
                                                                                            sItemTxt,
                                                                                            BoMenuType.mt_POPUP, iPosition);
                                                }
                                                else
                                                {
                                                    sboMenuItem1 = callaza_i_sboModuleMenuItem.SubMenus.Add(alMenu[i + 2].ToString(),
                                                                                            sItemTxt,
                                                                                            BoMenuType.mt_STRING, iPosition);
                                                }

                                                // An image is set only on items created here. Items
                                                // taken over by lookup keep their own image.
                                                CALLAZA_m_SetMenuItemImage(sboMenuItem1, alMenu, i);
                                            }
                                            else
                                            { sboMenuItem1 = callaza_i_sboModuleMenuItem.SubMenus.Item(alMenu[i + 2].ToString()); }
                                        }
                                        break;

                                    // Same steps as level 1, one level down. An existing foreign
                                    // item under sboMenuItem1 is reused as the parent for level 3.
                                    case "2":
                                        if (bAllowed)
                                        {
                                            if (alMenu[i + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode) ||
                                                    !sboMenuItem1.SubMenus.Exists(alMenu[i + 2].ToString()))
                                            {
                                                if (alMenu[i + 6].ToString() == "")
                                                { iPosition = sboMenuItem1.SubMenus.Count; }
                                                else
                                                {
                                                    iPosition = CALLAZA_m_GetMenuItemPosition(sboMenuItem1, alMenu[i + 6].ToString());
                                                    iPosition = (iPosition < 0 ? sboMenuItem1.SubMenus.Count : iPosition);
                                                }

                                                sItemTxt = CALLAZA_m_SetMenuItemTxt(alMenu[i + 2].ToString(), alMenu[i + 3].ToString(), alMenu[i + 9].ToString());

                                                if (alMenu[i + 1].ToString() == "POPUP")
                                                {
                                                    sboMenuItem2 = sboMenuItem1.SubMenus.Add(alMenu[i + 2].ToString(),
                                                                                                sItemTxt,
                                                                                                BoMenuType.mt_POPUP, iPosition);
                                                }
                                                else
                                                {
                                                    sboMenuItem2 = sboMenuItem1.SubMenus.Add(alMenu[i + 2].ToString(),
                                                                                                sItemTxt,
                                                                                                BoMenuType.mt_STRING, iPosition);
                                                }

                                                CALLAZA_m_SetMenuItemImage(sboMenuItem2, alMenu, i);
                                            }
                                            else
                                            { sboMenuItem2 = sboMenuItem1.SubMenus.Item(alMenu[i + 2].ToString()); }
                                        }
                                        break;

                                    // Level 3 goes under sboMenuItem2 and updates sboMenuItem3 for
                                    // the level-4 records that follow.
                                    case "3":
                                        if (bAllowed)
                                        {
                                            if (alMenu[i + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode) ||
                                                    !sboMenuItem2.SubMenus.Exists(alMenu[i + 2].ToString()))
                                            {
                                                if (alMenu[i + 6].ToString() == "")
                                                { iPosition = sboMenuItem2.SubMenus.Count; }
                                                else
                                                {
                                                    iPosition = CALLAZA_m_GetMenuItemPosition(sboMenuItem2, alMenu[i + 6].ToString());
                                                    iPosition = (iPosition < 0 ? sboMenuItem2.SubMenus.Count : iPosition);
                                                }

                                                sItemTxt = CALLAZA_m_SetMenuItemTxt(alMenu[i + 2].ToString(), alMenu[i + 3].ToString(), alMenu[i + 9].ToString());

                                                if (alMenu[i + 1].ToString() == "POPUP")
                                                {
                                                    sboMenuItem3 = sboMenuItem2.SubMenus.Add(alMenu[i + 2].ToString(),
                                                                                                sItemTxt,
                                                                                                BoMenuType.mt_POPUP, iPosition);
                                                }
                                                else
                                                {
                                                    sboMenuItem3 = sboMenuItem2.SubMenus.Add(alMenu[i + 2].ToString(),
                                                                                                sItemTxt,
                                                                                                BoMenuType.mt_STRING, iPosition);
                                                }

                                                CALLAZA_m_SetMenuItemImage(sboMenuItem3, alMenu, i);
                                            }
                                            else
                                            { sboMenuItem3 = sboMenuItem2.SubMenus.Item(alMenu[i + 2].ToString()); }
                                        }
                                        break;

                                    // Level 4 goes under sboMenuItem3.
                                    case "4":
                                        if (bAllowed)
                                        {
                                            if (alMenu[i + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode) ||
                                                    !sboMenuItem3.SubMenus.Exists(alMenu[i + 2].ToString()))
                                            {
                                                if (alMenu[i + 6].ToString() == "")
                                                { iPosition = sboMenuItem3.SubMenus.Count; }
                                                else
                                                {
                                                    iPosition = CALLAZA_m_GetMenuItemPosition(sboMenuItem3, alMenu[i + 6].ToString());
                                                    iPosition = (iPosition < 0 ? sboMenuItem3.SubMenus.Count : iPosition);
                                                }

                                                sItemTxt = CALLAZA_m_SetMenuItemTxt(alMenu[i + 2].ToString(), alMenu[i + 3].ToString(), alMenu[i + 9].ToString());

                                                if (alMenu[i + 1].ToString() == "POPUP")
                                                {
                                                    sboMenuItem4 = sboMenuItem3.SubMenus.Add(alMenu[i + 2].ToString(),
                                                                                                sItemTxt,
                                                                                                BoMenuType.mt_POPUP, iPosition);
                                                }
                                                else
                                                {
                                                    sboMenuItem4 = sboMenuItem3.SubMenus.Add(alMenu[i + 2].ToString(),
                                                                                                sItemTxt,
                                                                                                BoMenuType.mt_STRING, iPosition);
                                                }

                                                CALLAZA_m_SetMenuItemImage(sboMenuItem4, alMenu, i);
                                            }
                                            else
                                            { sboMenuItem4 = sboMenuItem3.SubMenus.Item(alMenu[i + 2].ToString()); }
                                        }
                                        break;

                                    // Level 5 goes under sboMenuItem4.
                                    case "5":
                                        if (bAllowed)
                                        {
                                            if (alMenu[i + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode) ||
                                                    !sboMenuItem4.SubMenus.Exists(alMenu[i + 2].ToString()))
                                            {
                                                if (alMenu[i + 6].ToString() == "")
                                                { iPosition = sboMenuItem4.SubMenus.Count; }
                                                else
                                                {
                                                    iPosition = CALLAZA_m_GetMenuItemPosition(sboMenuItem4, alMenu[i + 6].ToString());
                                                    iPosition = (iPosition < 0 ? sboMenuItem4.SubMenus.Count : iPosition);
                                                }

                                                sItemTxt = CALLAZA_m_SetMenuItemTxt(alMenu[i + 2].ToString(), alMenu[i + 3].ToString(), alMenu[i + 9].ToString());

                                                if (alMenu[i + 1].ToString() == "POPUP")
                                                {
                                                    sboMenuItem5 = sboMenuItem4.SubMenus.Add(alMenu[i + 2].ToString(),
                                                                                                sItemTxt,
                                                                                                BoMenuType.mt_POPUP, iPosition);
                                                }
                                                else
                                                {
                                                    sboMenuItem5 = sboMenuItem4.SubMenus.Add(alMenu[i + 2].ToString(),
                                                                                                sItemTxt,
                                                                                                BoMenuType.mt_STRING, iPosition);
                                                }

                                                CALLAZA_m_SetMenuItemImage(sboMenuItem5, alMenu, i);
                                            }
                                            else
                                            { sboMenuItem5 = sboMenuItem4.SubMenus.Item(alMenu[i + 2].ToString()); }
                                        }
                                        break;

                                    // Level 6 has no prefix or existence test. Every permitted
                                    // Normal or Licence record at this level is added under
                                    // sboMenuItem5.
                                    case "6":
                                        if (bAllowed)
                                        {
                                            if (alMenu[i + 6].ToString() == "")
                                            { iPosition = sboMenuItem5.SubMenus.Count; }
                                            else
                                            {
                                                iPosition = CALLAZA_m_GetMenuItemPosition(sboMenuItem5, alMenu[i + 6].ToString());
                                                iPosition = (iPosition < 0 ? sboMenuItem5.SubMenus.Count : iPosition);
                                            }

                                            sItemTxt = CALLAZA_m_SetMenuItemTxt(alMenu[i + 2].ToString(), alMenu[i + 3].ToString(), alMenu[i + 9].ToString());

                                            if (alMenu[i + 1].ToString() == "POPUP")
                                            {
                                                sboMenuItem6 = sboMenuItem5.SubMenus.Add(alMenu[i + 2].ToString(),
                                                                                            sItemTxt,
                                                                                            BoMenuType.mt_POPUP, iPosition);
                                            }
                                            else
                                            {
                                                sboMenuItem6 = sboMenuItem5.SubMenus.Add(alMenu[i + 2].ToString(),
                                                                                            sItemTxt,
                                                                                            BoMenuType.mt_STRING, iPosition);
                                            }

                                            // sboMenuItem6 is never used as a parent, because no
                                            // record is deeper than level 6.
                                            CALLAZA_m_SetMenuItemImage(sboMenuItem6, alMenu, i);
                                        }
                                        break;
                                }
                            }
                        }
                    }
                    else
                    {
                        #region UPGRADE
                        // This is the width of each numeric field in the structure keys that
                        // CALLAZA_m_GetMenuStructure builds. The Substring calls below depend on
                        // it matching.
                        int iMenuLength = 3;
                        // htMenu1 maps a structure key to a record index, and htMenu2 maps the
                        // index back to the key. CALLAZA_m_GetMenuStructure clears and refills
                        // both for each tree.
                        Hashtable htMenu1 = new Hashtable();
                        Hashtable htMenu2 = new Hashtable();

                        // The upgrade pass runs only when at least one item is tagged Upgrade.
                        // Otherwise nothing is created for this root while the add-on is inactive.
                        if (CALLAZA_m_GetMenuStructure(ref htMenu1, ref htMenu2, alMenu, 10, iMenuLength, callaza_i_alInfoUpgrade))
                        {
                            // Holds the key being built while the pass climbs from an item to its
                            // missing parents.
                            string sMenu = string.Empty;

                            // Record indexes of the ancestors at levels 2 to 5, found through the
                            // structure tables. The number in each name is one lower than the
                            // level it points to.
                            int iParent1;
                            int iParent2;
                            int iParent3;
                            int iParent4;
                            for (int i = 0; i < alMenu.Count; i += 10)
                            {
                                // The info code is read for every record, but level 1 does not use
                                // it.
                                eMenuInfo = (CALLAZA_e_MenuInfo)alMenu[i + 4];

                                switch (alMenu[i].ToString())
                                {
                                    case "1":
                                        // At level 1 the pass does not check the info group. The
                                        // add-on's own root is always created, and any foreign
                                        // root is only looked up, so that upgrade children have a
                                        // parent.
                                        if (alMenu[i + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
                                        {
                                            if (alMenu[i + 6].ToString() == "")
                                            { iPosition = callaza_i_sboModuleMenuItem.SubMenus.Count; }
                                            else
                                            {
                                                iPosition = CALLAZA_m_GetMenuItemPosition(callaza_i_sboModuleMenuItem, alMenu[i + 6].ToString());
                                                iPosition = (iPosition < 0 ? callaza_i_sboModuleMenuItem.SubMenus.Count : iPosition);
                                            }

                                            sItemTxt = CALLAZA_m_SetMenuItemTxt(alMenu[i + 2].ToString(), alMenu[i + 3].ToString(), alMenu[i + 9].ToString());

                                            if (alMenu[i + 1].ToString() == "POPUP")
                                            {
                                                sboMenuItem1 = callaza_i_sboModuleMenuItem.SubMenus.Add(alMenu[i + 2].ToString(),
                                                                                        sItemTxt,
                                                                                        BoMenuType.mt_POPUP, iPosition);
                                            }
                                            else
                                            {
                                                sboMenuItem1 = callaza_i_sboModuleMenuItem.SubMenus.Add(alMenu[i + 2].ToString(),
                                                                                        sItemTxt,
                                                                                        BoMenuType.mt_STRING, iPosition);
                                            }

                                            CALLAZA_m_SetMenuItemImage(sboMenuItem1, alMenu, i);
                                        }
                                        else
                                        { sboMenuItem1 = callaza_i_sboModuleMenuItem.SubMenus.Item(alMenu[i + 2].ToString()); }
                                        break;

                                    // A level-2 Upgrade record is created when it is the add-on's
                                    // own, and looked up otherwise.
                                    case "2":
                                        if (callaza_i_alInfoUpgrade.Contains(eMenuInfo))
                                        {
                                            if (alMenu[i + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
                                            {
                                                if (alMenu[i + 6].ToString() == "")
                                                { iPosition = sboMenuItem1.SubMenus.Count; }
                                                else
                                                {
                                                    iPosition = CALLAZA_m_GetMenuItemPosition(sboMenuItem1, alMenu[i + 6].ToString());
                                                    iPosition = (iPosition < 0 ? sboMenuItem1.SubMenus.Count : iPosition);
                                                }

                                                sItemTxt = CALLAZA_m_SetMenuItemTxt(alMenu[i + 2].ToString(), alMenu[i + 3].ToString(), alMenu[i + 9].ToString());

                                                if (alMenu[i + 1].ToString() == "POPUP")
                                                {
                                                    sboMenuItem2 = sboMenuItem1.SubMenus.Add(alMenu[i + 2].ToString(),
                                                                                                sItemTxt,
                                                                                                BoMenuType.mt_POPUP, iPosition);
                                                }
                                                else
                                                {
                                                    sboMenuItem2 = sboMenuItem1.SubMenus.Add(alMenu[i + 2].ToString(),
                                                                                                sItemTxt,
                                                                                                BoMenuType.mt_STRING, iPosition);
                                                }

                                                CALLAZA_m_SetMenuItemImage(sboMenuItem2, alMenu, i);
                                            }
                                            else
                                            { sboMenuItem2 = sboMenuItem1.SubMenus.Item(alMenu[i + 2].ToString()); }
                                        }
                                        else
                                        {
                                            // A non-upgrade level-2 row clears every deeper
                                            // reference. Later upgrade rows under it then take the
                                            // rebuild path instead of attaching to a stale parent
                                            // from another branch.
                                            sboMenuItem6 = null;
                                            sboMenuItem5 = null;
                                            sboMenuItem4 = null;
                                            sboMenuItem3 = null;
                                            sboMenuItem2 = null;
                                        }
                                        break;

                                    // Level 3 follows the level-2 pattern. It adds a rebuild of
                                    // the level-2 parent when the last level-2 record was not an
                                    // Upgrade item.
                                    case "3":
                                        if (callaza_i_alInfoUpgrade.Contains(eMenuInfo))
                                        {
                                            if (alMenu[i + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
                                            {
                                                // A null level-2 parent means the last level-2 row
                                                // was skipped because it is not an upgrade item. The
                                                // parent is rebuilt from the structure tables so
                                                // this upgrade item still has a place to hang.
                                                if (sboMenuItem2 == null)
                                                {
                                                    // Every record has an entry in htMenu2, so for lists
                                                    // built by CALLAZA_m_GetMenuDescription this lookup
                                                    // finds the item's own structure key.
                                                    if (htMenu2.ContainsKey(i))
                                                    {
                                                        // sMenu now holds this item's own key.
                                                        sMenu = htMenu2[i].ToString();
                                                        // This takes the parent-position field from this
                                                        // item's key, which starts at index iMenuLength + 1,
                                                        // and builds the key of the level-2 row at that
                                                        // position. The upgrade pass then uses that key to
                                                        // create, or look up, the missing level-2 parent
                                                        // before it adds this item.
                                                        sMenu = sMenu.Substring(iMenuLength + 1, iMenuLength) + "2" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, iMenuLength);
                                                        // Example with the three-character fields from the
                                                        // structure summary: the item key 0023001 gives 001
                                                        // from Substring(4, 3). The built key 0012001 names
                                                        // the first level-2 row, whose start index is then
                                                        // read from htMenu1.
                                                        iParent1 = int.Parse(htMenu1[sMenu].ToString());
                                                        // For a parent, only the namespace prefix is
                                                        // checked, not prefix plus add-on code. A namespace
                                                        // item that is not the add-on's own is therefore
                                                        // still added, not looked up.
                                                        if (alMenu[iParent1 + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                        {
                                                            // The rebuilt parent's position comes from its own
                                                            // insert-after slot, in the same way as for any
                                                            // other item.
                                                            if (alMenu[iParent1 + 6].ToString() == "")
                                                            { iPosition = sboMenuItem1.SubMenus.Count; }
                                                            else
                                                            {
                                                                iPosition = CALLAZA_m_GetMenuItemPosition(sboMenuItem1, alMenu[iParent1 + 6].ToString());
                                                                iPosition = (iPosition < 0 ? sboMenuItem1.SubMenus.Count : iPosition);
                                                            }

                                                            sItemTxt = CALLAZA_m_SetMenuItemTxt(alMenu[iParent1 + 2].ToString(), alMenu[iParent1 + 3].ToString(), alMenu[iParent1 + 9].ToString());

                                                            if (alMenu[iParent1 + 1].ToString() == "POPUP")
                                                            {
                                                                sboMenuItem2 = sboMenuItem1.SubMenus.Add(alMenu[iParent1 + 2].ToString(),
                                                                                                            sItemTxt,
                                                                                                            BoMenuType.mt_POPUP, iPosition);
                                                            }
                                                            else
                                                            {
                                                                sboMenuItem2 = sboMenuItem1.SubMenus.Add(alMenu[iParent1 + 2].ToString(),
                                                                                                            sItemTxt,
                                                                                                            BoMenuType.mt_STRING, iPosition);
                                                            }

                                                            // The image is taken from the parent's record, at
                                                            // index iParent1, not from the item's own record.
                                                            CALLAZA_m_SetMenuItemImage(sboMenuItem2, alMenu, iParent1);
                                                        }
                                                        else
                                                        { sboMenuItem2 = sboMenuItem1.SubMenus.Item(alMenu[iParent1 + 2].ToString()); }
                                                    }
                                                }

                                                // With a level-2 parent in place, the item itself is
                                                // added under it.
                                                if (alMenu[i + 6].ToString() == "")
                                                { iPosition = sboMenuItem2.SubMenus.Count; }
                                                else
                                                {
                                                    iPosition = CALLAZA_m_GetMenuItemPosition(sboMenuItem2, alMenu[i + 6].ToString());
                                                    iPosition = (iPosition < 0 ? sboMenuItem2.SubMenus.Count : iPosition);
                                                }

                                                sItemTxt = CALLAZA_m_SetMenuItemTxt(alMenu[i + 2].ToString(), alMenu[i + 3].ToString(), alMenu[i + 9].ToString());

                                                if (alMenu[i + 1].ToString() == "POPUP")
                                                {
                                                    sboMenuItem3 = sboMenuItem2.SubMenus.Add(alMenu[i + 2].ToString(),
                                                                                                sItemTxt,
                                                                                                BoMenuType.mt_POPUP, iPosition);
                                                }
                                                else
                                                {
                                                    sboMenuItem3 = sboMenuItem2.SubMenus.Add(alMenu[i + 2].ToString(),
                                                                                                sItemTxt,
                                                                                                BoMenuType.mt_STRING, iPosition);
                                                }

                                                CALLAZA_m_SetMenuItemImage(sboMenuItem3, alMenu, i);
                                            }
                                            else
                                            { sboMenuItem3 = sboMenuItem2.SubMenus.Item(alMenu[i + 2].ToString()); }
                                        }
                                        else
                                        {
                                            // A non-upgrade level-3 record clears levels 3 to 6
                                            // but keeps level 2. Later upgrade records under the
                                            // same level-2 parent still attach to it.
                                            sboMenuItem6 = null;
                                            sboMenuItem5 = null;
                                            sboMenuItem4 = null;
                                            sboMenuItem3 = null;
                                        }
                                        break;

                                    // Level 4 mirrors level 3, with one more ancestor that may
                                    // need rebuilding.
                                    case "4":
                                        if (callaza_i_alInfoUpgrade.Contains(eMenuInfo))
                                        {
                                            if (alMenu[i + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
                                            {
                                                // The same rebuild as at level 3, one level deeper.
                                                // The missing level-3 parent is found through
                                                // htMenu2 first. If level 2 is missing too, that
                                                // parent is rebuilt as well before the level-3
                                                // parent.
                                                if (sboMenuItem3 == null)
                                                {
                                                    if (htMenu2.ContainsKey(i))
                                                    {
                                                        sMenu = htMenu2[i].ToString();
                                                        // The key for the level-3 ancestor is built the same
                                                        // way. It uses this item's parent-position field,
                                                        // the level digit 3 and the field returned by
                                                        // CALLAZA_m_DoplnNaPocetZnakov(1, iMenuLength).
                                                        sMenu = sMenu.Substring(iMenuLength + 1, iMenuLength) + "3" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, iMenuLength);
                                                        // If the built key is not in htMenu1, the indexer
                                                        // returns null and ToString throws
                                                        // NullReferenceException. That ends the whole create
                                                        // pass through the outer catch.
                                                        iParent2 = int.Parse(htMenu1[sMenu].ToString());

                                                        // When the level-2 ancestor is missing too, it is
                                                        // rebuilt first, from the level-3 ancestor's own
                                                        // key.
                                                        if (sboMenuItem2 == null)
                                                        {
                                                            if (htMenu2.ContainsKey(iParent2))
                                                            {
                                                                sMenu = htMenu2[iParent2].ToString();
                                                                sMenu = sMenu.Substring(iMenuLength + 1, iMenuLength) + "2" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, iMenuLength);
                                                                iParent1 = int.Parse(htMenu1[sMenu].ToString());
                                                                if (alMenu[iParent1 + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                                {
                                                                    if (alMenu[iParent1 + 6].ToString() == "")
                                                                    { iPosition = sboMenuItem1.SubMenus.Count; }
                                                                    else
                                                                    {
                                                                        iPosition = CALLAZA_m_GetMenuItemPosition(sboMenuItem1, alMenu[iParent1 + 6].ToString());
                                                                        iPosition = (iPosition < 0 ? sboMenuItem1.SubMenus.Count : iPosition);
                                                                    }

                                                                    sItemTxt = CALLAZA_m_SetMenuItemTxt(alMenu[iParent1 + 2].ToString(), alMenu[iParent1 + 3].ToString(), alMenu[iParent1 + 9].ToString());

                                                                    if (alMenu[iParent1 + 1].ToString() == "POPUP")
                                                                    {
                                                                        sboMenuItem2 = sboMenuItem1.SubMenus.Add(alMenu[iParent1 + 2].ToString(),
                                                                                                                    sItemTxt,
                                                                                                                    BoMenuType.mt_POPUP, iPosition);
                                                                    }
                                                                    else
                                                                    {
                                                                        sboMenuItem2 = sboMenuItem1.SubMenus.Add(alMenu[iParent1 + 2].ToString(),
                                                                                                                    sItemTxt,
                                                                                                                    BoMenuType.mt_STRING, iPosition);
                                                                    }

                                                                    CALLAZA_m_SetMenuItemImage(sboMenuItem2, alMenu, iParent1);
                                                                }
                                                                else
                                                                { sboMenuItem2 = sboMenuItem1.SubMenus.Item(alMenu[iParent1 + 2].ToString()); }
                                                            }
                                                        }

                                                        // Then the level-3 ancestor is added, or looked up,
                                                        // under the level-2 reference.
                                                        if (alMenu[iParent2 + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                        {
                                                            if (alMenu[iParent2 + 6].ToString() == "")
                                                            { iPosition = sboMenuItem2.SubMenus.Count; }
                                                            else
                                                            {
                                                                iPosition = CALLAZA_m_GetMenuItemPosition(sboMenuItem2, alMenu[iParent2 + 6].ToString());
                                                                iPosition = (iPosition < 0 ? sboMenuItem2.SubMenus.Count : iPosition);
                                                            }

                                                            sItemTxt = CALLAZA_m_SetMenuItemTxt(alMenu[iParent2 + 2].ToString(), alMenu[iParent2 + 3].ToString(), alMenu[iParent2 + 9].ToString());

                                                            if (alMenu[iParent2 + 1].ToString() == "POPUP")
                                                            {
                                                                sboMenuItem3 = sboMenuItem2.SubMenus.Add(alMenu[iParent2 + 2].ToString(),
                                                                                                            sItemTxt,
                                                                                                            BoMenuType.mt_POPUP, iPosition);
                                                            }
                                                            else
                                                            {
                                                                sboMenuItem3 = sboMenuItem2.SubMenus.Add(alMenu[iParent2 + 2].ToString(),
                                                                                                            sItemTxt,
                                                                                                            BoMenuType.mt_STRING, iPosition);
                                                            }

                                                            CALLAZA_m_SetMenuItemImage(sboMenuItem3, alMenu, iParent2);
                                                        }
                                                        else
                                                        { sboMenuItem3 = sboMenuItem2.SubMenus.Item(alMenu[iParent2 + 2].ToString()); }
                                                    }
                                                }

                                                // The level-4 item itself is added under the level-3
                                                // reference.
                                                if (alMenu[i + 6].ToString() == "")
                                                { iPosition = sboMenuItem3.SubMenus.Count; }
                                                else
                                                {
                                                    iPosition = CALLAZA_m_GetMenuItemPosition(sboMenuItem3, alMenu[i + 6].ToString());
                                                    iPosition = (iPosition < 0 ? sboMenuItem3.SubMenus.Count : iPosition);
                                                }

                                                sItemTxt = CALLAZA_m_SetMenuItemTxt(alMenu[i + 2].ToString(), alMenu[i + 3].ToString(), alMenu[i + 9].ToString());

                                                if (alMenu[i + 1].ToString() == "POPUP")
                                                {
                                                    sboMenuItem4 = sboMenuItem3.SubMenus.Add(alMenu[i + 2].ToString(),
                                                                                                sItemTxt,
                                                                                                BoMenuType.mt_POPUP, iPosition);
                                                }
                                                else
                                                {
                                                    sboMenuItem4 = sboMenuItem3.SubMenus.Add(alMenu[i + 2].ToString(),
                                                                                                sItemTxt,
                                                                                                BoMenuType.mt_STRING, iPosition);
                                                }

                                                CALLAZA_m_SetMenuItemImage(sboMenuItem4, alMenu, i);
                                            }
                                            else
                                            { sboMenuItem4 = sboMenuItem3.SubMenus.Item(alMenu[i + 2].ToString()); }
                                        }
                                        else
                                        {
                                            // A non-upgrade level-4 record clears levels 4 to 6
                                            // only.
                                            sboMenuItem6 = null;
                                            sboMenuItem5 = null;
                                            sboMenuItem4 = null;
                                        }
                                        break;

                                    case "5":
                                        if (callaza_i_alInfoUpgrade.Contains(eMenuInfo))
                                        {
                                            if (alMenu[i + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
                                            {
                                                // This walks up to three ancestors, from level 4
                                                // down to level 2, and rebuilds each one that is
                                                // missing, innermost last. Each rebuilt parent
                                                // becomes the anchor for the next level down.
                                                if (sboMenuItem4 == null)
                                                {
                                                    if (htMenu2.ContainsKey(i))
                                                    {
                                                        sMenu = htMenu2[i].ToString();
                                                        sMenu = sMenu.Substring(iMenuLength + 1, iMenuLength) + "4" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, iMenuLength);
                                                        // iParent3 is the record index of the level-4
                                                        // ancestor.
                                                        iParent3 = int.Parse(htMenu1[sMenu].ToString());

                                                        if (sboMenuItem3 == null)
                                                        {
                                                            if (htMenu2.ContainsKey(iParent3))
                                                            {
                                                                sMenu = htMenu2[iParent3].ToString();
                                                                sMenu = sMenu.Substring(iMenuLength + 1, iMenuLength) + "3" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, iMenuLength);
                                                                // iParent2 is the record index of the level-3
                                                                // ancestor.
                                                                iParent2 = int.Parse(htMenu1[sMenu].ToString());

                                                                if (sboMenuItem2 == null)
                                                                {
                                                                    if (htMenu2.ContainsKey(iParent2))
                                                                    {
                                                                        sMenu = htMenu2[iParent2].ToString();
                                                                        sMenu = sMenu.Substring(iMenuLength + 1, iMenuLength) + "2" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, iMenuLength);
                                                                        // iParent1 is the record index of the level-2
                                                                        // ancestor, which is added under sboMenuItem1.
                                                                        iParent1 = int.Parse(htMenu1[sMenu].ToString());
                                                                        if (alMenu[iParent1 + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                                        {
                                                                            if (alMenu[iParent1 + 6].ToString() == "")
                                                                            { iPosition = sboMenuItem1.SubMenus.Count; }
                                                                            else
                                                                            {
                                                                                iPosition = CALLAZA_m_GetMenuItemPosition(sboMenuItem1, alMenu[iParent1 + 6].ToString());
                                                                                iPosition = (iPosition < 0 ? sboMenuItem1.SubMenus.Count : iPosition);
                                                                            }

                                                                            sItemTxt = CALLAZA_m_SetMenuItemTxt(alMenu[iParent1 + 2].ToString(), alMenu[iParent1 + 3].ToString(), alMenu[iParent1 + 9].ToString());

                                                                            if (alMenu[iParent1 + 1].ToString() == "POPUP")
                                                                            {
                                                                                sboMenuItem2 = sboMenuItem1.SubMenus.Add(alMenu[iParent1 + 2].ToString(),
                                                                                                                            sItemTxt,
                                                                                                                            BoMenuType.mt_POPUP, iPosition);
                                                                            }
                                                                            else
                                                                            {
                                                                                sboMenuItem2 = sboMenuItem1.SubMenus.Add(alMenu[iParent1 + 2].ToString(),
                                                                                                                            sItemTxt,
                                                                                                                            BoMenuType.mt_STRING, iPosition);
                                                                            }

                                                                            CALLAZA_m_SetMenuItemImage(sboMenuItem2, alMenu, iParent1);
                                                                        }
                                                                        else
                                                                        { sboMenuItem2 = sboMenuItem1.SubMenus.Item(alMenu[iParent1 + 2].ToString()); }
                                                                    }
                                                                }

                                                                // The level-3 ancestor comes next, under the level-2
                                                                // reference.
                                                                if (alMenu[iParent2 + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                                {
                                                                    if (alMenu[iParent2 + 6].ToString() == "")
                                                                    { iPosition = sboMenuItem2.SubMenus.Count; }
                                                                    else
                                                                    {
                                                                        iPosition = CALLAZA_m_GetMenuItemPosition(sboMenuItem2, alMenu[iParent2 + 6].ToString());
                                                                        iPosition = (iPosition < 0 ? sboMenuItem2.SubMenus.Count : iPosition);
                                                                    }

                                                                    sItemTxt = CALLAZA_m_SetMenuItemTxt(alMenu[iParent2 + 2].ToString(), alMenu[iParent2 + 3].ToString(), alMenu[iParent2 + 9].ToString());

                                                                    if (alMenu[iParent2 + 1].ToString() == "POPUP")
                                                                    {
                                                                        sboMenuItem3 = sboMenuItem2.SubMenus.Add(alMenu[iParent2 + 2].ToString(),
                                                                                                                    sItemTxt,
                                                                                                                    BoMenuType.mt_POPUP, iPosition);
                                                                    }
                                                                    else
                                                                    {
                                                                        sboMenuItem3 = sboMenuItem2.SubMenus.Add(alMenu[iParent2 + 2].ToString(),
                                                                                                                    sItemTxt,
                                                                                                                    BoMenuType.mt_STRING, iPosition);
                                                                    }

                                                                    CALLAZA_m_SetMenuItemImage(sboMenuItem3, alMenu, iParent2);
                                                                }
                                                                else
                                                                { sboMenuItem3 = sboMenuItem2.SubMenus.Item(alMenu[iParent2 + 2].ToString()); }
                                                            }
                                                        }

                                                        // The level-4 ancestor comes next, under the level-3
                                                        // reference.
                                                        if (alMenu[iParent3 + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                        {
                                                            if (alMenu[iParent3 + 6].ToString() == "")
                                                            { iPosition = sboMenuItem3.SubMenus.Count; }
                                                            else
                                                            {
                                                                iPosition = CALLAZA_m_GetMenuItemPosition(sboMenuItem3, alMenu[iParent3 + 6].ToString());
                                                                iPosition = (iPosition < 0 ? sboMenuItem3.SubMenus.Count : iPosition);
                                                            }

                                                            sItemTxt = CALLAZA_m_SetMenuItemTxt(alMenu[iParent3 + 2].ToString(), alMenu[iParent3 + 3].ToString(), alMenu[iParent3 + 9].ToString());

                                                            if (alMenu[iParent3 + 1].ToString() == "POPUP")
                                                            {
                                                                sboMenuItem4 = sboMenuItem3.SubMenus.Add(alMenu[iParent3 + 2].ToString(),
                                                                                                            sItemTxt,
                                                                                                            BoMenuType.mt_POPUP, iPosition);
                                                            }
                                                            else
                                                            {
                                                                sboMenuItem4 = sboMenuItem3.SubMenus.Add(alMenu[iParent3 + 2].ToString(),
                                                                                                            sItemTxt,
                                                                                                            BoMenuType.mt_STRING, iPosition);
                                                            }

                                                            CALLAZA_m_SetMenuItemImage(sboMenuItem4, alMenu, iParent3);
                                                        }
                                                        else
                                                        { sboMenuItem4 = sboMenuItem3.SubMenus.Item(alMenu[iParent3 + 2].ToString()); }
                                                    }
                                                }

                                                // The level-5 item is added under the level-4
                                                // reference.
                                                if (alMenu[i + 6].ToString() == "")
                                                { iPosition = sboMenuItem4.SubMenus.Count; }
                                                else
                                                {
                                                    iPosition = CALLAZA_m_GetMenuItemPosition(sboMenuItem4, alMenu[i + 6].ToString());
                                                    iPosition = (iPosition < 0 ? sboMenuItem4.SubMenus.Count : iPosition);
                                                }

                                                sItemTxt = CALLAZA_m_SetMenuItemTxt(alMenu[i + 2].ToString(), alMenu[i + 3].ToString(), alMenu[i + 9].ToString());

                                                if (alMenu[i + 1].ToString() == "POPUP")
                                                {
                                                    sboMenuItem5 = sboMenuItem4.SubMenus.Add(alMenu[i + 2].ToString(),
                                                                                                sItemTxt,
                                                                                                BoMenuType.mt_POPUP, iPosition);
                                                }
                                                else
                                                {
                                                    sboMenuItem5 = sboMenuItem4.SubMenus.Add(alMenu[i + 2].ToString(),
                                                                                                sItemTxt,
                                                                                                BoMenuType.mt_STRING, iPosition);
                                                }

                                                CALLAZA_m_SetMenuItemImage(sboMenuItem5, alMenu, i);
                                            }
                                            else
                                            { sboMenuItem5 = sboMenuItem4.SubMenus.Item(alMenu[i + 2].ToString()); }
                                        }
                                        else
                                        {
                                            // A non-upgrade level-5 record clears only levels 5
                                            // and 6.
                                            sboMenuItem6 = null;
                                            sboMenuItem5 = null;
                                        }
                                        break;

                                    // Level 6 has no own-item prefix test. An Upgrade record here
                                    // is always created and never looked up.
                                    case "6":
                                        if (callaza_i_alInfoUpgrade.Contains(eMenuInfo))
                                        {
                                            // The deepest chain. Levels 5, 4, 3 and 2 are each
                                            // rebuilt when their reference is null, so that a
                                            // level-6 upgrade item gets a full path.
                                            if (sboMenuItem5 == null)
                                            {
                                                if (htMenu2.ContainsKey(i))
                                                {
                                                    sMenu = htMenu2[i].ToString();
                                                    sMenu = sMenu.Substring(iMenuLength + 1, iMenuLength) + "5" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, iMenuLength);
                                                    // iParent4 is the record index of the level-5
                                                    // ancestor.
                                                    iParent4 = int.Parse(htMenu1[sMenu].ToString());

                                                    if (sboMenuItem4 == null)
                                                    {
                                                        if (htMenu2.ContainsKey(iParent4))
                                                        {
                                                            sMenu = htMenu2[iParent4].ToString();
                                                            sMenu = sMenu.Substring(iMenuLength + 1, iMenuLength) + "4" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, iMenuLength);
                                                            iParent3 = int.Parse(htMenu1[sMenu].ToString());

                                                            if (sboMenuItem3 == null)
                                                            {
                                                                if (htMenu2.ContainsKey(iParent3))
                                                                {
                                                                    sMenu = htMenu2[iParent3].ToString();
                                                                    sMenu = sMenu.Substring(iMenuLength + 1, iMenuLength) + "3" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, iMenuLength);
                                                                    iParent2 = int.Parse(htMenu1[sMenu].ToString());

                                                                    if (sboMenuItem2 == null)
                                                                    {
                                                                        if (htMenu2.ContainsKey(iParent2))
                                                                        {
                                                                            sMenu = htMenu2[iParent2].ToString();
                                                                            sMenu = sMenu.Substring(iMenuLength + 1, iMenuLength) + "2" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, iMenuLength);
                                                                            iParent1 = int.Parse(htMenu1[sMenu].ToString());
                                                                            if (alMenu[iParent1 + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                                            {
                                                                                if (alMenu[iParent1 + 6].ToString() == "")
                                                                                { iPosition = sboMenuItem1.SubMenus.Count; }
                                                                                else
                                                                                {
                                                                                    iPosition = CALLAZA_m_GetMenuItemPosition(sboMenuItem1, alMenu[iParent1 + 6].ToString());
                                                                                    iPosition = (iPosition < 0 ? sboMenuItem1.SubMenus.Count : iPosition);
                                                                                }

                                                                                sItemTxt = CALLAZA_m_SetMenuItemTxt(alMenu[iParent1 + 2].ToString(), alMenu[iParent1 + 3].ToString(), alMenu[iParent1 + 9].ToString());

                                                                                if (alMenu[iParent1 + 1].ToString() == "POPUP")
                                                                                {
                                                                                    sboMenuItem2 = sboMenuItem1.SubMenus.Add(alMenu[iParent1 + 2].ToString(),
                                                                                                                                sItemTxt,
                                                                                                                                BoMenuType.mt_POPUP, iPosition);
                                                                                }
                                                                                else
                                                                                {
                                                                                    sboMenuItem2 = sboMenuItem1.SubMenus.Add(alMenu[iParent1 + 2].ToString(),
                                                                                                                                sItemTxt,
                                                                                                                                BoMenuType.mt_STRING, iPosition);
                                                                                }

                                                                                CALLAZA_m_SetMenuItemImage(sboMenuItem2, alMenu, iParent1);
                                                                            }
                                                                            else
                                                                            { sboMenuItem2 = sboMenuItem1.SubMenus.Item(alMenu[iParent1 + 2].ToString()); }
                                                                        }
                                                                    }

                                                                    if (alMenu[iParent2 + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                                    {
                                                                        if (alMenu[iParent2 + 6].ToString() == "")
                                                                        { iPosition = sboMenuItem2.SubMenus.Count; }
                                                                        else
                                                                        {
                                                                            iPosition = CALLAZA_m_GetMenuItemPosition(sboMenuItem2, alMenu[iParent2 + 6].ToString());
                                                                            iPosition = (iPosition < 0 ? sboMenuItem2.SubMenus.Count : iPosition);
                                                                        }

                                                                        sItemTxt = CALLAZA_m_SetMenuItemTxt(alMenu[iParent2 + 2].ToString(), alMenu[iParent2 + 3].ToString(), alMenu[iParent2 + 9].ToString());

                                                                        if (alMenu[iParent2 + 1].ToString() == "POPUP")
                                                                        {
                                                                            sboMenuItem3 = sboMenuItem2.SubMenus.Add(alMenu[iParent2 + 2].ToString(),
                                                                                                                        sItemTxt,
                                                                                                                        BoMenuType.mt_POPUP, iPosition);
                                                                        }
                                                                        else
                                                                        {
                                                                            sboMenuItem3 = sboMenuItem2.SubMenus.Add(alMenu[iParent2 + 2].ToString(),
                                                                                                                        sItemTxt,
                                                                                                                        BoMenuType.mt_STRING, iPosition);
                                                                        }

                                                                        CALLAZA_m_SetMenuItemImage(sboMenuItem3, alMenu, iParent2);
                                                                    }
                                                                    else
                                                                    { sboMenuItem3 = sboMenuItem2.SubMenus.Item(alMenu[iParent2 + 2].ToString()); }
                                                                }
                                                            }

                                                            if (alMenu[iParent3 + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                            {
                                                                if (alMenu[iParent3 + 6].ToString() == "")
                                                                { iPosition = sboMenuItem3.SubMenus.Count; }
                                                                else
                                                                {
                                                                    iPosition = CALLAZA_m_GetMenuItemPosition(sboMenuItem3, alMenu[iParent3 + 6].ToString());
                                                                    iPosition = (iPosition < 0 ? sboMenuItem3.SubMenus.Count : iPosition);
                                                                }

                                                                sItemTxt = CALLAZA_m_SetMenuItemTxt(alMenu[iParent3 + 2].ToString(), alMenu[iParent3 + 3].ToString(), alMenu[iParent3 + 9].ToString());

                                                                if (alMenu[iParent3 + 1].ToString() == "POPUP")
                                                                {
                                                                    sboMenuItem4 = sboMenuItem3.SubMenus.Add(alMenu[iParent3 + 2].ToString(),
                                                                                                                sItemTxt,
                                                                                                                BoMenuType.mt_POPUP, iPosition);
                                                                }
                                                                else
                                                                {
                                                                    sboMenuItem4 = sboMenuItem3.SubMenus.Add(alMenu[iParent3 + 2].ToString(),
                                                                                                                sItemTxt,
                                                                                                                BoMenuType.mt_STRING, iPosition);
                                                                }

                                                                CALLAZA_m_SetMenuItemImage(sboMenuItem4, alMenu, iParent3);
                                                            }
                                                            else
                                                            { sboMenuItem4 = sboMenuItem3.SubMenus.Item(alMenu[iParent3 + 2].ToString()); }
                                                        }
                                                    }

                                                    // The level-5 ancestor is added or looked up last,
                                                    // and becomes the parent for this item.
                                                    if (alMenu[iParent4 + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                    {
                                                        if (alMenu[iParent4 + 6].ToString() == "")
                                                        { iPosition = sboMenuItem4.SubMenus.Count; }
                                                        else
                                                        {
                                                            iPosition = CALLAZA_m_GetMenuItemPosition(sboMenuItem4, alMenu[iParent4 + 6].ToString());
                                                            iPosition = (iPosition < 0 ? sboMenuItem4.SubMenus.Count : iPosition);
                                                        }

                                                        sItemTxt = CALLAZA_m_SetMenuItemTxt(alMenu[iParent4 + 2].ToString(), alMenu[iParent4 + 3].ToString(), alMenu[iParent4 + 9].ToString());

                                                        if (alMenu[iParent4 + 1].ToString() == "POPUP")
                                                        {
                                                            sboMenuItem5 = sboMenuItem4.SubMenus.Add(alMenu[iParent4 + 2].ToString(),
                                                                                                        sItemTxt,
                                                                                                        BoMenuType.mt_POPUP, iPosition);
                                                        }
                                                        else
                                                        {
                                                            sboMenuItem5 = sboMenuItem4.SubMenus.Add(alMenu[iParent4 + 2].ToString(),
                                                                                                        sItemTxt,
                                                                                                        BoMenuType.mt_STRING, iPosition);
                                                        }

                                                        CALLAZA_m_SetMenuItemImage(sboMenuItem5, alMenu, iParent4);
                                                    }
                                                    else
                                                    { sboMenuItem5 = sboMenuItem4.SubMenus.Item(alMenu[iParent4 + 2].ToString()); }
                                                }
                                            }

                                            // With the chain complete, the level-6 item goes under
                                            // sboMenuItem5.
                                            if (alMenu[i + 6].ToString() == "")
                                            { iPosition = sboMenuItem5.SubMenus.Count; }
                                            else
                                            {
                                                iPosition = CALLAZA_m_GetMenuItemPosition(sboMenuItem5, alMenu[i + 6].ToString());
                                                iPosition = (iPosition < 0 ? sboMenuItem5.SubMenus.Count : iPosition);
                                            }

                                            sItemTxt = CALLAZA_m_SetMenuItemTxt(alMenu[i + 2].ToString(), alMenu[i + 3].ToString(), alMenu[i + 9].ToString());

                                            if (alMenu[i + 1].ToString() == "POPUP")
                                            {
                                                sboMenuItem6 = sboMenuItem5.SubMenus.Add(alMenu[i + 2].ToString(),
                                                                                            sItemTxt,
                                                                                            BoMenuType.mt_POPUP, iPosition);
                                            }
                                            else
                                            {
                                                sboMenuItem6 = sboMenuItem5.SubMenus.Add(alMenu[i + 2].ToString(),
                                                                                            sItemTxt,
                                                                                            BoMenuType.mt_STRING, iPosition);
                                            }

                                            CALLAZA_m_SetMenuItemImage(sboMenuItem6, alMenu, i);
                                        }
                                        else
                                        { sboMenuItem6 = null; }
                                        break;
                                }
                            }
                        }
                        #endregion
                    }
                }
            }
            catch (Exception ex)
            { throw ex; }
        }

        /// <summary>
        /// Adds the Extended and LicenceExtended items on top of a tree that is already built.
        /// Other items are only looked up to serve as parents. Upgrade items are skipped, because
        /// they may not exist.
        /// </summary>
        private void CALLAZA_m_CreateMenusExtended()
        {
            try
            {
                // Level references as in CALLAZA_m_CreateMenus. Here they are filled mostly by
                // looking up items the base pass created.
                MenuItem sboMenuItem1 = null;
                MenuItem sboMenuItem2 = null;
                MenuItem sboMenuItem3 = null;
                MenuItem sboMenuItem4 = null;
                MenuItem sboMenuItem5 = null;
                MenuItem sboMenuItem6 = null;
                ArrayList alMenu = new ArrayList();
                int iPosition = 0;
                string sItemTxt = "";                
                CALLAZA_e_MenuInfo eMenuInfo;
                bool bAllowed = true;

                foreach (DictionaryEntry deMenu in callaza_i_htMenus)
                {
                    alMenu = (ArrayList)deMenu.Value;
                    // Nothing is added while the add-on is inactive, because the extended pass has
                    // no upgrade branch.
                    if (base.CALLAZA_p_AddOn.CALLAZA_p_AddOnActive)
                    {
                        for (int i = 0; i < alMenu.Count; i += 10)
                        {
                            eMenuInfo = (CALLAZA_e_MenuInfo)alMenu[i + 4];
                            // The permission check runs for every record here, whatever its info
                            // code.
                            bAllowed = CALLAZA_m_IsPermittedMenuItem(ref alMenu, i);

                            switch (alMenu[i].ToString())
                            {
                                case "1":
                                    if (bAllowed)
                                    {
                                        // At level 1 the add-on's own root is added if missing,
                                        // and a foreign root is looked up.
                                        if (alMenu[i + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
                                        {
                                            // Exists guards the Add, so a root left by the base
                                            // pass is reused.
                                            if (!callaza_i_sboModuleMenuItem.SubMenus.Exists(alMenu[i + 2].ToString()))
                                            {
                                                if (alMenu[i + 6].ToString() == "")
                                                { iPosition = callaza_i_sboModuleMenuItem.SubMenus.Count; }
                                                else
                                                {
                                                    iPosition = CALLAZA_m_GetMenuItemPosition(callaza_i_sboModuleMenuItem, alMenu[i + 6].ToString());
                                                    iPosition = (iPosition < 0 ? callaza_i_sboModuleMenuItem.SubMenus.Count : iPosition);
                                                }

                                                sItemTxt = CALLAZA_m_SetMenuItemTxt(alMenu[i + 2].ToString(), alMenu[i + 3].ToString(), alMenu[i + 9].ToString());

                                                if (alMenu[i + 1].ToString() == "POPUP")
                                                {
                                                    sboMenuItem1 = callaza_i_sboModuleMenuItem.SubMenus.Add(alMenu[i + 2].ToString(),
                                                                                            sItemTxt,
                                                                                            BoMenuType.mt_POPUP, iPosition);
                                                }
                                                else
                                                {
                                                    sboMenuItem1 = callaza_i_sboModuleMenuItem.SubMenus.Add(alMenu[i + 2].ToString(),
                                                                                            sItemTxt,
                                                                                            BoMenuType.mt_STRING, iPosition);
                                                }

                                                CALLAZA_m_SetMenuItemImage(sboMenuItem1, alMenu, i);
                                            }
                                            else
                                            { sboMenuItem1 = callaza_i_sboModuleMenuItem.SubMenus.Item(alMenu[i + 2].ToString()); }
                                        }
                                        else
                                        { sboMenuItem1 = callaza_i_sboModuleMenuItem.SubMenus.Item(alMenu[i + 2].ToString()); }
                                    }
                                    break;

                                case "2":
                                    if (bAllowed)
                                    {
                                        // At levels 2 to 6 only Extended and LicenceExtended
                                        // records are added.
                                        if (callaza_i_alInfoExtended.Contains(eMenuInfo))
                                        {
                                            // This flag tells CALLAZA_m_ExistMenusExtended that
                                            // extended items are in place, so a second load does
                                            // not add them again.
                                            this.CALLAZA_p_MenuUserExtended = true;

                                            // An extended item that already exists is reused
                                            // rather than added a second time.
                                            if (sboMenuItem1.SubMenus.Exists(alMenu[i + 2].ToString()))
                                            { sboMenuItem2 = sboMenuItem1.SubMenus.Item(alMenu[i + 2].ToString()); }
                                            else
                                            {
                                                if (alMenu[i + 6].ToString() == "")
                                                { iPosition = sboMenuItem1.SubMenus.Count; }
                                                else
                                                {
                                                    iPosition = CALLAZA_m_GetMenuItemPosition(sboMenuItem1, alMenu[i + 6].ToString());
                                                    iPosition = (iPosition < 0 ? sboMenuItem1.SubMenus.Count : iPosition);
                                                }

                                                sItemTxt = CALLAZA_m_SetMenuItemTxt(alMenu[i + 2].ToString(), alMenu[i + 3].ToString(), alMenu[i + 9].ToString());

                                                if (alMenu[i + 1].ToString() == "POPUP")
                                                {
                                                    sboMenuItem2 = sboMenuItem1.SubMenus.Add(alMenu[i + 2].ToString(),
                                                                                                sItemTxt,
                                                                                                BoMenuType.mt_POPUP, iPosition);
                                                }
                                                else
                                                {
                                                    sboMenuItem2 = sboMenuItem1.SubMenus.Add(alMenu[i + 2].ToString(),
                                                                                                sItemTxt,
                                                                                                BoMenuType.mt_STRING, iPosition);
                                                }

                                                CALLAZA_m_SetMenuItemImage(sboMenuItem2, alMenu, i);
                                            }
                                        }
                                        else
                                        {
                                            // Other records are looked up to serve as parents.
                                            // Upgrade records are skipped and leave this level's
                                            // reference as it was.
                                            if (!callaza_i_alInfoUpgrade.Contains(eMenuInfo))
                                            { sboMenuItem2 = sboMenuItem1.SubMenus.Item(alMenu[i + 2].ToString()); }
                                        }
                                    }
                                    break;

                                case "3":
                                    if (bAllowed)
                                    {
                                        if (callaza_i_alInfoExtended.Contains(eMenuInfo))
                                        {
                                            this.CALLAZA_p_MenuUserExtended = true;

                                            if (sboMenuItem2.SubMenus.Exists(alMenu[i + 2].ToString()))
                                            { sboMenuItem3 = sboMenuItem2.SubMenus.Item(alMenu[i + 2].ToString()); }
                                            else
                                            {
                                                if (alMenu[i + 6].ToString() == "")
                                                { iPosition = sboMenuItem2.SubMenus.Count; }
                                                else
                                                {
                                                    iPosition = CALLAZA_m_GetMenuItemPosition(sboMenuItem2, alMenu[i + 6].ToString());
                                                    iPosition = (iPosition < 0 ? sboMenuItem2.SubMenus.Count : iPosition);
                                                }

                                                sItemTxt = CALLAZA_m_SetMenuItemTxt(alMenu[i + 2].ToString(), alMenu[i + 3].ToString(), alMenu[i + 9].ToString());

                                                if (alMenu[i + 1].ToString() == "POPUP")
                                                {
                                                    sboMenuItem3 = sboMenuItem2.SubMenus.Add(alMenu[i + 2].ToString(),
                                                                                                sItemTxt,
                                                                                                BoMenuType.mt_POPUP, iPosition);
                                                }
                                                else
                                                {
                                                    sboMenuItem3 = sboMenuItem2.SubMenus.Add(alMenu[i + 2].ToString(),
                                                                                                sItemTxt,
                                                                                                BoMenuType.mt_STRING, iPosition);
                                                }

                                                CALLAZA_m_SetMenuItemImage(sboMenuItem3, alMenu, i);
                                            }
                                        }
                                        else
                                        {
                                            if (!callaza_i_alInfoUpgrade.Contains(eMenuInfo))
                                            { sboMenuItem3 = sboMenuItem2.SubMenus.Item(alMenu[i + 2].ToString()); }
                                        }
                                    }
                                    break;

                                case "4":
                                    if (bAllowed)
                                    {
                                        if (callaza_i_alInfoExtended.Contains(eMenuInfo))
                                        {
                                            this.CALLAZA_p_MenuUserExtended = true;

                                            if (sboMenuItem3.SubMenus.Exists(alMenu[i + 2].ToString()))
                                            { sboMenuItem4 = sboMenuItem3.SubMenus.Item(alMenu[i + 2].ToString()); }
                                            else
                                            {
                                                if (alMenu[i + 6].ToString() == "")
                                                { iPosition = sboMenuItem3.SubMenus.Count; }
                                                else
                                                {
                                                    iPosition = CALLAZA_m_GetMenuItemPosition(sboMenuItem3, alMenu[i + 6].ToString());
                                                    iPosition = (iPosition < 0 ? sboMenuItem3.SubMenus.Count : iPosition);
                                                }

                                                sItemTxt = CALLAZA_m_SetMenuItemTxt(alMenu[i + 2].ToString(), alMenu[i + 3].ToString(), alMenu[i + 9].ToString());

                                                if (alMenu[i + 1].ToString() == "POPUP")
                                                {
                                                    sboMenuItem4 = sboMenuItem3.SubMenus.Add(alMenu[i + 2].ToString(),
                                                                                                sItemTxt,
                                                                                                BoMenuType.mt_POPUP, iPosition);
                                                }
                                                else
                                                {
                                                    sboMenuItem4 = sboMenuItem3.SubMenus.Add(alMenu[i + 2].ToString(),
                                                                                                sItemTxt,
                                                                                                BoMenuType.mt_STRING, iPosition);
                                                }

                                                CALLAZA_m_SetMenuItemImage(sboMenuItem4, alMenu, i);
                                            }
                                        }
                                        else
                                        {
                                            if (!callaza_i_alInfoUpgrade.Contains(eMenuInfo))
                                            { sboMenuItem4 = sboMenuItem3.SubMenus.Item(alMenu[i + 2].ToString()); }
                                        }
                                    }
                                    break;

                                case "5":
                                    if (bAllowed)
                                    {
                                        if (callaza_i_alInfoExtended.Contains(eMenuInfo))
                                        {
                                            this.CALLAZA_p_MenuUserExtended = true;

                                            if (sboMenuItem4.SubMenus.Exists(alMenu[i + 2].ToString()))
                                            { sboMenuItem5 = sboMenuItem4.SubMenus.Item(alMenu[i + 2].ToString()); }
                                            else
                                            {
                                                if (alMenu[i + 6].ToString() == "")
                                                { iPosition = sboMenuItem4.SubMenus.Count; }
                                                else
                                                {
                                                    iPosition = CALLAZA_m_GetMenuItemPosition(sboMenuItem4, alMenu[i + 6].ToString());
                                                    iPosition = (iPosition < 0 ? sboMenuItem4.SubMenus.Count : iPosition);
                                                }

                                                sItemTxt = CALLAZA_m_SetMenuItemTxt(alMenu[i + 2].ToString(), alMenu[i + 3].ToString(), alMenu[i + 9].ToString());

                                                if (alMenu[i + 1].ToString() == "POPUP")
                                                {
                                                    sboMenuItem5 = sboMenuItem4.SubMenus.Add(alMenu[i + 2].ToString(),
                                                                                                sItemTxt,
                                                                                                BoMenuType.mt_POPUP, iPosition);
                                                }
                                                else
                                                {
                                                    sboMenuItem5 = sboMenuItem4.SubMenus.Add(alMenu[i + 2].ToString(),
                                                                                                sItemTxt,
                                                                                                BoMenuType.mt_STRING, iPosition);
                                                }

                                                CALLAZA_m_SetMenuItemImage(sboMenuItem5, alMenu, i);
                                            }
                                        }
                                        else
                                        {
                                            if (!callaza_i_alInfoUpgrade.Contains(eMenuInfo))
                                            { sboMenuItem5 = sboMenuItem4.SubMenus.Item(alMenu[i + 2].ToString()); }
                                        }
                                    }
                                    break;

                                case "6":
                                    if (bAllowed)
                                    {
                                        if (callaza_i_alInfoExtended.Contains(eMenuInfo))
                                        {
                                            this.CALLAZA_p_MenuUserExtended = true;

                                            if (sboMenuItem5.SubMenus.Exists(alMenu[i + 2].ToString()))
                                            { sboMenuItem6 = sboMenuItem5.SubMenus.Item(alMenu[i + 2].ToString()); }
                                            else
                                            {
                                                if (alMenu[i + 6].ToString() == "")
                                                { iPosition = sboMenuItem5.SubMenus.Count; }
                                                else
                                                {
                                                    iPosition = CALLAZA_m_GetMenuItemPosition(sboMenuItem5, alMenu[i + 6].ToString());
                                                    iPosition = (iPosition < 0 ? sboMenuItem5.SubMenus.Count : iPosition);
                                                }

                                                sItemTxt = CALLAZA_m_SetMenuItemTxt(alMenu[i + 2].ToString(), alMenu[i + 3].ToString(), alMenu[i + 9].ToString());

                                                if (alMenu[i + 1].ToString() == "POPUP")
                                                {
                                                    sboMenuItem6 = sboMenuItem5.SubMenus.Add(alMenu[i + 2].ToString(),
                                                                                                sItemTxt,
                                                                                                BoMenuType.mt_POPUP, iPosition);
                                                }
                                                else
                                                {
                                                    sboMenuItem6 = sboMenuItem5.SubMenus.Add(alMenu[i + 2].ToString(),
                                                                                                sItemTxt,
                                                                                                BoMenuType.mt_STRING, iPosition);
                                                }

                                                CALLAZA_m_SetMenuItemImage(sboMenuItem6, alMenu, i);
                                            }
                                        }
                                        else
                                        {
                                            if (!callaza_i_alInfoUpgrade.Contains(eMenuInfo))
                                            { sboMenuItem6 = sboMenuItem5.SubMenus.Item(alMenu[i + 2].ToString()); }
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            { throw ex; }
        }

        /// <summary>
        /// Builds two lookup tables used by the upgrade pass to find an item's parent. htMenu1 maps
        /// a key to the item's start index in the flat list. htMenu2 holds the same pairs the other
        /// way round, index to key. A key is three fields of callaza_a_iMenuLength characters each:
        /// a running count for the level, the level digit, then the position of the parent. For
        /// example, with a length of 3 and DoplnNaPocetZnakov padding to that width, the second
        /// level-3 row whose parent is the first level-2 popup might be "002" + "3" + "001". It
        /// returns true when at least one item carries an info code in callaza_a_alInfo.
        /// </summary>
        private bool CALLAZA_m_GetMenuStructure(ref Hashtable callaza_a_htMenu1, ref Hashtable callaza_a_htMenu2,
                               ArrayList callaza_a_alMenu, int callaza_a_iItems, int callaza_a_iMenuLength,
                               ArrayList callaza_a_alInfo)
        {
            // Becomes true at the first record whose code is in the given list, and stays true.
            bool bMenuLicence = false;

            // Both tables are cleared, so the caller may reuse them for each tree.
            callaza_a_htMenu1.Clear();
            callaza_a_htMenu2.Clear();
            // Running counts of records seen at each level. Each count forms the first field of a
            // key at that level.
            int iLevel1 = 0;
            int iLevel2 = 0;
            int iLevel3 = 0;
            int iLevel4 = 0;
            int iLevel5 = 0;
            int iLevel6 = 0;

            // Parent-position field used in every level-2 key, and the start value for the
            // counters seeded below.
            int iDefaultPos = 1;
            // iLevel21, iLevel31 and iLevel41 hold the parent-position fields for level-3, level-4
            // and level-5 keys.
            int iLevel21 = 0;
            int iLevel31 = 0;
            int iLevel41 = 0;
            // iLevel51 holds the level of the previous record. Comparing it with the current level
            // tells a later sibling apart from a first child.
            int iLevel51 = 0;

            // Parent-position field for level-6 keys.
            int iLevel = 0;

            string sMenu;
            int iPos;

            // The first row's level seeds the counters. A list that starts deeper than level 1
            // then gets parent positions of 1 instead of 0.
            string sItem = callaza_a_alMenu[0].ToString();
            // For lists built by CALLAZA_m_GetMenuDescription the first record is level 1, so only
            // the first case runs for them.
            switch (sItem)
            {
                case "1": iLevel51 = 0; break;
                case "2": iLevel51 = 1; break;
                case "3":
                    iLevel21 = iDefaultPos;
                    iLevel51 = 2;
                    break;
                case "4":
                    iLevel21 = iDefaultPos;
                    iLevel31 = iDefaultPos;
                    iLevel51 = 3;
                    break;
                case "5":
                    iLevel21 = iDefaultPos;
                    iLevel31 = iDefaultPos;
                    iLevel41 = iDefaultPos;
                    iLevel51 = 4;
                    break;
                case "6":
                    iLevel21 = iDefaultPos;
                    iLevel31 = iDefaultPos;
                    iLevel41 = iDefaultPos;
                    iLevel = iDefaultPos;
                    iLevel51 = 5;
                    break;
            }

            CALLAZA_e_MenuInfo eMenuInfo;
            // The step is callaza_a_iItems, which the caller passes as 10 to match the record
            // width.
            for (int i = 0; i < callaza_a_alMenu.Count; i += callaza_a_iItems)
            {
                eMenuInfo = (CALLAZA_e_MenuInfo)callaza_a_alMenu[i + 4];

                bMenuLicence |= callaza_a_alInfo.Contains(eMenuInfo);

                sItem = callaza_a_alMenu[i].ToString();
                switch (sItem)
                {
                    // Level 1 counts the row, and its key ends with the parent field for 1.
                    case "1":
                        iLevel51 = 1;
                        iLevel1++;
                        sMenu = base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(iLevel1, callaza_a_iMenuLength) +
                                "1" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_a_iMenuLength);
                        // Hashtable.Add throws on a duplicate key. Two rows would need the same
                        // level count, level and parent position for that to happen, and the
                        // running level counters keep them apart.
                        callaza_a_htMenu1.Add(sMenu, i);
                        break;
                    // Example for rows 1, 2 (A), 3 (A1), 2 (B), 3 (B1): A gets iLevel21 = 0 + 1 =
                    // 1 and key 0012001. At B the previous row was level 3, so iLevel21 rises to
                    // 2, and B's key is 0022001.
                    case "2":
                        // If the previous row was deeper, this row is a later sibling, so the
                        // sibling position is incremented. Otherwise it is set to the number this
                        // row gets below, so the level 3 rows after it refer to it.
                        if (iLevel51 > 2)
                        { iLevel21++; }
                        else
                        { iLevel21 = iLevel2 + 1; }

                        iLevel51 = 2;
                        iLevel2++;
                        sMenu = base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(iLevel2, callaza_a_iMenuLength) +
                                "2" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(iDefaultPos, callaza_a_iMenuLength);
                        callaza_a_htMenu1.Add(sMenu, i);
                        break;
                    // Continuing the example: A1 takes iLevel31 = iLevel21 = 1 and key 0013001. B1
                    // takes iLevel31 = 2 and key 0023002, so the third field of B1's key names B
                    // by its level-2 count.
                    case "3":
                        if (iLevel51 > 3)
                        { iLevel31++; }
                        else
                        { iLevel31 = iLevel21; }

                        iLevel51 = 3;
                        iLevel3++;
                        sMenu = base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(iLevel3, callaza_a_iMenuLength) +
                                "3" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(iLevel21, callaza_a_iMenuLength);
                        callaza_a_htMenu1.Add(sMenu, i);
                        break;
                    // Level-4 keys take iLevel31 as their third field. A row that follows a deeper
                    // one raises iLevel41 instead.
                    case "4":
                        if (iLevel51 > 4)
                        { iLevel41++; }
                        else
                        { iLevel41 = iLevel31; }

                        iLevel51 = 4;
                        iLevel4++;
                        sMenu = base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(iLevel4, callaza_a_iMenuLength) +
                                "4" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(iLevel31, callaza_a_iMenuLength);
                        callaza_a_htMenu1.Add(sMenu, i);
                        break;
                    // Level 5 follows the same pattern, with iLevel as the sibling counter and
                    // iLevel41 as the third field.
                    case "5":
                        if (iLevel51 > 5)
                        { iLevel++; }
                        else
                        { iLevel = iLevel41; }

                        iLevel51 = 5;
                        iLevel5++;
                        sMenu = base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(iLevel5, callaza_a_iMenuLength) +
                                "5" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(iLevel41, callaza_a_iMenuLength);
                        callaza_a_htMenu1.Add(sMenu, i);
                        break;
                    // Level 6 has no deeper level to compare with, and its key takes iLevel as the
                    // third field.
                    case "6":
                        iLevel51 = 6;
                        iLevel6++;
                        sMenu = base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(iLevel6, callaza_a_iMenuLength) +
                                "6" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(iLevel, callaza_a_iMenuLength);
                        callaza_a_htMenu1.Add(sMenu, i);
                        break;
                }
            }

            // The reverse map lets the upgrade pass go from an item's index to its key. Indexes
            // are unique, so Add cannot collide here.
            foreach (string sKey in callaza_a_htMenu1.Keys)
            {
                sMenu = sKey.ToString();
                // The stored index is boxed, and it is turned back into an int through its text.
                iPos = int.Parse(callaza_a_htMenu1[sMenu].ToString());
                callaza_a_htMenu2.Add(iPos, sMenu);
            }

            // The return value only says whether any record matched the list. The tables are
            // filled either way.
            return bMenuLicence;
        }

        /// <summary>
        /// Returns the index just after the named sibling, which is the insert position after it.
        /// It returns -1 if the sibling is missing. When a UID repeats, the last occurrence wins.
        /// </summary>
        private int CALLAZA_m_GetMenuItemPosition(MenuItem callaza_a_sboMenuItem, string callaza_a_sMenuUID)
        {
            // Stays -1 when no submenu has the UID.
            int iPosition = -1;

            Menus sboSubMenus = callaza_a_sboMenuItem.SubMenus;

            // Example: for submenus X, Y and Z and the UID Z, the result is 3. That equals Count,
            // so the new item is appended after Z.
            for (int i = 0; i < sboSubMenus.Count; i++)
            {
                if (sboSubMenus.Item(i).UID == callaza_a_sMenuUID)
                { iPosition = i + 1; }
            }

            return iPosition;
        }

        /// <summary>
        /// The demo suffix is added only when demo mode is on and the item is flagged "Y".
        /// </summary>
        private string CALLAZA_m_SetMenuItemTxt(string callaza_a_sMenuItem, string callaza_a_sMenuTxt, string callaza_a_sDemo)
        {
            // The caption from the XML is used as given unless the demo suffix applies.
            string sMenuTxt = callaza_a_sMenuTxt;

            if (CALLAZA_DEMO.CALLAZA_p_UseDemo &&
                    callaza_a_sDemo == "Y")
            { sMenuTxt += " (demo)"; }

            return sMenuTxt;
        }

        /// <summary>
        /// Sets the image of a just-created item from slot 5 of the record that starts at
        /// callaza_a_iPoc.
        /// </summary>
        private void CALLAZA_m_SetMenuItemImage(MenuItem callaza_a_sboMenuItem, ArrayList callaza_a_alMenu, int callaza_a_iPoc)
        {
            // An image is set only when a file name is given and the file exists. A missing file
            // is skipped without any message.
            if (callaza_a_alMenu[callaza_a_iPoc + 5].ToString() != "")
            {
                // The images directory and the file name are joined as plain strings, with no
                // separator inserted between them.
                string sImageFilePath = base.CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_ImagesDirectoryPath + callaza_a_alMenu[callaza_a_iPoc + 5].ToString();
                if (File.Exists(sImageFilePath))
                { callaza_a_sboMenuItem.Image = sImageFilePath; }
            }
        }

        /// <summary>
        /// Blocks every menu action until the add-on has reported a full start. It shows the
        /// localized message with the add-on name.
        /// </summary>
        private bool CALLAZA_m_EnabledMenuItem()
        {
            // Stays false until the add-on reports that its start finished without error.
            bool bEnabledMenuItem = false;

            try
            {
                bEnabledMenuItem = CALLAZA_p_AddOn.CALLAZA_p_AddOnWasAllOK;
                if (!bEnabledMenuItem)
                {
                    // The message is looked up by add-on code, this form name and a message key.
                    // %par1% in it is then replaced with the add-on name.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgMenu(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_EnabledMenuItem_01");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnName);
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (Exception ex)
            { throw ex; }

            return bEnabledMenuItem;
        }

        /// <summary>
        /// In demo mode, only items with no module or with the demo flag set are permitted. Outside
        /// demo mode, a module-bound item needs that module and submodule to be registered. An item
        /// with no module is always permitted.
        /// </summary>
        private bool CALLAZA_m_IsPermittedMenuItem(ref ArrayList callaza_a_alMenu, int callaza_a_iPoc)
        {
            // Permitted unless a check below says otherwise.
            bool bPermit = true;

            try
            {
                // Slot 7 holds the module.
                string sMenuModul = callaza_a_alMenu[callaza_a_iPoc + 7].ToString();

                if (CALLAZA_DEMO.CALLAZA_p_UseDemo)
                {
                    // In demo mode the registration check is not made at all.
                    bPermit = (sMenuModul == "" || callaza_a_alMenu[callaza_a_iPoc + 9].ToString() == "Y");
                }
                else
                {
                    if (sMenuModul != "")
                    {
                        // Outside demo mode, slot 8 supplies the submodule for the registration
                        // query.
                        bPermit = base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_IsRegisteredModul(sMenuModul, callaza_a_alMenu[callaza_a_iPoc + 8].ToString());
                    }
                }
            }
            catch (Exception ex)
            { throw ex; }

            return bPermit;
        }
        #endregion
        #region SboApplication
        /// <summary>
        /// Dispatches clicks on the add-on's menu items. The checks run in this order: settings
        /// table, start state, demo licence, then user permission when KontrolaOpravneni is "Y".
        /// Any exception is swallowed so that the base handler always runs and sets BubbleEvent.
        /// </summary>
        protected override void CALLAZA_m_MenuEvent_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Filled by CALLAZA_DEMO.CALLAZA_m_CheckDemo when the demo check fails, and then
                // shown as it is.
                string sMessage = "";
                // The permission-denied message is prepared before the switch so that each case
                // can show it without building it again.
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgMenu(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MenuEvent_BeforeActionTRUE_01");
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnName);

                string sMenuUID = pVal.MenuUID;
                // UIDs not listed here fall through without any action, and the base handler still
                // runs after the switch.
                switch (sMenuUID)
                {
                    #region SAP ZÁKLADNÉ MENU
                    #region Nastavenia / Advanced Definition
                    // The first settings item skips the settings-table and demo checks.
                    // CALLAZA_m_KontrolaVNAS activates this very UID when the table is empty, so
                    // its redirect reaches a case that does not repeat that check.
                    case ("CALLAZA_LV_NastaveniaS"):
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            // Permission is asked only when KontrolaOpravneni is Y, and
                            // callaza_a_bIgnoreNotDefined is false, so only the value 1 grants
                            // access.
                            if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni == "Y"
                                   && !CALLAZA_m_UserPermission(pVal.MenuUID, false))
                            { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", ""); }
                            else
                            { CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDLVNAS", this); }
                        }
                        break;
                    #endregion
                    #endregion
                    #region DPH
                    case ("CALLAZA_LV_DPH_DanPrizn"):
                        // The VAT forms need at least one settings row first. Otherwise the check
                        // shows a message and opens the settings form instead.
                        if (CALLAZA_m_KontrolaVNAS())
                        {
                            // The start check comes after the settings check here, so a missing
                            // settings row is reported even before the add-on has fully started.
                            if (CALLAZA_m_EnabledMenuItem())
                            {
                                // The demo check runs after the start check. When it fails, its
                                // message is shown and no form opens.
                                if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, this.CALLAZA_p_Bussiness, out sMessage))
                                {
                                    if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni == "Y"
                                           && !CALLAZA_m_UserPermission(pVal.MenuUID, false))
                                    { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", ""); }
                                    else
                                    { CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPDPH", this); }
                                }
                                else
                                { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sMessage, 1, "", "", ""); }
                            }
                        }
                        break;

                    // The same chain of checks for the second VAT form.
                    case ("CALLAZA_LV_DPH_SuhrVyk"):
                        if (CALLAZA_m_KontrolaVNAS())
                        {
                            if (CALLAZA_m_EnabledMenuItem())
                            {
                                if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, this.CALLAZA_p_Bussiness, out sMessage))
                                {
                                    if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni == "Y"
                                           && !CALLAZA_m_UserPermission(pVal.MenuUID, false))
                                    { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", ""); }
                                    else
                                    { CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPSVDPH", this); }
                                }
                                else
                                { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sMessage, 1, "", "", ""); }
                            }
                        }
                        break;
                    #endregion
                    #region HK
                    // From here on, most cases use the start, demo and permission checks without
                    // the settings-table check.
                    case ("CALLAZA_LV_HK"):
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, this.CALLAZA_p_Bussiness, out sMessage))
                            {
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni == "Y"
                                       && !CALLAZA_m_UserPermission(pVal.MenuUID, false))
                                { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", ""); }
                                else
                                { CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FHK", this); }
                            }
                            else
                            { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sMessage, 1, "", "", ""); }
                        }
                        break;
                    #endregion
                    #region O
                    case ("CALLAZA_LV_ObratPredv"):
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, this.CALLAZA_p_Bussiness, out sMessage))
                            {
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni == "Y"
                                       && !CALLAZA_m_UserPermission(pVal.MenuUID, false))
                                { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", ""); }
                                else
                                { CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FS", this); }
                            }
                            else
                            { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sMessage, 1, "", "", ""); }
                        }
                        break;
                    #endregion
                    #region Suvaha
                    case ("CALLAZA_LV_Suvaha"):
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, this.CALLAZA_p_Bussiness, out sMessage))
                            {
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni == "Y"
                                       && !CALLAZA_m_UserPermission(pVal.MenuUID, false))
                                { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", ""); }
                                else
                                { CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPSUV", this); }
                            }
                            else
                            { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sMessage, 1, "", "", ""); }
                        }
                        break;
                    #endregion
                    #region SVZS
                    case ("CALLAZA_LV_VykazZS"):
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, this.CALLAZA_p_Bussiness, out sMessage))
                            {
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni == "Y"
                                       && !CALLAZA_m_UserPermission(pVal.MenuUID, false))
                                { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", ""); }
                                else
                                { CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPVZS", this); }
                            }
                            else
                            { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sMessage, 1, "", "", ""); }
                        }
                        break;
                    #endregion
                    #region SK
                    case ("CALLAZA_LV_SK"):
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, this.CALLAZA_p_Bussiness, out sMessage))
                            {
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni == "Y"
                                       && !CALLAZA_m_UserPermission(pVal.MenuUID, false))
                                { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", ""); }
                                else
                                { CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVSK2007", this); }
                            }
                            else
                            { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sMessage, 1, "", "", ""); }
                        }
                        break;
                    #endregion
                    #region PD
                    case ("CALLAZA_LV_PD"):
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, this.CALLAZA_p_Bussiness, out sMessage))
                            {
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni == "Y"
                                       && !CALLAZA_m_UserPermission(pVal.MenuUID, false))
                                { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", ""); }
                                else
                                { CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVPD", this); }
                            }
                            else
                            { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sMessage, 1, "", "", ""); }
                        }
                        break;
                    #endregion
                    #region SVZS Nastavenia
                    case ("CALLAZA_LV_NastavVZS"):
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, this.CALLAZA_p_Bussiness, out sMessage))
                            {
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni == "Y"
                                       && !CALLAZA_m_UserPermission(pVal.MenuUID, false))
                                { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", ""); }
                                else
                                { CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDVZSE", this); }
                            }
                            else
                            { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sMessage, 1, "", "", ""); }
                        }
                        break;
                    #endregion
                    #region Suvaha Nastavenia
                    case ("CALLAZA_LV_NastavSUV"):
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, this.CALLAZA_p_Bussiness, out sMessage))
                            {
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni == "Y"
                                       && !CALLAZA_m_UserPermission(pVal.MenuUID, false))
                                { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", ""); }
                                else
                                { CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSUVE", this); }
                            }
                            else
                            { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sMessage, 1, "", "", ""); }
                        }
                        break;
                    #endregion
                    #region DPH skupina
                    // This settings item, like the first one, skips the demo check.
                    case ("CALLAZA_LV_NastavSkupDPH"):
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni == "Y"
                                   && !CALLAZA_m_UserPermission(pVal.MenuUID, false))
                            { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", ""); }
                            else
                            { CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDNSDPH", this); }
                        }
                        break;
                    #endregion
                    #region UZPOD
                    case ("CALLAZA_LV_UZPOD"):
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, this.CALLAZA_p_Bussiness, out sMessage))
                            {
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni == "Y"
                                       && !CALLAZA_m_UserPermission(pVal.MenuUID, false))
                                { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", ""); }
                                else
                                { CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPUZPOD", this); }
                            }
                            else
                            { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sMessage, 1, "", "", ""); }
                        }
                        break;
                    #endregion
                    #region VykazPU
                    case ("CALLAZA_LV_VykazPU"):
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, this.CALLAZA_p_Bussiness, out sMessage))
                            {
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni == "Y"
                                       && !CALLAZA_m_UserPermission(pVal.MenuUID, false))
                                { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", ""); }
                                else
                                { CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPVPU", this); }
                            }
                            else
                            { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sMessage, 1, "", "", ""); }
                        }
                        break;
                    #endregion
                    #region Nastavenia - Merné jednotky vo výkaze FNM
                    case ("CALLAZA_LV_NastavMJKV"):
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            // The user-defined table's menu is found by its caption, because its
                            // UID is assigned by the client.
                            string sMenuUIDTable = CALLAZA_m_GetUserDefinedTablesMenuUID("CALLAZA_VMJKV");
                            // The table's menu UID is looked up before the permission test, so the
                            // lookup runs even when access is then denied.
                            if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni == "Y"
                                   && !CALLAZA_m_UserPermission(pVal.MenuUID, false))
                            { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", ""); }
                            else
                            { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem(sMenuUIDTable); }
                        }
                        break;
                    #endregion
                    #region Banking
                    case ("CALLAZA_LV_BV"):
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, this.CALLAZA_p_Bussiness, out sMessage))
                            {
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni == "Y"
                                       && !CALLAZA_m_UserPermission(pVal.MenuUID, false))
                                { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", ""); }
                                else
                                { CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVBV", this); }
                            }
                            else
                            { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sMessage, 1, "", "", ""); }
                        }
                        break;
                    #endregion
                    #region OSS
                    case ("CALLAZA_LV_DPH_OSS"):
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, this.CALLAZA_p_Bussiness, out sMessage))
                            {
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni == "Y"
                                       && !CALLAZA_m_UserPermission(pVal.MenuUID, false))
                                { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", ""); }
                                else
                                { CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPOSS", this); }
                            }
                            else
                            { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sMessage, 1, "", "", ""); }
                        }
                        break;
                    #endregion
                    #region HOBU
                    // This case opens no form. When access is granted it calls
                    // CALLAZA_m_LoadBankAccounts on the business object instead.
                    case ("CALLAZA_LV_HOBU"):
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, this.CALLAZA_p_Bussiness, out sMessage))
                            {
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni == "Y"
                                       && !CALLAZA_m_UserPermission(pVal.MenuUID, false))
                                { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", ""); }
                                else
                                { CALLAZA_p_Bussiness.CALLAZA_m_LoadBankAccounts(); }
                            }
                            else
                            { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sMessage, 1, "", "", ""); }
                        }
                        break;
                    #endregion
                    #region OBUIban
                    case ("CALLAZA_LV_OBUIban"):
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, this.CALLAZA_p_Bussiness, out sMessage))
                            {
                                // The code list kind must be set before the form is created,
                                // because the shared form reads it through CALLAZA_p_KodCiselnika.
                                // It is set even when permission is then denied.
                                this.callaza_i_sKodCiselnika = "I";
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni == "Y"
                                       && !CALLAZA_m_UserPermission(pVal.MenuUID, false))
                                { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", ""); }
                                else
                                { CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZOBU", this); }
                            }
                            else
                            { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sMessage, 1, "", "", ""); }
                        }
                        break;
                    #endregion
                    #region OBUOud
                    // Same form as the previous case, opened with code O.
                    case ("CALLAZA_LV_OBUOud"):
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, this.CALLAZA_p_Bussiness, out sMessage))
                            {
                                this.callaza_i_sKodCiselnika = "O";
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni == "Y"
                                       && !CALLAZA_m_UserPermission(pVal.MenuUID, false))
                                { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", ""); }
                                else
                                { CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZOBU", this); }
                            }
                            else
                            { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sMessage, 1, "", "", ""); }
                        }
                        break;
                    #endregion
                    #region OBUPrehlad
                    // Same form again, opened with code P.
                    case ("CALLAZA_LV_OBUPrehlad"):
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, this.CALLAZA_p_Bussiness, out sMessage))
                            {
                                this.callaza_i_sKodCiselnika = "P";
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni == "Y"
                                       && !CALLAZA_m_UserPermission(pVal.MenuUID, false))
                                { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", ""); }
                                else
                                { CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZOBU", this); }
                            }
                            else
                            { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sMessage, 1, "", "", ""); }
                        }
                        break;
                    #endregion
                    #region SuvahaCZ
                    case ("CALLAZA_LV_SuvahaCZ"):
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, this.CALLAZA_p_Bussiness, out sMessage))
                            {
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni == "Y"
                                       && !CALLAZA_m_UserPermission(pVal.MenuUID, false))
                                { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", ""); }
                                else
                                { CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPROZCZ", this); }
                            }
                            else
                            { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sMessage, 1, "", "", ""); }
                        }
                        break;
                    #endregion
                    #region SVZSCZ
                    case ("CALLAZA_LV_VykazZSCZ"):
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, this.CALLAZA_p_Bussiness, out sMessage))
                            {
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni == "Y"
                                       && !CALLAZA_m_UserPermission(pVal.MenuUID, false))
                                { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", ""); }
                                else
                                { CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPVZSCZ", this); }
                            }
                            else
                            { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sMessage, 1, "", "", ""); }
                        }
                        break;
                    #endregion
                    #region PNPohlSK
                    // CALLAZA_FVPNPSK is opened with code P here and with code Z in the next case.
                    case ("CALLAZA_LV_DPH_PNPohlSK"):
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, this.CALLAZA_p_Bussiness, out sMessage))
                            {
                                this.callaza_i_sKodCiselnika = "P";
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni == "Y"
                                       && !CALLAZA_m_UserPermission(pVal.MenuUID, false))
                                { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", ""); }
                                else
                                { CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVPNPSK", this); }
                            }
                            else
                            { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sMessage, 1, "", "", ""); }
                        }
                        break;
                    #endregion
                    #region PNZavSK
                    case ("CALLAZA_LV_DPH_PNZavSK"):
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, this.CALLAZA_p_Bussiness, out sMessage))
                            {
                                this.callaza_i_sKodCiselnika = "Z";
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni == "Y"
                                       && !CALLAZA_m_UserPermission(pVal.MenuUID, false))
                                { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", ""); }
                                else
                                { CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVPNPSK", this); }
                            }
                            else
                            { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sMessage, 1, "", "", ""); }
                        }
                        break;
                    #endregion
                    #region KFD
                    // CALLAZA_FVKF is opened with code D here and with code O in the next case.
                    case ("CALLAZA_LV_KFD"):
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, this.CALLAZA_p_Bussiness, out sMessage))
                            {
                                this.callaza_i_sKodCiselnika = "D";
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni == "Y"
                                       && !CALLAZA_m_UserPermission(pVal.MenuUID, false))
                                { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", ""); }
                                else
                                { CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVKF", this); }
                            }
                            else
                            { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sMessage, 1, "", "", ""); }
                        }
                        break;
                    #endregion
                    #region KFO
                    case ("CALLAZA_LV_KFO"):
                        if (CALLAZA_m_EnabledMenuItem())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, this.CALLAZA_p_Bussiness, out sMessage))
                            {
                                this.callaza_i_sKodCiselnika = "O";
                                if (CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni == "Y"
                                       && !CALLAZA_m_UserPermission(pVal.MenuUID, false))
                                { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", ""); }
                                else
                                { CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVKF", this); }
                            }
                            else
                            { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sMessage, 1, "", "", ""); }
                        }
                        break;
                    #endregion
                }
            }
            catch (Exception)
            { }

            // Runs after every case, including one that threw, so BubbleEvent is assigned by the
            // base handler on every path.
            base.CALLAZA_m_MenuEvent_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Returns false when the settings table has no rows or the query fails. In both cases it
        /// shows the error and opens the settings menu.
        /// </summary>
        private bool CALLAZA_m_KontrolaVNAS()
        {
            // Assumed true, and only the catch block sets it to false.
            bool bResult = true;

            CALLAZA_DataSupply objDataSupply = null;
            // Each row of the user table yields a constant 1, so only the row count matters.
            string sSql = "SELECT 1 \"Col1\" FROM \"@CALLAZA_VNAS\"";
            try
            {
                objDataSupply = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(sSql);
                // When there are no rows, the localized message is thrown, so an empty table and a
                // failing query take the same catch path.
                if (objDataSupply.CALLAZA_p_Rows.Count == 0)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgMenu(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_KontrolaVNAS_01");
                    throw new Exception(callaza_i_sErrMsg);
                }
            }
            catch (Exception ex)
            {
                bResult = false;
                this.callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("CALLAZA_LV_NastaveniaS");
            }
            finally
            {
                // The data supply object is disposed whether or not the query failed.
                if (objDataSupply != null)
                { objDataSupply.Dispose(); }
            }
            return bResult;
        }

        /// <summary>
        /// Finds the UID of the submenu whose caption contains the given table name, among the
        /// submenus of the client menu 51200. It returns an empty string when no caption matches.
        /// </summary>
        private string CALLAZA_m_GetUserDefinedTablesMenuUID(string callaza_a_sTableName)
        {
            string sMenuUID = string.Empty;
            Menus objMenus = null;
            MenuItem objMenuItem = null;

            try
            {
                #region GET Menu from SAP
                // from user define menu
                objMenuItem = this.callaza_i_clsAddOn.CALLAZA_p_SboApplication.Menus.Item("51200");
                objMenus = objMenuItem.SubMenus;

                foreach (MenuItem miTables in objMenus)
                {
                    // The test is a substring match on the caption, so the first caption that
                    // contains the name wins.
                    if (miTables.String.IndexOf(callaza_a_sTableName) != -1)
                    {
                        sMenuUID = miTables.UID;
                        break;
                    }
                }
                #endregion
            }
            catch (Exception ex)
            { throw ex; }
            finally
            {
                // The COM wrappers of the collection and the item are released after the search,
                // whether or not it threw.
                if (objMenus != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(objMenus)) System.Runtime.InteropServices.Marshal.ReleaseComObject(objMenus);
                    objMenus = null;
                }
                if (objMenuItem != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(objMenuItem)) System.Runtime.InteropServices.Marshal.ReleaseComObject(objMenuItem);
                    objMenuItem = null;
                }
            }
            return sMenuUID;
        }

        /// <summary>
        /// Asks the DI API for the current user's permission on this key. "1" grants access, and
        /// "6" grants it only when callaza_a_bIgnoreNotDefined is set. An error shows a message and
        /// denies access.
        /// </summary>
        private bool CALLAZA_m_UserPermission(string callaza_a_sKey, bool callaza_a_bIgnoreNotDefined)
        {
            // Denied unless the returned value grants access.
            bool bPermission = false;
            try
            {
                string sPermission = "";
                // The bridge object's GetSystemPermission is asked for the current company user
                // and the given key. The callers pass the clicked menu UID as the key.
                Recordset objRecordset = (Recordset)((SBObob)callaza_i_clsAddOn.CALLAZA_p_SboCompany.GetBusinessObject(BoObjectTypes.BoBridge)).GetSystemPermission(callaza_i_clsAddOn.CALLAZA_p_SboCompany.UserName, callaza_a_sKey);
                // With no record the value stays empty, which grants nothing.
                if (objRecordset.RecordCount > 0)
                {
                    // The permission value is read from the first field of the first record.
                    sPermission = objRecordset.Fields.Item(0).Value.ToString();
                }
                bPermission = sPermission == "1"
                            || (callaza_a_bIgnoreNotDefined && sPermission == "6");
            }
            catch (Exception ex)
            { callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sFormName + ".CALLAZA_m_UserPermission :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", ""); }
            return bPermission;
        }
        #endregion
    }
}
