/*
 * Helper methods for building payment output. They split Slovak-style prefix-account numbers at
 * the first dash and strip leading zeros from them. They read the company's and the partner's bank
 * data into Hashtables whose keys are always present, find the output directory and file naming
 * for a payment method, step a numbered file name forward, and decide with the user whether an
 * existing output file may be replaced. Each lookup fills a stored SQL template by text
 * replacement of escaped values and uses only the first returned row. Most failures are shown in a
 * message box and give back the default values.
 */
using System;
using System.Collections;
using System.Data;
using DataTable = System.Data.DataTable;
using System.IO;

using SAPbouiCOM;
using CALLAZA.Base;


namespace CALLAZA.BANKA
{
    partial class CALLAZA_Bussiness
    {
        #region "Declarations"

        /// <summary>
        /// Returns the part before the first dash, e.g. "19-123456" gives "19". A dash at position
        /// 0 or no dash gives "". A null argument ends in the catch block and also returns "".
        /// </summary>
        private string CALLAZA_m_GetPrefixOnlyFromAccount(string callaza_a_sPrefixAndAccount)
        {
            string sPrefix = "";
            try
            {
                callaza_a_sPrefixAndAccount = callaza_a_sPrefixAndAccount.Trim();
                int iDashIndex = callaza_a_sPrefixAndAccount.IndexOf("-");
                if (iDashIndex > 0)
                {
                    sPrefix = callaza_a_sPrefixAndAccount.Substring(0, iDashIndex);
                }
                else
                {
                    sPrefix = "";
                }
                sPrefix = sPrefix.Trim();
            }
            catch (Exception ex)
            {
                this.CALLAZA_p_SboApplication.MessageBox(ex.Message);
            }
            return sPrefix;
        }

        /// <summary>
        /// Returns the part after the first dash, or the whole trimmed text when there is no dash.
        /// "19-123456" gives "123456", and "-123" gives "123" because a dash at position 0 counts
        /// here.
        /// </summary>
        private string CALLAZA_m_GetAccountOnlyFromAccount(string callaza_a_sPrefixAndAccount)
        {
            string sAccount = "";
            try
            {
                callaza_a_sPrefixAndAccount = callaza_a_sPrefixAndAccount.Trim();
                int iDashIndex = callaza_a_sPrefixAndAccount.IndexOf("-");
                if (iDashIndex > -1)
                {
                    sAccount = callaza_a_sPrefixAndAccount.Substring(iDashIndex + 1);
                }
                else
                {
                    sAccount = callaza_a_sPrefixAndAccount;
                }
                sAccount = sAccount.Trim();
            }
            catch (Exception ex)
            {
                this.CALLAZA_p_SboApplication.MessageBox(ex.Message);
            }
            return sAccount;
        }

