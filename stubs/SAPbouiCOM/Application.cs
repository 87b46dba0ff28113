// Stands in for the ERP client's UI API: the client application with its forms, menus, status bar,
// message boxes and events. Message boxes and the status bar print to standard output.
using System;
using System.Collections.Generic;
using System.IO;

namespace SAPbouiCOM
{
    public class Application
    {
        public event _IApplicationEvents_ItemEventEventHandler ItemEvent;
        public event _IApplicationEvents_MenuEventEventHandler MenuEvent;
        public event _IApplicationEvents_AppEventEventHandler AppEvent;
        public event _IApplicationEvents_FormDataEventEventHandler FormDataEvent;
        public event _IApplicationEvents_RightClickEventEventHandler RightClickEvent;
        public event _IApplicationEvents_StatusBarEventEventHandler StatusBarEvent;
        public event _IApplicationEvents_PrintEventEventHandler PrintEvent;
        public event _IApplicationEvents_LayoutKeyEventEventHandler LayoutKeyEvent;

        /// <summary>Where message boxes and the status bar write (standard output unless the host changes it).</summary>
        public static TextWriter Out = Console.Out;

        // The buttons the host was told to answer to the next message boxes.
        internal readonly Queue<int> Answers = new Queue<int>();
        internal readonly Dictionary<string, MenuItem> AllMenus = new Dictionary<string, MenuItem>();

        public Application()
        {
            Company = new Company();
            StatusBar = new StatusBar(this);
            Forms = new Forms(this);
            Menus = new Menus(this, null);
            Desktop = new Desktop();
            // The client's own menus that the add-ons hang their menus on or call.
            Menus.Add("43520", "Modules", BoMenuType.mt_POPUP, -1);
            Menus.Add("51200", "User-Defined Windows", BoMenuType.mt_POPUP, -1);
            Menus.Add("1280", "Context Menu", BoMenuType.mt_POPUP, -1);
            string[] commands = { "1281", "Find", "1282", "Add", "1283", "Remove", "1284", "Cancel", "1286", "Close", "1288", "Next Record",
                "1289", "Previous Record", "1290", "First Record", "1291", "Last Record", "1292", "Add Row", "1293", "Delete Row", "519", "Print Preview", "520", "Print" };
            for (int i = 0; i < commands.Length; i += 2) Menus.Add(commands[i], commands[i + 1], BoMenuType.mt_STRING, -1);
        }

        public Company Company { get; private set; }
        public StatusBar StatusBar { get; private set; }
        public Forms Forms { get; private set; }
        public Menus Menus { get; private set; }
        public Desktop Desktop { get; private set; }
        public BoLanguages Language { get; set; } = BoLanguages.ln_English;
        public bool MetadataAutoRefresh { get; set; } = true;

        /// <summary>
        /// The real client shows a modal box and returns the button the user clicks; here nothing
        /// waits. The answer comes from the front of Answers, or is 1 when the queue is empty,
        /// whatever DefaultBtn says. The text and captions only go to Out.
        /// </summary>
        public int MessageBox(string Text, int DefaultBtn = 1, string Btn1Caption = "Ok", string Btn2Caption = "", string Btn3Caption = "")
        {
            int answer = Answers.Count > 0 ? Answers.Dequeue() : 1;
            string buttons = string.Join("|", new[] { Btn1Caption, Btn2Caption, Btn3Caption }).TrimEnd('|');
            Out.WriteLine("[message] " + Text + (buttons != "" ? " [" + buttons + "] -> " + answer : ""));
            return answer;
        }

        public void SetStatusBarMessage(string Text, BoMessageTime Seconds = BoMessageTime.bmt_Medium, bool IsError = true)
        {
            StatusBar.SetText(Text, Seconds, IsError ? BoStatusBarMessageType.smt_Error : BoStatusBarMessageType.smt_Warning);
        }

