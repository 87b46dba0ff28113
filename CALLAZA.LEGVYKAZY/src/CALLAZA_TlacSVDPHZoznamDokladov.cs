using System;
using System.Data;
using System.Threading;
using System.Collections;
using CALLAZA.Base;
using CALLAZA.Base.StoredProcs;

namespace CALLAZA.LEGVYKAZY
{
	/// <summary>
	/// Prints the VAT document list for a date range and previews it on screen; the optional
	/// setters for company name, address, template currency and the state-template flag change how
	/// the data is loaded and labelled.
	/// </summary>
	public class CALLAZA_TlacSVDPHZoznamDokladov
	{
		/// <summary>
		/// Objekt biznis vrstvy
		/// </summary>
		private CALLAZA_Bussiness callaza_i_clsBusiness;

		/// <summary>
		/// Obsahuje nazov firmy
		/// </summary>
		private string callaza_i_sNazovFirmy;

		/// <summary>
		/// Obsahuje adresu firmy
		/// </summary>
		private string callaza_i_sAdresa;

		/// <summary>
		/// Typ detailu
		/// </summary>
		private int callaza_i_iFormNumber;

		/// <summary>
		/// Hodnoty na tlac zostavy
		/// </summary>
		private DataSet callaza_i_dsData;

		/// <summary>
		/// Error message for showing
		/// </summary>
		private string callaza_i_sErrMsg = string.Empty;

		/// <summary>
		/// Typ zostavy
		/// </summary>
		private string callaza_i_sTemplate = "";

		/// <summary>
		/// Priznak ci ide o statnu sablonu
		/// </summary>
		private string callaza_i_sStatSablony = "";

		/// <summary>
		/// Obsahujee castovu znacku
		/// </summary>
		private string callaza_i_sCasovaZnacka = "";

		/// <summary>
		/// Mena sablony
		/// </summary>
		private string callaza_i_sMenaSablony = "";

		/// <summary>
		/// Nazov triedy pre logovanie
		/// </summary>
		private string callaza_i_clsClassName = "CALLAZA_TlacSVDPHZoznamDokladov";

		/// <summary>
		/// Nazov Rpt sablony
		/// </summary>
		string callaza_i_sNameRpt = "";

		/// <summary>
		/// Obsahuje select na popisy Dat. Priznaku
		/// </summary>
		string callaza_i_sSelectPopisySVDPH = "";


		/// <summary>
		/// Constructor of class
		/// </summary>
		/// <param name="callaza_a_clsBusiness">obcasti a objekty biznis vrstvy</param>
		public CALLAZA_TlacSVDPHZoznamDokladov(CALLAZA_Bussiness callaza_a_clsBusiness)
		{
			callaza_i_clsBusiness = callaza_a_clsBusiness;
			// The label query is read once, here, and its language placeholder is replaced at
			// print time.
			string sPathToXml = callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + "CALLAZA_TDPHZD" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension;
			callaza_i_sSelectPopisySVDPH = callaza_a_clsBusiness.CALLAZA_m_GetSelectFromXml(sPathToXml, 3);
		}


		/// <summary>
		/// Podnikove zalezitosti a objekty
		/// </summary>
		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get { return callaza_i_clsBusiness; }
		}


		/// <summary>
		/// Get:Set for Template
		/// </summary>
		public string CALLAZA_p_Template
		{
			set { callaza_i_sTemplate = value; }
		}


		/// <summary>
		/// Set for NazovFirmy
		/// </summary>
		public string CALLAZA_p_NazovFirmy
		{
			set { callaza_i_sNazovFirmy = value; }
		}


		/// <summary>
		/// Set for Adresa
		/// </summary>
		public string CALLAZA_p_Adresa
		{
			set { callaza_i_sAdresa = value; }
		}


		/// <summary>
		/// Set for StatSablony
		/// </summary>
		public string CALLAZA_p_StatSablony
		{
			set { callaza_i_sStatSablony = value; }
		}


		/// <summary>
		/// Get:Set for CasovaZnacka
		/// </summary>
		public string CALLAZA_p_CasovaZnacka
		{
			set { callaza_i_sCasovaZnacka = value; }
		}


		/// <summary>
		/// Get:Set for FormNumber
		/// </summary>
		public int CALLAZA_p_FormNumber
		{
			set { callaza_i_iFormNumber = value; }
		}