        /// <summary>
        /// Every key is pre-filled with "" so callers can read any key even when the query returns
        /// no row or fails. Found values are stored as the raw column objects, not as strings.
        /// a_bSpecial selects the alternative template callaza_i_sSelectMyBankInfo239.
        /// </summary>
        private Hashtable CALLAZA_m_GetMyBankInfo(string callaza_a_sPayMethCod, bool a_bSpecial = false)
        {
            Hashtable oReturn = new Hashtable();
            oReturn.Add("countrycode", "");
            oReturn.Add("bankcode", "");
            oReturn.Add("account", "");
            oReturn.Add("swift", "");
            oReturn.Add("iban", "");
            oReturn.Add("bankname", "");
            oReturn.Add("bankcurrcod", "");

            try
            {
                string sSQLString;
                if (a_bSpecial)
                {
                    // Replace substitutes every occurrence of the placeholder, so the template may
                    // use the payment method code more than once.
                    sSQLString = callaza_i_sSelectMyBankInfo239.Replace("callaza_parameter", m_EscapeSQL(callaza_a_sPayMethCod));
                }
                else
                {
                    sSQLString = callaza_i_sSelectMyBankInfo.Replace("callaza_parameter", m_EscapeSQL(callaza_a_sPayMethCod));
                }
                DataTable oDataTable = this.CALLAZA_m_GetDataTable(sSQLString);

    
                // When several rows match, only the first one is used.
                if (oDataTable.Rows.Count > 0)
                {
                    oReturn["countrycode"] = oDataTable.Rows[0]["countrycode"];
                    oReturn["bankcode"] = oDataTable.Rows[0]["bankcode"];

                    // When the row's mode column is "2", leading zeros are stripped from the
                    // account, e.g. "000019-0000123456" becomes "19-123456".
                    if (oDataTable.Rows[0]["mode"].ToString() == "2")
                    {
                        oReturn["account"] = this.m_OdstranVeduceNuly(oDataTable.Rows[0]["account"].ToString());
                    }
                    else
                    {
                        oReturn["account"] = oDataTable.Rows[0]["account"];
                    }

                    oReturn["swift"] = oDataTable.Rows[0]["swift"];
                    oReturn["iban"] = oDataTable.Rows[0]["iban"];
                    oReturn["bankname"] = oDataTable.Rows[0]["bankname"];
                    oReturn["bankcurrcod"] = oDataTable.Rows[0]["bankcurrcod"];

                }
            }
            catch (Exception ex)
            {
                this.CALLAZA_p_SboApplication.MessageBox(ex.Message);
            }

            return oReturn;
        }


        /// <summary>
        /// Strips leading zeros from the prefix and the account separately. An all-zero prefix
        /// disappears together with its dash, e.g. "000-0123" gives "123". A leading dash is kept
        /// as part of the account, e.g. "-0123" gives "-0123". On any exception, such as a null
        /// argument, the input is returned unchanged.
        /// </summary>
        private string m_OdstranVeduceNuly(string a_sAccount)
        {
            string sReturn = "";

            try
            {
                string sAnu = a_sAccount.Trim();
                string sPrefix, sAccount;
                int iLastZeroIndex;
                int iDashIndex = sAnu.IndexOf("-");
                if (iDashIndex > 0)
                {
                    sPrefix = sAnu.Substring(0, iDashIndex);
                    sAccount = sAnu.Substring(iDashIndex + 1);
                }
                else
                {
                    sPrefix = "";
                    sAccount = sAnu;
                }

                iLastZeroIndex = -1;
                if (sPrefix != "")
                {
                    for (int i = 0; i < sPrefix.Length; i++)
                    {
                        if (sPrefix[i] != '0') break;
                        // iLastZeroIndex tracks the index of the last zero in the leading run, so
                        // Substring(iLastZeroIndex + 1) cuts just past that run. An account made only of
                        // zeros becomes empty.
                        iLastZeroIndex = i;
                    }
                    if (iLastZeroIndex > -1)
                    {
                        sPrefix = sPrefix.Substring(iLastZeroIndex + 1);
                    }
                }

                iLastZeroIndex = -1;
                if (sAccount != "")
                {
                    for (int i = 0; i < sAccount.Length; i++)
                    {
                        if (sAccount[i] != '0') break;
                        iLastZeroIndex = i;
                    }
                    if (iLastZeroIndex > -1)
                    {
                        sAccount = sAccount.Substring(iLastZeroIndex + 1);
                    }
                }

                // The dash is written only when a non-empty prefix remains.
                sReturn = (sPrefix == "" ? "" : sPrefix + "-") + sAccount;

            }
            catch
            {
                sReturn = a_sAccount;
            }

            return sReturn;
        }




