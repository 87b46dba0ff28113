using System.Data.SqlClient;//použije sa len v classe CALLAZA_Bussiness

using System.Windows.Forms;

using SAPbouiCOM;
using SAPbobsCOM;

using CALLAZA.Base.AddOn;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.Xml;
using CALLAZA.Base.XMLFactory;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Business layer for this add-on. It adds nothing to the base class, which supplies the shared
    /// data access, procedure calls and SQL loading used by the forms.
    /// </summary>
    public class CALLAZA_Bussiness:CALLAZA_BussinessBase
    {
        #region Constructors
        /// <summary>
        /// Konštruktor clasy CALLAZA_Bussiness (nastavy objekt kompanie)
        /// </summary>
        /// <param name="callaza_a_clsAddOn">object pridavku </param>
        public CALLAZA_Bussiness(CALLAZA_AddOn callaza_a_clsAddOn): base ((CALLAZA_AddOn)callaza_a_clsAddOn){ }

        #endregion

        #region Public Attributes


        #endregion

        #region Private Methods


        #endregion

        #region Properties


        #endregion
    }
}
