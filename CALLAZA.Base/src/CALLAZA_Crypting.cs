using System;
using System.IO;

namespace CALLAZA.Base
{
    /// <summary>
    /// The add-ons' encryption of their resources, menu files and stored passwords. No key ships
    /// with this program, so nothing is decrypted or encrypted: every call fails as it does when
    /// the key is missing, and a job that needs such a value stops with that error.
    /// </summary>
    public class CALLAZA_Crypting
    {
        public const string CALLAZA_c_NoKey = "The encryption key is not available; encrypted data can not be read or written.";

        public string CALLAZA_m_DecryptDataG(string callaza_a_sKeyName, Stream callaza_a_stmData)
        {
            throw new InvalidOperationException(CALLAZA_c_NoKey);
        }

        public string CALLAZA_m_DecryptDataG(string callaza_a_sKeyName, string callaza_a_sData)
        {
            throw new InvalidOperationException(CALLAZA_c_NoKey);
        }

        public string CALLAZA_m_EncryptDataG(string callaza_a_sKeyName, string callaza_a_sData)
        {
            throw new InvalidOperationException(CALLAZA_c_NoKey);
        }
    }
}
