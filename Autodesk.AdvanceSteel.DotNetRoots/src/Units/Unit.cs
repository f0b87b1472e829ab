using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Globalization;
using System.Threading;
//
using Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;

namespace Autodesk.AdvanceSteel.DotNetRoots.Units
{
	/// <summary>
	/// Holds one unit's keys, precision divisor, factor and power, and turns values into display
	/// text and back. Stored values are divided by Factor to display and multiplied by Factor when
	/// parsed.
	/// </summary>
	public class Unit
	{
		/// <summary>Unit basis is meter</summary>
		public enum eBasisUnit
		{
			/// <summary>Unit basis is meter</summary>
			kMeter              = 5,
			/// <summary>Unit basis is inch</summary>
			kInch               = 20,
			/// <summary>Unit basis is gram</summary>
			kGram               = 1009,
			/// <summary>Unit basis is ounce</summary>
			kOunce              = 1010,
			/// <summary>Unit basis is cicrle</summary>
			kCircle             = 2000,
			/// <summary>Unit basis is square meter</summary>
			kSquareMeter        = 3005,
			/// <summary>Unit basis is square inch</summary>
			kSquareInch         = 3020,
			/// <summary>Unit basis is kilo newton</summary>
			kKiloNewton         = 3101,
			/// <summary>Unit basis is kip</summary>
			kKip                = 3102,
			/// <summary>Unit basis is kilo newton meter</summary>
			kKiloNewtonMeter    = 3201,
			/// <summary>Unit basis is kip foot</summary>
			kKipFoot            = 3202,
			/// <summary>Unit basis is newton mm</summary>
			kNewtonMm           = 3300,
			/// <summary>Unit basis is KSI</summary>
			kKSI                = 3101,  // The same as kKiloNewton = 3101
			/// <summary>Unit basis is gram per meter</summary>
			kGramPerMeter       = 4000,          
			/// <summary>Unit basis is ounce per foot</summary>
			kOuncePerFoot       = 4002, 
			/// <summary>Unit basis is millimeter square unit per meter</summary>
			kSquareMilimeterPerMeter = 4100,
			/// <summary>Unit basis is inch square unit per foot</summary>
			kSquareInchPerFoot       = 4103,
			/// <summary>Unit basis is meter cube unit</summary>
			kMeterCube          = 5003,
			/// <summary>Unit basis is inch cube unit</summary>
			kInchCube           = 5004,
			/// <summary>Unit basis is quarter meter unit</summary>
			kQuarterMeter       = 5103, 
			/// <summary>Unit basis is quarter inch unit</summary>
			kQuarterInch        = 5104,
			/// <summary>Unit basis is kg meter cube unit</summary>
			kKilogramPerCubicMeter = 7001,
		}
		/// <summary>Unit representation</summary>
		public enum eSystemRepresentation
		{
			/// <summary>Default representation</summary>
			kDefault     = 0,
			/// <summary>Distance AEC (feets and comma inches)</summary>
			kArchitectural = 1,
			/// <summary>Distance Engineering (feets and points for inches)</summary>
			kEngineering   = 2,
			/// <summary>Distance Decimal (an integer plus segmal system)</summary>
			kDecimal       = 3,
			/// <summary>Distance Fractional (an integer plus clasmatical system)</summary>
			kFractional    = 4,
			/// <summary>Distance Decimal only Inch</summary>
			kDecimalInch   = 5,
			/// <summary>Weight in gram</summary>
			kGram        = 1009,
			/// <summary>Weight in pounds and Ounce</summary>
			kLbsOunces   = 1010,
			/// <summary>Weight in pounds decimal</summary>
			kPoundsDecimal = 1011,
			/// <summary>Angle in radian</summary>
			kRadianDimension = 2005,
			/// <summary>Angle in sexagesimal</summary>
			kDecimalDegrees  = 2006,
			/// <summary>Angle in centesimal</summary>
			kNewDegrees      = 2007,
			/// <summary>Angle in sexagesimal with sexagesimal fractions</summary>
			kDegreeMinSec    = 2008,
			/// <summary>Area AEC (square feet and comma square inches)</summary>
			kSquareArchitectural = 3001,
			/// <summary>Area Engineering (square feet and points for square inches)</summary>
			kSquareEngineering   = 3002,
			/// <summary>Area decimal (an integer plus segmal system)</summary>
			kSquareDecimal       = 3003,
			/// <summary>Area fractional (an integer plus clasmatical system)</summary>
			kSquareFractional    = 3004,
			/// <summary>Area decimal only square inch</summary>
			kSquareDecimalInch   = 3005,
			/// <summary>Volume AEC (cubic feet and comma cubic inches)</summary>
			kCubeArchitectural = 4001,
			/// <summary>Volume Engineering (cubic feet and points for cubic inches)</summary>				
			kCubeEngineering   = 4002,
			/// <summary>Volume decimal (an integer plus segmal system)</summary>
			kCubeDecimal       = 4003,
			/// <summary>Volume fractional (an integer plus clasmatical system)</summary>
			kCubeFractional    = 4004,
			/// <summary>Volume decimal only cubic inch</summary>
			kCubeDecimalInch   = 4005,
			/// <summary>Weight per unit distance AEC (quarters foot and comma quarters inch)</summary>
			kQuarterArchitectural = 5001,
			/// <summary>Weight per unit distance Engineering (quarters foot and points for quarters inch)</summary>				
			kQuarterEngineering   = 5002,
			/// <summary>Weight per unit distance decimal (an integer plus segmal system)</summary>				
			kQuarterDecimal       = 5003,
			/// <summary>Weight per unit distance fractional (an integer plus clasmatical system)</summary>				
			kQuarterFractal       = 5004,
			/// <summary>Weight per unit distance decimal inch (an integer plus segmal system)</summary>				
			kQuarterDecimalInch   = 5005,
			/// <summary>Decimal represent by clasmatical system</summary>
			kFractionalInch      = 5006,
			/// <summary>Pressure in Ksi units</summary>
			kKsi                 = 6001,
			/// <summary>Pressure in pascal units</summary>				
			kNewtonPerSquareMeter= 6002,
			/// <summary>
			/// Shares the value 7001 with eBasisUnit.kKilogramPerCubicMeter and
			/// eSystemUnits.kKilogramPerCubicMeter, so casts between these enums keep their
			/// meaning.
			/// </summary>
			kKilogramPerMeterCube = 7001,
		}

