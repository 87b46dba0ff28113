// Stands in for the ERP client's UI API: what the client does with the record of a form of a
// user-defined object (button "1" in Add, Update and Find mode, the record-browsing menus).
// The first DB data source is the header table, keyed by Code (master data) or DocEntry
// (documents); the other DB data sources with that key column are its line tables.
using System;
using System.Collections.Generic;
using System.Text;

namespace SAPbouiCOM
{
    /// <summary>
    /// Writes, finds and browses a form's record directly through Db. Add and Update first push
    /// bound matrix rows into their data sources. They then write the header row and rewrite every
    /// line row that has any filled field, stamping it with the header's key and renumbering LineId
    /// from 1 and VisOrder from 0 by row index; Update first deletes the old lines by key. Add
    /// fills a blank DocEntry with the table's highest plus one and a blank DocNum from NNM1, else
    /// from the highest DocNum plus one, then raises the series' NextNumber past it. Find loads the
    /// lowest key matching the filled header fields and Browse a neighbouring key, both through
    /// Read; errors in Key, NextNumber and NextNumberUsed are swallowed.
    /// </summary>
    internal static class Udo
    {
        private static DBDataSource Header(Form f) { return f.DataSources.DBDataSources.Count > 0 ? f.DataSources.DBDataSources.Item(0) : null; }

        private static string KeyField(DBDataSource h) { return h.Fields.IndexOf("Code") >= 0 ? "Code" : "DocEntry"; }

        private static IEnumerable<DBDataSource> Lines(Form f, string key)
        {
            DBDataSource h = Header(f);
            foreach (DBDataSource d in f.DataSources.DBDataSources)
                if (d != h && d.Fields.IndexOf(key) >= 0) yield return d;
        }

        /// <summary>The key of the form's record as the client's XML (empty without a record).</summary>
        internal static string Key(Form f)
        {
            try
            {
                DBDataSource h = Header(f);
                if (h == null || h.Size == 0 || string.IsNullOrEmpty(f.BusinessObject.Type)) return "";
                string key = KeyField(h);
                return "<?xml version=\"1.0\" encoding=\"UTF-16\" ?><" + f.BusinessObject.Type + "Params><" + key + ">"
                    + System.Security.SecurityElement.Escape(h.GetValue(key, h.Offset).Trim()) + "</" + key + "></" + f.BusinessObject.Type + "Params>";
            }
            catch (Exception) { return ""; }
        }

        private static void FlushMatrices(Form f)
        {
            foreach (Item it in f.Items.All)
            {
                var m = it.Obj as Matrix;
                if (m == null) continue;
                foreach (Column c in m.Columns.List)
                    if (c.DataBind.DataBound && f.DataSources.DBDataSources.Find(c.DataBind.TableName) != null) { m.FlushToDataSource(); break; }
            }
        }

        private static void Insert(DBDataSource d, int record)
        {
            var cols = new List<string>();
            var args = new List<object>();
            foreach (Field fl in d.Fields)
            {
                string v = d.GetValue(fl.Name, record);
                if (v.Trim() == "") continue;
                cols.Add(Db.Quote(fl.Name));
                args.Add(Db.FromText(v, fl.Type));
            }
            var ps = new List<string>();
            for (int i = 0; i < args.Count; i++) ps.Add("@p" + i);
            Db.Run("INSERT INTO " + Db.Quote(d.TableName) + " (" + string.Join(", ", cols) + ") VALUES (" + string.Join(", ", ps) + ")", args.ToArray());
        }

        private static int Max(string table, string column)
        {
            List<object[]> rows = Db.Rows("SELECT COALESCE(MAX(" + Db.Quote(column) + "), 0) FROM " + Db.Quote(table));
            return Convert.ToInt32(rows[0][0]);
        }

