/*
 * Turns one source DataRow, a Hashtable of first-page values and a table of line labels into a PDF
 * built from the CALLAZA_SuvahaNUJ2006sk_1 schema and report file. The print method has a
 * CALLAZA_ReportPDF build a DataSet from the schema and fills it through the private fill method.
 * It then resolves an output directory and has the same CALLAZA_ReportPDF render and save there.
 * Filling writes a header row into SuvahaNUJ, a label row into Popisy and a row of whole-number
 * amounts into Stlpce, and links the last two to the header.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Collections;
using SAPbobsCOM;
using CALLAZA.Base;
using CrystalDecisions.Shared;

namespace CALLAZA.LEGVYKAZY
{
    public class CALLAZA_TlacSuvahaNUJ
    {

        private CALLAZA_Bussiness callaza_i_clsBusiness;
        /// <summary>
        /// Holds the localized text looked up when the output directory is missing; it is
        /// overwritten on each such failure and read only to build the message shown right after.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;

        #region Constructors - Destructors

        public CALLAZA_TlacSuvahaNUJ(CALLAZA_Bussiness callaza_a_clsBusiness)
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
        /// The DataSet is filled before the output directory is checked, so fill errors such as a
        /// missing Hashtable key or a non-numeric amount are thrown even when no PDF could be
        /// saved. A missing directory raises no exception: nothing is rendered and a message box
        /// appears instead.
        /// </summary>
        public void CALLAZA_m_TlacSuvahaNUJ(DataRow callaza_a_drSuvaha, Hashtable callaza_a_htPrvaStrana, DataTable callaza_a_dtPopisy)
        {
            CALLAZA_ReportPDF callaza_loc_rptSuvahaNUJ;
            string sRptFilePath = "";
            string sPDFPath = "";
            try
            {
                callaza_loc_rptSuvahaNUJ = new CALLAZA_ReportPDF(CALLAZA_p_Bussiness);

                // The path is plain concatenation of schema directory, fixed base name and
                // extension with no separator added, so the directory setting has to end with one.
                DataSet callaza_loc_dsSuvaha = callaza_loc_rptSuvahaNUJ.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "CALLAZA_SuvahaNUJ2006sk_1" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                callaza_loc_dsSuvaha = CALLAZA_m_FillDataSet(callaza_loc_dsSuvaha, callaza_a_drSuvaha, callaza_a_htPrvaStrana, callaza_a_dtPopisy);

                sRptFilePath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath + "CALLAZA_SuvahaNUJ2006sk_1" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptExtension;

                // Only an empty string triggers the fallback to the add-on's reports directory;
                // any other value is used as returned.
                sPDFPath = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                if (sPDFPath == "")
                {
                    sPDFPath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                }

                if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(sPDFPath) == true)
                {
                    callaza_loc_rptSuvahaNUJ.CALLAZA_m_CreatePDFAndSave(callaza_loc_dsSuvaha, sRptFilePath, sPDFPath);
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
        /// Fills the schema-built DataSet in place and returns that same instance. With a non-empty
        /// source row and Hashtable it adds one row each to SuvahaNUJ, Popisy and Stlpce. Otherwise
        /// only placeholder rows go into SuvahaNUJ and Stlpce, and Popisy stays empty.
        /// </summary>
        private DataSet CALLAZA_m_FillDataSet(DataSet callaza_a_dsSuvaha, DataRow callaza_a_drSuvaha, Hashtable callaza_a_htPrvaStrana, DataTable callaza_a_dtPopisy)
        {
            DataRow callaza_loc_drNewRow = null;

            try
            {
                // Runs before the Double.Parse calls below, which read amounts with the thread's
                // current culture, so "1234.56" parses as intended only when that culture uses a
                // dot for decimals.
                CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                // ItemArray.Length counts the row's columns, not its filled values, so a row whose
                // values are all DBNull still takes this branch.
                if (callaza_a_drSuvaha.ItemArray.Length > 0 && callaza_a_htPrvaStrana.Count > 0)
                {
                    callaza_loc_drNewRow = callaza_a_dsSuvaha.Tables["SuvahaNUJ"].NewRow();

                    // Every Hashtable key read here must exist: a missing key yields null, and its
                    // ToString call throws a NullReferenceException.
                    callaza_loc_drNewRow["CALLAZA_CD"] = callaza_a_htPrvaStrana["CALLAZA_CD"].ToString();
                    callaza_loc_drNewRow["CALLAZA_CM"] = callaza_a_htPrvaStrana["CALLAZA_CM"].ToString();
                    callaza_loc_drNewRow["CALLAZA_CR"] = callaza_a_htPrvaStrana["CALLAZA_CR"].ToString();

                    callaza_loc_drNewRow["CALLAZA_EMOO"] = callaza_a_htPrvaStrana["CALLAZA_EMOO"].ToString();
                    callaza_loc_drNewRow["CALLAZA_EROO"] = callaza_a_htPrvaStrana["CALLAZA_EROO"].ToString();
                    callaza_loc_drNewRow["CALLAZA_EMOD"] = callaza_a_htPrvaStrana["CALLAZA_EMOD"].ToString();
                    callaza_loc_drNewRow["CALLAZA_EROD"] = callaza_a_htPrvaStrana["CALLAZA_EROD"].ToString();

                    // A flag of "1" puts "x" in the column; any other value, "0" or empty
                    // included, leaves the column as NewRow created it.
                    if (callaza_a_htPrvaStrana["CALLAZA_OSPR"].ToString() == "1")
                    {
                        callaza_loc_drNewRow["CALLAZA_OSPR"] = "x";
                    }
                    if (callaza_a_htPrvaStrana["CALLAZA_OSPO"].ToString() == "1")
                    {
                        callaza_loc_drNewRow["CALLAZA_OSPO"] = "x";
                    }
                    if (callaza_a_htPrvaStrana["CALLAZA_OSPK"].ToString() == "1")
                    {
                        callaza_loc_drNewRow["CALLAZA_OSPK"] = "x";
                    }

                    // EICO, EOM1, EULC1, EPSC, EOBEC, EPT, ETEL and EFAX come from the source row,
                    // whose indexer throws ArgumentException for a missing column; EOM2, CPF,
                    // EULC2 and EMA come from the Hashtable.
                    callaza_loc_drNewRow["CALLAZA_EICO"] = callaza_a_drSuvaha["CALLAZA_EICO"].ToString();
                    callaza_loc_drNewRow["CALLAZA_EOM1"] = callaza_a_drSuvaha["CALLAZA_EOM1"].ToString();
                    callaza_loc_drNewRow["CALLAZA_EOM2"] = callaza_a_htPrvaStrana["CALLAZA_EOM2"].ToString();
                    callaza_loc_drNewRow["CALLAZA_CPF"] = callaza_a_htPrvaStrana["CALLAZA_CPF"].ToString();
                    callaza_loc_drNewRow["CALLAZA_EULC1"] = callaza_a_drSuvaha["CALLAZA_EULC1"].ToString();
                    callaza_loc_drNewRow["CALLAZA_EULC2"] = callaza_a_htPrvaStrana["CALLAZA_EULC2"].ToString();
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

                    callaza_a_dsSuvaha.Tables["SuvahaNUJ"].Rows.Add(callaza_loc_drNewRow);

                    callaza_loc_drNewRow = callaza_a_dsSuvaha.Tables["Popisy"].NewRow();

                    // Each label row fills the column named after its line number, for example
                    // Riadok "12" fills CALLAZA_L12; a line number with no matching column throws.
                    foreach (DataRow callaza_loc_drPopis in callaza_a_dtPopisy.Rows) callaza_loc_drNewRow["CALLAZA_L" + callaza_loc_drPopis["Riadok"].ToString()] = callaza_loc_drPopis["Popis"].ToString();

                    callaza_a_dsSuvaha.Tables["Popisy"].Rows.Add(callaza_loc_drNewRow);
                    // SetParentRow links the label row to the header through the DataSet's
                    // relation between the two tables; Rows[0] is the row just added only when the
                    // table started empty.
                    callaza_a_dsSuvaha.Tables["Popisy"].Rows[0].SetParentRow(callaza_a_dsSuvaha.Tables["SuvahaNUJ"].Rows[0]);

                    callaza_loc_drNewRow = callaza_a_dsSuvaha.Tables["Stlpce"].NewRow();
                    Double dFormat = 0;

                    // IndexOf(prefix, 0) > -1 finds the prefix anywhere in the name, not only at
                    // its start. Example: CALLAZA_E0011 is copied, while CALLAZA_E0017 and
                    // CALLAZA_E001a are skipped.
                    foreach (DataColumn dcColumn in callaza_a_drSuvaha.Table.Columns)
                    {
                        // Only amount columns starting with CALLAZA_E0 or CALLAZA_E9 are copied,
                        // and names ending in 7, 8, 9 or "a" are skipped; IndexOf from the last
                        // position tests just the final character.
                        if (((dcColumn.ColumnName.IndexOf("CALLAZA_E0", 0) > -1) || (dcColumn.ColumnName.IndexOf("CALLAZA_E9", 0) > -1)) &&
                            (dcColumn.ColumnName.IndexOf("7", dcColumn.ColumnName.Length - 1) == -1) && (dcColumn.ColumnName.IndexOf("8", dcColumn.ColumnName.Length - 1) == -1) &&
                            (dcColumn.ColumnName.IndexOf("9", dcColumn.ColumnName.Length - 1) == -1) && (dcColumn.ColumnName.IndexOf("a", dcColumn.ColumnName.Length - 1) == -1))
                        {
                            // Each selected column must hold a number: a DBNull value turns into
                            // an empty string, and Double.Parse throws a FormatException on it.
                            dFormat = Double.Parse(callaza_a_drSuvaha[dcColumn.ColumnName].ToString());
                            // Truncates toward zero: 1234.99 gives 1234 and -56.4 gives -56,
                            // because the sign is put back after flooring the absolute value. The
                            // later Math.Floor then leaves the whole number unchanged before the
                            // Int64 conversion.
                            dFormat = Math.Sign(dFormat) * Math.Floor(Math.Abs(dFormat));
                            callaza_loc_drNewRow[dcColumn.ColumnName] = Convert.ToInt64(Math.Floor(dFormat));
                        }
                    }

                    callaza_a_dsSuvaha.Tables["Stlpce"].Rows.Add(callaza_loc_drNewRow);
                    callaza_a_dsSuvaha.Tables["Stlpce"].Rows[0].SetParentRow(callaza_a_dsSuvaha.Tables["SuvahaNUJ"].Rows[0]);
                }
                else
                {
                    // Missing input still yields a SuvahaNUJ row and a Stlpce row, each with one
                    // column set to DBNull, linked as in the full branch; no Popisy row is added.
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