		/// <summary>Representation system units</summary>
		public enum eSystemUnits
		{
			/// <summary>Distance in feet</summary>
			kFoot       = 1,
			/// <summary>Distance in mile</summary>
			kMile       = 2,
			/// <summary>Distance in millimeter</summary>
			kMillimeter = 3,
			/// <summary>Distance in centimeter</summary>
			kCentimeter = 4,
			/// <summary>Distance in meter</summary>
			kMeter      = 5,
			/// <summary>Distance in kilometer</summary>
			kKilometer  = 6,
			/// <summary>Distance in microinch</summary>
			kMicroinch  = 7,
			/// <summary>Distance in mil</summary>
			kMil        = 8,
			/// <summary>Distance in yard</summary>
			kYard       = 9,
			/// <summary>Distance in angstrom</summary>
			kAngstrom       = 10,
			/// <summary>Distance in nanometer</summary>
			kNanometer      = 11,
			/// <summary>Distance in micron</summary>
			kMicron     = 12,
			/// <summary>Distance in decimeter</summary>
			kDecimeter  = 13,
			/// <summary>Distance in dekameter</summary>
			kDekameter  = 14,
			/// <summary>Distance in hectometer</summary>
			kHectometer = 15,
			/// <summary>Distance in gigameter</summary>
			kGigameter  = 16,
			/// <summary>Distance in astronomical unit</summary>
			kAstronomicalUnit = 17,
			/// <summary>Distance in light year</summary>
			kLightYear  = 18,
			/// <summary>Distance in parsec</summary>
			kParsec     = 19,
			/// <summary>Distance in inch</summary>
            kInch       = 20,
			/// <summary>Weight in kilo </summary>
			kKg         = 1002,
			/// <summary>Weight in tonne</summary>
			kMetricTon  = 1003,
			/// <summary>Weight in pound</summary>
			kPound      = 1005,
			/// <summary>Weight in U.S. ton</summary>
			kTon        = 1006,
			/// <summary>Weight in stone</summary>
			kStone      = 1007,
			/// <summary>Weight in gram</summary>
			kGram       = 1009,
			/// <summary>Weight in ounce</summary>
			kOunce      = 1010,
			/// <summary>Weight in pound decimal feet</summary>
			kPoundDecimal = 1011,
			/// <summary>Angle in radians</summary>
			kRadian     = 2005,
			/// <summary>Angle in sessagesimal degrees</summary>
			kDegree     = 2006,
			/// <summary>Angle in centesimal degrees</summary>
			kGon        = 2007,
			/// <summary>Angle in sessagesimal degrees, minute and secund</summary>
			kDegreeMinSec = 2008,
			/// <summary>Area in square foot</summary>
			kSquareFoot = 3001,
			/// <summary>Area in square mile</summary>
			kSquareMile = 3002,
			/// <summary>Area in square millimeter</summary>
			kSquareMillimeter= 3003,
			/// <summary>Area in square centimeter</summary>
			kSquareCentimeter= 3004,
			/// <summary>Area in square meter</summary>
			kSquareMeter= 3005,
			/// <summary>Area in square kilometer</summary>
			kSquareKilometer= 3006,
			/// <summary>Area in square microinch</summary>
			kSquareMicroinch= 3007,
			/// <summary>Area in square mil</summary>
			kSquareMil = 3008,
			/// <summary>Area in square yard</summary>
			kSquareYard= 3009,
			/// <summary>Area in square angstrom</summary>
			kSquareAngstrom= 3010,
			/// <summary>Area in square nanometer</summary>
			kSquareNanometer= 3011,
			/// <summary>Area in square micron</summary>
			kSquareMicron= 3012,
			/// <summary>Area in square decimeter</summary>
			kSquareDecimeter= 3013,
			/// <summary>Area in square decameter</summary>
			kSquareDecameter= 3014,
			/// <summary>Area in square hectometer</summary>
			kSquareHectometer= 3015,
			/// <summary>Area in square gigameter</summary>
			kSquareGigameter= 3016,
			/// <summary>Area in square astronomical unit</summary>
			kSquareAstronomicalUnit = 3017,
			/// <summary>Area in square light year</summary>
			kSquareLightYear= 3018,
			/// <summary>Area in square parsec</summary>
			kSquareParsec= 3019,
			/// <summary>Area in square inch</summary>
			kSquareInch = 3020,
			/// <summary>Force in newton</summary>
			kNewton = 3100,
			/// <summary>Force in kilonewton</summary>
			kKiloNewton = 3101,
			/// <summary>Force in kip</summary>
			kKip = 3102,
			/// <summary>Force in dekanewton</summary>
			kdaNewton = 3103,
			/// <summary>Force in kilogram force</summary>
			kKilogramForce = 3104,
			/// <summary>Force in metric ton force</summary>
			kTonForce = 3105,
			/// <summary>Force in meganewton</summary>
			kMegaNewton = 3106,
			/// <summary>Moment in newton milimeter</summary>
			kNewtonMillimeter = 3200,
			/// <summary>Moment in kilonewton meter</summary>
			kKiloNewtonMeter = 3201,
			/// <summary>Moment in kip foot</summary>
			kKipFt = 3202,
			/// <summary>Moment in dekanewton meter</summary>
			kDaNewtonMeter = 3203,
			/// <summary>Moment in kilogram force meter</summary>
			kKilogramforceMeter = 3204,
			/// <summary>Moment in ton force meter</summary>
			kTonforceMeter = 3205,
			/// <summary>Moment in newton meter</summary>
			kNewtonMeter = 3206,
			/// <summary>Moment in meganewton meter</summary>
			kMegaNewtonMeter = 3207,
			/// <summary>Stress in newton/mm2</summary>
			kNewtonMm = 3300,
			/// <summary>Stress in Kips</summary>
			kKips = 3301,
			/// <summary>Stress in tons/m2</summary>
			kTonPerSquareMeter = 3302,
			/// <summary>Stress in kg/m2</summary>
			kKilogramPerSquareMeter = 3303,
			/// <summary>Stress in kg/mm2</summary>
			kKilogramPerSquareMillimeter = 3304,
			/// <summary>Stress in kg/cm2</summary>
			kKilogramPerSquareCentimeter = 3305,
			/// <summary>Stress in bar</summary>
			kBar = 3306,
			/// <summary>Stress in dekanewton/m2</summary>
			kdaNewtonPerSquareMeter = 3307,
			/// <summary>Stress in dekanewton/cm2</summary>
			kdaNewtonPerSquareCentimeter = 3308,
			/// <summary>Stress in dekanewton/mm2</summary>
			kdaNewtonPerSquareMilimeter = 3309,
			/// <summary>Stress in pascal</summary>
			kPascal = 3310,
			/// <summary>Stress in kilonewton/m2</summary>
			kkilNewtonPerSquareMeter = 3311,
			/// <summary>Stress in megapascal</summary>
			kmegaPascal = 3312,
			/// <summary>Weight per unit distance in g/m</summary>
			kGramPerMeter = 4000,
			/// <summary>Weight per unit distance in kg/m</summary>
			kKgPerMeter = 4001,
			/// <summary>Weight per unit distance in oz/ft</summary>
			kOuncePerFoot = 4002,
			/// <summary>Weight per unit distance in lbs/ft</summary>
			kPoundPerFoot = 4003,
			/// <summary>Area per unit distance in mm2/m, another me is raw inadequate (lost of symbol)</summary>
			kSquareMilimeterPerMeter = 4100,
			/// <summary>Area per unit distance in cm2/m</summary>
			kSquareCentimeterPerMeter = 4101,
			/// <summary>Area per unit distance in m2/m</summary>
			kSquareMeterPerMeter = 4102,
			/// <summary>Area per unit distance in inch2/foot</summary>
			kSquareInchPerFoot = 4103,
			/// <summary>Area per unit distance in foot2/foot</summary>
			kSquareFootPerFoot = 4104,
			/// <summary>Volume in mm3</summary>
			kMillimeterCube = 5001,
			/// <summary>Volume in cm3</summary>
			kCentimeterCube= 5002,
			/// <summary>Volume in m3</summary>
			kMeterCube= 5003,
			/// <summary>Volume in inch3</summary>
			kInchCube= 5004,
			/// <summary>Weight per unit volume in g/mm3</summary>
			kQuarterMillimeter= 5101,
			/// <summary>Weight per unit volume in g/cm3</summary>
			kQuarterCentimeter = 5102,
			/// <summary>Weight per unit volume in g/m3</summary>
			kQuarterMeter = 5103,
			/// <summary>Weight per unit volume in oz/inch3</summary>
			kQuarterInch = 5104,
			/// <summary>Weight per unit volume in kg/m3</summary>
			kKilogramPerCubicMeter = 7001,
			/// <summary>Weight per unit volume in oz/inch3</summary>
			kOuncePerCubicInch = 7002,
			/// <summary>Weight per unit volume in lb/inch3</summary>
			kPoundPerCubicInch = 7003,

