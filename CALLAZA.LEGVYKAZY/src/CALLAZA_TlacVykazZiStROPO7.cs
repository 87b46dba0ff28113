/*
 * Builds a statement PDF like CALLAZA_TlacVykazZiStROPO, but from the 2007 schema, with the report
 * template and the rounding choice supplied through setters. The caller sets CALLAZA_p_TemplateVZS
 * and, if needed, RoundingEnabled, then calls CALLAZA_m_TlacVykazZiStROPO7. That method fills the
 * DataSet through CALLAZA_m_FillDataSet and renders it to a PDF in the output folder. The rounding
 * flag is used twice: it decides whether amounts are truncated to whole numbers, and it is passed
 * to the report as @Zaokruhlenie. Descriptions are placed in columns whose names come from each
 * input row.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using CrystalDecisions.Shared;
using CALLAZA.Base;
using CrystalDecisions.CrystalReports.Engine;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_TlacVykazZiStROPO7
    {
        /// <summary>
        /// Holds the localized missing-folder message after a failed print.
        /// </summary>
        private string callaza_i_sErrMsg;
        /// <summary>
        /// Template name without the CALLAZA_ prefix and the extension; it stays empty until set.
        /// </summary>
        private string callaza_i_sTemplateVZS;
        private bool callaza_i_bZaokruhlovanie;

        public CALLAZA_TlacVykazZiStROPO7(CALLAZA_Bussiness callaza_a_clsBusiness)
        {
            callaza_i_sErrMsg = string.Empty;
            callaza_i_sTemplateVZS = "";
            callaza_i_bZaokruhlovanie = true;
            callaza_i_clsBusiness = callaza_a_clsBusiness;
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return callaza_i_clsBusiness;
            }
        }

        /// <summary>
        /// Must be set before printing. The value vykazZiStROPO2009sk_1 also changes where
        /// CALLAZA_EM is read from.
        /// </summary>
        public string CALLAZA_p_TemplateVZS
        {
            set
            {
                callaza_i_sTemplateVZS = value;
            }
        }
        /// <summary>
        /// Write-only; set it before printing, because both the filling step and the report
        /// parameter read it then.
        /// </summary>
        public bool RoundingEnabled
        {
            set
            {
                callaza_i_bZaokruhlovanie = value;
            }
        }

        /// <summary>
        /// The schema is fixed here but the template is not. With CALLAZA_p_TemplateVZS set to
        /// vykazZiStROPO2009sk_1, the template path is RptDirectoryPath +
        /// CALLAZA_vykazZiStROPO2009sk_1 + RptExtension. A missing output folder again yields only
        /// a message box.
        /// </summary>
        public void CALLAZA_m_TlacVykazZiStROPO7(DataRow callaza_a_drVykazZiSt, Hashtable callaza_a_htPrvaStrana, DataTable callaza_a_dtPopisy)
        {
            CALLAZA_ReportPDF callaza_l_clsReport;
            string callaza_l_sFullPathRptName = "";
            string callaza_l_sFullReportsPathName = string.Empty;

            try
            {
                callaza_l_clsReport = new CALLAZA_ReportPDF(CALLAZA_p_Bussiness);
                // The schema is always the 2007 one whatever template is set; only the report file
                // changes.
                DataSet callaza_l_dsVykazZiSt = callaza_l_clsReport.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "CALLAZA_VykazZiStROPO2007sk_1" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

                callaza_l_dsVykazZiSt = CALLAZA_m_FillDataSet(callaza_l_dsVykazZiSt, callaza_a_drVykazZiSt, callaza_a_htPrvaStrana, callaza_a_dtPopisy);

                // With no template set, the name is just CALLAZA_ followed by the extension.
                callaza_l_sFullPathRptName = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath + "CALLAZA_" + callaza_i_sTemplateVZS + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptExtension;
                // Folder choice as in the 2006 version: an empty result falls back to the add-on's
                // reports folder.
                callaza_l_sFullReportsPathName = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                if (callaza_l_sFullReportsPathName == "")
                {
                    callaza_l_sFullReportsPathName = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                }
                if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sFullReportsPathName))
                {
                    Hashtable callaza_l_htParameters = new Hashtable();
                    // The report receives the same flag value that decided how the Stlpce amounts
                    // were stored.
                    callaza_l_htParameters.Add("@Zaokruhlenie", callaza_i_bZaokruhlovanie);
                    callaza_l_clsReport.CALLAZA_m_CreatePDFAndSave(callaza_l_dsVykazZiSt, callaza_l_sFullPathRptName, callaza_l_sFullReportsPathName, callaza_l_htParameters);
                }
                else
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                    // No exception is raised for a missing folder, and the void return does not
                    // tell the caller that nothing was saved.
                    CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_l_sFullReportsPathName), 1, "", "", "");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        } 

        /// <summary>
        /// Same in-place filling and fallback as the 2006 version, with the same rule that every
        /// hashtable key and data row column read below must exist.
        /// </summary>
        private DataSet CALLAZA_m_FillDataSet(DataSet callaza_a_dsVykazZiSt, DataRow callaza_a_drVykazZiSt, Hashtable callaza_a_htPrvaStrana, DataTable callaza_a_dtPopisy)
        {
            DataRow callaza_l_drNew = null;

            try
            {
                // Called before any double.Parse below, as in the 2006 version.
                CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                if (callaza_a_drVykazZiSt.ItemArray.Length > 0 && callaza_a_htPrvaStrana.Count > 0)
                {
                    callaza_l_drNew = callaza_a_dsVykazZiSt.Tables["VykazZiStROPO"].NewRow();
                    callaza_l_drNew["CALLAZA_CD"] = callaza_a_htPrvaStrana["CALLAZA_CD"].ToString();
                    callaza_l_drNew["CALLAZA_CM"] = callaza_a_htPrvaStrana["CALLAZA_CM"].ToString();
                    callaza_l_drNew["CALLAZA_CR"] = callaza_a_htPrvaStrana["CALLAZA_CR"].ToString();
                    // Only the text 1 marks these boxes with x; any other value leaves the column
                    // at its default, so an unticked box is not written at all.
                    if (callaza_a_htPrvaStrana["CALLAZA_OUZR"].ToString() == "1")
                    {
                        callaza_l_drNew["CALLAZA_OUZR"] = "x";
                    }

                    if (callaza_a_htPrvaStrana["CALLAZA_OUZM"].ToString() == "1")
                    {
                        callaza_l_drNew["CALLAZA_OUZM"] = "x";
                    }


                    // Compared with the 2006 header, CALLAZA_EOM1 now comes from the hashtable,
                    // CALLAZA_CMOO to CALLAZA_CROD and CALLAZA_EZAO are added, and CALLAZA_EMES,
                    // CALLAZA_EROK, CALLAZA_EOKR, CALLAZA_EOBC, CALLAZA_CPF and CALLAZA_EPT are
                    // not set.
                    callaza_l_drNew["CALLAZA_EICO"] = callaza_a_drVykazZiSt["CALLAZA_EICO"].ToString();
                    callaza_l_drNew["CALLAZA_CMOO"] = callaza_a_htPrvaStrana["CALLAZA_CMOO"].ToString();
                    callaza_l_drNew["CALLAZA_CROO"] = callaza_a_htPrvaStrana["CALLAZA_CROO"].ToString();
                    callaza_l_drNew["CALLAZA_CMOD"] = callaza_a_htPrvaStrana["CALLAZA_CMOD"].ToString();
                    callaza_l_drNew["CALLAZA_CROD"] = callaza_a_htPrvaStrana["CALLAZA_CROD"].ToString();
                    callaza_l_drNew["CALLAZA_EOM1"] = callaza_a_htPrvaStrana["CALLAZA_EOM1"].ToString();
                    callaza_l_drNew["CALLAZA_EOM2"] = callaza_a_htPrvaStrana["CALLAZA_EOM2"].ToString();
                    callaza_l_drNew["CALLAZA_EULC"] = callaza_a_drVykazZiSt["CALLAZA_EULC"].ToString();
                    callaza_l_drNew["CALLAZA_EPSC"] = callaza_a_drVykazZiSt["CALLAZA_EPSC"].ToString();
                    callaza_l_drNew["CALLAZA_EOBEC"] = callaza_a_drVykazZiSt["CALLAZA_EOBEC"].ToString();
                    callaza_l_drNew["CALLAZA_ETEL"] = callaza_a_drVykazZiSt["CALLAZA_ETEL"].ToString();
                    callaza_l_drNew["CALLAZA_EFAX"] = callaza_a_drVykazZiSt["CALLAZA_EFAX"].ToString();
                    // Exact, case-sensitive match: only the 2009 template takes CALLAZA_EM from
                    // the data row. Every other template takes it from the first-page hashtable.
                    if (callaza_i_sTemplateVZS == "vykazZiStROPO2009sk_1")
                    {
                        callaza_l_drNew["CALLAZA_EM"] = callaza_a_drVykazZiSt["CALLAZA_EM"].ToString();
                    }
                    else
                    {
                        callaza_l_drNew["CALLAZA_EM"] = callaza_a_htPrvaStrana["CALLAZA_EM"].ToString();
                    }
                    callaza_l_drNew["CALLAZA_CDZ"] = callaza_a_htPrvaStrana["CALLAZA_CDZ"].ToString();
                    callaza_l_drNew["CALLAZA_CMZ"] = callaza_a_htPrvaStrana["CALLAZA_CMZ"].ToString();
                    callaza_l_drNew["CALLAZA_CRZ"] = callaza_a_htPrvaStrana["CALLAZA_CRZ"].ToString();
                    callaza_l_drNew["CALLAZA_EODD"] = callaza_a_htPrvaStrana["CALLAZA_EODD"].ToString();
                    callaza_l_drNew["CALLAZA_EZAO"] = callaza_a_htPrvaStrana["CALLAZA_EZAO"].ToString();
                    callaza_a_dsVykazZiSt.Tables["VykazZiStROPO"].Rows.Add(callaza_l_drNew);

                    // Each input row names its own target columns: the column named by UcetItem
                    // receives Ucet and the one named by PopisItem receives Popis, and an empty
                    // name skips that value. For example, a row with UcetItem set and PopisItem
                    // empty fills only the UcetItem column. Later rows overwrite earlier ones that
                    // target the same column.
                    callaza_l_drNew = callaza_a_dsVykazZiSt.Tables["Popisy"].NewRow();
                    foreach (DataRow callaza_l_drDataTable in callaza_a_dtPopisy.Rows)
                    {
                        string callaza_l_sUcetItem = callaza_l_drDataTable["UcetItem"].ToString();
                        string callaza_l_sPopisItem = callaza_l_drDataTable["PopisItem"].ToString();
                        if (callaza_l_sUcetItem != "")
                        {
                            callaza_l_drNew[callaza_l_drDataTable["UcetItem"].ToString()] = callaza_l_drDataTable["Ucet"].ToString();
                        }
                        if (callaza_l_sPopisItem != "")
                        {
                            callaza_l_drNew[callaza_l_drDataTable["PopisItem"].ToString()] = callaza_l_drDataTable["Popis"].ToString();
                        }
                    }
                    callaza_a_dsVykazZiSt.Tables["Popisy"].Rows.Add(callaza_l_drNew);
                    // Rows[0] is again the new row, because the schema DataSet starts empty.
                    callaza_a_dsVykazZiSt.Tables["Popisy"].Rows[0].SetParentRow(callaza_a_dsVykazZiSt.Tables["VykazZiStROPO"].Rows[0]);

                    callaza_l_drNew = callaza_a_dsVykazZiSt.Tables["Stlpce"].NewRow();
                    double callaza_l_dZaokruhli = 0; 
                    foreach (DataColumn callaza_l_dcColumn in callaza_a_drVykazZiSt.Table.Columns)
                    {
                        // Amount columns keep their source names in Stlpce.
                        string callaza_l_sColumnName = callaza_l_dcColumn.ColumnName;
                        // Same amount selection as the 2006 statement, plus names containing
                        // CALLAZA_E1.
                        if (callaza_l_sColumnName.IndexOf("CALLAZA_E0", 0) > -1 || callaza_l_sColumnName.IndexOf("CALLAZA_E1", 0) > -1 || callaza_l_sColumnName.IndexOf("CALLAZA_E9", 0) > -1)
                        {
                            // Unlike the 2006 filter, only names ending in 9 or A are skipped, so
                            // names ending in B to E are copied here.
                            if (callaza_l_sColumnName.IndexOf("9", callaza_l_sColumnName.Length - 1) == -1 && callaza_l_sColumnName.IndexOf("A", callaza_l_sColumnName.Length - 1) == -1)
                            {
                                // When rounding is on, amounts are truncated toward zero into a
                                // long, so 99.6 becomes 99 and -99.6 becomes -99.
                                if (callaza_i_bZaokruhlovanie)
                                {
                                    callaza_l_dZaokruhli = double.Parse(callaza_a_drVykazZiSt[callaza_l_sColumnName].ToString());
                                    callaza_l_dZaokruhli = Math.Sign(callaza_l_dZaokruhli) * Math.Floor(Math.Abs(callaza_l_dZaokruhli));
                                    callaza_l_drNew[callaza_l_sColumnName] = Convert.ToInt64(Math.Floor(callaza_l_dZaokruhli));
                                }
                                else
                                {
                                    // Without rounding, the parsed double is stored with its
                                    // decimals; an empty value throws FormatException in either
                                    // branch.
                                    callaza_l_drNew[callaza_l_sColumnName] = double.Parse(callaza_a_drVykazZiSt[callaza_l_sColumnName].ToString());
                                }
                            }
                        }
                    }
                    callaza_a_dsVykazZiSt.Tables["Stlpce"].Rows.Add(callaza_l_drNew);
                    // Links the amounts to the header row, as in the 2006 version.
                    callaza_a_dsVykazZiSt.Tables["Stlpce"].Rows[0].SetParentRow(callaza_a_dsVykazZiSt.Tables["VykazZiStROPO"].Rows[0]);
                }
                else
                {
                    // Fallback as in the 2006 statement: null CALLAZA_EICO and CALLAZA_E0011
                    // placeholders and no Popisy row.
                    callaza_l_drNew = callaza_a_dsVykazZiSt.Tables["VykazZiStROPO"].NewRow();
                    callaza_l_drNew["CALLAZA_EICO"] = System.DBNull.Value;
                    callaza_a_dsVykazZiSt.Tables["VykazZiStROPO"].Rows.Add(callaza_l_drNew);

                    callaza_l_drNew = callaza_a_dsVykazZiSt.Tables["Stlpce"].NewRow();
                    callaza_l_drNew["CALLAZA_E0011"] = System.DBNull.Value;
                    callaza_a_dsVykazZiSt.Tables["Stlpce"].Rows.Add(callaza_l_drNew);
                    callaza_a_dsVykazZiSt.Tables["Stlpce"].Rows[0].SetParentRow(callaza_a_dsVykazZiSt.Tables["VykazZiStROPO"].Rows[0]);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return callaza_a_dsVykazZiSt;
        }

    }
}
