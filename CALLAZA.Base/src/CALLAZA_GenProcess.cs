namespace CALLAZA.Base
{
    /// <summary>
    /// What the generating steps of an upgrade share (database objects, code lists, combo values
    /// of user fields): the stop flag the upgrade form sets and the result texts of the upgrade log.
    /// </summary>
    public abstract class CALLAZA_GenProcess
    {
        protected CALLAZA_GenProcess()
        {
            CALLAZA_p_ProcessMessageWidth = 50;
            CALLAZA_p_GenOK = "OK";
            CALLAZA_p_GenChyba = "ERROR";
            CALLAZA_p_GenStorno = "CANCELLED";
        }

        public bool CALLAZA_p_Storno { get; set; }
        public int CALLAZA_p_ProcessMessageWidth { get; set; }
        public string CALLAZA_p_GenOK { get; set; }
        public string CALLAZA_p_GenChyba { get; set; }
        public string CALLAZA_p_GenStorno { get; set; }
    }
}
