// Stands in for the ERP client's UI API: the event objects and the handler types of Application.
namespace SAPbouiCOM
{
    public delegate void _IApplicationEvents_ItemEventEventHandler(string FormUID, ref ItemEvent pVal, out bool BubbleEvent);
    public delegate void _IApplicationEvents_MenuEventEventHandler(ref MenuEvent pVal, out bool BubbleEvent);
    public delegate void _IApplicationEvents_AppEventEventHandler(BoAppEventTypes EventType);
    public delegate void _IApplicationEvents_FormDataEventEventHandler(ref BusinessObjectInfo BusinessObjectInfo, out bool BubbleEvent);
    public delegate void _IApplicationEvents_RightClickEventEventHandler(ref ContextMenuInfo eventInfo, out bool BubbleEvent);
    public delegate void _IApplicationEvents_StatusBarEventEventHandler(string Text, BoStatusBarMessageType messageType);
    public delegate void _IApplicationEvents_PrintEventEventHandler(ref PrintEventInfo eventInfo, out bool BubbleEvent);
    public delegate void _IApplicationEvents_LayoutKeyEventEventHandler(ref LayoutKeyInfo eventInfo, out bool BubbleEvent);

    public interface IChooseFromListEvent
    {
        string FormUID { get; }
        string ItemUID { get; }
        string ColUID { get; }
        string ChooseFromListUID { get; }
        DataTable SelectedObjects { get; }
    }

    /// <summary>An item event; a choose-from-list event is an item event with the chosen rows.</summary>
    public class ItemEvent : IChooseFromListEvent
    {
        /// <summary>
        /// Every property here can be set, so a handler may change the event it receives; the
        /// client's event objects are read-only.
        /// </summary>
        public string FormUID { get; set; } = "";
        public string FormTypeEx { get; set; } = "";
        public int FormType { get { int i; int.TryParse(FormTypeEx, out i); return i; } }
        public int FormTypeCount { get; set; }
        public int FormMode { get; set; }
        public string ItemUID { get; set; } = "";
        public string ColUID { get; set; } = "";
        public int Row { get; set; } = -1;
        public BoEventTypes EventType { get; set; }
        public bool BeforeAction { get; set; }
        public bool ActionSuccess { get; set; }
        public bool Action_Success { get { return ActionSuccess; } }
        public bool InnerEvent { get; set; }
        public bool ItemChanged { get; set; }
        public int CharPressed { get; set; }
        public BoModifiersEnum Modifiers { get; set; }
        public bool PopUpIndicator { get; set; }
        public string ChooseFromListUID { get; set; } = "";
        public DataTable SelectedObjects { get; set; }
    }

    public class ChooseFromListEvent : ItemEvent { }

    public class MenuEvent
    {
        public string MenuUID { get; set; } = "";
        public bool BeforeAction { get; set; }
        public bool InnerEvent { get; set; }
    }

    public class BusinessObjectInfo
    {
        public string FormUID { get; set; } = "";
        public string FormTypeEx { get; set; } = "";
        public BoEventTypes EventType { get; set; }
        public bool BeforeAction { get; set; }
        public bool ActionSuccess { get; set; }
        public string Type { get; set; } = "";
        /// <summary>The key of the record, as the client's XML: &lt;Key&gt;&lt;Name&gt;value&lt;/Name&gt;&lt;/Key&gt;.</summary>
        public string ObjectKey { get; set; } = "";
    }

    public class ContextMenuInfo
    {
        public string FormUID { get; set; } = "";
        public string ItemUID { get; set; } = "";
        public string ColUID { get; set; } = "";
        public int Row { get; set; } = -1;
        public BoEventTypes EventType { get; set; } = BoEventTypes.et_RIGHT_CLICK;
        public bool BeforeAction { get; set; }
        public bool ActionSuccess { get; set; }
    }

    public class PrintEventInfo
    {
        public string FormUID { get; set; } = "";
        public BoEventTypes EventType { get; set; } = BoEventTypes.et_PRINT;
        public bool BeforeAction { get; set; }
        public bool WithPrinterPreferences { get; set; }
    }

    public class LayoutKeyInfo
    {
        public string FormUID { get; set; } = "";
        public string ReportTypeCode { get; set; } = "";
        public string LayoutKey { get; set; } = "";
        public bool BeforeAction { get; set; }
    }
}
