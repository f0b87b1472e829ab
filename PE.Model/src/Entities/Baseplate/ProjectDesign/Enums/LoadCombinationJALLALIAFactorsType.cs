namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    /// <summary>
    /// Load combination factor letters numbered 1 to 10, with zero kept for the Unknown default.
    /// </summary>
    public enum LoadCombinationJALLALIAFactorsType
    {
        Unknown = 0,
        D = 1,
        F = 2,
        T = 3,
        L = 4,
        H = 5,
        Lr = 6,
        S = 7,
        R = 8,
        W = 9,
        E = 10
    }
}
