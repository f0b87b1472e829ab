// Stand-in for the native runtime types the host API's mixed-mode module names (C runtime start-up, ATL strings, list/set/dictionary conversion tags).
using System.Runtime.InteropServices;

namespace CrtImplementationDetails
{
    internal enum Progress
    {
        NotStarted,
        Started,
        Finished
    }

    /// <summary>
    /// Start-up state of the module: the handle of its current failure message.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct LanguageSupport
    {
        private long m_handle;
    }

    internal class ThisModule
    {
    }
}

namespace ATL
{
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct d { private long m_data; }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct g { private long m_data; }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct IAtlStringMgr { private long m_vtable; }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct CAtlComModule { private long m_data; }
}

namespace c
{
    internal struct __clr_placement_new_t
    {
    }
}

/// <summary>
/// A GC handle kept in native memory (8 bytes).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct q
{
    private long m_handle;
}

[StructLayout(LayoutKind.Sequential, Size = 40)]
internal struct _RTL_CRITICAL_SECTION
{
}

internal enum JournalCommentOutput
{
    Default,
    TimeStamped
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct __std_exception_data
{
}

[StructLayout(LayoutKind.Sequential, Size = 32)]
internal struct _s__ThrowInfo
{
}

/// <summary>
/// Tags that pick the list, set or dictionary overload of a conversion.
/// </summary>
internal struct _api_publictype_tag_ilist
{
}

internal struct _api_publictype_tag_iset
{
}

internal struct _api_publictype_tag_idictionary
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct _EXCEPTION_POINTERS
{
}
