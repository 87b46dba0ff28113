// Stands in for the ERP client's UI API: the objects behind items (Item.Specific) and matrix cells
// (Cell.Specific). A value lives in the data source the item is bound to, else in the item itself.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace SAPbouiCOM
{
    /// <summary>
    /// The binding of an item or a column: a user data source (no table, Alias = its UID), a DB data
    /// source (TableName, Alias = the field) or, for columns and grids, a data table (Bind).
    /// </summary>
    public class DataBind
    {
        public bool DataBound { get; private set; }
        public string TableName { get; private set; } = "";
        public string Alias { get; private set; } = "";

        public void SetBound(bool Bound, string TableName = "", string Alias = "")
        {
            DataBound = Bound;
            this.TableName = TableName ?? "";
            this.Alias = Alias ?? "";
        }

        /// <summary>Binds a column to a column of a data table of the form.</summary>
        public void Bind(string UID, string columnUid) { SetBound(true, UID, columnUid); }
    }

    /// <summary>Where one value is kept: the bound data source, a matrix cell, or the object itself.</summary>
    internal class Slot
    {
        private readonly Form callaza_i_form;
        private readonly Func<string> callaza_i_get;
        private readonly Action<string> callaza_i_set;
        private string callaza_i_own = "";
        internal readonly DataBind Bind = new DataBind();
        internal readonly Func<bool> IsDateFn;

        internal Slot(Form form) { callaza_i_form = form; }

        internal Slot(Func<string> get, Action<string> set, Func<bool> isDate)
        {
            callaza_i_get = get;
            callaza_i_set = set;
            IsDateFn = isDate;
        }

        internal bool IsDate
        {
            get
            {
                if (IsDateFn != null) return IsDateFn();
                UserDataSource uds; DBDataSource db;
                Resolve(out uds, out db);
                if (uds != null) return uds.DataType == BoDataType.dt_DATE;
                if (db != null) return db.FieldType(Bind.Alias) == BoFieldsType.ft_Date;
                return false;
            }
        }

        private void Resolve(out UserDataSource uds, out DBDataSource db)
        {
            uds = null; db = null;
            if (callaza_i_form == null || !Bind.DataBound || Bind.Alias == "") return;
            if (Bind.TableName == "") uds = callaza_i_form.DataSources.UserDataSources.Find(Bind.Alias);
            else db = callaza_i_form.DataSources.DBDataSources.Find(Bind.TableName);
        }

        /// <summary>The value as the data source holds it (dates as yyyyMMdd).</summary>
        internal string Value
        {
            get
            {
                if (callaza_i_get != null) return callaza_i_get() ?? "";
                UserDataSource uds; DBDataSource db;
                Resolve(out uds, out db);
                if (uds != null) return uds.ValueEx;
                if (db != null) return db.Size > 0 ? db.GetValue(Bind.Alias, db.Offset) : "";
                return callaza_i_own;
            }
            set
            {
                value = value ?? "";
                if (IsDate) value = Dates.ToValue(value);
                if (callaza_i_set != null) { callaza_i_set(value); return; }
                UserDataSource uds; DBDataSource db;
                Resolve(out uds, out db);
                if (uds != null) uds.ValueEx = value;
                else if (db != null) { if (db.Size == 0) db.InsertRecord(0); db.SetValue(Bind.Alias, db.Offset, value); }
                else callaza_i_own = value;
            }
        }

        /// <summary>The value as the user sees it (dates as dd.MM.yyyy).</summary>
        internal string Display
        {
            get { return IsDate ? Dates.ToDisplay(Value) : Value; }
            set { Value = value; }
        }
    }

    /// <summary>The client's date texts: yyyyMMdd in data sources, dd.MM.yyyy on screen.</summary>
    internal static class Dates
    {
        private static readonly string[] callaza_s_formats = { "yyyyMMdd", "dd.MM.yyyy", "d.M.yyyy", "yyyy-MM-dd", "dd.MM.yy", "yyyy-MM-dd HH:mm:ss", "dd/MM/yyyy" };

        internal static bool TryParse(string s, out DateTime d)
        {
            return DateTime.TryParseExact((s ?? "").Trim(), callaza_s_formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)
                || DateTime.TryParse(s, CultureInfo.CurrentCulture, DateTimeStyles.None, out d);
        }

        internal static string ToValue(string s)
        {
            DateTime d;
            return !string.IsNullOrWhiteSpace(s) && TryParse(s, out d) ? d.ToString("yyyyMMdd") : (s ?? "").Trim();
        }

        internal static string ToDisplay(string s)
        {
            DateTime d;
            return !string.IsNullOrWhiteSpace(s) && TryParse(s, out d) ? d.ToString("dd.MM.yyyy") : s;
        }
    }

    public class EditText
    {
        internal readonly Slot Slot;

        internal EditText(Item item) { Slot = new Slot(item.Form); Item = item; }
        internal EditText(Slot slot) { Slot = slot; }

        /// <summary>The item that the edit text is (null for a matrix cell).</summary>
        public Item Item { get; private set; }
        public string Value { get { return Slot.Value; } set { Slot.Value = value; } }
        public string String { get { return Slot.Display; } set { Slot.Display = value; } }
        public DataBind DataBind { get { return Slot.Bind; } }
        public string ChooseFromListUID { get; set; } = "";
        public string ChooseFromListAlias { get; set; } = "";
        public bool SuppressZeros { get; set; }
        public int TabOrder { get; set; }
        /// <summary>
        /// Setting Active here only stores the flag: the form's ActiveItem does not change and no
        /// focus events are sent, unlike the client, which moves the focus to the edit text.
        /// </summary>
        public bool Active { get; set; }
    }

    public interface IStaticText
    {
        string Caption { get; set; }
    }

    public class StaticText : IStaticText
    {
        internal StaticText(Item item) { }

        public string Caption { get; set; } = "";
    }

    public class Button
    {
        internal Button(Item item) { }

        public string Caption { get; set; } = "";
        public string Image { get; set; } = "";
    }

    public class Rectangle
    {
        internal Rectangle(Item item) { }
    }

    public class PictureBox
    {
        internal PictureBox(Item item) { }

        public string Picture { get; set; } = "";
    }

    public class LinkedButton
    {
        internal LinkedButton(Item item) { }
        internal LinkedButton() { }

        public BoLinkedObject LinkedObject { get; set; } = BoLinkedObject.lf_None;
        public string LinkedObjectType { get; set; } = "";
    }

    public class Folder
    {
        private readonly Item callaza_i_item;
        private bool callaza_i_selected;

        internal Folder(Item item) { callaza_i_item = item; }

        public string Caption { get; set; } = "";
        public string GroupWithUID { get; private set; } = "";
        public int Pane { get; set; }

        public void GroupWith(string GroupWith) { GroupWithUID = GroupWith ?? ""; }

        public void Select() { Selected = true; }

        /// <summary>Selecting a folder deselects the other folders of the form.</summary>
        public bool Selected
        {
            get { return callaza_i_selected; }
            set
            {
                if (value)
                    foreach (Item it in callaza_i_item.Form.Items.All)
                        if (it.Obj is Folder) ((Folder)it.Obj).callaza_i_selected = false;
                callaza_i_selected = value;
                if (value && Pane > 0) callaza_i_item.Form.PaneLevel = Pane;
            }
        }
    }

    public class CheckBox
    {
        internal readonly Slot Slot;

        internal CheckBox(Item item) { Slot = new Slot(item.Form); }
        internal CheckBox(Slot slot, string valOn, string valOff) { Slot = slot; ValOn = valOn; ValOff = valOff; }

        public string Caption { get; set; } = "";
        public string ValOn { get; set; } = "Y";
        public string ValOff { get; set; } = "N";
        public DataBind DataBind { get { return Slot.Bind; } }

        public bool Checked
        {
            get { return Slot.Value == ValOn; }
            set { Slot.Value = value ? ValOn : ValOff; }
        }
    }

    public interface IOptionBtn
    {
        string Caption { get; set; }
        bool Selected { get; set; }
    }

    public class OptionBtn : IOptionBtn
    {
        private readonly Item callaza_i_item;
        internal readonly Slot Slot;
        private bool callaza_i_selected;

        internal OptionBtn(Item item)
        {
            callaza_i_item = item;
            Slot = new Slot(item.Form);
        }

        public string Caption { get; set; } = "";
        public string ValOn { get; set; } = "1";
        public string ValOff { get; set; } = "0";
        public DataBind DataBind { get { return Slot.Bind; } }
        internal string GroupUID = "";

        public void GroupWith(string GroupWith) { GroupUID = GroupWith ?? ""; }

        /// <summary>
        /// A bound option button is selected when its data source holds its ValOn; selecting an
        /// unbound one deselects the option buttons grouped with it.
        /// </summary>
        public bool Selected
        {
            get { return Slot.Bind.DataBound ? Slot.Value == ValOn : callaza_i_selected; }
            set
            {
                if (Slot.Bind.DataBound) { if (value) Slot.Value = ValOn; return; }
                if (value)
                    foreach (Item it in callaza_i_item.Form.Items.All)
                    {
                        var o = it.Obj as OptionBtn;
                        if (o != null && o != this && InGroup(o)) o.callaza_i_selected = false;
                    }
                callaza_i_selected = value;
            }
        }

        private bool InGroup(OptionBtn other)
        {
            return other.GroupUID == callaza_i_item.UniqueID || GroupUID == other.callaza_i_item.UniqueID
                || (GroupUID != "" && GroupUID == other.GroupUID);
        }
    }

    public class ValidValue
    {
        internal ValidValue(string value, string description)
        {
            Value = value;
            Description = description;
        }

        public string Value { get; private set; }
        public string Description { get; private set; }
    }

    public class ValidValues : IEnumerable<ValidValue>
    {
        internal readonly List<ValidValue> List = new List<ValidValue>();

        public int Count { get { return List.Count; } }

        public ValidValue Add(string Value, string Description)
        {
            if (List.Exists(v => v.Value == Value)) throw new Exception("Valid value already exists (" + Value + ")");
            var v = new ValidValue(Value, Description);
            List.Add(v);
            return v;
        }

        public ValidValue Item(object Index)
        {
            int i = Index is string ? List.FindIndex(v => v.Value == (string)Index) : Convert.ToInt32(Index);
            if (i < 0 || i >= List.Count) throw new Exception("Valid value not found (" + Index + ")");
            return List[i];
        }

        internal int Find(object Index, BoSearchKey SearchKey)
        {
            if (SearchKey == BoSearchKey.psk_Index) return Convert.ToInt32(Index);
            string s = Convert.ToString(Index);
            return SearchKey == BoSearchKey.psk_ByValue ? List.FindIndex(v => v.Value == s) : List.FindIndex(v => v.Description == s);
        }

        /// <summary>Removes a value by its position, value or description; a text given with the index key is the value, as in Item.</summary>
        public void Remove(object Index, BoSearchKey SearchKey = BoSearchKey.psk_Index)
        {
            int i = Index is string && SearchKey == BoSearchKey.psk_Index ? List.FindIndex(v => v.Value == (string)Index) : Find(Index, SearchKey);
            if (i < 0 || i >= List.Count) throw new Exception("Valid value not found (" + Index + ")");
            List.RemoveAt(i);
        }

        /// <summary>Fills the values with the document series of an object: Series and SeriesName from NNM1.</summary>
        public void LoadSeries(string ObjectCode, BoSeriesMode SeriesMode)
        {
            // SeriesMode is ignored in this stub, so every series of the object in NNM1 is added;
            // the client uses the mode to choose which series to load.
            foreach (object[] row in Db.Rows("SELECT \"Series\", \"SeriesName\" FROM \"NNM1\" WHERE \"ObjectCode\" = @p0 ORDER BY \"Series\"", ObjectCode))
                if (!List.Exists(v => v.Value == Convert.ToString(row[0]))) List.Add(new ValidValue(Convert.ToString(row[0]), Convert.ToString(row[1])));
        }

        public IEnumerator<ValidValue> GetEnumerator() { return List.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ComboBox
    {
        internal readonly Slot Slot;

        internal ComboBox(Item item) { Slot = new Slot(item.Form); ValidValues = new ValidValues(); Item = item; }
        internal ComboBox(Slot slot, ValidValues values) { Slot = slot; ValidValues = values; }

        /// <summary>The item that the combo box is (null for a matrix cell).</summary>
        public Item Item { get; private set; }
        public ValidValues ValidValues { get; private set; }
        public BoExpandType ExpandType { get; set; } = BoExpandType.et_DescriptionOnly;
        public DataBind DataBind { get { return Slot.Bind; } }
        public string Value { get { return Slot.Value; } }

        /// <summary>The valid value that the combo box shows now (null when none).</summary>
        public ValidValue Selected
        {
            get { string v = Slot.Value; return ValidValues.List.Find(x => x.Value == v); }
        }

        public void Select(object Index, BoSearchKey SearchKey = BoSearchKey.psk_Index)
        {
            int i = ValidValues.Find(Index, SearchKey);
            if (i < 0 || i >= ValidValues.Count) throw new Exception("Valid value not found (" + Index + ")");
            Slot.Value = ValidValues.List[i].Value;
        }
    }
}
