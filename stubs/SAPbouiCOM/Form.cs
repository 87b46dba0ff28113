// Stands in for the ERP client's UI API: a form with its items, data sources and the client's own
// behaviour for its buttons ("1" = OK/Add/Update/Find, "2" = Cancel) and modes.
using System;
using System.Collections.Generic;

namespace SAPbouiCOM
{
    public class Form
    {
        internal readonly Application App;
        private BoFormMode callaza_i_mode = BoFormMode.fm_OK_MODE;

        internal Form(Application app, string uid, string type)
        {
            App = app;
            UniqueID = uid ?? "";
            TypeEx = type ?? "";
            Items = new Items(this);
            DataSources = new DataSource(this);
            Settings = new FormSettings();
            ChooseFromLists = new ChooseFromListCollection();
            BusinessObject = new BusinessObject(this);
            DataBrowser = new DataBrowser();
        }

        public string UniqueID { get; internal set; }
        public string TypeEx { get; internal set; }
        public int Type { get { int i; int.TryParse(TypeEx, out i); return i; } }
        public int TypeCount { get; internal set; }
        public string Title { get; set; } = "";
        public int PaneLevel { get; set; }
        public bool Visible { get; set; } = true;
        public int Left { get; set; }
        public int Top { get; set; }
        public int Width { get; set; } = 400;
        public int Height { get; set; } = 300;
        public int ClientWidth { get; set; } = 390;
        public int ClientHeight { get; set; } = 270;
        public string ActiveItem { get; set; } = "";
        public string DefButton { get; set; } = "";
        public string UDFFormUID { get; set; } = "";
        public BoFormStateEnum State { get; set; } = BoFormStateEnum.fs_Restore;
        public int SupportedModes { get; set; } = -1;
        public bool AutoManaged { get; set; }
        public Items Items { get; private set; }
        public DataSource DataSources { get; private set; }
        public FormSettings Settings { get; private set; }
        public ChooseFromListCollection ChooseFromLists { get; private set; }
        public BusinessObject BusinessObject { get; private set; }
        public DataBrowser DataBrowser { get; private set; }
        internal bool Closed;

        /// <summary>
        /// The form's mode. Add and Find modes clear the form's DB data sources, as the client
        /// does for a new or a searched record.
        /// </summary>
        public BoFormMode Mode
        {
            get { return callaza_i_mode; }
            set
            {
                if (value == BoFormMode.fm_ADD_MODE || value == BoFormMode.fm_FIND_MODE)
                {
                    foreach (DBDataSource ds in DataSources.DBDataSources) ds.ClearToOne();
                    foreach (Item it in Items.All)
                    {
                        var m = it.Obj as Matrix;
                        if (m != null && m.Columns.List.Exists(c => c.DataBind.DataBound && DataSources.DBDataSources.Find(c.DataBind.TableName) != null)) m.Clear();
                    }
                }
                callaza_i_mode = value;
            }
        }

        public bool Selected { get { return App.Forms.ActiveForm == this; } }

        public void Select()
        {
            if (App.Forms.ActiveForm == this) return;
            App.Forms.ActiveForm = this;
            RaiseFormEvent(BoEventTypes.et_FORM_ACTIVATE, false);
        }

        /// <summary>
        /// Freeze has an empty body in this stub, so nothing is held back from redrawing; in the
        /// client, Freeze(true) stops the form from redrawing until Freeze(false).
        /// </summary>
        public void Freeze(bool newVal) { }

        /// <summary>
        /// Update does nothing in this stub, while the client redraws the form with its current
        /// state.
        /// </summary>
        public void Update() { }

        /// <summary>
        /// Refresh does nothing in this stub, while the client repaints the form.
        /// </summary>
        public void Refresh() { }

        public void Resize(int lWidth, int lHeight) { Width += lWidth; Height += lHeight; }

        /// <summary>
        /// Both arguments are ignored in this stub, so no menu is enabled or disabled; the client
        /// turns the named menu on or off while this form is active.
        /// </summary>
        public void EnableMenu(string MenuUID, bool EnableFlag) { }

        /// <summary>Closes the form: et_FORM_CLOSE (cancellable), then et_FORM_UNLOAD.</summary>
        public void Close()
        {
            if (Closed) return;
            if (!RaiseFormEvent(BoEventTypes.et_FORM_CLOSE, true)) return;
            Closed = true;
            RaiseFormEvent(BoEventTypes.et_FORM_CLOSE, false);
            RaiseFormEvent(BoEventTypes.et_FORM_UNLOAD, true);
            App.Forms.Remove(this);
            RaiseFormEvent(BoEventTypes.et_FORM_UNLOAD, false);
        }

        #region Events