			/// <summary>Volume in ft3</summary>
			kCubicFoot = 8001,
			/// <summary>Volume in mile3</summary>
			kCubicMile = 8002,
			/// <summary>Volume in mm3</summary>
			kCubicMillimeter = 8003,
			/// <summary>Volume in cm3</summary>
			kCubicCentimeter= 8004,
			/// <summary>Volume in m3</summary>
			kCubicMeter= 8005,
			/// <summary>Volume in km3</summary>
			kCubicKilometer= 8006,
			/// <summary>Volume in microinch3</summary>
			kCubicMicroinch= 8007,
			/// <summary>Volume in mil3</summary>
			kCubicMil = 8008,
			/// <summary>Volume in yard3</summary>
			kCubicYard= 8009,
			/// <summary>Volume in angstrom3</summary>
			kCubicAngstrom= 8010,
			/// <summary>Volume in nanometer3</summary>
			kCubicNanometer= 8011,
			/// <summary>Volume in micron3</summary>
			kCubicMicron= 8012,
			/// <summary>Volume in decimeter3</summary>
			kCubicDecimeter= 8013,
			/// <summary>Volume in decamter3</summary>
			kCubicDecamter= 8014,
			/// <summary>Volume in hectometer3</summary>
			kCubicHectometer= 8015,
			/// <summary>Volume in inch3</summary>
			kCubicInch= 8016,
		}

