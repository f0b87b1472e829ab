/*
 * Plain records for the portfolio data of the technical database: countries, fastener families,
 * fasteners, inserts and mortars, plus link rows that join them by ID. Most constructors set
 * numbers to 0 and strings to empty, so a new record never holds null text in those fields. Mortar
 * and MortarPackSize set nothing, which leaves their strings null.
 */
namespace AstorBase.Model.TechnicalDatabase
{
    public class Country
    {
        public Country()
        {
            ID = 0;
            Region = string.Empty;
        }
        public int ID { get; set; }
        public string Region { get; set; }
    }
    /// <summary>
    /// Link row pairing a region with a fastener family.
    /// </summary>
    public class FamilyRegion
    {
        public FamilyRegion()
        {
            RegionID = 0;
            FamilyID = 0;
        }
        public int RegionID { get; set; }
        public int FamilyID { get; set; }
    }
    public class Fastener
    {
        public Fastener()
        {
            Id = 0;
            FastenerSize = 0;
        }
        public int Id { get; set; }
        /// <summary>
        /// Refers to FastenerFamily.ID and is left at its default of 0 by the constructor.
        /// </summary>
        public int FamilyID { get; set; }
        public double FastenerSize { get; set; }
    }
    public class FastenerFamily
    {
        public FastenerFamily()
        {
            ID = 0;
            FamilyName = string.Empty;
            Material = string.Empty;
        }
        public int ID { get; set; }
        public string FamilyName { get; set; }
        public string Material { get; set; }
    }
    /// <summary>
    /// Link row pairing a fastener family with a mortar.
    /// </summary>
    public class FastenerFamilyMortar
    {
        public FastenerFamilyMortar()
        {
        }
        public int FastenerFamilyID { get; set; }
        public int MortarID { get; set; }
    }
    /// <summary>
    /// Link row pairing a fastener with an insert, carrying one number for that pair.
    /// </summary>
    public class FastenerInsert
    {
        public FastenerInsert()
        {
            FastenerID = 0;
            InsertID = 0;
            T_fix_max_plus_h_nom = 0.0;
        }
        public int FastenerID { get; set; }
        public int InsertID { get; set; }
        public double T_fix_max_plus_h_nom { get; set; }
    }
    public class Insert
    {
        public Insert()
        {
            InsertLength = 0;
            ArticleNumber = string.Empty;
            InsertName = string.Empty;
            ID = 0;
        }
        public int ID { get; set; }
        public string ArticleNumber { get; set; }
        public string InsertName { get; set; }
        /// <summary>
        /// A whole number, unlike the double FastenerSize.
        /// </summary>
        public int InsertLength { get; set; }
    }
    public class Mortar
    {
        public Mortar()
        {
        }
        public int ID { get; set; }
        public string MortarName { get; set; }
    }
    /// <summary>
    /// Ties an article number to a mortar by MortarID.
    /// </summary>
    public class MortarPackSize
    {
        public MortarPackSize()
        {

        }
        public string ArticleNumber { get; set; }
        public int MortarID { get; set; }
    }
}
