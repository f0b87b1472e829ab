/*
 * Abstract data-contract base for base-material settings: short- and long-term temperatures,
 * drilling method, installation direction and brick data source. The two temperatures are always
 * serialized, so 0 is written out, while the three enum members are dropped when they hold their
 * zero value and read back as that value. A temperature of 0 therefore cannot be told apart from
 * one never set.
 */
using PE.Model.Entities.Baseplate.ProjectDesign.Enums;
using System;
using System.Runtime.Serialization;

namespace PE.Model.Entities.Baseplate.ProjectDesign
{
    [DataContract(Namespace = "http://schemas.vendor.example/PROFIS3")]
    public abstract class BaseBaseMaterialEntity : EntityBase
    {
        #region Constructors

        protected BaseBaseMaterialEntity()
            : base()
        {
        }
        #endregion

        #region Public properties

        [DataMember()]
        public Double TemperatureShortTerm
        {
            get;
            set;
        }

        [DataMember()]
        public Double TemperatureLongTerm
        {
            get;
            set;
        }

        [DataMember(EmitDefaultValue=false)]
        public DrillingMethod DrillingMethod
        {
            get;
            set;
        }

        [DataMember(EmitDefaultValue=false)]
        public InstallationDirection InstallationDirection
        {
            get;
            set;
        }

        [DataMember(EmitDefaultValue=false)]
        public BrickDataSources BrickDataSource
        {
            get;
            set;
        }

        #endregion
    }
}
