/*
 * Supplies the date of the loaded IBAN list and checks partner IBANs against it, but only for the
 * SK localization. m_GetDatumIBAN stores the AKTD setting in the shared field _sAKTD and warns
 * when the list date is missing or older than today. It uses the OBUPP/DatumIBAN parameter to show
 * that warning at most once per day. m_ObuValidation substitutes _sAKTD into its query, so that
 * field holds whatever m_GetDatumIBAN last stored in it.
 */
using System;

namespace CALLAZA.BANKA
{
    partial class CALLAZA_Bussiness
    {
        #region "Declarations"

        #endregion

        #region "Connect SAP"

        public string m_GetDatumIBAN()
        {
            string sDatIBAN = "";

            if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "SK")
            {
                _sAKTD = this.CALLAZA_m_GetNastaveniaMain("U_CALLAZA_AKTD");



                // Today's date is converted with the same helper as the stored date, so the two
                // DateTime values can be compared directly.
                DateTime dDatPP = this.CALLAZA_m_ConvertDateSqlToDateTime(DateTime.Now.ToString("yyyyMMdd"));
                string sMsg = "";

                sDatIBAN = this.CALLAZA_m_GetFirstValueFromRecord(_sSelectDatumIBAN);

                // An empty result means no list date is available, so message m_GetDatumIBAN_01 is
                // prepared and the empty string is returned.
                if (sDatIBAN == "")
                {
                    sMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(
                                        callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_GetDatumIBAN_01");
                }
                else
                {
                    DateTime dDatIBAN = this.CALLAZA_m_ConvertDateSqlToDateTime(sDatIBAN);
                    // A list date earlier than today prepares message m_GetDatumIBAN_02, but the
                    // date is still returned, reformatted as dd.MM.yyyy.
                    if (dDatIBAN < dDatPP)
                    {
                        sMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(
                                            callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_GetDatumIBAN_02");
                    }
                    sDatIBAN = dDatIBAN.ToString("dd.MM.yyyy");
                }

                if (sMsg != "")
                {
                    // %par1% becomes the list date, which is empty in the no-date case, and %par2%
                    // becomes a line break.
                    sMsg = sMsg.Replace("%par1%", sDatIBAN).Replace("%par2%", "\r\n");


                    string sDat = this.m_GetParamTable("OBUPP", "DatumIBAN");

                    // The warning is shown and today is stored when no day is stored yet or when
                    // the stored 8-character day differs from today. A stored value of any other
                    // length suppresses the warning and is never replaced.
                    if (sDat == "" || (sDat.Length == 8 && sDat != DateTime.Now.ToString("yyyyMMdd")))
                    {
                        this.CALLAZA_p_SboApplication.MessageBox(sMsg);
                        this.m_SetParamTable("OBUPP", "DatumIBAN", dDatPP.ToString("yyyyMMdd"));
                    }
                }
            }
            // Outside the SK localization this returns an empty string, and _sAKTD is left
            // untouched.
            return sDatIBAN;
        }

        /// <summary>
        /// Returns a warning text for one partner/IBAN pair, or an empty string. a_bColor is only
        /// ever set to true here, so the caller must reset it.
        /// </summary>
        public string m_ObuValidation(string a_sKod, string a_sIBAN, string a_sDatumIBAN, ref bool a_bColor)
        {
            string sMsgOK = "";

            try
            {
                // An empty IBAN skips the check entirely.
                if (a_sIBAN != "")
                {
                    // -1 is the result when the partner code is empty; it falls to the default
                    // case and produces no message.
                    int iIBANValid = -1;
                    if (a_sKod != "")
                    {
                        string s = this._sSelectValidIBAN.Replace("callaza_parameter(CardCode)", m_EscapeSQL(a_sKod));
                        s = s.Replace("callaza_parameter(IBAN)", m_EscapeSQL(a_sIBAN));
                        s = s.Replace("callaza_parameter(AKTD)", _sAKTD);
                        iIBANValid = this.CALLAZA_m_ParseInt(this.CALLAZA_m_GetFirstValueFromRecord(s));
                    }

                    switch (iIBANValid)
                    {
                        // A query result of 0 yields message m_ObuValidation_01 with the list date
                        // as %par1% and sets a_bColor. A result of 1 or any other value leaves
                        // both unchanged.
                        case 0:
                            sMsgOK = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(
                                                callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_ObuValidation_01");
                            sMsgOK = sMsgOK.Replace("%par1%", a_sDatumIBAN);
                            a_bColor = true;
                            break;
                        case 1:
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return sMsgOK;
        }

        #endregion
    }
}