		/// <summary>
		/// Obsahuje menu sablony v pripade ze sablona je statna
		/// </summary>
		public string CALLAZA_p_MenaSablony
		{
			set { callaza_i_sMenaSablony = value; }
		}


		/// <summary>
		/// Sprav tlac zoznamu dokladov
		/// </summary>
		/// <param name="callaza_a_sDateFrom">Datum od vo formate sql</param>
		/// <param name="callaza_a_sDateTo">Datum do  vo formate sql</param>
		/// <param name="callaza_a_sTemplateNazovProc">Nazov sablony a nazov stored procedury</param>
		/// <param name="callaza_a_sTypVystupu">Typ vystupu</param>
		/// <param name="callaza_a_sDatabaza">Databaza</param>
		public void CALLAZA_m_TlacZoznamDokladov(string callaza_a_sDateFrom, string callaza_a_sDateTo, string callaza_a_sTemplateNazovProc, string callaza_a_sTypVystupu, string callaza_a_sDatabaza)
		{
			DataTable dtSourceTable = null;
			DataTable dtInfo = new DataTable();
			DataTable dtPopisy = null;

			CALLAZA_ReportPDF clsReportPDF;
			string sDateFromSql = "";
			string sDateToSql = "";

			try
			{
				// With an empty start date nothing is printed and the user gets no message.
				if (callaza_a_sDateFrom != "")
				{
					sDateFromSql = callaza_i_clsBusiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateFrom, "", callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
					sDateToSql = callaza_i_clsBusiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateTo, "", callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

					clsReportPDF = new CALLAZA_ReportPDF(CALLAZA_p_Bussiness);

					string sPrintingHeader = "";
					string sAddress = "";
					string sTotalsAccuracy = "";

					CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("PrintingHeader", ref sPrintingHeader);
					CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("Address", ref sAddress);
					CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref sTotalsAccuracy);

					dtInfo.Columns.Add("CompnyName", typeof(string));
					dtInfo.Columns.Add("CompnyAddr", typeof(string));
					dtInfo.Columns.Add("TotalsAccuracy", typeof(string));

					DataRow drRow = dtInfo.NewRow();

					drRow["CompnyName"] = sPrintingHeader;
					drRow["CompnyAddr"] = sAddress;
					drRow["TotalsAccuracy"] = sTotalsAccuracy;

					dtInfo.Rows.Add(drRow);

					CALLAZA_StoredProc clsCALLAZAStoredProc = new CALLAZA_StoredProc(CALLAZA_p_Bussiness.CALLAZA_p_AddOn, CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
					ArrayList arlDFXSPParameters = new ArrayList();

					//Následne zistím parametre pre vyhodnotenie sp-ky
					arlDFXSPParameters.Add(sDateFromSql);
					arlDFXSPParameters.Add(sDateToSql);
					// A state template sends nine extra arguments between the dates and the
					// database name, and two more after it. The procedure takes them by position,
					// so their order must not change.
					if (callaza_i_sStatSablony != "")
					{
						arlDFXSPParameters.Add("");
						arlDFXSPParameters.Add("");
						arlDFXSPParameters.Add("");
						arlDFXSPParameters.Add("");

						arlDFXSPParameters.Add(callaza_i_sTemplate);
						arlDFXSPParameters.Add("");
						arlDFXSPParameters.Add(callaza_i_sCasovaZnacka);
						arlDFXSPParameters.Add(callaza_i_iFormNumber);
						arlDFXSPParameters.Add("5");
					}
					arlDFXSPParameters.Add(callaza_a_sDatabaza);

					if (callaza_i_sStatSablony != "")
					{
						//Nastavim sp-ku
						if (CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == callaza_i_sMenaSablony)
							callaza_a_sTemplateNazovProc = "SVDPH_1";
						else
							callaza_a_sTemplateNazovProc = "SVDPHCM_1";

						//Ak mam statnu sablonu tak este tam poslem parametre na ciarovy kod
						arlDFXSPParameters.Add("");
						arlDFXSPParameters.Add("");
					}
					else
					{
						// Other templates call a procedure named after the template with a fixed
						// suffix.
						callaza_a_sTemplateNazovProc = callaza_a_sTemplateNazovProc + "_TlacDoklady";
					}

					clsCALLAZAStoredProc.CALLAZA_p_GetDataTableAsXML = true;

					CALLAZA_ResultSP clsResultSP = clsCALLAZAStoredProc.CALLAZA_m_RunSP("sp_" + callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sTemplateNazovProc, arlDFXSPParameters, false);

					if (!clsResultSP.CALLAZA_p_IsError)
					{
						// This replaces the placeholder in the stored query itself, so a second
						// print on the same instance finds no placeholder left.
						callaza_i_sSelectPopisySVDPH = callaza_i_sSelectPopisySVDPH.Replace("callaza_parameter1", CALLAZA.Base.CALLAZA_Lang.CALLAZA_p_MessagesLng);
						dtPopisy = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectPopisySVDPH);
						dtSourceTable = clsResultSP.CALLAZA_p_ResultTable;
						callaza_i_dsData = clsReportPDF.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "CALLAZA_SVDPHZoznamDokladov" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
						callaza_i_dsData = this.CALLAZA_m_FillDataSet(callaza_i_dsData, dtInfo, dtSourceTable, callaza_a_sDateFrom, callaza_a_sDateTo, callaza_i_sTemplate, ref dtPopisy, callaza_a_sDatabaza);

						// An output type picks a report file variant by suffix; an empty type uses
						// the base file.
						callaza_i_sNameRpt = "CALLAZA_SVDPHZoznamDokladov" + (callaza_a_sTypVystupu != "" ? "_" + callaza_a_sTypVystupu : "");

						//Vysledkom spracovania je dataset ktory je v tomto pripade zostavou
						//a posleme ho na tlac pomocou ReportView obrazovky
						Thread thrPDFWork = new Thread(new ThreadStart(CALLAZA_m_ThreadTlac));
						// The preview runs on its own STA thread, which the report viewer needs;
						// this method returns before the preview is shown.
						thrPDFWork.SetApartmentState(ApartmentState.STA);
						thrPDFWork.Start();
					}
					else
					{
						CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsResultSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}


		/// <summary>
		/// Naplni dataset
		/// </summary>
		/// <param name="callaza_a_dsZoznamDokladov">DataSet</param>
		/// <param name="callaza_a_dtInfoOFirme">Informacie o firme</param>
		/// <param name="callaza_a_dtZoznamDokladov">Zoznam dokl.</param>
		/// <param name="callaza_a_sDateFrom">Datum Od</param>
		/// <param name="callaza_a_sDateTo">Datum Do</param>
		/// <param name="callaza_a_sTemplate">Nazov sablony</param>
		/// <param name="callaza_a_dtPopisy">Informacie o popisoch</param>
		/// <param name="callaza_a_sDatabaza">Informacie o databazi</param>
		/// <returns>DataSet</returns>
		private DataSet CALLAZA_m_FillDataSet(DataSet callaza_a_dsZoznamDokladov, DataTable callaza_a_dtInfoOFirme, DataTable callaza_a_dtZoznamDokladov, string callaza_a_sDateFrom, string callaza_a_sDateTo, string callaza_a_sTemplate, ref DataTable callaza_a_dtPopisy, string callaza_a_sDatabaza)
		{
			DataRow drRow = null;

			try
			{
				//Najprv sa spracuju Header Datum a IC, ktore dostanu pri info o firme
				drRow = callaza_a_dsZoznamDokladov.Tables["ZoznamDokladov"].NewRow();

				if (callaza_a_dtInfoOFirme.Rows.Count > 0)
				{
					drRow["UctoJedn"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyName"];
					// Line breaks in the stored address become commas so it fits on one line.
					drRow["Sidlo"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyAddr"].ToString().Replace("\r", ", ");

					//Osetrim nazov firmy v pripade ziadosti o specialny firemny print-profil
					if (callaza_i_sNazovFirmy != null)
					{
						drRow["UctoJedn"] = callaza_i_sNazovFirmy;
					}

					//Osetrim adresu v pripade ziadosti o specialny firemny print-profil
					if (callaza_i_sAdresa != null)
					{
						drRow["Sidlo"] = callaza_i_sAdresa;
					}

					//pocet desatinnych miest pre zaokruhlovanie sum pri tlaci
					drRow["SumDec"] = int.Parse(callaza_a_dtInfoOFirme.Rows[0]["TotalsAccuracy"].ToString());
				}
				else
				{
					drRow["UctoJedn"] = System.DBNull.Value;
					drRow["Sidlo"] = System.DBNull.Value;
					drRow["SumDec"] = 0;
				}

				drRow["Sablona"] = callaza_a_sTemplate;

				if (callaza_i_sMenaSablony != "")
				{
					drRow["Mena"] = callaza_i_sMenaSablony;
				}

				// The dates are converted again with "/" as the separator for display, while the
				// procedure received the SQL form.
				drRow["DateYearFrom"] = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateFrom, @"/", callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
				drRow["DateYearTo"] = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateTo, @"/", callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
				drRow["User"] = CALLAZA_p_Bussiness.CALLAZA_m_GetOUSR(callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);
				drRow["Databaza"] = callaza_a_sDatabaza;

				callaza_a_dsZoznamDokladov.Tables["ZoznamDokladov"].Rows.Add(drRow);

				//Teraz spracujem doklady, ktore postupne prepojim s hlavickou
				if (callaza_a_dtZoznamDokladov.Rows.Count > 0)
				{
					int iIteration = 0;

					foreach (DataRow callazaRow in callaza_a_dtZoznamDokladov.Rows)
					{
						//Riadky
						drRow = callaza_a_dsZoznamDokladov.Tables["Riadky"].NewRow();

						drRow["ICDPH"] = callazaRow["ICDPH"];
						drRow["CisDokl"] = callazaRow["CisDokl"];
						drRow["DatumUct"] = callazaRow["DatumUct"];
						drRow["DatumZDP"] = callazaRow["DatumZDP"];
						drRow["CiastkaZakl"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callazaRow["CiastkaZakl"].ToString());
						drRow["Kod"] = callazaRow["Kod"];
						drRow["KodDPH"] = callazaRow["KodDPH"];
						drRow["TransType"] = callazaRow["TransType"];

						callaza_a_dsZoznamDokladov.Tables["Riadky"].Rows.Add(drRow);
						// iIteration follows the index of the row just added, which holds only
						// while Riadky starts empty.
						callaza_a_dsZoznamDokladov.Tables["Riadky"].Rows[iIteration].SetParentRow(callaza_a_dsZoznamDokladov.Tables["ZoznamDokladov"].Rows[0]);

						iIteration++;
					}
				}
				else
				{
					//musim vyplnit jednu dummy riadku v dataset-e
					drRow = callaza_a_dsZoznamDokladov.Tables["Riadky"].NewRow();

					drRow["ICDPH"] = System.DBNull.Value;

					callaza_a_dsZoznamDokladov.Tables["Riadky"].Rows.Add(drRow);
					callaza_a_dsZoznamDokladov.Tables["Riadky"].Rows[0].SetParentRow(callaza_a_dsZoznamDokladov.Tables["ZoznamDokladov"].Rows[0]);
				}

				if (callaza_a_dtPopisy.Rows.Count > 0)
				{
					drRow = callaza_a_dsZoznamDokladov.Tables["Popisy"].NewRow();

					foreach (DataColumn callazaCol in callaza_a_dsZoznamDokladov.Tables["Popisy"].Columns)
					{
						// Each Popisy column takes its label from rows whose item code equals the
						// column name; if several match, the last one wins. A name containing a
						// quote would break the filter expression.
						foreach (DataRow callazaRow in callaza_a_dtPopisy.Select("U_CALLAZA_ITM='" + callazaCol.ColumnName + "'"))
						{
							drRow[callazaCol.ColumnName] = callazaRow["U_CALLAZA_OBS"].ToString();
						}
					}

					callaza_a_dsZoznamDokladov.Tables["Popisy"].Rows.Add(drRow);
					callaza_a_dsZoznamDokladov.Tables["Popisy"].Rows[0].SetParentRow(callaza_a_dsZoznamDokladov.Tables["ZoznamDokladov"].Rows[0]);
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}

			return callaza_a_dsZoznamDokladov;
		}


		/// <summary>
		/// Zobrazi vysledok
		/// </summary>
		private void CALLAZA_m_ThreadTlac()
		{
			try
			{
				CALLAZA_ReportView clsView = new CALLAZA_ReportView(callaza_i_clsBusiness.CALLAZA_p_AddOn);
				clsView.CALLAZA_m_ShowReport(callaza_i_sNameRpt, "", null, callaza_i_dsData, false);
			}
			catch (Exception ex)
			{
				// This runs on the preview thread, so errors are shown here rather than thrown to
				// the caller.
				callaza_i_clsBusiness.CALLAZA_p_SboApplication.MessageBox(callaza_i_clsClassName + @".CALLAZA_m_ThreadTlac: " + ex.Message, 1, "", "", "");
			}
		}
	}
}
