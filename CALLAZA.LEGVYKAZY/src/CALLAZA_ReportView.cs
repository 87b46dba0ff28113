/*
 * Shows a Crystal Reports template in a maximized modal window connected to the company database.
 * The constructor reads the report user, the decrypted report password and the integrated-security
 * flag from settings. The shorter CALLAZA_m_ShowReport overloads fill in defaults and end in the
 * seven-argument one. That method resolves the template path and applies the same connection to
 * every table of the main report and its subreports. It then binds optional data, sets parameters
 * from a Hashtable, configures callaza_i_crCrystalReportViewer and hands it to
 * CALLAZA_m_CrystalReportViewer, which blocks until the window closes. Errors are shown as message
 * boxes rather than rethrown, and the viewer and report are disposed after each call.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Data;
using CrystalDecisions.Shared;

using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Windows.Forms;
using CALLAZA.Base;
using CALLAZA.Base.BaseForm;


namespace CALLAZA.LEGVYKAZY
{
	/// <summary>
	/// Summary description for CALLAZA_ReportView.
	/// </summary>
	public class CALLAZA_ReportView
	{
		//**************************************************************************
		//
		// Definicia Premennych
		//
		//**************************************************************************
		#region CALLAZA_Variables

		CALLAZA_AddOn callaza_i_clsAddOn = null; //AddOn trieda
		/// <summary>
		/// Created anew in each show call and shared with the window method and the Error handler;
		/// it is null again once the call ends.
		/// </summary>
		CrystalReportViewer callaza_i_crCrystalReportViewer = null;				// Crystal Reports Viewer
		private string callaza_i_sFormName = "CALLAZA_ReportView";						// Nazov triedy
		private string callaza_i_sErrMsg = System.String.Empty;						// Chybova correspondence
				
		/// <summary>
		/// These three values are read once in the constructor, so settings changed later take
		/// effect only in a new instance.
		/// </summary>
		private string callaza_i_sUserRpt = "";
		private string callaza_i_sPassword = "";
		private bool callaza_i_bIntegratedSecurity = true;

		#endregion CALLAZA_Variables

		//**************************************************************************
		//
		// Definicia Constructora
		//
		//**************************************************************************
		#region CALLAZA_Constructor
		
		// AddOn
		public CALLAZA_ReportView(CALLAZA_AddOn callaza_a_clsAddOn)
		{
			// The add-on must be stored before the settings reads below, because
			// CALLAZA_p_Bussiness is reached through it.
			callaza_i_clsAddOn = callaza_a_clsAddOn;

			//natiahnutie connections na uzivatela pre tlac reportov
			callaza_i_sUserRpt = CALLAZA_p_Bussiness.CALLAZA_m_GetNastaveniaDF("U_CALLAZA_RPTN");
			callaza_i_sPassword = CALLAZA_p_Bussiness.CALLAZA_m_GetNastaveniaDF("U_CALLAZA_RPTP");
			// The stored setting holds the password in encrypted form; the decrypted text is what
			// goes into the connection.
			callaza_i_sPassword = CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("G", callaza_i_sPassword);
			// Only the exact value Y turns on integrated security; anything else, including an
			// empty setting, uses the report user and password.
			callaza_i_bIntegratedSecurity = (CALLAZA_p_Bussiness.CALLAZA_m_GetNastaveniaDF("U_CALLAZA_RPTIS") == "Y") ? true : false;
		}
		#endregion CALLAZA_Constructor

		//**************************************************************************
		//
		// Definicia Properties
		//
		//**************************************************************************
		#region CALLAZA_Properties

		// Pristup k AddOn tride
		public CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get
			{
				return callaza_i_clsAddOn;
			}
		}
		
		// Pristup k CALLAZA_Bussjness
		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get
			{
				// Reads through the add-on each time, so a null add-on makes every use of this
				// property throw.
				return callaza_i_clsAddOn.CALLAZA_p_Bussiness;
			}
		}

		#endregion CALLAZA_Properties

		//**************************************************************************
		//
		// Definicia Metod
		//
		//**************************************************************************
		#region CALLAZA_Methods		

		/// <summary>
		/// Metoda pre zobrazenie reportu bez informacii o DataSete
		/// </summary>
		/// <param name="callaza_a_sNameRpt"></param>
		/// <param name="callaza_a_sLocation"></param>
		/// <param name="callaza_a_htParams"></param>
		public void CALLAZA_m_ShowReport(string callaza_a_sNameRpt, string callaza_a_sLocation, Hashtable callaza_a_htParams)
		{
			// Defaults: no DataSet, connection info requested, whole-DataSet binding and the
			// add-on's report folder.
			CALLAZA_m_ShowReport(callaza_a_sNameRpt, callaza_a_sLocation, callaza_a_htParams, null, true);
		}

		/// <summary>
		/// Metoda pre zovbrazenie reportu Crystal Reports
		/// </summary>
		/// <param name="callaza_a_sNameRpt"></param>
		/// <param name="callaza_a_sLocation"></param>
		/// <param name="callaza_a_htParams"></param>
		/// <param name="callaza_a_dsInputData"></param>
		/// <param name="callaza_a_bSetConnectionInfo"></param>
		public void CALLAZA_m_ShowReport(string callaza_a_sNameRpt, string callaza_a_sLocation, Hashtable callaza_a_htParams, DataSet callaza_a_dsInputData, bool callaza_a_bSetConnectionInfo)
		{
			CALLAZA_m_ShowReport(callaza_a_sNameRpt, callaza_a_sLocation, callaza_a_htParams, callaza_a_dsInputData, callaza_a_bSetConnectionInfo, true);
		}

		public void CALLAZA_m_ShowReport(string callaza_a_sNameRpt, string callaza_a_sLocation, Hashtable callaza_a_htParams, DataSet callaza_a_dsInputData, bool callaza_a_bSetConnectionInfo, bool callaza_a_bSetDataSourceDataSet)
		{
			CALLAZA_m_ShowReport(callaza_a_sNameRpt, callaza_a_sLocation, callaza_a_htParams, callaza_a_dsInputData, callaza_a_bSetConnectionInfo, callaza_a_bSetDataSourceDataSet, "");
		}

		public void CALLAZA_m_ShowReport(string callaza_a_sNameRpt, string callaza_a_sLocation, Hashtable callaza_a_htParams, DataSet callaza_a_dsInputData, bool callaza_a_bSetConnectionInfo, bool callaza_a_bSetDataSourceDataSet, string callaza_a_sFilePath)
		{
			ReportDocument callaza_loc_crMainReport = null;
			try
			{
				// Showing goes ahead when a report user is set, integrated security is on, or the
				// caller turned connection info off. The flag only affects this check, since the
				// connection is applied to the tables in every case.
				if(callaza_i_sUserRpt != "" || callaza_i_bIntegratedSecurity || !callaza_a_bSetConnectionInfo)
				{
					CrystalDecisions.Shared.ConnectionInfo callaza_loc_coConnectionInfo = new ConnectionInfo();
					CALLAZA_m_SetConnectionInfo(ref callaza_loc_coConnectionInfo, ref callaza_i_sUserRpt, ref callaza_i_sPassword, ref callaza_i_bIntegratedSecurity);
					string callaza_loc_sReportPath = "";

					// An explicit folder replaces the add-on's report folder; either one is joined
					// to the name and extension by plain concatenation.
					if (!string.IsNullOrEmpty(callaza_a_sFilePath))
					{
						callaza_loc_sReportPath = callaza_a_sFilePath + callaza_a_sNameRpt + this.CALLAZA_p_AddOn.CALLAZA_p_RptExtension;
					}
					else
					{
						callaza_loc_sReportPath = this.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath + callaza_a_sNameRpt + this.CALLAZA_p_AddOn.CALLAZA_p_RptExtension;
					}

					callaza_loc_crMainReport = new ReportDocument();
					callaza_loc_crMainReport.Load(callaza_loc_sReportPath);

					TableLogOnInfos callaza_loc_crTableLogOnInfos = new TableLogOnInfos();
					TableLogOnInfo callaza_loc_crTableLogOnInfo;
					foreach(CrystalDecisions.CrystalReports.Engine.Table callaza_loc_crTable in callaza_loc_crMainReport.Database.Tables)
					{
						// Each table in the main report gets the same server, database and
						// credentials.
						callaza_loc_crTableLogOnInfo = callaza_loc_crTable.LogOnInfo;
						callaza_loc_crTableLogOnInfo.ConnectionInfo = callaza_loc_coConnectionInfo;
						callaza_loc_crTable.ApplyLogOnInfo(callaza_loc_crTableLogOnInfo);

						callaza_loc_crTableLogOnInfos.Add(callaza_loc_crTableLogOnInfo);
						// Any non-empty location value turns this on, and its content is not used;
						// a table named sp_Saldo in database DEMO, for example, is pointed at
						// [DEMO].dbo.[sp_Saldo].
						if (callaza_a_sLocation != "" && callaza_loc_crTable.Name.StartsWith("sp_"))
						{
							callaza_loc_crTable.Location = @"[" + callaza_loc_coConnectionInfo.DatabaseName + "].dbo.[" + callaza_loc_crTable.Name + "]";
						}
					}

					// With whole-DataSet binding the DataSet goes to the report at once. Otherwise
					// each DataTable is given to the main-report table whose name matches exactly,
					// and tables without a match are ignored.
					if (callaza_a_dsInputData != null & callaza_a_bSetDataSourceDataSet)
					{
						callaza_loc_crMainReport.SetDataSource(callaza_a_dsInputData);
					}
					else if (callaza_a_dsInputData != null && !callaza_a_bSetDataSourceDataSet)
					{
						foreach (DataTable callaza_loc_dtTable in callaza_a_dsInputData.Tables)
						{
							foreach (CrystalDecisions.CrystalReports.Engine.Table callaza_loc_crTable in callaza_loc_crMainReport.Database.Tables)
							{
								if (callaza_loc_crTable.Name == callaza_loc_dtTable.TableName)
								{
									callaza_loc_crTable.SetDataSource(callaza_loc_dtTable);
								}
							}
						}
					}


					//Ak report obsahuje podreport
					foreach(CrystalDecisions.CrystalReports.Engine.Section callaza_loc_crSection in callaza_loc_crMainReport.ReportDefinition.Sections)
					{
						foreach(CrystalDecisions.CrystalReports.Engine.ReportObject callaza_loc_crReportObject in callaza_loc_crSection.ReportObjects)
						{
							// Subreport tables get the same connection and sp_ relocation, but no
							// DataSet is bound to them here.
							if (callaza_loc_crReportObject.Kind == CrystalDecisions.Shared.ReportObjectKind.SubreportObject)
							{
								CrystalDecisions.CrystalReports.Engine.SubreportObject callaza_loc_crSubReportObject = (CrystalDecisions.CrystalReports.Engine.SubreportObject)callaza_loc_crReportObject;
								foreach (CrystalDecisions.CrystalReports.Engine.Table callaza_loc_crTable in callaza_loc_crSubReportObject.OpenSubreport(callaza_loc_crSubReportObject.SubreportName).Database.Tables)
								{
									callaza_loc_crTableLogOnInfo = callaza_loc_crTable.LogOnInfo;
									callaza_loc_crTableLogOnInfo.ConnectionInfo = callaza_loc_coConnectionInfo;
									callaza_loc_crTable.ApplyLogOnInfo(callaza_loc_crTableLogOnInfo);

									callaza_loc_crTableLogOnInfos.Add(callaza_loc_crTableLogOnInfo);
									if (callaza_a_sLocation != "" && callaza_loc_crTable.Name.StartsWith("sp_"))
									{
										callaza_loc_crTable.Location = @"[" + callaza_loc_coConnectionInfo.DatabaseName + "].dbo.[" + callaza_loc_crTable.Name + "]";
									}
								}
							}
						}
					}

					// Zobrazenie Reportu ClassName = CALLAZA BaseForm CRViewer
					callaza_i_crCrystalReportViewer = new CrystalReportViewer();

					ParameterFields callaza_loc_pfFields = callaza_loc_crMainReport.ParameterFields;

					// When a Hashtable is given, the refresh button is hidden. It is shown only
					// when no Hashtable is passed and the report has parameters; otherwise the
					// viewer's default stays.
					if (callaza_a_htParams != null)	
					{
						ParameterField callaza_loc_pfField;
						ParameterDiscreteValue callaza_loc_pdvControlValue;
						ParameterValues  callaza_loc_pvCollection;

						foreach(DictionaryEntry callaza_loc_deParam in callaza_a_htParams) 
						{
							/**Set report parameters recieved as input to the function**/
					
							callaza_loc_pvCollection = new ParameterValues();
							// Keys are looked up by parameter name; when the lookup gives null,
							// the key is skipped.
							callaza_loc_pfField = callaza_loc_pfFields[callaza_loc_deParam.Key.ToString()];

							callaza_loc_pdvControlValue = new ParameterDiscreteValue();

							if(callaza_loc_pfField != null)
							{
								switch(callaza_loc_pfField.ParameterValueType.ToString())
								{
									case "DateParameter":
										callaza_loc_pdvControlValue.Value = CALLAZA_p_Bussiness.CALLAZA_m_ParseDateTime(callaza_loc_deParam.Value.ToString());
										break;
									case "NumberParameter":
										callaza_loc_pdvControlValue.Value = CALLAZA_p_Bussiness.CALLAZA_m_ParseInt(callaza_loc_deParam.Value.ToString());
										break;
									case "CurrencyParameter":
										callaza_loc_pdvControlValue.Value = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_loc_deParam.Value.ToString());
										break;
									// Boolean parameters take the stored object itself, so the
									// caller supplies a bool; all other types start from the
									// value's text.
									case "BooleanParameter":
										callaza_loc_pdvControlValue.Value = callaza_loc_deParam.Value;
										break;
									default:
										callaza_loc_pdvControlValue.Value = callaza_loc_deParam.Value.ToString();
										break;
								}

								callaza_loc_pvCollection.Add(callaza_loc_pdvControlValue);
								callaza_loc_pfField.CurrentValues = callaza_loc_pvCollection;
							}
						}

						callaza_i_crCrystalReportViewer.ShowRefreshButton = false;
					}
					else if (callaza_loc_pfFields.Count > 0)
					{
						callaza_i_crCrystalReportViewer.ShowRefreshButton = true;
					}

					
					

					// The first view is shown and docking fills the window, so the fixed size only
					// matters until the control is placed in the form.
					callaza_i_crCrystalReportViewer.ActiveViewIndex = 0;
					callaza_i_crCrystalReportViewer.BorderStyle = BorderStyle.FixedSingle;
					callaza_i_crCrystalReportViewer.Dock = DockStyle.Fill;
					callaza_i_crCrystalReportViewer.Location = new System.Drawing.Point(0,0);
					callaza_i_crCrystalReportViewer.Name = "CALLAZA_CrystalReportViewer";
					callaza_i_crCrystalReportViewer.Size = new System.Drawing.Size(545,379);
					callaza_i_crCrystalReportViewer.TabIndex = 0;
					callaza_i_crCrystalReportViewer.ReportSource = callaza_loc_crMainReport;
					callaza_i_crCrystalReportViewer.ToolPanelView = CrystalDecisions.Windows.Forms.ToolPanelViewType.None;

					//Zobrazenie CR Viewer-a
					CALLAZA_m_CrystalReportViewer(callaza_a_sNameRpt);
				}
				else
				{
					// Reached when there is no report user, integrated security is off and
					// connection info was requested.
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ShowReport_01");
					CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
					return;
				}
				return;
			}
			catch (Exception p_exception)
			{
				// Exceptions end here as a message, so callers get no sign that showing failed.
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(p_exception.Message);
				return;
			}
			finally
			{
				// By the time this runs, the modal window has closed, so the viewer and report can
				// be released; nulling the field makes the next call start with a new viewer.
				if (callaza_i_crCrystalReportViewer != null)
				{
					callaza_i_crCrystalReportViewer.Dispose();
					callaza_i_crCrystalReportViewer = null;
				}
				if (callaza_loc_crMainReport != null)
				{
					callaza_loc_crMainReport.Close();
					callaza_loc_crMainReport.Dispose();
				}
			}
		}

		/// <summary>
		/// Metoda pre zobrazenie reportoveho formu, ktory sa da maximalizovat
		/// </summary>
		/// <param name="callaza_a_sNameRpt"></param>
		private void CALLAZA_m_CrystalReportViewer(string callaza_a_sNameRpt)
		{
			try
			{
				// The viewer was configured by the caller; this method only hosts it in a form and
				// hooks its Error event before showing.
				CALLAZA_BaseForm callaza_loc_frmReportViewer = new CALLAZA_BaseForm();
				callaza_loc_frmReportViewer.Controls.Add(callaza_i_crCrystalReportViewer);

				callaza_i_crCrystalReportViewer.Error += new ExceptionEventHandler(CALLAZA_m_CrystalReportViewer_Error);

				callaza_loc_frmReportViewer.SuspendLayout();

				callaza_loc_frmReportViewer.Name = callaza_a_sNameRpt;
				callaza_loc_frmReportViewer.Text = callaza_a_sNameRpt;

				if(callaza_loc_frmReportViewer.CanSelect) callaza_loc_frmReportViewer.Select();

				callaza_loc_frmReportViewer.ShowInTaskbar = true;
				callaza_loc_frmReportViewer.ControlBox = true;
				callaza_loc_frmReportViewer.MaximizeBox = true;
				callaza_loc_frmReportViewer.MinimizeBox = true;
				callaza_loc_frmReportViewer.Opacity = 1;

				callaza_loc_frmReportViewer.WindowState = FormWindowState.Maximized;
				// Report.ico must exist in the images folder; otherwise the Icon constructor
				// throws and the error reaches the show method's message box.
				Icon appIcon = new Icon(CALLAZA_p_AddOn.CALLAZA_p_ImagesDirectoryPath + "Report.ico");
				callaza_loc_frmReportViewer.Icon = appIcon;

				callaza_loc_frmReportViewer.ResumeLayout(false);
				// ShowDialog blocks until the user or the Error handler closes the window; the
				// lines after it release the form.
				callaza_loc_frmReportViewer.ShowDialog();
				callaza_loc_frmReportViewer.Select();
				callaza_loc_frmReportViewer.Close();
				callaza_loc_frmReportViewer.Dispose();
				callaza_loc_frmReportViewer = null;
				GC.Collect();
			}
			catch(Exception p_exception)
			{
				// Exceptions whose message begins with this text are dropped; all others go back
				// to the show method.
				if (!p_exception.Message.StartsWith("Cannot access a disposed object."))
				{
					throw p_exception;
				}
			}
		}

		/// <summary>
		/// Handles the Error event of the callaza_i_crCrystalReportViewer control.
		/// </summary>
		/// <param name="source">The source of the event.</param>
		/// <param name="e">The <see cref="CrystalDecisions.Windows.Forms.ExceptionEventArgs"/> instance containing the event data.</param>
		private void CALLAZA_m_CrystalReportViewer_Error(object source, ExceptionEventArgs e)
		{
			// The error is marked handled and shown as a message, and the hosting form is closed,
			// which ends ShowDialog.
			e.Handled  = true;
			CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Exception.Message);
			callaza_i_crCrystalReportViewer.ParentForm.Close();
		}

		private void CALLAZA_m_SetConnectionInfo(ref CrystalDecisions.Shared.ConnectionInfo callaza_a_crConnectionInfo, ref string callaza_a_sRptUser, ref string callaza_a_sPassword, ref bool callaza_a_bIntegratedSecurity)
		{
			try
			{
				// Server and database come from the connected company; the database name is also
				// used for the sp_ relocation.
				callaza_a_crConnectionInfo.ServerName = CALLAZA_p_AddOn.CALLAZA_p_SboCompany.Server;
				callaza_a_crConnectionInfo.DatabaseName = CALLAZA_p_AddOn.CALLAZA_p_SboCompany.CompanyDB;
				if (callaza_a_bIntegratedSecurity)
				{
					callaza_a_crConnectionInfo.IntegratedSecurity = true;
				}
				else
				{
					// User and password are set only when integrated security is off.
					callaza_a_crConnectionInfo.UserID = callaza_a_sRptUser;
					callaza_a_crConnectionInfo.Password = callaza_a_sPassword;
					callaza_a_crConnectionInfo.AllowCustomConnection = true;
				}
			}
			catch(Exception p_exception)
			{
				// Errors are only shown, so the caller goes on with whatever fields were already
				// set.
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(p_exception.Message);
			}
		}

		#endregion CALLAZA_Methods

	}
}
