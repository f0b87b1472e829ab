using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Modelling;

namespace Autodesk.AdvanceSteel.ConstructionTypes
{
    /// <summary>
    /// A rule that builds construction objects; visitors see it as a filer object.
    /// </summary>
    public abstract class ConstructionRule : FilerObject
    {
        protected unsafe ConstructionRule(ASObjectsAPI.FilerObject* pTrueObj) : base(pTrueObj)
        {
        }

        protected ConstructionRule()
        {
        }

        public override void Accept(IVisitor visitor)
        {
            visitor.visit_ConstructionRule(this);
        }
    }

    /// <summary>
    /// A rule that builds features.
    /// </summary>
    public abstract class ConstructionFeatureRule : ConstructionRule
    {
        protected unsafe ConstructionFeatureRule(ASObjectsAPI.FilerObject* pTrueObj) : base(pTrueObj)
        {
        }

        protected ConstructionFeatureRule()
        {
        }

        public override void Accept(IVisitor visitor)
        {
            visitor.visit_ConstructionFeatureRule(this);
        }
    }
}
