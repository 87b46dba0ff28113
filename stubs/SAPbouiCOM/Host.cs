// Stands in for the ERP client's UI API: the host part. It reads one action a line and performs it
// on the stand-in client as a user would, so that a person, a test or CI can drive a job.
//   menu <MenuUID>                                  activate a menu
//   open <FormType>                                 open an empty client form of that type (form load)
//   set <FormUID|active> <ItemUID> <value>          type/select/check a value in an item
//   click <FormUID|active> <ItemUID>                click an item (buttons, folders, check boxes ...)
//   cell <FormUID|active> <MatrixUID> <ColUID> <row> <value>   set a matrix or grid cell
//   select <FormUID|active> <MatrixUID> <row> [ColUID] [double|link]   click a matrix or grid row
//   choose <FormUID|active> <ItemUID> [<ColUID> <row>] <value>   choose in the item's (a matrix: the column's)
//                                                   choose-from-list the rows whose field (the list's alias) holds the value
//   type <FormUID|active> <ItemUID> [<ColUID> <row>] <text>   type into an item (a matrix: a cell) key by key;
//                                                   {ENTER}, {TAB}, {BACKSPACE} are those keys
//   rclick <FormUID|active> <ItemUID> [row] [ColUID]   right-click an item: its context menu stays open (the
//                                                   after-event waits) until an entry is chosen with menu or
//                                                   another action on the client follows
//   answer <button>                                 the answer to the next message box (1, 2, 3)
//   mode <FormUID|active> add|ok|update|find        change the form's mode (add/find by their menus)
//   close <FormUID|active>                          close the form
//   print <FormUID|active>                          print the form's items and matrix/grid rows
//   forms                                           list the open forms
//   menus                                           list the menus (UID and text) as a tree
//   wait <ms>                                       wait (for background work of the add-ons)
//   quit                                            end (sends the shut-down application event)
// Lines starting with # are comments. A value is the rest of the line. The answer lines at the head of
// the input are taken before the add-ons start (TakeAnswers), for the message boxes they show meanwhile.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

namespace SAPbouiCOM
{
    public static class Host
    {
        // The right-click whose context menu is open (its after-event not yet raised).
        private static ContextMenuInfo rightClick;