		/// <summary>
		/// Unit type
		/// </summary>
		public enum eUnitType
		{
			/// <summary>Distance unit</summary>
			kDistance = 0,
			/// <summary>Angle unit</summary>
			kAngle,
			/// <summary>Weight unit</summary>
			kWeight,
			/// <summary>Distance unit for GUI</summary>
			kDistanceGUI,
			/// <summary>Surface unit</summary>
			kArea,
			/// <summary>Volume unit</summary>
			kVolume,
			/// <summary>Force unit</summary>
			kForce,
			/// <summary>Moment unit</summary>
			kMoment,
			/// <summary>Weight per unit of distance</summary>
			kWeightPerDistance,
			/// <summary>Surface per unit of distance</summary>
			kAreaPerDistance,
			/// <summary>Stress unit</summary>
			kStress,
			/// <summary>Section modulus unit</summary>
			kSectionModulus,
			/// <summary>Unit of moment of inertia</summary>
			kMomentInertia,
			/// <summary>Unit of distance for height</summary>
			kDistanceHeight,
			/// <summary>Unit of section modulus</summary>
			kSection,
			/// <summary>Unit of density</summary>
			kDensity,
			/// <summary>Unit of distance in meter (eg. Km, m, mm)</summary>
			kDistanceM,
			/// <summary>Not use, close kind list</summary>
			kLast
		}
		/// <summary>Unit precision defined in database enum</summary>
		public enum eUnitsPrecision
		{
			/// <summary> There are 7 segmal structures </summary>
			kDecimal0       = 1,
			/// <summary> There are 7 segmal structures </summary>
			kDecimal10      = 2,
			/// <summary> There are 7 segmal structures </summary>
			kDecimal100     = 3,
			/// <summary> There are 7 segmal structures </summary>
			kDecimal1000    = 4,
			/// <summary> There are 7 segmal structures </summary>
			kDecimal10000   = 5,
			/// <summary> There are 7 segmal structures </summary>
			kDecimal100000  = 6,
			/// <summary> There are 7 segmal structures </summary>
			kDecimal1000000 = 7,
			/// <summary> AEC structure </summary> 
			kArchitectural0    = 40,
			/// <summary> AEC structure </summary>
			kArchitectural2    = 41,
			/// <summary> AEC structure </summary>
			kArchitectural4    = 42,
			/// <summary> AEC structure </summary>
			kArchitectural8    = 43,
			/// <summary> AEC structure </summary>
			kArchitectural16   = 44,
			/// <summary> AEC structure </summary>
			kArchitectural32   = 45,
			/// <summary> AEC structure </summary>
			kArchitectural64   = 46,
			/// <summary> AEC structure </summary>
			kArchitectural128  = 47,
			/// <summary> AEC structure </summary>
			kArchitectural256  = 48,
			/// <summary> There are 7 segmal structures </summary>
			kDecimalInch0       = 50,
			/// <summary> There are 7 segmal structures </summary>
			kDecimalInch10      = 51,
			/// <summary> There are 7 segmal structures </summary>
			kDecimalInch100     = 52,
			/// <summary> There are 7 segmal structures </summary>
			kDecimalInch1000    = 53,
			/// <summary> There are 7 segmal structures </summary>
			kDecimalInch10000   = 54,
			/// <summary> There are 7 segmal structures </summary>
			kDecimalInch100000  = 55,
			/// <summary> There are 7 segmal structures </summary>
			kDecimalInch1000000 = 56,
			/// <summary> Fractional units </summary>
			kFractional0       = 60,
			/// <summary> Fractional units </summary>
			kFractional2       = 61,
			/// <summary> Fractional units </summary>
			kFractional4       = 62,
			/// <summary> Fractional units </summary>
			kFractional8       = 63,
			/// <summary> Fractional units </summary>
			kFractional16      = 64,
			/// <summary> Fractional units </summary>
			kFractional32      = 65,
			/// <summary> Fractional units </summary>
			kFractional64      = 66,
			/// <summary> Fractional units </summary>
			kFractional128     = 67,
			/// <summary> Fractional units </summary>
			kFractional256     = 68,
			/// <summary> Fractional  inch units</summary>
			kFractionalInch0     = 470,
			/// <summary> Fractional  inch units</summary>
			kFractionalInch2     = 471,
			/// <summary> Fractional  inch units</summary>
			kFractionalInch4     = 472,
			/// <summary> Fractional  inch units</summary>
			kFractionalInch8     = 473,
			/// <summary> Fractional  inch units</summary>
			kFractionalInch16    = 474,
			/// <summary> Fractional  inch units</summary>
			kFractionalInch32    = 475,
			/// <summary> Fractional  inch units</summary>
			kFractionalInch64    = 476,
			/// <summary> Fractional inch units</summary>
			kFractionalInch128   = 477,
			/// <summary> Fractional inch units</summary>
			kFractionalInch256   = 478,
			/// <summary> Degree units with 7 decimal</summary>
			kDecimalDegree0       = 80,
			/// <summary> Decimal degree units with precision 1</summary>
			kDecimalDegree10      = 81,
			/// <summary> Decimal degree units with precision 0.01</summary>
			kDecimalDegree100     = 82,
			/// <summary> Decimal degree units with precision 0.001</summary>
			kDecimalDegree1000    = 83,
			/// <summary> Decimal degree units with precision 0.0001</summary>
			kDecimalDegree10000   = 84,
			/// <summary> Decimal degree units with precision 0.00001</summary>
			kDecimalDegree100000  = 85,
			/// <summary> Decimal degree units with precision 0.000001</summary>
			kDecimalDegree1000000 = 86,
			/// <summary> Decimal degree units with precision 0.0000001</summary>
			kDecimalDegree10000000 = 87,
			/// <summary> Decimal degree units with precision 0.00000001</summary>
			kDecimalDegree100000000 = 88,
			/// <summary> Degree, minute, second units with precision 1</summary>
			kDegreeMinSec0       = 100,
			/// <summary> Degree, minute, second units with precision 0</summary>
			kDegreeMinSec60      = 101,
			/// <summary> Degree, minute, second units with precision 00</summary>
			kDegreeMinSec3600     = 102,
			/// <summary> Degree, minute, second units with precision 000</summary>
			kDegreeMinSec36000    = 103,
			/// <summary> Degree, minute, second units with precision 0000</summary>
			kDegreeMinSec360000   = 104,
			/// <summary> Degree, minute, second units with precision 00000</summary>
			kDegreeMinSec3600000  = 105,
			/// <summary> Degree, minute, second units with precision 000000</summary>
			kDegreeMinSec36000000 = 106,
			/// <summary> Diecimal sauare units with precision 1</summary>
			kDecimalSquare0       = 201,
			/// <summary> Diecimal sauare units with precision 0.1</summary>
			kDecimalSquare10      = 202,
			/// <summary> Diecimal sauare units with precision 0.01</summary>
			kDecimalSquare100     = 203,
			/// <summary> Diecimal sauare units with precision 0.001</summary>
			kDecimalSquare1000    = 204,
			/// <summary> Diecimal sauare units with precision 0.0001</summary>
			kDecimalSquare10000   = 205,
			/// <summary> Diecimal sauare units with precision 0.00001</summary>
			kDecimalSquare100000  = 206,
			/// <summary> Diecimal sauare units with precision 0.000001</summary>
			kDecimalSquare1000000 = 207,
			/// <summary> Decimal square inch units with precision 1</summary>
			kDecimalSquareInch0       = 250,
			/// <summary> Decimal square inch units with precision 0.1</summary>
			kDecimalSquareInch10      = 251,
			/// <summary> Decimal square inch units with precision 0.01</summary>
			kDecimalSquareInch100     = 252,
			/// <summary> Decimal square inch units with precision 0.001</summary>
			kDecimalSquareInch1000    = 253,
			/// <summary> Decimal square inch units with precision 0.0001</summary>
			kDecimalSquareInch10000   = 254,
			/// <summary> Decimal square inch units with precision 0.00001</summary>
			kDecimalSquareInch100000  = 255,
			/// <summary> Decimal square inch units with precision 0.000001</summary>
			kDecimalSquareInch1000000 = 256,
			/// <summary> Decimal squar units with precision 1</summary>
			kDecimalCubic0       = 301,
			/// <summary> Decimal squar units with precision 0.1</summary>
			kDecimalCubic10      = 302,
			/// <summary> Decimal squar units with precision 0.01</summary>
			kDecimalCubic100     = 303,
			/// <summary> Decimal squar units with precision 0.001</summary>
			kDecimalCubic1000    = 304,
			/// <summary> Decimal squar units with precision 0.0001</summary>
			kDecimalCubic10000   = 305,
			/// <summary> Decimal squar units with precision 0.00001</summary>
			kDecimalCubic100000  = 306,
			/// <summary> Decimal squar units with precision 0.000001</summary>
			kDecimalCubic1000000 = 307,
			/// <summary> Decimal cubic inch units with precision 1</summary>
			kDecimalCubicInch0       = 350,
			/// <summary> Decimal cubic inch units with precision 0.1</summary>
			kDecimalCubicInch10      = 351,
			/// <summary> Decimal cubic inch units with precision 0.01</summary>
			kDecimalCubicInch100     = 352,
			/// <summary> Decimal cubic inch units with precision 0.001</summary>
			kDecimalCubicInch1000    = 353,
			/// <summary> Decimal cubic inch units with precision 0.0001</summary>
			kDecimalCubicInch10000   = 354,
			/// <summary> Decimal cubic inch units with precision 0.00001</summary>
			kDecimalCubicInch100000  = 355,
			/// <summary> Decimal cubic inch units with precision 0.000001</summary>
			kDecimalCubicInch1000000 = 356,
			/// <summary> Decimal forth units with precision 1</summary>
			kDecimalFourth0       = 401,
			/// <summary> Decimal forth units with precision 0.1</summary>
			kDecimalFourth10      = 402,
			/// <summary> Decimal forth units with precision 0.01</summary>
			kDecimalFourth100     = 403,
			/// <summary> Decimal forth units with precision 0.001</summary>
			kDecimalFourth1000    = 404,
			/// <summary> Decimal forth units with precision 0.0001</summary>
			kDecimalFourth10000   = 405,
			/// <summary> Decimal forth units with precision 0.00001</summary>
			kDecimalFourth100000  = 406,
			/// <summary> Decimal forth units with precision 0.000001</summary>
			kDecimalFourth1000000 = 407,
			/// <summary> Decimal forth inch units with precision 1</summary>
			kDecimalFourthInch0       = 450,
			/// <summary> Decimal forth inch units with precision 0.1</summary>
			kDecimalFourthInch10      = 451,
			/// <summary> Decimal forth inch units with precision 0.01</summary>
			kDecimalFourthInch100     = 452,
			/// <summary> Decimal forth inch units with precision 0.001</summary>
			kDecimalFourthInch1000    = 453,
			/// <summary> Decimal forth inch units with precision 0.0001</summary>
			kDecimalFourthInch10000   = 454,
			/// <summary> Decimal forth inch units with precision 0.00001</summary>
			kDecimalFourthInch100000  = 455,
			/// <summary> Decimal forth inch units with precision 0.000001</summary>
			kDecimalFourthInch1000000 = 456,
			/// <summary> Radians with 0 decimal</summary>
			kRadian0       = 70,
			/// <summary> Radians with precision 1</summary>
			kRadian10      = 71,
			/// <summary> Radians with precision 0.01</summary>
			kRadian100     = 72,
			/// <summary> Radians with precision 0.001</summary>
			kRadian1000    = 73,
			/// <summary> Radians with precision 0.0001</summary>
			kRadian10000   = 74,
			/// <summary> Radians with precision 0.00001</summary>
			kRadian100000  = 75,
			/// <summary> Radians with precision 0.000001</summary>
			kRadian1000000 = 76,
			/// <summary> Radians with precision 0.0000001</summary>
			kRadian10000000 = 77,
			/// <summary> Radians with precision 0.00000001</summary>
			kRadian100000000 = 78,
			/// <summary> New degrees with 0 decimal</summary>
			kNewDegree0       = 90,
			/// <summary> New degrees with precision 0.0001</summary>
			kNewDegree10      = 91,
			/// <summary> New degrees with precision 0.01</summary>
			kNewDegree100     = 92,
			/// <summary> New degrees with precision 0.001</summary>
			kNewDegree1000    = 93,
			/// <summary> New degrees with precision 0.0001</summary>
			kNewDegree10000   = 94,
			/// <summary> New degrees with precision 0.00001</summary>
			kNewDegree100000  = 95,
			/// <summary> New degrees with precision 0.000001</summary>
			kNewDegree1000000 = 96,
			/// <summary> New degrees with precision 0.0000001</summary>
			kNewDegree10000000 = 97,
			/// <summary> New degrees with precision 0.00000001</summary>
			kNewDegree100000000 = 98,

		}