        /// <summary>Runs the menu's action: MenuEvent before, the client's own action, MenuEvent after.</summary>
        public void ActivateMenuItem(string MenuUID)
        {
            var pVal = new MenuEvent { MenuUID = MenuUID, BeforeAction = true };
            if (!RaiseMenu(pVal)) return;
            Form form = Forms.ActiveForm;
            if (form != null) form.MenuAction(MenuUID);
            RaiseMenu(new MenuEvent { MenuUID = MenuUID, BeforeAction = false });
        }

        /// <summary>Keys sent to the active item (a matrix: its focused cell): text is typed into it, {TAB} leaves it (validate).</summary>
        public void SendKeys(string Keys)
        {
            // The real client sends the keys to its window as keystrokes. Here only two kinds take
            // effect: plain text replaces the focused EditText's String, and {TAB} or ^{TAB} runs
            // the item's validation. Other braced or ^ codes do nothing, as do keys with no active
            // form or item, or a matrix focus outside its rows or columns.
            Form form = Forms.ActiveForm;
            if (form == null || string.IsNullOrEmpty(form.ActiveItem) || !form.Items.Exists(form.ActiveItem)) return;
            Item item = form.Items.Item(form.ActiveItem);
            var m = item.Obj as Matrix;
            CellPosition at = m != null ? m.GetCellFocus() : null;
            if (m != null && (at.rowIndex < 1 || at.rowIndex > m.RowCount || at.ColumnIndex < 0 || at.ColumnIndex >= m.Columns.Count)) return;
            Column col = m != null ? m.Columns.List[at.ColumnIndex] : null;
            object target = m != null ? col.Cells.Item(at.rowIndex).Obj : item.Obj;
            if (Keys == "{TAB}" || Keys == "^{TAB}") item.UserValidate(col != null ? col.UniqueID : "", col != null ? at.rowIndex : -1);
            else if (!Keys.StartsWith("{") && !Keys.StartsWith("^") && target is EditText) ((EditText)target).String = Keys;
        }

        public object CreateObject(BoCreatableObjectType Object)
        {
            switch (Object)
            {
                case BoCreatableObjectType.cot_FormCreationParams: return new FormCreationParams();
                case BoCreatableObjectType.cot_MenuCreationParams: return new MenuCreationParams();
                // Any type other than the two named gives ChooseFromListCreationParams, where the
                // real client creates the type asked for.
                default: return new ChooseFromListCreationParams();
            }
        }

        /// <summary>Performs the actions of a form batch XML (adds the forms it describes).</summary>
        public void LoadBatchActions(ref string XmlStr)
        {
            FormXml.Load(this, XmlStr, null);
        }

        /// <summary>
        /// Always the same no-error result, whatever LoadBatchActions did, unlike the real client,
        /// which reports on the last batch.
        /// </summary>
        public string GetLastBatchResults() { return "<result errors=\"0\"/>"; }

        #region Raising events (every registered handler gets the event; one BubbleEvent=false cancels)

        internal bool RaiseItem(ItemEvent pVal)
        {
            bool bubble = true;
            if (ItemEvent == null) return true;
            foreach (_IApplicationEvents_ItemEventEventHandler h in ItemEvent.GetInvocationList())
            {
                bool b = true;
                Guard(() => h(pVal.FormUID, ref pVal, out b));
                bubble &= b;
            }
            return bubble;
        }

        internal bool RaiseMenu(MenuEvent pVal)
        {
            bool bubble = true;
            if (MenuEvent == null) return true;
            foreach (_IApplicationEvents_MenuEventEventHandler h in MenuEvent.GetInvocationList())
            {
                bool b = true;
                Guard(() => h(ref pVal, out b));
                bubble &= b;
            }
            return bubble;
        }