        internal ItemEvent NewEvent(BoEventTypes type, bool before, string itemUID = "", string colUID = "", int row = -1)
        {
            return new ItemEvent
            {
                FormUID = UniqueID, FormTypeEx = TypeEx, FormTypeCount = TypeCount, FormMode = (int)Mode,
                EventType = type, BeforeAction = before, ActionSuccess = !before, ItemUID = itemUID, ColUID = colUID, Row = row
            };
        }

        internal bool RaiseFormEvent(BoEventTypes type, bool before)
        {
            return App.RaiseItem(NewEvent(type, before));
        }

        /// <summary>Sends an item event before and, when nobody cancelled, runs the action and sends it after (not after the form closed).</summary>
        internal bool RaiseAround(ItemEvent pVal, Action action)
        {
            pVal.BeforeAction = true;
            pVal.ActionSuccess = false;
            if (!App.RaiseItem(pVal)) return false;
            pVal.ActionSuccess = true;
            if (action != null) action(); // it may set ActionSuccess = false
            if (Closed) return true;
            pVal.BeforeAction = false;
            pVal.FormMode = (int)Mode;
            App.RaiseItem(pVal);
            return true;
        }

        internal bool RaiseData(BoEventTypes type, bool before, bool success)
        {
            return App.RaiseFormData(new BusinessObjectInfo
            {
                FormUID = UniqueID, FormTypeEx = TypeEx, EventType = type, BeforeAction = before, ActionSuccess = success,
                Type = BusinessObject.Type, ObjectKey = Udo.Key(this)
            });
        }

        #endregion

        #region The client's own actions

        /// <summary>What the client does for a menu command on this (the active) form.</summary>
        internal void MenuAction(string menuUID)
        {
            switch (menuUID)
            {
                case "1281": Mode = BoFormMode.fm_FIND_MODE; break;
                case "1282": Mode = BoFormMode.fm_ADD_MODE; break;
                case "1286": Close(); break;
                case "1288": case "1289": case "1290": case "1291": Udo.Browse(this, menuUID); break;
                case "1292":
                case "1293":
                    if (!string.IsNullOrEmpty(Settings.MatrixUID) && Items.Exists(Settings.MatrixUID) && Items.Item(Settings.MatrixUID).Obj is Matrix)
                    {
                        Matrix m = (Matrix)Items.Item(Settings.MatrixUID).Obj;
                        if (menuUID == "1292") m.AddRow(1, -1);
                        else { int r = m.GetNextSelectedRow(0, BoOrderType.ot_RowOrder); if (r > 0) m.DeleteRow(r); }
                        if (Mode == BoFormMode.fm_OK_MODE) Mode = BoFormMode.fm_UPDATE_MODE;
                    }
                    break;
            }
        }

        /// <summary>
        /// Button "1": in OK mode it closes the form; in Add, Update and Find mode a form of a
        /// user-defined object adds, updates or finds its record (with the form data events).
        /// Button "2" closes the form.
        /// </summary>
        internal bool PressStandardButton(string uid)
        {
            if (uid == "2") { Close(); return true; }
            if (uid != "1") return true;
            bool udo = !string.IsNullOrEmpty(BusinessObject.Type) && DataSources.DBDataSources.Count > 0;
            switch (Mode)
            {
                case BoFormMode.fm_OK_MODE: Close(); return true;
                case BoFormMode.fm_UPDATE_MODE:
                    if (udo && !RunData(BoEventTypes.et_FORM_DATA_UPDATE, () => Udo.Update(this))) return false;
                    Mode = BoFormMode.fm_OK_MODE;
                    return true;
                case BoFormMode.fm_ADD_MODE:
                    if (!udo) return true;
                    if (!RunData(BoEventTypes.et_FORM_DATA_ADD, () => Udo.Add(this))) return false;
                    Mode = BoFormMode.fm_ADD_MODE;
                    return true;
                default:
                    if (!udo) return true;
                    if (!Udo.Find(this)) return false;
                    LoadedRecord();
                    return true;
            }
        }

        private bool RunData(BoEventTypes type, Action action)
        {
            if (!RaiseData(type, true, false)) return false;
            try { action(); }
            catch (Exception e)
            {
                App.StatusBar.SetText(e.Message, BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Error);
                RaiseData(type, false, false);
                return false;
            }
            RaiseData(type, false, true);
            return true;
        }

        /// <summary>A record was read into the DB data sources: OK mode and et_FORM_DATA_LOAD.</summary>
        internal void LoadedRecord()
        {
            RaiseData(BoEventTypes.et_FORM_DATA_LOAD, true, false);
            callaza_i_mode = BoFormMode.fm_OK_MODE;
            foreach (Item it in Items.All) if (it.Obj is Matrix) ((Matrix)it.Obj).LoadFromDataSource();
            RaiseData(BoEventTypes.et_FORM_DATA_LOAD, false, true);
        }