        /// <summary>
        /// Fills the four numbered placeholders from the payment row's BankCode, CardCode, Account
        /// and IBAN columns. Each value is converted with ToString, so a DBNull column becomes an
        /// empty string in the query.
        /// </summary>
        private Hashtable CALLAZA_m_GetBPBankInfo(DataRow a_drPlatby)
        {
            Hashtable oReturn = new Hashtable();
            oReturn.Add("name", "");
            oReturn.Add("branch", "");
            oReturn.Add("street", "");
            oReturn.Add("city", "");
            oReturn.Add("country", "");
            oReturn.Add("countrycode", "");
            oReturn.Add("swift", "");
            oReturn.Add("zipcode", "");
            oReturn.Add("acctname", "");

            DataTable oDataTable = null;
            try
            {
                string sSQLString = callaza_i_sSelectBPBankInfo.Replace("callaza_parameter1", m_EscapeSQL(a_drPlatby["BankCode"].ToString()));
                sSQLString = sSQLString.Replace("callaza_parameter2", m_EscapeSQL(a_drPlatby["CardCode"].ToString()));
                sSQLString = sSQLString.Replace("callaza_parameter3", m_EscapeSQL(a_drPlatby["Account"].ToString()));
                sSQLString = sSQLString.Replace("callaza_parameter4", m_EscapeSQL(a_drPlatby["IBAN"].ToString()));

                oDataTable = this.CALLAZA_m_GetDataTable(sSQLString);

                if (oDataTable.Rows.Count > 0)
                {
                    oReturn["name"] = oDataTable.Rows[0]["name"];
                    oReturn["branch"] = oDataTable.Rows[0]["branch"];
                    oReturn["street"] = oDataTable.Rows[0]["street"];
                    oReturn["city"] = oDataTable.Rows[0]["city"];
                    oReturn["country"] = oDataTable.Rows[0]["country"];
                    oReturn["countrycode"] = oDataTable.Rows[0]["countrycode"];
                    oReturn["swift"] = oDataTable.Rows[0]["swift"];
                    oReturn["zipcode"] = oDataTable.Rows[0]["zipcode"];
                    oReturn["acctname"] = oDataTable.Rows[0]["acctname"];
                }
            }
            catch (Exception ex)
            {
                this.CALLAZA_p_SboApplication.MessageBox(ex.Message);
            }
            finally
            {
                // This runs even after a failure; oDataTable is still null when the query call
                // itself threw.
                this.CALLAZA_m_ReleaseDataTable(oDataTable);
            }

            return oReturn;
        }

        /// <summary>
        /// Same pattern as the bank lookup: the keys from name to BNBU start empty and are replaced
        /// by raw column values from the first row only.
        /// </summary>
        private Hashtable CALLAZA_m_GetBPInfo(string callaza_a_sCardCode)
        {
            Hashtable oReturn = new Hashtable();
            oReturn.Add("name", "");
            oReturn.Add("street", "");
            oReturn.Add("city", "");
            oReturn.Add("country", "");
            oReturn.Add("countrycode", "");
            oReturn.Add("person", "");
            oReturn.Add("id", "");
            oReturn.Add("zipcode", "");
            oReturn.Add("BNBU", "");

            try
            {
                string sSQLString = callaza_i_sSelectBPInfo.Replace("callaza_parameter1", m_EscapeSQL(callaza_a_sCardCode));

                DataTable oDataTable = this.CALLAZA_m_GetDataTable(sSQLString);

                if (oDataTable.Rows.Count > 0)
                {
                    oReturn["name"] = oDataTable.Rows[0]["name"];
                    oReturn["street"] = oDataTable.Rows[0]["street"];
                    oReturn["city"] = oDataTable.Rows[0]["city"];
                    oReturn["country"] = oDataTable.Rows[0]["country"];
                    oReturn["countrycode"] = oDataTable.Rows[0]["countrycode"];
                    oReturn["person"] = oDataTable.Rows[0]["person"];
                    oReturn["id"] = oDataTable.Rows[0]["id"];
                    oReturn["zipcode"] = oDataTable.Rows[0]["zipcode"];
                    oReturn["BNBU"] = oDataTable.Rows[0]["BNBU"];

                }
            }
            catch (Exception ex)
            {
                this.CALLAZA_p_SboApplication.MessageBox(ex.Message);
            }

            return oReturn;
        }

