namespace Autodesk.AdvanceSteel.Modelling
{
    public partial class ScrewBoltPattern
    {
        /// <summary>
        /// The bolt standard (its row in the bolt tables), e.g. "14399-4".
        /// </summary>
        public unsafe string Standard
        {
            get => ObjectsApiEntry.GetText(m_pFilerObject, "Standard");
            set => ObjectsApiEntry.SetText(m_pFilerObject, "Standard", value);
        }

        /// <summary>
        /// The bolts' material grade, e.g. "10.9".
        /// </summary>
        public unsafe string Grade
        {
            get => ObjectsApiEntry.GetText(m_pFilerObject, "Grade");
            set => ObjectsApiEntry.SetText(m_pFilerObject, "Grade", value);
        }

        /// <summary>
        /// The set of parts each bolt comes with (nuts, washers), by name.
        /// </summary>
        public unsafe string BoltAssembly
        {
            get => ObjectsApiEntry.GetText(m_pFilerObject, "BoltAssembly");
            set => ObjectsApiEntry.SetText(m_pFilerObject, "BoltAssembly", value);
        }

        public unsafe double ScrewLength
        {
            get => ObjectsApiEntry.GetDouble(m_pFilerObject, "ScrewLength");
            set => Kernel.Set(m_pFilerObject, "ScrewLength", value);
        }
    }

    public partial class Connector
    {
        /// <summary>
        /// The connector's standard (its row in the connector tables).
        /// </summary>
        public unsafe string Standard
        {
            get => ObjectsApiEntry.GetText(m_pFilerObject, "Standard");
            set => ObjectsApiEntry.SetText(m_pFilerObject, "Standard", value);
        }
    }
}