		/// <summary>
		/// Defaults to 2 until setKeys finds a Divisor row, so a new unit shows log10(2), truncated
		/// to 0, decimal digits.
		/// </summary>
		protected long m_nPrecisionDivisor = 2;
		private eSystemUnits m_nUnitKey = eSystemUnits.kMeter;
		private eSystemRepresentation  m_nReprKey;
		private long m_nPrecisionKey;
		private double m_dFactor = 1.0;
		private int m_nPower = 1;
		private bool m_bUseRegionalSettings = false;
		private bool m_bUseCosmeticDefaults = false;
		/// <summary>
		/// Never null by default; the Symbol.Length checks in the display methods fail if the
		/// setter is given null.
		/// </summary>
		private string m_strSymbol = "";
		private bool m_bDoNrFormatWorkaround = false;
		/// <summary>
		/// Fixed conversion constants: 1 inch is 25.4 mm and 1 ounce is 28.34952 g.
		/// </summary>
		public const double dFactorInch2mm = 25.4;
		public const double dFactorOunce2gram = 28.34952;

		public Unit()
		{
		}

		/// <summary>
		/// Symbol, UseCosmeticDefaults and DoNumberFormatWorkaround are not copied; the copy starts
		/// with an empty symbol and both flags false.
		/// </summary>
		public Unit( Unit other )
		{
			m_nUnitKey = other.m_nUnitKey;
			m_nReprKey = other.m_nReprKey;
			m_nPrecisionDivisor = other.m_nPrecisionDivisor;
			m_nPrecisionKey = other.m_nPrecisionKey;
			m_dFactor = other.m_dFactor;
			m_nPower = other.m_nPower;
			m_bUseRegionalSettings = other.m_bUseRegionalSettings;
		}

		/// <summary>
		/// The keys are cast without range checks, so values outside the enums are kept as they
		/// are.
		/// </summary>
		public void setKeys(int unitKey, int reprKey, int precKey)
		{
			m_nUnitKey = (eSystemUnits)unitKey;
			m_nReprKey = (eSystemRepresentation)reprKey;
			// The precision table is only queried when the key changes, so passing the same key
			// again never re-reads the divisor.
			if (m_nPrecisionKey != precKey)
			{
				m_nPrecisionKey = precKey;

				// The filter is built by string concatenation; with a numeric key this gives an
				// expression like "[Key]=4".
				DataRow[] rows = AstorBase.Instance.UnitsPrecisionTable.Select("[Key]=" + m_nPrecisionKey);

				// With no matching row the previous divisor stays in place.
				if (rows.Length > 0)
				{
					// The cast to int throws if the Divisor column holds another type or DBNull.
					PrecisionDivisor = (int)rows[0]["Divisor"];
				}
			}
		}

