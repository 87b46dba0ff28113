/*
 * Makes sure a business partner has a bank-account row with bank code 8180, country SK and the
 * given IBAN, marked with the user fields OVER = Y and TYPU = OUD. A count query on OCRB decides
 * the path. When no row matches, the partner is loaded through the DI API, gets a new bank-account
 * line and is saved. Otherwise the stored update template callaza_i_sUpdateOVBU is filled in and
 * run. Failures come back as false with text in a_sErrMsg instead of being thrown. a_iInsert is
 * raised only when a new account line is added.
 */
using System;

namespace CALLAZA.BANKA
{
    partial class CALLAZA_Bussiness
    {
        #region "Declarations"
        #endregion

        #region "Connect SAP"
        #endregion

        #region "Working with UDO"

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; a null value is returned unchanged.
        /// </summary>
        private static string m_EscapeSQL(string a_sValue)
        {
            return a_sValue == null ? a_sValue : a_sValue.Replace("'", "''");
        }

        /// <summary>
        /// Returns true when the row was added or the update statement succeeded. It returns false
        /// with an empty a_sErrMsg when the partner code is not found.
        /// </summary>
        public bool m_DoplnOUD(string a_sCardCode, string a_sIBAN, ref int a_iInsert, out string a_sErrMsg)
        {
            bool bReturn = false;
            string sSQL;

            a_sErrMsg = "";

            try
            {
                // The template already puts quotes around both placeholders, so only the escaped
                // values are substituted into it.
                sSQL = "SELECT COUNT(1) FROM OCRB WHERE \"CardCode\"=N'callaza_parameter(CardCode)' AND \"Country\"='SK' AND \"BankCode\"='8180' AND IBAN='callaza_parameter(IBAN)'";
                sSQL = sSQL.Replace("callaza_parameter(CardCode)", m_EscapeSQL(a_sCardCode)).Replace("callaza_parameter(IBAN)", m_EscapeSQL(a_sIBAN));
          

                // Only the exact text "0" leads to adding a new account line; any other result
                // takes the update branch below.
                if (this.CALLAZA_m_GetFirstValueFromRecord(sSQL) == "0")
                {
                    //Nie je pridaný
                    SAPbobsCOM.BusinessPartners oBP = (SAPbobsCOM.BusinessPartners)(this.CALLAZA_p_SboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oBusinessPartners));

                    // If GetByKey fails, nothing is changed and the method falls through with
                    // bReturn still false.
                    if (oBP.GetByKey(a_sCardCode))
                    {
                        // Add() appends a line, and the assignments that follow fill that new
                        // line; the IBAN goes into both AccountNo and IBAN.
                        oBP.BPBankAccounts.Add();
                        oBP.BPBankAccounts.BankCode = "8180";
                        oBP.BPBankAccounts.Country = "SK";
                        oBP.BPBankAccounts.BICSwiftCode = "SPSRSKBAXXX";
                        oBP.BPBankAccounts.AccountNo = a_sIBAN;
                        oBP.BPBankAccounts.IBAN = a_sIBAN;


                        // The line is stamped with the current local date and time.
                        oBP.BPBankAccounts.UserFields.Fields.Item("U_CALLAZA_DOV").Value = DateTime.Now;
                        oBP.BPBankAccounts.UserFields.Fields.Item("U_CALLAZA_OVER").Value = "Y";
                        oBP.BPBankAccounts.UserFields.Fields.Item("U_CALLAZA_TYPU").Value = "OUD";


                        // Update() returns 0 on success; any other value makes GetLastError place
                        // the error code and text into the shared field callaza_i_sErrMsg.
                        int iResult = oBP.Update();

                        if (iResult == 0)
                        {
                            //úspešná aktualizácia OUD
                            a_iInsert += 1;
                            bReturn = true;
                        }
                        else
                        {
                            //neúspešná aktualizácia OUD
                            this.CALLAZA_p_SboCompany.GetLastError(out iResult, out callaza_i_sErrMsg);

                            // The localized message for key m_DoplnOUD_01 is followed by the DI
                            // error text on a new line.
                            a_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_DoplnOUD_01") + "\r\n" + callaza_i_sErrMsg;
                        }
                    }
                }
                else {

                            // Here only the IBAN is wrapped in quotes, so any quotes around the
                            // CardCode placeholder must come from the template itself.
                            sSQL = callaza_i_sUpdateOVBU.Replace("callaza_parameter(CardCode)", m_EscapeSQL(a_sCardCode));
                            sSQL = sSQL.Replace("callaza_parameter(IBAN)", "'" + m_EscapeSQL(a_sIBAN) + "'");
                            sSQL = sSQL.Replace("callaza_parameter(OVER)", "Y");
                            sSQL = sSQL.Replace("callaza_parameter(TYPU)", "OUD");

                             // A successful update in this branch leaves a_iInsert unchanged, so
                             // the counter only reflects new lines.
                             if (this.CALLAZA_m_ExecSQLCommand(sSQL, ref callaza_i_sErrMsg))
                                 {
                                 //úspešná aktualizácia OUD
                                 bReturn = true;
                                 }
                              else
                                 {
                                 a_sErrMsg = callaza_i_sErrMsg;                                    
                                  }

                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the DI calls, is turned into a false result
                // that carries the exception message.
                a_sErrMsg = ex.Message;
            }

            return bReturn;
        }


        #endregion
    }
}