        internal bool RaiseFormData(BusinessObjectInfo info)
        {
            bool bubble = true;
            if (FormDataEvent == null) return true;
            foreach (_IApplicationEvents_FormDataEventEventHandler h in FormDataEvent.GetInvocationList())
            {
                bool b = true;
                Guard(() => h(ref info, out b));
                bubble &= b;
            }
            return bubble;
        }

        internal bool RaiseRightClick(ContextMenuInfo info)
        {
            bool bubble = true;
            if (RightClickEvent == null) return true;
            foreach (_IApplicationEvents_RightClickEventEventHandler h in RightClickEvent.GetInvocationList())
            {
                bool b = true;
                Guard(() => h(ref info, out b));
                bubble &= b;
            }
            return bubble;
        }

        internal bool RaisePrint(PrintEventInfo info)
        {
            bool bubble = true;
            if (PrintEvent == null) return true;
            foreach (_IApplicationEvents_PrintEventEventHandler h in PrintEvent.GetInvocationList())
            {
                bool b = true;
                Guard(() => h(ref info, out b));
                bubble &= b;
            }
            return bubble;
        }

        internal bool RaiseLayoutKey(LayoutKeyInfo info)
        {
            bool bubble = true;
            if (LayoutKeyEvent == null) return true;
            foreach (_IApplicationEvents_LayoutKeyEventEventHandler h in LayoutKeyEvent.GetInvocationList())
            {
                bool b = true;
                Guard(() => h(ref info, out b));
                bubble &= b;
            }
            return bubble;
        }

        internal void RaiseStatusBar(string text, BoStatusBarMessageType type)
        {
            if (StatusBarEvent != null) Guard(() => StatusBarEvent(text, type));
        }

        /// <summary>Sends an application event (e.g. aet_ShutDown when the host quits).</summary>
        public void RaiseAppEvent(BoAppEventTypes type)
        {
            if (AppEvent != null) Guard(() => AppEvent(type));
        }

