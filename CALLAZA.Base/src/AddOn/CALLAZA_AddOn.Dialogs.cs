/*
 * The add-on's file and folder dialogs: each public method builds a WinForms dialog, shows it and
 * returns the chosen path, or "" when the dialog ends with anything but OK. The shorter overloads
 * forward to longer ones, filling in a null owner and, for saving text, UTF-8. Single-extension
 * filters come from CALLAZA_m_Filter, and owner handling from CALLAZA_m_Show; the Hashtable open
 * dialog builds its own filter and always shows unowned. Saving text first asks for the path
 * through CALLAZA_m_SetFileDialog, then writes the file only when a path came back.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace CALLAZA.Base.AddOn
{
    /// <summary>
    /// File dialogs of the add-ons (the callers run them on a single-threaded apartment thread).
    /// Each returns the chosen path, or "" when the user cancels.
    /// </summary>
    public partial class CALLAZA_AddOn
    {
        /// <summary>
        /// Open-file dialog in a directory for files of one extension (e.g. "CSV", "xml").
        /// </summary>
        public string CALLAZA_m_OpenFileDialog(string callaza_a_sInitialDirectory, string callaza_a_sTitle, string callaza_a_sExtension)
        {
            return CALLAZA_m_OpenFileDialog(callaza_a_sInitialDirectory, callaza_a_sTitle, callaza_a_sExtension, null);
        }

        /// <summary>As above, the dialog owned by a window (null: none).</summary>
        public string CALLAZA_m_OpenFileDialog(string callaza_a_sInitialDirectory, string callaza_a_sTitle, string callaza_a_sExtension, object callaza_a_oOwner)
        {
            // The using block disposes the dialog, so FileName is read inside it, before disposal.
            using (OpenFileDialog callaza_l_dlg = new OpenFileDialog())
            {
                callaza_l_dlg.InitialDirectory = callaza_a_sInitialDirectory;
                callaza_l_dlg.Title = callaza_a_sTitle;
                callaza_l_dlg.Filter = CALLAZA_m_Filter(callaza_a_sExtension);
                // The dialog will not accept the name of a file that does not exist, so a returned
                // path names an existing file when the user confirms.
                callaza_l_dlg.CheckFileExists = true;
                return CALLAZA_m_Show(callaza_l_dlg, callaza_a_oOwner) ? callaza_l_dlg.FileName : "";
            }
        }

        /// <summary>
        /// True only for OK; Cancel or closing the dialog gives false, which the callers turn into
        /// "".
        /// </summary>
        private static bool CALLAZA_m_Show(CommonDialog callaza_a_dlg, object callaza_a_oOwner)
        {
            // The as cast gives null for anything that is not an IWin32Window, including null
            // itself, so such an owner shows the dialog unowned instead of throwing.
            IWin32Window callaza_l_owner = callaza_a_oOwner as IWin32Window;
            return (callaza_l_owner != null ? callaza_a_dlg.ShowDialog(callaza_l_owner) : callaza_a_dlg.ShowDialog()) == DialogResult.OK;
        }

        /// <summary>
        /// Open-file dialog with filters: extension (e.g. "csv") -> description.
        /// </summary>
        public string CALLAZA_m_OpenFileDialog(string callaza_a_sInitialDirectory, System.Collections.Hashtable callaza_a_htFilter)
        {
            using (OpenFileDialog callaza_l_dlg = new OpenFileDialog())
            {
                StringBuilder callaza_l_sbFilter = new StringBuilder();
                foreach (System.Collections.DictionaryEntry callaza_l_de in callaza_a_htFilter)
                {
                    // Leading dots and asterisks are cut, so the keys ".csv", "*.csv" and "csv"
                    // all give "csv".
                    string callaza_l_sExt = callaza_l_de.Key.ToString().TrimStart('.', '*');
                    // Example: {"csv" -> "Text files"} gives "Text files (*.csv)|*.csv"; further
                    // pairs are joined with "|" in the Hashtable's enumeration order, which is not
                    // sorted.
                    callaza_l_sbFilter.Append(callaza_l_sbFilter.Length > 0 ? "|" : "").Append(callaza_l_de.Value).Append(" (*.").Append(callaza_l_sExt).Append(")|*.").Append(callaza_l_sExt);
                }
                callaza_l_dlg.InitialDirectory = callaza_a_sInitialDirectory;
                // An empty table falls back to the all-files filter, so Filter is never set to an
                // empty string.
                callaza_l_dlg.Filter = callaza_l_sbFilter.Length > 0 ? callaza_l_sbFilter.ToString() : "*.*|*.*";
                callaza_l_dlg.CheckFileExists = true;
                return callaza_l_dlg.ShowDialog() == DialogResult.OK ? callaza_l_dlg.FileName : "";
            }
        }

        /// <summary>
        /// Save-file dialog proposing a file name; returns the chosen path.
        /// </summary>
        public string CALLAZA_m_SetFileDialog(string callaza_a_sInitialDirectory, string callaza_a_sFileName, string callaza_a_sTitle, string callaza_a_sExtension)
        {
            return CALLAZA_m_SetFileDialog(callaza_a_sInitialDirectory, callaza_a_sFileName, callaza_a_sTitle, callaza_a_sExtension, null);
        }

        /// <summary>
        /// No CheckFileExists here, so a new file name is accepted.
        /// </summary>
        public string CALLAZA_m_SetFileDialog(string callaza_a_sInitialDirectory, string callaza_a_sFileName, string callaza_a_sTitle, string callaza_a_sExtension, object callaza_a_oOwner)
        {
            using (SaveFileDialog callaza_l_dlg = new SaveFileDialog())
            {
                callaza_l_dlg.InitialDirectory = callaza_a_sInitialDirectory;
                callaza_l_dlg.FileName = callaza_a_sFileName;
                callaza_l_dlg.Title = callaza_a_sTitle;
                callaza_l_dlg.Filter = CALLAZA_m_Filter(callaza_a_sExtension);
                // DefaultExt is appended when the user types a name without an extension.
                callaza_l_dlg.DefaultExt = callaza_a_sExtension;
                return CALLAZA_m_Show(callaza_l_dlg, callaza_a_oOwner) ? callaza_l_dlg.FileName : "";
            }
        }

        /// <summary>
        /// Asks where to save a text and writes it there in the given encoding; returns the path.
        /// </summary>
        public string CALLAZA_m_SaveFileDialog(string callaza_a_sContent, string callaza_a_sInitialDirectory, string callaza_a_sFileName, string callaza_a_sTitle, string callaza_a_sExtension, Encoding callaza_a_clsEncoding)
        {
            return CALLAZA_m_SaveFileDialog(callaza_a_sContent, callaza_a_sInitialDirectory, callaza_a_sFileName, callaza_a_sTitle, callaza_a_sExtension, null, callaza_a_clsEncoding);
        }

        /// <summary>As above, the dialog owned by a window (null: none).</summary>
        public string CALLAZA_m_SaveFileDialog(string callaza_a_sContent, string callaza_a_sInitialDirectory, string callaza_a_sFileName, string callaza_a_sTitle, string callaza_a_sExtension, object callaza_a_oOwner, Encoding callaza_a_clsEncoding)
        {
            string callaza_l_sPath = CALLAZA_m_SetFileDialog(callaza_a_sInitialDirectory, callaza_a_sFileName, callaza_a_sTitle, callaza_a_sExtension, callaza_a_oOwner);
            // A cancelled dialog returns "", so no file is written and "" goes back to the caller.
            if (callaza_l_sPath != "")
            {
                // Creates or overwrites the file; I/O errors are not caught and reach the caller.
                File.WriteAllText(callaza_l_sPath, callaza_a_sContent, callaza_a_clsEncoding);
            }
            return callaza_l_sPath;
        }

        public string CALLAZA_m_SaveFileDialog(string callaza_a_sContent, string callaza_a_sInitialDirectory, string callaza_a_sFileName, string callaza_a_sTitle, string callaza_a_sExtension)
        {
            // Encoding.UTF8 makes File.WriteAllText write a byte order mark ahead of the text.
            return CALLAZA_m_SaveFileDialog(callaza_a_sContent, callaza_a_sInitialDirectory, callaza_a_sFileName, callaza_a_sTitle, callaza_a_sExtension, Encoding.UTF8);
        }

        /// <summary>
        /// Folder dialog starting at a special folder; returns the chosen folder.
        /// </summary>
        public string CALLAZA_m_FolderBrowserDialog(Environment.SpecialFolder callaza_a_RootFolder, string callaza_a_sDescription)
        {
            using (FolderBrowserDialog callaza_l_dlg = new FolderBrowserDialog())
            {
                callaza_l_dlg.RootFolder = callaza_a_RootFolder;
                callaza_l_dlg.Description = callaza_a_sDescription;
                // The folder dialog is always shown without an owner.
                return CALLAZA_m_Show(callaza_l_dlg, null) ? callaza_l_dlg.SelectedPath : "";
            }
        }

        public string CALLAZA_m_FolderBrowserDialog(Environment.SpecialFolder callaza_a_RootFolder, string callaza_a_sDescription, SAPbouiCOM.Form callaza_a_sboForm)
        {
            return CALLAZA_m_FolderBrowserDialog(callaza_a_RootFolder, callaza_a_sDescription);
        }

        /// <summary>
        /// Example: "csv" gives "CSV (*.csv)|*.csv|*.*|*.*", a typed filter followed by all files;
        /// null or "" gives only "*.*|*.*".
        /// </summary>
        private static string CALLAZA_m_Filter(string callaza_a_sExtension)
        {
            if (string.IsNullOrEmpty(callaza_a_sExtension))
            {
                return "*.*|*.*";
            }
            string callaza_l_sExt = callaza_a_sExtension.TrimStart('.', '*');
            // Only the description is upper-cased; the pattern keeps the extension as given, after
            // the leading dots and asterisks are trimmed.
            return callaza_l_sExt.ToUpperInvariant() + " (*." + callaza_l_sExt + ")|*." + callaza_l_sExt + "|*.*|*.*";
        }
    }
}
