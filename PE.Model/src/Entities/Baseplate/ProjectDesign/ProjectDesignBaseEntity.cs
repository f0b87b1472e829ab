using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using PE.Model.Entities.Baseplate.Integration;
using PE.Model.Entities.Baseplate.ProjectDesign.Enums;
using PE.Model.Entities.Baseplate.ProjectDesignBase;

namespace PE.Model.Entities.Baseplate.ProjectDesign
{
    /// <summary>
    /// base project design entity that can be serialized
    /// </summary>
    [KnownType(typeof(ProjectDesignConcreteEntity))]
    [DataContract(Namespace = EntityBase.Namespace)]
    public abstract class ProjectDesignBaseEntity : VersionNeutralProjectDesignBaseEntity
    {
        /// <summary>
        /// current project design version
        /// </summary>
        public const int C_ProjectDesignVersion = Common.Utils.Constants.C_ProjectDesignVersion;

        /// <summary>
        /// All three timestamps are set to the UTC time of creation; deserialized values replace
        /// them afterwards.
        /// </summary>
        protected ProjectDesignBaseEntity()
        {
            DateCreated = DateTime.UtcNow;
            DateModified = DateTime.UtcNow;
            DateAccessed = DateTime.UtcNow;
        }
        
        /// <summary>
        /// version of the project design file
        /// </summary>
        [DataMember]
        public override int ProjectDesignVersion
        {
            // Always reports the current version, whatever was read from a file.
            get { return C_ProjectDesignVersion; }
            // ReSharper disable once ValueParameterNotUsed
            set { }
        }
        
        /// <summary>
        /// type of project design (concrete, FRP, etc...)
        /// </summary>
        [DataMember]
        public DesignType ProjectDesignType { get; set; }

        /// <summary>
        /// type of project design (concrete, FRP, etc...)
        /// </summary>
        [DataMember]
        public override int? InternalProjectDesignType
        {
            // Mirrors ProjectDesignType; both are data members, so a file holds the type twice.
            get { return (int)ProjectDesignType; }
            // A null value leaves the current type unchanged; numbers outside DesignType are cast
            // without a check.
            set { if (value.HasValue) ProjectDesignType = (DesignType)value.Value; }
        }
        
        /// <summary>
        /// optional project name
        /// can be empty if project is new or handcalc
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string ProjectName { get; set; }
        
        /// <summary>
        /// design name
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string DesignName { get; set; }
        
        /// <summary>
        /// date the project design was created on - UTC time
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public DateTime? DateCreated { get; set; }
        
        /// <summary>
        /// date the project design was last modified on - UTC time
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public DateTime? DateModified { get; set; }
        
        /// <summary>
        /// date the project design was last accessed on - UTC time
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public DateTime? DateAccessed { get; set; }
        
        /// <summary>
        /// project design anchor plate used for user input and calc output
        /// </summary>
        private AnchorPlateEntity _anchorPlate;
        /// <summary>
        /// The getter creates and stores an empty plate on first read, so it never returns null,
        /// even after null was set.
        /// </summary>
        [DataMember] public AnchorPlateEntity AnchorPlate
        {
            get { return _anchorPlate = _anchorPlate ?? new AnchorPlateEntity(); }
            set { _anchorPlate = value; }
        }
        
        /// <summary>
        /// project design calculated data used for calc output
        /// </summary>
        private CalculatedDataEntity _calculatedData;
        /// <summary>
        /// Same lazy creation as AnchorPlate: reading never yields null.
        /// </summary>
        [DataMember] public CalculatedDataEntity CalculatedData
        {
            get { return _calculatedData = _calculatedData ?? new CalculatedDataEntity(); }
            set { _calculatedData = value; }
        }
        
        /// <summary>
        /// data about imported document
        /// </summary>
        [DataMember] public IntegrationDocumentModel IntegrationDocument { get; set; }

        #region anchor shorthands
        /// <summary>
        /// Late binding finds the Anchor property of the runtime subclass; it throws at run time if
        /// that type has no Anchor or if the value is not a T.
        /// </summary>
        public T Anchor<T>() where T : BaseAnchorEntity
        {
            return (T)((dynamic)this).Anchor;
        }
        #endregion

        #region anchor layout shorthands
        /// <summary>
        /// Resolved at run time like Anchor&lt;T&gt;, so it works only on subclasses that declare
        /// AnchorLayout.
        /// </summary>
        public T AnchorLayout<T>() where T : BaseAnchorLayoutEntity
        {
            return (T)((dynamic)this).AnchorLayout;
        }
        #endregion

        #region base material shorthands
        /// <summary>
        /// Resolved at run time; on the concrete design it returns that design's generic
        /// BaseMaterial property.
        /// </summary>
        public T BaseMaterial<T>() where T : BaseBaseMaterialEntity
        {
            return (T)((dynamic)this).BaseMaterial;
        }
        #endregion

        /// <summary>
        /// create a deep copy of the current object
        /// </summary>
        /// <typeparam name="T">type of object to return</typeparam>
        /// <returns>copied object of provided type</returns>
        public virtual T Copy<T>() where T : ProjectDesignBaseEntity
        {
            // The deep copy goes through JSON, so only members Json.NET serializes survive, and
            // lazily created children are written out as filled objects.
            var serializedParent = JsonConvert.SerializeObject(this);

            // T must be a concrete type; asking for the abstract base fails unless the caller sets
            // up ProjectDesignConverter.
            var returnValue = JsonConvert.DeserializeObject<T>(serializedParent);
            return returnValue;
        }
    }
}
