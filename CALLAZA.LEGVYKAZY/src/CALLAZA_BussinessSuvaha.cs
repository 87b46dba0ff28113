/*
 * Prints three balance-sheet forms to PDF. Each print method loads an empty DataSet from an XSD
 * schema and calls its class's private fill method with one source DataRow, a Hashtable of
 * first-page values and a table of line descriptions. It then builds the report template path and
 * saves the PDF through CALLAZA_ReportPDF, into the business object's output directory or the
 * add-on reports directory if that is empty. The fill method first sets the culture, then adds one
 * header row, one Popisy row and one Stlpce row and links the last two to the header as children.
 * The classes share no state beyond the business object each one holds.
 */
using System;
using System.Collections;
using System.Data;
using CALLAZA.Base;

namespace CALLAZA.LEGVYKAZY
{
    #region suvahaNUJ 2006 1

    public partial class CALLAZA_TlacSuvahaNUJ
    {
        #region CALLAZA_TlacSuvahaNUJ

        /// <summary>
        /// Holds the localized message text fetched when the output directory is missing, with
        /// %par1% still unreplaced. It is reassigned on each such print and read nowhere else.
        /// </summary>
        private string callaza_i_sErrMsg;

        /// <summary>
        /// Every later member reaches the add-on settings through this object, so printing with a
        /// null argument fails on the first property access inside the print method's try block.
        /// </summary>
        public CALLAZA_TlacSuvahaNUJ(CALLAZA_Bussiness callaza_a_clsBusiness)
        {
            callaza_i_sErrMsg = string.Empty;
            callaza_i_clsBusiness = callaza_a_clsBusiness;
        }

        /// <summary>
        /// Read-only access to the business object set in the constructor; the print and fill
        /// methods use it for paths, culture setup, output lookup and the UI application.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsBusiness; }
        }

