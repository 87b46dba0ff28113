/*
 * Holds two process-wide text values in static fields, both starting as empty strings.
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
