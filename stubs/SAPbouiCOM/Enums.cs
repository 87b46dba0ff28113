// Stands in for the ERP client's UI API: the enumerations the add-ons use.
namespace SAPbouiCOM
{
    public enum BoMessageTime { bmt_Short, bmt_Medium, bmt_Long }

    public enum BoStatusBarMessageType { smt_None, smt_Warning, smt_Error, smt_Success }

    /// <summary>
    /// The client's view and print modes (4 and 5) have no member here.
    /// </summary>
    public enum BoFormMode { fm_FIND_MODE = 0, fm_OK_MODE = 1, fm_UPDATE_MODE = 2, fm_ADD_MODE = 3 }

    public enum BoMenuType { mt_STRING = 1, mt_POPUP = 2, mt_SEPERATOR = 3 }

    // The numbers are the item types of the form XML.
    public enum BoFormItemTypes
    {
        it_BUTTON = 4, it_STATIC = 8, it_EDIT = 16, it_FOLDER = 99, it_RECTANGLE = 100, it_PANE_COMBO_BOX = 104,
        it_COMBO_BOX = 113, it_LINKED_BUTTON = 116, it_PICTURE = 117, it_EXTEDIT = 118, it_CHECK_BOX = 121,
        it_OPTION_BUTTON = 122, it_MATRIX = 127, it_GRID = 128
    }

    public enum BoFieldsType { ft_NotDefined, ft_AlphaNumeric, ft_Text, ft_Date, ft_Integer, ft_ShortNumber, ft_Float, ft_LongText }

    // The numbers are the user data source types of the form XML (9 = short text).
    public enum BoDataType
    {
        dt_SHORT_NUMBER = 1, dt_LONG_NUMBER = 2, dt_DATE = 3, dt_PRICE = 4, dt_QUANTITY = 5, dt_PERCENT = 6, dt_SUM = 7,
        dt_RATE = 8, dt_SHORT_TEXT = 9, dt_LONG_TEXT = 10, dt_MEASURE = 11
    }

    /// <summary>
    /// Members after et_DATASOURCE_LOAD count on from 13 here, but the client numbers them
    /// otherwise (et_FORM_LOAD is 16 there). Numbers cast to or from this type therefore differ
    /// from the client's.
    /// </summary>
    public enum BoEventTypes
    {
        et_ITEM_PRESSED = 1, et_KEY_DOWN, et_GOT_FOCUS, et_LOST_FOCUS, et_COMBO_SELECT, et_CLICK, et_DOUBLE_CLICK,
        et_MATRIX_LINK_PRESSED, et_MATRIX_COLLAPSE_PRESSED, et_VALIDATE, et_MATRIX_LOAD, et_DATASOURCE_LOAD,
        et_FORM_LOAD, et_FORM_UNLOAD, et_FORM_ACTIVATE, et_FORM_DEACTIVATE, et_FORM_CLOSE, et_FORM_RESIZE,
        et_FORM_KEY_DOWN, et_PRINT, et_PRINT_DATA, et_CHOOSE_FROM_LIST, et_RIGHT_CLICK, et_MENU_CLICK,
        et_FORM_DATA_ADD, et_FORM_DATA_UPDATE, et_FORM_DATA_DELETE, et_FORM_DATA_LOAD, et_PICKER_CLICKED,
        et_GRID_SORT, et_ALL_EVENTS = -1
    }

    public enum BoAppEventTypes { aet_ShutDown = 1, aet_CompanyChanged, aet_LanguageChanged, aet_ServerTerminition, aet_FontChanged }

    public enum BoModifiersEnum { mt_None = 0, mt_SHIFT = 1, mt_CTRL = 2, mt_ALT = 4 }

    public enum BoCellClickType { ct_Regular, ct_Double, ct_Linked, ct_Left, ct_Collapsed }

    public enum BoSearchKey { psk_Index, psk_ByValue, psk_ByDescription, psk_ByIndex = psk_Index }

    public enum BoConditionOperation { co_NONE, co_EQUAL, co_GRATER_THAN, co_LESS_THAN, co_GRATER_EQUAL, co_LESS_EQUAL, co_NOT_EQUAL, co_CONTAIN, co_NOT_CONTAIN, co_START, co_END, co_BETWEEN, co_NOT_BETWEEN, co_IS_NULL, co_NOT_NULL }

    public enum BoConditionRelationship { cr_NONE, cr_AND, cr_OR }

    public enum BoLinkedObject
    {
        lf_None = -1, lf_GLAccounts = 1, lf_BusinessPartner = 2, lf_Invoice = 13, lf_InvoiceCreditMemo = 14,
        lf_Receipt = 24, lf_JournalPosting = 30, lf_PurchaseInvoice = 18, lf_PurchaseInvoiceCreditMemo = 19,
        lf_GoodsReceiptPO = 20, lf_Quotation = 23, lf_Drafts = 112, lf_CorrectionInvoice = 165
    }

    public enum BoGridColumnType { gct_EditText, gct_ComboBox, gct_CheckBox, gct_Picture }

    public enum BoGridSortType { gst_Ascending, gst_Descending }

    public enum BoSeparateLineType { slt_Top, slt_Bottom, ssl_MediumDotted }

    public enum BoFormStateEnum { fs_Restore, fs_Maximized, fs_Minimized }

    public enum BoMatrixSelect { ms_None, ms_Single, ms_Auto }

    public enum BoExpandType { et_ValueOnly, et_DescriptionOnly, et_Both }

    public enum BoSeriesMode { sf_View, sf_Add }

    public enum BoOrderType { ot_SelectionOrder, ot_RowOrder }

    public enum BoCreatableObjectType { cot_FormCreationParams, cot_MenuCreationParams, cot_ChooseFromListCreationParams }

    public enum BoLanguages { ln_English = 3, ln_Czech = 26, ln_Slovak = 27 }
}
