using System;

namespace CALLAZA.Base.Matrix
{
    /// <summary>
    /// The matrix object the forms get for each matrix item of their form file.
    /// </summary>
    public class CALLAZA_clsSboMatrix : CALLAZA.Base.Form.CALLAZA_Matrix
    {
        public CALLAZA_clsSboMatrix(CALLAZA.Base.Form.CALLAZA_Form callaza_a_clsForm, SAPbouiCOM.Item callaza_a_sboItem)
            : base(callaza_a_clsForm, callaza_a_sboItem)
        {
        }
    }
}