        #endregion
    }

    public class FormSettings
    {
        public string MatrixUID { get; set; } = "";
        public bool Enabled { get; set; } = true;
    }

    public class DataBrowser
    {
        public string BrowseBy { get; set; } = "";
    }

    /// <summary>The user-defined object behind a form (its object type code).</summary>
    public class BusinessObject
    {
        private readonly Form callaza_i_form;

        internal BusinessObject(Form form) { callaza_i_form = form; }

        public string Type { get; internal set; } = "";

        public string Key { get { return Udo.Key(callaza_i_form); } }

        /// <summary>The next document number of the series for the object.</summary>
        public int GetNextSerialNumber(string Series, string ObjectType = "")
        {
            return Udo.NextNumber(callaza_i_form, Series, string.IsNullOrEmpty(ObjectType) ? Type : ObjectType);
        }
    }

    public class Items : IEnumerable<Item>
    {
        private readonly Form callaza_i_form;
        internal readonly List<Item> All = new List<Item>();

        internal Items(Form form) { callaza_i_form = form; }

        public int Count { get { return All.Count; } }

        /// <summary>An item by its unique ID or by its index; an unknown item is an error.</summary>
        public Item Item(object Index)
        {
            if (Index is string)
            {
                Item i = All.Find(x => x.UniqueID == (string)Index);
                if (i == null) throw new Exception("Item - Invalid item (" + Index + ") on form " + callaza_i_form.UniqueID);
                return i;
            }
            return All[Convert.ToInt32(Index)];
        }

        internal bool Exists(string uid) { return All.Exists(x => x.UniqueID == uid); }

        public Item Add(string UniqueID, BoFormItemTypes Type)
        {
            if (Exists(UniqueID)) throw new Exception("Item - Already exists (" + UniqueID + ")");
            var item = new Item(callaza_i_form, UniqueID, Type);
            All.Add(item);
            return item;
        }

