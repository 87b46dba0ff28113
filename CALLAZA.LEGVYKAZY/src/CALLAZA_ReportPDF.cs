/*
 * Loads a Crystal Reports .rpt, binds a DataSet and optional parameter values, and sets A4 paper
 * and margins. It then exports the report as a numbered PDF into a given directory and tries to
 * open it in Acrobat Reader, then Acrobat. The CreatePDFAndSave overloads chain downward: the one
 * taking a file name stores it in a field that Export later uses instead of the .rpt name, and the
 * three-argument one adds an empty parameter table. CALLAZA_m_SetPath picks the first free number
 * from 000 to 100 and deletes old files so the numbers rotate. A separate helper builds an empty
 * DataSet from an XSD for callers to fill before passing it in.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Diagnostics;
using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_ReportPDF
    {
        private CALLAZA_Bussiness callaza_i_clsBusiness;
        private string callaza_i_sFormName;
        /// <summary>
        /// Base name for exported files; empty means it is taken from the .rpt file name. Only the
        /// overload with a file name sets it and nothing clears it, so later calls on the same
        /// instance keep that name.
        /// </summary>
        private string callaza_i_sFileNamePDF;
        public CALLAZA_ReportPDF(CALLAZA_Bussiness callaza_a_clsBusiness)
        {
            callaza_i_sFormName = "CALLAZA_ReportPDF";
            callaza_i_sFileNamePDF = "";
            callaza_i_clsBusiness = callaza_a_clsBusiness;
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsBusiness; }
        }

        //Exportuje report do adresára callaza_a_sPathToPdf a vráti meno vytvoreného súboru
        public string CALLAZA_m_Export(FileType callaza_a_ftOutput, ReportDocument callaza_a_rdReport, string callaza_a_sPathToPdf)
        {
            int callaza_loc_iStart;
            int callaza_loc_iLength;
            string callaza_loc_sReportName;
            string callaza_loc_sApp;
            FileInfo callaza_loc_Info;

            try
            {
                //Ak nie je zadané meno súboru, zistí meno réportu podľa mena súboru .rpt
                if (callaza_i_sFileNamePDF == ""){
                    // Example: "C:\Rpt\Saldo.rpt" gives a start of 7 and a length of 12 - 7 = 5,
                    // so the name is "Saldo" (the folder ends at the last \ or /, as the add-on's
                    // paths use the system's separator). A path with no dot gives a negative length, and
                    // Substring throws.
                    callaza_loc_iStart = callaza_a_rdReport.FilePath.LastIndexOfAny(new[] { '\\', '/' }) + 1;
                    callaza_loc_iLength = callaza_a_rdReport.FilePath.LastIndexOf(Convert.ToString('.')) - callaza_loc_iStart;
                    callaza_loc_sReportName = callaza_a_rdReport.FilePath.Substring(callaza_loc_iStart, callaza_loc_iLength);
                }
                else
                {
                    // Used as given; SetPath adds the three-digit number and the extension.
                    callaza_loc_sReportName = callaza_i_sFileNamePDF;
                }

                //Výsledná cesta je cieľový adresár + meno réportu
                callaza_loc_sApp = callaza_a_sPathToPdf + callaza_loc_sReportName;
                
                //Vytvorí a nastaví cestu na uloženie súboru do premenej aj s typom umožneným na ukladanie
                DiskFileDestinationOptions diskFileDestinationOptions = new DiskFileDestinationOptions();
                // Only pdf is exported. For Html or doc nothing is written, and the returned name
                // is the bare report name with no number or extension.
                if (callaza_a_ftOutput == FileType.pdf)
                {
                    //Vygenerovanie cesty a mena k súboru s typom podľa enumu FileType
                    callaza_loc_sApp = CALLAZA_m_SetPath(callaza_loc_sApp, callaza_a_ftOutput);
                    // Format and destination must be set on ExportOptions before Export, which
                    // writes to the DiskFileName given below.
                    callaza_a_rdReport.ExportOptions.ExportFormatType = ExportFormatType.PortableDocFormat;
                    callaza_a_rdReport.ExportOptions.ExportDestinationType = ExportDestinationType.DiskFile;

                    diskFileDestinationOptions.DiskFileName = @callaza_loc_sApp;
                    callaza_a_rdReport.ExportOptions.DestinationOptions = diskFileDestinationOptions;
                    callaza_a_rdReport.Export();
                }
                //Z celej cesty k súboru sa vráti iba meno súboru s príponou
                callaza_loc_Info = new FileInfo(callaza_loc_sApp);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Returns only the file name, for example "Saldo003.pdf"; the caller adds the
            // directory again.
            return callaza_loc_Info.Name;
        }

        //Priradí cestu do reportu, pre ktorú sa následne vytvorí a uloží súbor
        private string CALLAZA_m_SetPath(string callaza_a_sFile, FileType callaza_a_ftOutput)
        {
            string callaza_loc_sNewFile;
            string callaza_loc_sNewPath;
            try
            {
                // The extension comes from the enum member's name, so FileType.pdf gives ".pdf".
                callaza_loc_sNewFile = "." + callaza_a_ftOutput.ToString();
                callaza_loc_sNewPath = "";

                //Hľadá sa prvé voľné číslo súboru od 000 do 100
                int loc_iCount = 0;
                // Numbers are padded to three digits: 0–9 get "00", 10–99 get "0", and 100 gets
                // none. For example, base "C:\Out\Saldo" with 7 gives "C:\Out\Saldo007.pdf".
                for (loc_iCount = 0; loc_iCount <= 100; loc_iCount += 1)
                {
                    if (loc_iCount < 100)
                    {
                        if (loc_iCount < 10)
                        {
                            callaza_loc_sNewPath = callaza_a_sFile + "00" + loc_iCount.ToString() + callaza_loc_sNewFile;
                        }
                        else
                        {
                            callaza_loc_sNewPath = callaza_a_sFile + "0" + loc_iCount.ToString() + callaza_loc_sNewFile;
                        }
                    }
                    else
                    {
                        callaza_loc_sNewPath = callaza_a_sFile + loc_iCount.ToString() + callaza_loc_sNewFile;
                    }
                    // The first name not on disk ends the search.
                    if(File.Exists(callaza_loc_sNewPath) == false)
                    {
                        // When the free slot is 050, files 091 to 100 are deleted. For example,
                        // with Saldo000–Saldo049 present, the method returns Saldo050.pdf and
                        // removes Saldo091–Saldo100.
                        if(loc_iCount == 50)
                        {
                            string callaza_loc_sTemp = "";
                            for (int il = 91; il <= 100; il++)
                            {
                                if(il < 100)
                                {
                                    callaza_loc_sTemp = callaza_a_sFile + "0" + il.ToString() + callaza_loc_sNewFile;
                                }
                                else
                                {
                                    callaza_loc_sTemp = callaza_a_sFile + il.ToString() + callaza_loc_sNewFile;
                                }
                                if(File.Exists(callaza_loc_sTemp) == true)
                                {
                                    File.Delete(callaza_loc_sTemp);
                                }
                            }
                        }
                        break;
                    }
                }
                // The count is 100 here only when the loop broke at 100, meaning 000 to 099 exist
                // and 100 is free. Files 000 to 090 are then deleted and numbering restarts at
                // 000; 091 to 099 stay until the 050 step removes them.
                if(loc_iCount == 100)
                {
                    for (loc_iCount = 0; loc_iCount <= 90; loc_iCount += 1)
                    {
                        if (loc_iCount < 10)
                        {
                            callaza_loc_sNewPath = callaza_a_sFile + "00" + loc_iCount.ToString() + callaza_loc_sNewFile;
                        }
                        else
                        {
                            callaza_loc_sNewPath = callaza_a_sFile + "0" + loc_iCount.ToString() + callaza_loc_sNewFile;
                        }
                        if (File.Exists(callaza_loc_sNewPath) == true)
                        {
                            File.Delete(callaza_loc_sNewPath);
                        }
                    }
                    // 000 was just deleted, so this name is free.
                    callaza_loc_sNewPath = callaza_a_sFile + "000" + callaza_loc_sNewFile;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return callaza_loc_sNewPath;
        }

        //Metóda vráti sadu dát vytvorenú podľa XSD schémy zo zadanej cesty
        public DataSet CALLAZA_m_CreateDataSetFromXSDSchema(string callaza_a_sPathToXSD)
        {
            DataSet callaza_loc_dsDataSet = null;
            try
            {
                callaza_loc_dsDataSet = new DataSet();
                // Reads only the schema, so the tables, columns and relations exist but hold no
                // rows.
                callaza_loc_dsDataSet.ReadXmlSchema(callaza_a_sPathToXSD);
                // Lets callers add rows without the schema's keys or relations being checked while
                // they fill the tables.
                callaza_loc_dsDataSet.EnforceConstraints = false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return callaza_loc_dsDataSet;
        }

        //Vytvorí PDF zo sady dát so zadaným menom súboru
        public void CALLAZA_m_CreatePDFAndSave(DataSet callaza_a_dsDataSet, string callaza_a_sPathToRpt, string callaza_a_sPathToPdf, string callaza_a_sFileNamePDF)
        {
            try
            {
                // Stays set for every later export by this instance.
                callaza_i_sFileNamePDF = callaza_a_sFileNamePDF;
                CALLAZA_m_CreatePDFAndSave(callaza_a_dsDataSet, callaza_a_sPathToRpt, callaza_a_sPathToPdf);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void CALLAZA_m_CreatePDFAndSave(DataSet callaza_a_dsDataSet, string callaza_a_sPathToRpt, string callaza_a_sPathToPdf)
        {
            try
            {
                //Prázdna tabuľka parametrov vo dvojiciach kľúč-hodnota
                Hashtable callaza_loc_htParams = new Hashtable();
                // With an empty table, the parameter step below is skipped because its Count > 0
                // check fails.
                CALLAZA_m_CreatePDFAndSave(callaza_a_dsDataSet, callaza_a_sPathToRpt, callaza_a_sPathToPdf, callaza_loc_htParams);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //Naplní report dátami a parametrami, uloží ho ako PDF a otvorí ho
        public void CALLAZA_m_CreatePDFAndSave(DataSet callaza_a_dsDataSet, string callaza_a_sPathToRpt, string callaza_a_sPathToPdf, Hashtable callaza_a_htParams)
        {
            ReportDocument callaza_loc_repReport = null;
            try
            {
                //Vytvorí sa report, ktorý sa neskôr použije pri exporte
                callaza_loc_repReport = new ReportDocument();

                //Načíta sa report a naplní sa dátami
                callaza_loc_repReport.Load(callaza_a_sPathToRpt);
                // Binds the filled DataSet to the report's tables before parameters are set and
                // before export.
                callaza_loc_repReport.SetDataSource(callaza_a_dsDataSet);

                //Overenie či sú aj nejaké Parametre a tie sa až teraz priradia
                if ((callaza_a_htParams != null) && (callaza_loc_repReport.ParameterFields.Count > 0) && (callaza_a_htParams.Count > 0))
                {
                    // Every parameter field of the report needs a key with its exact name in the
                    // hashtable; a missing key gives null, and ToString then throws.
                    ParameterFields pfParams = callaza_loc_repReport.ParameterFields;
                    for (int i = 0; i < callaza_loc_repReport.ParameterFields.Count; i++)
                    {
                        ParameterField pfParam = pfParams[i];
                        string callaza_loc_sValue = callaza_a_htParams[pfParam.Name].ToString();
                        ParameterValues pvValues = new ParameterValues();
                        ParameterDiscreteValue pdvValue = new ParameterDiscreteValue();

                        //Zistovanie typu premennej sme prenechali do cases
                        switch (pfParam.ParameterValueType.ToString())
                        {
                            // The type is chosen by the name of the ParameterValueType value.
                            // Dates, numbers and currency are parsed through the business helpers,
                            // and every other type is passed as the raw string.
                            case "DateParameter": pdvValue.Value = CALLAZA_p_Bussiness.CALLAZA_m_ParseDateTime(callaza_loc_sValue);
                                break;
                            case "NumberParameter": pdvValue.Value = CALLAZA_p_Bussiness.CALLAZA_m_ParseInt(callaza_loc_sValue);
                                break;
                            case "CurrencyParameter": pdvValue.Value = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_loc_sValue);
                                break;
                            default: pdvValue.Value = callaza_loc_sValue; //Ostatné typy sa odovzdajú ako string
                                break;
                        }
                        pvValues.Add(pdvValue);
                        // Each parameter's current values are replaced by a single discrete value.
                        pfParam.CurrentValues = pvValues;
                    }
                }

                callaza_loc_repReport.PrintOptions.PaperSize = PaperSize.PaperA4;

                //Nastaví sa okraje
                PageMargins callaza_loc_pmMargins = callaza_loc_repReport.PrintOptions.PageMargins;
                // Only top, left and bottom are changed; the right margin keeps the report's
                // value. The edited margins are handed back through ApplyPageMargins.
                callaza_loc_pmMargins.topMargin = 800;
                callaza_loc_pmMargins.leftMargin = 200;
                callaza_loc_pmMargins.bottomMargin = 180;
                callaza_loc_repReport.PrintOptions.ApplyPageMargins(callaza_loc_pmMargins);

                //Export reportu do PDF
                string callaza_loc_sFileString = CALLAZA_m_Export(FileType.pdf, callaza_loc_repReport, callaza_a_sPathToPdf);

                //Celá cesta k vytvorenému súboru
                callaza_a_sPathToPdf = callaza_a_sPathToPdf + callaza_loc_sFileString;

                //Otvorí PDF v Acrobat Readeri, inak v Acrobate, inak zobrazí chybu
                try{ System.Diagnostics.Process.Start("AcroRd32.exe", "\"" + callaza_a_sPathToPdf + "\""); }
                catch { try{ System.Diagnostics.Process.Start("Acrobat.exe", "\"" + callaza_a_sPathToPdf + "\""); }
                    catch { CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreatePDFAndSave_01"), 1, "", "", ""); }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Closes and disposes the report whether the export succeeded or threw; it is null
                // only if the ReportDocument constructor itself failed.
                if (callaza_loc_repReport != null)
                {
                    callaza_loc_repReport.Close();
                    callaza_loc_repReport.Dispose();
                }
            }
        }

        //Typ výstupného súboru
        public enum FileType
        {
            /// <summary>
            /// Besides giving the file extension through ToString, pdf is the only member
            /// CALLAZA_m_Export writes a file for.
            /// </summary>
            pdf,
            Html,
            doc
        }
    }
}
