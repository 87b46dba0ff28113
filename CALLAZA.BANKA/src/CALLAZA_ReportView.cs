/*
 * Opens a Crystal Reports file, points the tables of the report and of its subreports at the
 * company database, fills parameters from a hashtable, and then either exports the report as PDF
 * or shows it in a maximized modal window. Each ShowReport overload fills defaults and calls the
 * eight-argument version, which builds a ConnectionInfo through CALLAZA_m_SetConnectionInfo and,
 * from it, an ODBC connection string for tables that carry one. Viewer errors close the window
 * through an event handler, and the viewer and report are released in a finally block at the end
 * of each call.
 */
using System;
using System.Collections;
using CrystalDecisions.Shared;
using CrystalDecisions.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using System.Data;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.BaseForm;
using System.Drawing.Printing;
using System.Drawing;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_ReportView
    {
        /// <summary>
        /// Used as the language section when looking up error texts.
        /// </summary>
        private string callaza_i_sFormName;
        private string callaza_i_sErrMsg;
        /// <summary>
        /// Source of the company connection, folders, extensions and SBO application used
        /// throughout.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Created per call only when nothing is exported, and disposed and cleared in the finally
        /// block, so it is set only while one report is open.
        /// </summary>
        private CrystalReportViewer callaza_i_crCrystalReportViewer;
        /// <summary>
        /// Report login name from the DF settings; an empty name with integrated security off
        /// blocks ShowReport unless the caller skips connection info.
        /// </summary>
        private string callaza_i_sUserRpt;
        /// <summary>
        /// Holds the decrypted password, used both in the ConnectionInfo and in the ODBC connection
        /// string.
        /// </summary>
        private string callaza_i_sPassword;
        /// <summary>
        /// True only when the DF setting is exactly Y.
        /// </summary>
        private bool callaza_i_bIntegratedSecurity;

        /// <summary>
        /// Reads the report login once per instance from the DF settings; later calls to
        /// CALLAZA_m_ShowReport reuse these values and do not re-read them.
        /// </summary>
        public CALLAZA_ReportView(CALLAZA_AddOn callaza_a_clsAddOn)
        {
            callaza_i_sFormName = "CALLAZA_ReportView";
            callaza_i_sErrMsg = String.Empty;
            callaza_i_sUserRpt = "";
            callaza_i_sPassword = "";
            callaza_i_bIntegratedSecurity = true;

            callaza_i_clsAddOn = callaza_a_clsAddOn;
            //
            // nacitaj z norem nastaveni DF
            //
            callaza_i_sUserRpt = CALLAZA_p_Bussiness.CALLAZA_m_GetNastaveniaDF("U_CALLAZA_RPTN");
            callaza_i_sPassword = CALLAZA_p_Bussiness.CALLAZA_m_GetNastaveniaDF("U_CALLAZA_RPTP");
            // The setting holds encrypted text; the global crypting helper turns it into the
            // password used for every table logon.
            callaza_i_sPassword = CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("G", callaza_i_sPassword);
            callaza_i_bIntegratedSecurity = CALLAZA_p_Bussiness.CALLAZA_m_GetNastaveniaDF("U_CALLAZA_RPTIS") == "Y" ? true : false;
        }

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Shortcut to the add-on's business object, which the constructor already needs for
            // the settings reads.
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// Shows the report on screen with no input DataSet, connection info requested and a
        /// whole-DataSet data source.
        /// </summary>
        public void CALLAZA_m_ShowReport(string callaza_a_sNameRpt, string callaza_a_sLocation, Hashtable callaza_a_htParams)
        {
            CALLAZA_m_ShowReport(callaza_a_sNameRpt, callaza_a_sLocation, callaza_a_htParams, null, true);
        }
        public void CALLAZA_m_ShowReport(string callaza_a_sNameRpt, string callaza_a_sLocation, Hashtable callaza_a_htParams, DataSet callaza_a_dsInputData, bool callaza_a_bSetConnectionInfo)
        {
            CALLAZA_m_ShowReport(callaza_a_sNameRpt, callaza_a_sLocation, callaza_a_htParams, callaza_a_dsInputData, callaza_a_bSetConnectionInfo, true);
        }
        /// <summary>
        /// Exports to the given file instead of showing the report; no viewer window opens.
        /// </summary>
        public void CALLAZA_m_ShowReport(string callaza_a_sNameRpt, string callaza_a_sLocation, Hashtable callaza_a_htParams, string a_sExportFile)
        {
            CALLAZA_m_ShowReport(callaza_a_sNameRpt, callaza_a_sLocation, callaza_a_htParams, null, true, true, "", a_sExportFile);
        }
        /// <summary>
        /// Keeps the default report folder and shows the report on screen.
        /// </summary>
        public void CALLAZA_m_ShowReport(string callaza_a_sNameRpt, string callaza_a_sLocation, Hashtable callaza_a_htParams, DataSet callaza_a_dsInputData, bool callaza_a_bSetConnectionInfo, bool callaza_a_bSetDataSourceDataSet)
        {
            CALLAZA_m_ShowReport(callaza_a_sNameRpt, callaza_a_sLocation, callaza_a_htParams, callaza_a_dsInputData, callaza_a_bSetConnectionInfo, callaza_a_bSetDataSourceDataSet, "", "");
        }
        /// <summary>
        /// Loads the report, applies logon data to every table of the report and of each subreport
        /// found in its sections, binds optional data, fills parameters, then exports to PDF or
        /// shows a modal viewer. Nothing is thrown to the caller: failures appear in a message box.
        /// </summary>
        public void CALLAZA_m_ShowReport(string callaza_a_sNameRpt, string callaza_a_sLocation, Hashtable callaza_a_htParams, DataSet callaza_a_dsInputData, bool callaza_a_bSetConnectionInfo, bool callaza_a_bSetDataSourceDataSet, string callaza_a_sFilePath, string a_sExportFile)
        {
            ReportDocument cryRpt = null;
            try
            {
                // Only this gate reads callaza_a_bSetConnectionInfo; once past it, the connection
                // info is built and applied to the tables in the same way for either value.
                if ((callaza_i_sUserRpt != "") || (callaza_i_bIntegratedSecurity == true) || (callaza_a_bSetConnectionInfo == false))
                {
                    //
                    // nastavenie connectinfo objektu
                    //
                    ConnectionInfo crConnectionInfo = new ConnectionInfo();
                    CALLAZA_m_SetConnectionInfo(ref crConnectionInfo, ref callaza_i_sUserRpt, ref callaza_i_sPassword, ref callaza_i_bIntegratedSecurity);
                    //
                    // Vytvorenie objektu a otvorenie reportu
                    //
                    string sFilePath = "";
                    // A caller folder is joined to the name without a separator, so it must end in
                    // one: folder D:\R\ and name Sales give D:\R\Sales plus the add-on's report
                    // extension.
                    if (!String.IsNullOrEmpty(callaza_a_sFilePath))
                    {
                        sFilePath = callaza_a_sFilePath + callaza_a_sNameRpt + CALLAZA_p_AddOn.CALLAZA_p_RptExtension;
                    }
                    else
                    {
                        sFilePath = CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath + callaza_a_sNameRpt + CALLAZA_p_AddOn.CALLAZA_p_RptExtension;
                    }

                    cryRpt = new ReportDocument();
                    cryRpt.Load(sFilePath);

                    
                    TableLogOnInfos crTableLogOnInfos = new TableLogOnInfos();
                    TableLogOnInfo table;
                    CrystalDecisions.CrystalReports.Engine.Tables tables = cryRpt.Database.Tables;
                    string callaza_l_sConnectionStringNoTenant;
                    string callaza_l_sServerName = crConnectionInfo.ServerName;
                    string callaza_l_sTenantDB = "";
                    // A server name of the form tenant@node is split at the first @: TEN@NODE
                    // gives tenant TEN and server node NODE; with no @ the whole name is the node
                    // and the tenant stays empty.
                    int callaza_l_iIndex = callaza_l_sServerName.IndexOf('@');
                    if (callaza_l_iIndex > -1)
                    {
                        callaza_l_sTenantDB = callaza_l_sServerName.Substring(0, callaza_l_iIndex);
                        callaza_l_sServerName = callaza_l_sServerName.Substring(callaza_l_iIndex + 1);
                    }
                    // Only with a tenant does the string carry DATABASENAME.
                    if (callaza_l_sTenantDB != "")
                    {
                        // The driver name must match the process bitness: HDBODBC for 64-bit,
                        // HDBODBC32 for 32-bit.
                        if (Environment.Is64BitProcess)
                        {
                            callaza_l_sConnectionStringNoTenant = "DRIVER={HDBODBC};UID=callaza_parameter(UID);PWD=callaza_parameter(PWD);SERVERNODE=callaza_parameter(SERVERNODE);DATABASE=callaza_parameter(DB);DATABASENAME=callaza_parameter(TENANTDB)";
                        }
                        else
                        {
                            callaza_l_sConnectionStringNoTenant = "DRIVER={HDBODBC32};UID=callaza_parameter(UID);PWD=callaza_parameter(PWD);SERVERNODE=callaza_parameter(SERVERNODE);DATABASE=callaza_parameter(DB);DATABASENAME=callaza_parameter(TENANTDB)";
                        }
                    }
                    else
                    {
                        if (Environment.Is64BitProcess)
                        {
                            callaza_l_sConnectionStringNoTenant = "DRIVER={HDBODBC};UID=callaza_parameter(UID);PWD=callaza_parameter(PWD);SERVERNODE=callaza_parameter(SERVERNODE);DATABASE=callaza_parameter(DB)";
                        }
                        else
                        {
                            callaza_l_sConnectionStringNoTenant = "DRIVER={HDBODBC32};UID=callaza_parameter(UID);PWD=callaza_parameter(PWD);SERVERNODE=callaza_parameter(SERVERNODE);DATABASE=callaza_parameter(DB)";
                        }

                    }
                    // Placeholders are filled by plain text replacement with the report login, the
                    // node and the company database.
                    callaza_l_sConnectionStringNoTenant = callaza_l_sConnectionStringNoTenant.Replace("callaza_parameter(UID)", callaza_i_sUserRpt);
                    callaza_l_sConnectionStringNoTenant = callaza_l_sConnectionStringNoTenant.Replace("callaza_parameter(PWD)", callaza_i_sPassword);
                    callaza_l_sConnectionStringNoTenant = callaza_l_sConnectionStringNoTenant.Replace("callaza_parameter(SERVERNODE)", callaza_l_sServerName);
                    // TENANTDB must be replaced before DB, because "callaza_parameter(DB)" is not
                    // a substring of it; keep this order if the placeholders are renamed.
                    callaza_l_sConnectionStringNoTenant = callaza_l_sConnectionStringNoTenant.Replace("callaza_parameter(TENANTDB)", callaza_l_sTenantDB);
                    callaza_l_sConnectionStringNoTenant = callaza_l_sConnectionStringNoTenant.Replace("callaza_parameter(DB)", crConnectionInfo.DatabaseName);

                    //
                    // Nastavenie connektinfo pre tabulky
                    //
                    
                    try
                    {
                        // Tables whose logon properties carry a Connection String get the ODBC
                        // string and the report login; other tables take the shared ConnectionInfo
                        // object as it is.
                        foreach (CrystalDecisions.CrystalReports.Engine.Table T in tables)
                        {
                            table = T.LogOnInfo;

                            if (table.ConnectionInfo.LogonProperties.ContainsKey("Connection String") == true) //HANA Crystal report connection
                            {
                                table.ConnectionInfo.LogonProperties.LookupNameValuePair("Connection String").Value = callaza_l_sConnectionStringNoTenant;
                                table.ConnectionInfo.DatabaseName = crConnectionInfo.DatabaseName;
                                // The server name here keeps any tenant@ prefix, while the
                                // connection string holds only the node.
                                table.ConnectionInfo.ServerName = crConnectionInfo.ServerName;
                                table.ConnectionInfo.UserID = callaza_i_sUserRpt;
                                table.ConnectionInfo.Password = callaza_i_sPassword;

                                T.ApplyLogOnInfo(table);
                                crTableLogOnInfos.Add(table);
                            }
                            else
                            {
                                table.ConnectionInfo = crConnectionInfo;
                                T.ApplyLogOnInfo(table);
                                crTableLogOnInfos.Add(table);
                            }
                        }

                        // With a DataSet and the flag set, the whole DataSet feeds the report;
                        // with the flag cleared, each DataTable feeds only the report table of the
                        // same name, and DataTables with no match are skipped. Without a DataSet
                        // the report reads the database through the logons above.
                        if ((callaza_a_dsInputData != null) && (callaza_a_bSetDataSourceDataSet == true))
                            cryRpt.SetDataSource(callaza_a_dsInputData);
                        else if ((callaza_a_dsInputData != null) && (callaza_a_bSetDataSourceDataSet == false))
                        {
                            foreach (DataTable dt in callaza_a_dsInputData.Tables)
                            {

                                foreach (CrystalDecisions.CrystalReports.Engine.Table T in tables)
                                {
                                    // Names are compared with case-sensitive string equality.
                                    if (T.Name == dt.TableName)
                                    {
                                        T.SetDataSource(dt);
                                    }
                                }

                            }
                        }




                        //
                        // Nastavenie connektinfo pre subreporty
                        //
                        foreach (Section s in cryRpt.ReportDefinition.Sections)
                        {
                            foreach (ReportObject ro in s.ReportObjects)
                            {
                                if (ro.Kind == ReportObjectKind.SubreportObject)
                                {
                                    SubreportObject sb = (SubreportObject)ro;
                                    // Subreports found as objects in the main report's sections
                                    // get the same logon handling as the main tables.
                                    foreach (CrystalDecisions.CrystalReports.Engine.Table t2 in sb.OpenSubreport(sb.SubreportName).Database.Tables)
                                    {
                                        table = t2.LogOnInfo;
                                        if (table.ConnectionInfo.LogonProperties.ContainsKey("Connection String") == true) //HANA Crystal report connection
                                        {
                                            table.ConnectionInfo.LogonProperties.LookupNameValuePair("Connection String").Value = callaza_l_sConnectionStringNoTenant;
                                            table.ConnectionInfo.DatabaseName = crConnectionInfo.DatabaseName;
                                            table.ConnectionInfo.ServerName = crConnectionInfo.ServerName;
                                            table.ConnectionInfo.UserID = callaza_i_sUserRpt;
                                            table.ConnectionInfo.Password = callaza_i_sPassword;

                                            t2.ApplyLogOnInfo(table);
                                            crTableLogOnInfos.Add(table);
                                        }
                                        else
                                        {

                                            table.ConnectionInfo = crConnectionInfo;
                                            t2.ApplyLogOnInfo(table);
                                            crTableLogOnInfos.Add(table);
                                        }
                                    }
                                }

                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The rethrown exception reaches the outer catch, which shows its message.
                        throw ex;
                    }

                    //
                    // Priradenie reportu do cr vieweru
                    //
                    if (a_sExportFile == "")
                        callaza_i_crCrystalReportViewer = new CrystalReportViewer();

                    // The viewer exists only when nothing is exported, and every later use of it
                    // is behind the same test.
                    ParameterFields cryParams = cryRpt.ParameterFields;
                    //
                    // Nastavenie parametrov z hashtable ak existuju nejake parametre
                    //
                    if (callaza_a_htParams != null)
                    {
                        ParameterField param;
                        ParameterDiscreteValue dVal;
                        ParameterValues pVal;

                        // Each key names a report parameter and its value is converted by the
                        // parameter's type: DateParameter through ParseDateTime, NumberParameter
                        // through ParseInt, CurrencyParameter through ParseDecimal, any other type
                        // as text. Each parameter gets exactly one discrete value, replacing its
                        // current values.
                        foreach (DictionaryEntry hash in callaza_a_htParams)
                        {
                            pVal = new ParameterValues();
                            param = cryParams[hash.Key.ToString()];
                            dVal = new ParameterDiscreteValue();
                            switch (param.ParameterValueType.ToString())
                            {
                                case "DateParameter":
                                    dVal.Value = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ParseDateTime(hash.Value.ToString());
                                    break;
                                case "NumberParameter":
                                    dVal.Value = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ParseInt(hash.Value.ToString());
                                    break;
                                case "CurrencyParameter":
                                    dVal.Value = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(hash.Value.ToString());
                                    break;
                                default:
                                    dVal.Value = hash.Value.ToString();
                                    break;
                            }
                            pVal.Add(dVal);
                            param.CurrentValues = pVal;
                        }
                        // With parameters supplied the refresh button is hidden; with none
                        // supplied it is shown only when the report has parameters, otherwise the
                        // viewer's default stays.
                        if (a_sExportFile == "")
                            callaza_i_crCrystalReportViewer.ShowRefreshButton = false;
                    }
                    else
                    {
                        if ((cryParams.Count > 0) && (a_sExportFile == ""))
                            callaza_i_crCrystalReportViewer.ShowRefreshButton = true;
                    }

                    // Export writes PDF to the given path whatever its extension; the report is
                    // closed and cleared here, so the finally block has nothing left to close.
                    if (a_sExportFile != "")
                    {
                        CrystalDecisions.Shared.ExportOptions CrExportOptions;
                        CrExportOptions = new CrystalDecisions.Shared.ExportOptions();
                        PdfRtfWordFormatOptions CrFormatTypeOptions = new PdfRtfWordFormatOptions();
                        CrExportOptions.FormatOptions = CrFormatTypeOptions;
                        CrExportOptions.ExportFormatType = CrystalDecisions.Shared.ExportFormatType.PortableDocFormat;
                        DiskFileDestinationOptions CrDiskFileDestinationOptions;
                        CrDiskFileDestinationOptions = CrystalDecisions.Shared.ExportOptions.CreateDiskFileDestinationOptions();
                        CrDiskFileDestinationOptions.DiskFileName = a_sExportFile;
                        CrExportOptions.ExportDestinationOptions = CrDiskFileDestinationOptions;
                        CrExportOptions.ExportDestinationType = ExportDestinationType.DiskFile;
                        cryRpt.Export(CrExportOptions);

                        // Dispose runs before Close here, the reverse of the finally block's
                        // order.
                        cryRpt.Dispose();
                        cryRpt.Close();
                        cryRpt = null;
                        GC.Collect();
                    }
                    else
                    {
                        // The viewer fills its host window; the call below blocks until that
                        // window closes, after which the finally block disposes the viewer and
                        // closes the report.
                        callaza_i_crCrystalReportViewer.ActiveViewIndex = 0;
                        callaza_i_crCrystalReportViewer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
                        callaza_i_crCrystalReportViewer.Dock = System.Windows.Forms.DockStyle.Fill;
                        callaza_i_crCrystalReportViewer.Location = new System.Drawing.Point(0, 0);
                        callaza_i_crCrystalReportViewer.Name = "CALLAZA_CrystalReportViewer";
                        callaza_i_crCrystalReportViewer.Size = new System.Drawing.Size(545, 379);
                        callaza_i_crCrystalReportViewer.TabIndex = 0;
                        callaza_i_crCrystalReportViewer.ReportSource = cryRpt;
                        callaza_i_crCrystalReportViewer.ToolPanelView = ToolPanelViewType.None;

                        CALLAZA_m_CrystalReportViewer(callaza_a_sNameRpt);
                    }
                }
                else
                {
                    // Reached when no report login is set, integrated security is off and
                    // connection info is requested: a localized message is shown and no report is
                    // opened.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ShowReport_01");
                    CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (Exception ex)
            {
                // Every failure ends here as a message box, so the caller cannot tell whether the
                // report opened.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            finally
            {
                // Runs on every path, so the viewer and report are released at the end of each
                // call.
                if (callaza_i_crCrystalReportViewer != null)
                {
                    callaza_i_crCrystalReportViewer.Dispose();
                    callaza_i_crCrystalReportViewer = null;
                }
                if (cryRpt != null)
                {
                    cryRpt.Close();
                    cryRpt.Dispose();
                    cryRpt = null;
                }
            }
        }

        /// <summary>
        /// Hosts the current viewer in a new maximized window with the report name as title and
        /// shows it modally, then closes and disposes the window. The icon comes from Report.ico in
        /// the add-on's images folder.
        /// </summary>
        private void CALLAZA_m_CrystalReportViewer(string callaza_a_sNameRpt)
        {
            try
            {
                //
                // Vytvorenie okna
                //
                CALLAZA_BaseForm callaza_l_frmBaseForm = new CALLAZA_BaseForm();
                callaza_l_frmBaseForm.Controls.Add(callaza_i_crCrystalReportViewer);
                callaza_i_crCrystalReportViewer.Error += CALLAZA_m_CrystalReportViewer_Error;
                callaza_l_frmBaseForm.SuspendLayout();
                callaza_l_frmBaseForm.Name = callaza_a_sNameRpt;
                callaza_l_frmBaseForm.Text = callaza_a_sNameRpt;
                if (callaza_l_frmBaseForm.CanSelect == true) callaza_l_frmBaseForm.Select();
                callaza_l_frmBaseForm.ShowInTaskbar = true;
                callaza_l_frmBaseForm.ControlBox = true;
                callaza_l_frmBaseForm.MaximizeBox = true;
                callaza_l_frmBaseForm.MinimizeBox = true;
                callaza_l_frmBaseForm.Opacity = 1.0;
                callaza_l_frmBaseForm.WindowState = System.Windows.Forms.FormWindowState.Maximized;
                // A missing icon file throws, and that exception reaches ShowReport's catch.
                System.Drawing.Icon callazaIcon = new System.Drawing.Icon(CALLAZA_p_AddOn.CALLAZA_p_ImagesDirectoryPath + "Report.ico");
                callaza_l_frmBaseForm.Icon = callazaIcon;
                callaza_l_frmBaseForm.ResumeLayout(false);
                // Blocks until the user or the viewer's error handler closes the window.
                callaza_l_frmBaseForm.ShowDialog();
                callaza_l_frmBaseForm.Select();
                callaza_l_frmBaseForm.Close();

                callaza_l_frmBaseForm.Dispose();
                callaza_l_frmBaseForm = null;
                GC.Collect();
            }
            catch (Exception ex)
            {
                // Only exceptions whose message starts with the disposed-object text are
                // swallowed, matched on the text itself; others pass to ShowReport's catch.
                if (ex.Message.StartsWith("Cannot access a disposed object.") == false) throw ex;
            }
        }
        /// <summary>
        /// Marks the viewer error handled, shows its message and closes the host window, which ends
        /// the modal ShowDialog call.
        /// </summary>
        private void CALLAZA_m_CrystalReportViewer_Error(object source, ExceptionEventArgs e)
        {
            e.Handled = true;
            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Exception.Message, 1, "", "", "");
            this.callaza_i_crCrystalReportViewer.ParentForm.Close();
        }

        /// <summary>
        /// Fills server and database from the SBO company; with integrated security only that flag
        /// is set, otherwise the report login is used and custom connections are allowed. The ref
        /// parameters are read, never reassigned.
        /// </summary>
        private void CALLAZA_m_SetConnectionInfo(ref ConnectionInfo callaza_a_crConnectionInfo, ref string callaza_a_sRptUser, ref string callaza_a_sPassword, ref bool callaza_a_bIntegratedSecurity)
        {
            try
            {
                callaza_a_crConnectionInfo.ServerName = CALLAZA_p_AddOn.CALLAZA_p_SboCompany.Server;
                callaza_a_crConnectionInfo.DatabaseName = CALLAZA_p_AddOn.CALLAZA_p_SboCompany.CompanyDB;
                if (callaza_a_bIntegratedSecurity == true)
                {
                    callaza_a_crConnectionInfo.IntegratedSecurity = true;
                }
                else
                {
                    callaza_a_crConnectionInfo.UserID = callaza_a_sRptUser;
                    callaza_a_crConnectionInfo.Password = callaza_a_sPassword;
                    callaza_a_crConnectionInfo.AllowCustomConnection = true;
                }

            }
            catch (Exception ex)
            {
                // An error is shown and the partly filled ConnectionInfo is still used by the
                // caller.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
        }
    }
}