		public void getKeys(out int unitKey, out int reprKey, out int precKey)
		{
			unitKey = (int)m_nUnitKey;
			reprKey = (int)m_nReprKey;
			precKey = (int)m_nPrecisionKey;
		}

		//*************************************
		//* Get basis unit for this unit type
		/// <summary>
		/// Gets the  basis  unit for this unit type.
		/// </summary>
		/// <param name="ut"> Type of unit.</param>
		/// <returns> Basis unit for this unit type.</returns>
		public long GetBasisUnit(eUnitType ut)
		{
			// Returns -1 when the unit type has no case below or the key is not in its table.
			long nBasis = -1;
			switch(ut)
			{
				case eUnitType.kDistance:
				case eUnitType.kDistanceGUI:
                case eUnitType.kDistanceHeight:
                case eUnitType.kSection:
				case eUnitType.kDistanceM:
					// Every distance-like type reads the same distance table, keyed by the current
					// unit key.
					DataRow[] rows = AstorBase.Instance.UnitsOfDistanceTable.Select("[Key]=" + ((int)m_nUnitKey).ToString());
					if (rows.Length > 0)
					{
						// The BasisUnit column must unbox as int; any other stored type throws
						// InvalidCastException.
						nBasis = (int)rows[0]["BasisUnit"];
					}
					break;

				case eUnitType.kWeight:
				{
					DataRow[] rowsw = AstorBase.Instance.UnitsOfWeightTable.Select("[Key]=" + ((int)m_nUnitKey).ToString());
					if (rowsw.Length > 0)
					{
						nBasis = (int)rowsw[0]["BasisUnit"];
					}
					break;
				}

				case eUnitType.kArea:
				{
					
					DataRow[] rowsa = AstorBase.Instance.UnitsOfAreaTable.Select("[Key]=" + ((int)m_nUnitKey).ToString());
					if (rowsa.Length > 0)
					{
						nBasis = (int)rowsa[0]["BasisUnit"];
					}
					break;
				}

				case eUnitType.kDensity:
				{
					DataRow[] rowsa = AstorBase.Instance.UnitsOfDensityTable.Select("[Key]=" + ((int)m_nUnitKey).ToString());
					if (rowsa.Length > 0)
					{
						nBasis = (int)rowsa[0]["BasisUnit"];
					}
					break;
				}

				case eUnitType.kWeightPerDistance:
				{
					DataRow[] rowsa = AstorBase.Instance.UnitsOfWeightPerDistanceTable.Select("[Key]=" + ((int)m_nUnitKey).ToString());
					if (rowsa.Length > 0)
					{
						nBasis = (int)rowsa[0]["BasisUnit"];
					}
					break;
				}

				case eUnitType.kAreaPerDistance:
				{
					
					DataRow[] rowsa = AstorBase.Instance.UnitsOfAreaPerDistanceTable.Select("[Key]=" + ((int)m_nUnitKey).ToString());
					if (rowsa.Length > 0)
					{
						nBasis = (int)rowsa[0]["BasisUnit"];
					}
					break;
				}
			}

			return nBasis;
		}


		//*************************************
		//* Set national number format
		/// <summary>
		/// Sets national number format.
		/// </summary>
		/// <param name="strNum"> Ref. to string with numeric value.</param>
		public void SetInternationalNumberFormat(ref string strNum)
		{
			// Does nothing unless regional settings are on, so strNum then keeps the
			// invariant-looking digits.
			if (m_bUseRegionalSettings)
			{
				double dNum = 0.0;
				// Cloned because the current culture's NumberFormat can be read-only, and
				// NumberDecimalDigits is set below.
				NumberFormatInfo numberInfo = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
				// Digits come from the power of ten in the divisor, e.g. a divisor of 1000 gives 3
				// and 1 gives 0. A divisor that is not a power of ten truncates, so 16 gives 1.
				int nDecDigits = PrecisionDivisor == 0L ? 0 : (int)System.Math.Log10((double)PrecisionDivisor);

				if(m_bDoNrFormatWorkaround)
				{
					// The culture is created again from its name, which brings back its stock
					// settings in place of the current thread's changed ones.
					numberInfo = new CultureInfo(System.Threading.Thread.CurrentThread.CurrentCulture.Name).NumberFormat;
				}
				numberInfo.NumberDecimalDigits = nDecDigits;

				string str = "";

				// The parse uses the current culture, so the text must already be in that
				// culture's form to be reformatted here.
				if(double.TryParse(strNum, out dNum))
				{
					str = dNum.ToString("N", numberInfo);
				}
				else
				{
					// A string argument ignores the "N" format, so text that does not parse is
					// passed through unchanged.
					str = string.Format(numberInfo, "{0:N}", strNum);
				}

				strNum = str;
			}
		}

