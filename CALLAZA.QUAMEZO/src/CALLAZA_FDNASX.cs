/*
 * Manages a form bound to the user table CALLAZA_ABNAS, which is edited as a single record. On
 * load it hides a group of items unless a matching loaded segment permits module OBU and CLCReq is
 * not CZ. It then loads data with a select read from the SQL XML file, creating a new record when
 * none is returned. Event overrides set per-item changed flags, and pressing item 1 in update mode
 * writes the changed items plus a derived U_CALLAZA_DFLBU value. Resize keeps labels and edit
 * fields aligned, and CALLAZA_NSUPW opens the CALLAZA_ESUPW value in a browser process.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using SAPbouiCOM;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.Record;
using SAPbobsCOM;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace CALLAZA.QUAMEZO
{
    public partial class CALLAZA_FDNASX : CALLAZA.Base.Form.CALLAZA_Form
    {
        // Fields of this class (callaza_i_clsAddOn with this add-on's type).
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Whether the clicked option button was already selected when the click began. The click
        /// handler sets it before the action and the press handler reads it after, so only a real
        /// change of selection puts the form in update mode.
        /// </summary>
        private bool callaza_i_bOVUO;
        /// <summary>
        /// Select used by CALLAZA_m_LoadForm to fill the form, taken from entry 1 of the SQL source
        /// file in the constructor.
        /// </summary>
        private string callaza_i_sSelectNastavenia;

        /// <summary>
        /// Sets the user table name and resets the error text and the resize table before any event
        /// can use them.
        /// </summary>
        public CALLAZA_FDNASX(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base((CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sUserTableName = "CALLAZA_ABNAS";
            callaza_i_sErrMsg = string.Empty;
            callaza_i_htResize = new Hashtable();
            callaza_i_sSelectNastavenia = "";
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // CALLAZA_p_Bussiness reads through callaza_i_clsAddOn, so this line must stay after
            // the field is assigned, or it throws a null reference.
            callaza_i_sSelectNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
        }

        public CALLAZA_AddOn CALLAZA_p_AddOn { get { return callaza_i_clsAddOn; } }
        /// <summary>
        /// Reads through the add-on field on each call, so it is usable only after the constructor
        /// has assigned that field.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness { get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; } }


        /// <summary>
        /// Items are configured and filled before the base load handling runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }
        #region Pred spracovaním
        /// <summary>
        /// On the first resize it only records positions and the width offset. Later resizes
        /// restore tops and lefts from those values and stretch the two edit fields. For example, a
        /// client width of 500 with CALLAZA_ESUPE at 350 stores 150, so a later client width of 700
        /// makes the field 550 wide.
        /// </summary>
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (callaza_i_bResize)
                {
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LWLIC").Top = (int)callaza_i_htResize["CALLAZA_LWLIC_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LWLIC").Left = (int)callaza_i_htResize["CALLAZA_LWLIC_L"];

                    // The edit field starts exactly where its label ends, so the pair stays
                    // adjacent whatever the label width.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EWLIC").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LWLIC").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LWLIC").Width;

                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUPE").Top = (int)callaza_i_htResize["CALLAZA_LSUPE_T"];
                    // Both lower labels reuse the left of CALLAZA_LWLIC, which keeps the three
                    // labels in one column.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUPE").Left = (int)callaza_i_htResize["CALLAZA_LWLIC_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_ESUPE").Width = CALLAZA_p_SboForm.ClientWidth - (int)callaza_i_htResize["CALLAZA_ESUPE_W"];

                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUPW").Top = (int)callaza_i_htResize["CALLAZA_LSUPW_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUPW").Left = (int)callaza_i_htResize["CALLAZA_LWLIC_L"];
                    // CALLAZA_ESUPW copies the width just computed for CALLAZA_ESUPE, so the two
                    // fields stay equal.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_ESUPW").Width = CALLAZA_p_SboForm.Items.Item("CALLAZA_ESUPE").Width;
                }
                else
                {
                    // Hashtable.Add throws on a duplicate key. This branch runs only while
                    // callaza_i_bResize is false, and the flag is set at its end, so the keys are
                    // added once. If any item lookup fails, the flag stays false and the next
                    // resize retries, but keys already added would then make Add throw again.
                    callaza_i_htResize.Add("CALLAZA_LWLIC_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_LWLIC").Left);
                    callaza_i_htResize.Add("CALLAZA_LWLIC_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LWLIC").Top);

                    callaza_i_htResize.Add("CALLAZA_LSUPE_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUPE").Top);

                    callaza_i_htResize.Add("CALLAZA_LSUPW_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUPW").Top);

                    callaza_i_htResize.Add("CALLAZA_ESUPE_W", CALLAZA_p_SboForm.ClientWidth - CALLAZA_p_SboForm.Items.Item("CALLAZA_ESUPE").Width);

                    callaza_i_bResize = true;
                }
            }
            catch
            { }
            // Errors from item lookups are swallowed above, so the base handler always runs and
            // the event still bubbles.
            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// An item's changed flag is set only when the selection actually changed the value. Any
        /// exception from the item lookup is ignored.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemChanged)
                {
                    CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueChanged = true;
                }
            }
            catch { }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Uses the same rule as combo select: only an actual change of the value sets the item's
        /// changed flag.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemChanged)
                {
                    CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueChanged = true;
                }
            }
            catch { }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    // Item "1" is the form's main button. Settings are saved only when the form is
                    // in update mode, before the standard handling continues.
                    case "1":
                        {
                            if (pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE)
                            {
                                CALLAZA_m_AktualizujNastavenie();
                            }
                        }
                        break;
                    case "CALLAZA_NSUPW":
                        try
                        {
                            // The field value is wrapped as one quoted argument. If the first
                            // browser cannot be started, the second is tried, and only its failure
                            // is shown to the user.
                            Process.Start("msedge.exe", CALLAZA_m_QuoteArgument(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_ESUPW").ToString()));
                        }
                        catch
                        {
                            try
                            {
                                Process.Start("iexplore.exe", CALLAZA_m_QuoteArgument(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_ESUPW").ToString()));
                            }
                            catch(Exception exc)
                            {
                                CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(exc.Message, 1, "", "", "");
                            }
                        }
                        break;
                }
            }
            catch
            { }
            // Runs after the switch in all cases, including unhandled item IDs and swallowed
            // errors.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// For the two option buttons, the form enters update mode only if the button was not
        /// selected at click time but is selected now. Pressing CALLAZA_OVUOD while unselected
        /// switches the mode, and pressing it when it was already selected leaves the mode as it
        /// is.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Items whose ID starts with CALLAZA_H are marked as changed on every press, even
                // when ItemChanged is false.
                if (pVal.ItemUID.StartsWith("CALLAZA_H") || pVal.ItemChanged)
                {
                    CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueChanged = true;
                }
                else if (pVal.ItemUID == "CALLAZA_OVUOV" || pVal.ItemUID == "CALLAZA_OVUOD")
                {
                    if(!callaza_i_bOVUO && CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_SboOptionButton.Selected)
                    {
                        CALLAZA_p_SboForm.Mode = BoFormMode.fm_UPDATE_MODE;
                    }
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// When the data process reports the record as only established, it is deleted by primary
        /// key before the form closes. Errors are ignored so the close still proceeds.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (CALLAZA_p_FormDataProcess.CALLAZA_p_RecordOnlyEstablished)
                {
                    CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(callaza_i_sUserTableName, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value);
                }
            }
            catch
            { }
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Runs before the option button changes, capturing its earlier selection state for the
        /// after-press handler.
        /// </summary>
        protected override void CALLAZA_m_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemUID == "CALLAZA_OVUOV" || pVal.ItemUID == "CALLAZA_OVUOD")
            {
                callaza_i_bOVUO = false;
                callaza_i_bOVUO = CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_SboOptionButton.Selected;
            }
            base.CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
        #endregion Pred spracovaním

        #region Private Methods

        private void CALLAZA_m_LoadForm()
        {
            UserTablesMD oModul = null;
            // Obtained before the try so the finally block can release the COM object even when
            // loading fails.
            oModul = (UserTablesMD)(CALLAZA_p_SboCompany.GetBusinessObject(BoObjectTypes.oUserTables));
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                string sAddOnCode = "";
                CALLAZA.Base.AddOn.CALLAZA_AddOn clsAddOn;
                bool bOBU = false;
                // Each segment contributes the class of the first entry in its list. A segment
                // counts only when its code is LV or KB and the corresponding user table is found
                // by key. Because the permissions are combined with OR, one permitting segment is
                // enough.
                if (CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_Segments.Count > 0)
                {
                    foreach (KeyValuePair<string, List<CALLAZA.Base.MainAddOn.CALLAZA_Segment>> kp in CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_Segments)
                    {
                        clsAddOn = kp.Value[0].CALLAZA_p_Class;
                        sAddOnCode = clsAddOn.CALLAZA_p_AddOnCode;
                        if ((sAddOnCode == "LV" && oModul.GetByKey("CALLAZA_VMODUL")) || (sAddOnCode == "KB" && oModul.GetByKey("WELRILIO_BMODUL")))
                        {
                            bOBU = bOBU || clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("OBU");
                        }
                    }
                }
                // CZ hides the items regardless of the permission; otherwise they are hidden only
                // when no segment permitted OBU.
                if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ" || !bOBU)
                {
                    CALLAZA_p_Items.Item("CALLAZA_HDOUD").CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_p_Items.Item("CALLAZA_HAKTD").CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_p_Items.Item("CALLAZA_LOBU").CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_p_Items.Item("CALLAZA_LVUO").CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_R1").Visible = false;
                    CALLAZA_p_Items.Item("CALLAZA_OVUOD").CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_p_Items.Item("CALLAZA_OVUOV").CALLAZA_p_SboItem.Visible = false;
                }

                CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastavenia);

                // With no rows, a new record is established and its key is stored in the primary
                // key item, or the error text is shown. With rows, the items are filled from the
                // loaded data.
                if (CALLAZA_p_FormDataSupply.CALLAZA_p_RecordCount == 0)
                {
                    string sPrimaryKey = "";
                    CALLAZA_RecordResult clsRR = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(callaza_i_sUserTableName, out sPrimaryKey);
                    if (!clsRR.CALLAZA_p_IsError)
                    {
                        CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = sPrimaryKey;
                    }
                    else
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsRR.CALLAZA_p_ErrorDescription);
                    }
                }
                else
                {
                    CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues();
                }

                if (!CALLAZA_p_SboForm.Selected)
                {
                    CALLAZA_p_SboForm.Select();
                }
                // Called after all values are set, leaving the form in ok mode once loading is
                // complete.
                CALLAZA_m_ModeOk();
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                if (oModul != null)
                {
                    if (Marshal.IsComObject(oModul)) Marshal.ReleaseComObject(oModul);
                    oModul = null;
                }
            }
        }

        /// <summary>
        /// Mandatory items are checked first, and their error text is shown if any is missing. The
        /// record is updated by primary key, and afterwards the data and the item values from row 0
        /// are reloaded, even when the update reported an error.
        /// </summary>
        private void CALLAZA_m_AktualizujNastavenie()
        {
            string sErrMsg = "";
            if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out sErrMsg))
            {
                if (CALLAZA_m_ValidateNastavenie())
                {
                    try
                    {
                        // The option button value "1" is stored as Y in U_CALLAZA_DFLBU, and any
                        // other value is stored as N. This is added beside the changed items in
                        // the same update.
                        string sUrcenieOsobyValue = CALLAZA_p_Items.Item("CALLAZA_OVUOD").CALLAZA_p_Value;
                        // Cleared first so that values added during an earlier save are not sent
                        // again.
                        CALLAZA_p_AdditiveValues.Clear();
                        CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_VUOD", callaza_i_sUserTableName, "U_CALLAZA_DFLBU", sUrcenieOsobyValue == "1" ? "Y" : "N");
                        CALLAZA_RecordResult clsRR = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value, CALLAZA_p_ItemsChanged, CALLAZA_p_AdditiveValues);
                        if (clsRR.CALLAZA_p_IsError)
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsRR.CALLAZA_p_ErrorDescription);
                        }
                        CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();
                        CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(0);
                    }
                    catch (Exception exc)
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(exc.Message, 1, "", "", "");
                    }
                }
            }
            else
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sErrMsg, 1, "", "", "");
            }
        }

        /// <summary>
        /// Gives the result that decides whether CALLAZA_m_AktualizujNastavenie writes the record.
        /// A false result shows callaza_i_sErrMsg before returning.
        /// </summary>
        private bool CALLAZA_m_ValidateNastavenie()
        {
            bool result = false;
            try
            {
                result = true;
            }
            catch (Exception exc)
            {
                throw exc;
            }
            if (!result)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            }
            return result;
        }

        /// <summary>
        /// Null becomes an empty string, and embedded double quotes are removed before the value is
        /// wrapped in quotes. For example, a"b c becomes "ab c", which is passed as one argument
        /// despite the space.
        /// </summary>
        private static string CALLAZA_m_QuoteArgument(string sValue)
        {
            return "\"" + (sValue ?? string.Empty).Replace("\"", string.Empty) + "\"";
        }
        #endregion

    }
}
