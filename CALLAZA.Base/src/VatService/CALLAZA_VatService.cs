/*
 * Asks a checkVat SOAP service whether a VAT number is valid. The address is read from an
 * environment variable on each use, and an envelope built from the escaped inputs is posted to it.
 * The first valid element of the answer decides the result. A SOAP fault, an answer without that
 * element or any exception gives false with a message in the out parameter.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace CALLAZA.Base.VatService
{
    /// <summary>
    /// Checks a VAT registration number at the EU VAT number service (its checkVat SOAP call).
    /// The service address comes from the setting CALLAZA_VAT_SERVICE_URL (default: this
    /// machine, http://localhost:8180/checkVatService).
    /// </summary>
    public class CALLAZA_VatService
    {
        public static string CALLAZA_p_ServiceUrl
        {
            get
            {
                // Read on every access rather than cached. An unset or empty variable falls back
                // to the local default.
                string callaza_l_sUrl = Environment.GetEnvironmentVariable("CALLAZA_VAT_SERVICE_URL");
                return string.IsNullOrEmpty(callaza_l_sUrl) ? "http://localhost:8180/checkVatService" : callaza_l_sUrl;
            }
        }

        /// <summary>
        /// True when the service says the number (country code, e.g. SK, and number) is valid;
        /// else false with the reason ("" when the service answered "not valid").
        /// </summary>
        public bool m_CheckVatService(string callaza_a_sCountryCode, string callaza_a_sVatNumber, out string callaza_a_sErrMsg)
        {
            callaza_a_sErrMsg = "";
            string callaza_l_sEnvelope =
                "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:urn=\"urn:ec.europa.eu:taxud:vies:services:checkVat:types\">" +
                "<soapenv:Header/><soapenv:Body><urn:checkVat><urn:countryCode>" + CALLAZA_m_EscapeXml(callaza_a_sCountryCode) + "</urn:countryCode>" +
                "<urn:vatNumber>" + CALLAZA_m_EscapeXml(callaza_a_sVatNumber) + "</urn:vatNumber></urn:checkVat></soapenv:Body></soapenv:Envelope>";
            try
            {
                HttpWebRequest callaza_l_req = (HttpWebRequest)WebRequest.Create(CALLAZA_p_ServiceUrl);
                callaza_l_req.Method = "POST";
                callaza_l_req.ContentType = "text/xml; charset=utf-8";
                // Timeout is in milliseconds, so GetRequestStream and GetResponse each wait up to
                // 30 seconds.
                callaza_l_req.Timeout = 30000;
                byte[] callaza_l_baBody = Encoding.UTF8.GetBytes(callaza_l_sEnvelope);
                using (Stream callaza_l_stm = callaza_l_req.GetRequestStream())
                {
                    callaza_l_stm.Write(callaza_l_baBody, 0, callaza_l_baBody.Length);
                }
                XmlDocument callaza_l_xmlDoc = new XmlDocument();
                // GetResponse throws a WebException for an HTTP error status, so such an answer
                // ends in the catch with the exception text instead of its faultstring.
                using (WebResponse callaza_l_resp = callaza_l_req.GetResponse())
                using (Stream callaza_l_stm = callaza_l_resp.GetResponseStream())
                {
                    callaza_l_xmlDoc.Load(callaza_l_stm);
                }
                // The "*" namespace matches the local name in any namespace, so the answer's
                // prefix does not matter.
                XmlNodeList callaza_l_xmlValid = callaza_l_xmlDoc.GetElementsByTagName("valid", "*");
                if (callaza_l_xmlValid.Count == 0)
                {
                    XmlNodeList callaza_l_xmlFault = callaza_l_xmlDoc.GetElementsByTagName("faultstring");
                    callaza_a_sErrMsg = callaza_l_xmlFault.Count > 0 ? callaza_l_xmlFault[0].InnerText : "No answer of the VAT number service";
                    return false;
                }
                // Compared after trimming and lowering, so "true" and " TRUE " both count as
                // valid. Any other text gives false with an empty message.
                return callaza_l_xmlValid[0].InnerText.Trim().ToLowerInvariant() == "true";
            }
            catch (Exception callaza_l_e)
            {
                callaza_a_sErrMsg = callaza_l_e.Message;
                return false;
            }
        }

        private static string CALLAZA_m_EscapeXml(string callaza_a_sText)
        {
            // Null becomes empty and surrounding spaces are removed, then the five XML special
            // characters are replaced with entities.
            return System.Security.SecurityElement.Escape((callaza_a_sText ?? "").Trim());
        }
    }
}