		//**************************************
		//* Convert from string to fractional
		//* return fractional values and result if
		//* conversion was successfull
		/// <summary>
		/// Converts string value to fractional. It gives fractional values and converstion was successfull.
		/// </summary>
		/// <param name="str">Ref. to string with numeric values.</param>
		/// <param name="dDenominator">Denominator of the fraction.</param>
		/// <param name="dDivisor"> Divisor of the fraction.</param>
		/// <returns> True if conversion was successfull.</returns>
		public bool GetFractionalValues(string str, out double dDenominator, out double dDivisor)
		{
			bool isFractional = false;
			dDenominator = 0.0;
			dDivisor = 0.0;

			// If floating dot -> NOT fractional value
			if (str.IndexOf('.') > -1 || str.IndexOf(',') > -1)
			{
				return isFractional;
			}

			// Looking for fraction dash
			int nFractionalDashIdx = str.IndexOf('/');
			// A '/' at index 0, meaning no numerator, or no '/' at all, rejects the text.
			if (nFractionalDashIdx < 1)
			{
				return isFractional;
			}

			isFractional = true;

			int nStrLen = str.Length;
			string strDenominator = str.Substring(0, nFractionalDashIdx);
			strDenominator = strDenominator.TrimStart(new char[] {    });
			strDenominator = strDenominator.TrimEnd(new char[] {     });

			string strDivisor = str.Substring( nFractionalDashIdx+1, nStrLen - nFractionalDashIdx - 1);

			// Looking for whole part
			int nWholeDashIdx = strDenominator.IndexOf(' ');
			int nWholeMinusIdx = strDenominator.IndexOf('-');
			// A leading '-' is a sign, not the whole-part separator, so the search restarts after
			// it; "-3-1/4" splits at index 2.
			if (nWholeMinusIdx == 0)
			{
				nWholeMinusIdx = strDenominator.IndexOf('-', 1);
			}

			string strWholePart = "";
			int nWholeIndexMin = 0;
			if (nWholeDashIdx > 0)
			{
				if (nWholeMinusIdx > 0)
				{
					// The first separator wins when both a space and a '-' are present.
					nWholeIndexMin = (nWholeDashIdx < nWholeMinusIdx) ? 
							 nWholeDashIdx : nWholeMinusIdx;
				}
				else
				{
					nWholeIndexMin = nWholeDashIdx;
				}
			}
			else if (nWholeMinusIdx > 0)
			{
				nWholeIndexMin = nWholeMinusIdx;
			}
			if (nWholeIndexMin > 0)
			{
				strWholePart = strDenominator.Substring(0, nWholeIndexMin );
				strDenominator = strDenominator.Substring(nWholeIndexMin+1, strDenominator.Length-nWholeIndexMin-1);
			}
			long lWholePart = 0;
			if (strWholePart != "")
			{
				try
				{
					lWholePart = long.Parse(strWholePart);
				}
				catch(System.Exception )
				{
					// A bad whole part clears the flag, but parsing continues so the out values
					// are still filled.
					isFractional = false;
				}
			}

			try
			{
				dDenominator = Double.Parse(strDenominator);
			}
			catch(System.Exception )
			{
				dDenominator = 0.0;
				isFractional = false;
			}

			try
			{
				dDivisor = Double.Parse(strDivisor);
			}
			catch(System.Exception )
			{
				dDivisor = 0.0;
				isFractional = false;
			}

			// A negative whole part makes the fraction negative too, so "-3 1/4" gives -13/4 and
			// not -11/4.
			if (lWholePart != 0)
			{
				if (lWholePart < 0)
				{
					dDenominator = - dDenominator;
				}
				// Worked example: "2 3/8" gives 3 + 2*8 = 19 over 8.
				dDenominator = dDenominator + lWholePart * dDivisor;
			}
			else if (dDivisor < -0.001)
			{
				dDivisor = - dDivisor;
				dDenominator = - dDenominator;
			}

			// The bottom number must be an integer; "1/2.5" never gets here because '.' is
			// rejected above, but a value like "1/2e1" parses as a double and is turned down here.
			if (isFractional)
			{
				try
				{
					long.Parse(strDivisor);
				}
				catch(System.Exception )
				{
					isFractional = false;
				}
			}
			return isFractional;
		}

		//*************************************
		//* Return multiple of 10 to value
		/// <summary>
		/// Gets the multimple of 10 to value.
		/// </summary>
		/// <param name="mantiza"> </param>
		/// <param name="dPrecision"> Precision of Unit.</param>
		/// <returns> Multiple of 10 to value.</returns>
		public double GetBasis10(double mantiza, double dPrecision)
		{
			double nValue = 1.0;
			bool bYes = false;
			
			while(!bYes)
			{
				double fTmp = System.Math.Pow(10.0,nValue);

				if ((fTmp < (dPrecision * 10.0)) && (nValue < 6.0))
				{
					nValue += 1.0;
				}
				else
				{
					bYes = true;
					nValue = System.Math.Pow(10.0,nValue);
				}
			}

			return nValue;
		}

		//*************************************
		//* Calculate Modul function
		/// <summary>
		/// Calculates modulo function.
		/// </summary>
		/// <param name="dX"></param>
		/// <param name="intVal">
		///When this method returns, contains the integral part of dX.
		///</param>
		/// <returns> Double modulo value</returns>
		public double Modf(double dX, out double intVal)
		{
			if (dX < 0.0)
			{
				intVal = System.Math.Ceiling(dX);
			}
			else
			{
				intVal = System.Math.Floor(dX);
			}

			return (dX - intVal);
		}

		//*************************************
		//* Calculate Modulo functiona with integer parameters
		/// <summary>
		/// Computes modulo value with integer parameters.
		/// </summary>
		/// <param name="dX"></param>
		/// <param name="dY"></param>
		/// <returns>Modulo value.</returns>
		public double Fmod(double dX, double dY)
		{
			double dTemp = dX / dY;
			if (dTemp < 0.0)
			{
				dTemp = System.Math.Ceiling(dTemp);
			}
			else
			{
				dTemp = System.Math.Floor(dTemp);
			}
			double dY1 = dTemp * dY;
			return (dX - dY1);
		}

		//*************************************
		//* Return great common divisor
		/// <summary>
		/// Gets the great common divisor.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns>Great common divisor</returns>
		public long GCD(long a, long b)
		{
			if (a == 0)
			{
				return b;
			}
			else if (b == 0)
			{
				return a;
			}
			else if (a > b)
			{
				return GCD(a % b, b);
			}
			else
			{
				return GCD(a, b % a);
			}
		}

		//*************************************
		//* Trim string right
		/// <summary>
		/// Trims string value from the right.
		/// </summary>
		/// <param name="strVal">Ref. to string value.</param>
		/// <returns></returns>
		public void TrimStringRight(ref string strVal)
		{
			bool bDecimalPoint = false;
			string strChar = ".";
			if (m_bUseRegionalSettings)
			{
				NumberFormatInfo numberInfo = CultureInfo.CurrentCulture.NumberFormat;

				if(m_bDoNrFormatWorkaround)
				{
					numberInfo = new CultureInfo(System.Threading.Thread.CurrentThread.CurrentCulture.Name).NumberFormat;
				}
				strChar = numberInfo.NumberDecimalSeparator;
				// With regional settings only the culture separator counts, so "1.500" in a comma
				// culture is left untrimmed.
				bDecimalPoint = strVal.IndexOf(strChar) > -1;
			}
			else
			{
				bDecimalPoint = strVal.IndexOf(',') > -1;
				bDecimalPoint = bDecimalPoint || strVal.IndexOf('.') > -1;
			}

			if (bDecimalPoint)
			{
				// Zeros are only stripped when a separator is present, so "100" is never trimmed
				// to "1". For example, "2.500" becomes "2.5" and "3.000" becomes "3".
				strVal = strVal.TrimEnd(new char[] { '0' });

				if (strChar.Length == 1)
				{
					strVal = strVal.TrimEnd(strChar.ToCharArray());
				}
				else
				{
					// Multi-character separators are removed as whole tokens, since TrimEnd would
					// strip any of their characters one by one.
					while(strChar.Length > 0 && strVal.EndsWith(strChar))
					{
						strVal = strVal.Substring(0, strVal.Length - strChar.Length);
					}
				}
			}
		}