        /// <summary>Adds the form's record: the header (new DocEntry, DocNum) and its lines.</summary>
        internal static void Add(Form f)
        {
            FlushMatrices(f);
            DBDataSource h = Header(f);
            if (h.Size == 0) h.InsertRecord(0);
            h.Offset = 0;
            string key = KeyField(h);
            if (h.Fields.IndexOf("DocEntry") >= 0 && h.GetValue("DocEntry", 0).Trim() == "") h.SetValue("DocEntry", 0, (Max(h.TableName, "DocEntry") + 1).ToString());
            if (h.Fields.IndexOf("DocNum") >= 0 && h.GetValue("DocNum", 0).Trim() == "")
                h.SetValue("DocNum", 0, NextNumber(f, h.Fields.IndexOf("Series") >= 0 ? h.GetValue("Series", 0).Trim() : "", f.BusinessObject.Type).ToString());
            if (h.Fields.IndexOf("Object") >= 0 && h.GetValue("Object", 0).Trim() == "") h.SetValue("Object", 0, f.BusinessObject.Type);
            Insert(h, 0);
            WriteLines(f, h, key);
            NextNumberUsed(h);
        }

        /// <summary>Updates the form's record: the header's fields and its lines (written anew).</summary>
        internal static void Update(Form f)
        {
            FlushMatrices(f);
            DBDataSource h = Header(f);
            string key = KeyField(h);
            var sets = new List<string>();
            var args = new List<object>();
            foreach (Field fl in h.Fields)
            {
                if (fl.Name == key) continue;
                args.Add(Db.FromText(h.GetValue(fl.Name, h.Offset), fl.Type));
                sets.Add(Db.Quote(fl.Name) + " = @p" + (args.Count - 1));
            }
            args.Add(Db.FromText(h.GetValue(key, h.Offset), h.Fields.Item(key).Type));
            Db.Run("UPDATE " + Db.Quote(h.TableName) + " SET " + string.Join(", ", sets) + " WHERE " + Db.Quote(key) + " = @p" + (args.Count - 1), args.ToArray());
            foreach (DBDataSource d in Lines(f, key))
                Db.Run("DELETE FROM " + Db.Quote(d.TableName) + " WHERE " + Db.Quote(key) + " = @p0", new[] { args[args.Count - 1] });
            WriteLines(f, h, key);
        }

        private static void WriteLines(Form f, DBDataSource h, string key)
        {
            string keyValue = h.GetValue(key, h.Offset);
            foreach (DBDataSource d in Lines(f, key))
                for (int r = 0; r < d.Size; r++)
                {
                    bool empty = true;
                    foreach (Field fl in d.Fields) if (fl.Name != key && fl.Name != "LineId" && fl.Name != "VisOrder" && d.GetValue(fl.Name, r).Trim() != "") empty = false;
                    if (empty) continue;
                    d.SetValue(key, r, keyValue);
                    if (d.Fields.IndexOf("LineId") >= 0) d.SetValue("LineId", r, (r + 1).ToString());
                    if (d.Fields.IndexOf("VisOrder") >= 0) d.SetValue("VisOrder", r, r.ToString());
                    Insert(d, r);
                }
        }

        /// <summary>Finds the first record that matches the fields filled in Find mode and loads it.</summary>
        internal static bool Find(Form f)
        {
            DBDataSource h = Header(f);
            var conds = new Conditions();
            if (h.Size > 0)
                foreach (Field fl in h.Fields)
                {
                    string v = h.GetValue(fl.Name, h.Offset).Trim();
                    if (v == "") continue;
                    Condition c = conds.Add();
                    c.Alias = fl.Name;
                    c.CondVal = v;
                    c.Relationship = BoConditionRelationship.cr_AND;
                }
            var args = new List<object>();
            string where = Db.Where(conds, args, h.FieldType);
            string key = KeyField(h);
            List<object[]> rows = Db.Rows("SELECT " + Db.Quote(key) + " FROM " + Db.Quote(h.TableName) + (where != "" ? " WHERE " + where : "")
                + " ORDER BY " + Db.Quote(key) + " LIMIT 1", args.ToArray());
            if (rows.Count == 0)
            {
                f.App.StatusBar.SetText("No matching records found", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Warning);
                return false;
            }
            Read(f, rows[0][0]);
            return true;
        }

