using System;

namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public static class HandrailBeamTypeExtensions
    {
        /// <summary>
        /// Get number of beams for spans. Two spans means there are three beams.
        /// </summary>
        /// <param name="handrailBeamType">Handrail beam type.</param>
        /// <returns>Number of beams for spans.</returns>
        public static int NumberOfBeams(this HandrailBeamType handrailBeamType)
        {
            // Beams = spans + 1, so MultiSpan is counted as three spans. Any other value throws
            // NotImplementedException.
            switch (handrailBeamType)
            {
                case HandrailBeamType.SingleSpan:
                    return 2;
                case HandrailBeamType.DoubleSpan:
                    return 3;
                case HandrailBeamType.MultiSpan:
                    return 4;
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
