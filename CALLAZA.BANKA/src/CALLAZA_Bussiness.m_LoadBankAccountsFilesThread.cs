/*
 * Fetches the two published account lists as zip files from the configured server and saves each
 * one once per day under a name with a date stamp. It then removes the XML and XSD files left by
 * the previous extraction, unpacks both archives into the reports directory and hands over to
 * CALLAZA_m_LoadBankAccountsThread. Any failure along the way stops the sequence and is shown to
 * the user in a message box.
 */
using System;

using System.Net;
using System.IO;
using System.IO.Compression;


namespace CALLAZA.BANKA
{
    partial class CALLAZA_Bussiness
    {
        #region "Declarations"
        #endregion

        #region "Connect SAP"
        #endregion

        #region "Working with UDO"

        public void CALLAZA_m_LoadBankAccountsFilesThread()
        {
            try
            {
                string sPath;
                string sWEB;
                string sFileIBAN;
                string sFileOUD;
                string sDen;

                // The directory is joined to the file names by plain concatenation, so it must end
                // with a path separator.
                sPath = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                // The server of the published lists is a setting (CALLAZA_FS_SERVER, default this
                // machine): the outside server can not be reached here; a replacement serves the same files.
                sWEB = Environment.GetEnvironmentVariable("CALLAZA_FS_SERVER") ?? "http://localhost:8180/";
                sFileIBAN = "ds_dph_iban";
                sFileOUD = "ds_dph_oud";
                // The yyyyMMdd stamp is appended to the local zip names only, e.g. ds_dph_iban
                // followed by the day's stamp and .zip. The server-side name has no stamp.
                sDen = DateTime.Now.ToString("yyyyMMdd");

                System.Net.ServicePointManager.Expect100Continue = true;
                // These ServicePointManager settings are process-wide, so they also apply to every
                // later web request made by the add-on.
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;


                //download
                WebClient oWebClient = new WebClient();

                // An archive that was already downloaded today is reused, so repeated runs on the
                // same day do not download it again.
                if (!File.Exists(sPath + sFileIBAN + sDen + ".zip"))
                {
                    oWebClient.DownloadFile(sWEB + sFileIBAN + ".zip", sPath + sFileIBAN + sDen + ".zip");
                }
                if (!File.Exists(sPath + sFileOUD + sDen + ".zip"))
                {
                    oWebClient.DownloadFile(sWEB + sFileOUD + ".zip", sPath + sFileOUD + sDen + ".zip");
                }

                oWebClient.Dispose();

              

                //vymazanie
                if (File.Exists(sPath + sFileIBAN + ".xml"))
                {
                    // ExtractToDirectory throws if a target file already exists, so the files from
                    // the previous run are removed first.
                    File.Delete(sPath + sFileIBAN + ".xml");
                }
                if (File.Exists(sPath + sFileIBAN + ".xsd"))
                {
                    File.Delete(sPath + sFileIBAN + ".xsd");
                }
                if (File.Exists(sPath + sFileOUD + ".xml"))
                {
                    File.Delete(sPath + sFileOUD + ".xml");
                }
                if (File.Exists(sPath + sFileOUD + ".xsd"))
                {
                    File.Delete(sPath + sFileOUD + ".xsd");
                }

                //extract
                ZipFile.ExtractToDirectory(sPath + sFileIBAN + sDen + ".zip", sPath);
                ZipFile.ExtractToDirectory(sPath + sFileOUD + sDen + ".zip", sPath);

                // Loading starts only after both archives have been extracted without an
                // exception.
                this.CALLAZA_m_LoadBankAccountsThread();
            }
            catch (Exception ex)
            {
                // The message names the form and this method. The exception is not rethrown, so
                // the caller is not told about the failure.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sFormName + ".CALLAZA_m_LoadBankAccountsFilesThread :: " + ex.Message);
            }
        }

        #endregion
    }
}
