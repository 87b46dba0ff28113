using System;
using System.IO;
using System.Reflection;

using CALLAZA.Base.MainAddOn;

namespace CALLAZA.Start
{
    /// <summary>
    /// The program a user runs: it attaches the client and the company database, starts the main
    /// add-on (QUAMEZO) and then each segment (BANKA, LEGVYKAZY), and runs the client until it is
    /// closed ("quit" or the end of the input). The parts are loaded from the start folder, their
    /// resource folders are &lt;start folder&gt;/&lt;part folder&gt;/Forms, SqlSource, Messages ...
    /// Settings: CALLAZA_APPLICATION_MODE (RELEASE, DEBUG or DEBUGDF; default RELEASE) and the
    /// database settings of the data API (CALLAZA_DB_SERVER, CALLAZA_DB_NAME ...).
    /// </summary>
    public static class Program
    {
        // code;name;namespace;folder;prefix[;prefix of its own tables] of the main add-on and, in CALLAZA_p_SegmentsInfo, of the segments
        private const string callaza_c_sMain = "AB;QUAMEZO;CALLAZA.QUAMEZO;CALLAZA.QUAMEZO;AB";
        private static readonly string[] callaza_s_asSegments = { "KB;BANKA;CALLAZA.BANKA;CALLAZA.BANKA;B;WELRILIO_", "LV;LEGVYKAZY;CALLAZA.LEGVYKAZY;CALLAZA.LEGVYKAZY;V" };

        [STAThread]
        public static int Main(string[] args)
        {
            string callaza_l_sStartUp = AppDomain.CurrentDomain.BaseDirectory;

            CALLAZA_MainAddOn callaza_l_clsMainAddOn = new CALLAZA_MainAddOn();
            callaza_l_clsMainAddOn.CALLAZA_p_ApplicationMode = Environment.GetEnvironmentVariable("CALLAZA_APPLICATION_MODE") ?? "RELEASE";
            callaza_l_clsMainAddOn.CALLAZA_p_AddOnStartUpPath = callaza_l_sStartUp;

            SAPbouiCOM.Application callaza_l_sboApplication = new SAPbouiCOM.Application();
            SAPbobsCOM.Company callaza_l_sboCompany = new SAPbobsCOM.Company();
            if (callaza_l_sboCompany.Connect() != 0)
            {
                Console.WriteLine("The company database can not be opened: " + callaza_l_sboCompany.GetLastErrorDescription());
                return 1;
            }
            callaza_l_sboApplication.Company.SetDICompany(callaza_l_sboCompany);
            callaza_l_clsMainAddOn.CALLAZA_p_SboApplication = callaza_l_sboApplication;
            // the answers at the head of the input go to the message boxes shown while the add-ons start
            SAPbouiCOM.Host.TakeAnswers(callaza_l_sboApplication, Console.In);

            if (!CALLAZA_m_StartAddOns(callaza_l_clsMainAddOn, callaza_l_sStartUp))
            {
                callaza_l_sboCompany.Disconnect();
                return 2;
            }

            SAPbouiCOM.Host.Run(callaza_l_sboApplication, Console.In, Console.Out);
            callaza_l_sboCompany.Disconnect();
            return 0;
        }

        /// <summary>
        /// Starts the main add-on and, when its checks passed (action CONTINUE), each segment; the
        /// segments are listed in CALLAZA_p_SegmentsInfo and their add-ons in CALLAZA_p_Segments.
        /// False when the main add-on did not start.
        /// </summary>
        public static bool CALLAZA_m_StartAddOns(CALLAZA_MainAddOn callaza_a_clsMainAddOn, string callaza_a_sStartUp)
        {
            if (callaza_a_clsMainAddOn.CALLAZA_p_SegmentsInfo.Count == 0)
            {
                for (int callaza_l_i = 0; callaza_l_i < callaza_s_asSegments.Length; callaza_l_i++)
                {
                    callaza_a_clsMainAddOn.CALLAZA_p_SegmentsInfo.Add((callaza_l_i + 1).ToString(), callaza_s_asSegments[callaza_l_i]);
                }
            }
            if (CALLAZA_m_StartAddOn(callaza_a_clsMainAddOn, callaza_c_sMain, callaza_a_sStartUp) == null || callaza_a_clsMainAddOn.CALLAZA_p_Action != "CONTINUE")
            {
                Console.WriteLine("The main add-on did not start (" + callaza_a_clsMainAddOn.CALLAZA_p_Action + ").");
                return false;
            }
            foreach (string callaza_l_sSegment in callaza_s_asSegments)
            {
                CALLAZA_m_StartAddOn(callaza_a_clsMainAddOn, callaza_l_sSegment, callaza_a_sStartUp);
            }
            return true;
        }

