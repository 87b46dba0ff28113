/*
 * Holds two process-wide strings, both empty until some code assigns them.
 */
namespace CALLAZA.LEGVYKAZY
{
    public class CALLAZA_GlobalVars
    {
        public CALLAZA_GlobalVars()
        {
        }

        public static string callaza_glo_FDHLPDescription = "";
        public static string callaza_glo_FDHLPHelp = "";
    }
}
