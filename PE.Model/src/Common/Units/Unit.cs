/*
 * Physical units come in two enums. UnitGroup names each quantity, and Unit lists the concrete
 * units. Each block of Unit values starts at the number of its group, for example Nmm = 500
 * matching Moment = 500 and kg_m3 = 1300 matching Density = 1300. The grouping is only a numbering
 * convention here, since no member carries a reference to its group.
 */
using PE.Model.Common.Attributes;

namespace PE.Model.Common.Units
{
    public enum UnitGroup
    {
        /// <summary>
        /// These negative values are Length and Stress with the sign flipped. No Unit member lies
        /// in a negative range.
        /// </summary>
        LengthLarge = -100,
        StressSmall = -300,
        None = 0,
        Length = 100,
        Area = 200,
        Stress = 300,
        Force = 400,
        Moment = 500,
        Temperature = 600,
        Time = 700,
        Angle = 800,
        Percentage = 900,
        ForcePerLength = 1000,
        Velocity = 1100,
        MomentPerLength = 1200,
        Density = 1300
    }

    public enum Unit
    {
        None = 0,

        // unit groups
        // length
        mm = 100, 
        /// <summary>
        /// Implicit numbering continues from mm = 100, so cm = 101, m = 102, inch = 103, ft = 104
        /// and mi = 105.
        /// </summary>
        cm, 
        m, 
        inch, 
        ft, 
        mi,

        // area
        mm2 = 200, 
        cm2, 
        m2, 
        inch2, 
        ft2,

        // stress
        Nmm2 = 300, 
        /// <summary>
        /// Values count up from Nmm2 = 300, giving PSI = 301 through kgfcm2 = 306.
        /// </summary>
        PSI, 
        KSI, 
        kNm2, 
        MPa, 
        Nm2,
        kgfcm2,

        // force
        N = 400, 
        daN, 
        kN, 
        lb, 
        Kip, 
        kgf, 
        tonf,


        // moment
        Nmm = 500, 
        /// <summary>
        /// Continues from Nmm = 500, so kgfcm ends the block at 509.
        /// </summary>
        Nm, 
        daNm, 
        kNm, 
        in_lb, 
        ft_lb, 
        in_kip, 
        ft_kip,
        kgfm,
        kgfcm, 


        // temperature
        C = 600, 
        F,

        // time
        ms = 700, 
        s, 
        min, 
        h,

        // angle
        degree = 800, 
        rad,

        // percentage
        percent = 900, 
        permile,


        // N/mm
        [ObsoleteEnum]N_cm = 1001,
        N_mm = 1000, 
        [ObsoleteEnum] N_in = 1003, 
        [ObsoleteEnum] N_ft = 1004, 
        [ObsoleteEnum] N_mi = 1005,

        // daN/mm
        [ObsoleteEnum] daN_mm = 1006, 
        [ObsoleteEnum] daN_cm = 1007, 
        /// <summary>
        /// N_m sits among the daN entries, but its explicit 1002 places it between N_cm and N_in
        /// numerically.
        /// </summary>
        N_m = 1002, 
        daN_m = 1008, 
        [ObsoleteEnum] daN_in = 1009, 
        [ObsoleteEnum] daN_ft = 1010, 
        [ObsoleteEnum] daN_mi = 1011,

        // kN/mm
        [ObsoleteEnum] kN_mm = 1012, 
        [ObsoleteEnum] kN_cm = 1013, 
        kN_m = 1014, 
        [ObsoleteEnum] kN_in = 1015, 
        [ObsoleteEnum] kN_ft = 1016, 
        [ObsoleteEnum] kN_mi = 1017,

        // lb or kip
        [ObsoleteEnum] lb_mm = 1018,
        [ObsoleteEnum] lb_cm = 1019,
        [ObsoleteEnum] lb_m = 1020,
        lb_in = 1021,
        lb_ft = 1022,
        [ObsoleteEnum] lb_mi = 1023,

        [ObsoleteEnum] Kip_mm = 1024,
        [ObsoleteEnum] Kip_cm = 1025,
        [ObsoleteEnum] Kip_m = 1026,
        Kip_in = 1027,
        Kip_ft = 1028,
        [ObsoleteEnum] Kip_mi = 1029,
        
        // kgf/mm
        [ObsoleteEnum] kgf_mm = 1030,
        kgf_cm = 1031, 
        kgf_m = 1032, 
        [ObsoleteEnum] kgf_in = 1033, 
        [ObsoleteEnum] kgf_ft = 1034, 
        [ObsoleteEnum] kgf_mi = 1035,

        // tonf
        [ObsoleteEnum]tonf_mm = 1036,
        [ObsoleteEnum]tonf_cm = 1037,
        [ObsoleteEnum]tonf_m = 1038,
        
        /// <summary>
        /// The only Velocity member; it takes the group's base value 1100.
        /// </summary>
        m_s = 1100, 
        
        /// <summary>
        /// MomentPerLength values run explicitly from 1200 to 1211 with no gaps.
        /// </summary>
        Nmm_mm = 1200, 
        kNm_m = 1201, 
        daNm_m = 1202, 
        Nm_m = 1203, 
        kgfm_m = 1204, 
        kgfcm_cm = 1205, 
        in_lb_in = 1206, 
        ft_lb_in = 1207, 
        ft_lb_ft = 1208, 
        ft_kip_ft = 1209, 
        in_kip_in = 1210, 
        ft_kip_in = 1211, 

        kg_m3 = 1300, 
        /// <summary>
        /// The trailing comma after the last member is allowed by C# and adds no value.
        /// </summary>
        lb_ft3 = 1301, 
    }
}
