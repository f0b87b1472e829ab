/*
 * Declares the callbacks the UI gets after a joint check or presize, a design module change, or a
 * detailed-torsors switch. Also declares two enums: which parameter set of a steel connection is
 * meant, and the kinds of change to a steel element.
 */
namespace RvtDwgAddon
{
  //------------------------------------
  // This interface is used for notifications to UI.
  //------------------------------------
  interface IJointUINotifications
  {
    void UpdateUIAfterCheckOrPresize(
      bool codeCheckPassed, string reportFileName, string shortReportFileName);

    void UpdateUIAfterDesignModuleChanged(bool useAutomaticValues,
      bool useDetailedTorsors, string reportFileName, string shortReportFileName);

    void UpdateUIAfterUseDetailedTorsorsChanged(int useDetailedTorsors);
  }

  enum SteelConnectionParametersType
  {
    Connection,
    CodeCheck,
    Settings
  };

  enum SteelElementChangeType
  {
    kTransformBy,
    kPropChanged,
    kUpdateBeam,
    kJointDlgChange,
    kDelete,
    kJointDesignModuleCheck,
    kJointDesignModulePresize,
    kJointDesignModuleUseDetailedTorsorsChanged,
    kJointDesignModuleChanged,
    kJointDesignParameterChanged,
    kJointDesignEffortsChanged,
    /// <summary>
    /// Values run 0 to 10 above this member; 11 and 14 have no member, so these explicit numbers
    /// must stay as they are.
    /// </summary>
    kCreateJoint = 12,
    kCreateCustomJoint,
    kJointTypeOrInputChanged = 15,
    kCustomJointTypeOrInputChanged
  };
}