        /// <summary>
        /// All three outputs start as "", so a missing row or a failed query leaves directory,
        /// extension and prefix empty.
        /// </summary>
        private void CALLAZA_m_GetOutputDir(string callaza_a_sPayMethCod, out string callaza_a_sDir, out string callaza_a_sExt, out string callaza_a_sPref)
        {
            callaza_a_sDir = "";
            callaza_a_sExt = "";
            callaza_a_sPref = "";

            try
            {
                string sSQLString = callaza_i_sSelectOutputDir.Replace("callaza_parameter", m_EscapeSQL(callaza_a_sPayMethCod));

                DataTable oDataTable = this.CALLAZA_m_GetDataTable(sSQLString);

                if (oDataTable.Rows.Count > 0)
                {
                    callaza_a_sDir = oDataTable.Rows[0]["dir"].ToString();
                    callaza_a_sExt = oDataTable.Rows[0]["ext"].ToString();
                    callaza_a_sPref = oDataTable.Rows[0]["pref"].ToString();
                }
            }
            catch (Exception ex)
            {
                this.CALLAZA_p_SboApplication.MessageBox(ex.Message);
            }

        }

    

        /// <summary>
        /// Path and extension are joined as given, so the extension must include its leading dot if
        /// the file name needs one. Any exception counts as the file not existing.
        /// </summary>
        private bool CALLAZA_m_IsFileExisting(string callaza_a_sFullPath, string callaza_a_sExt)
        {
            bool bJeSo = false;
            try
            {
                bJeSo = File.Exists(callaza_a_sFullPath + callaza_a_sExt);
            }
            catch
            {
            }
            return bJeSo;
        }

        /// <summary>
        /// Increments the trailing counter of the given width and pads it back with zeros, e.g.
        /// "PAY0007" with 4 gives "PAY0008". The number is not truncated, so "PAY9999" gives
        /// "PAY10000". A width longer than the name makes Substring throw and returns "".
        /// </summary>
        private string CALLAZA_m_GetNextFileName(string callaza_a_sFileName, int callaza_a_iLength)
        {
            string nextFile = "";
            try
            {
                int i = this.CALLAZA_m_ParseInt(callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength)) + 1;
                nextFile = callaza_a_sFileName.Substring(0, callaza_a_sFileName.Length - callaza_a_iLength) + i.ToString().PadLeft(callaza_a_iLength, '0');
            }
            catch
            {
            }
            return nextFile;
        }

        /// <summary>
        /// Returns true when the target file does not exist or the user agreed and it was deleted.
        /// Otherwise it returns false and leaves an explanatory text in the shared field
        /// callaza_i_sErrMsg.
        /// </summary>
        private bool CALLAZA_m_OverWriteFile(string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, string callaza_a_sSeries)
        {
            bool bReturn = false;

            try
            {
                if (this.CALLAZA_m_IsFileExisting(callaza_a_sPathOut + callaza_a_sFileName, callaza_a_sExt))
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(
                                        callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_OverWriteFile_01");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sFileName);

                    // Button 2, which is also the default, is CALLAZA_p_MessageNo; choosing it
                    // keeps the existing file.
                    if (this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg,
                                2, this.CALLAZA_p_MessageYes, this.CALLAZA_p_MessageNo, "") == 2)
                    {
                        // With a series given, declining also runs the delete statement built from
                        // callaza_i_sSelectDeleteBABO1 and replaces the question text with message
                        // CALLAZA_m_OverWriteFile_02. Without a series, callaza_i_sErrMsg still
                        // holds the question text.
                        if (callaza_a_sSeries != "")
                        {
                            string s = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", m_EscapeSQL(callaza_a_sSeries));
                            this.CALLAZA_m_ExecSQLCommand(s);
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(
                                                callaza_i_sFormName, "CALLAZA_m_OverWriteFile_02");
                        }
                    }
                    else
                    {
                        // Only the first button, CALLAZA_p_MessageYes, reaches this delete.
                        File.Delete(callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
                        bReturn = true;
                    }
                }
                else
                {
                    bReturn = true;
                }
            }
            catch (Exception ex)
            {
                this.CALLAZA_p_SboApplication.MessageBox(ex.Message);
            }

            return bReturn;
        }

        #endregion
    }
}
