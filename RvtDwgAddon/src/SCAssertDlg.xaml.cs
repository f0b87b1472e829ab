/*
 * Window for an assertion failure that shows the message and the stack trace captured at
 * construction. After it closes, it reports the user's choice through Result and ResetAllIgnored.
 */
using System;
using System.Windows;

namespace RvtDwgAddon
{
    /// <summary>
    /// Interaction logic for SCAssertDlg.xaml
    /// </summary>
    internal partial class SCAssertDlg : Window
    {
        public enum SCAssertResult
        {
            kIgnore,
            kIgnoreAll,
            kCrash
        }

        public SCAssertResult Result
        {
            get; set;
        }

        public bool ResetAllIgnored
        {
            get; set;
        }

        public SCAssertDlg(string message)
        {
            InitializeComponent();
            ResetAllIgnored = false;
            // kIgnore is the default, so closing the window without pressing a button reports
            // ignore.
            Result = SCAssertResult.kIgnore;
            tbMessage.Text = message;
            // Environment.StackTrace is taken here, so it includes this constructor's frames above
            // the caller's.
            tbStack.Text = Environment.StackTrace;
        }

        private void btnIgnore_Click(object sender, RoutedEventArgs e)
        {
            Result = SCAssertResult.kIgnore;
            Close();
        }

        private void btnIgnoreAll_Click(object sender, RoutedEventArgs e)
        {
            Result = SCAssertResult.kIgnoreAll;
            Close();
        }

        private void btnCrash_Click(object sender, RoutedEventArgs e)
        {
            Result = SCAssertResult.kCrash;
            Close();
        }

        private void btnResetAllIgnored_Click(object sender, RoutedEventArgs e)
        {
            // Only sets the flag; the window stays open so the user still chooses an outcome.
            ResetAllIgnored = true;
        }

        private void btnSaveMessage_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog saveDialog = new Microsoft.Win32.SaveFileDialog();
            saveDialog.Filter = "Revit dwg addon - assert (*.txt)|*.txt";
            saveDialog.FileName = "RvtDwgAddon_AssertMessage.txt";
            var result = saveDialog.ShowDialog();
            if (result == true)
            {
                // The file holds the message, a blank line, then the stack; cancelling writes
                // nothing.
                System.IO.File.WriteAllText(saveDialog.FileName, tbMessage.Text + "\n\n" + tbStack.Text);
            }
        }
    }
}