        /// <summary>
        /// Makes an add-on: the class &lt;namespace&gt;.CALLAZA_AddOn of the assembly &lt;namespace&gt;.dll
        /// in the start folder, with the constructor all add-ons share. Null when it can not start.
        /// </summary>
        private static object CALLAZA_m_StartAddOn(CALLAZA_MainAddOn callaza_a_clsMainAddOn, string callaza_a_sAddOn, string callaza_a_sStartUp)
        {
            string[] callaza_l_as = callaza_a_sAddOn.Split(';');
            string callaza_l_sCode = callaza_l_as[0], callaza_l_sName = callaza_l_as[1], callaza_l_sNamespace = callaza_l_as[2], callaza_l_sFolder = callaza_l_as[3] + "/", callaza_l_sPrefix = callaza_l_as[4];
            try
            {
                string callaza_l_sAssembly = Path.Combine(callaza_a_sStartUp, callaza_l_sNamespace + ".dll");
                if (!File.Exists(callaza_l_sAssembly))
                {
                    throw new FileNotFoundException("the assembly " + callaza_l_sAssembly + " is not there (the part did not build)");
                }
                Assembly callaza_l_asm = Assembly.LoadFrom(callaza_l_sAssembly);
                Type callaza_l_type = callaza_l_asm.GetType(callaza_l_sNamespace + ".CALLAZA_AddOn", true);
                object callaza_l_oAddOn = Activator.CreateInstance(callaza_l_type, new object[] {
                    callaza_c_sMain.Split(';')[0], callaza_a_clsMainAddOn, callaza_l_sName, callaza_l_sPrefix, "", callaza_a_sStartUp,
                    callaza_l_sFolder + "Forms", callaza_l_sFolder + "Menu", callaza_l_sFolder + "CodeList", callaza_l_sFolder + "Help",
                    callaza_l_sFolder + "Messages", callaza_l_sFolder + "Reports", callaza_l_sFolder + "Rpt", callaza_l_sFolder + "Schema",
                    callaza_l_sFolder + "SqlSource", callaza_l_sFolder + "Images", callaza_l_sFolder + "Templates", callaza_l_as.Length > 5 ? callaza_l_as[5] : "", callaza_l_sCode, CALLAZA.Base.CALLAZA_e_TablePrefix.Prefix });
                CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_l_clsAddOn = (CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_l_oAddOn;
                Console.WriteLine("Add-on " + callaza_l_sName + " started: database objects " + (callaza_l_clsAddOn.CALLAZA_p_AddOnAllOK ? "up to date" : "need the upgrade")
                    + ", " + (callaza_l_clsAddOn.CALLAZA_p_AddOnActive ? "active" : "not active") + ", licence " + (callaza_l_clsAddOn.CALLAZA_p_LicenceValid ? "valid" : "not valid (demo)") + ".");
                return callaza_l_oAddOn;
            }
            catch (Exception callaza_l_e)
            {
                Exception callaza_l_eInner = callaza_l_e is TargetInvocationException && callaza_l_e.InnerException != null ? callaza_l_e.InnerException : callaza_l_e;
                Console.WriteLine("Add-on " + callaza_l_sName + " did not start: " + callaza_l_eInner.Message);
                callaza_a_clsMainAddOn.CALLAZA_p_Segments.Remove(callaza_l_sCode);
                return null;
            }
        }
    }
}
