/*
 * Lets the password of a worker record be changed from a dialog opened by a CALLAZA_FDLVNAS form.
 * The constructor loads a query from the form's SQL source file. Form load runs that query to
 * fetch the stored password, and a non-empty value shows the old-password field CALLAZA_EPAS3 and
 * marks that the old password must be checked. Key presses in the three password edits are passed
 * through CALLAZA_m_CitajHeslo into private strings. Pressing item "1" runs
 * CALLAZA_m_AktualizujHeslo, which checks the entries with CALLAZA_m_PorovnajHesla and writes the
 * encrypted new password to the CALLAZA_VNAS table.
 */
using System;

using CALLAZA;
using CALLAZA.LEGVYKAZY;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.Record;

using SAPbouiCOM;

namespace CALLAZA.LEGVYKAZY
{
    //***************************************************************************
    //
    //  FN[PW]zmena uzivatelskeho hesla
    //  FB[OW]CALLAZA_FDLVNAS
    //  DESC[PW]Pracovnik - Zmena uzivatelskeho hesla
    //
    //***************************************************************************
    public partial class CALLAZA_FPASS : CALLAZA_Form
    {
        //---------------------------------------------------------------------------
        //  konstruktor
        //---------------------------------------------------------------------------
        public CALLAZA_FPASS(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base((Base.AddOn.CALLAZA_AddOn) callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Table that CALLAZA_m_AktualizujHeslo updates; its field U_CALLAZA_PASS receives the
            // encrypted new password.
            callaza_i_sUserTableName = "CALLAZA_VNAS";

            // These fields hold the typed passwords, kept apart from the form items and filled key
            // by key in CALLAZA_m_CitajHeslo.
            callaza_i_sHesloOld = "";
            callaza_i_sHeslo1 = "";
            callaza_i_sHeslo2 = "";
            callaza_i_sHeslo3 = "";

            // Filled by CALLAZA_m_SettingFormSelects and run once in CALLAZA_m_LoadForm.
            callaza_i_sNM_SelectPassword = "";

            // Set before the two setup calls below, because CALLAZA_m_SettingFormSelects reaches
            // the business layer through CALLAZA_p_Bussiness, which reads this field.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            CALLAZA_m_SettingParentForms();
            CALLAZA_m_SettingFormSelects();
        }
        //---------------------------------------------------------------------------
        //  nastavenia rodicovskych formularov
        //---------------------------------------------------------------------------
        private void CALLAZA_m_SettingParentForms()
        {
            // The "as" cast leaves the field null when the parent is not a CALLAZA_FDLVNAS, and
            // saving reads the primary key through it.
            callaza_i_clsFDLVNAS = CALLAZA_p_ParentObject as CALLAZA_FDLVNAS;
        }
        //---------------------------------------------------------------------------
        //  nastavenia selectov na formulari
        //---------------------------------------------------------------------------
        private void CALLAZA_m_SettingFormSelects()
        {
            // Index 0 takes the first query in the file. CALLAZA_m_LoadForm reads column 0 of row
            // 0 of its result as the stored encrypted password, which is later compared with the
            // encrypted CALLAZA_EPAS3 entry.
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
            // Reads through the add-on on each call, so it throws a NullReferenceException until
            // the constructor has set callaza_i_clsAddOn.
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }
        //---------------------------------------------------------------------------
        //  uzivatelske udalosti formulara
        //---------------------------------------------------------------------------
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // CALLAZA_m_LoadForm runs first, so the old-password items and the update mode are set
            // before the base load handler continues.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Pressing item "1" tries to save, and the form closes only when CALLAZA_m_AktualizujHeslo
        /// returns true. On any failure it stays open with the rejected entries cleared.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out Boolean BubbleEvent)
        {
            if (pVal.ItemUID == "1")
            {
                if (CALLAZA_m_AktualizujHeslo()) CALLAZA_p_SboForm.Close();
            }
            // The base handler runs in every case, also after Close, and it is the one that
            // assigns BubbleEvent.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_KEY_DOWN_BeforeActionFALSE(ref ItemEvent pVal, out Boolean BubbleEvent)
        {
            // Only the three password edits are captured; key presses in other items go straight
            // to the base handler.
            switch (pVal.ItemUID)
            {
                case "CALLAZA_EPAS1":
                case "CALLAZA_EPAS2":
                case "CALLAZA_EPAS3":
                    CALLAZA_m_CitajHeslo(pVal);
                    break;
            }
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
                // Count is checked first, so Rows[0] is read only when a row exists. With no row,
                // or with an empty value, callaza_i_bHesloOld is not set here and CALLAZA_EPAS3
                // and CALLAZA_LPAS3 are not made visible, so no old password is checked.
                if (clsDataSupply.CALLAZA_p_Rows.Count > 0 && clsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns[0].CALLAZA_p_Value != "")
                {
                    callaza_i_sHesloOld = clsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns[0].CALLAZA_p_Value;
                    callaza_i_bHesloOld = true;
                    CALLAZA_p_Items.get_Item("CALLAZA_EPAS3").CALLAZA_p_SboItem.Visible = true;
                    CALLAZA_p_Items.get_Item("CALLAZA_LPAS3").CALLAZA_p_SboItem.Visible = true;
                    // Puts the cursor in the old-password field when that field is asked for.
                    CALLAZA_p_Items.get_Item("CALLAZA_EPAS3").CALLAZA_m_Click();
                }

                // The form is put into update mode whether or not an old password was found.
                CALLAZA_p_SboForm.Mode = BoFormMode.fm_UPDATE_MODE;
            }
            catch (Exception clsException)
            {
                throw clsException;
            }
            finally
            {
                // Dispose runs on success and on failure. The null check covers a throw from
                // CALLAZA_m_GetDataSupply before the variable is assigned.
                if (clsDataSupply != null) clsDataSupply.Dispose();
            }
        }
        //---------------------------------------------------------------------------
        //  aktualizacia hesla
        //---------------------------------------------------------------------------
        private Boolean CALLAZA_m_AktualizujHeslo()
        {
            // Result of CALLAZA_m_PorovnajHesla: 0 matches, 1 wrong old password, 2 new entries
            // differ.
            Int32 callaza_v_iRes;
            Boolean callaza_v_bRes = true;

            CALLAZA_RecordResult callaza_v_clsRecordResult;
            String callaza_v_sChybHlaska = "";
            // Both new entries need at least four characters. For example, "abc" and "abcd" fail
            // here with message _03 before any comparison, and the old password is not looked at.
            if (callaza_i_sHeslo1.Length >= 4 && callaza_i_sHeslo2.Length >= 4)
            {
                // The typed old password is encrypted with the same call used for the new one, so
                // CALLAZA_m_PorovnajHesla can compare it with the stored value as plain strings.
                callaza_v_iRes = CALLAZA_m_PorovnajHesla(callaza_i_sHeslo1, callaza_i_sHeslo2, CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_EncryptDataG("A", callaza_i_sHeslo3));
                if (callaza_v_iRes == 0)
                {
                    // The encrypted new password is queued in CALLAZA_p_AdditiveValues for field
                    // U_CALLAZA_PASS, and the update call below passes those values.
                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_PASS", callaza_i_sUserTableName, "U_CALLAZA_PASS", CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_EncryptDataG("A", callaza_i_sHeslo2));
                    // The record key comes from the parent CALLAZA_FDLVNAS form, so this dialog
                    // always writes to the worker record the parent has open.
                    callaza_v_clsRecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, callaza_i_clsFDLVNAS.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value, null, CALLAZA_p_AdditiveValues);
                    if (callaza_v_clsRecordResult.CALLAZA_p_IsError == true) CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_v_clsRecordResult.CALLAZA_p_ErrorDescription, 1);
                }
                else
                {
                    callaza_v_bRes = false;
                    // Wrong old password: only CALLAZA_EPAS3 and its private string are cleared
                    // and focused, and the two new entries are kept.
                    if (callaza_v_iRes == 1)
                    {
                        callaza_v_sChybHlaska = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_AktualizujHeslo_01");
                        CALLAZA_p_Items.get_Item("CALLAZA_EPAS3").CALLAZA_p_Value = "";
                        CALLAZA_p_Items.get_Item("CALLAZA_EPAS3").CALLAZA_m_Click();
                        callaza_i_sHeslo3 = "";
                    }
                    else
                    {
                        // The new entries differ: both are cleared and CALLAZA_EPAS1 gets focus,
                        // so the new password must be typed twice again.
                        callaza_v_sChybHlaska = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_AktualizujHeslo_02");
                        CALLAZA_p_Items.get_Item("CALLAZA_EPAS1").CALLAZA_p_Value = "";
                        CALLAZA_p_Items.get_Item("CALLAZA_EPAS1").CALLAZA_m_Click();
                        // The private strings are cleared together with the items, because the
                        // save checks these strings and not the item values.
                        callaza_i_sHeslo1 = "";
                        CALLAZA_p_Items.get_Item("CALLAZA_EPAS2").CALLAZA_p_Value = "";
                        callaza_i_sHeslo2 = "";
                    }

                    // One message box covers both failure cases, with the text chosen above.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_v_sChybHlaska, 1);
                }
            }
            else
            {
                callaza_v_sChybHlaska = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_AktualizujHeslo_03");
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_v_sChybHlaska, 1);
                callaza_v_bRes = false;
            }
            return callaza_v_bRes;
        }
        //---------------------------------------------------------------------------
        //  citanie hesla
        //---------------------------------------------------------------------------
        private void CALLAZA_m_CitajHeslo(ItemEvent pVal)
        {
            String callaza_v_sValue = "";

            // Picks the private string that belongs to the edit. The key handler calls this method
            // only for the three edits.
            switch (pVal.ItemUID)
            {
                case "CALLAZA_EPAS1": callaza_v_sValue = callaza_i_sHeslo1; break;
                case "CALLAZA_EPAS2": callaza_v_sValue = callaza_i_sHeslo2; break;
                case "CALLAZA_EPAS3": callaza_v_sValue = callaza_i_sHeslo3; break;
            }

            // The key, its modifiers, the item and the current string are passed to the business
            // layer, which returns the updated string through ref. The second switch writes it
            // back to the same field.
            CALLAZA_p_Bussiness.CALLAZA_m_CitajHeslo(pVal.CharPressed, pVal.Modifiers, CALLAZA_p_Items.get_Item(pVal.ItemUID), ref callaza_v_sValue);

            switch (pVal.ItemUID)
            {
                case "CALLAZA_EPAS1": callaza_i_sHeslo1 = callaza_v_sValue; break;
                case "CALLAZA_EPAS2": callaza_i_sHeslo2 = callaza_v_sValue; break;
                case "CALLAZA_EPAS3": callaza_i_sHeslo3 = callaza_v_sValue; break;
            }
        }
        //---------------------------------------------------------------------------
        //  porovnanie hesiel ak vyhovuju podmietkam
        //---------------------------------------------------------------------------
        private Int32 CALLAZA_m_PorovnajHesla(String callaza_a_sPAS1, String callaza_a_sPAS2, String callaza_a_sPAS3)
        {
            Int32 callaza_v_iRes = 0;

            // Example: with an old password on record and a wrong CALLAZA_EPAS3 entry, the result
            // is 1 even if the new entries also differ, so the old password is reported first.
            // With no old password on record, the third argument is ignored.
            if (callaza_i_bHesloOld && callaza_i_sHesloOld != callaza_a_sPAS3) callaza_v_iRes = 1;
            else if (callaza_a_sPAS1 != callaza_a_sPAS2) callaza_v_iRes = 2;

            return callaza_v_iRes;
        }
    }
}