        /// <summary>Reads a record by its key into the header and line data sources.</summary>
        private static void Read(Form f, object keyValue)
        {
            DBDataSource h = Header(f);
            string key = KeyField(h);
            h.Load(Db.Records("SELECT * FROM " + Db.Quote(h.TableName) + " WHERE " + Db.Quote(key) + " = @p0", keyValue));
            foreach (DBDataSource d in Lines(f, key))
                d.Load(Db.Records("SELECT * FROM " + Db.Quote(d.TableName) + " WHERE " + Db.Quote(key) + " = @p0" + (d.Fields.IndexOf("LineId") >= 0 ? " ORDER BY \"LineId\"" : ""), keyValue));
        }

        /// <summary>The record-browsing menus: 1288 next, 1289 previous, 1290 first, 1291 last.</summary>
        internal static void Browse(Form f, string menuUID)
        {
            DBDataSource h = Header(f);
            if (h == null || string.IsNullOrEmpty(f.BusinessObject.Type)) return;
            string key = KeyField(h);
            string cur = h.Size > 0 ? h.GetValue(key, h.Offset).Trim() : "";
            bool noCurrent = cur == "" || f.Mode == BoFormMode.fm_ADD_MODE || f.Mode == BoFormMode.fm_FIND_MODE;
            string table = Db.Quote(h.TableName), k = Db.Quote(key);
            string sql;
            object[] args = new object[0];
            if (menuUID == "1290" || (menuUID == "1288" && noCurrent)) sql = "SELECT MIN(" + k + ") FROM " + table;
            else if (menuUID == "1291" || menuUID == "1289" && noCurrent) sql = "SELECT MAX(" + k + ") FROM " + table;
            else
            {
                args = new[] { Db.FromText(cur, h.Fields.Item(key).Type) };
                sql = menuUID == "1288" ? "SELECT MIN(" + k + ") FROM " + table + " WHERE " + k + " > @p0" : "SELECT MAX(" + k + ") FROM " + table + " WHERE " + k + " < @p0";
            }
            List<object[]> rows = Db.Rows(sql, args);
            if (rows.Count == 0 || rows[0][0] == null || Convert.ToString(rows[0][0]) == "") return;
            Read(f, rows[0][0]);
            f.LoadedRecord();
        }

        /// <summary>The next number of a series (NNM1.NextNumber), else one more than the table's highest DocNum.</summary>
        internal static int NextNumber(Form f, string series, string objectType)
        {
            try
            {
                List<object[]> rows = Db.Rows("SELECT \"NextNumber\" FROM \"NNM1\" WHERE CAST(\"Series\" AS VARCHAR) = @p0", series ?? "");
                if (rows.Count > 0 && rows[0][0] != null) return Convert.ToInt32(rows[0][0]);
            }
            catch (Exception) { }
            DBDataSource h = Header(f);
            return h != null && h.Fields.IndexOf("DocNum") >= 0 ? Max(h.TableName, "DocNum") + 1 : 1;
        }

        private static void NextNumberUsed(DBDataSource h)
        {
            if (h.Fields.IndexOf("Series") < 0 || h.Fields.IndexOf("DocNum") < 0) return;
            try
            {
                Db.Run("UPDATE \"NNM1\" SET \"NextNumber\" = @p0 WHERE CAST(\"Series\" AS VARCHAR) = @p1 AND \"NextNumber\" <= @p2",
                    new object[] { long.Parse(h.GetValue("DocNum", 0).Trim()) + 1, h.GetValue("Series", 0).Trim(), long.Parse(h.GetValue("DocNum", 0).Trim()) });
            }
            catch (Exception) { }
        }
    }
}