        public IEnumerator<Item> GetEnumerator() { return new List<Item>(All).GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>An item of a form; Specific is the object of its type (EditText, ComboBox, Matrix ...), late-bound as the client's is.</summary>
    public class Item
    {
        internal readonly Form Form;

        internal Item(Form form, string uid, BoFormItemTypes type)
        {
            Form = form;
            UniqueID = uid;
            Type = type;
            switch (type)
            {
                case BoFormItemTypes.it_BUTTON: Obj = new Button(this); break;
                case BoFormItemTypes.it_STATIC: Obj = new StaticText(this); break;
                case BoFormItemTypes.it_EDIT: case BoFormItemTypes.it_EXTEDIT: Obj = new EditText(this); break;
                case BoFormItemTypes.it_FOLDER: Obj = new Folder(this); break;
                case BoFormItemTypes.it_COMBO_BOX: case BoFormItemTypes.it_PANE_COMBO_BOX: Obj = new ComboBox(this); break;
                case BoFormItemTypes.it_LINKED_BUTTON: Obj = new LinkedButton(this); break;
                case BoFormItemTypes.it_PICTURE: Obj = new PictureBox(this); break;
                case BoFormItemTypes.it_CHECK_BOX: Obj = new CheckBox(this); break;
                case BoFormItemTypes.it_OPTION_BUTTON: Obj = new OptionBtn(this); break;
                case BoFormItemTypes.it_MATRIX: Obj = new Matrix(this); break;
                case BoFormItemTypes.it_GRID: Obj = new Grid(this); break;
                // Any item type not listed above gets a Rectangle in this stub, unlike the client,
                // which gives each item type its own object.
                default: Obj = new Rectangle(this); break;
            }
        }

        public string UniqueID { get; private set; }
        public BoFormItemTypes Type { get; private set; }
        public dynamic Specific { get { return Obj; } }
        internal readonly object Obj;
        public int Left { get; set; }
        public int Top { get; set; }
        public int Width { get; set; } = 80;
        public int Height { get; set; } = 14;
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;
        public int FromPane { get; set; }
        public int ToPane { get; set; }
        public bool AffectsFormMode { get; set; } = true;
        public string LinkTo { get; set; } = "";
        public bool RightJustified { get; set; }
        public string Description { get; set; } = "";
        public int BackColor { get; set; } = -1;
        public int ForeColor { get; set; } = -1;

        /// <summary>
        /// Item.Update does nothing in this stub, while the client redraws the item.
        /// </summary>
        public void Update() { }

        /// <summary>
        /// Item.Refresh does nothing in this stub, while the client repaints the item.
        /// </summary>
        public void Refresh() { }

        /// <summary>
        /// Clicks the item as a user does: et_CLICK; for buttons, folders, check boxes, option
        /// buttons and links also et_ITEM_PRESSED with the item's own action.
        /// </summary>
        public void Click(BoCellClickType ClickType = BoCellClickType.ct_Regular)
        {
            if (!Form.RaiseAround(Form.NewEvent(BoEventTypes.et_CLICK, true, UniqueID), () => Form.ActiveItem = UniqueID)) return;
            bool pressable = Obj is Button || Obj is Folder || Obj is CheckBox || Obj is OptionBtn || Obj is LinkedButton;
            if (!pressable) return;
            var pVal = Form.NewEvent(BoEventTypes.et_ITEM_PRESSED, true, UniqueID);
            Form.RaiseAround(pVal, () =>
            {
                if (Obj is CheckBox) { var c = (CheckBox)Obj; c.Checked = !c.Checked; pVal.ItemChanged = true; ChangedByUser(); }
                else if (Obj is OptionBtn) { ((OptionBtn)Obj).Selected = true; pVal.ItemChanged = true; ChangedByUser(); }
                else if (Obj is Folder) ((Folder)Obj).Selected = true;
                else if (Obj is Button) pVal.ActionSuccess = Form.PressStandardButton(UniqueID);
            });
        }

        /// <summary>The user left an edited field (or a matrix cell): et_VALIDATE and et_LOST_FOCUS.</summary>
        internal bool UserValidate(string colUID = "", int row = -1)
        {
            var pVal = Form.NewEvent(BoEventTypes.et_VALIDATE, true, UniqueID, colUID, row);
            pVal.ItemChanged = true;
            if (!Form.RaiseAround(pVal, null)) return false;
            Form.RaiseAround(Form.NewEvent(BoEventTypes.et_LOST_FOCUS, true, UniqueID, colUID, row), null);
            return true;
        }

        /// <summary>A value changed by the user puts a form in OK mode into Update mode.</summary>
        internal void ChangedByUser()
        {
            if (AffectsFormMode && Form.Mode == BoFormMode.fm_OK_MODE) Form.Mode = BoFormMode.fm_UPDATE_MODE;
        }
    }

    #region Choose from list

    public interface IChooseFromList
    {
        string UniqueID { get; }
        Conditions GetConditions();
        void SetConditions(Conditions Conditions);
    }

    public class ChooseFromListCreationParams
    {
        public string UniqueID { get; set; } = "";
        public string ObjectType { get; set; } = "";
        public bool MultiSelection { get; set; }
    }

    public class ChooseFromList : IChooseFromList
    {
        private Conditions callaza_i_conditions = new Conditions();

        public string UniqueID { get; internal set; } = "";
        public string ObjectType { get; internal set; } = "";
        public bool MultiSelection { get; internal set; }

        public Conditions GetConditions() { return callaza_i_conditions; }

        public void SetConditions(Conditions Conditions) { callaza_i_conditions = Conditions ?? new Conditions(); }
    }

    public class ChooseFromListCollection : IEnumerable<ChooseFromList>
    {
        private readonly List<ChooseFromList> callaza_i_list = new List<ChooseFromList>();

        public int Count { get { return callaza_i_list.Count; } }

        public ChooseFromList Item(object Index)
        {
            if (Index is string)
            {
                ChooseFromList c = callaza_i_list.Find(x => x.UniqueID == (string)Index);
                if (c == null) throw new Exception("ChooseFromList - Not found (" + Index + ")");
                return c;
            }
            return callaza_i_list[Convert.ToInt32(Index)];
        }

        public ChooseFromList Add(ChooseFromListCreationParams CreationParams)
        {
            var c = new ChooseFromList { UniqueID = CreationParams.UniqueID, ObjectType = CreationParams.ObjectType, MultiSelection = CreationParams.MultiSelection };
            callaza_i_list.Add(c);
            return c;
        }

        public IEnumerator<ChooseFromList> GetEnumerator() { return callaza_i_list.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class Conditions : IEnumerable<Condition>
    {
        internal readonly List<Condition> List = new List<Condition>();

        public int Count { get { return List.Count; } }

        public Condition Add()
        {
            var c = new Condition();
            List.Add(c);
            return c;
        }

        public Condition Item(object Index) { return List[Convert.ToInt32(Index)]; }

        public IEnumerator<Condition> GetEnumerator() { return List.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class Condition
    {
        public string Alias { get; set; } = "";
        public BoConditionOperation Operation { get; set; } = BoConditionOperation.co_EQUAL;
        public string CondVal { get; set; } = "";
        public string CondEndVal { get; set; } = "";
        public BoConditionRelationship Relationship { get; set; } = BoConditionRelationship.cr_NONE;
        public int BracketOpenNum { get; set; }
        public int BracketCloseNum { get; set; }
    }

    #endregion
}
