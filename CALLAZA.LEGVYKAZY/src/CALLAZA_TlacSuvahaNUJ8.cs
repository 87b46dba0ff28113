/*
 * Turns one source DataRow, a first-page Hashtable and a table of line labels into a PDF. The data
 * follows the CALLAZA_SuvahaNUJ2008sk_1 schema, and the report file is named by a template string.
 * A caller sets the template first and then calls the print method, which builds the DataSet,
 * fills it through the private fill method and renders it into the resolved output directory.
 * Besides the business object, the template string is the only state. It picks the report file
 * and, during filling, the source of the CALLAZA_EMA value.
 */
using System;
using System.Collections;
using System.Data;
using CALLAZA.Base;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Same flow as the 2006 small-unit balance sheet, but the data uses the 2008 schema and the
    /// report file is chosen by CALLAZA_p_TemplateSUV.
    /// </summary>
    public class CALLAZA_TlacSuvahaNUJ8
    {

        private CALLAZA_Bussiness callaza_i_clsBusiness;
        private string callaza_i_sErrMsg = string.Empty;

        /// <summary>
        /// Stays empty until the template property is set; an empty value still reaches the report
        /// path and the EMA choice.
        /// </summary>
        private string callaza_i_sTemplateSUV = "";

        #region Constructors - Destructors

        public CALLAZA_TlacSuvahaNUJ8(CALLAZA_Bussiness callaza_a_clsBusiness)
        {
            callaza_i_clsBusiness = callaza_a_clsBusiness;
        }

        #endregion

        #region Properties

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return (callaza_i_clsBusiness);
            }
        }

        /// <summary>
        /// Write-only; both the report path and the EMA choice read the field during the print
        /// call, so it must be set before that call.
        /// </summary>
        public string CALLAZA_p_TemplateSUV
        {
            set
            {
                callaza_i_sTemplateSUV = value;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// The DataSet is filled before the directory check, so fill errors are thrown even when no
        /// PDF could be saved. A missing directory only produces a message box, with no exception.
        /// </summary>
        public void CALLAZA_m_TlacSuvahaNUJ8(DataRow callaza_a_drSuvaha, Hashtable callaza_a_htPrvaStrana, DataTable callaza_a_dtPopisy)
        {
            CALLAZA_ReportPDF callaza_loc_rptSuvahaNUJ;
            string sRptFilePath = "";
            string sPDFPath = "";
            try
            {
                callaza_loc_rptSuvahaNUJ = new CALLAZA_ReportPDF(CALLAZA_p_Bussiness);

                // The schema name is fixed while the report file varies, so every template
                // receives a DataSet shaped by this one schema.
                DataSet callaza_loc_dsSuvaha = callaza_loc_rptSuvahaNUJ.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "CALLAZA_SuvahaNUJ2008sk_1" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                callaza_loc_dsSuvaha = CALLAZA_m_FillDataSet(callaza_loc_dsSuvaha, callaza_a_drSuvaha, callaza_a_htPrvaStrana, callaza_a_dtPopisy);

                // The report path becomes "CALLAZA_" plus the template name plus the report
                // extension, so an unset template gives "CALLAZA_" alone.
                sRptFilePath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath + "CALLAZA_" + callaza_i_sTemplateSUV + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptExtension;

                sPDFPath = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                if (sPDFPath == "") sPDFPath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(sPDFPath) == true) callaza_loc_rptSuvahaNUJ.CALLAZA_m_CreatePDFAndSave(callaza_loc_dsSuvaha, sRptFilePath, sPDFPath);
                else
                {
                    // The %par1% placeholder in the looked-up message is replaced with the
                    // directory that failed the check.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                    CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", sPDFPath));
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Fills the DataSet in place and returns that same instance. This version reads EZAO and
        /// the flags OSPR, OSPM and OSPP from the Hashtable, and EDIC plus EMPO, ERPO, EMPD and
        /// ERPD from the source row. A missing Hashtable key gives null and throws on ToString. A
        /// missing row column throws ArgumentException.
        /// </summary>
        private DataSet CALLAZA_m_FillDataSet(DataSet callaza_a_dsSuvaha, DataRow callaza_a_drSuvaha, Hashtable callaza_a_htPrvaStrana, DataTable callaza_a_dtPopisy)
        {
            DataRow callaza_loc_drNewRow = null;

            try
            {
                // Runs before the Double.Parse calls below, which depend on the thread's current
                // culture for the decimal separator.
                CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                // ItemArray.Length is the column count, so a source row with all values DBNull
                // still takes the full branch.
                if (callaza_a_drSuvaha.ItemArray.Length > 0 && callaza_a_htPrvaStrana.Count > 0)
                {
                    callaza_loc_drNewRow = callaza_a_dsSuvaha.Tables["SuvahaNUJ"].NewRow();

                    callaza_loc_drNewRow["CALLAZA_CD"] = callaza_a_htPrvaStrana["CALLAZA_CD"].ToString();
                    callaza_loc_drNewRow["CALLAZA_CM"] = callaza_a_htPrvaStrana["CALLAZA_CM"].ToString();
                    callaza_loc_drNewRow["CALLAZA_CR"] = callaza_a_htPrvaStrana["CALLAZA_CR"].ToString();

                    callaza_loc_drNewRow["CALLAZA_EZAO"] = callaza_a_htPrvaStrana["CALLAZA_EZAO"].ToString();

                    callaza_loc_drNewRow["CALLAZA_EMOO"] = callaza_a_htPrvaStrana["CALLAZA_EMOO"].ToString();
                    callaza_loc_drNewRow["CALLAZA_EROO"] = callaza_a_htPrvaStrana["CALLAZA_EROO"].ToString();
                    callaza_loc_drNewRow["CALLAZA_EMOD"] = callaza_a_htPrvaStrana["CALLAZA_EMOD"].ToString();
                    callaza_loc_drNewRow["CALLAZA_EROD"] = callaza_a_htPrvaStrana["CALLAZA_EROD"].ToString();

                    // Unlike the EMOO to EROD values above, these four come from the source row,
                    // so its table must have these columns.
                    callaza_loc_drNewRow["CALLAZA_EMPO"] = callaza_a_drSuvaha["CALLAZA_EMPO"].ToString();
                    callaza_loc_drNewRow["CALLAZA_ERPO"] = callaza_a_drSuvaha["CALLAZA_ERPO"].ToString();
                    callaza_loc_drNewRow["CALLAZA_EMPD"] = callaza_a_drSuvaha["CALLAZA_EMPD"].ToString();
                    callaza_loc_drNewRow["CALLAZA_ERPD"] = callaza_a_drSuvaha["CALLAZA_ERPD"].ToString();

                    if (callaza_a_htPrvaStrana["CALLAZA_OSPR"].ToString() == "1")
                        callaza_loc_drNewRow["CALLAZA_OSPR"] = "x";
                    if (callaza_a_htPrvaStrana["CALLAZA_OSPM"].ToString() == "1")
                        callaza_loc_drNewRow["CALLAZA_OSPM"] = "x";
                    if (callaza_a_htPrvaStrana["CALLAZA_OSPP"].ToString() == "1")
                        callaza_loc_drNewRow["CALLAZA_OSPP"] = "x";

                    callaza_loc_drNewRow["CALLAZA_EICO"] = callaza_a_drSuvaha["CALLAZA_EICO"].ToString();
                    callaza_loc_drNewRow["CALLAZA_EDIC"] = callaza_a_drSuvaha["CALLAZA_EDIC"].ToString();
                    callaza_loc_drNewRow["CALLAZA_EOM1"] = callaza_a_drSuvaha["CALLAZA_EOM1"].ToString();
                    callaza_loc_drNewRow["CALLAZA_EOM2"] = callaza_a_htPrvaStrana["CALLAZA_EOM2"].ToString();
                    callaza_loc_drNewRow["CALLAZA_EULC1"] = callaza_a_drSuvaha["CALLAZA_EULC1"].ToString();
                    callaza_loc_drNewRow["CALLAZA_EPSC"] = callaza_a_drSuvaha["CALLAZA_EPSC"].ToString();
                    callaza_loc_drNewRow["CALLAZA_EOBEC"] = callaza_a_drSuvaha["CALLAZA_EOBEC"].ToString();
                    callaza_loc_drNewRow["CALLAZA_EPT"] = callaza_a_drSuvaha["CALLAZA_EPT"].ToString();
                    callaza_loc_drNewRow["CALLAZA_ETEL"] = callaza_a_drSuvaha["CALLAZA_ETEL"].ToString();
                    callaza_loc_drNewRow["CALLAZA_EFAX"] = callaza_a_drSuvaha["CALLAZA_EFAX"].ToString();
                    // The comparison is exact and case-sensitive. With template
                    // "suvahaNUJ2009sk_1", EMA comes from the source row, which must then have a
                    // CALLAZA_EMA column. With any other template, an empty one included, it comes
                    // from the Hashtable.
                    if (callaza_i_sTemplateSUV == "suvahaNUJ2009sk_1")
                        callaza_loc_drNewRow["CALLAZA_EMA"] = callaza_a_drSuvaha["CALLAZA_EMA"].ToString();
                    else
                        callaza_loc_drNewRow["CALLAZA_EMA"] = callaza_a_htPrvaStrana["CALLAZA_EMA"].ToString();

                    callaza_loc_drNewRow["CALLAZA_CDZ"] = callaza_a_htPrvaStrana["CALLAZA_CDZ"].ToString();
                    callaza_loc_drNewRow["CALLAZA_CMZ"] = callaza_a_htPrvaStrana["CALLAZA_CMZ"].ToString();
                    callaza_loc_drNewRow["CALLAZA_CRZ"] = callaza_a_htPrvaStrana["CALLAZA_CRZ"].ToString();

                    callaza_loc_drNewRow["CALLAZA_EODD"] = callaza_a_htPrvaStrana["CALLAZA_EODD"].ToString();

                    callaza_a_dsSuvaha.Tables["SuvahaNUJ"].Rows.Add(callaza_loc_drNewRow);

                    callaza_loc_drNewRow = callaza_a_dsSuvaha.Tables["Popisy"].NewRow();

                    // Each label fills column CALLAZA_L plus its line number, for example line "5"
                    // fills CALLAZA_L5.
                    foreach (DataRow callaza_loc_drPopis in callaza_a_dtPopisy.Rows) callaza_loc_drNewRow["CALLAZA_L" + callaza_loc_drPopis["Riadok"].ToString()] = callaza_loc_drPopis["Popis"].ToString();

                    callaza_a_dsSuvaha.Tables["Popisy"].Rows.Add(callaza_loc_drNewRow);
                    // SetParentRow uses the DataSet's relation between Popisy and SuvahaNUJ;
                    // Rows[0] is the new row only when Popisy started empty.
                    callaza_a_dsSuvaha.Tables["Popisy"].Rows[0].SetParentRow(callaza_a_dsSuvaha.Tables["SuvahaNUJ"].Rows[0]);

                    callaza_loc_drNewRow = callaza_a_dsSuvaha.Tables["Stlpce"].NewRow();
                    Double dFormat = 0;

                    // The prefix tests match anywhere in the name, not only at its start. Example:
                    // CALLAZA_E1023 is copied, while CALLAZA_E1028 is skipped for its final 8.
                    foreach (DataColumn dcColumn in callaza_a_drSuvaha.Table.Columns)
                    {
                        // This form also accepts CALLAZA_E1 columns, besides E0 and E9; names
                        // whose last character is 7, 8, 9 or "a" are left out.
                        if (((dcColumn.ColumnName.IndexOf("CALLAZA_E0", 0) > -1) || (dcColumn.ColumnName.IndexOf("CALLAZA_E9", 0) > -1) || (dcColumn.ColumnName.IndexOf("CALLAZA_E1", 0) > -1)) &&
                            (dcColumn.ColumnName.IndexOf("7", dcColumn.ColumnName.Length - 1) == -1) && (dcColumn.ColumnName.IndexOf("8", dcColumn.ColumnName.Length - 1) == -1) &&
                            (dcColumn.ColumnName.IndexOf("9", dcColumn.ColumnName.Length - 1) == -1) && (dcColumn.ColumnName.IndexOf("a", dcColumn.ColumnName.Length - 1) == -1))
                        {
                            // A DBNull amount becomes an empty string, and Double.Parse throws a
                            // FormatException on it, so every selected column needs a number.
                            dFormat = Double.Parse(callaza_a_drSuvaha[dcColumn.ColumnName].ToString());
                            // Truncates toward zero: 98.6 gives 98, -98.6 gives -98 and -0.7 gives
                            // 0 once converted to Int64.
                            dFormat = Math.Sign(dFormat) * Math.Floor(Math.Abs(dFormat));
                            callaza_loc_drNewRow[dcColumn.ColumnName] = Convert.ToInt64(Math.Floor(dFormat));
                        }
                    }

                    callaza_a_dsSuvaha.Tables["Stlpce"].Rows.Add(callaza_loc_drNewRow);
                    callaza_a_dsSuvaha.Tables["Stlpce"].Rows[0].SetParentRow(callaza_a_dsSuvaha.Tables["SuvahaNUJ"].Rows[0]);
                }
                else
                {
                    // Empty input still adds a SuvahaNUJ row and a linked Stlpce row, each with
                    // one DBNull column. Popisy gets no row.
                    callaza_loc_drNewRow = callaza_a_dsSuvaha.Tables["SuvahaNUJ"].NewRow();
                    callaza_loc_drNewRow["CALLAZA_EICO"] = DBNull.Value;
                    callaza_a_dsSuvaha.Tables["SuvahaNUJ"].Rows.Add(callaza_loc_drNewRow);

                    callaza_loc_drNewRow = callaza_a_dsSuvaha.Tables["Stlpce"].NewRow();
                    callaza_loc_drNewRow["CALLAZA_E0011"] = DBNull.Value;
                    callaza_a_dsSuvaha.Tables["Stlpce"].Rows.Add(callaza_loc_drNewRow);

                    callaza_a_dsSuvaha.Tables["Stlpce"].Rows[0].SetParentRow(callaza_a_dsSuvaha.Tables["SuvahaNUJ"].Rows[0]);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return (callaza_a_dsSuvaha);
        }

        #endregion

    }
}
