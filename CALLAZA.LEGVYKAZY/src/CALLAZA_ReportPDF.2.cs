/*
 * Turns a DataRow, a Hashtable and a table of item descriptions into a PDF rendered from a report
 * template, in three class variants. Each public print method loads an empty dataset from a fixed
 * schema and fills it through its class's private fill method. It then builds the report path and
 * picks the output folder. Finally it either renders and saves the PDF or shows a message when the
 * folder is absent. Each fill adds one VykazZiStNUJ header row plus Popisy and Stlpce child rows
 * linked to it. The two 2008 classes need CALLAZA_p_TemplateVZS set before printing, because it
 * names the report file and picks where CALLAZA_EM is read from.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;

using CrystalDecisions.CrystalReports.Engine;

using CALLAZA.Base;

namespace CALLAZA.LEGVYKAZY
{
    public partial class ProfitLossPrinter
    {
        /// <summary>
        /// Holds the localized text of the missing-folder message; it is assigned and read only in
        /// that branch of the print method.
        /// </summary>
        private string callaza_i_sErrMsg;

        //
        // Konstruktor tejto triedy
        //
        public ProfitLossPrinter(CALLAZA_Bussiness callaza_a_clsBusiness)
        {
            // Starts as an empty string, so the field is not null before the first missing-folder
            // message.
            callaza_i_sErrMsg = string.Empty;

            // The business object is stored as given. Every path, extension, culture call and
            // message box in this class goes through it, so a null argument only shows up later as
            // a NullReferenceException on first use.
            callaza_i_clsBusiness = callaza_a_clsBusiness;
        }

        //
        // Metoda vlastnosti, ktora vrati referenciu na objekt triedy CALLAZA_Bussiness,
        // cim umozni pristup ku vsetkym metodam a vlastnostiam tohoto objektu a teda
        // aj pristup ku vsetkym udajom, ktore si nesie v sebe objekt typu CALLAZA_AddOn
        //
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Returns the reference stored by the constructor, with no copy and no null check.
            get { return callaza_i_clsBusiness; }
        }

        /// <summary>
        /// Prints the 2006 form. The schema and the report template are both fixed to
        /// "CALLAZA_VykazZiStNUJ2006sk_1", and exceptions from any step reach the caller.
        /// </summary>
        public void CALLAZA_m_TlacVykazZiStNUJ(DataRow callaza_a_drVykazZiSt,
                                           Hashtable callaza_a_htPrvaStrana,
                                           DataTable callaza_a_dtPopisy)
        {
            // One instance per call does both jobs: it builds the empty dataset from the schema
            // and later renders and saves that same dataset.
            CALLAZA_ReportPDF callaza_l_clsReportPDF;
            string callaza_l_sReportPath = "";
            string callaza_l_sReportsDirPath = "";

            try
            {
                callaza_l_clsReportPDF = new CALLAZA_ReportPDF(CALLAZA_p_Bussiness);
                // The path is plain concatenation with no separator added, so the schema directory
                // value must already end with one. For example, "C:\Schemas\" and ".xsd" give
                // "C:\Schemas\CALLAZA_VykazZiStNUJ2006sk_1.xsd".
                DataSet callaza_l_dsVykazZiStNUJ = callaza_l_clsReportPDF.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath +
                                               "CALLAZA_VykazZiStNUJ2006sk_1" +
                                               CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                // Filling runs before the output folder is checked. A missing key, a missing
                // column or an unparsable amount therefore aborts the print before any folder test
                // or file write.
                callaza_l_dsVykazZiStNUJ = CALLAZA_m_FillDataSet(callaza_l_dsVykazZiStNUJ,
                                                         callaza_a_drVykazZiSt,
                                                         callaza_a_htPrvaStrana,
                                                         callaza_a_dtPopisy);

                // Built by the same plain concatenation as the schema path, from the report
                // directory and report extension, with the template name fixed for this class.
                callaza_l_sReportPath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath +
                            "CALLAZA_VykazZiStNUJ2006sk_1" +
                            CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptExtension;

                // The preferred output folder comes from the business object; an empty string
                // means none was chosen.
                callaza_l_sReportsDirPath = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                // Only the exact empty string falls back to the default folder. A null result
                // compares unequal to "" and is passed on unchanged.
                if (callaza_l_sReportsDirPath == "")
                {
                    callaza_l_sReportsDirPath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                }
                //
                // Kontrola existencie cielovej zlozky - v pripade neexistencie sa zobrazi chybova hlaska
                //
                if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sReportsDirPath))
                {
                    // Only the folder is passed, not a file name, so the name of the saved PDF is
                    // not decided here.
                    callaza_l_clsReportPDF.CALLAZA_m_CreatePDFAndSave(callaza_l_dsVykazZiStNUJ,
                                                              callaza_l_sReportPath,
                                                              callaza_l_sReportsDirPath);
                }
                else
                {
                    // The message is looked up by add-on code, section and key. Its "%par1%"
                    // placeholder is then replaced with the folder path that was checked.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
                                                                     "FileDialog",
                                                                     "CALLAZA_m_ThreadSetFile_02");

                    // After the message the method returns normally, with no PDF and no exception,
                    // so a caller cannot tell this outcome from a successful print by the return.
                    CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%",
                                                                                                      callaza_l_sReportsDirPath),
                                                                                1,
                                                                                "",
                                                                                "",
                                                                                "");
                }
            }
            catch (Exception callaza_a_e)
            {
                throw callaza_a_e;
            }
        } //public void CALLAZA_m_TlacVykazZiStNUJ(DataRow callaza_a_drVykazZiSt, Hashtable callaza_a_htPrvaStrana, DataTable callaza_a_dtPopisy)

        /// <summary>
        /// Adds exactly one header row to VykazZiStNUJ. With full input it also adds one Popisy row
        /// and one Stlpce row; otherwise it adds only a placeholder Stlpce row. Child rows are
        /// linked to the header, and the same dataset instance it received is returned.
        /// </summary>
        private DataSet CALLAZA_m_FillDataSet(DataSet callaza_a_dsVykazZiSt,
                                          DataRow callaza_a_drVykazZiSt,
                                          Hashtable callaza_a_htPrvaStrana,
                                          DataTable callaza_a_dtPopisy)
        {
            // Reused for each table in turn. Every NewRow result is added to its table before the
            // variable moves on to the next one.
            DataRow callaza_l_drRow = null;

            try
            {
                // Called first, so every ToString and double.Parse below runs after the add-on's
                // culture call.
                CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                // Both sources are needed for the full form: the DataRow must have at least one
                // column and the Hashtable at least one entry. If either is empty, the placeholder
                // branch runs instead.
                if ((callaza_a_drVykazZiSt.ItemArray.Length != 0) && (callaza_a_htPrvaStrana.Count > 0))
                {
                    // NewRow gives a row shaped by the schema's VykazZiStNUJ columns. The row is
                    // not part of the table until Rows.Add below.
                    callaza_l_drRow = callaza_a_dsVykazZiSt.Tables["VykazZiStNUJ"].NewRow();

                    // Hashtable values are read by key. A missing key returns null and ToString
                    // then throws NullReferenceException, so every key used here must be present
                    // even if its value is blank.
                    callaza_l_drRow["CALLAZA_CD"] = callaza_a_htPrvaStrana["CALLAZA_CD"].ToString();
                    callaza_l_drRow["CALLAZA_CM"] = callaza_a_htPrvaStrana["CALLAZA_CM"].ToString();
                    callaza_l_drRow["CALLAZA_CR"] = callaza_a_htPrvaStrana["CALLAZA_CR"].ToString();

                    callaza_l_drRow["CALLAZA_EMOO"] = callaza_a_htPrvaStrana["CALLAZA_EMOO"].ToString();
                    callaza_l_drRow["CALLAZA_EROO"] = callaza_a_htPrvaStrana["CALLAZA_EROO"].ToString();
                    callaza_l_drRow["CALLAZA_EMOD"] = callaza_a_htPrvaStrana["CALLAZA_EMOD"].ToString();
                    callaza_l_drRow["CALLAZA_EROD"] = callaza_a_htPrvaStrana["CALLAZA_EROD"].ToString();

                    // The flag is compared as text, so an int 1 or the string "1" marks the box
                    // with "x". Values such as "true" or " 1" leave the column at its schema
                    // default.
                    if ((callaza_a_htPrvaStrana["CALLAZA_OSPV1"].ToString()) == "1")
                    {
                        callaza_l_drRow["CALLAZA_OSPV1"] = "x";
                    }

                    // Same rule for the second flag. Each flag is checked independently, so any
                    // combination of the three may be marked.
                    if ((callaza_a_htPrvaStrana["CALLAZA_OSPV2"].ToString()) == "1")
                    {
                        callaza_l_drRow["CALLAZA_OSPV2"] = "x";
                    }

                    // The third flag is set only in ProfitLossPrinter; the two 2008 classes fill
                    // fewer of these flags.
                    if ((callaza_a_htPrvaStrana["CALLAZA_OSPV3"].ToString()) == "1")
                    {
                        callaza_l_drRow["CALLAZA_OSPV3"] = "x";
                    }

                    // DataRow values are read by column name. A column absent from the row's table
                    // throws ArgumentException, and a DBNull value becomes an empty string.
                    callaza_l_drRow["CALLAZA_EICO"] = callaza_a_drVykazZiSt["CALLAZA_EICO"].ToString();
                    callaza_l_drRow["CALLAZA_EOM1"] = callaza_a_drVykazZiSt["CALLAZA_EOM1"].ToString();

                    // CALLAZA_EOM1 comes from the DataRow just above, while CALLAZA_EOM2 comes
                    // from the Hashtable, so each source must supply its own part.
                    callaza_l_drRow["CALLAZA_EOM2"] = callaza_a_htPrvaStrana["CALLAZA_EOM2"].ToString();

                    // Only ProfitLossPrinter fills CALLAZA_CPF; the 2008 fill methods leave that
                    // column at its default.
                    callaza_l_drRow["CALLAZA_CPF"]  = callaza_a_htPrvaStrana["CALLAZA_CPF"].ToString();

                    callaza_l_drRow["CALLAZA_EULC1"] = callaza_a_drVykazZiSt["CALLAZA_EULC1"].ToString();
                    
                    // CALLAZA_EULC2 is likewise filled only in this class, from the Hashtable,
                    // next to CALLAZA_EULC1 from the DataRow.
                    callaza_l_drRow["CALLAZA_EULC2"] = callaza_a_htPrvaStrana["CALLAZA_EULC2"].ToString();
                    callaza_l_drRow["CALLAZA_EPSC"] = callaza_a_drVykazZiSt["CALLAZA_EPSC"].ToString();
                    
                    callaza_l_drRow["CALLAZA_EOBEC"] = callaza_a_drVykazZiSt["CALLAZA_EOBEC"].ToString();
                    callaza_l_drRow["CALLAZA_EPT"] = callaza_a_drVykazZiSt["CALLAZA_EPT"].ToString();
                    callaza_l_drRow["CALLAZA_ETEL"] = callaza_a_drVykazZiSt["CALLAZA_ETEL"].ToString();
                    callaza_l_drRow["CALLAZA_EFAX"] = callaza_a_drVykazZiSt["CALLAZA_EFAX"].ToString();

                    // Here CALLAZA_EM always comes from the Hashtable; the 2008 classes choose its
                    // source by template name.
                    callaza_l_drRow["CALLAZA_EM"] = callaza_a_htPrvaStrana["CALLAZA_EM"].ToString();

                    // CALLAZA_CDZ, CALLAZA_CMZ and CALLAZA_CRZ are copied from the Hashtable in
                    // the same way as CALLAZA_CD, CALLAZA_CM and CALLAZA_CR at the top.
                    callaza_l_drRow["CALLAZA_CDZ"] = callaza_a_htPrvaStrana["CALLAZA_CDZ"].ToString();
                    callaza_l_drRow["CALLAZA_CMZ"] = callaza_a_htPrvaStrana["CALLAZA_CMZ"].ToString();
                    callaza_l_drRow["CALLAZA_CRZ"] = callaza_a_htPrvaStrana["CALLAZA_CRZ"].ToString();

                    callaza_l_drRow["CALLAZA_EODD"] = callaza_a_htPrvaStrana["CALLAZA_EODD"].ToString();

                    // The header row is added before any child row, so Rows[0] exists when the
                    // children are linked to it.
                    callaza_a_dsVykazZiSt.Tables["VykazZiStNUJ"].Rows.Add(callaza_l_drRow);

                    // A single Popisy row collects every description, built column by column from
                    // the description table.
                    callaza_l_drRow = callaza_a_dsVykazZiSt.Tables["Popisy"].NewRow();

                    // Each description row names a target column in NazovItemu. For example,
                    // NazovItemu "R01", Popis "Sales" and Ucet "601" set R01 = "Sales" and R01U =
                    // "601". With duplicate names the later row wins, and a name with no matching
                    // schema column throws ArgumentException.
                    foreach(DataRow callaza_l_drPopisy in callaza_a_dtPopisy.Rows)
                    {
                        callaza_l_drRow[callaza_l_drPopisy["NazovItemu"].ToString()] = callaza_l_drPopisy["Popis"].ToString();
                        callaza_l_drRow[callaza_l_drPopisy["NazovItemu"].ToString() + "U"] = callaza_l_drPopisy["Ucet"].ToString();
                    }

                    // The row is added even when the description table is empty, in which case
                    // every column keeps its default.
                    callaza_a_dsVykazZiSt.Tables["Popisy"].Rows.Add(callaza_l_drRow);

                    // Links the description row to the header through the dataset's relation
                    // between the two tables. Rows[0] is the row just added when both tables start
                    // empty.
                    callaza_a_dsVykazZiSt.Tables["Popisy"].Rows[0].SetParentRow(callaza_a_dsVykazZiSt.Tables["VykazZiStNUJ"].Rows[0]);

                    // The Stlpce row receives the whole-number amounts taken from the DataRow's
                    // qualifying columns.
                    callaza_l_drRow = callaza_a_dsVykazZiSt.Tables["Stlpce"].NewRow();

                    double callaza_l_dHodnota = 0;

                    // Columns are enumerated from the DataRow's table, and each qualifying name
                    // must also exist in Stlpce, or the assignment below throws ArgumentException.
                    foreach(DataColumn DataColumn in callaza_a_drVykazZiSt.Table.Columns)
                    {
                        // Both tests search the whole name, not just its start, so any column
                        // containing "CALLAZA_E0" or "CALLAZA_E9" qualifies.
                        if ((DataColumn.ColumnName.IndexOf("CALLAZA_E0", 0) > -1) || (DataColumn.ColumnName.IndexOf("CALLAZA_E9", 0) > -1))
                        {
                            // Only the last character is tested, because IndexOf with a start
                            // index of Length - 1 searches the final character alone. A qualifying
                            // column whose name ends in "9" or "A" is left out of the Stlpce row.
                            // For example, "CALLAZA_E0011" is copied and "CALLAZA_E0019" is
                            // skipped.
                            if ((DataColumn.ColumnName.IndexOf("9", DataColumn.ColumnName.Length - 1) == -1) && (DataColumn.ColumnName.IndexOf("A", DataColumn.ColumnName.Length - 1) == -1))
                            {
                                // The column's text is parsed as a double. A DBNull value gives ""
                                // and throws FormatException. Parsing follows the culture in
                                // effect after the call at the top, so "1234.56" gives 1234.56
                                // only when '.' is the decimal separator.
                                callaza_l_dHodnota = double.Parse(callaza_a_drVykazZiSt[DataColumn.ColumnName].ToString());

                                // Truncates toward zero instead of flooring: 1234.56 becomes 1234
                                // and -1234.56 becomes -1234, whereas Math.Floor alone would give
                                // -1235.
                                callaza_l_dHodnota = Math.Sign(callaza_l_dHodnota) * Math.Floor(Math.Abs(callaza_l_dHodnota));
                                
                                // The value is already whole, so this Floor changes nothing.
                                // Convert.ToInt64 throws OverflowException for magnitudes beyond
                                // the Int64 range.
                                callaza_l_drRow[DataColumn.ColumnName] = Convert.ToInt64(Math.Floor(callaza_l_dHodnota));
                            }
                        }
                    }

                    // The row is added to its table before linking, as with the Popisy row.
                    callaza_a_dsVykazZiSt.Tables["Stlpce"].Rows.Add(callaza_l_drRow);

                    // Stlpce is linked to the same header row as Popisy, so both children share
                    // one parent.
                    callaza_a_dsVykazZiSt.Tables["Stlpce"].Rows[0].SetParentRow(callaza_a_dsVykazZiSt.Tables["VykazZiStNUJ"].Rows[0]);
                }
                else
                {
                    // Placeholder rows for missing input. One header row with a null CALLAZA_EICO
                    // and one Stlpce row with a null CALLAZA_E0011 are linked the same way, so the
                    // report still has a parent and a child row and prints a blank form.
                    callaza_l_drRow = callaza_a_dsVykazZiSt.Tables["VykazZiStNUJ"].NewRow();

                    // Only CALLAZA_EICO is set explicitly; every other header column keeps its
                    // schema default.
                    callaza_l_drRow["CALLAZA_EICO"] = DBNull.Value;

                    callaza_a_dsVykazZiSt.Tables["VykazZiStNUJ"].Rows.Add(callaza_l_drRow);

                    // No Popisy row is created in this branch, so the description table is not
                    // read at all.
                    callaza_l_drRow = callaza_a_dsVykazZiSt.Tables["Stlpce"].NewRow();

                    callaza_l_drRow["CALLAZA_E0011"] = DBNull.Value;

                    callaza_a_dsVykazZiSt.Tables["Stlpce"].Rows.Add(callaza_l_drRow);

                    callaza_a_dsVykazZiSt.Tables["Stlpce"].Rows[0].SetParentRow(callaza_a_dsVykazZiSt.Tables["VykazZiStNUJ"].Rows[0]);
                }
            }
            catch(Exception callaza_a_e)
            {
                // The exception is passed on before the return statement, so the partly filled
                // dataset is not returned. Rows already added stay in the caller's dataset object.
                throw callaza_a_e;
            }

            // This is the same instance that was passed in, so callers see the added rows whether
            // or not they use the return value.
            return callaza_a_dsVykazZiSt;
        } //private DataSet CALLAZA_m_FillDataSet(DataSet callaza_a_dsVykazZiSt, DataRow callaza_a_drVykazZiSt, Hashtable callaza_a_htPrvaStrana, DataTable callaza_a_dtPopisy)
    } //public class ProfitLossPrinter

    public partial class ProfitLossPrinter2008
    {
        /// <summary>
        /// Keeps the text of the last missing-folder message after the print method returns.
        /// </summary>
        private string callaza_i_sErrMsg;

        /// <summary>
        /// Read twice per print: by the print method for the report file name and by the fill
        /// method to choose where CALLAZA_EM is read from.
        /// </summary>
        private string callaza_i_sTemplateVZS;
        //
        // Konstruktor tejto triedy
        //
        public ProfitLossPrinter2008(CALLAZA_Bussiness callaza_a_clsBusiness)
        {
            callaza_i_sErrMsg = string.Empty;

            // Stays empty until CALLAZA_p_TemplateVZS is set. Both the report path and the source
            // of CALLAZA_EM depend on it, so set it before printing.
            callaza_i_sTemplateVZS = "";

            // The business object is stored as given, and every later path, culture and message
            // call goes through it.
            callaza_i_clsBusiness = callaza_a_clsBusiness;
        }

        //
        // Metoda vlastnosti, ktora vrati referenciu na objekt triedy CALLAZA_Bussiness,
        // cim umozni pristup ku vsetkym metodam a vlastnostiam tohoto objektu a teda
        // aj pristup ku vsetkym udajom, ktore si nesie v sebe objekt typu CALLAZA_AddOn
        //
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Returns the stored reference unchanged, with no null check.
            get { return callaza_i_clsBusiness; }
        }

        //
        // Vlastnost, ktora umozni nastavit template reportu
        //
        public string CALLAZA_p_TemplateVZS
        {
            // Write-only. The value is the template name without the "CALLAZA_" prefix and without
            // the extension. For example, "vykazZiStNUJ2009sk_1" opens
            // "CALLAZA_vykazZiStNUJ2009sk_1" plus the report extension.
            set { callaza_i_sTemplateVZS = value; }
        }

        /// <summary>
        /// Prints the 2008 form. The schema is always "CALLAZA_VykazZiStNUJ2008sk_1", so every
        /// template chosen through CALLAZA_p_TemplateVZS must fit that schema's tables.
        /// </summary>
        public void CALLAZA_m_TlacVykazZiStNUJ8(DataRow callaza_a_drVykazZiSt,
                                           Hashtable callaza_a_htPrvaStrana,
                                           DataTable callaza_a_dtPopisy)
        {
            // A new renderer is created on each call; nothing is kept between prints except the
            // template and message fields.
            CALLAZA_ReportPDF callaza_l_clsReportPDF;
            string callaza_l_sReportPath = "";
            string callaza_l_sReportsDirPath = "";

            try
            {
                callaza_l_clsReportPDF = new CALLAZA_ReportPDF(CALLAZA_p_Bussiness);
                // The schema path is built by plain concatenation with the fixed "_1" schema name,
                // whatever template is set.
                DataSet callaza_l_dsVykazZiStNUJ = callaza_l_clsReportPDF.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath +
                                               "CALLAZA_VykazZiStNUJ2008sk_1" +
                                               CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                // The template must already be stored here, because the fill method reads it.
                // Setting it after this call does not change the current print.
                callaza_l_dsVykazZiStNUJ = CALLAZA_m_FillDataSet(callaza_l_dsVykazZiStNUJ,
                                                         callaza_a_drVykazZiSt,
                                                         callaza_a_htPrvaStrana,
                                                         callaza_a_dtPopisy);

                // The report file name is "CALLAZA_" + template + extension, so the template value
                // must match a file in the report folder.
                callaza_l_sReportPath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath +
                                    "CALLAZA_" + callaza_i_sTemplateVZS +
                                    CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptExtension;

                // An empty result means no preferred folder was chosen.
                callaza_l_sReportsDirPath = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                // Only "" triggers the fallback; a null result is passed on to the existence check
                // as it is.
                if (callaza_l_sReportsDirPath == "")
                {
                    callaza_l_sReportsDirPath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                }
                //
                // Kontrola existencie cielovej zlozky - v pripade neexistencie sa zobrazi chybova hlaska
                //
                if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sReportsDirPath))
                {
                    // The PDF is rendered only when the folder exists, and no file name is
                    // supplied from this method.
                    callaza_l_clsReportPDF.CALLAZA_m_CreatePDFAndSave(callaza_l_dsVykazZiStNUJ,
                                                              callaza_l_sReportPath,
                                                              callaza_l_sReportsDirPath);
                }
                else
                {
                    // The same message key is used by all three print methods for a missing
                    // folder.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
                                                                     "FileDialog",
                                                                     "CALLAZA_m_ThreadSetFile_02");

                    // The placeholder is replaced with the folder that failed the check. The
                    // method then ends without a PDF and without an exception.
                    CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%",
                                                                                                      callaza_l_sReportsDirPath),
                                                                                1,
                                                                                "",
                                                                                "",
                                                                                "");
                }
            }
            catch (Exception callaza_a_e)
            {
                throw callaza_a_e;
            }
        } //public void CALLAZA_m_TlacVykazZiStNUJ8(DataRow callaza_a_drVykazZiSt, Hashtable callaza_a_htPrvaStrana, DataTable callaza_a_dtPopisy)

        /// <summary>
        /// Follows the ProfitLossPrinter fill, but also writes CALLAZA_EZAO, four period columns
        /// and CALLAZA_EDIC. It sets only two check flags and picks the source of CALLAZA_EM by
        /// template name.
        /// </summary>
        private DataSet CALLAZA_m_FillDataSet(DataSet callaza_a_dsVykazZiSt,
                                          DataRow callaza_a_drVykazZiSt,
                                          Hashtable callaza_a_htPrvaStrana,
                                          DataTable callaza_a_dtPopisy)
        {
            DataRow callaza_l_drRow = null;

            try
            {
                // Runs before any conversion, so the double.Parse calls below parse under the
                // culture set here.
                CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                // If either source is empty, only the placeholder header and Stlpce rows are
                // produced.
                if ((callaza_a_drVykazZiSt.ItemArray.Length != 0) && (callaza_a_htPrvaStrana.Count > 0))
                {
                    callaza_l_drRow = callaza_a_dsVykazZiSt.Tables["VykazZiStNUJ"].NewRow();

                    callaza_l_drRow["CALLAZA_CD"] = callaza_a_htPrvaStrana["CALLAZA_CD"].ToString();
                    callaza_l_drRow["CALLAZA_CM"] = callaza_a_htPrvaStrana["CALLAZA_CM"].ToString();
                    callaza_l_drRow["CALLAZA_CR"] = callaza_a_htPrvaStrana["CALLAZA_CR"].ToString();

                    // CALLAZA_EZAO is read from the Hashtable and is written only by the two 2008
                    // classes.
                    callaza_l_drRow["CALLAZA_EZAO"] = callaza_a_htPrvaStrana["CALLAZA_EZAO"].ToString();

                    callaza_l_drRow["CALLAZA_EMOO"] = callaza_a_htPrvaStrana["CALLAZA_EMOO"].ToString();
                    callaza_l_drRow["CALLAZA_EROO"] = callaza_a_htPrvaStrana["CALLAZA_EROO"].ToString();
                    callaza_l_drRow["CALLAZA_EMOD"] = callaza_a_htPrvaStrana["CALLAZA_EMOD"].ToString();
                    callaza_l_drRow["CALLAZA_EROD"] = callaza_a_htPrvaStrana["CALLAZA_EROD"].ToString();

                    // These four values come from the DataRow, unlike CALLAZA_EMOO, CALLAZA_EROO,
                    // CALLAZA_EMOD and CALLAZA_EROD just above, which come from the Hashtable.
                    callaza_l_drRow["CALLAZA_EMPO"] = callaza_a_drVykazZiSt["CALLAZA_EMPO"].ToString();
                    callaza_l_drRow["CALLAZA_ERPO"] = callaza_a_drVykazZiSt["CALLAZA_ERPO"].ToString();
                    callaza_l_drRow["CALLAZA_EMPD"] = callaza_a_drVykazZiSt["CALLAZA_EMPD"].ToString();
                    callaza_l_drRow["CALLAZA_ERPD"] = callaza_a_drVykazZiSt["CALLAZA_ERPD"].ToString();

                    // Only two flags are checked in this class; CALLAZA_OSPV3 is not written.
                    if ((callaza_a_htPrvaStrana["CALLAZA_OSPV1"].ToString()) == "1")
                    {
                        callaza_l_drRow["CALLAZA_OSPV1"] = "x";
                    }

                    if ((callaza_a_htPrvaStrana["CALLAZA_OSPV2"].ToString()) == "1")
                    {
                        callaza_l_drRow["CALLAZA_OSPV2"] = "x";
                    }

                    callaza_l_drRow["CALLAZA_EICO"] = callaza_a_drVykazZiSt["CALLAZA_EICO"].ToString();
                    // CALLAZA_EDIC comes from the DataRow, and a table without that column throws
                    // ArgumentException here.
                    callaza_l_drRow["CALLAZA_EDIC"] = callaza_a_drVykazZiSt["CALLAZA_EDIC"].ToString();
                    callaza_l_drRow["CALLAZA_EOM1"] = callaza_a_drVykazZiSt["CALLAZA_EOM1"].ToString();
                    callaza_l_drRow["CALLAZA_EOM2"] = callaza_a_htPrvaStrana["CALLAZA_EOM2"].ToString();

                    callaza_l_drRow["CALLAZA_EULC1"] = callaza_a_drVykazZiSt["CALLAZA_EULC1"].ToString();

                    callaza_l_drRow["CALLAZA_EPSC"] = callaza_a_drVykazZiSt["CALLAZA_EPSC"].ToString();

                    callaza_l_drRow["CALLAZA_EOBEC"] = callaza_a_drVykazZiSt["CALLAZA_EOBEC"].ToString();
                    callaza_l_drRow["CALLAZA_EPT"] = callaza_a_drVykazZiSt["CALLAZA_EPT"].ToString();
                    callaza_l_drRow["CALLAZA_ETEL"] = callaza_a_drVykazZiSt["CALLAZA_ETEL"].ToString();
                    callaza_l_drRow["CALLAZA_EFAX"] = callaza_a_drVykazZiSt["CALLAZA_EFAX"].ToString();

                    // Only the exact, case-sensitive template name "vykazZiStNUJ2009sk_1" takes
                    // CALLAZA_EM from the ledger row. Every other template, including one never
                    // set, takes it from the cover page.
                    if (callaza_i_sTemplateVZS == "vykazZiStNUJ2009sk_1")
                    {
                        // For this template the DataRow's table must contain a CALLAZA_EM column,
                        // or the indexer throws ArgumentException.
                        callaza_l_drRow["CALLAZA_EM"] = callaza_a_drVykazZiSt["CALLAZA_EM"].ToString();
                    }
                    else
                    {
                        // For every other template the Hashtable must hold the key CALLAZA_EM, or
                        // ToString on the null result throws NullReferenceException.
                        callaza_l_drRow["CALLAZA_EM"] = callaza_a_htPrvaStrana["CALLAZA_EM"].ToString();
                    }

                    callaza_l_drRow["CALLAZA_CDZ"] = callaza_a_htPrvaStrana["CALLAZA_CDZ"].ToString();
                    callaza_l_drRow["CALLAZA_CMZ"] = callaza_a_htPrvaStrana["CALLAZA_CMZ"].ToString();
                    callaza_l_drRow["CALLAZA_CRZ"] = callaza_a_htPrvaStrana["CALLAZA_CRZ"].ToString();

                    callaza_l_drRow["CALLAZA_EODD"] = callaza_a_htPrvaStrana["CALLAZA_EODD"].ToString();

                    // The header is added first, so Rows[0] is available for both links below.
                    callaza_a_dsVykazZiSt.Tables["VykazZiStNUJ"].Rows.Add(callaza_l_drRow);

                    callaza_l_drRow = callaza_a_dsVykazZiSt.Tables["Popisy"].NewRow();

                    // Each description fills two columns: NazovItemu gets the text, and NazovItemu
                    // plus "U" gets the account. A later duplicate name overwrites an earlier one.
                    foreach (DataRow callaza_l_drPopisy in callaza_a_dtPopisy.Rows)
                    {
                        callaza_l_drRow[callaza_l_drPopisy["NazovItemu"].ToString()] = callaza_l_drPopisy["Popis"].ToString();
                        callaza_l_drRow[callaza_l_drPopisy["NazovItemu"].ToString() + "U"] = callaza_l_drPopisy["Ucet"].ToString();
                    }

                    callaza_a_dsVykazZiSt.Tables["Popisy"].Rows.Add(callaza_l_drRow);

                    // Uses the dataset relation from the "_1" 2008 schema to attach the
                    // descriptions to the header.
                    callaza_a_dsVykazZiSt.Tables["Popisy"].Rows[0].SetParentRow(callaza_a_dsVykazZiSt.Tables["VykazZiStNUJ"].Rows[0]);

                    callaza_l_drRow = callaza_a_dsVykazZiSt.Tables["Stlpce"].NewRow();

                    // Holds each amount between parsing and truncation.
                    double callaza_l_dHodnota = 0;

                    foreach (DataColumn DataColumn in callaza_a_drVykazZiSt.Table.Columns)
                    {
                        if ((DataColumn.ColumnName.IndexOf("CALLAZA_E0", 0) > -1) || (DataColumn.ColumnName.IndexOf("CALLAZA_E9", 0) > -1))
                        {
                            if ((DataColumn.ColumnName.IndexOf("9", DataColumn.ColumnName.Length - 1) == -1) && (DataColumn.ColumnName.IndexOf("A", DataColumn.ColumnName.Length - 1) == -1))
                            {
                                callaza_l_dHodnota = double.Parse(callaza_a_drVykazZiSt[DataColumn.ColumnName].ToString());

                                // Truncation toward zero: -0.4 gives Sign -1 times Floor 0, which
                                // is negative zero, and Convert.ToInt64 then stores it as 0.
                                callaza_l_dHodnota = Math.Sign(callaza_l_dHodnota) * Math.Floor(Math.Abs(callaza_l_dHodnota));

                                // Values outside the Int64 range make Convert.ToInt64 throw
                                // OverflowException, which aborts the whole fill.
                                callaza_l_drRow[DataColumn.ColumnName] = Convert.ToInt64(Math.Floor(callaza_l_dHodnota));
                            }
                        }
                    }

                    callaza_a_dsVykazZiSt.Tables["Stlpce"].Rows.Add(callaza_l_drRow);

                    // Stlpce is linked to the same header row as the Popisy row.
                    callaza_a_dsVykazZiSt.Tables["Stlpce"].Rows[0].SetParentRow(callaza_a_dsVykazZiSt.Tables["VykazZiStNUJ"].Rows[0]);
                }
                else
                {
                    callaza_l_drRow = callaza_a_dsVykazZiSt.Tables["VykazZiStNUJ"].NewRow();

                    // The header row holds only defaults apart from this explicit DBNull.
                    callaza_l_drRow["CALLAZA_EICO"] = DBNull.Value;

                    callaza_a_dsVykazZiSt.Tables["VykazZiStNUJ"].Rows.Add(callaza_l_drRow);

                    callaza_l_drRow = callaza_a_dsVykazZiSt.Tables["Stlpce"].NewRow();

                    // An explicit DBNull is stored in the one amount column, which gives the
                    // report an empty Stlpce child.
                    callaza_l_drRow["CALLAZA_E0011"] = DBNull.Value;

                    callaza_a_dsVykazZiSt.Tables["Stlpce"].Rows.Add(callaza_l_drRow);

                    callaza_a_dsVykazZiSt.Tables["Stlpce"].Rows[0].SetParentRow(callaza_a_dsVykazZiSt.Tables["VykazZiStNUJ"].Rows[0]);
                }
            }
            catch (Exception callaza_a_e)
            {
                // The exception is passed on, so the return below is skipped and the caller gets
                // no dataset from this call.
                throw callaza_a_e;
            }

            // The dataset passed in is returned with its new rows.
            return callaza_a_dsVykazZiSt;
        } //private DataSet CALLAZA_m_FillDataSet(DataSet callaza_a_dsVykazZiSt, DataRow callaza_a_drVykazZiSt, Hashtable callaza_a_htPrvaStrana, DataTable callaza_a_dtPopisy)
    } //public class ProfitLossPrinter2008


    public partial class ProfitLossPrinter2008Part4
    {
        /// <summary>
        /// Set only when the output folder is missing, and kept afterwards.
        /// </summary>
        private string callaza_i_sErrMsg;

        /// <summary>
        /// Read by both the print method and the fill method, so it must be set before
        /// CALLAZA_m_TlacVykazZiStNUJ84 is called.
        /// </summary>
        private string callaza_i_sTemplateVZS;
        //
        // Konstruktor tejto triedy
        //
        public ProfitLossPrinter2008Part4(CALLAZA_Bussiness callaza_a_clsBusiness)
        {
            // Starts empty, so the field is never null.
            callaza_i_sErrMsg = string.Empty;

            // Set the template before printing, because the report path and the CALLAZA_EM source
            // both read it.
            callaza_i_sTemplateVZS = "";

            // Every path, culture and message call in this class depends on this stored object.
            callaza_i_clsBusiness = callaza_a_clsBusiness;
        }

        //
        // Metoda vlastnosti, ktora vrati referenciu na objekt triedy CALLAZA_Bussiness,
        // cim umozni pristup ku vsetkym metodam a vlastnostiam tohoto objektu a teda
        // aj pristup ku vsetkym udajom, ktore si nesie v sebe objekt typu CALLAZA_AddOn
        //
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Returns the stored reference unchanged.
            get { return callaza_i_clsBusiness; }
        }

        //
        // Vlastnost, ktora umozni nastavit template reportu
        //
        public string CALLAZA_p_TemplateVZS
        {
            // Same naming rule as ProfitLossPrinter2008. In this class the value that switches
            // CALLAZA_EM to the DataRow is "vykazZiStNUJ2009sk_4".
            set { callaza_i_sTemplateVZS = value; }
        }

        /// <summary>
        /// Prints the version 4 form. The schema is fixed to "CALLAZA_VykazZiStNUJ2008sk_4", while
        /// the report file follows CALLAZA_p_TemplateVZS.
        /// </summary>
        public void CALLAZA_m_TlacVykazZiStNUJ84(DataRow callaza_a_drVykazZiSt,
                                             Hashtable callaza_a_htPrvaStrana,
                                             DataTable callaza_a_dtPopisy)
        {
            CALLAZA_ReportPDF callaza_l_clsReportPDF;
            string callaza_l_sReportPath = "";
            string callaza_l_sReportsDirPath = "";

            try
            {
                callaza_l_clsReportPDF = new CALLAZA_ReportPDF(CALLAZA_p_Bussiness);
                // The "_4" schema must contain every header, Popisy and Stlpce column the fill
                // method writes, or those assignments throw ArgumentException.
                DataSet callaza_l_dsVykazZiStNUJ = callaza_l_clsReportPDF.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath +
                                               "CALLAZA_VykazZiStNUJ2008sk_4" +
                                               CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

                // Filling happens before the folder check, so input errors surface before the
                // folder is known to exist.
                callaza_l_dsVykazZiStNUJ = CALLAZA_m_FillDataSet(callaza_l_dsVykazZiStNUJ,
                                                         callaza_a_drVykazZiSt,
                                                         callaza_a_htPrvaStrana,
                                                         callaza_a_dtPopisy);

                // An empty template yields "CALLAZA_" plus the report extension as the file name.
                callaza_l_sReportPath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath +
                                    "CALLAZA_" + callaza_i_sTemplateVZS +
                                    CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptExtension;

                // An empty result from the business object means no preferred folder.
                callaza_l_sReportsDirPath = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                if (callaza_l_sReportsDirPath == "")
                {
                    // This default folder is used only when the preferred folder is the empty
                    // string.
                    callaza_l_sReportsDirPath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                }
                //
                // Kontrola existencie cielovej zlozky - v pripade neexistencie sa zobrazi chybova hlaska
                //
                if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sReportsDirPath))
                {
                    // The dataset, the template path and the folder go to the renderer; no file
                    // name is passed from here.
                    callaza_l_clsReportPDF.CALLAZA_m_CreatePDFAndSave(callaza_l_dsVykazZiStNUJ,
                                                              callaza_l_sReportPath,
                                                              callaza_l_sReportsDirPath);
                }
                else
                {
                    // The message comes from the same lookup key as in the other two classes.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
                                                                     "FileDialog",
                                                                     "CALLAZA_m_ThreadSetFile_02");

                    // The method ends normally after the message, with nothing written.
                    CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%",
                                                                                                      callaza_l_sReportsDirPath),
                                                                                1,
                                                                                "",
                                                                                "",
                                                                                "");
                }
            }
            catch (Exception callaza_a_e)
            {
                throw callaza_a_e;
            }
        } //public void CALLAZA_m_TlacVykazZiStNUJ84(DataRow callaza_a_drVykazZiSt, Hashtable callaza_a_htPrvaStrana, DataTable callaza_a_dtPopisy)

        /// <summary>
        /// Matches the ProfitLossPrinter2008 fill except that only one check flag is written and
        /// the CALLAZA_EM switch is keyed to the "_4" template name.
        /// </summary>
        private DataSet CALLAZA_m_FillDataSet(DataSet callaza_a_dsVykazZiSt,
                                          DataRow callaza_a_drVykazZiSt,
                                          Hashtable callaza_a_htPrvaStrana,
                                          DataTable callaza_a_dtPopisy)
        {
            DataRow callaza_l_drRow = null;

            try
            {
                // Runs first, so every parse below follows the culture set here.
                CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                // Requires a DataRow with at least one column and a non-empty Hashtable; anything
                // else produces the placeholder rows.
                if ((callaza_a_drVykazZiSt.ItemArray.Length != 0) && (callaza_a_htPrvaStrana.Count > 0))
                {
                    callaza_l_drRow = callaza_a_dsVykazZiSt.Tables["VykazZiStNUJ"].NewRow();

                    callaza_l_drRow["CALLAZA_CD"] = callaza_a_htPrvaStrana["CALLAZA_CD"].ToString();
                    callaza_l_drRow["CALLAZA_CM"] = callaza_a_htPrvaStrana["CALLAZA_CM"].ToString();
                    callaza_l_drRow["CALLAZA_CR"] = callaza_a_htPrvaStrana["CALLAZA_CR"].ToString();

                    // CALLAZA_EZAO comes from the Hashtable as in ProfitLossPrinter2008.
                    callaza_l_drRow["CALLAZA_EZAO"] = callaza_a_htPrvaStrana["CALLAZA_EZAO"].ToString();

                    callaza_l_drRow["CALLAZA_EMOO"] = callaza_a_htPrvaStrana["CALLAZA_EMOO"].ToString();
                    callaza_l_drRow["CALLAZA_EROO"] = callaza_a_htPrvaStrana["CALLAZA_EROO"].ToString();
                    callaza_l_drRow["CALLAZA_EMOD"] = callaza_a_htPrvaStrana["CALLAZA_EMOD"].ToString();
                    callaza_l_drRow["CALLAZA_EROD"] = callaza_a_htPrvaStrana["CALLAZA_EROD"].ToString();

                    // The four period values are read from the DataRow, so its table must contain
                    // all four columns.
                    callaza_l_drRow["CALLAZA_EMPO"] = callaza_a_drVykazZiSt["CALLAZA_EMPO"].ToString();
                    callaza_l_drRow["CALLAZA_ERPO"] = callaza_a_drVykazZiSt["CALLAZA_ERPO"].ToString();
                    callaza_l_drRow["CALLAZA_EMPD"] = callaza_a_drVykazZiSt["CALLAZA_EMPD"].ToString();
                    callaza_l_drRow["CALLAZA_ERPD"] = callaza_a_drVykazZiSt["CALLAZA_ERPD"].ToString();

                    // Only the first flag exists in this variant; "1" marks it with "x" and any
                    // other value leaves the default.
                    if ((callaza_a_htPrvaStrana["CALLAZA_OSPV1"].ToString()) == "1")
                    {
                        callaza_l_drRow["CALLAZA_OSPV1"] = "x";
                    }

                    // CALLAZA_EICO and CALLAZA_EDIC come from the DataRow; DBNull values turn into
                    // empty strings.
                    callaza_l_drRow["CALLAZA_EICO"] = callaza_a_drVykazZiSt["CALLAZA_EICO"].ToString();
                    callaza_l_drRow["CALLAZA_EDIC"] = callaza_a_drVykazZiSt["CALLAZA_EDIC"].ToString();
                    callaza_l_drRow["CALLAZA_EOM1"] = callaza_a_drVykazZiSt["CALLAZA_EOM1"].ToString();
                    // CALLAZA_EOM2 comes from the Hashtable, while CALLAZA_EOM1 above comes from
                    // the DataRow.
                    callaza_l_drRow["CALLAZA_EOM2"] = callaza_a_htPrvaStrana["CALLAZA_EOM2"].ToString();

                    callaza_l_drRow["CALLAZA_EULC1"] = callaza_a_drVykazZiSt["CALLAZA_EULC1"].ToString();

                    callaza_l_drRow["CALLAZA_EPSC"] = callaza_a_drVykazZiSt["CALLAZA_EPSC"].ToString();

                    callaza_l_drRow["CALLAZA_EOBEC"] = callaza_a_drVykazZiSt["CALLAZA_EOBEC"].ToString();
                    callaza_l_drRow["CALLAZA_EPT"] = callaza_a_drVykazZiSt["CALLAZA_EPT"].ToString();
                    callaza_l_drRow["CALLAZA_ETEL"] = callaza_a_drVykazZiSt["CALLAZA_ETEL"].ToString();
                    callaza_l_drRow["CALLAZA_EFAX"] = callaza_a_drVykazZiSt["CALLAZA_EFAX"].ToString();
                       
                    // Only the exact template name "vykazZiStNUJ2009sk_4" reads CALLAZA_EM from
                    // the ledger row. All other names read it from the cover page.
                    if (callaza_i_sTemplateVZS == "vykazZiStNUJ2009sk_4")
                    {
                        // Requires a CALLAZA_EM column in the DataRow's table when this template
                        // is set.
                        callaza_l_drRow["CALLAZA_EM"] = callaza_a_drVykazZiSt["CALLAZA_EM"].ToString();
                    }
                    else
                    {
                        // Requires the key CALLAZA_EM in the Hashtable for any other template,
                        // including an unset one.
                        callaza_l_drRow["CALLAZA_EM"] = callaza_a_htPrvaStrana["CALLAZA_EM"].ToString();
                    }

                    callaza_l_drRow["CALLAZA_CDZ"] = callaza_a_htPrvaStrana["CALLAZA_CDZ"].ToString();
                    callaza_l_drRow["CALLAZA_CMZ"] = callaza_a_htPrvaStrana["CALLAZA_CMZ"].ToString();
                    callaza_l_drRow["CALLAZA_CRZ"] = callaza_a_htPrvaStrana["CALLAZA_CRZ"].ToString();

                    callaza_l_drRow["CALLAZA_EODD"] = callaza_a_htPrvaStrana["CALLAZA_EODD"].ToString();

                    // Added before the children, so Rows[0] refers to this header when the tables
                    // start empty.
                    callaza_a_dsVykazZiSt.Tables["VykazZiStNUJ"].Rows.Add(callaza_l_drRow);

                    callaza_l_drRow = callaza_a_dsVykazZiSt.Tables["Popisy"].NewRow();

                    // Each description row writes its text under NazovItemu and its account under
                    // NazovItemu plus "U"; an empty description table leaves the Popisy row at its
                    // defaults.
                    foreach (DataRow callaza_l_drPopisy in callaza_a_dtPopisy.Rows)
                    {
                        callaza_l_drRow[callaza_l_drPopisy["NazovItemu"].ToString()] = callaza_l_drPopisy["Popis"].ToString();
                        callaza_l_drRow[callaza_l_drPopisy["NazovItemu"].ToString() + "U"] = callaza_l_drPopisy["Ucet"].ToString();
                    }

                    callaza_a_dsVykazZiSt.Tables["Popisy"].Rows.Add(callaza_l_drRow);

                    // Attaches the description row to the header through the "_4" schema's
                    // relation.
                    callaza_a_dsVykazZiSt.Tables["Popisy"].Rows[0].SetParentRow(callaza_a_dsVykazZiSt.Tables["VykazZiStNUJ"].Rows[0]);

                    callaza_l_drRow = callaza_a_dsVykazZiSt.Tables["Stlpce"].NewRow();

                    double callaza_l_dHodnota = 0;

                    // Every qualifying column name read from the DataRow's table must also exist
                    // in the "_4" Stlpce table.
                    foreach (DataColumn DataColumn in callaza_a_drVykazZiSt.Table.Columns)
                    {
                        if ((DataColumn.ColumnName.IndexOf("CALLAZA_E0", 0) > -1) || (DataColumn.ColumnName.IndexOf("CALLAZA_E9", 0) > -1))
                        {
                            if ((DataColumn.ColumnName.IndexOf("9", DataColumn.ColumnName.Length - 1) == -1) && (DataColumn.ColumnName.IndexOf("A", DataColumn.ColumnName.Length - 1) == -1))
                            {
                                // A blank or non-numeric value throws FormatException and stops
                                // the whole fill.
                                callaza_l_dHodnota = double.Parse(callaza_a_drVykazZiSt[DataColumn.ColumnName].ToString());

                                // Example: 99.99 becomes 99 and -99.99 becomes -99, because the
                                // fraction is dropped from the absolute value and the sign is then
                                // restored.
                                callaza_l_dHodnota = Math.Sign(callaza_l_dHodnota) * Math.Floor(Math.Abs(callaza_l_dHodnota));

                                // The whole-number double is converted to Int64 and stored in the
                                // column of the same name.
                                callaza_l_drRow[DataColumn.ColumnName] = Convert.ToInt64(Math.Floor(callaza_l_dHodnota));
                            }
                        }
                    }

                    callaza_a_dsVykazZiSt.Tables["Stlpce"].Rows.Add(callaza_l_drRow);

                    // Both child tables point at the same single header row.
                    callaza_a_dsVykazZiSt.Tables["Stlpce"].Rows[0].SetParentRow(callaza_a_dsVykazZiSt.Tables["VykazZiStNUJ"].Rows[0]);
                }
                else
                {
                    callaza_l_drRow = callaza_a_dsVykazZiSt.Tables["VykazZiStNUJ"].NewRow();

                    // Only this column is set explicitly; the rest keep schema defaults.
                    callaza_l_drRow["CALLAZA_EICO"] = DBNull.Value;

                    callaza_a_dsVykazZiSt.Tables["VykazZiStNUJ"].Rows.Add(callaza_l_drRow);

                    callaza_l_drRow = callaza_a_dsVykazZiSt.Tables["Stlpce"].NewRow();

                    callaza_l_drRow["CALLAZA_E0011"] = DBNull.Value;

                    // No Popisy row exists in this branch, so only Stlpce is linked to the header.
                    callaza_a_dsVykazZiSt.Tables["Stlpce"].Rows.Add(callaza_l_drRow);

                    callaza_a_dsVykazZiSt.Tables["Stlpce"].Rows[0].SetParentRow(callaza_a_dsVykazZiSt.Tables["VykazZiStNUJ"].Rows[0]);
                }
            }
            catch (Exception callaza_a_e)
            {
                // Passes the exception to CALLAZA_m_TlacVykazZiStNUJ84, which passes it on to its
                // own caller.
                throw callaza_a_e;
            }

            // Returns the same dataset object the print method passed in.
            return callaza_a_dsVykazZiSt;
        } //private DataSet CALLAZA_m_FillDataSet(DataSet callaza_a_dsVykazZiSt, DataRow callaza_a_drVykazZiSt, Hashtable callaza_a_htPrvaStrana, DataTable callaza_a_dtPopisy)
    } //public class ProfitLossPrinter2008Part4
}
