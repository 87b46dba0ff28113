/*
 * Defines the form's nested data types for imported lines: option records that can be looked up by
 * item name or by position, and one line's raw values with debit and credit account kinds.
 */
using System.Windows.Forms;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_SAPFORM:CALLAZA.Base.Form.CALLAZA_Form
    {
        // Account kind of an imported line: not set yet, general-ledger account, business partner.
        private enum CALLAZA_e_IMPDAccountType { NS, HK, BP }

        private partial class CALLAZA_IMPDItems
        {
            /// <summary>
            /// A missing key makes the Hashtable indexer return null, and the cast passes that
            /// through, so both GetOptions overloads return null instead of throwing.
            /// </summary>
            public System.Collections.Hashtable OptionsItem, OptionsPosition;

            public CALLAZA_IMPDOptions GetOptions(string callaza_a_sItem)
            {
                return (CALLAZA.BANKA.CALLAZA_SAPFORM.CALLAZA_IMPDOptions) OptionsItem[callaza_a_sItem];
            }

            public CALLAZA_IMPDOptions GetOptions(int callaza_a_iPosition)
            {
                return (CALLAZA.BANKA.CALLAZA_SAPFORM.CALLAZA_IMPDOptions) OptionsPosition[callaza_a_iPosition];
            }
        }
        private partial class CALLAZA_IMPDOptions
        {
            public int position;
            public string item, column, caption, datatype, verify, verify2;
            public bool mandatory;

            public CALLAZA_IMPDOptions()
            {
                datatype = "string";
                verify = "";
                verify2 = "";
            }
        }
        private partial class CALLAZA_IMPDValues
        {
            public int ItemCount;
            public string Date, AccountDB, AccountCR, Debit, Credit, ProfitCode, Project, LineMemo;
            /// <summary>
            /// Left unset, both are NS, the enum's first member.
            /// </summary>
            public CALLAZA_e_IMPDAccountType AccountTypeDB, AccountTypeCR;

            public CALLAZA_IMPDValues()
            {
                // Eight equals the number of string fields declared above.
                ItemCount = 8;
            }
        }
    }
}
