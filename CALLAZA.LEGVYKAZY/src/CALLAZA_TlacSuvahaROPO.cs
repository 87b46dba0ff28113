/*
 * Turns one source DataRow, a first-page Hashtable and a table of line labels into a PDF using the
 * CALLAZA_SuvahaROPO2006sk_1 schema and report file. The print method builds the DataSet from the
 * schema and hands it to the private fill method. It then resolves an output directory and either
 * renders there or shows a message. Filling writes a header row into the table SuvahaROPO2003sk_1,
 * a label row into Popisy and a row of truncated whole amounts into Stlpce, and links the last two
 * to the header.
 */
using System;
using System.Collections;
using System.Data;
using CALLAZA.Base;

namespace CALLAZA.LEGVYKAZY
{
    public class CALLAZA_TlacSuvahaROPO
    {


        private CALLAZA_Bussiness callaza_i_clsBusiness;
        /// <summary>
        /// Receives the localized text only when the output directory is missing; it is read just
        /// for the message box that follows.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;

        #region Constructors - Destructors

        public CALLAZA_TlacSuvahaROPO(CALLAZA_Bussiness callaza_a_clsBusiness)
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

        #endregion

        #region Methods

        /// <summary>
        /// Filling happens before the directory check, so a missing key, column or number throws
        /// even when nothing could be saved. A missing directory produces a message box rather than
        /// an exception.
        /// </summary>
        public void CALLAZA_m_TlacSuvahaROPO(DataRow callaza_a_drSuvaha, Hashtable callaza_a_htPrvaStrana, DataTable callaza_a_dtPopisy)
        {
            CALLAZA_ReportPDF callaza_loc_rptSuvahaROPO;
            string sRptFilePath = "";
            string sPDFPath = "";
            try
            {
                callaza_loc_rptSuvahaROPO = new CALLAZA_ReportPDF(CALLAZA_p_Bussiness);

                // Schema directory, base name and extension are joined with no separator added, so
                // the directory setting has to end with one.
                DataSet callaza_loc_dsSuvaha = callaza_loc_rptSuvahaROPO.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "CALLAZA_SuvahaROPO2006sk_1" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                callaza_loc_dsSuvaha = CALLAZA_m_FillDataSet(callaza_loc_dsSuvaha, callaza_a_drSuvaha, callaza_a_htPrvaStrana, callaza_a_dtPopisy);

                sRptFilePath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath + "CALLAZA_SuvahaROPO2006sk_1" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptExtension;

                // Only an empty string falls back to the add-on's reports directory.
                sPDFPath = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                if (sPDFPath == "")
                {
                    sPDFPath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                }

                if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(sPDFPath) == true)
                {
                    callaza_loc_rptSuvahaROPO.CALLAZA_m_CreatePDFAndSave(callaza_loc_dsSuvaha, sRptFilePath, sPDFPath);
                }
                else
                {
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
        /// Fills the DataSet in place and returns that same instance. With a non-empty source row
        /// and Hashtable it adds one row each to the header table, Popisy and Stlpce. Otherwise
        /// only placeholder header and Stlpce rows are added.
        /// </summary>
        private DataSet CALLAZA_m_FillDataSet(DataSet callaza_a_dsSuvaha, DataRow callaza_a_drSuvaha, Hashtable callaza_a_htPrvaStrana, DataTable callaza_a_dtPopisy)
        {
            DataRow callaza_loc_drNewRow = null;

            try
            {
                // Runs before Double.Parse below, which reads decimal separators according to the
                // thread's current culture.
                CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                // ItemArray.Length counts columns, not filled values, so a source row holding only
                // DBNull still takes this branch.
                if (callaza_a_drSuvaha.ItemArray.Length > 0 && callaza_a_htPrvaStrana.Count > 0)
                {
                    // The header table's name differs from the schema file's base name. Every
                    // NewRow, Rows.Add and SetParentRow call here uses SuvahaROPO2003sk_1, so a
                    // rename in the schema must be matched at each of them.
                    callaza_loc_drNewRow = callaza_a_dsSuvaha.Tables["SuvahaROPO2003sk_1"].NewRow();

                    callaza_loc_drNewRow["CALLAZA_CD"] = callaza_a_htPrvaStrana["CALLAZA_CD"].ToString();
                    callaza_loc_drNewRow["CALLAZA_CM"] = callaza_a_htPrvaStrana["CALLAZA_CM"].ToString();
                    callaza_loc_drNewRow["CALLAZA_CR"] = callaza_a_htPrvaStrana["CALLAZA_CR"].ToString();

                    callaza_loc_drNewRow["CALLAZA_EICO"] = callaza_a_drSuvaha["CALLAZA_EICO"].ToString();

                    // CMO and CRO come from the Hashtable and EOKR and EOBC from the source row. A
                    // missing key throws on ToString, and a missing column throws
                    // ArgumentException.
                    callaza_loc_drNewRow["CALLAZA_CMO"] = callaza_a_htPrvaStrana["CALLAZA_CMO"].ToString();
                    callaza_loc_drNewRow["CALLAZA_CRO"] = callaza_a_htPrvaStrana["CALLAZA_CRO"].ToString();

                    callaza_loc_drNewRow["CALLAZA_EOKR"] = callaza_a_drSuvaha["CALLAZA_EOKR"].ToString();
                    callaza_loc_drNewRow["CALLAZA_EOBC"] = callaza_a_drSuvaha["CALLAZA_EOBC"].ToString();

                    callaza_loc_drNewRow["CALLAZA_EOM1"] = callaza_a_drSuvaha["CALLAZA_EOM1"].ToString();
                    callaza_loc_drNewRow["CALLAZA_EOM2"] = callaza_a_htPrvaStrana["CALLAZA_EOM2"].ToString();
                    callaza_loc_drNewRow["CALLAZA_CPF"] = callaza_a_htPrvaStrana["CALLAZA_CPF"].ToString();

                    callaza_loc_drNewRow["CALLAZA_EULC"] = callaza_a_drSuvaha["CALLAZA_EULC"].ToString();
                    callaza_loc_drNewRow["CALLAZA_EPSC"] = callaza_a_drSuvaha["CALLAZA_EPSC"].ToString();
                    callaza_loc_drNewRow["CALLAZA_EOBEC"] = callaza_a_drSuvaha["CALLAZA_EOBEC"].ToString();
                    callaza_loc_drNewRow["CALLAZA_EPT"] = callaza_a_drSuvaha["CALLAZA_EPT"].ToString();
                    callaza_loc_drNewRow["CALLAZA_ETEL"] = callaza_a_drSuvaha["CALLAZA_ETEL"].ToString();
                    callaza_loc_drNewRow["CALLAZA_EFAX"] = callaza_a_drSuvaha["CALLAZA_EFAX"].ToString();
                    callaza_loc_drNewRow["CALLAZA_EMA"] = callaza_a_htPrvaStrana["CALLAZA_EMA"].ToString();

                    callaza_loc_drNewRow["CALLAZA_CDZ"] = callaza_a_htPrvaStrana["CALLAZA_CDZ"].ToString();
                    callaza_loc_drNewRow["CALLAZA_CMZ"] = callaza_a_htPrvaStrana["CALLAZA_CMZ"].ToString();
                    callaza_loc_drNewRow["CALLAZA_CRZ"] = callaza_a_htPrvaStrana["CALLAZA_CRZ"].ToString();

                    callaza_loc_drNewRow["CALLAZA_EODD"] = callaza_a_htPrvaStrana["CALLAZA_EODD"].ToString();

                    callaza_a_dsSuvaha.Tables["SuvahaROPO2003sk_1"].Rows.Add(callaza_loc_drNewRow);

                    callaza_loc_drNewRow = callaza_a_dsSuvaha.Tables["Popisy"].NewRow();

                    // Each label goes into the column named CALLAZA_L plus its line number; a line
                    // without a matching column throws.
                    foreach (DataRow callaza_loc_drPopis in callaza_a_dtPopisy.Rows) callaza_loc_drNewRow["CALLAZA_L" + callaza_loc_drPopis["Riadok"].ToString()] = callaza_loc_drPopis["Popis"].ToString();

                    callaza_a_dsSuvaha.Tables["Popisy"].Rows.Add(callaza_loc_drNewRow);
                    // SetParentRow relies on the DataSet's relation between Popisy and the header
                    // table; Rows[0] is the new row only if Popisy started empty.
                    callaza_a_dsSuvaha.Tables["Popisy"].Rows[0].SetParentRow(callaza_a_dsSuvaha.Tables["SuvahaROPO2003sk_1"].Rows[0]);

                    callaza_loc_drNewRow = callaza_a_dsSuvaha.Tables["Stlpce"].NewRow();
                    Double dFormat = 0;

                    // The prefix tests match anywhere in the name. Example: CALLAZA_E1012 is
                    // copied, while CALLAZA_E101a is skipped.
                    foreach (DataColumn dcColumn in callaza_a_drSuvaha.Table.Columns)
                    {
                        // Amount columns start with CALLAZA_E0, E1 or E9; any whose last character
                        // is 7, 8, 9 or "a" is excluded.
                        if (((dcColumn.ColumnName.IndexOf("CALLAZA_E0", 0) > -1) || (dcColumn.ColumnName.IndexOf("CALLAZA_E1", 0) > -1) || (dcColumn.ColumnName.IndexOf("CALLAZA_E9", 0) > -1))
                            && (dcColumn.ColumnName.IndexOf("7", dcColumn.ColumnName.Length - 1) == -1) && (dcColumn.ColumnName.IndexOf("8", dcColumn.ColumnName.Length - 1) == -1)
                            && (dcColumn.ColumnName.IndexOf("9", dcColumn.ColumnName.Length - 1) == -1) && (dcColumn.ColumnName.IndexOf("a", dcColumn.ColumnName.Length - 1) == -1))
                        {
                            // A DBNull amount becomes an empty string, which Double.Parse rejects
                            // with a FormatException.
                            dFormat = Double.Parse(callaza_a_drSuvaha[dcColumn.ColumnName].ToString());
                            // Truncation toward zero: 75.9 gives 75 and -75.9 gives -75, since
                            // flooring acts on the absolute value before the sign is restored.
                            dFormat = Math.Sign(dFormat) * Math.Floor(Math.Abs(dFormat));
                            callaza_loc_drNewRow[dcColumn.ColumnName] = Convert.ToInt64(Math.Floor(dFormat));
                        }
                    }

                    callaza_a_dsSuvaha.Tables["Stlpce"].Rows.Add(callaza_loc_drNewRow);
                    callaza_a_dsSuvaha.Tables["Stlpce"].Rows[0].SetParentRow(callaza_a_dsSuvaha.Tables["SuvahaROPO2003sk_1"].Rows[0]);
                }
                else
                {
                    // Empty input still produces a header row and a linked Stlpce row, each with
                    // one DBNull column; Popisy gets no row.
                    callaza_loc_drNewRow = callaza_a_dsSuvaha.Tables["SuvahaROPO2003sk_1"].NewRow();
                    callaza_loc_drNewRow["CALLAZA_EICO"] = DBNull.Value;
                    callaza_a_dsSuvaha.Tables["SuvahaROPO2003sk_1"].Rows.Add(callaza_loc_drNewRow);

                    callaza_loc_drNewRow = callaza_a_dsSuvaha.Tables["Stlpce"].NewRow();
                    callaza_loc_drNewRow["CALLAZA_E0011"] = DBNull.Value;
                    callaza_a_dsSuvaha.Tables["Stlpce"].Rows.Add(callaza_loc_drNewRow);

                    callaza_a_dsSuvaha.Tables["Stlpce"].Rows[0].SetParentRow(callaza_a_dsSuvaha.Tables["SuvahaROPO2003sk_1"].Rows[0]);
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
