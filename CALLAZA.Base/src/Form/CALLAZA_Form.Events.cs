/*
 * Routes the client's item, menu, form data and right-click events for one form to paired
 * overridable handlers, chosen by event type or menu id and by BeforeAction. Every dispatcher
 * first sets BubbleEvent to true and then hands the out value to the chosen handler, so whatever
 * that handler sets is what the client gets back. Item events also keep form state before their
 * handler runs. After the client acts, items held in callaza_i_clsItems are marked changed or
 * become the focused item. The menu dispatcher's return value tells whether it took the menu;
 * event types and menus without a case reach no handler.
 */
using System;
using SAPbouiCOM;

namespace CALLAZA.Base.Form
{
    /// <summary>
    /// The handlers of the client's events on the form. Each event comes twice: before the client
    /// acts (..._BeforeActionTRUE, BubbleEvent = false cancels it) and after (..._BeforeActionFALSE).
    /// The parts override the handlers they need; every handler here lets the event go on.
    /// </summary>
    public partial class CALLAZA_Form
    {
        #region Dispatch

        /// <summary>
        /// Passes an item event to the handler of its kind. After a validate or combo select that
        /// changed a value, and after a press of a check box or option button, the item is marked
        /// as changed; an item that gets the focus becomes CALLAZA_p_FocusedItem.
        /// </summary>
        internal void CALLAZA_m_ItemEventDispatch(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Starts true, so an event type with no case below lets the client go on.
            BubbleEvent = true;
            // State is kept only after the client has acted, and only for this form's own items
            // held in callaza_i_clsItems. Events with an empty ItemUID, or events of another form,
            // are skipped here but still reach the switch.
            if (!pVal.BeforeAction && pVal.ItemUID != "" && callaza_i_sboForm != null && pVal.FormUID == callaza_i_sboForm.UniqueID && callaza_i_clsItems.CALLAZA_m_Contains(pVal.ItemUID))
            {
                CALLAZA_Item callaza_l_clsItem = callaza_i_clsItems[pVal.ItemUID];
                // ColUID must be empty, so a validate or combo select inside a matrix cell does
                // not mark the matrix item; ItemChanged keeps a validate of an unchanged value
                // from marking anything.
                if ((pVal.EventType == BoEventTypes.et_VALIDATE || pVal.EventType == BoEventTypes.et_COMBO_SELECT) && pVal.ItemChanged && pVal.ColUID == "")
                {
                    callaza_l_clsItem.CALLAZA_p_ValueChanged = true;
                }
                else if (pVal.EventType == BoEventTypes.et_ITEM_PRESSED && (callaza_l_clsItem.CALLAZA_p_SboCheckBox != null || callaza_l_clsItem.CALLAZA_p_SboOptionButton != null))
                {
                    // A check box or option button changes its value on a press without a
                    // validate, so the press itself marks it; a press on any other item does not.
                    callaza_l_clsItem.CALLAZA_p_ValueChanged = true;
                }
                else if (pVal.EventType == BoEventTypes.et_GOT_FOCUS)
                {
                    // Only the after-action focus event updates CALLAZA_p_FocusedItem, and an item
                    // of another form never becomes it.
                    CALLAZA_p_FocusedItem = callaza_l_clsItem;
                }
            }
            // The switch runs for every event, before or after, whether or not the block above
            // matched; each case chooses the before or the after handler from BeforeAction.
            switch (pVal.EventType)
            {
                case BoEventTypes.et_ITEM_PRESSED:
                    if (pVal.BeforeAction) CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent); else CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    break;
                case BoEventTypes.et_KEY_DOWN:
                    if (pVal.BeforeAction) CALLAZA_m_KEY_DOWN_BeforeActionTRUE(ref pVal, out BubbleEvent); else CALLAZA_m_KEY_DOWN_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    break;
                case BoEventTypes.et_GOT_FOCUS:
                    if (pVal.BeforeAction) CALLAZA_m_GOT_FOCUS_BeforeActionTRUE(ref pVal, out BubbleEvent); else CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    break;
                case BoEventTypes.et_LOST_FOCUS:
                    if (pVal.BeforeAction) CALLAZA_m_LOST_FOCUS_BeforeActionTRUE(ref pVal, out BubbleEvent); else CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    break;
                case BoEventTypes.et_COMBO_SELECT:
                    if (pVal.BeforeAction) CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref pVal, out BubbleEvent); else CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    break;
                case BoEventTypes.et_CLICK:
                    if (pVal.BeforeAction) CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent); else CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    break;
                case BoEventTypes.et_DOUBLE_CLICK:
                    if (pVal.BeforeAction) CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent); else CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    break;
                case BoEventTypes.et_MATRIX_LINK_PRESSED:
                    if (pVal.BeforeAction) CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent); else CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    break;
                case BoEventTypes.et_VALIDATE:
                    if (pVal.BeforeAction) CALLAZA_m_VALIDATE_BeforeActionTRUE(ref pVal, out BubbleEvent); else CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    break;
                // Matrix loads and form-level events also arrive as item events and are dispatched
                // here the same way.
                case BoEventTypes.et_MATRIX_LOAD:
                    if (pVal.BeforeAction) CALLAZA_m_MATRIX_LOAD_BeforeActionTRUE(ref pVal, out BubbleEvent); else CALLAZA_m_MATRIX_LOAD_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    break;
                case BoEventTypes.et_FORM_LOAD:
                    if (pVal.BeforeAction) CALLAZA_m_FORM_LOAD_BeforeActionTRUE(ref pVal, out BubbleEvent); else CALLAZA_m_FORM_LOAD_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    break;
                case BoEventTypes.et_FORM_UNLOAD:
                    if (pVal.BeforeAction) CALLAZA_m_FORM_UNLOAD_BeforeActionTRUE(ref pVal, out BubbleEvent); else CALLAZA_m_FORM_UNLOAD_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    break;
                case BoEventTypes.et_FORM_ACTIVATE:
                    if (pVal.BeforeAction) CALLAZA_m_FORM_ACTIVATE_BeforeActionTRUE(ref pVal, out BubbleEvent); else CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    break;
                case BoEventTypes.et_FORM_DEACTIVATE:
                    if (pVal.BeforeAction) CALLAZA_m_FORM_DEACTIVATE_BeforeActionTRUE(ref pVal, out BubbleEvent); else CALLAZA_m_FORM_DEACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    break;
                case BoEventTypes.et_FORM_CLOSE:
                    if (pVal.BeforeAction) CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent); else CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    break;
                case BoEventTypes.et_FORM_RESIZE:
                    if (pVal.BeforeAction) CALLAZA_m_FORM_RESIZE_BeforeActionTRUE(ref pVal, out BubbleEvent); else CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    break;
                case BoEventTypes.et_FORM_KEY_DOWN:
                    if (pVal.BeforeAction) CALLAZA_m_FORM_KEY_DOWN_BeforeActionTRUE(ref pVal, out BubbleEvent); else CALLAZA_m_FORM_KEY_DOWN_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    break;
                // Lists tied to items or columns by CALLAZA_m_SetCFL_Item and
                // CALLAZA_m_SetCFL_Column raise this event.
                case BoEventTypes.et_CHOOSE_FROM_LIST:
                    if (pVal.BeforeAction) CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionTRUE(ref pVal, out BubbleEvent); else CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    break;
                case BoEventTypes.et_MENU_CLICK:
                    if (pVal.BeforeAction) CALLAZA_m_MENU_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent); else CALLAZA_m_MENU_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    break;
                case BoEventTypes.et_GRID_SORT:
                    if (pVal.BeforeAction) CALLAZA_m_GRID_SORT_BeforeActionTRUE(ref pVal, out BubbleEvent); else CALLAZA_m_GRID_SORT_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    break;
                // Picker click is the last case; any other event type falls through with
                // BubbleEvent still true.
                case BoEventTypes.et_PICKER_CLICKED:
                    if (pVal.BeforeAction) CALLAZA_m_PICKER_CLICKED_BeforeActionTRUE(ref pVal, out BubbleEvent); else CALLAZA_m_PICKER_CLICKED_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    break;
            }
        }

        /// <summary>
        /// Passes a menu event of the client's record and row menus to the form's handler; false
        /// when the menu is not one of them. The form's own context menu entries CALLAZA_1292,
        /// CALLAZA_1293 and CALLAZA_1294 go to the handlers of the row menus 1292, 1293 and 1294.
        /// </summary>
        internal bool CALLAZA_m_MenuEventDispatch(SAPbouiCOM.Form callaza_a_sboForm, ref MenuEvent pVal, out bool BubbleEvent)
        {
            // Starts true, so a menu without a case returns false with the event left to go on.
            BubbleEvent = true;
            // Record menus reach handlers that get only the event; row, sort and close menus also
            // get the form, by ref.
            switch (pVal.MenuUID)
            {
                case "1281":
                    if (pVal.BeforeAction) CALLAZA_m_RecordFind_BeforeActionTRUE(ref pVal, out BubbleEvent); else CALLAZA_m_RecordFind_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    return true;
                case "1282":
                    if (pVal.BeforeAction) CALLAZA_m_RecordAdd_BeforeActionTRUE(ref pVal, out BubbleEvent); else CALLAZA_m_RecordAdd_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    return true;
                case "1290":
                    if (pVal.BeforeAction) CALLAZA_m_RecordFirst_BeforeActionTRUE(ref pVal, out BubbleEvent); else CALLAZA_m_RecordFirst_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    return true;
                case "1289":
                    if (pVal.BeforeAction) CALLAZA_m_RecordPrevious_BeforeActionTRUE(ref pVal, out BubbleEvent); else CALLAZA_m_RecordPrevious_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    return true;
                case "1288":
                    if (pVal.BeforeAction) CALLAZA_m_RecordNext_BeforeActionTRUE(ref pVal, out BubbleEvent); else CALLAZA_m_RecordNext_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    return true;
                case "1291":
                    if (pVal.BeforeAction) CALLAZA_m_RecordLast_BeforeActionTRUE(ref pVal, out BubbleEvent); else CALLAZA_m_RecordLast_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    return true;
                // Each row menu id shares its case with the form's own context entry of the same
                // number, so one override serves both the client's menu and the entry.
                case "1292":
                case "CALLAZA_1292":
                    if (pVal.BeforeAction) CALLAZA_m_RowAdd_BeforeActionTRUE(ref callaza_a_sboForm, ref pVal, out BubbleEvent); else CALLAZA_m_RowAdd_BeforeActionFALSE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
                    return true;
                case "1293":
                case "CALLAZA_1293":
                    if (pVal.BeforeAction) CALLAZA_m_RowDelete_BeforeActionTRUE(ref callaza_a_sboForm, ref pVal, out BubbleEvent); else CALLAZA_m_RowDelete_BeforeActionFALSE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
                    return true;
                case "1294":
                case "CALLAZA_1294":
                    if (pVal.BeforeAction) CALLAZA_m_RowDuplicate_BeforeActionTRUE(ref callaza_a_sboForm, ref pVal, out BubbleEvent); else CALLAZA_m_RowDuplicate_BeforeActionFALSE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
                    return true;
                // Copy from cell below, sort table and close have no form-own entry; only the
                // client's id reaches them.
                case "1296":
                    if (pVal.BeforeAction) CALLAZA_m_CopyFromCellBelow_BeforeActionTRUE(ref callaza_a_sboForm, ref pVal, out BubbleEvent); else CALLAZA_m_CopyFromCellBelow_BeforeActionFALSE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
                    return true;
                case "4869":
                    if (pVal.BeforeAction) CALLAZA_m_SortTable_BeforeActionTRUE(ref callaza_a_sboForm, ref pVal, out BubbleEvent); else CALLAZA_m_SortTable_BeforeActionFALSE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
                    return true;
                case "1286":
                    if (pVal.BeforeAction) CALLAZA_m_Close_BeforeActionTRUE(ref callaza_a_sboForm, ref pVal, out BubbleEvent); else CALLAZA_m_Close_BeforeActionFALSE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
                    return true;
            }
            // False means no case took the menu; BubbleEvent stays true.
            return false;
        }

        /// <summary>
        /// Passes the add, update, delete and load data events of the form's record to their before
        /// and after handlers; other data event types reach none and keep BubbleEvent true.
        /// </summary>
        internal void CALLAZA_m_FormDataEventDispatch(ref BusinessObjectInfo BusinessObjectInfo, out bool BubbleEvent)
        {
            BubbleEvent = true;
            // Clearing BubbleEvent in a before handler here stops the add, update or delete the
            // client was about to make.
            switch (BusinessObjectInfo.EventType)
            {
                case BoEventTypes.et_FORM_DATA_ADD:
                    if (BusinessObjectInfo.BeforeAction) CALLAZA_m_FORM_DATA_ADD_BeforeActionTRUE(ref BusinessObjectInfo, out BubbleEvent); else CALLAZA_m_FORM_DATA_ADD_BeforeActionFALSE(ref BusinessObjectInfo, out BubbleEvent);
                    break;
                case BoEventTypes.et_FORM_DATA_UPDATE:
                    if (BusinessObjectInfo.BeforeAction) CALLAZA_m_FORM_DATA_UPDATE_BeforeActionTRUE(ref BusinessObjectInfo, out BubbleEvent); else CALLAZA_m_FORM_DATA_UPDATE_BeforeActionFALSE(ref BusinessObjectInfo, out BubbleEvent);
                    break;
                case BoEventTypes.et_FORM_DATA_DELETE:
                    if (BusinessObjectInfo.BeforeAction) CALLAZA_m_FORM_DATA_DELETE_BeforeActionTRUE(ref BusinessObjectInfo, out BubbleEvent); else CALLAZA_m_FORM_DATA_DELETE_BeforeActionFALSE(ref BusinessObjectInfo, out BubbleEvent);
                    break;
                case BoEventTypes.et_FORM_DATA_LOAD:
                    if (BusinessObjectInfo.BeforeAction) CALLAZA_m_FORM_DATA_LOAD_BeforeActionTRUE(ref BusinessObjectInfo, out BubbleEvent); else CALLAZA_m_FORM_DATA_LOAD_BeforeActionFALSE(ref BusinessObjectInfo, out BubbleEvent);
                    break;
            }
        }

        /// <summary>
        /// Right clicks have no kinds to choose from: every one goes to the same pair of handlers,
        /// picked only by BeforeAction.
        /// </summary>
        internal void CALLAZA_m_RightClickEventDispatch(ref ContextMenuInfo ContextMenuInfo, out bool BubbleEvent)
        {
            BubbleEvent = true;
            // The entries CALLAZA_1292 to CALLAZA_1294 are routed to the row handlers by
            // CALLAZA_m_MenuEventDispatch; nothing in this file adds them to a menu.
            if (ContextMenuInfo.BeforeAction) CALLAZA_m_RIGHT_CLICK_BeforeActionTRUE(ref ContextMenuInfo, out BubbleEvent); else CALLAZA_m_RIGHT_CLICK_BeforeActionFALSE(ref ContextMenuInfo, out BubbleEvent);
        }

        #endregion

        #region Item events

        /// <summary>
        /// An override must assign the out BubbleEvent on every path; it need not call the base
        /// version, which only sets it to true.
        /// </summary>
        protected virtual void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        /// <summary>
        /// Key presses aimed at an item; the form-wide key event FORM_KEY_DOWN has its own pair
        /// further down.
        /// </summary>
        protected virtual void CALLAZA_m_KEY_DOWN_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_KEY_DOWN_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        /// <summary>
        /// The dispatcher sets CALLAZA_p_FocusedItem before calling these, so an after-action
        /// override already sees the new item.
        /// </summary>
        protected virtual void CALLAZA_m_GOT_FOCUS_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_LOST_FOCUS_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        /// <summary>
        /// When the after-action combo handler runs, a changed value outside a matrix has already
        /// set the item's CALLAZA_p_ValueChanged.
        /// </summary>
        protected virtual void CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        /// <summary>
        /// Click and double-click get no state updates from the dispatcher; only their handlers see
        /// them.
        /// </summary>
        protected virtual void CALLAZA_m_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        /// <summary>
        /// Link presses inside a matrix come here, apart from the plain item press handlers.
        /// </summary>
        protected virtual void CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        /// <summary>
        /// The after-action validate handler runs once the item has been marked changed, if
        /// ItemChanged was set and no column was involved.
        /// </summary>
        protected virtual void CALLAZA_m_VALIDATE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_MATRIX_LOAD_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_MATRIX_LOAD_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        /// <summary>
        /// Load and unload of the form pass through the item event path with the same before and
        /// after split.
        /// </summary>
        protected virtual void CALLAZA_m_FORM_LOAD_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_FORM_LOAD_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_FORM_UNLOAD_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_FORM_UNLOAD_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        /// <summary>
        /// Activation and deactivation each have a before and an after handler like every other
        /// event type.
        /// </summary>
        protected virtual void CALLAZA_m_FORM_ACTIVATE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_FORM_DEACTIVATE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_FORM_DEACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        /// <summary>
        /// A FORM_CLOSE event arrives here; the close menu 1286 has its own pair among the menu
        /// handlers.
        /// </summary>
        protected virtual void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_FORM_RESIZE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        /// <summary>
        /// FORM_KEY_DOWN is a separate event type from KEY_DOWN and never reaches the item key
        /// handlers.
        /// </summary>
        protected virtual void CALLAZA_m_FORM_KEY_DOWN_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_FORM_KEY_DOWN_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        /// <summary>
        /// Choose-from-list events arrive as item events, so the item's state keeping above runs
        /// first for them as well.
        /// </summary>
        protected virtual void CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        /// <summary>
        /// MENU_CLICK as an item event is a separate event type; the record and row menus come
        /// through CALLAZA_m_MenuEventDispatch instead.
        /// </summary>
        protected virtual void CALLAZA_m_MENU_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_MENU_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        /// <summary>
        /// Sorting a grid and clicking a picker each have a before and an after pair like the other
        /// item events.
        /// </summary>
        protected virtual void CALLAZA_m_GRID_SORT_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_GRID_SORT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_PICKER_CLICKED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_PICKER_CLICKED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }

        #endregion

        #region Form data events

        /// <summary>
        /// Data handlers get the BusinessObjectInfo by ref; with a pair per action, a part can
        /// check before an add and react after it.
        /// </summary>
        protected virtual void CALLAZA_m_FORM_DATA_ADD_BeforeActionTRUE(ref BusinessObjectInfo BusinessObjectInfo, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_FORM_DATA_ADD_BeforeActionFALSE(ref BusinessObjectInfo BusinessObjectInfo, out bool BubbleEvent) { BubbleEvent = true; }
        /// <summary>
        /// Update and delete follow the same pattern as add.
        /// </summary>
        protected virtual void CALLAZA_m_FORM_DATA_UPDATE_BeforeActionTRUE(ref BusinessObjectInfo BusinessObjectInfo, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_FORM_DATA_UPDATE_BeforeActionFALSE(ref BusinessObjectInfo BusinessObjectInfo, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_FORM_DATA_DELETE_BeforeActionTRUE(ref BusinessObjectInfo BusinessObjectInfo, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_FORM_DATA_DELETE_BeforeActionFALSE(ref BusinessObjectInfo BusinessObjectInfo, out bool BubbleEvent) { BubbleEvent = true; }
        /// <summary>
        /// Load is the fourth and last data event type dispatched; any other data event type
        /// reaches no handler.
        /// </summary>
        protected virtual void CALLAZA_m_FORM_DATA_LOAD_BeforeActionTRUE(ref BusinessObjectInfo BusinessObjectInfo, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_FORM_DATA_LOAD_BeforeActionFALSE(ref BusinessObjectInfo BusinessObjectInfo, out bool BubbleEvent) { BubbleEvent = true; }

        #endregion

        #region Right click

        /// <summary>
        /// One pair serves every right click on the form, so an override tells items apart by the
        /// ContextMenuInfo it gets.
        /// </summary>
        protected virtual void CALLAZA_m_RIGHT_CLICK_BeforeActionTRUE(ref ContextMenuInfo ContextMenuInfo, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_RIGHT_CLICK_BeforeActionFALSE(ref ContextMenuInfo ContextMenuInfo, out bool BubbleEvent) { BubbleEvent = true; }

        #endregion

        #region Menu events (record menus: find 1281, add 1282, first 1290, previous 1289, next 1288, last 1291; row menus: add 1292, delete 1293, duplicate 1294, copy from cell below 1296, close 1286, sort table 4869)

        /// <summary>
        /// Record menu handlers get only the MenuEvent and must reach the form another way, unlike
        /// the row handlers below, which are given it.
        /// </summary>
        protected virtual void CALLAZA_m_RecordFind_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_RecordFind_BeforeActionFALSE(ref MenuEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_RecordAdd_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_RecordAdd_BeforeActionFALSE(ref MenuEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        /// <summary>
        /// The four browsing menus (first 1290, previous 1289, next 1288, last 1291) each have
        /// their own pair.
        /// </summary>
        protected virtual void CALLAZA_m_RecordFirst_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_RecordFirst_BeforeActionFALSE(ref MenuEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_RecordPrevious_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_RecordPrevious_BeforeActionFALSE(ref MenuEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_RecordNext_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_RecordNext_BeforeActionFALSE(ref MenuEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_RecordLast_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_RecordLast_BeforeActionFALSE(ref MenuEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        /// <summary>
        /// The form comes by ref as the caller passed it to CALLAZA_m_MenuEventDispatch; an
        /// override that assigns a new form to it also changes the caller's variable.
        /// </summary>
        protected virtual void CALLAZA_m_RowAdd_BeforeActionTRUE(ref SAPbouiCOM.Form callaza_a_sboForm, ref MenuEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_RowAdd_BeforeActionFALSE(ref SAPbouiCOM.Form callaza_a_sboForm, ref MenuEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        /// <summary>
        /// The client's delete 1293 and the form's CALLAZA_1293 entry share this pair.
        /// </summary>
        protected virtual void CALLAZA_m_RowDelete_BeforeActionTRUE(ref SAPbouiCOM.Form callaza_a_sboForm, ref MenuEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_RowDelete_BeforeActionFALSE(ref SAPbouiCOM.Form callaza_a_sboForm, ref MenuEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        /// <summary>
        /// The client's duplicate 1294 and the form's CALLAZA_1294 entry share this pair.
        /// </summary>
        protected virtual void CALLAZA_m_RowDuplicate_BeforeActionTRUE(ref SAPbouiCOM.Form callaza_a_sboForm, ref MenuEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_RowDuplicate_BeforeActionFALSE(ref SAPbouiCOM.Form callaza_a_sboForm, ref MenuEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        /// <summary>
        /// This pair is reached only through the client's own menu id 1296.
        /// </summary>
        protected virtual void CALLAZA_m_CopyFromCellBelow_BeforeActionTRUE(ref SAPbouiCOM.Form callaza_a_sboForm, ref MenuEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_CopyFromCellBelow_BeforeActionFALSE(ref SAPbouiCOM.Form callaza_a_sboForm, ref MenuEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        /// <summary>
        /// Closing through menu 1286 comes here, apart from the FORM_CLOSE item event handlers
        /// above.
        /// </summary>
        protected virtual void CALLAZA_m_Close_BeforeActionTRUE(ref SAPbouiCOM.Form callaza_a_sboForm, ref MenuEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_Close_BeforeActionFALSE(ref SAPbouiCOM.Form callaza_a_sboForm, ref MenuEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        /// <summary>
        /// Sorting the table, menu 4869, is the last menu with handlers; any other menu makes the
        /// dispatcher return false.
        /// </summary>
        protected virtual void CALLAZA_m_SortTable_BeforeActionTRUE(ref SAPbouiCOM.Form callaza_a_sboForm, ref MenuEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_SortTable_BeforeActionFALSE(ref SAPbouiCOM.Form callaza_a_sboForm, ref MenuEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }

        #endregion
    }
}
