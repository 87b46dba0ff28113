using System;
using SAPbouiCOM;

namespace CALLAZA.QUAMEZO
{
    /// <summary>
    /// Menu of the main add-on. Its menu file is encrypted and is not read, so it adds no menu
    /// items (the base's CALLAZA_m_LoadCallazaMenu is kept). Its menu event handler opens the
    /// add-on's forms by menu UID: the add-on prefix (namespace prefix + add-on code + "_", as for
    /// the upgrade entry "UpgradeN") and a name. The code-list code tells CALLAZA_DBGENERX its
    /// mode ("U", "A" or "M"). A form that can not be opened is reported on the status bar.
    /// </summary>
    public class CALLAZA_SAPMENUX : CALLAZA.Base.Menu.CALLAZA_Menu
    {
        public CALLAZA_SAPMENUX(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sMenuName)
            : base((CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_a_clsAddOn, callaza_a_sMenuName)
        {
            callaza_i_sFormName = "CALLAZA_SAPMENUX";
            callaza_i_sErrMsg = string.Empty;
            callaza_i_sKodCiselnika = "";
        }

        public new CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return (CALLAZA_AddOn)base.CALLAZA_p_AddOn; }
        }

        public string CALLAZA_p_KodCiselnika
        {
            get { return callaza_i_sKodCiselnika; }
        }

        protected override void CALLAZA_m_MenuEvent_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            try
            {
                string callaza_l_sPrefix = CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_";
                switch (pVal.MenuUID.StartsWith(callaza_l_sPrefix) ? pVal.MenuUID.Substring(callaza_l_sPrefix.Length) : "")
                {
                    case "UpgradeN": callaza_i_sKodCiselnika = "U"; CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_DBGENERX", this); break;
                    case "AktivaciaA": callaza_i_sKodCiselnika = "A"; CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_DBGENERX", this); break;
                    case "ModulyM": callaza_i_sKodCiselnika = "M"; CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_DBGENERX", this); break;
                    case "Licencia": CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDLICX", this); break;
                    case "NastaveniaS": CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDNASX", this); break;
                    case "NastaveniaX": CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDNASXX", this); break;
                }
            }
            catch (Exception callaza_l_e)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(callaza_l_e.Message, BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Error);
            }
            base.CALLAZA_m_MenuEvent_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
    }
}
