/*
 * Settings window whose check boxes load values from SteelDwgSettingsManager on opening and write
 * each option back as soon as its box changes, so there is no separate save step. Escape closes
 * the window.
 */
using System.Windows;
using System.Windows.Input;

namespace RvtDwgAddon
{
  /// <summary>
  /// Interaction logic for SettingsDlg.xaml
  /// </summary>
  internal partial class SettingsDlg : Window
  {
    public SettingsDlg()
    {
      InitializeComponent();
      chkDrawCADEntities.IsChecked = SteelDwgSettingsManager.Instance.DrawCADEntities;
      // "Disable" boxes show the inverse of the setting: EnableAudit true leaves the box
      // unchecked.
      chkDisableAudit.IsChecked = !SteelDwgSettingsManager.Instance.EnableAudit;
      chkDisableErrorMessages.IsChecked = !SteelDwgSettingsManager.Instance.EnableErrorMessages;
    }

    private void MainWindow_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Escape)
      {
        Close();
      }
    }

    private void chkDrawCADEntitiesChanged(object sender, RoutedEventArgs e)
    {
      SteelDwgSettingsManager.Instance.DrawCADEntities = (bool)chkDrawCADEntities.IsChecked;
    }
    private void chkDisableAuditChanged(object sender, RoutedEventArgs e)
    {
      // Inverted back on write: checking the box stores EnableAudit = false.
      SteelDwgSettingsManager.Instance.EnableAudit = !(bool)chkDisableAudit.IsChecked;
    }
    private void chkRegenUsingAModelerChanged(object sender, RoutedEventArgs e)
    {
      SteelDwgSettingsManager.Instance.RegenUsingAModeler = (bool)chkRegenUsingAModeler.IsChecked;
    }
    private void chkDisableErrorMessagesChanged(object sender, RoutedEventArgs e)
    {
      SteelDwgSettingsManager.Instance.EnableErrorMessages = !(bool)chkDisableErrorMessages.IsChecked;
    }
  }
}
