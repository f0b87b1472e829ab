/*
 * Load combination equations in four numeric blocks: ACI318_08 takes 1 to 16, ACI318_11 takes 17
 * to 32, ACI318_14 takes 33 to 48, and the CSA cases take 49 to 56, with zero as Unknown. Each ACI
 * block lists the same sixteen equation suffixes in the same order. The same equation is therefore
 * 16 apart from one block to the next, for example Equation16_2a is 2, 18 and 34.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum LoadCombinationJALLALIAEquation
    {
        Unknown = 0,
        ACI318_08_Equation16_1 = 1,
        ACI318_08_Equation16_2a = 2,
        ACI318_08_Equation16_2b = 3,
        ACI318_08_Equation16_2c = 4,
        ACI318_08_Equation16_3a = 5,
        ACI318_08_Equation16_3b  = 6,
        ACI318_08_Equation16_3c = 7,
        ACI318_08_Equation16_3d = 8,
        ACI318_08_Equation16_3e = 9,
        ACI318_08_Equation16_3f = 10,
        ACI318_08_Equation16_4a = 11,
        ACI318_08_Equation16_4b = 12,
        ACI318_08_Equation16_4c = 13,
        ACI318_08_Equation16_5 = 14,
        ACI318_08_Equation16_6 = 15,
        ACI318_08_Equation16_7 = 16,

        /// <summary>
        /// The ACI318_11 block starts at 17, directly after ACI318_08_Equation16_7 at 16.
        /// </summary>
        ACI318_11_Equation16_1 = 17,
        ACI318_11_Equation16_2a = 18,
        ACI318_11_Equation16_2b = 19,
        ACI318_11_Equation16_2c = 20,
        ACI318_11_Equation16_3a = 21,
        ACI318_11_Equation16_3b = 22,
        ACI318_11_Equation16_3c = 23,
        ACI318_11_Equation16_3d = 24,
        ACI318_11_Equation16_3e = 25,
        ACI318_11_Equation16_3f = 26,
        ACI318_11_Equation16_4a = 27,
        ACI318_11_Equation16_4b = 28,
        ACI318_11_Equation16_4c = 29,
        ACI318_11_Equation16_5 = 30,
        ACI318_11_Equation16_6 = 31,
        ACI318_11_Equation16_7 = 32,

        /// <summary>
        /// The ACI318_14 block starts at 33, directly after ACI318_11_Equation16_7 at 32.
        /// </summary>
        ACI318_14_Equation16_1 = 33,
        ACI318_14_Equation16_2a = 34,
        ACI318_14_Equation16_2b = 35,
        ACI318_14_Equation16_2c = 36,
        ACI318_14_Equation16_3a = 37,
        ACI318_14_Equation16_3b = 38,
        ACI318_14_Equation16_3c = 39,
        ACI318_14_Equation16_3d = 40,
        ACI318_14_Equation16_3e = 41,
        ACI318_14_Equation16_3f = 42,
        ACI318_14_Equation16_4a = 43,
        ACI318_14_Equation16_4b = 44,
        ACI318_14_Equation16_4c = 45,
        ACI318_14_Equation16_5 = 46,
        ACI318_14_Equation16_6 = 47,
        ACI318_14_Equation16_7 = 48,

        /// <summary>
        /// The CSA cases start at 49 and have only eight members, so the 16-step spacing of the ACI
        /// blocks does not carry over.
        /// </summary>
        CSA_Case1 = 49,
        CSA_Case2a = 50,
        CSA_Case2b = 51,
        CSA_Case3a = 52,
        CSA_Case3b = 53,
        CSA_Case4a = 54,
        CSA_Case4b = 55,
        CSA_Case5 = 56
    }
}
