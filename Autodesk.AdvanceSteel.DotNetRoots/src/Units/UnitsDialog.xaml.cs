/*
 * Edits a UnitsSet in a WPF window: for distance, angle, area, area per length, weight, weight per
 * length and density it fills combo boxes with unit, format and precision choices read through
 * AstorBase, preselected from the set's current units. The constructor takes the set's units into
 * working fields, labels the controls with AstCrtlDb prompts, then fills the combos while
 * m_bIsOnInit keeps the selection handlers idle and preserves the stored keys. After that, each
 * selection handler maps the chosen display text back to a row key, updates UnitKey, ReprKey or
 * PrecisionKey on a working unit and refills the combos that depend on it. OK writes the working
 * units back into the set, and Cancel only closes the window.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

using Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;

namespace Autodesk.AdvanceSteel.DotNetRoots.Units
{
  public partial class UnitsDialog : Window
  {
    #region props
    /// <summary>
    /// Working units the handlers edit while the dialog is open; they replace the UnitsSet entries
    /// only in ButtonOk_Click.
    /// </summary>
    private Unit m_currentUnitDistanceGUI = new Unit();
    private Unit m_currentUnitDistanceModel = new Unit();
    private Unit m_currentUnitAngle = new Unit();
    private Unit m_currentUnitOfArea = new Unit();
    private Unit m_currentUnitOfAreaPerDist = new Unit();
    private Unit m_currentUnitOfWeight = new Unit();
    private Unit m_currentUnitOfWeightPerDist = new Unit();
    private Unit m_currentUnitDensity = new Unit();
    /// <summary>
    /// Target set that receives the working units when OK is pressed.
    /// </summary>
    private UnitsSet m_units;

    /// <summary>
    /// Lookup rows backing the combos, each with an int key in column 0 and display text in column
    /// 1; handlers find a row by matching the combo's text against column 1. Unit lists load once,
    /// while format and precision lists are reloaded whenever the parent choice changes.
    /// </summary>
    private DataRowCollection m_UnitsOfDistRows;
    private DataRowCollection m_UnitOfDistFormatRows;
    private DataRowCollection m_unitOfDistPrecisionRows;
    private DataRowCollection m_unitsAngleFormatRows;
    private DataRowCollection m_unitsAnglePrecisionRows;
    private DataRowCollection m_UnitsOfAreaRows;
    private DataRowCollection m_UnitOfAreaFormatRows;
    private DataRowCollection m_unitOfAreaPrecisionRows;
    private DataRowCollection m_unitsAreaPerDistRows;
    private DataRowCollection m_unitsAreaPerDistPrecisionRows;
    private DataRowCollection m_unitsWeightFormatRows;
    private DataRowCollection m_unitsWeightPrecisionRows;
    private DataRowCollection m_unitsWeightPerDistRows;
    private DataRowCollection m_unitsWeightPerDistPrecisionRows;
    private DataRowCollection m_unitsDensityFormatRows;
    private DataRowCollection m_unitsDensityPrecisionRows;

    /// <summary>
    /// True while the constructor fills the combos, so SelectionChanged events raised by adding
    /// items or setting SelectedValue don't rewrite the working units, and the Fill methods select
    /// the stored keys instead of the first row.
    /// </summary>
    private bool m_bIsOnInit = false;

    /// <summary>
    /// Prompt ids passed to readUPS_PRP or readGUI_PRP to get localized captions for the window,
    /// buttons and tab labels.
    /// </summary>
    private int DIALOG_TITLE = 32570;
    private int DIALOG_BTN_OK = 27122;
    private int DIALOG_BTN_CANCEL = 27024;
    private int DENSITY_TITLE = 32571;
    private int DENSITY_FORMAT = 32572;
    private int DISTANCE_TITLE = 32300;
    private int DISTANCE_UNIT = 32301;
    private int DISTANCE_FORMAT = 32302;
    private int PRECISION = 32303;
    private int ALTERNATE_UNITS = 32304;
    private int UNIT_SHEETS = 32305;
    private int ANGLE_TITLE = 32500;
    private int ANGLE_FORMAT = 32501;
    private int AREA_TITLE = 32550;
    private int AREA_UNIT = 32550;
    private int AREA_PERDISTFORM = 32453;
    private int AREA_PERDISTPREC = 32454;
    private int WEIGHT_TITLE = 32400;
    private int WEIGHT_UNIT = 32401;
    private int WEIGHT_PERDIST = 32451;
    private int WEIGHT_PERDISTPREC = 32452;
    #endregion

    /// <summary>
    /// The flag is raised before InitializeComponent and cleared only after PopulateUnits, because
    /// every combo filled in between fires its selection handler.
    /// </summary>
    public UnitsDialog(UnitsSet units)
    {
      try
      {
        m_bIsOnInit = true;
        m_units = units;

        m_currentUnitDistanceGUI = units.UnitOfDistanceGUI;
        m_currentUnitDistanceModel = units.UnitOfDistance;
        m_currentUnitAngle = units.UnitOfAngle;
        m_currentUnitOfArea = units.UnitOfArea;
        m_currentUnitOfAreaPerDist = units.UnitOfAreaPerDistance;
        m_currentUnitOfWeight = units.UnitOfWeight;
        m_currentUnitOfWeightPerDist = units.UnitOfWeightPerDistance;
        m_currentUnitDensity = units.UnitOfDensity;

        // Named controls exist only after this call, so the distance-key check and the filling
        // steps must follow it.
        InitializeComponent();

        // Different GUI and model distance keys mean alternate units were in use, so the second
        // distance combo and its label are shown and the checkbox reflects that.
        if (m_currentUnitDistanceGUI.UnitKey != m_currentUnitDistanceModel.UnitKey)
        {
          ComboDistanceUnitsGUI.Visibility = Visibility.Visible;
          UnitsSheets.Visibility = Visibility.Visible;
          AlternateUnits.IsChecked = true;
        }

        InitializePrompts();

        PopulateUnits();
        m_bIsOnInit = false;
      }
      catch (Exception) { }
    }

    #region Init Data
    /// <summary>
    /// Sets captions from the prompt database; PRECISION is reused for the precision label on every
    /// tab, and DISTANCE_FORMAT also labels the area format.
    /// </summary>
    private void InitializePrompts()
    {
      Title = AstCrtlDb.Instance.readUPS_PRP(DIALOG_TITLE);
      ButtonOk.Content = AstCrtlDb.Instance.readGUI_PRP(DIALOG_BTN_OK);
      ButtonCancel.Content = AstCrtlDb.Instance.readGUI_PRP(DIALOG_BTN_CANCEL);

      LengthTab.Header = AstCrtlDb.Instance.readUPS_PRP(DISTANCE_TITLE);
      ScaleUnit.Text = AstCrtlDb.Instance.readUPS_PRP(DISTANCE_UNIT);
      DistanceFormat.Text = AstCrtlDb.Instance.readUPS_PRP(DISTANCE_FORMAT);
      DistancePrecision.Text = AstCrtlDb.Instance.readUPS_PRP(PRECISION);
      AlternateUnits.Content = AstCrtlDb.Instance.readUPS_PRP(ALTERNATE_UNITS);
      UnitsSheets.Text = AstCrtlDb.Instance.readUPS_PRP(UNIT_SHEETS);

      AngleTab.Header = AstCrtlDb.Instance.readUPS_PRP(ANGLE_TITLE);
      AngleFormat.Text = AstCrtlDb.Instance.readUPS_PRP(ANGLE_FORMAT);
      AnglePrecision.Text = AstCrtlDb.Instance.readUPS_PRP(PRECISION);

      AreaTab.Header = AstCrtlDb.Instance.readUPS_PRP(AREA_TITLE);
      AreaUnit.Text = AstCrtlDb.Instance.readUPS_PRP(AREA_UNIT);
      AreaFormat.Text = AstCrtlDb.Instance.readUPS_PRP(DISTANCE_FORMAT);
      AreaPrecision.Text = AstCrtlDb.Instance.readUPS_PRP(PRECISION);
      AreaPerLength.Text = AstCrtlDb.Instance.readUPS_PRP(AREA_PERDISTFORM);
      AreaPerLengthPrecision.Text = AstCrtlDb.Instance.readUPS_PRP(AREA_PERDISTPREC);

      WeightTab.Header = AstCrtlDb.Instance.readUPS_PRP(WEIGHT_TITLE);
      WeightUnit.Text = AstCrtlDb.Instance.readUPS_PRP(WEIGHT_UNIT);
      WeightPrecision.Text = AstCrtlDb.Instance.readUPS_PRP(PRECISION);
      WeightPerLength.Text = AstCrtlDb.Instance.readUPS_PRP(WEIGHT_PERDIST);
      WeightPerLengthPrec.Text = AstCrtlDb.Instance.readUPS_PRP(WEIGHT_PERDISTPREC);

      DensityTab.Header = AstCrtlDb.Instance.readUPS_PRP(DENSITY_TITLE);
      DensityFormat.Text = AstCrtlDb.Instance.readUPS_PRP(DENSITY_FORMAT);
      DensityPrecision.Text = AstCrtlDb.Instance.readUPS_PRP(PRECISION);
    }
    /// <summary>
    /// With alternate units unchecked, the GUI distance unit is set to the model unit, so both keys
    /// match and the next dialog opens with the checkbox cleared.
    /// </summary>
    private void ButtonOk_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        m_units.UnitOfDistance = m_currentUnitDistanceModel;

        if (AlternateUnits.IsChecked == true)
          m_units.UnitOfDistanceGUI = m_currentUnitDistanceGUI;
        else
          m_units.UnitOfDistanceGUI = m_currentUnitDistanceModel;

        m_units.UnitOfAngle = m_currentUnitAngle;
        m_units.UnitOfArea = m_currentUnitOfArea;
        m_units.UnitOfAreaPerDistance = m_currentUnitOfAreaPerDist;
        m_units.UnitOfWeight = m_currentUnitOfWeight;
        m_units.UnitOfWeightPerDistance = m_currentUnitOfWeightPerDist;
        m_units.UnitOfDensity = m_currentUnitDensity;

        this.Close();
      }
      catch (Exception) { }
    }

    private void ButtonCancel_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        Close();
      }
      catch (Exception) { }
    }
    #endregion

    #region Populate Data
    /// <summary>
    /// For each quantity, loads its lookup rows if not yet cached, lists every row's text, selects
    /// the row whose key matches the working unit and then fills the dependent format or precision
    /// combos. It runs once from the constructor, so items are appended without clearing.
    /// </summary>
    private void PopulateUnits()
    {
      string errorMessage = "";
      string propName = "";

      AstorBase astor = AstorBase.Instance;

      // An error from the table read is returned through errorMessage and is not checked here.
      if (m_UnitsOfDistRows == null)
        m_UnitsOfDistRows = astor.GetUnitsOfDistanceTable(out propName, out errorMessage).Rows;
      int key = (int)m_currentUnitDistanceModel.UnitKey;
      // Only a row whose key equals the stored unit key gets selected; if none matches, the combo
      // is left without a selection and its dependent combos are not filled.
      foreach (DataRow row in m_UnitsOfDistRows)
      {
        string value = (string)row[1];
        ComboDistanceUnits.Items.Add(value);
        if ((int)row[0] == key)
        {
          ComboDistanceUnits.SelectedValue = value;
          FillComboType(row, ref m_currentUnitDistanceModel, ref m_UnitOfDistFormatRows, ref m_unitOfDistPrecisionRows, ref ComboDistanceUnitsType, ref ComboDistancePrecision);
        }
      }

      // The GUI combo lists the same rows but shares the format and precision combos with the
      // model combo, so this second FillComboType call overwrites them, and they end up showing
      // the GUI unit's format and precision.
      int key1 = (int)m_currentUnitDistanceGUI.UnitKey;
      foreach (DataRow row in m_UnitsOfDistRows)
      {
        string value = (string)row[1];
        ComboDistanceUnitsGUI.Items.Add(value);
        if ((int)row[0] == key1)
        {
          ComboDistanceUnitsGUI.SelectedValue = value;
          FillComboType(row, ref m_currentUnitDistanceGUI, ref m_UnitOfDistFormatRows, ref m_unitOfDistPrecisionRows, ref ComboDistanceUnitsType, ref ComboDistancePrecision);
          string guiValue = (string)ComboDistanceUnitsGUI.SelectedValue;
        }
      }

      if (m_unitsAngleFormatRows == null)
        m_unitsAngleFormatRows = astor.GetUnitsOfAngleTable(out propName, out errorMessage).Rows;
      // Angle rows are matched on ReprKey rather than UnitKey, and a match goes straight to
      // precision filling because angles have no separate format list.
      int angleKey = (int)m_currentUnitAngle.ReprKey;
      foreach (DataRow row in m_unitsAngleFormatRows)
      {
        string value = (string)row[1];
        ComboAngleType.Items.Add(value);
        if ((int)row[0] == angleKey)
        {
          ComboAngleType.SelectedValue = value;
          FillComboPrecision(ref ComboAnglePrecision, ref m_currentUnitAngle, ref m_unitsAnglePrecisionRows);
        }
      }

      if (m_UnitsOfAreaRows == null)
        m_UnitsOfAreaRows = astor.GetUnitsOfAreaTable(out propName, out errorMessage).Rows;
      int areaKey = (int)m_currentUnitOfArea.UnitKey;
      foreach (DataRow row in m_UnitsOfAreaRows)
      {
        string value = (string)row[1];
        ComboAreaUnit.Items.Add(value);
        if ((int)row[0] == areaKey)
        {
          ComboAreaUnit.SelectedValue = value;
          FillComboType(row, ref m_currentUnitOfArea, ref m_UnitOfAreaFormatRows, ref m_unitOfAreaPrecisionRows, ref ComboAreaFormat, ref ComboAreaPrecision);
        }
      }

      if (m_unitsAreaPerDistRows == null)
        m_unitsAreaPerDistRows = astor.GetUnitsOfAreaDistanceTable(out propName, out errorMessage).Rows;
      int areaPerDistKey = (int)m_currentUnitOfAreaPerDist.UnitKey;
      foreach (DataRow row in m_unitsAreaPerDistRows)
      {
        string value = (string)row[1];
        ComboAreaPerLength.Items.Add(value);
        if ((int)row[0] == areaPerDistKey)
        {
          ComboAreaPerLength.SelectedValue = value;
          FillComboPrecision(ref ComboAreaPerLengthPrecision, ref m_currentUnitOfAreaPerDist, ref m_unitsAreaPerDistPrecisionRows);
        }
      }

      if (m_unitsWeightFormatRows == null)
        m_unitsWeightFormatRows = astor.GetUnitsOfWeightTable(out propName, out errorMessage).Rows;
      // Weight precision comes from FillWeightPrecision, which queries precision by a column of
      // the weight row instead of by representation key.
      int weightKey = (int)m_currentUnitOfWeight.UnitKey;
      foreach (DataRow row in m_unitsWeightFormatRows)
      {
        string value = (string)row[1];
        ComboWeightUnits.Items.Add(value);
        if ((int)row[0] == weightKey)
        {
          ComboWeightUnits.SelectedValue = value;
          FillWeightPrecision();
        }
      }

      if (m_unitsWeightPerDistRows == null)
        m_unitsWeightPerDistRows = astor.GetUnitsOfWeightDistanceTable(out propName, out errorMessage).Rows;
      int weightPerDistKey = (int)m_currentUnitOfWeightPerDist.UnitKey;
      foreach (DataRow row in m_unitsWeightPerDistRows)
      {
        string value = (string)row[1];
        ComboWeightPerLength.Items.Add(value);
        if ((int)row[0] == weightPerDistKey)
        {
          ComboWeightPerLength.SelectedValue = value;
          FillComboPrecision(ref ComboWeightPerLengthPrecision, ref m_currentUnitOfWeightPerDist, ref m_unitsWeightPerDistPrecisionRows);
        }
      }

      if (m_unitsDensityFormatRows == null)
        m_unitsDensityFormatRows = astor.GetUnitsOfDensityTable(out propName, out errorMessage).Rows;
      int densityKey = (int)m_currentUnitDensity.UnitKey;
      foreach (DataRow row in m_unitsDensityFormatRows)
      {
        string value = (string)row[1];
        ComboDensityType.Items.Add(value);
        if ((int)row[0] == densityKey)
        {
          ComboDensityType.SelectedValue = value;
          FillComboPrecision(ref ComboDensityPrecision, ref m_currentUnitDensity, ref m_unitsDensityPrecisionRows);
        }
      }
    }

    /// <summary>
    /// Lists the representation formats for one unit row, stores the loaded rows through the ref
    /// argument, picks the active format and then refills precision for it. Precision is filled
    /// last because FillComboPrecision looks rows up by currentUnit.ReprKey.
    /// </summary>
    private void FillComboType(DataRow unitDistanceRow, ref Unit currentUnit,
      ref DataRowCollection unitsFormatRow, ref DataRowCollection precisionRows, 
      ref ComboBox comboType, ref ComboBox comboPrecision)
    {
      try
      {
        string errorMessage = "";
        AstorBase astor = AstorBase.Instance;
        string propName = "";

        // Clearing the items also clears the selection, so SelectedValue is null when the first
        // row is reached.
        comboType.Items.Clear();
        unitsFormatRow = astor.GetUnitsFormatTable(unitDistanceRow, out propName, out errorMessage).Rows;
        int activeKey = (int)currentUnit.ReprKey;
        foreach (DataRow row in unitsFormatRow)
        {
          string value = (string)row[1];
          comboType.Items.Add(value);
          int key = (int)row[0];
          // After init, the first row is selected and its key becomes ReprKey; later rows then
          // fail both tests unless they share that key. For format rows keyed 4 and 6, ReprKey
          // becomes 4 and 6 is only listed. During init, the row whose key matches the stored
          // ReprKey is selected instead.
          if (comboType.SelectedValue == null && m_bIsOnInit == false)
          {
            activeKey = key;
            comboType.SelectedValue = value;
            currentUnit.ReprKey = (Unit.eSystemRepresentation)activeKey;
          }
          else if (key == activeKey)
            comboType.SelectedValue = value;
        }

        // Runs even when no format matched, using whatever ReprKey the unit already had.
        FillComboPrecision(ref comboPrecision, ref currentUnit, ref precisionRows);
      }
      catch (Exception) { }
    }

    /// <summary>
    /// Lists the precision choices for the unit's current ReprKey and selects one, following the
    /// same rule as FillComboType: the first row after init, the row matching the stored
    /// PrecisionKey during init.
    /// </summary>
    private void FillComboPrecision(ref ComboBox comboPrecision, 
      ref Unit currentUnit, 
      ref DataRowCollection precisionRows)
    {
      try
      {
        string errorMessage = "";
        AstorBase astor = AstorBase.Instance;
        string propName = "";

        comboPrecision.Items.Clear();
        // The ref assignment replaces the caller's cached rows, so the later precision handler
        // matches text against the list shown in the combo.
        precisionRows = astor.GetUnitsPrecision((int)currentUnit.ReprKey, out propName, out errorMessage).Rows;
        int activeKey = (int)currentUnit.PrecisionKey;

        foreach (DataRow row in precisionRows)
        {
          string value = (string)row[1];
          comboPrecision.Items.Add(value);
          int key = (int)row[0];
          // After init, the first precision row becomes the unit's PrecisionKey, so changing a
          // unit or format resets precision to that row.
          if (comboPrecision.SelectedValue == null && m_bIsOnInit == false)
          {
            comboPrecision.SelectedValue = value;
            currentUnit.PrecisionKey = key;
            activeKey = key;
          }
          else if (key == activeKey)
            comboPrecision.SelectedValue = value;
        }
      }
      catch (Exception) { }
    }

    #endregion

    #region Set Data
    /// <summary>
    /// Handles a change of unit: finds the row whose text equals the selected item, stores its key
    /// as UnitKey, and refills the format and precision combos when a format combo is given, or
    /// only the precision combo when the format combo is null. The first matching row wins and the
    /// scan stops there.
    /// </summary>
    private void UnitSelectionChanged(ComboBox currCombo, 
      ref DataRowCollection currentRows, ref Unit currentUnit, 
      ref DataRowCollection currentUnitFormatRows, ref DataRowCollection currentUnitPrecisionRows,
      ref ComboBox currentUnitFormatCombo, ref ComboBox currentUnitPrecisionCombo)
    {
      try
      {
        // Ignored during init because PopulateUnits fills the dependent combos itself.
        if (m_bIsOnInit == false)
        {
          string selectedValue = (string)currCombo.SelectedItem;
          foreach (DataRow row in currentRows)
          {
            if ((string)row[1] == selectedValue)
            {
              currentUnit.UnitKey = (Unit.eSystemUnits)(int)row[0];
              if (currentUnitFormatCombo != null)
              {
                FillComboType(row, ref currentUnit, ref currentUnitFormatRows, ref currentUnitPrecisionRows, ref currentUnitFormatCombo, ref currentUnitPrecisionCombo);
                break;
              }
              else if (currentUnitPrecisionCombo != null)
              {
                // Quantities without a format list reach this branch; precision is reloaded for
                // the unit's existing ReprKey, since UnitKey does not enter that lookup.
                FillComboPrecision(ref currentUnitPrecisionCombo, ref currentUnit, ref currentUnitPrecisionRows);
                break;
              }
              break;
            }
          }
        }
      }
      catch (Exception) { }
    }

    /// <summary>
    /// Stores the key of the selected format row as ReprKey and reloads precision for it. If no row
    /// matches, as when the selection was cleared, ReprKey is unchanged and precision is still
    /// reloaded.
    /// </summary>
    private void UnitFormatChanged(ComboBox currUnitCombo,
      ref DataRowCollection currUnitFormatRows, ref Unit currentUnit,
      ref ComboBox currPrecisionCombo, ref DataRowCollection currPrecisionRows)
    {
      try
      {
        if (m_bIsOnInit == false)
        {
          string selectedValue = (string)currUnitCombo.SelectedItem;
          foreach (DataRow row in currUnitFormatRows)
          {
            if ((string)row[1] == selectedValue)
            {
              currentUnit.ReprKey = (Unit.eSystemRepresentation)(int)row[0];
              break;
            }
          }

          FillComboPrecision(ref currPrecisionCombo, ref currentUnit, ref currPrecisionRows);
        }
      }
      catch (Exception) { }
    }

    /// <summary>
    /// Stores the key of the selected precision row as PrecisionKey; no match leaves the key as it
    /// was.
    /// </summary>
    private void UnitPrecisionChanged(ComboBox comboPrecision, 
    ref DataRowCollection currentPrecisionRows, 
    ref Unit currentUnit)
    {
      try
      {
        if (m_bIsOnInit == false)
        {
          string selectedValue = (string)comboPrecision.SelectedItem;
          foreach (DataRow row in currentPrecisionRows)
          {
            if ((string)row[1] == selectedValue)
            {
              currentUnit.PrecisionKey = (int)row[0];
              break;
            }
          }
        }
      }
      catch (Exception) { }
    }

    /// <summary>
    /// Format changes always go to the GUI distance unit; without alternate units the model unit is
    /// set to it, so the single visible distance choice stays the one saved.
    /// </summary>
    private void ComboUnitsType_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      UnitFormatChanged(ComboDistanceUnitsType, ref m_UnitOfDistFormatRows, ref m_currentUnitDistanceGUI, ref ComboDistancePrecision, ref m_unitOfDistPrecisionRows);
      if (AlternateUnits.IsChecked == false)
        m_currentUnitDistanceModel = m_currentUnitDistanceGUI;
    }

    private void ComboDistanceUnitsGUI_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      UnitSelectionChanged(ComboDistanceUnitsGUI, ref m_UnitsOfDistRows, ref m_currentUnitDistanceGUI, ref m_UnitOfDistFormatRows, ref m_unitOfDistPrecisionRows,ref ComboDistanceUnitsType,ref ComboDistancePrecision);
    }

    /// <summary>
    /// Distance precision is written to the GUI distance unit only.
    /// </summary>
    private void ComboPrecision_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      UnitPrecisionChanged(ComboDistancePrecision, ref m_unitOfDistPrecisionRows, ref m_currentUnitDistanceGUI);
    }

    /// <summary>
    /// The main distance combo edits the model unit when alternate units are on; otherwise it edits
    /// the GUI unit, which ComboUnitsType_SelectionChanged copies to the model unit.
    /// </summary>
    private void ComboBoxUnits_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (AlternateUnits.IsChecked == true)
        UnitSelectionChanged(ComboDistanceUnits, ref m_UnitsOfDistRows, ref m_currentUnitDistanceModel, ref m_UnitOfDistFormatRows, ref m_unitOfDistPrecisionRows, ref ComboDistanceUnitsType, ref ComboDistancePrecision);
      else
        UnitSelectionChanged(ComboDistanceUnits, ref m_UnitsOfDistRows, ref m_currentUnitDistanceGUI, ref m_UnitOfDistFormatRows, ref m_unitOfDistPrecisionRows, ref ComboDistanceUnitsType, ref ComboDistancePrecision);
    }

    /// <summary>
    /// Angle combos start at the format level, since the angle list holds representations rather
    /// than units.
    /// </summary>
    private void ComboAngle_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      UnitFormatChanged(ComboAngleType, ref m_unitsAngleFormatRows, ref m_currentUnitAngle, ref ComboAnglePrecision, ref m_unitsAnglePrecisionRows);
    }

    private void ComboAnglePrecision_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      UnitPrecisionChanged(ComboAnglePrecision, ref m_unitsAnglePrecisionRows, ref m_currentUnitAngle);
    }

    private void ComboAreaUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      UnitSelectionChanged(ComboAreaUnit, ref m_UnitsOfAreaRows, ref m_currentUnitOfArea, ref m_UnitOfAreaFormatRows, ref m_unitOfAreaPrecisionRows, ref ComboAreaFormat, ref ComboAreaPrecision);
    }

    private void ComboAreaFormat_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      UnitFormatChanged(ComboAreaFormat, ref m_UnitOfAreaFormatRows, ref m_currentUnitOfArea, ref ComboAreaPrecision, ref m_unitOfAreaPrecisionRows);
    }

    private void ComboAreaPrecision_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      UnitPrecisionChanged(ComboAreaPrecision, ref m_unitOfAreaPrecisionRows, ref m_currentUnitOfArea);
    }

    private void ComboAreaPerLength_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // A null format combo sends UnitSelectionChanged down the precision-only branch, and the
      // local rows variable exists only to satisfy the ref parameter.
      ComboBox comboFormat = null;
      DataRowCollection unitFormatRows = null;
      UnitSelectionChanged(ComboAreaPerLength, ref m_unitsAreaPerDistRows, ref m_currentUnitOfAreaPerDist, 
        ref unitFormatRows, ref m_unitsAreaPerDistPrecisionRows, 
        ref comboFormat, ref ComboAreaPerLengthPrecision);
    }

    private void ComboAreaPerLengthPrecision_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      UnitPrecisionChanged(ComboAreaPerLengthPrecision, ref m_unitsAreaPerDistPrecisionRows, ref m_currentUnitOfAreaPerDist);
    }
    /// <summary>
    /// Finds the selected weight row, stores its key as UnitKey and reads precision rows filtered
    /// by that row's fourth column, then lists them by their RunName column and selects a key by
    /// the same rule as FillComboPrecision. Unlike the shared helpers, it has no exception handler
    /// and keeps scanning after a match.
    /// </summary>
    private void FillWeightPrecision()
    {
      string selectedValue = (string)ComboWeightUnits.SelectedItem;
      foreach (DataRow row in m_unitsWeightFormatRows)
      {
        if ((string)row[1] == selectedValue)
        {
          m_currentUnitOfWeight.UnitKey = (Unit.eSystemUnits)(int)row[0];

          string sqlExpression = "SELECT * FROM [UnitsPrecision]";
          Dictionary<string, object> conditions = new Dictionary<string, object>();
          // The filter value is passed as a condition to ReadTable rather than placed in the SQL
          // text.
          conditions.Add("UnitsTypeKey", row[3]);
          DataTable dtLocal = AstorBase.Instance.ReadTable("UnitsPrecision", sqlExpression, conditions, "", "");

          m_unitsWeightPrecisionRows = dtLocal.Rows;
          ComboWeightUnitsPrecision.Items.Clear();
          int activeKey = (int)m_currentUnitOfWeight.PrecisionKey;
          foreach (DataRow rowLocal in m_unitsWeightPrecisionRows)
          {
            string value = (string)rowLocal["RunName"];
            ComboWeightUnitsPrecision.Items.Add(value);
            int key = (int)rowLocal[0];
            if (ComboWeightUnitsPrecision.SelectedValue == null && m_bIsOnInit == false)
            {
              ComboWeightUnitsPrecision.SelectedValue = value;
              m_currentUnitOfWeight.PrecisionKey = key;
              activeKey = key;
            }
            else if (key == activeKey)
              ComboWeightUnitsPrecision.SelectedValue = value;
          }
        }
      }
    }
    /// <summary>
    /// Skipped during init because PopulateUnits calls FillWeightPrecision directly after selecting
    /// the stored weight unit.
    /// </summary>
    private void ComboWeightUnits_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (m_bIsOnInit == false)
        FillWeightPrecision();
    }

    private void ComboWeightUnitsPrecision_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      UnitPrecisionChanged(ComboWeightUnitsPrecision, ref m_unitsWeightPrecisionRows, ref m_currentUnitOfWeight);
    }

    /// <summary>
    /// Weight per length has no format list, so it takes the same null-format path as area per
    /// length.
    /// </summary>
    private void ComboWeightPerLenght_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      ComboBox comboFormat = null;
      DataRowCollection unitFormatRows = null;
      UnitSelectionChanged(ComboWeightPerLength, ref m_unitsWeightPerDistRows, ref m_currentUnitOfWeightPerDist, 
        ref unitFormatRows, ref m_unitsWeightPerDistPrecisionRows, 
        ref comboFormat, ref ComboWeightPerLengthPrecision);
    }

    private void ComboWeightPerLengthPrecision_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      UnitPrecisionChanged(ComboWeightPerLengthPrecision, ref m_unitsWeightPerDistPrecisionRows, ref m_currentUnitOfWeightPerDist);
    }

    /// <summary>
    /// Density rows are treated as units here, so a density choice sets UnitKey and reloads only
    /// precision.
    /// </summary>
    private void ComboDensity_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      ComboBox comboFormat = null;
      DataRowCollection unitFormatRows = null;
      UnitSelectionChanged(ComboDensityType, ref m_unitsDensityFormatRows, ref m_currentUnitDensity,
        ref unitFormatRows, ref m_unitsDensityPrecisionRows,
        ref comboFormat, ref ComboDensityPrecision);
    }

    private void ComboDensityPrecision_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      UnitPrecisionChanged(ComboDensityPrecision, ref m_unitsDensityPrecisionRows, ref m_currentUnitDensity);
    }
    #endregion

    /// <summary>
    /// Reads IsChecked instead of assuming the box was checked, so the same handler shows or hides
    /// the second distance combo for either state.
    /// </summary>
    private void AlternateUnits_Checked(object sender, RoutedEventArgs e)
    {
      if (AlternateUnits.IsChecked == true)
      {
        ComboDistanceUnitsGUI.Visibility = Visibility.Visible;
        UnitsSheets.Visibility = Visibility.Visible;
      }
      else
      {
        // Hidden rather than Collapsed keeps the layout space, so the other controls don't shift
        // when the box is toggled.
        ComboDistanceUnitsGUI.Visibility = Visibility.Hidden;
        UnitsSheets.Visibility = Visibility.Hidden;
      }
    }
  }
}
