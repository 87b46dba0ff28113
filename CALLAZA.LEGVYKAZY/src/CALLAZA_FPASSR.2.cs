/*
 * Asks for a worker's password and reports the result to whichever of five parent form types
 * opened the dialog. The constructor keeps the parent in a typed field and loads a query from the
 * form's SQL source file. Form load runs that query and keeps column 0 of row 0 as the stored
 * password. Key presses in CALLAZA_EPAS are collected in callaza_i_sHesloOver. Pressing item "3"
 * runs CALLAZA_m_OverenieHesla, which compares the encrypted entry with the stored value and sets
 * the parent's CALLAZA_p_AktualizaciaPovolena and its CALLAZA_HPASS and CALLAZA_HSUMR items. The
 * dialog closes only on a match.
 */
using System;

using CALLAZA;
using CALLAZA.LEGVYKAZY;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.DataSupply;

using SAPbouiCOM;

namespace CALLAZA.LEGVYKAZY
{
    //***************************************************************************
    //
    //  FN[PW]Heslo pre pracovnikov
    //  FB[OW]CALLAZA_FDPVZS
    //  FB[OW]CALLAZA_FDPSUV
    //  FB[OW]CALLAZA_FDPUZPOD
    //  FB[OW]CALLAZA_FDPROZCZ
    //  FB[OW]CALLAZA_FDPVZSCZ
    //  DESC[PW]overenie hesla pre pracovnikov
    //
    //***************************************************************************
    public partial class CALLAZA_FPASSR : CALLAZA_Form
    {
        //---------------------------------------------------------------------------
        //  konstruktor
        //---------------------------------------------------------------------------
        public CALLAZA_FPASSR(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base((Base.AddOn.CALLAZA_AddOn) callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Stored password read in CALLAZA_m_LoadForm and compared as a string with the
            // encrypted entry.
            callaza_i_sHesloDB = "";
            // Typed entry, built key by key by CALLAZA_m_CitajHeslo and cleared after a failed
            // check.
            callaza_i_sHesloOver = "";

            callaza_i_sNM_SelectPassword = "";

            // Set before the setup calls below, because CALLAZA_m_SettingFormSelects reaches the
            // business layer through CALLAZA_p_Bussiness, which reads this field.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            CALLAZA_m_SettingParentForms();
            CALLAZA_m_SettingFormSelects();
        }
        //---------------------------------------------------------------------------
        //  nastavenia rodicovskych formularov
        //---------------------------------------------------------------------------
        private void CALLAZA_m_SettingParentForms()
        {
            // With no parent, none of the five typed fields is set, and CALLAZA_m_OverenieHesla
            // skips all parent updates.
            if (CALLAZA_p_ParentObject != null)
            {
                // Matches the exact full type name and sets one of five fields.
                // CALLAZA_m_OverenieHesla later picks the same field by type. A parent of any
                // other type sets no field.
                switch (CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDPVZS":
                        callaza_i_clsFDPVZS = (CALLAZA_FDPVZS) CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDPSUV":
                        callaza_i_clsFDPSUV = (CALLAZA_FDPSUV) CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDPUZPOD":
                        callaza_i_clsFDPUZPOD = (CALLAZA_FDPUZPOD) CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDPROZCZ":
                        callaza_i_clsFDPROZCZ = (CALLAZA_FDPROZCZ)CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDPVZSCZ":
                        callaza_i_clsFDPVZSCZ = (CALLAZA_FDPVZSCZ)CALLAZA_p_ParentObject;
                        break;
                }
            }
        }
        //---------------------------------------------------------------------------
        //  nastavenia selectov na formulari
        //---------------------------------------------------------------------------
        private void CALLAZA_m_SettingFormSelects()
        {
            // Index 0 takes the first query in the file, and CALLAZA_m_LoadForm runs it.
            callaza_i_sNM_SelectPassword = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 0);
        }
        //---------------------------------------------------------------------------
        //  Vlastnosti
        //---------------------------------------------------------------------------
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Reads through the add-on on each call, so it works only after the constructor has
            // set callaza_i_clsAddOn.
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }
        //---------------------------------------------------------------------------
        //  uzivatelske udalosti formulara
        //---------------------------------------------------------------------------
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The stored password is read before the base load handler continues.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out Boolean BubbleEvent)
        {
            // The check runs only on item "3". Other presses go to the base handler unchanged.
            if (pVal.ItemUID == "3")
            {
                if (CALLAZA_m_OverenieHesla()) CALLAZA_p_SboForm.Close();
            }
            // Runs in every case, also after Close, and assigns BubbleEvent.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_KEY_DOWN_BeforeActionFALSE(ref ItemEvent pVal, out Boolean BubbleEvent)
        {
            // Only CALLAZA_EPAS is read key by key into callaza_i_sHesloOver.
            if (pVal.ItemUID == "CALLAZA_EPAS") CALLAZA_m_CitajHeslo(pVal);
            base.CALLAZA_m_KEY_DOWN_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out Boolean BubbleEvent)
        {
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        //---------------------------------------------------------------------------
        //  nacitanie hlavnej konfiguracie
        //---------------------------------------------------------------------------
        private void CALLAZA_m_LoadForm()
        {
            CALLAZA_DataSupply clsDataSupply = null;
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                clsDataSupply = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_i_sNM_SelectPassword);
                // With no row returned, callaza_i_sHesloDB keeps the value set in the constructor.
                if (clsDataSupply.CALLAZA_p_Rows.Count > 0)
                {
                    // Only column 0 of the first row is used; any further rows are ignored.
                    callaza_i_sHesloDB = clsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns[0].CALLAZA_p_Value;
                }
            }
            catch (Exception clsException)
            {
                throw clsException;
            }
            finally
            {
                // Dispose runs on success and on failure. The null check covers a throw before
                // clsDataSupply is assigned.
                if (clsDataSupply != null) clsDataSupply.Dispose();
            }
        }
        //---------------------------------------------------------------------------
        //  overenie hesla
        //---------------------------------------------------------------------------
        private Boolean CALLAZA_m_OverenieHesla()
        {
            String callaza_v_sMessage = "";
            Boolean callaza_v_bRes = true;

            // The typed entry is encrypted with the "A" argument and compared with the stored
            // value as a string. This only matches when the password was saved through the same
            // call, as CALLAZA_FPASS does.
            if (callaza_i_sHesloDB != CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_EncryptDataG("A", callaza_i_sHesloOver))
            {
                // A failed check clears both the CALLAZA_EPAS item and callaza_i_sHesloOver, so
                // the next attempt starts from an empty entry. The comparison reads the private
                // string, not the item.
                callaza_v_bRes = false;
                CALLAZA_p_Items.get_Item("CALLAZA_EPAS").CALLAZA_p_Value = "";
                callaza_i_sHesloOver = "";
                callaza_v_sMessage = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieHesla_01");
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_v_sMessage, 1);
            }
            // The parent is updated on success and on failure alike, so a failed check sets
            // CALLAZA_p_AktualizaciaPovolena back to false after an earlier success.
            if (CALLAZA_p_ParentObject != null)
            {
                // The type checks pick the same parent whose typed field
                // CALLAZA_m_SettingParentForms assigned. A parent of any other type gets no
                // result.
                if (CALLAZA_p_ParentObject is CALLAZA_FDPVZS)
                {
                    // CALLAZA_p_AktualizaciaPovolena and the item CALLAZA_HPASS carry the same
                    // result: "Y" with true, "N" with false.
                    callaza_i_clsFDPVZS.CALLAZA_p_AktualizaciaPovolena = callaza_v_bRes;
                    if (callaza_v_bRes)
                    {
                        callaza_i_clsFDPVZS.CALLAZA_p_Items.get_Item("CALLAZA_HPASS").CALLAZA_p_Value = "Y";
                        // Success enables CALLAZA_HSUMR and leaves its value as it was.
                        callaza_i_clsFDPVZS.CALLAZA_p_Items.get_Item("CALLAZA_HSUMR").CALLAZA_p_SboItem.Enabled = true;
                    }
                    else
                    {
                        // On failure CALLAZA_HSUMR is set to "N" before it is disabled, so it
                        // cannot keep a "Y" left from an earlier successful check.
                        callaza_i_clsFDPVZS.CALLAZA_p_Items.get_Item("CALLAZA_HPASS").CALLAZA_p_Value = "N";
                        callaza_i_clsFDPVZS.CALLAZA_p_Items.get_Item("CALLAZA_HSUMR").CALLAZA_p_Value = "N";
                        callaza_i_clsFDPVZS.CALLAZA_p_Items.get_Item("CALLAZA_HSUMR").CALLAZA_p_SboItem.Enabled = false;
                    }
                }
                else if (CALLAZA_p_ParentObject is CALLAZA_FDPSUV)
                {
                    // Same steps as for CALLAZA_FDPVZS. All five parent branches must set the same
                    // items, or one form would unlock differently from the others.
                    callaza_i_clsFDPSUV.CALLAZA_p_AktualizaciaPovolena = callaza_v_bRes;
                    if (callaza_v_bRes)
                    {
                        callaza_i_clsFDPSUV.CALLAZA_p_Items.get_Item("CALLAZA_HPASS").CALLAZA_p_Value = "Y";
                        callaza_i_clsFDPSUV.CALLAZA_p_Items.get_Item("CALLAZA_HSUMR").CALLAZA_p_SboItem.Enabled = true;
                    }
                    else
                    {
                        callaza_i_clsFDPSUV.CALLAZA_p_Items.get_Item("CALLAZA_HPASS").CALLAZA_p_Value = "N";
                        callaza_i_clsFDPSUV.CALLAZA_p_Items.get_Item("CALLAZA_HSUMR").CALLAZA_p_Value = "N";
                        callaza_i_clsFDPSUV.CALLAZA_p_Items.get_Item("CALLAZA_HSUMR").CALLAZA_p_SboItem.Enabled = false;
                    }
                }
                else if (CALLAZA_p_ParentObject is CALLAZA_FDPUZPOD)
                {
                    // Same steps for a CALLAZA_FDPUZPOD parent.
                    callaza_i_clsFDPUZPOD.CALLAZA_p_AktualizaciaPovolena = callaza_v_bRes;
                    if (callaza_v_bRes)
                    {
                        callaza_i_clsFDPUZPOD.CALLAZA_p_Items.get_Item("CALLAZA_HPASS").CALLAZA_p_Value = "Y";
                        callaza_i_clsFDPUZPOD.CALLAZA_p_Items.get_Item("CALLAZA_HSUMR").CALLAZA_p_SboItem.Enabled = true;
                    }
                    else
                    {
                        callaza_i_clsFDPUZPOD.CALLAZA_p_Items.get_Item("CALLAZA_HPASS").CALLAZA_p_Value = "N";
                        callaza_i_clsFDPUZPOD.CALLAZA_p_Items.get_Item("CALLAZA_HSUMR").CALLAZA_p_Value = "N";
                        callaza_i_clsFDPUZPOD.CALLAZA_p_Items.get_Item("CALLAZA_HSUMR").CALLAZA_p_SboItem.Enabled = false;
                    }
                }
                else if (CALLAZA_p_ParentObject is CALLAZA_FDPROZCZ)
                {
                    // Same steps for a CALLAZA_FDPROZCZ parent.
                    callaza_i_clsFDPROZCZ.CALLAZA_p_AktualizaciaPovolena = callaza_v_bRes;
                    if (callaza_v_bRes)
                    {
                        callaza_i_clsFDPROZCZ.CALLAZA_p_Items.get_Item("CALLAZA_HPASS").CALLAZA_p_Value = "Y";
                        callaza_i_clsFDPROZCZ.CALLAZA_p_Items.get_Item("CALLAZA_HSUMR").CALLAZA_p_SboItem.Enabled = true;
                    }
                    else
                    {
                        callaza_i_clsFDPROZCZ.CALLAZA_p_Items.get_Item("CALLAZA_HPASS").CALLAZA_p_Value = "N";
                        callaza_i_clsFDPROZCZ.CALLAZA_p_Items.get_Item("CALLAZA_HSUMR").CALLAZA_p_Value = "N";
                        callaza_i_clsFDPROZCZ.CALLAZA_p_Items.get_Item("CALLAZA_HSUMR").CALLAZA_p_SboItem.Enabled = false;
                    }
                }
                else if (CALLAZA_p_ParentObject is CALLAZA_FDPVZSCZ)
                {
                    // Same steps for a CALLAZA_FDPVZSCZ parent.
                    callaza_i_clsFDPVZSCZ.CALLAZA_p_AktualizaciaPovolena = callaza_v_bRes;
                    if (callaza_v_bRes)
                    {
                        callaza_i_clsFDPVZSCZ.CALLAZA_p_Items.get_Item("CALLAZA_HPASS").CALLAZA_p_Value = "Y";
                        callaza_i_clsFDPVZSCZ.CALLAZA_p_Items.get_Item("CALLAZA_HSUMR").CALLAZA_p_SboItem.Enabled = true;
                    }
                    else
                    {
                        callaza_i_clsFDPVZSCZ.CALLAZA_p_Items.get_Item("CALLAZA_HPASS").CALLAZA_p_Value = "N";
                        callaza_i_clsFDPVZSCZ.CALLAZA_p_Items.get_Item("CALLAZA_HSUMR").CALLAZA_p_Value = "N";
                        callaza_i_clsFDPVZSCZ.CALLAZA_p_Items.get_Item("CALLAZA_HSUMR").CALLAZA_p_SboItem.Enabled = false;
                    }
                }
            }
            // The press handler closes the dialog only when this is true.
            return callaza_v_bRes;
        }
        //---------------------------------------------------------------------------
        //  citanie hesla
        //---------------------------------------------------------------------------
        private void CALLAZA_m_CitajHeslo(ItemEvent pVal)
        {
            // Starts from the current entry. The business layer applies the key to it, and the
            // result replaces callaza_i_sHesloOver.
            String callaza_v_sValue = callaza_i_sHesloOver;

            CALLAZA_p_Bussiness.CALLAZA_m_CitajHeslo(pVal.CharPressed, pVal.Modifiers, CALLAZA_p_Items.get_Item(pVal.ItemUID), ref callaza_v_sValue);
            callaza_i_sHesloOver = callaza_v_sValue;
        }
    }
}
