// Stands in for the ERP client's UI API: builds forms from the client's form batch XML
// (Application/forms/action[@type=add|update]/form with datasources, items, columns ...).
using System;
using System.Collections.Generic;
using System.Xml;

namespace SAPbouiCOM
{
    internal static class FormXml
    {
        // Attributes are matched without regard to case (the files write FormType, formtype ...).
        private static string A(XmlElement e, string name, string def = "")
        {
            foreach (XmlAttribute a in e.Attributes)
                if (string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase)) return a.Value;
            return def;
        }

        private static int I(XmlElement e, string name, int def)
        {
            int i;
            return int.TryParse(A(e, name), out i) ? i : def;
        }

        private static bool B(XmlElement e, string name, bool def)
        {
            string s = A(e, name);
            return s == "" ? def : s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) || s.Equals("Y", StringComparison.OrdinalIgnoreCase);
        }

        private static T E<T>(string s, T def) where T : struct
        {
            T v;
            return s != "" && Enum.TryParse(s, true, out v) ? v : def;
        }

        // The "add" (or "update") actions' child elements of a given name under a parent element.
        private static IEnumerable<XmlElement> Added(XmlElement parent, string container, string child)
        {
            foreach (XmlNode c in parent.ChildNodes)
            {
                var ce = c as XmlElement;
                if (ce == null || !string.Equals(ce.Name, container, StringComparison.OrdinalIgnoreCase)) continue;
                foreach (XmlNode a in ce.ChildNodes)
                {
                    var ae = a as XmlElement;
                    if (ae == null) continue;
                    if (string.Equals(ae.Name, "action", StringComparison.OrdinalIgnoreCase))
                    {
                        foreach (XmlNode x in ae.ChildNodes)
                            if (x is XmlElement && string.Equals(x.Name, child, StringComparison.OrdinalIgnoreCase)) yield return (XmlElement)x;
                    }
                    else if (string.Equals(ae.Name, child, StringComparison.OrdinalIgnoreCase)) yield return ae;
                }
            }
        }

        private static XmlElement Child(XmlElement parent, string name)
        {
            foreach (XmlNode c in parent.ChildNodes)
                if (c is XmlElement && string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase)) return (XmlElement)c;
            return null;
        }

        /// <summary>Adds (or updates) the forms of the XML and gives them; cp overrides the uid and type.</summary>
        internal static List<Form> Load(Application app, string xml, FormCreationParams cp)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            var result = new List<Form>();
            foreach (XmlElement action in doc.SelectNodes("//forms/action"))
                foreach (XmlNode n in action.ChildNodes)
                {
                    var fe = n as XmlElement;
                    if (fe == null || fe.Name != "form") continue;
                    string uid = cp != null && cp.UniqueID != "" ? cp.UniqueID : A(fe, "uid");
                    if (A(action, "type") == "update")
                    {
                        Form existing = app.Forms.Item(uid);
                        Fill(existing, fe);
                        result.Add(existing);
                        continue;
                    }
                    string type = cp != null && cp.FormType != "" ? cp.FormType : A(fe, "FormType", A(fe, "appformnumber"));
                    var f = new Form(app, uid, type);
                    f.Title = A(fe, "title");
                    f.Visible = B(fe, "visible", true);
                    f.DefButton = A(fe, "default_button");
                    f.PaneLevel = I(fe, "pane", 0);
                    f.Left = I(fe, "left", 0); f.Top = I(fe, "top", 0);
                    f.Width = I(fe, "width", f.Width); f.Height = I(fe, "height", f.Height);
                    f.ClientWidth = I(fe, "client_width", f.Width - 10); f.ClientHeight = I(fe, "client_height", f.Height - 30);
                    f.AutoManaged = B(fe, "AutoManaged", false);
                    f.BusinessObject.Type = cp != null && cp.ObjectType != "" ? cp.ObjectType : A(fe, "ObjectType");
                    Fill(f, fe);
                    foreach (DBDataSource d in f.DataSources.DBDataSources)
                    {
                        try { d.ClearToOne(); }
                        catch (Exception) { } // no company yet: the data source stays empty
                    }
                    f.Mode = (BoFormMode)I(fe, "mode", (int)BoFormMode.fm_OK_MODE);
                    app.Forms.Open(f);
                    result.Add(f);
                }
            return result;
        }

        private static void Fill(Form f, XmlElement fe)
        {
            XmlElement ds = Child(fe, "datasources");
            if (ds != null)
            {
                foreach (XmlElement d in Added(ds, "dbdatasources", "datasource")) f.DataSources.DBDataSources.Add(A(d, "tablename"));
                foreach (XmlElement d in Added(ds, "userdatasources", "datasource"))
                    f.DataSources.UserDataSources.Add(A(d, "uid"), E(A(d, "type"), BoDataType.dt_SHORT_TEXT), I(d, "size", 10));
                foreach (XmlElement d in Added(ds, "DataTables", "DataTable"))
                {
                    DataTable t = f.DataSources.DataTables.Add(A(d, "uid"));
                    XmlElement q = Child(d, "Query");
                    XmlElement cols = Child(d, "Columns");
                    if (cols != null)
                        foreach (XmlElement c in cols.SelectNodes("Column"))
                            t.Columns.Add(A(c, "uid"), E(A(c, "type"), BoFieldsType.ft_AlphaNumeric), I(c, "MaxLength", 0));
                    if (q != null && q.InnerText.Trim() != "") t.ExecuteQuery(q.InnerText);
                }
            }
            foreach (XmlElement ie in Added(fe, "items", "item")) AddItem(f, ie);
            foreach (XmlElement c in Added(fe, "ChooseFromListCollection", "ChooseFromList"))
                f.ChooseFromLists.Add(new ChooseFromListCreationParams { UniqueID = A(c, "UniqueID"), ObjectType = A(c, "ObjectType"), MultiSelection = B(c, "MultiSelection", false) });
            XmlElement db = Child(fe, "DataBrowser");
            if (db != null) f.DataBrowser.BrowseBy = A(db, "BrowseBy");
            XmlElement st = Child(fe, "Settings");
            if (st != null) { f.Settings.MatrixUID = A(st, "MatrixUID"); f.Settings.Enabled = B(st, "Enabled", true); }
        }

        private static void Bind(DataBind bind, XmlElement spec)
        {
            XmlElement b = spec != null ? Child(spec, "databind") : null;
            if (b != null && B(b, "databound", false)) bind.SetBound(true, A(b, "table"), A(b, "alias"));
        }

        private static void Values(ValidValues vv, XmlElement spec)
        {
            if (spec == null) return;
            foreach (XmlElement v in Added(spec, "ValidValues", "ValidValue")) vv.Add(A(v, "value"), A(v, "description"));
        }

        private static void AddItem(Form f, XmlElement ie)
        {
            Item item = f.Items.Add(A(ie, "uid"), (BoFormItemTypes)I(ie, "type", (int)BoFormItemTypes.it_EDIT));
            item.Left = I(ie, "left", 0); item.Top = I(ie, "top", 0);
            item.Width = I(ie, "width", item.Width); item.Height = I(ie, "height", item.Height);
            item.Visible = B(ie, "visible", true);
            item.Enabled = B(ie, "enabled", true);
            item.FromPane = I(ie, "from_pane", 0); item.ToPane = I(ie, "to_pane", 0);
            item.LinkTo = A(ie, "linkto");
            item.RightJustified = B(ie, "right_just", false);
            item.Description = A(ie, "description");
            item.AffectsFormMode = B(ie, "affectsFormMode", true);
            XmlElement spec = Child(ie, "specific");
            string caption = spec != null ? A(spec, "caption") : "";
            object s = item.Obj;
            if (s is StaticText) ((StaticText)s).Caption = caption;
            else if (s is Button) ((Button)s).Caption = caption;
            else if (s is Folder) { ((Folder)s).Caption = caption; ((Folder)s).Pane = spec != null ? I(spec, "pane", 0) : 0; }
            else if (s is EditText)
            {
                var e = (EditText)s;
                Bind(e.DataBind, spec);
                if (spec != null) { e.ChooseFromListUID = A(spec, "ChooseFromListUID"); e.ChooseFromListAlias = A(spec, "ChooseFromListAlias"); }
            }
            else if (s is ComboBox) { Bind(((ComboBox)s).DataBind, spec); Values(((ComboBox)s).ValidValues, spec); }
            else if (s is CheckBox)
            {
                var c = (CheckBox)s;
                c.Caption = caption;
                if (spec != null) { c.ValOn = A(spec, "val_on", "Y"); c.ValOff = A(spec, "val_off", "N"); }
                Bind(c.DataBind, spec);
            }
            else if (s is OptionBtn)
            {
                var o = (OptionBtn)s;
                o.Caption = caption;
                if (spec != null) { o.ValOn = A(spec, "val_on", "1"); o.ValOff = A(spec, "val_off", "0"); o.GroupWith(A(spec, "GroupWith")); }
                Bind(o.DataBind, spec);
            }
            else if (s is LinkedButton && spec != null)
            {
                ((LinkedButton)s).LinkedObjectType = A(spec, "linkedObjectType", A(spec, "linkedObject"));
                int lo;
                if (int.TryParse(((LinkedButton)s).LinkedObjectType, out lo)) ((LinkedButton)s).LinkedObject = (BoLinkedObject)lo;
            }
            else if (s is PictureBox && spec != null) ((PictureBox)s).Picture = A(spec, "picture");
            else if (s is Matrix && spec != null)
            {
                var m = (Matrix)s;
                m.SelectionMode = E(A(spec, "SelectionMode"), BoMatrixSelect.ms_Auto);
                foreach (XmlElement ce in Added(spec, "columns", "column"))
                {
                    Column col = m.Columns.Add(A(ce, "uid"), (BoFormItemTypes)I(ce, "type", (int)BoFormItemTypes.it_EDIT));
                    col.Title = A(ce, "title");
                    col.TitleObject.Sortable = B(ce, "sortable", false);
                    col.Description = A(ce, "description");
                    col.Width = I(ce, "width", col.Width);
                    col.Editable = B(ce, "editable", true);
                    col.Visible = B(ce, "visible", true);
                    col.RightJustified = B(ce, "right_just", false);
                    col.AffectsFormMode = B(ce, "AffectsFormMode", true);
                    col.ValOn = A(ce, "val_on", "Y");
                    col.ValOff = A(ce, "val_off", "N");
                    col.ChooseFromListUID = A(ce, "ChooseFromListUID");
                    col.ChooseFromListAlias = A(ce, "ChooseFromListAlias");
                    Bind(col.DataBind, ce);
                    Values(col.ValidValues, ce);
                }
            }
            else if (s is Grid && spec != null)
            {
                string dt = A(spec, "DataTable", A(spec, "datatable"));
                if (dt != "") ((Grid)s).DataTable = f.DataSources.DataTables.Item(dt);
            }
        }
    }
}