        /// <summary>
        /// Order matters: the DataSet must be filled before the PDF is created, and the output
        /// directory is checked only after filling. A missing directory therefore still costs a
        /// full fill, but it ends in a message box rather than an exception.
        /// </summary>
        public void CALLAZA_m_TlacSuvahaNUJ(DataRow callaza_a_drSuvaha, Hashtable callaza_a_htPrvaStrana, DataTable callaza_a_dtPopisy)
        {
            CALLAZA_ReportPDF callaza_l_rpReport;
            string callaza_l_sReportPath;
            string callaza_l_sOutputPath;

            try
            {
                // A new report helper per call, built on the same business object, so nothing is
                // kept between prints.
                callaza_l_rpReport = new CALLAZA_ReportPDF(CALLAZA_p_Bussiness);

                // Plain string concatenation, so the schema directory setting must already end
                // with a path separator and the extension must include its dot. For example, a
                // directory ending in a separator and an extension of .xsd give that directory
                // plus CALLAZA_SuvahaNUJ2006sk_1.xsd.
                DataSet callaza_l_dsSuvaha =
                    callaza_l_rpReport.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath +
                                                                    "CALLAZA_SuvahaNUJ2006sk_1" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

                // The fill method returns the same DataSet instance it was given, now holding the
                // rows the report binds to.
                callaza_l_dsSuvaha = CALLAZA_m_FillDataSet(callaza_l_dsSuvaha, callaza_a_drSuvaha, callaza_a_htPrvaStrana, callaza_a_dtPopisy);

                // Joined the same way as the schema path, using the report directory and report
                // extension settings instead.
                callaza_l_sReportPath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath + "CALLAZA_SuvahaNUJ2006sk_1" +
                                    CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptExtension;

                // Only an empty string triggers the fallback below. Any other value, valid or not,
                // goes straight to the existence check.
                callaza_l_sOutputPath = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

                if (callaza_l_sOutputPath == "")
                {
                    callaza_l_sOutputPath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                }

                // When the directory does not exist, no PDF is written and the caller gets no
                // exception. The user sees only the message box.
                if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sOutputPath))
                {
                    callaza_l_rpReport.CALLAZA_m_CreatePDFAndSave(callaza_l_dsSuvaha, callaza_l_sReportPath, callaza_l_sOutputPath);
                }
                else
                {
                    // The message comes from the language resources for this add-on code under the
                    // FileDialog group, and %par1% is replaced with the directory that was
                    // checked.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog",
                                                                     "CALLAZA_m_ThreadSetFile_02");
                    ((SAPbouiCOM.IApplication)CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication).MessageBox(
                        callaza_i_sErrMsg.Replace("%par1%", callaza_l_sOutputPath),
                        1,
                        "",
                        "",
                        "");
                }
            }
            catch (Exception ex)
            {
                // Any failure from schema loading, filling or saving reaches the caller as the
                // same exception object. Nothing is shown to the user here.
                throw ex;
            }
        }

        /// <summary>
        /// With a source row that has columns and a non-empty first-page table, this fills every
        /// header field and the copied amounts. Otherwise it adds placeholder rows. In both
        /// branches each table gets exactly one row, and Rows[0] below is that row because the
        /// DataSet arrives fresh from the schema.
        /// </summary>
        private DataSet CALLAZA_m_FillDataSet(DataSet callaza_a_dsSuvaha, DataRow callaza_a_drSuvaha, Hashtable callaza_a_htPrvaStrana, DataTable callaza_a_dtPopisy)
        {
            DataRow callaza_l_drRow;

            try
            {
                // Runs before any double.Parse below, which reads numbers with the current
                // culture's format.
                CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                // ItemArray.Length is the column count of the row's table, so it is zero only for
                // a table without columns. A null row or null Hashtable throws here instead of
                // reaching the placeholder branch.
                if (callaza_a_drSuvaha.ItemArray.Length != 0 && callaza_a_htPrvaStrana.Count > 0)
                {
                    callaza_l_drRow = callaza_a_dsSuvaha.Tables["SuvahaNUJ"].NewRow();

                    // A Hashtable indexer returns null for a missing key, and ToString on it
                    // throws NullReferenceException, so every key read in this branch must be
                    // present. A DBNull value becomes an empty string.
                    callaza_l_drRow["CALLAZA_CD"] = callaza_a_htPrvaStrana["CALLAZA_CD"].ToString();
                    callaza_l_drRow["CALLAZA_CM"] = callaza_a_htPrvaStrana["CALLAZA_CM"].ToString();
                    callaza_l_drRow["CALLAZA_CR"] = callaza_a_htPrvaStrana["CALLAZA_CR"].ToString();
                    callaza_l_drRow["CALLAZA_EMOO"] = callaza_a_htPrvaStrana["CALLAZA_EMOO"].ToString();
                    callaza_l_drRow["CALLAZA_EROO"] = callaza_a_htPrvaStrana["CALLAZA_EROO"].ToString();
                    callaza_l_drRow["CALLAZA_EMOD"] = callaza_a_htPrvaStrana["CALLAZA_EMOD"].ToString();
                    callaza_l_drRow["CALLAZA_EROD"] = callaza_a_htPrvaStrana["CALLAZA_EROD"].ToString();

                    // Check-box style fields: only the exact text "1" writes "x". Any other value,
                    // such as "0" or "true", leaves the column at its default in the new row.
                    if (callaza_a_htPrvaStrana["CALLAZA_OSPR"].ToString() == "1")
                    {
                        callaza_l_drRow["CALLAZA_OSPR"] = "x";
                    }

                    if (callaza_a_htPrvaStrana["CALLAZA_OSPO"].ToString() == "1")
                    {
                        callaza_l_drRow["CALLAZA_OSPO"] = "x";
                    }

                    if (callaza_a_htPrvaStrana["CALLAZA_OSPK"].ToString() == "1")
                    {
                        callaza_l_drRow["CALLAZA_OSPK"] = "x";
                    }

                    // Fields come from two sources. The columns read from callaza_a_drSuvaha must
                    // exist in its table, and the rest are keys of the first-page table.
                    callaza_l_drRow["CALLAZA_EICO"] = callaza_a_drSuvaha["CALLAZA_EICO"].ToString();
                    callaza_l_drRow["CALLAZA_EOM1"] = callaza_a_drSuvaha["CALLAZA_EOM1"].ToString();
                    callaza_l_drRow["CALLAZA_EOM2"] = callaza_a_htPrvaStrana["CALLAZA_EOM2"].ToString();
                    callaza_l_drRow["CALLAZA_CPF"] = callaza_a_htPrvaStrana["CALLAZA_CPF"].ToString();
                    callaza_l_drRow["CALLAZA_EULC1"] = callaza_a_drSuvaha["CALLAZA_EULC1"].ToString();
                    callaza_l_drRow["CALLAZA_EULC2"] = callaza_a_htPrvaStrana["CALLAZA_EULC2"].ToString();
                    callaza_l_drRow["CALLAZA_EPSC"] = callaza_a_drSuvaha["CALLAZA_EPSC"].ToString();
                    callaza_l_drRow["CALLAZA_EOBEC"] = callaza_a_drSuvaha["CALLAZA_EOBEC"].ToString();
                    callaza_l_drRow["CALLAZA_EPT"] = callaza_a_drSuvaha["CALLAZA_EPT"].ToString();
                    callaza_l_drRow["CALLAZA_ETEL"] = callaza_a_drSuvaha["CALLAZA_ETEL"].ToString();
                    callaza_l_drRow["CALLAZA_EFAX"] = callaza_a_drSuvaha["CALLAZA_EFAX"].ToString();
                    callaza_l_drRow["CALLAZA_EMA"] = callaza_a_htPrvaStrana["CALLAZA_EMA"].ToString();
                    callaza_l_drRow["CALLAZA_CDZ"] = callaza_a_htPrvaStrana["CALLAZA_CDZ"].ToString();
                    callaza_l_drRow["CALLAZA_CMZ"] = callaza_a_htPrvaStrana["CALLAZA_CMZ"].ToString();
                    callaza_l_drRow["CALLAZA_CRZ"] = callaza_a_htPrvaStrana["CALLAZA_CRZ"].ToString();
                    callaza_l_drRow["CALLAZA_EODD"] = callaza_a_htPrvaStrana["CALLAZA_EODD"].ToString();


                    // The header row is added before any child row, because the Popisy and Stlpce
                    // rows are linked to Rows[0] of this table.
                    callaza_a_dsSuvaha.Tables["SuvahaNUJ"].Rows.Add(callaza_l_drRow);

                    // All descriptions go into this one row, one column per line number, instead
                    // of one row per description.
                    callaza_l_drRow = callaza_a_dsSuvaha.Tables["Popisy"].NewRow();

                    foreach (DataRow callaza_l_drPopisy in callaza_a_dtPopisy.Rows)
                    {
                        // Each description goes to the column named after its line number, e.g.
                        // Riadok 12 fills CALLAZA_L12, and that column must exist in Popisy. A
                        // repeated Riadok overwrites the earlier text. An empty description table
                        // still adds an all-null row.
                        callaza_l_drRow["CALLAZA_L" + callaza_l_drPopisy["Riadok"].ToString()] = callaza_l_drPopisy["Popis"].ToString();
                    }

                    callaza_a_dsSuvaha.Tables["Popisy"].Rows.Add(callaza_l_drRow);

                    // Setting the parent after both rows are added relies on a relation between
                    // Popisy and SuvahaNUJ defined in the schema.
                    callaza_a_dsSuvaha.Tables["Popisy"].Rows[0].SetParentRow(callaza_a_dsSuvaha.Tables["SuvahaNUJ"].Rows[0]);

                    // One Stlpce row receives every amount that passes the column filters below.
                    callaza_l_drRow = callaza_a_dsSuvaha.Tables["Stlpce"].NewRow();

                    // Reused for each copied column and overwritten before every use.
                    double callaza_l_dValue = 0;

                    // The columns are taken from the source row's table, so adding an amount
                    // column there, with a matching Stlpce column, is enough to have it copied.
                    foreach (DataColumn callaza_l_dcCol in callaza_a_drSuvaha.Table.Columns)
                    {
                        // Only amount columns are copied. The match is on the digit zero or nine
                        // after CALLAZA_E, so header columns such as CALLAZA_EOM1 or
                        // CALLAZA_EOBEC, which use the letter O, are not picked up. IndexOf finds
                        // the text anywhere in the name, not just at the start.
                        if (callaza_l_dcCol.ColumnName.IndexOf("CALLAZA_E0", 0) > -1 || callaza_l_dcCol.ColumnName.IndexOf("CALLAZA_E9", 0) > -1)
                        {
                            // IndexOf with start index Length - 1 looks only at the last
                            // character, so columns ending in 7, 8, 9 or a lowercase a are
                            // skipped. For example, CALLAZA_E0011 is copied and CALLAZA_E0017 is
                            // not. Every copied column must also exist in Stlpce.
                            if (callaza_l_dcCol.ColumnName.IndexOf("7", callaza_l_dcCol.ColumnName.Length - 1) == -1 &&
                                callaza_l_dcCol.ColumnName.IndexOf("8", callaza_l_dcCol.ColumnName.Length - 1) == -1 &&
                                callaza_l_dcCol.ColumnName.IndexOf("9", callaza_l_dcCol.ColumnName.Length - 1) == -1 &&
                                callaza_l_dcCol.ColumnName.IndexOf("a", callaza_l_dcCol.ColumnName.Length - 1) == -1)
                            {
                                // The cell is parsed from its text, so every copied column must
                                // hold a number. A DBNull cell gives an empty string, and Parse
                                // throws FormatException.
                                callaza_l_dValue = double.Parse(callaza_a_drSuvaha[callaza_l_dcCol.ColumnName].ToString());
                                // Drops the fraction toward zero. For example, 1234.56 gives 1 ×
                                // 1234 = 1234, and -1234.56 gives -1 × Floor(1234.56) = -1234,
                                // where plain Floor would give -1235.
                                callaza_l_dValue = Math.Sign(callaza_l_dValue) * Math.Floor(Math.Abs(callaza_l_dValue));
                                // The value is already whole, so the outer Floor has no effect and
                                // the column gets the truncated amount as a long.
                                callaza_l_drRow[callaza_l_dcCol.ColumnName] = Convert.ToInt64(Math.Floor(callaza_l_dValue));
                            }
                        }
                    }

                    // Added after all columns are set, then linked to the header row through the
                    // schema relation like Popisy.
                    callaza_a_dsSuvaha.Tables["Stlpce"].Rows.Add(callaza_l_drRow);

                    callaza_a_dsSuvaha.Tables["Stlpce"].Rows[0].SetParentRow(callaza_a_dsSuvaha.Tables["SuvahaNUJ"].Rows[0]);
                }
                else
                {
                    // Placeholder header with only CALLAZA_EICO set to null. No Popisy row is
                    // added in this branch.
                    callaza_l_drRow = callaza_a_dsSuvaha.Tables["SuvahaNUJ"].NewRow();

                    // Even with no data, the header and Stlpce tables each get one row, so the
                    // Stlpce row can be linked below.
                    callaza_l_drRow["CALLAZA_EICO"] = DBNull.Value;

                    callaza_a_dsSuvaha.Tables["SuvahaNUJ"].Rows.Add(callaza_l_drRow);

                    callaza_l_drRow = callaza_a_dsSuvaha.Tables["Stlpce"].NewRow();

                    // The Stlpce placeholder likewise sets only CALLAZA_E0011 to null, so that
                    // column must exist in Stlpce.
                    callaza_l_drRow["CALLAZA_E0011"] = DBNull.Value;

                    callaza_a_dsSuvaha.Tables["Stlpce"].Rows.Add(callaza_l_drRow);

                    // This links only Stlpce. Popisy stays empty in this branch.
                    callaza_a_dsSuvaha.Tables["Stlpce"].Rows[0].SetParentRow(callaza_a_dsSuvaha.Tables["SuvahaNUJ"].Rows[0]);
                }
            }
            catch (Exception ex)
            {
                // Failures from missing keys or columns, unparsable amounts or a missing relation
                // reach the print method, which passes them on.
                throw ex;
            }

            // The same DataSet that came in, now holding one header row and its child rows.
            return callaza_a_dsSuvaha;
        }

        #endregion
    }

    #endregion

    #region suvahaNUJ 2008 - 2009

    public partial class CALLAZA_TlacSuvahaNUJ8
    {
        #region CALLAZA_TlacSuvahaNUJ8

        /// <summary>
        /// Localized message text for the missing-output-directory case, as in the first class.
        /// </summary>
        private string callaza_i_sErrMsg;
        /// <summary>
        /// Selects the report template file and also switches the source of CALLAZA_EMA in the fill
        /// method. It starts as an empty string.
        /// </summary>
        private string callaza_i_sTemplateSUV;

        /// <summary>
        /// Prints the 2008–2009 small-business balance sheet. The data schema is always the 2008
        /// one, but the report file comes from the template name set through CALLAZA_p_TemplateSUV.
        /// </summary>
        public CALLAZA_TlacSuvahaNUJ8(CALLAZA_Bussiness callaza_a_clsBusiness)
        {
            // The template stays empty until CALLAZA_p_TemplateSUV is set, and no member here
            // checks it.
            callaza_i_sErrMsg = string.Empty;
            callaza_i_sTemplateSUV = "";
            callaza_i_clsBusiness = callaza_a_clsBusiness;
        }

        /// <summary>
        /// Read-only access to the business object set in the constructor.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsBusiness; }
        }

        /// <summary>
        /// Write-only, and it must be set before printing. Otherwise the report path becomes just
        /// "CALLAZA_" plus the report extension.
        /// </summary>
        public string CALLAZA_p_TemplateSUV
        {
            // Stored as given. Only the exact, case-sensitive text suvahaNUJ2009sk_1 changes the
            // fill logic. Any other value only changes the report file name.
            set { callaza_i_sTemplateSUV = value; }
        }

        /// <summary>
        /// Same sequence as the first class. The schema name is fixed here, and only the report
        /// path depends on the template.
        /// </summary>
        public void CALLAZA_m_TlacSuvahaNUJ8(DataRow callaza_a_drSuvaha, Hashtable callaza_a_htPrvaStrana, DataTable callaza_a_dtPopisy)
        {
            CALLAZA_ReportPDF callaza_l_rpReport;
            string callaza_l_sReportPath;
            string callaza_l_sOutputPath;

            try
            {
                // A fresh report helper per print.
                callaza_l_rpReport = new CALLAZA_ReportPDF(CALLAZA_p_Bussiness);

                DataSet callaza_l_dsSuvaha =
                    callaza_l_rpReport.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath +
                                                                    "CALLAZA_SuvahaNUJ2008sk_1" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

                // Filling reads the template field, so the template must be set before this call
                // to affect CALLAZA_EMA.
                callaza_l_dsSuvaha = CALLAZA_m_FillDataSet(callaza_l_dsSuvaha, callaza_a_drSuvaha, callaza_a_htPrvaStrana, callaza_a_dtPopisy);

                // For example, a template of suvahaNUJ2009sk_1 gives the report file
                // CALLAZA_suvahaNUJ2009sk_1 with the configured extension in the report folder.
                callaza_l_sReportPath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath + "CALLAZA_" + callaza_i_sTemplateSUV +
                                    CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptExtension;

                // Output directory lookup with the same empty-string fallback as the first class.
                callaza_l_sOutputPath = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

                if (callaza_l_sOutputPath == "")
                {
                    callaza_l_sOutputPath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                }

                // A missing directory ends in a message box and not an exception, so nothing is
                // saved.
                if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sOutputPath))
                {
                    callaza_l_rpReport.CALLAZA_m_CreatePDFAndSave(callaza_l_dsSuvaha, callaza_l_sReportPath, callaza_l_sOutputPath);
                }
                else
                {
                    // The same message resource and %par1% substitution as the first class.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog",
                                                                     "CALLAZA_m_ThreadSetFile_02");
                    ((SAPbouiCOM.IApplication)CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication).MessageBox(
                        callaza_i_sErrMsg.Replace("%par1%", callaza_l_sOutputPath),
                        1,
                        "",
                        "",
                        "");
                }
            }
            catch (Exception ex)
            {
                // Exceptions from any step are passed to the caller.
                throw ex;
            }
        }

        /// <summary>
        /// Same branch rule and row layout as the first class. The header fields differ, and
        /// CALLAZA_EMA depends on the template.
        /// </summary>
        private DataSet CALLAZA_m_FillDataSet(DataSet callaza_a_dsSuvaha, DataRow callaza_a_drSuvaha, Hashtable callaza_a_htPrvaStrana, DataTable callaza_a_dtPopisy)
        {
            DataRow callaza_l_drRow;

            try
            {
                // Runs before the amount parsing below, which depends on the current culture.
                CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                // A source table with no columns or an empty first-page table leads to placeholder
                // rows.
                if (callaza_a_drSuvaha.ItemArray.Length != 0 && callaza_a_htPrvaStrana.Count > 0)
                {
                    // Every Hashtable key read below must exist, since a missing key gives null
                    // and ToString then throws.
                    callaza_l_drRow = callaza_a_dsSuvaha.Tables["SuvahaNUJ"].NewRow();

                    callaza_l_drRow["CALLAZA_CD"] = callaza_a_htPrvaStrana["CALLAZA_CD"].ToString();
                    callaza_l_drRow["CALLAZA_CM"] = callaza_a_htPrvaStrana["CALLAZA_CM"].ToString();
                    callaza_l_drRow["CALLAZA_CR"] = callaza_a_htPrvaStrana["CALLAZA_CR"].ToString();

                    // The 2008 header adds CALLAZA_EZAO here and CALLAZA_EMPO to CALLAZA_ERPD
                    // below, which the 2006 form does not fill.
                    callaza_l_drRow["CALLAZA_EZAO"] = callaza_a_htPrvaStrana["CALLAZA_EZAO"].ToString();

                    callaza_l_drRow["CALLAZA_EMOO"] = callaza_a_htPrvaStrana["CALLAZA_EMOO"].ToString();
                    callaza_l_drRow["CALLAZA_EROO"] = callaza_a_htPrvaStrana["CALLAZA_EROO"].ToString();
                    callaza_l_drRow["CALLAZA_EMOD"] = callaza_a_htPrvaStrana["CALLAZA_EMOD"].ToString();
                    callaza_l_drRow["CALLAZA_EROD"] = callaza_a_htPrvaStrana["CALLAZA_EROD"].ToString();

                    // These four fields come from the source row, so its table must have these
                    // columns.
                    callaza_l_drRow["CALLAZA_EMPO"] = callaza_a_drSuvaha["CALLAZA_EMPO"].ToString();
                    callaza_l_drRow["CALLAZA_ERPO"] = callaza_a_drSuvaha["CALLAZA_ERPO"].ToString();
                    callaza_l_drRow["CALLAZA_EMPD"] = callaza_a_drSuvaha["CALLAZA_EMPD"].ToString();
                    callaza_l_drRow["CALLAZA_ERPD"] = callaza_a_drSuvaha["CALLAZA_ERPD"].ToString();

                    // Only the exact text "1" marks the field with "x". Otherwise the column keeps
                    // its default.
                    if (callaza_a_htPrvaStrana["CALLAZA_OSPR"].ToString() == "1")
                    {
                        callaza_l_drRow["CALLAZA_OSPR"] = "x";
                    }

                    // The flags here are CALLAZA_OSPM and CALLAZA_OSPP instead of the 2006
                    // CALLAZA_OSPO and CALLAZA_OSPK. The first-page table must supply these keys.
                    if (callaza_a_htPrvaStrana["CALLAZA_OSPM"].ToString() == "1")
                    {
                        callaza_l_drRow["CALLAZA_OSPM"] = "x";
                    }

                    if (callaza_a_htPrvaStrana["CALLAZA_OSPP"].ToString() == "1")
                    {
                        callaza_l_drRow["CALLAZA_OSPP"] = "x";
                    }

                    // CALLAZA_EICO is read from the source row here as in the other classes.
                    callaza_l_drRow["CALLAZA_EICO"] = callaza_a_drSuvaha["CALLAZA_EICO"].ToString();
                    // CALLAZA_EDIC is read from the source row, so that column must exist there as
                    // well.
                    callaza_l_drRow["CALLAZA_EDIC"] = callaza_a_drSuvaha["CALLAZA_EDIC"].ToString();

                    // CALLAZA_EOM1 and CALLAZA_EULC1 come from the source row, while CALLAZA_EOM2
                    // comes from the first-page table. Unlike the 2006 class, CALLAZA_CPF and
                    // CALLAZA_EULC2 are not filled.
                    callaza_l_drRow["CALLAZA_EOM1"] = callaza_a_drSuvaha["CALLAZA_EOM1"].ToString();
                    callaza_l_drRow["CALLAZA_EOM2"] = callaza_a_htPrvaStrana["CALLAZA_EOM2"].ToString();
                    callaza_l_drRow["CALLAZA_EULC1"] = callaza_a_drSuvaha["CALLAZA_EULC1"].ToString();
                    callaza_l_drRow["CALLAZA_EPSC"] = callaza_a_drSuvaha["CALLAZA_EPSC"].ToString();
                    callaza_l_drRow["CALLAZA_EOBEC"] = callaza_a_drSuvaha["CALLAZA_EOBEC"].ToString();
                    callaza_l_drRow["CALLAZA_EPT"] = callaza_a_drSuvaha["CALLAZA_EPT"].ToString();
                    callaza_l_drRow["CALLAZA_ETEL"] = callaza_a_drSuvaha["CALLAZA_ETEL"].ToString();
                    callaza_l_drRow["CALLAZA_EFAX"] = callaza_a_drSuvaha["CALLAZA_EFAX"].ToString();

                    // With the 2009 template, CALLAZA_EMA is read from the source row, so that
                    // column must exist there. With any other template it must be a key of the
                    // first-page table.
                    if (callaza_i_sTemplateSUV == "suvahaNUJ2009sk_1")
                    {
                        callaza_l_drRow["CALLAZA_EMA"] = callaza_a_drSuvaha["CALLAZA_EMA"].ToString();
                    }
                    else
                    {
                        callaza_l_drRow["CALLAZA_EMA"] = callaza_a_htPrvaStrana["CALLAZA_EMA"].ToString();
                    }

                    // These four values always come from the first-page table, whatever the
                    // template.
                    callaza_l_drRow["CALLAZA_CDZ"] = callaza_a_htPrvaStrana["CALLAZA_CDZ"].ToString();
                    callaza_l_drRow["CALLAZA_CMZ"] = callaza_a_htPrvaStrana["CALLAZA_CMZ"].ToString();
                    callaza_l_drRow["CALLAZA_CRZ"] = callaza_a_htPrvaStrana["CALLAZA_CRZ"].ToString();
                    callaza_l_drRow["CALLAZA_EODD"] = callaza_a_htPrvaStrana["CALLAZA_EODD"].ToString();


                    // The header row must be in the table before the children are linked to
                    // Rows[0].
                    callaza_a_dsSuvaha.Tables["SuvahaNUJ"].Rows.Add(callaza_l_drRow);

                    // One Popisy row. Each Riadok value picks the column CALLAZA_L plus that
                    // value, and a repeated line number overwrites the earlier text.
                    callaza_l_drRow = callaza_a_dsSuvaha.Tables["Popisy"].NewRow();

                    foreach (DataRow callaza_l_drPopisy in callaza_a_dtPopisy.Rows)
                    {
                        callaza_l_drRow["CALLAZA_L" + callaza_l_drPopisy["Riadok"].ToString()] = callaza_l_drPopisy["Popis"].ToString();
                    }

                    callaza_a_dsSuvaha.Tables["Popisy"].Rows.Add(callaza_l_drRow);

                    // Relies on the 2008 schema defining a relation from Popisy to SuvahaNUJ.
                    callaza_a_dsSuvaha.Tables["Popisy"].Rows[0].SetParentRow(callaza_a_dsSuvaha.Tables["SuvahaNUJ"].Rows[0]);

                    // The single row that receives the filtered amounts.
                    callaza_l_drRow = callaza_a_dsSuvaha.Tables["Stlpce"].NewRow();

                    double callaza_l_dValue = 0;

                    // Iterates the source table's own columns, so the copied set follows the
                    // source schema.
                    foreach (DataColumn callaza_l_dcCol in callaza_a_drSuvaha.Table.Columns)
                    {
                        // Unlike the 2006 form, columns containing CALLAZA_E1 are copied too. The
                        // last-character filter below works as in the 2006 class.
                        if (callaza_l_dcCol.ColumnName.IndexOf("CALLAZA_E0", 0) > -1 || callaza_l_dcCol.ColumnName.IndexOf("CALLAZA_E9", 0) > -1 ||
                            callaza_l_dcCol.ColumnName.IndexOf("CALLAZA_E1", 0) > -1)
                        {
                            // Looks only at the last character. For example, CALLAZA_E1011 is
                            // copied, while CALLAZA_E1017 and CALLAZA_E0011a are skipped.
                            if (callaza_l_dcCol.ColumnName.IndexOf("7", callaza_l_dcCol.ColumnName.Length - 1) == -1 &&
                                callaza_l_dcCol.ColumnName.IndexOf("8", callaza_l_dcCol.ColumnName.Length - 1) == -1 &&
                                callaza_l_dcCol.ColumnName.IndexOf("9", callaza_l_dcCol.ColumnName.Length - 1) == -1 &&
                                callaza_l_dcCol.ColumnName.IndexOf("a", callaza_l_dcCol.ColumnName.Length - 1) == -1)
                            {
                                // Each copied cell must parse as a number under the culture set
                                // above. An empty or DBNull cell throws FormatException.
                                callaza_l_dValue = double.Parse(callaza_a_drSuvaha[callaza_l_dcCol.ColumnName].ToString());
                                // Truncates toward zero, so -5.9 becomes -5 and 5.9 becomes 5.
                                callaza_l_dValue = Math.Sign(callaza_l_dValue) * Math.Floor(Math.Abs(callaza_l_dValue));
                                // Stored as a long. The surrounding Floor leaves the already-whole
                                // value unchanged.
                                callaza_l_drRow[callaza_l_dcCol.ColumnName] = Convert.ToInt64(Math.Floor(callaza_l_dValue));
                            }
                        }
                    }

                    // Added after all amounts are set.
                    callaza_a_dsSuvaha.Tables["Stlpce"].Rows.Add(callaza_l_drRow);

                    // Linked to the single header row through the schema relation.
                    callaza_a_dsSuvaha.Tables["Stlpce"].Rows[0].SetParentRow(callaza_a_dsSuvaha.Tables["SuvahaNUJ"].Rows[0]);
                }
                else
                {
                    // Placeholder header with only CALLAZA_EICO set to null, and no Popisy row, as
                    // in the first class.
                    callaza_l_drRow = callaza_a_dsSuvaha.Tables["SuvahaNUJ"].NewRow();

                    // DBNull marks the field empty instead of an empty string.
                    callaza_l_drRow["CALLAZA_EICO"] = DBNull.Value;

                    callaza_a_dsSuvaha.Tables["SuvahaNUJ"].Rows.Add(callaza_l_drRow);

                    callaza_l_drRow = callaza_a_dsSuvaha.Tables["Stlpce"].NewRow();

                    // Stlpce gets one row with only CALLAZA_E0011 set, so it can be linked below.
                    callaza_l_drRow["CALLAZA_E0011"] = DBNull.Value;

                    callaza_a_dsSuvaha.Tables["Stlpce"].Rows.Add(callaza_l_drRow);

                    // Only Stlpce is linked in this branch.
                    callaza_a_dsSuvaha.Tables["Stlpce"].Rows[0].SetParentRow(callaza_a_dsSuvaha.Tables["SuvahaNUJ"].Rows[0]);
                }
            }
            catch (Exception ex)
            {
                // Any failure in filling reaches the print method and then its caller.
                throw ex;
            }

            // Returns the instance it was given.
            return callaza_a_dsSuvaha;
        }

        #endregion
    }

    #endregion

    #region suvahaROPO 2006 1

    public partial class CALLAZA_TlacSuvahaROPO
    {
        #region CALLAZA_TlacSuvahaROPO

        /// <summary>
        /// Message text for the missing-directory case, fetched only when needed.
        /// </summary>
        private string callaza_i_sErrMsg;

        /// <summary>
        /// Stores the business object used for every path, setting and UI call.
        /// </summary>
        public CALLAZA_TlacSuvahaROPO(CALLAZA_Bussiness callaza_a_clsBusiness)
        {
            callaza_i_sErrMsg = string.Empty;
            callaza_i_clsBusiness = callaza_a_clsBusiness;
        }

        /// <summary>
        /// Read-only access to the stored business object.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsBusiness; }
        }

        /// <summary>
        /// Same print sequence as the other classes, using the CALLAZA_SuvahaROPO2006sk_1 schema
        /// and report names.
        /// </summary>
        public void CALLAZA_m_TlacSuvahaROPO(DataRow callaza_a_drSuvaha, Hashtable callaza_a_htPrvaStrana, DataTable callaza_a_dtPopisy)
        {
            CALLAZA_ReportPDF callaza_l_rpReport;
            string callaza_l_sReportPath;
            string callaza_l_sOutputPath;

            try
            {
                // A new report helper for each print.
                callaza_l_rpReport = new CALLAZA_ReportPDF(CALLAZA_p_Bussiness);

                // The schema directory must end with a separator, because the name is concatenated
                // directly.
                DataSet callaza_l_dsSuvaha = callaza_l_rpReport.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath +
                                                                                         "CALLAZA_SuvahaROPO2006sk_1" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

                // The returned DataSet is the one passed in, now filled.
                callaza_l_dsSuvaha = CALLAZA_m_FillDataSet(callaza_l_dsSuvaha, callaza_a_drSuvaha, callaza_a_htPrvaStrana, callaza_a_dtPopisy);

                // The report file has the same base name as the schema, with the report directory
                // and extension settings.
                callaza_l_sReportPath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath + "CALLAZA_SuvahaROPO2006sk_1" +
                                    CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptExtension;

                // An empty output setting falls back to the reports directory.
                callaza_l_sOutputPath = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

                if (callaza_l_sOutputPath == "")
                {
                    callaza_l_sOutputPath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                }

                // The PDF is saved only when the directory exists.
                if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sOutputPath))
                {
                    callaza_l_rpReport.CALLAZA_m_CreatePDFAndSave(callaza_l_dsSuvaha, callaza_l_sReportPath, callaza_l_sOutputPath);
                }
                else
                {
                    // Reports the checked directory through the same message resource as the other
                    // classes.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog",
                                                                     "CALLAZA_m_ThreadSetFile_02");
                    ((SAPbouiCOM.IApplication)CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication).MessageBox(
                        callaza_i_sErrMsg.Replace("%par1%", callaza_l_sOutputPath),
                        1,
                        "",
                        "",
                        "");
                }
            }
            catch (Exception ex)
            {
                // Exceptions are passed on unchanged.
                throw ex;
            }
        }

        /// <summary>
        /// Same two branches as the other fill methods, but the header table is SuvahaROPO2003sk_1
        /// and the header has no check-box style flags.
        /// </summary>
        private DataSet CALLAZA_m_FillDataSet(DataSet callaza_a_dsSuvaha, DataRow callaza_a_drSuvaha, Hashtable callaza_a_htPrvaStrana, DataTable callaza_a_dtPopisy)
        {
            DataRow callaza_l_drRow;

            try
            {
                // Sets the culture used by double.Parse for the amounts below.
                CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                // An empty source table or first-page table gives the placeholder rows in the else
                // branch.
                if (callaza_a_drSuvaha.ItemArray.Length != 0 && callaza_a_htPrvaStrana.Count > 0)
                {
                    // Both branches and both SetParentRow calls use the table name
                    // SuvahaROPO2003sk_1, so it must match the schema exactly.
                    callaza_l_drRow = callaza_a_dsSuvaha.Tables["SuvahaROPO2003sk_1"].NewRow();

                    // Each Hashtable key read here must be present, since a missing key throws on
                    // ToString.
                    callaza_l_drRow["CALLAZA_CD"] = callaza_a_htPrvaStrana["CALLAZA_CD"].ToString();
                    callaza_l_drRow["CALLAZA_CM"] = callaza_a_htPrvaStrana["CALLAZA_CM"].ToString();
                    callaza_l_drRow["CALLAZA_CR"] = callaza_a_htPrvaStrana["CALLAZA_CR"].ToString();
                    // In this form CALLAZA_EICO is filled right after the date fields.
                    callaza_l_drRow["CALLAZA_EICO"] = callaza_a_drSuvaha["CALLAZA_EICO"].ToString();
                    // This form has its own CALLAZA_CMO and CALLAZA_CRO keys and reads
                    // CALLAZA_EOKR, CALLAZA_EOBC and CALLAZA_EULC from the source row. All of
                    // these must be present in their sources.
                    callaza_l_drRow["CALLAZA_CMO"] = callaza_a_htPrvaStrana["CALLAZA_CMO"].ToString();
                    callaza_l_drRow["CALLAZA_CRO"] = callaza_a_htPrvaStrana["CALLAZA_CRO"].ToString();
                    callaza_l_drRow["CALLAZA_EOKR"] = callaza_a_drSuvaha["CALLAZA_EOKR"].ToString();
                    callaza_l_drRow["CALLAZA_EOBC"] = callaza_a_drSuvaha["CALLAZA_EOBC"].ToString();
                    // CALLAZA_EOM1 is read from the source row, and CALLAZA_EOM2 and CALLAZA_CPF
                    // from the first-page table.
                    callaza_l_drRow["CALLAZA_EOM1"] = callaza_a_drSuvaha["CALLAZA_EOM1"].ToString();
                    callaza_l_drRow["CALLAZA_EOM2"] = callaza_a_htPrvaStrana["CALLAZA_EOM2"].ToString();
                    callaza_l_drRow["CALLAZA_CPF"] = callaza_a_htPrvaStrana["CALLAZA_CPF"].ToString();
                    callaza_l_drRow["CALLAZA_EULC"] = callaza_a_drSuvaha["CALLAZA_EULC"].ToString();
                    callaza_l_drRow["CALLAZA_EPSC"] = callaza_a_drSuvaha["CALLAZA_EPSC"].ToString();
                    callaza_l_drRow["CALLAZA_EOBEC"] = callaza_a_drSuvaha["CALLAZA_EOBEC"].ToString();
                    callaza_l_drRow["CALLAZA_EPT"] = callaza_a_drSuvaha["CALLAZA_EPT"].ToString();
                    callaza_l_drRow["CALLAZA_ETEL"] = callaza_a_drSuvaha["CALLAZA_ETEL"].ToString();
                    callaza_l_drRow["CALLAZA_EFAX"] = callaza_a_drSuvaha["CALLAZA_EFAX"].ToString();
                    // CALLAZA_EMA always comes from the first-page table in this form.
                    callaza_l_drRow["CALLAZA_EMA"] = callaza_a_htPrvaStrana["CALLAZA_EMA"].ToString();
                    callaza_l_drRow["CALLAZA_CDZ"] = callaza_a_htPrvaStrana["CALLAZA_CDZ"].ToString();
                    callaza_l_drRow["CALLAZA_CMZ"] = callaza_a_htPrvaStrana["CALLAZA_CMZ"].ToString();
                    callaza_l_drRow["CALLAZA_CRZ"] = callaza_a_htPrvaStrana["CALLAZA_CRZ"].ToString();
                    callaza_l_drRow["CALLAZA_EODD"] = callaza_a_htPrvaStrana["CALLAZA_EODD"].ToString();

                    // Added before the child rows are linked to it.
                    callaza_a_dsSuvaha.Tables["SuvahaROPO2003sk_1"].Rows.Add(callaza_l_drRow);

                    // The single description row, filled by line number.
                    callaza_l_drRow = callaza_a_dsSuvaha.Tables["Popisy"].NewRow();

                    // Riadok 5 writes CALLAZA_L5. A repeat overwrites, and an empty description
                    // table leaves the row with all nulls.
                    foreach (DataRow callaza_l_drPopisy in callaza_a_dtPopisy.Rows)
                    {
                        callaza_l_drRow["CALLAZA_L" + callaza_l_drPopisy["Riadok"].ToString()] = callaza_l_drPopisy["Popis"].ToString();
                    }

                    callaza_a_dsSuvaha.Tables["Popisy"].Rows.Add(callaza_l_drRow);

                    // Uses the relation from Popisy to SuvahaROPO2003sk_1 defined in the schema.
                    callaza_a_dsSuvaha.Tables["Popisy"].Rows[0].SetParentRow(callaza_a_dsSuvaha.Tables["SuvahaROPO2003sk_1"].Rows[0]);

                    // The single amounts row.
                    callaza_l_drRow = callaza_a_dsSuvaha.Tables["Stlpce"].NewRow();

                    double callaza_l_dValue = 0;

                    // Columns come from the source row's table in its column order.
                    foreach (DataColumn callaza_l_dcCol in callaza_a_drSuvaha.Table.Columns)
                    {
                        // Columns containing CALLAZA_E0, CALLAZA_E1 or CALLAZA_E9 are copied,
                        // except those whose last character is 7, 8, 9 or a.
                        if (callaza_l_dcCol.ColumnName.IndexOf("CALLAZA_E0", 0) > -1 || callaza_l_dcCol.ColumnName.IndexOf("CALLAZA_E1", 0) > -1 ||
                            callaza_l_dcCol.ColumnName.IndexOf("CALLAZA_E9", 0) > -1)
                        {
                            if (callaza_l_dcCol.ColumnName.IndexOf("7", callaza_l_dcCol.ColumnName.Length - 1) == -1 &&
                                callaza_l_dcCol.ColumnName.IndexOf("8", callaza_l_dcCol.ColumnName.Length - 1) == -1 &&
                                callaza_l_dcCol.ColumnName.IndexOf("9", callaza_l_dcCol.ColumnName.Length - 1) == -1 &&
                                callaza_l_dcCol.ColumnName.IndexOf("a", callaza_l_dcCol.ColumnName.Length - 1) == -1)
                            {
                                // The cell text must parse as a number. A DBNull cell fails with
                                // FormatException.
                                callaza_l_dValue = double.Parse(callaza_a_drSuvaha[callaza_l_dcCol.ColumnName].ToString());
                                // For example, 99.99 becomes 99 and -99.99 becomes -99.
                                callaza_l_dValue = Math.Sign(callaza_l_dValue) * Math.Floor(Math.Abs(callaza_l_dValue));
                                // Saved as a long in the Stlpce column of the same name, which
                                // must exist.
                                callaza_l_drRow[callaza_l_dcCol.ColumnName] = Convert.ToInt64(Math.Floor(callaza_l_dValue));
                            }
                        }
                    }

                    // Added once all amounts are copied.
                    callaza_a_dsSuvaha.Tables["Stlpce"].Rows.Add(callaza_l_drRow);

                    // Linked as a child of the header row.
                    callaza_a_dsSuvaha.Tables["Stlpce"].Rows[0].SetParentRow(callaza_a_dsSuvaha.Tables["SuvahaROPO2003sk_1"].Rows[0]);
                }
                else
                {
                    // Placeholder header with only CALLAZA_EICO set to null.
                    callaza_l_drRow = callaza_a_dsSuvaha.Tables["SuvahaROPO2003sk_1"].NewRow();

                    callaza_l_drRow["CALLAZA_EICO"] = DBNull.Value;

                    // No Popisy row is added in this branch.
                    callaza_a_dsSuvaha.Tables["SuvahaROPO2003sk_1"].Rows.Add(callaza_l_drRow);

                    callaza_l_drRow = callaza_a_dsSuvaha.Tables["Stlpce"].NewRow();

                    // The Stlpce placeholder sets only CALLAZA_E0011, which must exist in this
                    // schema's Stlpce table.
                    callaza_l_drRow["CALLAZA_E0011"] = DBNull.Value;

                    callaza_a_dsSuvaha.Tables["Stlpce"].Rows.Add(callaza_l_drRow);

                    // Links the placeholder amounts row to the placeholder header.
                    callaza_a_dsSuvaha.Tables["Stlpce"].Rows[0].SetParentRow(callaza_a_dsSuvaha.Tables["SuvahaROPO2003sk_1"].Rows[0]);
                }
            }
            catch (Exception ex)
            {
                // Failures reach the print method unchanged.
                throw ex;
            }

            // Returns the filled DataSet to the print method.
            return callaza_a_dsSuvaha;
        }

        #endregion
    }

    #endregion
}
