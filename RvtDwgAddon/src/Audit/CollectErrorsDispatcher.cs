/*
 * Two ways to handle error messages sit behind one interface. CollectErrorsDispatcher keeps
 * messages in a list and can turn them into a byte layout and back: an Int32 count, then for each
 * message an Int32 byte length followed by its UTF-16 bytes. ErrorDialogDispatcher shows each
 * message in a modal dialog. It remembers the messages the user chose to ignore and moves calls
 * from other threads onto the dialog's dispatcher thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Interop;

namespace RvtDwgAddon.Audit
{
  interface IErrorDispatcher
  {
    void ProcessError(string msg);
  }

  class CollectErrorsDispatcher : IErrorDispatcher
  {
    private List<string> _errorList = new List<string>();
    public CollectErrorsDispatcher()
    {
    }

    /// <summary>
    /// Reads the layout written by GetBinaryData. A null or empty array leaves the list empty.
    /// Example: one message "ab" is 12 bytes (count 1, length 4, then 4 bytes of text).
    /// </summary>
    public CollectErrorsDispatcher(byte[] data)
    {
      if (data != null && data.Length > 0)
      {
        Int32 index = 0;

        Int32 count = BitConverter.ToInt32(data, index);
        index += sizeof(Int32);

        for (Int32 n = 0; n < count; n++)
        {
          Int32 strSizeInBytes = BitConverter.ToInt32(data, index);
          index += sizeof(Int32);

          string s = Encoding.Unicode.GetString(data, index, strSizeInBytes);
          index += strSizeInBytes;

          _errorList.Add(s);
        }
      }
    }

    public IList<string> GetErrors()
    {
      return _errorList;
    }

    public void Reset()
    {
      _errorList.Clear();
    }

    public void ProcessError(string msg)
    {
      _errorList.Add(msg);
    }

    /// <summary>
    /// Returns null, not an empty array, when there are no messages.
    /// </summary>
    public byte[] GetBinaryData()
    {
      byte[] binData = null;
      Int32 nbOfMsg = _errorList.Count;
      if (nbOfMsg > 0)
      {
        // One Int32 for the count plus one Int32 length per message; text bytes are added below.
        // With messages "ab" and "c": 4 + 2*4 + 4 + 2 = 18.
        Int32 totalSize = 4 + nbOfMsg * 4;
        foreach (string s in _errorList)
        {
          totalSize += Encoding.Unicode.GetByteCount(s);
        }

        binData = new Byte[totalSize];
        var st = new MemoryStream(binData, true);
        st.Write(BitConverter.GetBytes(nbOfMsg), 0, 4);
        foreach (String strMsg in _errorList)
        {
          int strSize = Encoding.Unicode.GetByteCount(strMsg);
          st.Write(BitConverter.GetBytes(strSize), 0, 4);
          st.Write(Encoding.Unicode.GetBytes(strMsg), 0, strSize);
        }
      }
      return binData;
    }
  }

  class ErrorDialogDispatcher : IErrorDispatcher
  {
    private List<string> _IgnoredMessages = new List<string>();
    private SCAssertDlg _dlgDummy = new SCAssertDlg("");

    public void ProcessError(string message)
    {
      // Null or empty messages are never looked up in the ignore list, so they always reach the
      // dialog.
      if (!string.IsNullOrEmpty(message))
      {
        if (_IgnoredMessages.Contains(message))
        {
          return;
        }
      }

      // The dummy dialog binds to the thread that built this dispatcher. From any other thread the
      // dialog is queued asynchronously, so ProcessError returns before the user answers.
      if (_dlgDummy.Dispatcher.Thread == System.Threading.Thread.CurrentThread)
      {
        ShowAssertDlg(message);
      }
      else
      {
        _dlgDummy.Dispatcher.InvokeAsync(() => ShowAssertDlg(message));
      }
    }

    public void ShowAssertDlg(string message)
    {
      SCAssertDlg dlg = new SCAssertDlg(message);

      WindowInteropHelper helper = new WindowInteropHelper(dlg);
      if (helper != null)
      {
        // Owns the dialog with the process's main window so it stays in front of it.
        helper.Owner = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
      }
      dlg.ShowDialog();

      // Clearing runs before the ignore-all check, so a message ignored in the same dialog that
      // resets the list is still kept.
      if (dlg.ResetAllIgnored)
      {
        _IgnoredMessages.Clear();
      }

      if (dlg.Result == SCAssertDlg.SCAssertResult.kIgnoreAll && !string.IsNullOrEmpty(message))
      {
        _IgnoredMessages.Add(message);
      }

      // On kCrash, a debugger breaks in if one is attached; otherwise the message is thrown as an
      // exception out of ShowAssertDlg.
      if (dlg.Result == SCAssertDlg.SCAssertResult.kCrash)
      {
        if (System.Diagnostics.Debugger.IsAttached)
        {
          System.Diagnostics.Debugger.Break();
        }
        else
        {
          throw new Exception(message);
        }
      }
    }
  }
}
