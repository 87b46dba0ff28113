using System;

namespace CALLAZA.Base
{
    /// <summary>
    /// How an add-on prefixes its tables (CALLAZA_AddOn.CALLAZA_p_TablePrefix): Addon (2) by the
    /// add-on code, Prefix (1) by the add-on prefix.
    /// </summary>
    public static class CALLAZA_e_TablePrefix
    {
        public const int Prefix = 1;
        public const int Addon = 2;
    }
}

namespace CALLAZA.Base
{
    /// <summary>
    /// The modes of a form as numbers (those of the client's form modes): find, OK, edit, add.
    /// </summary>
    public static class CALLAZA_FormMode
    {
        public const int callaza_fm_FIND = 0;
        public const int callaza_fm_OK = 1;
        public const int callaza_fm_EDIT = 2;
        public const int callaza_fm_ADD = 3;
    }
}
