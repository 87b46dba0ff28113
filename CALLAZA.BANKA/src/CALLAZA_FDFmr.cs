/*
 * Declares shared types: the column positions of a menu definition, the menu creation types, a
 * data struct and small enums used by other code.
 */
namespace CALLAZA.BANKA
{
    internal enum CALLAZA_e_MenuStruct
    {
        level,
        type,
        item,
        txt,
        info,
        img,
        beforeitem,
        modul,
        submodul,
        demo,
        /// <summary>
        /// Kept last, its value equals the number of columns before it (10), so new columns go
        /// above it.
        /// </summary>
        length
    }

    /// <summary>
    /// Each value is its character's code, so (int)Normal is 78.
    /// </summary>
    internal enum CALLAZA_e_MenuInfo
    {
        // Create menu type
        Normal = 'N',
        Licence = 'L',
        Extended = 'E',
        LicenceExtended = 'X',
        Upgrade = 'U'
    }

    public struct CALLAZA_s_FHIV
    {
        public string OdberCC;
        public string BaseType;
        public string Typ;
        public string BaseRef;
        public string BaseEntr;
        public decimal Celkom;
        public string Mena;
        public string TransId;
        public string Date;
    }
    
    public enum ZaokruhlitAko
    {
        Normal,
        Hore,
        Dole
    }

    public enum ZaokruhlitNa
    {
        Standard,
        Desiatniky,
        Patdesiatniky,
        Cele,
        Patcenty
    }

    public enum PokladnaPohyb
    {
        P, //prijatie
        V //vydaj
    }
}
