using System;
using System.Collections;
using SAPbouiCOM;

namespace CALLAZA.Base.Menu
{
    /// <summary>
    /// The menu of an add-on in the client's Modules menu (43520), read from the add-on's menu
    /// file (MenuDirectory/&lt;menu name&gt;.xml with its schema .xsd). The parts build the menu
    /// and handle its events in their derived classes.
    /// </summary>
    public class CALLAZA_Menu
    {
        #region Fields

        protected CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_i_clsAddOn;
        protected string callaza_i_sMenuName;
        protected string callaza_i_sFormName = "CALLAZA_Menu";
        protected string callaza_i_sErrMsg = "";
        protected Hashtable callaza_i_htMenus = new Hashtable();
        protected ArrayList callaza_i_alInfoNormal = new ArrayList();
        protected ArrayList callaza_i_alInfoExtended = new ArrayList();
        protected ArrayList callaza_i_alInfoUpgrade = new ArrayList();
        protected string callaza_i_sKodCiselnika = "";
        protected string callaza_i_sRptName = "";
        protected string callaza_i_sRptLocation = "";
        protected Hashtable callaza_i_htRptParams = new Hashtable();
        protected bool callaza_i_bMenuUserExtended;
        protected MenuItem callaza_i_sboModuleMenuItem;

        #endregion

        public CALLAZA_Menu(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sMenuName)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            callaza_i_sMenuName = callaza_a_sMenuName;
        }

        #region Properties

        public CALLAZA.Base.AddOn.CALLAZA_AddOn CALLAZA_p_AddOn { get { return callaza_i_clsAddOn; } }

        /// <summary>The menu file of the add-on.</summary>
        public string CALLAZA_p_MenuFileName { get { return callaza_i_clsAddOn.CALLAZA_p_MenuDirectoryPath + callaza_i_sMenuName + ".xml"; } }

        /// <summary>The schema of the menu file.</summary>
        public string CALLAZA_p_MenuSchema { get { return callaza_i_clsAddOn.CALLAZA_p_MenuDirectoryPath + callaza_i_sMenuName + ".xsd"; } }

        /// <summary>The menu is being rebuilt (see CALLAZA_m_FreezeMenu).</summary>
        public bool CALLAZA_p_MenuFrozen { get; private set; }

        #endregion

        #region Menu

        /// <summary>
        /// Sets which menu kinds the add-on shows, updates and extends; the parts override it.
        /// </summary>
        public virtual void CALLAZA_m_SetMenuInfoGroups()
        {
        }

        /// <summary>Adds the add-on's items to the client's menu; the parts override it.</summary>
        public virtual void CALLAZA_m_LoadCallazaMenu()
        {
        }

        /// <summary>Removes the add-on's items from the client's menu; the parts override it.</summary>
        public virtual void CALLAZA_m_UnLoadCallazaMenu()
        {
        }

        /// <summary>Adds the user's extended items; the parts override it.</summary>
        public virtual void CALLAZA_m_LoadCallazaExtendedMenu()
        {
        }

        public virtual void CALLAZA_m_UnLoadCallazaExtendedMenu()
        {
        }

        /// <summary>
        /// Marks the menu as being rebuilt (true) or done (false).
        /// </summary>
        public void CALLAZA_m_FreezeMenu(bool callaza_a_bFreeze)
        {
            CALLAZA_p_MenuFrozen = callaza_a_bFreeze;
        }

        /// <summary>
        /// The client's Modules menu (43520), where the add-ons put their menus.
        /// </summary>
        public MenuItem CALLAZA_m_GetModuleMenu()
        {
            return callaza_i_clsAddOn.CALLAZA_p_SboApplication.Menus.Item("43520");
        }

        #endregion

        #region Events

        internal void CALLAZA_m_MenuEventDispatch(ref MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            if (pVal.BeforeAction)
            {
                CALLAZA_m_MenuEvent_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
            else
            {
                CALLAZA_m_MenuEvent_BeforeActionFALSE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>A menu item was chosen (before the client acts); the parts open their forms here.</summary>
        protected virtual void CALLAZA_m_MenuEvent_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        protected virtual void CALLAZA_m_MenuEvent_BeforeActionFALSE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        #endregion
    }
}
