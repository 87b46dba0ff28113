using System;
using System.Windows.Forms;

namespace CALLAZA.Base.BaseForm
{
    /// <summary>
    /// A window of the add-ons outside the client (e.g. the report viewer): a plain form that
    /// stays above the client.
    /// </summary>
    public class CALLAZA_BaseForm : System.Windows.Forms.Form
    {
        public CALLAZA_BaseForm()
        {
            TopMost = true;
            StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