        public static void Run(Application app, TextReader input, TextWriter output)
        {
            Application.Out = output;
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line == "" || line.StartsWith("#")) continue;
                output.WriteLine("> " + line);
                try
                {
                    if (!Do(app, line, output)) break;
                }
                catch (Exception e)
                {
                    output.WriteLine("[host error] " + e.Message);
                }
            }
            EndRightClick(app);
        }

        /// <summary>Takes the answer lines at the head of the input: the answers to the message boxes shown before the host runs.</summary>
        public static void TakeAnswers(Application app, TextReader input)
        {
            while (input.Peek() == 'a') Run(app, new StringReader(input.ReadLine()), Application.Out);
        }

        /// <summary>The context menu of a right-click closes: the right-click's after-event.</summary>
        private static void EndRightClick(Application app)
        {
            ContextMenuInfo info = rightClick;
            rightClick = null;
            if (info == null) return;
            info.BeforeAction = false;
            info.ActionSuccess = true;
            app.RaiseRightClick(info);
        }

        private static string[] Split(string line, int count)
        {
            var parts = new List<string>();
            string rest = line;
            while (parts.Count < count - 1 && rest != "")
            {
                int i = rest.IndexOf(' ');
                if (i < 0) { parts.Add(rest); rest = ""; break; }
                parts.Add(rest.Substring(0, i));
                rest = rest.Substring(i + 1).TrimStart();
            }
            if (rest != "" || parts.Count == count - 1) parts.Add(rest);
            return parts.ToArray();
        }

        private static Form FormOf(Application app, string uid)
        {
            if (uid == "active")
            {
                if (app.Forms.ActiveForm == null) throw new Exception("No form is open");
                return app.Forms.ActiveForm;
            }
            Form f = app.Forms.Item(uid);
            f.Select();
            return f;
        }

        private static bool Do(Application app, string line, TextWriter output)
        {
            string verb = Split(line, 2)[0].ToLowerInvariant();
            if (Array.IndexOf(new[] { "menu", "answer", "wait", "print", "forms", "menus" }, verb) < 0) EndRightClick(app);
            string[] p;
            switch (verb)
            {
                case "quit":
                    app.RaiseAppEvent(BoAppEventTypes.aet_ShutDown);
                    return false;
                case "menu":
                    app.ActivateMenuItem(Split(line, 2)[1]);
                    EndRightClick(app);
                    break;
                case "open":
                    app.Forms.AddEx(new FormCreationParams { FormType = Split(line, 2)[1] });
                    break;
                case "answer":
                    app.Answers.Enqueue(int.Parse(Split(line, 2)[1]));
                    break;
                case "wait":
                    Thread.Sleep(int.Parse(Split(line, 2)[1]));
                    break;
                case "forms":
                    foreach (Form f in app.Forms)
                        output.WriteLine("  " + f.UniqueID + " type=" + f.TypeEx + " mode=" + f.Mode + " title=" + f.Title + (f == app.Forms.ActiveForm ? " (active)" : ""));
                    break;
                case "menus":
                    PrintMenus(app.Menus, "  ", output);
                    break;
                case "set":
                    p = Split(line, 4);
                    SetItem(Usable(FormOf(app, p[1]).Items.Item(p[2])), p.Length > 3 ? p[3] : "");
                    break;
                case "click":
                    p = Split(line, 3);
                    Usable(FormOf(app, p[1]).Items.Item(p[2])).Click(BoCellClickType.ct_Regular);
                    break;
                case "cell":
                    p = Split(line, 6);
                    SetCell(Usable(FormOf(app, p[1]).Items.Item(p[2])), p[3], int.Parse(p[4]), p.Length > 5 ? p[5] : "");
                    break;
                case "select":
                    p = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    SelectRow(Usable(FormOf(app, p[1]).Items.Item(p[2])), int.Parse(p[3]), p.Length > 4 ? p[4] : "", p.Length > 5 ? p[5] : "");
                    break;
                case "choose":
                case "type":
                    p = Split(line, 4);
                    Item ti = Usable(FormOf(app, p[1]).Items.Item(p[2]));
                    string tcol = "", text = p.Length > 3 ? p[3] : "";
                    int trow = -1;
                    if (ti.Obj is Matrix) { string[] q = Split(text, 3); tcol = q[0]; trow = int.Parse(q[1]); text = q.Length > 2 ? q[2] : ""; }
                    if (verb == "type") TypeKeys(ti, tcol, trow, text); else Choose(ti, tcol, trow, text);
                    break;
                case "rclick":
                    p = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    Form rf = FormOf(app, p[1]);
                    var info = new ContextMenuInfo { FormUID = rf.UniqueID, ItemUID = p[2], Row = p.Length > 3 ? int.Parse(p[3]) : -1, ColUID = p.Length > 4 ? p[4] : "", BeforeAction = true };
                    if (app.RaiseRightClick(info)) rightClick = info;
                    break;
                case "mode":
                    p = Split(line, 3);
                    Form mf = FormOf(app, p[1]);
                    switch (p[2].ToLowerInvariant())
                    {
                        case "add": app.ActivateMenuItem("1282"); break;
                        case "find": app.ActivateMenuItem("1281"); break;
                        case "update": mf.Mode = BoFormMode.fm_UPDATE_MODE; break;
                        default: mf.Mode = BoFormMode.fm_OK_MODE; break;
                    }
                    break;
                case "close":
                    FormOf(app, Split(line, 2)[1]).Close();
                    break;
                case "print":
                    Print(FormOf(app, Split(line, 2)[1]), output);
                    break;
                default:
                    throw new Exception("Unknown action: " + verb);
            }
            return true;
        }

        /// <summary>A user reaches only an item that is visible, enabled and on the form's pane.</summary>
        private static Item Usable(Item item)
        {
            int pane = item.Form.PaneLevel;
            bool onPane = (item.FromPane == 0 && item.ToPane == 0) || (pane >= item.FromPane && pane <= item.ToPane);
            if (!item.Visible || !onPane) throw new Exception("Item " + item.UniqueID + " is not visible");
            if (!item.Enabled) throw new Exception("Item " + item.UniqueID + " is disabled");
            return item;
        }

        /// <summary>Sets an item's value as a user does, with the item's events.</summary>
        private static void SetItem(Item item, string value)
        {
            Form form = item.Form;
            object s = item.Obj;
            if (s is CheckBox)
            {
                if (((CheckBox)s).Checked != (value == "1" || value == ((CheckBox)s).ValOn || value.Equals("true", StringComparison.OrdinalIgnoreCase))) item.Click();
            }
            else if (s is OptionBtn) item.Click();
            else if (s is ComboBox)
            {
                var c = (ComboBox)s;
                int i = c.ValidValues.Find(value, BoSearchKey.psk_ByValue);
                if (i < 0) i = c.ValidValues.Find(value, BoSearchKey.psk_ByDescription);
                if (i < 0) throw new Exception("No valid value " + value + " in " + item.UniqueID);
                var pVal = form.NewEvent(BoEventTypes.et_COMBO_SELECT, true, item.UniqueID);
                pVal.ItemChanged = true;
                form.RaiseAround(pVal, () => { c.Select(i, BoSearchKey.psk_Index); item.ChangedByUser(); });
            }
            else if (s is EditText)
            {
                form.ActiveItem = item.UniqueID;
                form.App.RaiseItem(form.NewEvent(BoEventTypes.et_GOT_FOCUS, false, item.UniqueID));
                ((EditText)s).String = value;
                item.ChangedByUser();
                item.UserValidate();
            }
            else if (s is StaticText) ((StaticText)s).Caption = value;
            else throw new Exception("Item " + item.UniqueID + " takes no value");
        }

        private static void SetCell(Item item, string col, int row, string value)
        {
            Form form = item.Form;
            if (item.Obj is Grid)
            {
                var g = (Grid)item.Obj;
                g.DataTable.SetValue(col, row, value);
                var pv = form.NewEvent(BoEventTypes.et_VALIDATE, true, item.UniqueID, col, row);
                pv.ItemChanged = true;
                form.RaiseAround(pv, null);
                return;
            }
            var m = (Matrix)item.Obj;
            Column c = m.Columns.Item(col);
            Cell cell = EditableCell(m, col, row);
            if (c.Type == BoFormItemTypes.it_CHECK_BOX)
            {
                if (((CheckBox)cell.Obj).Checked != (value == "1" || value == c.ValOn)) cell.Click(BoCellClickType.ct_Regular);
                return;
            }
            Focus(item, col, row);
            if (c.Type == BoFormItemTypes.it_COMBO_BOX)
            {
                var cb = (ComboBox)cell.Obj;
                int i = cb.ValidValues.Find(value, BoSearchKey.psk_ByValue);
                if (i < 0) i = cb.ValidValues.Find(value, BoSearchKey.psk_ByDescription);
                if (i < 0) throw new Exception("No valid value " + value + " in " + col);
                var pVal = form.NewEvent(BoEventTypes.et_COMBO_SELECT, true, item.UniqueID, col, row);
                pVal.ItemChanged = true;
                form.RaiseAround(pVal, () => cb.Select(i, BoSearchKey.psk_Index));
            }
            else
            {
                ((EditText)cell.Obj).String = value;
                var pVal = form.NewEvent(BoEventTypes.et_VALIDATE, true, item.UniqueID, col, row);
                pVal.ItemChanged = true;
                if (form.RaiseAround(pVal, null)) form.RaiseAround(form.NewEvent(BoEventTypes.et_LOST_FOCUS, true, item.UniqueID, col, row), null);
            }
            if (c.AffectsFormMode && form.Mode == BoFormMode.fm_OK_MODE) form.Mode = BoFormMode.fm_UPDATE_MODE;
        }

        private static Cell EditableCell(Matrix m, string col, int row)
        {
            Column c = m.Columns.Item(col);
            bool editable;
            if (!c.Editable || (m.CommonSetting.Editable.TryGetValue(row + "/" + (m.Columns.List.IndexOf(c) + 1), out editable) && !editable)
                || (m.CommonSetting.Editable.TryGetValue(row + "/*", out editable) && !editable))
                throw new Exception("Cell " + col + "/" + row + " is not editable");
            return c.Cells.Item(row);
        }

        /// <summary>The item (a matrix: its cell) gets the focus.</summary>
        private static void Focus(Item item, string col, int row)
        {
            item.Form.ActiveItem = item.UniqueID;
            var m = item.Obj as Matrix;
            if (m != null) m.SetCellFocus(row, m.Columns.List.IndexOf(m.Columns.Item(col)));
        }

        /// <summary>The edit text of an item (a matrix: of its cell) that a user types or chooses into.</summary>
        private static EditText TextOf(Item item, string col, int row)
        {
            var e = (item.Obj is Matrix ? EditableCell((Matrix)item.Obj, col, row).Obj : item.Obj) as EditText;
            if (e == null) throw new Exception("Item " + item.UniqueID + " takes no text");
            Focus(item, col, row);
            return e;
        }

        // The keys that type names in braces.
        private static readonly Dictionary<string, int> callaza_s_keys = new Dictionary<string, int> { { "{BACKSPACE}", 8 }, { "{TAB}", 9 }, { "{ENTER}", 13 } };

        /// <summary>
        /// Types as a user does: each key is et_KEY_DOWN before and after (CharPressed), a character
        /// going into the value between them; the tab then leaves the item (et_VALIDATE, et_LOST_FOCUS).
        /// </summary>
        private static void TypeKeys(Item item, string col, int row, string text)
        {
            Form form = item.Form;
            EditText e = TextOf(item, col, row);
            for (int i = 0; i < text.Length; i++)
            {
                int key, end = text.IndexOf('}', i);
                if (text[i] == '{' && end > i && callaza_s_keys.TryGetValue(text.Substring(i, end - i + 1), out key)) i = end;
                else key = text[i];
                var pVal = form.NewEvent(BoEventTypes.et_KEY_DOWN, true, item.UniqueID, col, row);
                pVal.CharPressed = key;
                form.RaiseAround(pVal, () =>
                {
                    if (key == 8 && e.String.Length > 0) e.String = e.String.Substring(0, e.String.Length - 1);
                    else if (key >= 32) e.String += (char)key;
                    else return;
                    if (col == "") item.ChangedByUser();
                });
                if (key == 9) item.UserValidate(col, row);
            }
        }

        // The tables of the client's objects that the add-ons' choose-from-lists show (a user-defined object's: @<object>).
        private static readonly Dictionary<string, string> callaza_s_tables = new Dictionary<string, string>
        {
            { "1", "OACT" }, { "2", "OCRD" }, { "10", "OCRG" }, { "18", "OPCH" }, { "20", "OPDN" }, { "23", "OQUT" }, { "73", "OSCN" }, { "147", "OPYM" }, { "215", "OPDT" }
        };

        /// <summary>
        /// Chooses from the list as the client does: et_CHOOSE_FROM_LIST before the list opens; the
        /// rows of the list's object whose alias field holds the value are chosen, the value goes into
        /// the item and the event after carries the chosen rows (SelectedObjects).
        /// </summary>
        private static void Choose(Item item, string col, int row, string value)
        {
            Form form = item.Form;
            EditText e = TextOf(item, col, row);
            Column c = item.Obj is Matrix ? ((Matrix)item.Obj).Columns.Item(col) : null;
            string uid = c != null ? c.ChooseFromListUID : e.ChooseFromListUID, alias = c != null ? c.ChooseFromListAlias : e.ChooseFromListAlias;
            ChooseFromList cfl = form.ChooseFromLists.Item(uid);
            var pVal = form.NewEvent(BoEventTypes.et_CHOOSE_FROM_LIST, true, item.UniqueID, col, row);
            pVal.ChooseFromListUID = uid;
            form.RaiseAround(pVal, () =>
            {
                string table;
                if (!callaza_s_tables.TryGetValue(cfl.ObjectType, out table)) table = "@" + cfl.ObjectType;
                DataTable chosen = Db.Table("SELECT * FROM " + Db.Quote(table) + " WHERE " + Db.Quote(alias) + " = @p0", value);
                if (chosen.Rows.Count == 0) throw new Exception("No " + alias + " " + value + " in the list " + uid);
                e.Value = value;
                if (c == null) item.ChangedByUser();
                pVal.ItemChanged = true;
                pVal.SelectedObjects = chosen;
            });
        }

        private static void SelectRow(Item item, int row, string col, string kind)
        {
            BoCellClickType type = kind == "double" ? BoCellClickType.ct_Double : kind == "link" ? BoCellClickType.ct_Linked : BoCellClickType.ct_Regular;
            if (item.Obj is Grid)
            {
                var g = (Grid)item.Obj;
                Form form = item.Form;
                BoEventTypes et = type == BoCellClickType.ct_Double ? BoEventTypes.et_DOUBLE_CLICK : type == BoCellClickType.ct_Linked ? BoEventTypes.et_MATRIX_LINK_PRESSED : BoEventTypes.et_CLICK;
                form.RaiseAround(form.NewEvent(et, true, item.UniqueID, col, row), () => { g.Selected.Clear(); g.Selected.Add(row); });
                return;
            }
            var m = (Matrix)item.Obj;
            Column c = col != "" ? m.Columns.Item(col) : m.Columns.Item(0);
            c.Cells.Item(row).Click(type);
        }

        private static void PrintMenus(Menus menus, string indent, TextWriter output)
        {
            foreach (MenuItem m in menus)
            {
                output.WriteLine(indent + m.UID + " " + m.String);
                PrintMenus(m.SubMenus, indent + "  ", output);
            }
        }

        /// <summary>Prints the form's items with their values and the rows of its matrices and grids.</summary>
        private static void Print(Form f, TextWriter output)
        {
            output.WriteLine("form " + f.UniqueID + " type=" + f.TypeEx + " mode=" + f.Mode + " pane=" + f.PaneLevel + " title=" + f.Title);
            foreach (Item it in f.Items.All)
            {
                object s = it.Obj;
                string v = null;
                if (s is EditText) v = ((EditText)s).String;
                else if (s is ComboBox) { var c = (ComboBox)s; v = c.Value + (c.Selected != null ? " (" + c.Selected.Description + ")" : ""); }
                else if (s is CheckBox) v = ((CheckBox)s).Checked ? "checked" : "unchecked";
                else if (s is OptionBtn) v = ((OptionBtn)s).Selected ? "selected" : "not selected";
                else if (s is StaticText) v = ((StaticText)s).Caption;
                else if (s is Button) v = "[" + ((Button)s).Caption + "]";
                else if (s is Folder) v = "[" + ((Folder)s).Caption + "]" + (((Folder)s).Selected ? " selected" : "");
                string flags = (it.Visible ? "" : " hidden") + (it.Enabled ? "" : " disabled");
                if (s is Matrix)
                {
                    var m = (Matrix)s;
                    output.WriteLine("  " + it.UniqueID + ": matrix, " + m.RowCount + " rows" + flags);
                    var head = new StringBuilder("    row");
                    foreach (Column c in m.Columns.List) head.Append(" | " + c.UniqueID + (c.Title != c.UniqueID ? " (" + c.Title + ")" : ""));
                    output.WriteLine(head);
                    for (int r = 1; r <= m.RowCount; r++)
                    {
                        var sb = new StringBuilder("    " + r);
                        foreach (Column c in m.Columns.List)
                        {
                            object cs = c.Cells.Item(r).Obj;
                            sb.Append(" | " + (cs is EditText ? ((EditText)cs).String : cs is ComboBox ? ((ComboBox)cs).Value : ((CheckBox)cs).Checked ? "Y" : "N"));
                        }
                        output.WriteLine(sb);
                    }
                }
                else if (s is Grid)
                {
                    DataTable t = ((Grid)s).DataTable;
                    output.WriteLine("  " + it.UniqueID + ": grid, " + (t != null ? t.Rows.Count : 0) + " rows" + flags);
                    if (t == null) continue;
                    var head = new StringBuilder("    row");
                    foreach (DataColumn c in t.Columns) head.Append(" | " + c.Name);
                    output.WriteLine(head);
                    for (int r = 0; r < t.Rows.Count; r++)
                    {
                        var sb = new StringBuilder("    " + r);
                        for (int c = 0; c < t.Columns.Count; c++) sb.Append(" | " + Db.ToText(t.RowList[r][c], t.Columns.List[c].Type));
                        output.WriteLine(sb);
                    }
                }
                else if (v != null) output.WriteLine("  " + it.UniqueID + ": " + v + flags);
            }
        }
    }
}
