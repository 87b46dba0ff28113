/*
 * Helpers that move text and grid data between SAP Business One forms, SQL and XML. The string
 * helpers replace or double characters that would break XML markup or a quoted SQL literal. Two
 * mirror methods copy rows between a form matrix and a System.Data.DataTable. They pair each
 * data-bound matrix column with the form user data source of the same alias, then pass each line
 * through GetLineData and SetLineData. The remaining methods fill placeholders in SQL text, run it
 * through CALLAZA_m_GetFirstValueFromRecord or CALLAZA_m_GetDataTable, and shape the first result
 * row into a string, count, list or hashtable.
 */
using System;
using System.Collections;
using System.Data;
using System.Runtime.InteropServices;

using SAPbouiCOM;
using SAPbobsCOM;
using Company = SAPbobsCOM.Company;
using DataTable = System.Data.DataTable;

using CALLAZA.Base;
using CALLAZA.Base.Bussiness;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {
        /// <summary>
        /// Checks only the length of the name, not whether a file exists. A name longer than
        /// callaza_i_iCUFDKELAROutFileSize returns false after a message box. For example, with a
        /// limit of 50, a 60-character name fails and a 50-character name passes.
        /// </summary>
        private bool CALLAZA_m_CheckFile(string callaza_a_sFileName)
        {
            bool bExists = true;
            if (callaza_a_sFileName.Length > callaza_i_iCUFDKELAROutFileSize)
            {
                bExists = false;
                // The message text is looked up by key, and its %par1% placeholder receives the
                // length limit.
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CheckFile_01");
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_i_iCUFDKELAROutFileSize.ToString());
                CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
            }
            return bExists;
        }

        /// <summary>
        /// Replaces each of &amp; &lt; &gt; ' " with a space, so the length never changes and no
        /// escaping is needed. For example, "A&amp;B &lt;x&gt;" becomes "A B  x ". A null input
        /// throws on the first Replace, and the catch rethrows it.
        /// </summary>
        public string CALLAZA_m_OcistiRetazecPreXML(string a_sInput)
        {
            string s = a_sInput;

            try
            {
                s = s.Replace("&", " ");
                s = s.Replace("<", " ");
                s = s.Replace(">", " ");
                s = s.Replace("'", " ");
                s = s.Replace("\"", " ");
            }
            catch (System.Exception e)
            {
                throw e;
            }

            return s;
        }

        /// <summary>
        /// Handles each of the five XML special characters on its own. A character that appears in
        /// the U_WELRILIO_NZXML setting becomes its entity, and any other becomes a space. For
        /// example, with the setting "&amp;&lt;", the input "a&lt;b'c" becomes "a&amp;lt;b c".
        /// </summary>
        public string CALLAZA_m_OcistiRetazecPreXML2(string a_sInput)
        {
            string s = a_sInput;

            try
            {
                // Only whether the setting text contains each of the five characters matters;
                // nothing else in it has any effect.
                string _prefix = p_Nastavenia["U_WELRILIO_NZXML"].ToString();
                // &amp; &lt; &gt; &apos; &quot;
                s = s.Replace("&", (_prefix.Contains("&") ? "&amp;" : " "));
                s = s.Replace("<", (_prefix.Contains("<") ? "&lt;" : " "));
                s = s.Replace(">", (_prefix.Contains(">") ? "&gt;" : " "));
                s = s.Replace("'", (_prefix.Contains("'") ? "&apos;" : " "));
                s = s.Replace("\"", (_prefix.Contains("\"") ? "&quot;" : " "));
            }
            catch (System.Exception e)
            {
                throw e;
            }

            return s;
        }

        /// <summary>
        /// Doubles every apostrophe so the text can sit inside a single-quoted SQL literal; for
        /// example, it's becomes it''s.
        /// </summary>
        public string CALLAZA_m_OcistiRetazecPreSQL(string a_sInput)
        {
            string s = a_sInput;

            try
            {
                s = s.Replace("'", "''");
            }
            catch (System.Exception e)
            {
                throw e;
            }

            return s;
        }

        /// <summary>
        /// Rebuilds the matrix from the table, adding one line per row. Matrix lines are 1-based,
        /// so DataRow n-1 fills line n. Only data-bound columns whose alias is also a DataTable
        /// column are filled, and each such alias must name a user data source on the form. Each
        /// line is loaded into the bound user data sources with GetLineData, the mapped sources are
        /// overwritten, and SetLineData writes the line back.
        /// </summary>
        public void CALLAZA_m_FillMatrixFromDataTable(Form callaza_a_sboForm, ref Matrix callaza_a_sboMatrix, ref DataTable callaza_a_dtData, bool a_bNumerate)
        {
            Columns l_sboMatrixColumns = null;

            UserDataSources l_sboUserDataSources = null;
            UserDataSource l_sboUserDataSource = null;

            ArrayList l_aColumns = new ArrayList();
            ArrayList l_aUserDataSources = new ArrayList();
            ArrayList l_aColumnsAlias = new ArrayList();

            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                // Clearing happens before the null and empty checks, so a null or empty table
                // leaves an empty matrix.
                callaza_a_sboMatrix.Clear();

                if (callaza_a_dtData != null)
                {
                    if (callaza_a_dtData.Rows.Count > 0)
                    {
                        // Adds all lines at once so the loop below can address them by number.
                        callaza_a_sboMatrix.AddRow(callaza_a_dtData.Rows.Count);

                        l_sboUserDataSources = callaza_a_sboForm.DataSources.UserDataSources;
                        l_sboMatrixColumns = callaza_a_sboMatrix.Columns;

                        string l_sColumnAlias = "";
                        // The three lists stay parallel: index i in each one refers to the same
                        // matrix column.
                        foreach (Column l_sboMatrixColumn in l_sboMatrixColumns)
                        {
                            if (l_sboMatrixColumn.DataBind.DataBound)
                            {
                                l_sColumnAlias = l_sboMatrixColumn.DataBind.Alias;
                                if (callaza_a_dtData.Columns.Contains(l_sColumnAlias))
                                {
                                    l_sboUserDataSource = l_sboUserDataSources.Item(l_sColumnAlias);

                                    l_aColumns.Add(l_sboMatrixColumn);
                                    l_aColumnsAlias.Add(l_sColumnAlias);
                                    l_aUserDataSources.Add(l_sboUserDataSource);
                                }
                            }
                        }

                        int l_iRowNum = 0;
                        foreach (DataRow l_drData in callaza_a_dtData.Rows)
                        {
                            l_iRowNum = l_iRowNum + 1;

                            // Bound columns without a matching table column keep the line's
                            // current values, because GetLineData loads them and SetLineData
                            // writes them back unchanged.
                            callaza_a_sboMatrix.GetLineData(l_iRowNum);
                            foreach (Column l_sboMatrixColumn in l_aColumns)
                            {
                                // The position found here selects the matching alias and data
                                // source from the parallel lists.
                                int i = l_aColumns.IndexOf(l_sboMatrixColumn);

                                l_sboUserDataSource = (UserDataSource)l_aUserDataSources[i];
                                // When numbering, a column titled exactly "#" gets the 1-based
                                // line number instead of table data; for example, the third row
                                // shows "3".
                                if (a_bNumerate && l_sboMatrixColumn.Title == "#")
                                {
                                    l_sboUserDataSource.ValueEx = l_iRowNum.ToString();
                                }
                                else
                                {
                                    // An empty cell, including DBNull, writes
                                    // DBNull.Value.ToString() to the data source.
                                    if (l_drData[l_aColumnsAlias[i].ToString()].ToString() != "")
                                    {
                                        l_sboUserDataSource.ValueEx = l_drData[l_aColumnsAlias[i].ToString()].ToString();
                                    }
                                    else
                                    {
                                        l_sboUserDataSource.ValueEx = DBNull.Value.ToString();
                                    }
                                }
                            }
                            callaza_a_sboMatrix.SetLineData(l_iRowNum);
                        }
                    }
                }
                // Runs even when no rows were added.
                callaza_a_sboMatrix.SelectionMode = BoMatrixSelect.ms_Auto;
                return;
            }
            catch (System.Exception e)
            {
                throw e;
            }
            finally
            {
                // The finally block releases the COM wrappers held in the locals, whether the
                // method succeeds or throws, and then forces a garbage collection.
                if (l_sboMatrixColumns != null)
                {
                    if (Marshal.IsComObject(l_sboMatrixColumns)) Marshal.ReleaseComObject(l_sboMatrixColumns);
                    l_sboMatrixColumns = null;
                }
                if (l_sboUserDataSource != null)
                {
                    if (Marshal.IsComObject(l_sboUserDataSource)) Marshal.ReleaseComObject(l_sboUserDataSource);
                    l_sboUserDataSource = null;
                }
                if (l_sboUserDataSources != null)
                {
                    if (Marshal.IsComObject(l_sboUserDataSources)) Marshal.ReleaseComObject(l_sboUserDataSources);
                    l_sboUserDataSources = null;
                }
                l_aColumns = null;
                l_aUserDataSources = null;
                l_aColumnsAlias = null;

                System.GC.Collect();
            }
        }

        /// <summary>
        /// Mirrors CALLAZA_m_FillMatrixFromDataTable in the other direction. DataTable.Clear
        /// removes rows but keeps the schema, and one new row is added for each matrix line from 1
        /// to RowCount. Only columns whose alias already exists in the table are read. Other table
        /// columns in each new row keep their defaults.
        /// </summary>
        public void CALLAZA_m_FillDataTableFromMatrix(Form callaza_a_sboForm, ref Matrix callaza_a_sboMatrix, ref DataTable callaza_a_dtData, bool a_bNumerate)
        {
            Columns l_sboMatrixColumns = null;

            UserDataSources l_sboUserDataSources = null;
            UserDataSource l_sboUserDataSource = null;

            ArrayList l_aColumns = new ArrayList();
            ArrayList l_aUserDataSources = new ArrayList();
            ArrayList l_aColumnsAlias = new ArrayList();

            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                callaza_a_dtData.Clear();

                int l_iNumRows = callaza_a_sboMatrix.RowCount;
                if (l_iNumRows > 0)
                {
                    l_sboUserDataSources = callaza_a_sboForm.DataSources.UserDataSources;
                    l_sboMatrixColumns = callaza_a_sboMatrix.Columns;

                    string l_sColumnAlias = "";
                    foreach (Column l_sboMatrixColumn in l_sboMatrixColumns)
                    {
                        if (l_sboMatrixColumn.DataBind.DataBound)
                        {
                            l_sColumnAlias = l_sboMatrixColumn.DataBind.Alias;
                            if (callaza_a_dtData.Columns.Contains(l_sColumnAlias))
                            {
                                l_sboUserDataSource = l_sboUserDataSources.Item(l_sColumnAlias);

                                l_aColumns.Add(l_sboMatrixColumn);
                                l_aColumnsAlias.Add(l_sColumnAlias);
                                l_aUserDataSources.Add(l_sboUserDataSource);
                            }
                        }
                    }

                    DataRow l_drData;
                    for (int l_iRowNum = 1; l_iRowNum <= l_iNumRows; l_iRowNum++)
                    {
                        // Loads the line's cells into the bound user data sources so that ValueEx
                        // returns this line's values.
                        callaza_a_sboMatrix.GetLineData(l_iRowNum);

                        l_drData = callaza_a_dtData.NewRow();

                        foreach (Column l_sboMatrixColumn in l_aColumns)
                        {
                            int i = l_aColumns.IndexOf(l_sboMatrixColumn);

                            l_sboUserDataSource = (UserDataSource)l_aUserDataSources[i];
                            // When numbering, the "#" column is skipped, so generated line numbers
                            // are never stored in the table.
                            if (!(a_bNumerate && l_sboMatrixColumn.Title == "#"))
                            {
                                // An empty cell is stored as DBNull. Non-empty text is assigned as
                                // a string, and the DataRow converts it to the column's type or
                                // throws if it cannot.
                                if (l_sboUserDataSource.ValueEx != "")
                                {
                                    l_drData[l_aColumnsAlias[i].ToString()] = l_sboUserDataSource.ValueEx;
                                }
                                else
                                {
                                    l_drData[l_aColumnsAlias[i].ToString()] = DBNull.Value;
                                }
                            }
                        }
                        callaza_a_dtData.Rows.Add(l_drData);
                    }
                }
                return;
            }
            catch (System.Exception e)
            {
                throw e;
            }
            finally
            {
                if (l_sboMatrixColumns != null)
                {
                    if (Marshal.IsComObject(l_sboMatrixColumns)) Marshal.ReleaseComObject(l_sboMatrixColumns);
                    l_sboMatrixColumns = null;
                }
                if (l_sboUserDataSource != null)
                {
                    if (Marshal.IsComObject(l_sboUserDataSource)) Marshal.ReleaseComObject(l_sboUserDataSource);
                    l_sboUserDataSource = null;
                }
                if (l_sboUserDataSources != null)
                {
                    if (Marshal.IsComObject(l_sboUserDataSources)) Marshal.ReleaseComObject(l_sboUserDataSources);
                    l_sboUserDataSources = null;
                }
                l_aColumns = null;
                l_aUserDataSources = null;
                l_aColumnsAlias = null;

                System.GC.Collect();
            }
        }

        /// <summary>
        /// Never throws; errors come back through a_sErrMsg. Apostrophes in the key are doubled
        /// before it goes into the query. An empty result, whether the code was not found or the
        /// query failed, returns "". A not-found code gets a localized message, and a failure gets
        /// the exception's message.
        /// </summary>
        public string CALLAZA_m_GetISOCurrCod(string a_sKey, out string a_sErrMsg)
        {
            string l_sISOCurrCode = "";
            a_sErrMsg = "";
            try
            {
                string l_sSQL = callaza_i_sSelecISOCurrCod.Replace("callaza_parameter1", (a_sKey ?? "").Replace("'", "''"));
                l_sISOCurrCode = CALLAZA_m_GetFirstValueFromRecord(l_sSQL);

                if (l_sISOCurrCode == "")
                {
                    a_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GetISOCurrCod_01");
                }
            }
            catch (System.Exception e)
            {
                a_sErrMsg = e.Message;
            }
            return l_sISOCurrCode;
        }

        /// <summary>
        /// Keeps the first row of the settings table. Any exception, including one from an empty
        /// table, is swallowed and leaves _drNastavenia unchanged.
        /// </summary>
        public void m_GetAddOnSettings()
        {
            try
            {
                _drNastavenia = this.CALLAZA_m_GetNastavenia().Rows[0];
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns how many of the listed aliases exist for the table, so a caller compares the
        /// count with the number of names. Apostrophes in the table name are doubled, but
        /// a_sColumns is inserted verbatim. It must already be a comma-separated list of quoted
        /// values; for example, "'A','B'" yields 2 when both exist.
        /// </summary>
        public int m_ExistsUserColumns(string a_sTable, string a_sColumns)
        {
            int l_iExists = 0;

            try
            {
                string l_sSQL = "SELECT COUNT(*) FROM \"CUFD\" WHERE \"TableID\"='callaza_parameter(table)' AND \"AliasID\" IN (callaza_parameter(column))";
                l_sSQL = l_sSQL.Replace("callaza_parameter(table)", (a_sTable ?? "").Replace("'", "''"));
                l_sSQL = l_sSQL.Replace("callaza_parameter(column)", a_sColumns);
                l_iExists = CALLAZA_m_ParseInt(CALLAZA_m_GetFirstValueFromRecord(l_sSQL));
            }
            catch (System.Exception e)
            {
                throw e;
            }
            return (l_iExists);
        }

        /// <summary>
        /// Returns four strings taken from the first four columns of the first result row. The list
        /// holds four empty strings when the query returns no rows, and is empty when the row has
        /// no "id" column.
        /// </summary>
        private ArrayList m_GetZlozenka(DataRow a_drPlatby)
        {
            ArrayList aZlozenka = new ArrayList();

            DataTable l_dtCiti = null;

            try
            {
                if (a_drPlatby.Table.Columns.Contains("id"))
                {

                    string l_sSQLCiti1 = callaza_i_sSelectCiti_01.Replace("callaza_parameter(id)", a_drPlatby["id"].ToString());

                    l_dtCiti = CALLAZA_m_GetDataTable(l_sSQLCiti1, true);
                    if (l_dtCiti != null && l_dtCiti.Rows.Count > 0)
                    {
                        for (int i = 0; i <= 3; i++)
                        {
                            // Padding to 35 before Substring(0, 35) keeps short values from
                            // throwing. A 40-character value is cut to its first 35 characters and
                            // then trimmed.
                            aZlozenka.Add(l_dtCiti.Rows[0][i].ToString().PadRight(35, ' ').Substring(0, 35).Trim());
                        }
                    }
                    else
                    {
                        for (int i = 0; i <= 3; i++)
                        {
                            aZlozenka.Add("");
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                throw e;
            }
            finally
            {
                // Releases the result table even when the query or the loop throws.
                CALLAZA_m_ReleaseDataTable(l_dtCiti);
            }

            return aZlozenka;
        }

        /// <summary>
        /// Returns a hashtable that always has the keys zipcode and city, both "" by default. When
        /// the query returns a row, the raw cell objects are stored, so a database null becomes
        /// DBNull rather than a string. Any error is shown in a message box, and the table is
        /// returned with whatever values it holds.
        /// </summary>
        private Hashtable CALLAZA_m_CompanyAddresseADM1()
        {
            Hashtable l_hAddresse = new Hashtable();
            l_hAddresse.Add("zipcode", "");
            l_hAddresse.Add("city", "");
            try
            {
                DataTable dtAdre = CALLAZA_m_GetDataTable(callaza_i_sSelectCompanyAddresse);
                if (dtAdre.Rows.Count > 0)
                {
                    l_hAddresse["zipcode"] = dtAdre.Rows[0]["zipcode"];
                    l_hAddresse["city"] = dtAdre.Rows[0]["city"];
                }
            }
            catch (System.Exception e)
            {
                CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }
            return l_hAddresse;
        }
    }
}