		//*************************************
		//* Returns display string of value
		/// <summary>
		/// Returns display string of value
		/// </summary>
		/// <param name="dValue">Vaule that should be displayed.</param>
		/// <param name="bTrimRight">True if we want to trim from the right.</param>
		/// <returns>Display string of value.</returns>
		public string GetDisplayString(double dValue, bool bTrimRight, bool bIncludeUnitSymbol = false)
		{
			int nSupressZeroFeet = 1;	// suppress zeros in feet, default
			int nSupressZeroInch = 1;	// suppress zeros in inches
			char separator = ' ';	// no minus between feet and inch

			if (m_bUseCosmeticDefaults)
			{
				nSupressZeroFeet = AstorSettings.Instance.GetDefaultInt("C40_SuppressZeroFeet");
				nSupressZeroInch = AstorSettings.Instance.GetDefaultInt("C40_SuppressZeroInch");

				int nMinus = AstorSettings.Instance.GetDefaultInt("C40_ShowMinusBetweenFeetAndInch");
				if (nMinus != 0)
				{
					separator = '-';
				}
			}

			return GetDisplayString(dValue, bTrimRight, false, nSupressZeroFeet != 0, nSupressZeroInch != 0, separator, bIncludeUnitSymbol);
		}

		/// <summary>
		/// Returns display string of value
		/// </summary>
		/// <param name="dValue"></param>
		/// <param name="bTrimRight"></param>
		/// <param name="bTrimLeft"></param>
		/// <param name="bSupressZeroFeet"></param>
		/// <param name="bSupressZeroInch"></param>
		/// <param name="cSeparator"></param>
		/// <returns>Display string of value</returns>
		public virtual string GetDisplayString(double dValue, bool bTrimRight, bool bTrimLeft, bool bSupressZeroFeet, bool bSupressZeroInch, char cSeparator, bool bIncludeUnitSymbol = false)
		{
			string str;
			long nDecDigits = PrecisionDivisor == 0L ? 0L : (long)System.Math.Log10((double)PrecisionDivisor);
			str = (dValue / Factor).ToString("F"+nDecDigits);

			try
			{
				// A value rounding to zero loses its minus sign, so -0.0004 at 3 digits shows
				// "0.000", not "-0.000".
				if (Double.Parse(str) == 0)
				{
					str = str.TrimStart(new char[] { '-' });
				}
			}
			catch (System.Exception )
			{}

			SetInternationalNumberFormat(ref str);

			if (bTrimRight)
			{
				TrimStringRight(ref str);
			}

			if (bIncludeUnitSymbol)
			{
				string strSymbol = Symbol;
				if (strSymbol.Length > 0)
				{
					// The symbol is appended after the trim, so trimming never touches it.
					str = string.Format("{0} {1}", str, strSymbol);
				}
			}

			return str;
		}

		/// <summary>
		/// Convert string to double
		/// </summary>
		/// <param name="str">Ref. to constant data string.</param>
		/// <returns>Converted double value.</returns>
		public virtual double GetDoubleValue(String str)
		{
			double dValue = 0;

			try
			{
				dValue = Double.Parse(str);
			}
			catch (System.Exception )
			{
				dValue = 0;
			}

			return (dValue * Factor);
		}

		/// <summary>
		/// Checks if string is valid or isn't.
		/// </summary>
		/// <param name="strVal">Ref. to constant data string.</param>
		/// <returns>True if string is valid.</returns>
		public virtual bool IsValid(string strVal)
		{
			bool bRes = true;

			if(!string.IsNullOrWhiteSpace(Symbol))
			{
				// Only a trailing symbol is removed, with no trimming first, so a space after the
				// symbol stops the match.
				if (strVal.EndsWith(Symbol))
				{
					strVal = strVal.Remove(strVal.Length - Symbol.Length);
				}
			}

			strVal = strVal.TrimStart(new char[] {    });
			strVal = strVal.TrimEnd(new char[] {     });

			try
			{
				if (Double.Parse(strVal) == 0)
				{
					bRes = false;
				}
			}
			catch
			{
				bRes = false;
			}

			
			return bRes;
		}


		/// <summary>
		/// Use the number format workaround
		/// </summary>
		public bool DoNumberFormatWorkaround
		{
			get
			{
				return m_bDoNrFormatWorkaround;
			}
			set
			{
				m_bDoNrFormatWorkaround = value;
			}
		}

		/// <summary>
		/// PrecisionDevisor taken from DB
		/// </summary>
		public virtual long PrecisionDivisor
		{
			set
			{
				m_nPrecisionDivisor = value;
			}
			get
			{
				return m_nPrecisionDivisor;
			}
		}

		/// <summary>
		/// Unit precision defined in database enum
		/// </summary>
		public virtual long PrecisionKey
		{
			set
			{
				m_nPrecisionKey = value;
			}
			get
			{
				return m_nPrecisionKey;
			}
		}

		/// <summary>
		/// Unit factor
		/// </summary>
		public double Factor
		{
			set
			{
				m_dFactor = value;
			}
			get
			{
				return m_dFactor;
			}
		}

		/// <summary>
		/// Unit power
		/// </summary>
		public int Power
		{
			set
			{
				m_nPower = value;
			}
			get
			{
				return m_nPower;
			}
		}

		/// <summary>
		/// Use regional setting
		/// </summary>
		public bool UseRegionalSettings
		{
			set
			{
				m_bUseRegionalSettings = value;
			}
			get
			{
				return m_bUseRegionalSettings;
			}
		}

		public string Symbol
		{
			set
			{
				m_strSymbol = value;
			}
			get
			{
				return m_strSymbol;
			}
		}

		public bool UseCosmeticDefaults
		{
			set
			{
				m_bUseCosmeticDefaults = value;
			}
			get
			{
				return m_bUseCosmeticDefaults;
			}
		}

		public eSystemUnits UnitKey
		{
			set
			{
				// Keys of zero or below are ignored and the previous unit is kept.
				if (value > 0)
				{
					m_nUnitKey = value;
				}
			}
			get
			{
				return m_nUnitKey;
			}
		}
	
		public eSystemRepresentation ReprKey
		{
			set
			{
				m_nReprKey = value;
			}
			get
			{
				return m_nReprKey;
			}
		}
	}
}
