/*
 * Computes an HMAC-SHA256 digest of a text and returns it as upper-case hexadecimal, using the key
 * and encoding fixed by the constructor for every call.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace CALLAZA.Base.Hash
{
    /// <summary>
    /// Keyed hash of a text (HMAC-SHA256), written as upper-case hex. Licence keys are checked
    /// with it.
    /// </summary>
    public class CALLAZA_Hashing
    {
        private byte[] callaza_i_baKey;
        private Encoding callaza_i_clsEncoding;

        public CALLAZA_Hashing(byte[] callaza_a_baKey, Encoding callaza_a_clsEncoding)
        {
            callaza_i_baKey = callaza_a_baKey;
            callaza_i_clsEncoding = callaza_a_clsEncoding;
        }

        public string CALLAZA_m_ComputeHash(string callaza_a_sText)
        {
            using (HMACSHA256 callaza_l_clsHmac = new HMACSHA256(callaza_i_baKey))
            {
                // A null text is hashed as an empty one, so null and "" give the same digest.
                byte[] callaza_l_baHash = callaza_l_clsHmac.ComputeHash(callaza_i_clsEncoding.GetBytes(callaza_a_sText ?? ""));
                StringBuilder callaza_l_sb = new StringBuilder();
                foreach (byte callaza_l_b in callaza_l_baHash)
                {
                    // "X2" writes each byte as two upper-case hex digits (byte 10 becomes "0A"),
                    // so the 32-byte digest always gives 64 characters.
                    callaza_l_sb.Append(callaza_l_b.ToString("X2"));
                }
                return callaza_l_sb.ToString();
            }
        }
    }
}