        // A handler's exception does not stop the client: it is printed, as the client shows it.
        private static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Out.WriteLine("[error] handler failed: " + e); }
        }

        #endregion
    }

    /// <summary>The company the client is logged in to; it hands out the data API's company.</summary>
    public class Company
    {
        private SAPbobsCOM.Company callaza_i_company;

        public string Name { get { return callaza_i_company != null ? callaza_i_company.CompanyName : ""; } }
        public string DatabaseName { get { return callaza_i_company != null ? callaza_i_company.CompanyDB : ""; } }
        public string UserName { get { return callaza_i_company != null ? callaza_i_company.UserName : ""; } }
        public string ServerName { get { return callaza_i_company != null ? callaza_i_company.Server : ""; } }

        public SAPbobsCOM.Company GetDICompany() { return callaza_i_company; }

        public void SetDICompany(SAPbobsCOM.Company company)
        {
            callaza_i_company = company;
            Db.Company = company;
        }
    }

    public class StatusBar
    {
        private readonly Application callaza_i_app;

        internal StatusBar(Application app) { callaza_i_app = app; }

        public void SetText(string Text, BoMessageTime Seconds = BoMessageTime.bmt_Medium, BoStatusBarMessageType Type = BoStatusBarMessageType.smt_Error)
        {
            if (string.IsNullOrEmpty(Text)) return;
            Application.Out.WriteLine("[status " + Type.ToString().Substring(4).ToLowerInvariant() + "] " + Text);
            callaza_i_app.RaiseStatusBar(Text, Type);
        }
    }

    public class Desktop
    {
        public string Title { get; set; } = "";
        /// <summary>
        /// A fixed size rather than the real screen's.
        /// </summary>
        public int Width { get; set; } = 1280;
        public int Height { get; set; } = 1024;
        public BoFormStateEnum State { get; set; } = BoFormStateEnum.fs_Maximized;
    }

    public class FormCreationParams
    {
        public string UniqueID { get; set; } = "";
        public string FormType { get; set; } = "";
        public string XmlData { get; set; } = "";
        public string ObjectType { get; set; } = "";
        public int BorderStyle { get; set; }
        public int Modality { get; set; }
    }

    public class Forms : IEnumerable<Form>
    {
        private readonly Application callaza_i_app;
        internal readonly List<Form> List = new List<Form>();

        internal Forms(Application app) { callaza_i_app = app; }

        public int Count { get { return List.Count; } }

        /// <summary>The form that was opened or selected last.</summary>
        public Form ActiveForm { get; internal set; }

        /// <summary>A form by its unique ID or by its index; an unknown form is an error.</summary>
        public Form Item(object Index)
        {
            if (Index is string)
            {
                Form f = List.Find(x => x.UniqueID == (string)Index);
                if (f == null) throw new Exception("Form - Invalid Form (" + Index + ")");
                return f;
            }
            return List[Convert.ToInt32(Index)];
        }

        public Form GetFormByTypeAndCount(int Type, int Count)
        {
            return GetForm(Type.ToString(), Count);
        }

        public Form GetForm(string Type, int Count)
        {
            Form f = List.Find(x => x.TypeEx == Type && x.TypeCount == Count);
            if (f == null) throw new Exception("Form - Not found (" + Type + ", " + Count + ")");
            return f;
        }

        /// <summary>Adds a form: from the creation parameters' form XML, or an empty one.</summary>
        public Form AddEx(FormCreationParams creationPackage)
        {
            if (!string.IsNullOrEmpty(creationPackage.XmlData))
                return FormXml.Load(callaza_i_app, creationPackage.XmlData, creationPackage)[0];
            Form f = new Form(callaza_i_app, creationPackage.UniqueID, creationPackage.FormType);
            f.BusinessObject.Type = creationPackage.ObjectType;
            Open(f);
            return f;
        }

        public Form Add(string FormType, string UniqueID = "")
        {
            return AddEx(new FormCreationParams { FormType = FormType, UniqueID = UniqueID });
        }

        /// <summary>Registers a new form and sends its form-load events.</summary>
        internal void Open(Form f)
        {
            if (string.IsNullOrEmpty(f.UniqueID)) f.UniqueID = "F_" + (++callaza_i_iNextUid);
            if (List.Exists(x => x.UniqueID == f.UniqueID)) throw new Exception("Form - Already exists (" + f.UniqueID + ")");
            int count = 0;
            foreach (Form x in List) if (x.TypeEx == f.TypeEx && x.TypeCount > count) count = x.TypeCount;
            f.TypeCount = count + 1;
            f.RaiseFormEvent(BoEventTypes.et_FORM_LOAD, true);
            List.Add(f);
            ActiveForm = f;
            f.RaiseFormEvent(BoEventTypes.et_FORM_LOAD, false);
        }

        internal void Remove(Form f)
        {
            List.Remove(f);
            if (ActiveForm == f) { ActiveForm = List.Count > 0 ? List[List.Count - 1] : null; if (ActiveForm != null) ActiveForm.RaiseFormEvent(BoEventTypes.et_FORM_ACTIVATE, false); }
        }

        private int callaza_i_iNextUid;

        public IEnumerator<Form> GetEnumerator() { return new List<Form>(List).GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class MenuCreationParams
    {
        public BoMenuType Type { get; set; } = BoMenuType.mt_STRING;
        public string UniqueID { get; set; } = "";
        public string String { get; set; } = "";
        public int Position { get; set; } = -1;
        public string Image { get; set; } = "";
        public bool Enabled { get; set; } = true;
        public bool Checked { get; set; }
    }

    public class MenuItem
    {
        internal MenuItem Parent;

        private readonly Menus callaza_i_subMenus;

        internal MenuItem(Application app, string uid)
        {
            UID = uid;
            callaza_i_subMenus = new Menus(app, this);
        }

        public string UID { get; private set; }
        public string String { get; set; } = "";
        public BoMenuType Type { get; set; }
        public string Image { get; set; } = "";
        public bool Enabled { get; set; } = true;
        public bool Checked { get; set; }

        /// <summary>The menus under this one; the user-defined windows (51200) list the user tables as they are now.</summary>
        public Menus SubMenus
        {
            get
            {
                if (UID == "51200") callaza_i_subMenus.ListUserTables();
                return callaza_i_subMenus;
            }
        }

        public void Activate() { callaza_i_subMenus.App.ActivateMenuItem(UID); }
    }

    /// <summary>
    /// The menus under one menu (the application's Menus: the top level). A menu is found by its
    /// unique ID anywhere in the client, or by its index among these menus.
    /// </summary>
    public class Menus : IEnumerable<MenuItem>
    {
        internal readonly Application App;
        private readonly MenuItem callaza_i_owner;
        private readonly List<MenuItem> callaza_i_items = new List<MenuItem>();

        internal Menus(Application app, MenuItem owner)
        {
            App = app;
            callaza_i_owner = owner;
        }

        public int Count { get { return callaza_i_items.Count; } }

        public MenuItem Item(object Index)
        {
            if (Index is string)
            {
                MenuItem m;
                if (!App.AllMenus.TryGetValue((string)Index, out m)) throw new Exception("Menu - Not found (" + Index + ")");
                return m;
            }
            return callaza_i_items[Convert.ToInt32(Index)];
        }

        public bool Exists(string ID) { return App.AllMenus.ContainsKey(ID); }

        public MenuItem Add(string UniqueID, string String, BoMenuType Type, int Position)
        {
            if (App.AllMenus.ContainsKey(UniqueID)) throw new Exception("Menu - Already exists (" + UniqueID + ")");
            var m = new MenuItem(App, UniqueID) { String = String, Type = Type, Parent = callaza_i_owner };
            if (Position < 0 || Position > callaza_i_items.Count) callaza_i_items.Add(m);
            else callaza_i_items.Insert(Position, m);
            App.AllMenus[UniqueID] = m;
            return m;
        }

        public MenuItem AddEx(MenuCreationParams oCreationPackage)
        {
            MenuItem m = Add(oCreationPackage.UniqueID, oCreationPackage.String, oCreationPackage.Type, oCreationPackage.Position);
            m.Image = oCreationPackage.Image;
            m.Enabled = oCreationPackage.Enabled;
            m.Checked = oCreationPackage.Checked;
            return m;
        }

        /// <summary>
        /// One entry a user table of no object, "NAME - description" (UIDs from 51201), as the client
        /// lists them under its user-defined windows.
        /// </summary>
        internal void ListUserTables()
        {
            if (Db.Company == null) return;
            foreach (object[] row in Db.Rows("SELECT \"TableName\", \"Descr\" FROM \"OUTB\" WHERE \"ObjectType\" IN (0, 5) ORDER BY \"TableName\""))
            {
                string caption = row[0] + " - " + row[1];
                if (callaza_i_items.Exists(m => m.String == caption)) continue;
                int uid = 51201;
                while (App.AllMenus.ContainsKey(uid.ToString())) uid++;
                Add(uid.ToString(), caption, BoMenuType.mt_STRING, -1);
            }
        }

        public void Remove(MenuItem oMenuItem) { RemoveEx(oMenuItem.UID); }

        public void RemoveEx(string UniqueID)
        {
            MenuItem m;
            if (!App.AllMenus.TryGetValue(UniqueID, out m)) throw new Exception("Menu - Not found (" + UniqueID + ")");
            foreach (MenuItem child in new List<MenuItem>(m.SubMenus.callaza_i_items)) RemoveEx(child.UID);
            App.AllMenus.Remove(UniqueID);
            (m.Parent != null ? m.Parent.SubMenus : App.Menus).callaza_i_items.Remove(m);
        }

        public IEnumerator<MenuItem> GetEnumerator() { return new List<MenuItem>(callaza_i_items).GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
