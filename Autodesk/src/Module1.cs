/*
 * Converts objects between a public API layer and a proxy layer in both directions, for single
 * values, interface implementations, lists, sets and dictionaries, and registers public-to-proxy
 * type pairs; it also keeps the module's load, unload and exit-list state. Proxy to public goes
 * through creators looked up in PublicAPIRuntimeMap, public to proxy through getProxy or m_proxy,
 * and interfaces through managed or native wrappers. InitializeLanguageSupport, DomainUnload and
 * Cleanup share the domain count eq and a GCHandle at the start of the LanguageSupport block that
 * names the failing stage, so ConstructLanguageSupport must run before any SetHandleTarget.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using b = CrtImplementationDetails;

internal partial class Module1
{
    /// <summary>
    /// Set to 1 by the first DomainUnload that gets past the Initialized check, through
    /// Interlocked.Exchange, so any later unload call returns early; ResetUninitialized sets it
    /// back to 0. FixedAddressValueType keeps each of these static value-type fields at one address
    /// for its whole lifetime, so native code can hold a pointer to it.
    /// </summary>
    [FixedAddressValueType]
    internal static int Uninitialized;

    /// <summary>
    /// Progress of the vtable stage as a b.Progress value; ResetInitializedVtables returns it to
    /// NotStarted.
    /// </summary>
    [FixedAddressValueType]
    internal static b.Progress InitializedVtables;

    /// <summary>
    /// Progress of the native stage; ResetInitializedNative returns it to NotStarted.
    /// </summary>
    [FixedAddressValueType]
    internal static b.Progress InitializedNative;

    /// <summary>
    /// Read by DomainUnload, where 0 means this domain never finished loading and unload does
    /// nothing; ResetInitialized returns it to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int Initialized;

    /// <summary>
    /// Cleared to false by ResetIsDefaultDomain.
    /// </summary>
    [FixedAddressValueType]
    internal static bool IsDefaultDomain;

    /// <summary>
    /// Per-process and per-domain stages each keep their own Progress value, so one can be reset to
    /// NotStarted without touching the other.
    /// </summary>
    [FixedAddressValueType]
    internal static b.Progress InitializedPerProcess;

    [FixedAddressValueType]
    internal static b.Progress InitializedPerAppDomain;

    /// <summary>
    /// End of the filled part of the per-domain exit list; _initatexit_app_domain gives it the same
    /// encoded value as the begin pointer, which means the list holds no entries yet.
    /// </summary>
    [FixedAddressValueType]
    internal unsafe static delegate*<void>* __onexitend_app_domain;

    /// <summary>
    /// Raw pointer form of a GCHandle. GetLockHandle turns a non-null value back into a handle, and
    /// ConstructLock sets it to null before lv runs.
    /// </summary>
    [FixedAddressValueType]
    internal unsafe static void* LockHandle;

    /// <summary>
    /// Number of AddLockRef calls not yet matched by RemoveLockRef. AddLockRef restarts it at 0
    /// whenever it has to create a new lock object, and RemoveLockRef runs lx when it drops to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int LockRefCount;

    /// <summary>
    /// Capacity of the per-domain exit list in entries: 32 after _initatexit_app_domain, which is
    /// the 256 allocated bytes divided by 8 bytes per function pointer.
    /// </summary>
    [FixedAddressValueType]
    internal static ulong __exit_list_size_app_domain;

    /// <summary>
    /// Start of the per-domain exit list, held in EncodePointer form; it has to go through
    /// DecodePointer before it can be dereferenced.
    /// </summary>
    [FixedAddressValueType]
    internal unsafe static delegate*<void>* __onexitbegin_app_domain;

    /// <summary>
    /// Reverses EncodePointer for a value encoded in this process. The ReliabilityContract declares
    /// that the call succeeds and does not corrupt state, which allows it inside constrained
    /// execution regions.
    /// </summary>
    [System.Security.SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("KERNEL32.dll")]
    public unsafe static extern void* DecodePointer(void* _Ptr);

    /// <summary>
    /// Encodes a pointer with a per-process value, so the stored form differs from the raw address;
    /// _initatexit_m and _initatexit_app_domain store their list starts this way.
    /// </summary>
    [System.Security.SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("KERNEL32.dll")]
    public unsafe static extern void* EncodePointer(void* _Ptr);

    /// <summary>
    /// Cdecl has the caller remove the arguments from the stack. SetLastError makes the runtime
    /// save the native last-error value after the call, where Marshal.GetLastWin32Error can read
    /// it. The same two settings apply to every DllImport below that names this module.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("Module1.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?d_AzV4_InputNumberCStringChecker@@YAHPEBDI@Z", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe ATL.d* ConstructString(ATL.d* p0, char* p1);

    /// <summary>
    /// Takes the same ATL.g pointer type that ConstructSimpleString takes and returns, so the two
    /// calls work on the same kind of block.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("Module1.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?d_Az_ListDef@@YAXQEAUd_Arecord_tag@@@Z", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void DestructSimpleString(ATL.g* p0);

    /// <summary>
    /// Returns the string manager pointer type that ConstructSimpleString expects as its second
    /// argument.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("Module1.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??0PropertySpec@Bentley@Tekla@@QEAA@UBSTR@@0AEBUERROR_LOAD_ERROR_HANDLING@12@@Z", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe ATL.IAtlStringMgr* AfxGetStringManager();

    /// <summary>
    /// Returns the same pointer type it takes first, so a caller can chain the result into
    /// DestructSimpleString.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("Module1.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??$?0ABV?$CComQIPtr@UIDispatch@@$1?IID_IDispatch@@3U_GUID@@B@ATL@@$0A@@atl@@@?$CComQIPtr@UIHEFileBuilderEvents@@$1?IID_IHEFileBuilderEvents@@3U_GUID@@B@ATL@@$0A@@atl@@QEAA@AEBV01@@Z", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe ATL.g* ConstructSimpleString(ATL.g* p0, ATL.IAtlStringMgr* p1);

    /// <summary>
    /// With MethodImplOptions.Unmanaged and no DllImport, the body is native code rather than IL.
    /// PreserveSig keeps the signature exactly as declared, with no HRESULT rewriting.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe void delete(void* p0);

    /// <summary>
    /// The @ prefix lets the keyword new serve as a method name; the argument is a 64-bit byte
    /// count and the result a raw pointer.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe void* @new(ulong p0);

    /// <summary>
    /// Takes the AString pointer type that CopyAString and WriteJournalComment also work on.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("Module1.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??$new@$$BY0A@$$CBD@?$AFX_Qt_InternalText@$$CBD@@SAPEBDI@Z", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void DestructAString(AString* p0);

    /// <summary>
    /// MarshalAs U1 passes each bool as a single byte, not as the four-byte value that platform
    /// calls use for bool by default, so both flags line up with a one-byte native parameter.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("Module1.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??0?$AFX_Qt_InternalText@$$CBD@@QEAA@PEBDW4Format@JournalCommentOutput@@@Z", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void WriteJournalComment(AString* p0, [MarshalAs(UnmanagedType.U1)] bool p1, [MarshalAs(UnmanagedType.U1)] bool p2, JournalCommentOutput p3);

    /// <summary>
    /// Windows fills the critical section at p0, taking p1 as the spin count and p2 as flags, and
    /// returns nonzero on success and zero on failure.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe int InitializeCriticalSectionEx(_RTL_CRITICAL_SECTION* p0, uint p1, uint p2);

    /// <summary>
    /// Takes and returns a CAtlComModule pointer; DestructAtlComModule and TermAtlComModule below
    /// take the same pointer type.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe ATL.CAtlComModule* ConstructAtlComModule(ATL.CAtlComModule* p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe void DestructAtlComModule(ATL.CAtlComModule* p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe void TermAtlComModule(ATL.CAtlComModule* p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("Module1.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?fnFree@AFX_SDP@@YAXPEAX@Z", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void free(void* p0);

    /// <summary>
    /// Raises a native C++ exception for the object at p0, described by the throw information at
    /// p1; control does not come back to the caller normally.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("Module1.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_CxxThrowException", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

    /// <summary>
    /// Sized form of delete: besides the block it takes the block's size in bytes.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe void delete(void* p0, ulong p1);

    /// <summary>
    /// Works on two __std_exception_data blocks; __std_exception_destroy below takes one such
    /// block.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("Module1.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?scrt_uninitialize_crt@@YAX_N0@Z", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void __std_exception_copy(__std_exception_data* p0, __std_exception_data* p1);

    /// <summary>
    /// Takes a block and a 64-bit size, like the sized delete above.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe void DeleteArray(void* p0, ulong p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("Module1.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?scrt_is_nonwritable_executable_data@@YAHPEAX0_K@Z", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void __std_exception_destroy(__std_exception_data* p0);

    /// <summary>
    /// Takes and returns AString pointers, the type DestructAString also takes.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("Module1.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?PassThroughString@@YAHPEBD@Z", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe AString* CopyAString(AString* p0, AString* p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("Module1.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxUnregisterExceptionObject", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("Module1.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxQueryExceptionSize", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern int __CxxQueryExceptionSize();

    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("Module1.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxDetectRethrow", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int __CxxDetectRethrow(void* p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("Module1.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxRegisterExceptionObject", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("Module1.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxExceptionFilter", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("Module1.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__FrameUnwindFilter", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe void* _getFiberPtrId();

    /// <summary>
    /// Runs the C runtime's exit processing without ending the process; in this class it is reached
    /// only from UninitializeDefaultDomainCallback, and only when es is set.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("Module1.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_cexit", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void _cexit();

    /// <summary>
    /// Pauses the calling thread for the given number of milliseconds.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("Module1.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Sleep", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void Sleep(uint p0);

    /// <summary>
    /// Ends the process abnormally; it does not return.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("Module1.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "abort", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void abort();

    /// <summary>
    /// Sets up the value that native stack-buffer checks compare against; it takes no arguments and
    /// returns nothing.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern void __security_init_cookie();

    /// <summary>
    /// Does no checking of its own, and the int that _atexit_m returns is not read.
    /// </summary>
    internal unsafe static void RegisterExitProcedure()
    {
        // fs is added to the managed exit list kept by _atexit_m.
        _atexit_m(&fs);
    }

    /// <summary>
    /// Has the object-in, object-out form that the ToPublic methods use when they invoke a
    /// PublicAPICreator. The argument goes to the constructor as it is, including null.
    /// </summary>
    internal static object AsyncWarnings_AsyncWarningsProxy_Creator(object pProxy)
    {
        // Each creator wraps the given proxy in a new public object and does not look for an
        // existing one.
        return new AsyncWarnings(pProxy);
    }

    /// <summary>
    /// Records a type pair only; no object is created and no creator is attached by this call.
    /// </summary>
    internal static void RegisterAsyncWarningsTypeMap()
    {
        Type type = typeof(Autodesk.Revit.Proxy.DB.Steel.AsyncWarningsProxy);
        // Maps the public type to its proxy type so conversions can find one from the other.
        PublicAPITypeMap.registerPublicTypeMap(typeof(AsyncWarnings), type);
    }

    /// <summary>
    /// Same pairing for ExtRevitDwgHost and its proxy type.
    /// </summary>
    internal static void RegisterExtRevitDwgHostTypeMap()
    {
        Type type = typeof(Autodesk.Revit.Proxy.DB.Steel.ExtRevitDwgHostProxy);
        PublicAPITypeMap.registerPublicTypeMap(typeof(ExtRevitDwgHost), type);
    }

    /// <summary>
    /// A proxy that wraps a managed object gives back that object; any other proxy is wrapped in a
    /// new IFITRunnerProxy. On a null proxy, or a wrapper whose managed object is null, pPublic is
    /// left as it was on entry.
    /// </summary>
    internal static void ToPublic(Autodesk.Revit.Proxy.DB.Steel.IFITRunnerBase pProxy, ref IFITRunner pPublic)
    {
        if (pProxy != null)
        {
            IFITRunnerManagedWrapper iFITRunnerManagedWrapper;
            // A managed wrapper already holds a managed object, so that object is handed back
            // rather than building a proxy around a wrapper.
            if ((iFITRunnerManagedWrapper = pProxy as IFITRunnerManagedWrapper) != null)
            {
                object managedIFITRunner = iFITRunnerManagedWrapper.getManagedIFITRunner();
                if (null != managedIFITRunner)
                {
                    // If the managed object does not implement IFITRunner, the as cast stores
                    // null.
                    pPublic = managedIFITRunner as IFITRunner;
                }
            }
            else
            {
                // If pProxy is neither a managed nor a native wrapper, the as cast passes null
                // into the IFITRunnerProxy constructor.
                pPublic = new IFITRunnerProxy(pProxy as Autodesk.Revit.Proxy.DB.Steel.IFITRunnerNativeWrapper);
            }
        }
    }

    /// <summary>
    /// The reverse of ToPublic: a public object that already wraps a proxy yields that proxy back
    /// rather than a second wrapper, and any other implementation gets a managed wrapper made for
    /// the IFITRunner interface.
    /// </summary>
    internal static void ToProxy(IFITRunner pPublic, ref Autodesk.Revit.Proxy.DB.Steel.IFITRunnerBase pProxy)
    {
        if (pPublic == null)
        {
            pProxy = null;
            return;
        }
        IFITRunnerProxy iFITRunnerProxy;
        // Testing for IFITRunnerProxy first stops wrappers from stacking up. For example, a proxy
        // turned public by ToPublic and passed back here yields the same proxy, not a wrapper
        // around its public form.
        if ((iFITRunnerProxy = pPublic as IFITRunnerProxy) != null)
        {
            pProxy = iFITRunnerProxy.getProxy();
            return;
        }
        // Yields null if no wrapper creator exists for the type or the wrapper is not an
        // IFITRunnerBase.
        pProxy = MapOfManagedWrapperCreators.createManagedWrapper(pPublic, typeof(IFITRunner)) as Autodesk.Revit.Proxy.DB.Steel.IFITRunnerBase;
    }

    /// <summary>
    /// Wraps the proxy in a new FITManager each time it is called.
    /// </summary>
    internal static object FITManager_FITManagerProxy_Creator(object pProxy)
    {
        return new FITManager(pProxy);
    }

    internal static void RegisterFITManagerTypeMap()
    {
        Type type = typeof(Autodesk.Revit.Proxy.DB.Steel.FITManagerProxy);
        PublicAPITypeMap.registerPublicTypeMap(typeof(FITManager), type);
    }

    /// <summary>
    /// Takes no input and returns nothing; all of its effect comes from the create call.
    /// </summary>
    internal static void CreateIFITRunnerInterfaceWrapperCreator()
    {
        IFITRunnerInterfaceWrapperCreator.create();
    }

    /// <summary>
    /// A new FramingProfileServiceData is made on every call, so two calls with the same proxy give
    /// two different public objects.
    /// </summary>
    internal static object FramingProfileServiceData_FramingProfileServiceDataProxy_Creator(object pProxy)
    {
        return new FramingProfileServiceData(pProxy);
    }

    internal static void RegisterFramingProfileServiceDataTypeMap()
    {
        Type type = typeof(Autodesk.Revit.Proxy.DB.Steel.FramingProfileServiceDataProxy);
        PublicAPITypeMap.registerPublicTypeMap(typeof(FramingProfileServiceData), type);
    }

    internal static object HoleDefinitionServiceData_HoleDefinitionServiceDataProxy_Creator(object pProxy)
    {
        return new HoleDefinitionServiceData(pProxy);
    }

    /// <summary>
    /// This pair uses the Structure proxy namespace, not the Steel one used by most pairs around
    /// it.
    /// </summary>
    internal static void RegisterHoleDefinitionServiceDataTypeMap()
    {
        Type type = typeof(Autodesk.Revit.Proxy.DB.Structure.HoleDefinitionServiceDataProxy);
        PublicAPITypeMap.registerPublicTypeMap(typeof(HoleDefinitionServiceData), type);
    }

    /// <summary>
    /// Each Create...WrapperCreator method makes one create call with no arguments and no result.
    /// </summary>
    internal static void CreateIFramingProfileServerInterfaceWrapperCreator()
    {
        IFramingProfileServerInterfaceWrapperCreator.create();
    }

    internal static void CreateIHoleDefinitionServerInterfaceWrapperCreator()
    {
        IHoleDefinitionServerInterfaceWrapperCreator.create();
    }

    internal static void CreateIModelessUIInterfaceWrapperCreator()
    {
        IModelessUIInterfaceWrapperCreator.create();
    }

    internal static void CreateIModifyConnectionParametersServerInterfaceWrapperCreator()
    {
        IModifyConnectionParametersServerInterfaceWrapperCreator.create();
    }

    internal static void CreateIModifyConnectionRangesServerInterfaceWrapperCreator()
    {
        IModifyConnectionRangesServerInterfaceWrapperCreator.create();
    }

    internal static void CreateISteelElementInterfaceWrapperCreator()
    {
        ISteelElementInterfaceWrapperCreator.create();
    }

    /// <summary>
    /// Same pattern as the IFITRunner conversion: a managed wrapper yields its object, anything
    /// else gets a new ISteelElementProxy, and a null proxy leaves pPublic unchanged.
    /// </summary>
    internal static void ToPublic(Autodesk.Revit.Proxy.DB.Steel.ISteelElementBase pProxy, ref ISteelElement pPublic)
    {
        if (pProxy != null)
        {
            ISteelElementManagedWrapper iSteelElementManagedWrapper;
            if ((iSteelElementManagedWrapper = pProxy as ISteelElementManagedWrapper) != null)
            {
                object managedISteelElement = iSteelElementManagedWrapper.getManagedISteelElement();
                if (null != managedISteelElement)
                {
                    pPublic = managedISteelElement as ISteelElement;
                }
            }
            else
            {
                // As in the IFITRunner case, a proxy that is not a native wrapper reaches the
                // ISteelElementProxy constructor as null.
                pPublic = new ISteelElementProxy(pProxy as Autodesk.Revit.Proxy.DB.Steel.ISteelElementNativeWrapper);
            }
        }
    }

    /// <summary>
    /// A public object that already wraps a proxy yields it directly; any other implementation gets
    /// a managed wrapper made for ISteelElement.
    /// </summary>
    internal static void ToProxy(ISteelElement pPublic, ref Autodesk.Revit.Proxy.DB.Steel.ISteelElementBase pProxy)
    {
        if (pPublic == null)
        {
            pProxy = null;
            return;
        }
        ISteelElementProxy iSteelElementProxy;
        // A public object built by ToPublic from a native proxy is an ISteelElementProxy, so
        // converting it back gives that proxy and not a managed wrapper.
        if ((iSteelElementProxy = pPublic as ISteelElementProxy) != null)
        {
            pProxy = iSteelElementProxy.getProxy();
            return;
        }
        pProxy = MapOfManagedWrapperCreators.createManagedWrapper(pPublic, typeof(ISteelElement)) as Autodesk.Revit.Proxy.DB.Steel.ISteelElementBase;
    }

    internal static void CreateISteelModelCallbackInterfaceWrapperCreator()
    {
        ISteelModelCallbackInterfaceWrapperCreator.create();
    }

    internal static void CreateISteelModelLibraryInterfaceWrapperCreator()
    {
        ISteelModelLibraryInterfaceWrapperCreator.create();
    }

    /// <summary>
    /// Only this direction is provided for IModelessUI; an existing IModelessUIProxy is unwrapped,
    /// anything else is wrapped.
    /// </summary>
    internal static void ToProxy(IModelessUI pPublic, ref Autodesk.Revit.Proxy.UI.IModelessUIBase pProxy)
    {
        if (pPublic == null)
        {
            pProxy = null;
            return;
        }
        IModelessUIProxy iModelessUIProxy;
        // Unwrapping here means IModelessUIProxy objects never get a second, managed wrapper.
        if ((iModelessUIProxy = pPublic as IModelessUIProxy) != null)
        {
            pProxy = iModelessUIProxy.getProxy();
            return;
        }
        // The wrapper creator is looked up by the IModelessUI interface type, not by the runtime
        // type of pPublic.
        pProxy = MapOfManagedWrapperCreators.createManagedWrapper(pPublic, typeof(IModelessUI)) as Autodesk.Revit.Proxy.UI.IModelessUIBase;
    }

    /// <summary>
    /// Creator of the same form as the others: one new public object per call, built around the
    /// given proxy.
    /// </summary>
    internal static object ModelessUIManager_ModelessUIManagerProxy_Creator(object pProxy)
    {
        return new ModelessUIManager(pProxy);
    }

    internal static void RegisterModelessUIManagerTypeMap()
    {
        Type type = typeof(Autodesk.Revit.Proxy.UI.ModelessUIManagerProxy);
        PublicAPITypeMap.registerPublicTypeMap(typeof(ModelessUIManager), type);
    }

    internal static object ModifyConnectionParametersServiceData_ModifyConnectionParametersServiceDataProxy_Creator(object pProxy)
    {
        return new ModifyConnectionParametersServiceData(pProxy);
    }

    internal static void RegisterModifyConnectionParametersServiceDataTypeMap()
    {
        // The public type and the proxy type are registered as a pair in a single call; the order
        // is public type first, proxy type second.
        Type type = typeof(Autodesk.Revit.Proxy.DB.Structure.ModifyConnectionParametersServiceDataProxy);
        PublicAPITypeMap.registerPublicTypeMap(typeof(ModifyConnectionParametersServiceData), type);
    }

    internal static object ModifyConnectionRangesServiceData_ModifyConnectionRangesServiceDataProxy_Creator(object pProxy)
    {
        return new ModifyConnectionRangesServiceData(pProxy);
    }

    internal static void RegisterModifyConnectionRangesServiceDataTypeMap()
    {
        Type type = typeof(Autodesk.Revit.Proxy.DB.Structure.ModifyConnectionRangesServiceDataProxy);
        PublicAPITypeMap.registerPublicTypeMap(typeof(ModifyConnectionRangesServiceData), type);
    }

    internal static object SteelBeamVoidInterval_SteelBeamVoidIntervalProxy_Creator(object pProxy)
    {
        return new SteelBeamVoidInterval(pProxy);
    }

    internal static void RegisterSteelBeamVoidIntervalTypeMap()
    {
        Type type = typeof(Autodesk.Revit.Proxy.DB.Steel.SteelBeamVoidIntervalProxy);
        PublicAPITypeMap.registerPublicTypeMap(typeof(SteelBeamVoidInterval), type);
    }

    /// <summary>
    /// Registers the pair only; no object is made.
    /// </summary>
    internal static void RegisterSteelConnectionUtilTypeMap()
    {
        Type type = typeof(Autodesk.Revit.Proxy.DB.Steel.SteelConnectionUtilProxy);
        PublicAPITypeMap.registerPublicTypeMap(typeof(SteelConnectionUtil), type);
    }

    /// <summary>
    /// Each call makes a new SteelElementGeometryData around the same proxy object it is given.
    /// </summary>
    internal static object SteelElementGeometryData_SteelElementGeometryDataProxy_Creator(object pProxy)
    {
        return new SteelElementGeometryData(pProxy);
    }

    internal static void RegisterSteelElementGeometryDataTypeMap()
    {
        Type type = typeof(Autodesk.Revit.Proxy.DB.Steel.SteelElementGeometryDataProxy);
        PublicAPITypeMap.registerPublicTypeMap(typeof(SteelElementGeometryData), type);
    }

    internal static object SteelElementGeometryHistoryData_SteelElementGeometryHistoryDataProxy_Creator(object pProxy)
    {
        return new SteelElementGeometryHistoryData(pProxy);
    }

    internal static void RegisterSteelElementGeometryHistoryDataTypeMap()
    {
        Type type = typeof(Autodesk.Revit.Proxy.DB.Steel.SteelElementGeometryHistoryDataProxy);
        PublicAPITypeMap.registerPublicTypeMap(typeof(SteelElementGeometryHistoryData), type);
    }

    internal static object SteelElementTempGeometryContainer_SteelElementTempGeometryContainerProxy_Creator(object pProxy)
    {
        return new SteelElementTempGeometryContainer(pProxy);
    }

    internal static void RegisterSteelElementTempGeometryContainerTypeMap()
    {
        Type type = typeof(Autodesk.Revit.Proxy.DB.Steel.SteelElementTempGeometryContainerProxy);
        PublicAPITypeMap.registerPublicTypeMap(typeof(SteelElementTempGeometryContainer), type);
    }

    /// <summary>
    /// Registers the pair only; no object is made.
    /// </summary>
    internal static void RegisterSteelMarksUtilsTypeMap()
    {
        Type type = typeof(Autodesk.Revit.Proxy.DB.Steel.SteelMarksUtilsProxy);
        PublicAPITypeMap.registerPublicTypeMap(typeof(SteelMarksUtils), type);
    }

    internal static object SteelModelSaveBackup_SteelModelSaveBackupProxy_Creator(object pProxy)
    {
        return new SteelModelSaveBackup(pProxy);
    }

    internal static void RegisterSteelModelSaveBackupTypeMap()
    {
        Type type = typeof(Autodesk.Revit.Proxy.DB.Steel.SteelModelSaveBackupProxy);
        PublicAPITypeMap.registerPublicTypeMap(typeof(SteelModelSaveBackup), type);
    }

    internal static object SteelModelInfo_SteelModelInfoProxy_Creator(object pProxy)
    {
        return new SteelModelInfo(pProxy);
    }

    internal static void RegisterSteelModelInfoTypeMap()
    {
        Type type = typeof(Autodesk.Revit.Proxy.DB.Steel.SteelModelInfoProxy);
        PublicAPITypeMap.registerPublicTypeMap(typeof(SteelModelInfo), type);
    }

    /// <summary>
    /// A null proxy, or a wrapper holding null, leaves pPublic at its incoming value, so callers
    /// should pass it in as null.
    /// </summary>
    internal static void ToPublic(Autodesk.Revit.Proxy.DB.Steel.ISteelModelCallbackBase pProxy, ref ISteelModelCallback pPublic)
    {
        if (pProxy != null)
        {
            ISteelModelCallbackManagedWrapper iSteelModelCallbackManagedWrapper;
            if ((iSteelModelCallbackManagedWrapper = pProxy as ISteelModelCallbackManagedWrapper) != null)
            {
                object managedISteelModelCallback = iSteelModelCallbackManagedWrapper.getManagedISteelModelCallback();
                if (null != managedISteelModelCallback)
                {
                    // A managed object that does not implement ISteelModelCallback turns into null
                    // through the as cast, and that null overwrites pPublic.
                    pPublic = managedISteelModelCallback as ISteelModelCallback;
                }
            }
            else
            {
                // Any proxy that is not a managed wrapper is treated as native, and the as cast
                // gives null when it is not an ISteelModelCallbackNativeWrapper.
                pPublic = new ISteelModelCallbackProxy(pProxy as Autodesk.Revit.Proxy.DB.Steel.ISteelModelCallbackNativeWrapper);
            }
        }
    }

    internal static void ToProxy(ISteelModelCallback pPublic, ref Autodesk.Revit.Proxy.DB.Steel.ISteelModelCallbackBase pProxy)
    {
        if (pPublic == null)
        {
            pProxy = null;
            return;
        }
        ISteelModelCallbackProxy iSteelModelCallbackProxy;
        // An ISteelModelCallbackProxy already holds its proxy, so getProxy returns it with no new
        // wrapper.
        if ((iSteelModelCallbackProxy = pPublic as ISteelModelCallbackProxy) != null)
        {
            pProxy = iSteelModelCallbackProxy.getProxy();
            return;
        }
        pProxy = MapOfManagedWrapperCreators.createManagedWrapper(pPublic, typeof(ISteelModelCallback)) as Autodesk.Revit.Proxy.DB.Steel.ISteelModelCallbackBase;
    }

    /// <summary>
    /// Same conversion as for the callback type, for ISteelModelLibrary.
    /// </summary>
    internal static void ToPublic(Autodesk.Revit.Proxy.DB.Steel.ISteelModelLibraryBase pProxy, ref ISteelModelLibrary pPublic)
    {
        if (pProxy != null)
        {
            ISteelModelLibraryManagedWrapper iSteelModelLibraryManagedWrapper;
            if ((iSteelModelLibraryManagedWrapper = pProxy as ISteelModelLibraryManagedWrapper) != null)
            {
                object managedISteelModelLibrary = iSteelModelLibraryManagedWrapper.getManagedISteelModelLibrary();
                if (null != managedISteelModelLibrary)
                {
                    // A wrapper whose managed object is not an ISteelModelLibrary sets pPublic to
                    // null; a wrapper holding null leaves pPublic as it was.
                    pPublic = managedISteelModelLibrary as ISteelModelLibrary;
                }
            }
            else
            {
                pPublic = new ISteelModelLibraryProxy(pProxy as Autodesk.Revit.Proxy.DB.Steel.ISteelModelLibraryNativeWrapper);
            }
        }
    }

    internal static void ToProxy(ISteelModelLibrary pPublic, ref Autodesk.Revit.Proxy.DB.Steel.ISteelModelLibraryBase pProxy)
    {
        if (pPublic == null)
        {
            pProxy = null;
            return;
        }
        ISteelModelLibraryProxy iSteelModelLibraryProxy;
        // Unwrapping first gives a round trip: a library proxy turned public by ToPublic comes
        // back here as the same proxy.
        if ((iSteelModelLibraryProxy = pPublic as ISteelModelLibraryProxy) != null)
        {
            pProxy = iSteelModelLibraryProxy.getProxy();
            return;
        }
        pProxy = MapOfManagedWrapperCreators.createManagedWrapper(pPublic, typeof(ISteelModelLibrary)) as Autodesk.Revit.Proxy.DB.Steel.ISteelModelLibraryBase;
    }

    /// <summary>
    /// One new SteelModelManager per call, built around the given proxy.
    /// </summary>
    internal static object SteelModelManager_SteelModelManagerProxy_Creator(object pProxy)
    {
        return new SteelModelManager(pProxy);
    }

    internal static void RegisterSteelModelManagerTypeMap()
    {
        Type type = typeof(Autodesk.Revit.Proxy.DB.Steel.SteelModelManagerProxy);
        PublicAPITypeMap.registerPublicTypeMap(typeof(SteelModelManager), type);
    }

    internal static object SteelProxyElement_SteelProxyElementProxy_Creator(object pProxy)
    {
        return new SteelProxyElement(pProxy);
    }

    internal static void RegisterSteelProxyElementTypeMap()
    {
        Type type = typeof(Autodesk.Revit.Proxy.DB.Steel.SteelProxyElementProxy);
        PublicAPITypeMap.registerPublicTypeMap(typeof(SteelProxyElement), type);
    }

    /// <summary>
    /// Registers the pair only; no object is made.
    /// </summary>
    internal static void RegisterStructuralConnectionBaseUtilTypeMap()
    {
        Type type = typeof(Autodesk.Revit.Proxy.DB.Steel.StructuralConnectionBaseUtilProxy);
        PublicAPITypeMap.registerPublicTypeMap(typeof(StructuralConnectionBaseUtil), type);
    }

    internal static void RegisterStructuralCmdUtilTypeMap()
    {
        Type type = typeof(Autodesk.Revit.Proxy.DB.Steel.StructuralCmdUtilProxy);
        PublicAPITypeMap.registerPublicTypeMap(typeof(StructuralCmdUtil), type);
    }

    /// <summary>
    /// The object is cast to APIObject to get its proxy; a proxy of another kind becomes null
    /// through the as cast.
    /// </summary>
    internal static void ToProxy(GeometryObject pPublicObj, ref Autodesk.Revit.Proxy.DB.GeometryObjectProxy pProxyObj)
    {
        if (pPublicObj == null)
        {
            pProxyObj = null;
        }
        else
        {
            // The explicit cast to APIObject throws InvalidCastException if the object does not
            // derive from it; only the later as cast turns a proxy of the wrong kind into null.
            pProxyObj = ((APIObject)pPublicObj).getProxy() as Autodesk.Revit.Proxy.DB.GeometryObjectProxy;
        }
    }

    internal static void ToProxy(Solid pPublicObj, ref Autodesk.Revit.Proxy.DB.SolidProxy pProxyObj)
    {
        if (pPublicObj == null)
        {
            pProxyObj = null;
        }
        else
        {
            // Same route as the GeometryObject conversion above, narrowed to SolidProxy.
            pProxyObj = ((APIObject)pPublicObj).getProxy() as Autodesk.Revit.Proxy.DB.SolidProxy;
        }
    }

    /// <summary>
    /// Output keeps input order and length; null elements stay null instead of being dropped.
    /// </summary>
    internal static void ToProxy(IList<FailureMessage> publicList, ref IList<Autodesk.Revit.Proxy.DB.FailureMessageProxy> proxyList, _api_publictype_tag_ilist tag)
    {
        if (publicList == null)
        {
            proxyList = null;
            return;
        }
        // The capacity is set to the input count so the list does not grow while being filled. For
        // 5 failure messages, two of them null, the result holds 5 entries with nulls in the same
        // two positions.
        proxyList = new List<Autodesk.Revit.Proxy.DB.FailureMessageProxy>(publicList.Count);
        using (IEnumerator<FailureMessage> enumerator = publicList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                FailureMessage current = enumerator.Current;
                // The tag parameter is not read; it only picks this overload among ones with the
                // same list types.
                Autodesk.Revit.Proxy.DB.FailureMessageProxy item = ((current == null) ? null : current.getProxy());
                proxyList.Add(item);
            }
        }
    }

    internal static void ToProxy(IList<CurveLoop> publicList, ref IList<Autodesk.Revit.Proxy.DB.CurveLoopProxy> proxyList, _api_publictype_tag_ilist tag)
    {
        if (publicList == null)
        {
            proxyList = null;
            return;
        }
        proxyList = new List<Autodesk.Revit.Proxy.DB.CurveLoopProxy>(publicList.Count);
        using (IEnumerator<CurveLoop> enumerator = publicList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                CurveLoop current = enumerator.Current;
                // Same rule as the failure-message list: one output entry per input entry, null
                // for null.
                Autodesk.Revit.Proxy.DB.CurveLoopProxy item = ((current == null) ? null : current.getProxy());
                proxyList.Add(item);
            }
        }
    }

    /// <summary>
    /// Guids are values, so this copies element by element into a new list rather than sharing the
    /// caller's list.
    /// </summary>
    internal static void ToPublic(IList<Guid> proxyList, ref IList<Guid> publicList, _api_publictype_tag_ilist tag)
    {
        if (proxyList == null)
        {
            publicList = null;
            return;
        }
        publicList = new List<Guid>(proxyList.Count);
        using (IEnumerator<Guid> enumerator = proxyList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Guid item = enumerator.Current;
                publicList.Add(item);
            }
        }
    }

    /// <summary>
    /// Same value copy as the Guid list. An empty input gives a new empty list, while a null input
    /// gives null.
    /// </summary>
    internal static void ToPublic(IList<int> proxyList, ref IList<int> publicList, _api_publictype_tag_ilist tag)
    {
        if (proxyList == null)
        {
            publicList = null;
            return;
        }
        publicList = new List<int>(proxyList.Count);
        using (IEnumerator<int> enumerator = proxyList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                int item = enumerator.Current;
                publicList.Add(item);
            }
        }
    }

    /// <summary>
    /// pPublicObj is reset to null before each call because ToPublic leaves it unchanged when no
    /// creator is registered, which would otherwise repeat the previous element.
    /// </summary>
    internal static void ToPublic(IList<Autodesk.Revit.Proxy.DB.ElementIdProxy> proxyList, ref IList<ElementId> publicList, _api_publictype_tag_ilist tag)
    {
        if (proxyList == null)
        {
            publicList = null;
            return;
        }
        // Order follows the input. A null proxy and a proxy with no creator both put null at their
        // position.
        publicList = new List<ElementId>(proxyList.Count);
        ElementId pPublicObj = null;
        using (IEnumerator<Autodesk.Revit.Proxy.DB.ElementIdProxy> enumerator = proxyList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Autodesk.Revit.Proxy.DB.ElementIdProxy current = enumerator.Current;
                pPublicObj = null;
                ToPublic(current, ref pPublicObj);
                publicList.Add(pPublicObj);
            }
        }
    }

    /// <summary>
    /// Each XYZ value is converted on its own; keys are copied unchanged, so the dictionary size
    /// matches the input.
    /// </summary>
    internal static void ToPublic(IDictionary<Guid, Autodesk.Revit.Proxy.DB.XYZProxy> proxyDictionary, ref IDictionary<Guid, XYZ> publicDictionary, _api_publictype_tag_idictionary tag)
    {
        if (proxyDictionary == null)
        {
            publicDictionary = null;
            return;
        }
        publicDictionary = new Dictionary<Guid, XYZ>(proxyDictionary.Count);
        XYZ pPublicObj = null;
        using (IEnumerator<KeyValuePair<Guid, Autodesk.Revit.Proxy.DB.XYZProxy>> enumerator = proxyDictionary.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<Guid, Autodesk.Revit.Proxy.DB.XYZProxy> current = enumerator.Current;
                pPublicObj = null;
                Guid key = current.Key;
                Autodesk.Revit.Proxy.DB.XYZProxy value = current.Value;
                ToPublic(value, ref pPublicObj);
                // The source keys are already unique, so Add cannot throw on a duplicate; a value
                // with no creator is stored as null.
                publicDictionary.Add(key, pPublicObj);
            }
        }
    }

    internal static void ToProxy(IList<Guid> publicList, ref IList<Guid> proxyList, _api_publictype_tag_ilist tag)
    {
        if (publicList == null)
        {
            proxyList = null;
            return;
        }
        // A copy, not a shared reference: later changes to publicList do not show in proxyList.
        proxyList = new List<Guid>(publicList.Count);
        using (IEnumerator<Guid> enumerator = publicList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Guid item = enumerator.Current;
                proxyList.Add(item);
            }
        }
    }

    internal static void ToProxy(IList<int> publicList, ref IList<int> proxyList, _api_publictype_tag_ilist tag)
    {
        if (publicList == null)
        {
            proxyList = null;
            return;
        }
        // Same copy for ints: for the input 3, 1, 3 the output is 3, 1, 3, duplicates kept.
        proxyList = new List<int>(publicList.Count);
        using (IEnumerator<int> enumerator = publicList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                int item = enumerator.Current;
                proxyList.Add(item);
            }
        }
    }

    internal static void ToProxy(IList<ElementId> publicList, ref IList<Autodesk.Revit.Proxy.DB.ElementIdProxy> proxyList, _api_publictype_tag_ilist tag)
    {
        if (publicList == null)
        {
            proxyList = null;
            return;
        }
        proxyList = new List<Autodesk.Revit.Proxy.DB.ElementIdProxy>(publicList.Count);
        using (IEnumerator<ElementId> enumerator = publicList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                ElementId current = enumerator.Current;
                // A null ElementId gives a null proxy entry, so the list stays as long as the
                // input.
                Autodesk.Revit.Proxy.DB.ElementIdProxy item = ((current == null) ? null : current.getProxy());
                proxyList.Add(item);
            }
        }
    }

    internal static void ToProxy(IDictionary<Guid, XYZ> publicDictionary, ref IDictionary<Guid, Autodesk.Revit.Proxy.DB.XYZProxy> proxyDictionary, _api_publictype_tag_idictionary tag)
    {
        if (publicDictionary == null)
        {
            proxyDictionary = null;
            return;
        }
        proxyDictionary = new Dictionary<Guid, Autodesk.Revit.Proxy.DB.XYZProxy>(publicDictionary.Count);
        using (IEnumerator<KeyValuePair<Guid, XYZ>> enumerator = publicDictionary.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<Guid, XYZ> current = enumerator.Current;
                Guid key = current.Key;
                XYZ value = current.Value;
                // A null XYZ value gives a null proxy value; the key is still added, so every key
                // of the input shows up in the result.
                Autodesk.Revit.Proxy.DB.XYZProxy item = ((value == null) ? null : value.getProxy());
                proxyDictionary.Add(key, item);
            }
        }
    }

    /// <summary>
    /// The set is built with default equality on proxies, so two public ids whose proxies compare
    /// equal collapse into one entry, and nulls collapse into one.
    /// </summary>
    internal static void ToProxy(ISet<ElementId> publicSet, ref ISet<Autodesk.Revit.Proxy.DB.ElementIdProxy> proxySet, _api_publictype_tag_iset tag)
    {
        if (publicSet == null)
        {
            proxySet = null;
            return;
        }
        // No capacity is passed here, unlike the list and dictionary converters. Example: ids a
        // and b whose proxies compare equal, plus a null, give a set of two entries.
        proxySet = new HashSet<Autodesk.Revit.Proxy.DB.ElementIdProxy>();
        using (IEnumerator<ElementId> enumerator = publicSet.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                ElementId current = enumerator.Current;
                Autodesk.Revit.Proxy.DB.ElementIdProxy item = ((current == null) ? null : current.getProxy());
                proxySet.Add(item);
            }
        }
    }

    /// <summary>
    /// Null keys are converted to null, and Dictionary.Add throws on a null key; it also throws if
    /// two distinct keys map to equal proxies.
    /// </summary>
    internal static void ToProxy(IDictionary<ElementId, ElementId> publicDictionary, ref IDictionary<Autodesk.Revit.Proxy.DB.ElementIdProxy, Autodesk.Revit.Proxy.DB.ElementIdProxy> proxyDictionary, _api_publictype_tag_idictionary tag)
    {
        if (publicDictionary == null)
        {
            proxyDictionary = null;
            return;
        }
        proxyDictionary = new Dictionary<Autodesk.Revit.Proxy.DB.ElementIdProxy, Autodesk.Revit.Proxy.DB.ElementIdProxy>(publicDictionary.Count);
        using (IEnumerator<KeyValuePair<ElementId, ElementId>> enumerator = publicDictionary.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<ElementId, ElementId> current = enumerator.Current;
                ElementId key = current.Key;
                // A value may be null and values may repeat; only the key side can make Add throw.
                Autodesk.Revit.Proxy.DB.ElementIdProxy keyProxy = ((key == null) ? null : key.getProxy());
                ElementId value = current.Value;
                Autodesk.Revit.Proxy.DB.ElementIdProxy valueProxy = ((value == null) ? null : value.getProxy());
                proxyDictionary.Add(keyProxy, valueProxy);
            }
        }
    }

    internal static void ToProxy(IDictionary<ElementId, Guid> publicDictionary, ref IDictionary<Autodesk.Revit.Proxy.DB.ElementIdProxy, Guid> proxyDictionary, _api_publictype_tag_idictionary tag)
    {
        if (publicDictionary == null)
        {
            proxyDictionary = null;
            return;
        }
        proxyDictionary = new Dictionary<Autodesk.Revit.Proxy.DB.ElementIdProxy, Guid>(publicDictionary.Count);
        using (IEnumerator<KeyValuePair<ElementId, Guid>> enumerator = publicDictionary.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<ElementId, Guid> current = enumerator.Current;
                ElementId key = current.Key;
                // If the source allows a null key, the key proxy is null and Add throws
                // ArgumentNullException.
                Autodesk.Revit.Proxy.DB.ElementIdProxy keyProxy = ((key == null) ? null : key.getProxy());
                Guid value = current.Value;
                proxyDictionary.Add(keyProxy, value);
            }
        }
    }

    internal static void ToProxy(IDictionary<Guid, Guid> publicDictionary, ref IDictionary<Guid, Guid> proxyDictionary, _api_publictype_tag_idictionary tag)
    {
        if (publicDictionary == null)
        {
            proxyDictionary = null;
            return;
        }
        // Both sides are Guid values, so this is a plain copy with the same keys and count.
        proxyDictionary = new Dictionary<Guid, Guid>(publicDictionary.Count);
        using (IEnumerator<KeyValuePair<Guid, Guid>> enumerator = publicDictionary.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<Guid, Guid> current = enumerator.Current;
                Guid key = current.Key;
                Guid value = current.Value;
                proxyDictionary.Add(key, value);
            }
        }
    }

    internal static void ToPublic(IList<Autodesk.Revit.Proxy.DB.PlaneProxy> proxyList, ref IList<Plane> publicList, _api_publictype_tag_ilist tag)
    {
        if (proxyList == null)
        {
            publicList = null;
            return;
        }
        // Each entry is reset and converted in turn, so a plane with no creator gives null at its
        // own position only.
        publicList = new List<Plane>(proxyList.Count);
        Plane pPublicObj = null;
        using (IEnumerator<Autodesk.Revit.Proxy.DB.PlaneProxy> enumerator = proxyList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Autodesk.Revit.Proxy.DB.PlaneProxy current = enumerator.Current;
                pPublicObj = null;
                ToPublic(current, ref pPublicObj);
                publicList.Add(pPublicObj);
            }
        }
    }

    internal static void ToPublic(IList<Autodesk.Revit.Proxy.DB.Steel.SteelBeamVoidIntervalProxy> proxyList, ref IList<SteelBeamVoidInterval> publicList, _api_publictype_tag_ilist tag)
    {
        if (proxyList == null)
        {
            publicList = null;
            return;
        }
        // Same reset-then-convert loop as for planes, here for steel beam void intervals.
        publicList = new List<SteelBeamVoidInterval>(proxyList.Count);
        SteelBeamVoidInterval pPublicObj = null;
        using (IEnumerator<Autodesk.Revit.Proxy.DB.Steel.SteelBeamVoidIntervalProxy> enumerator = proxyList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Autodesk.Revit.Proxy.DB.Steel.SteelBeamVoidIntervalProxy current = enumerator.Current;
                pPublicObj = null;
                ToPublic(current, ref pPublicObj);
                publicList.Add(pPublicObj);
            }
        }
    }

    internal static void ToProxy(IList<XYZ> publicList, ref IList<Autodesk.Revit.Proxy.DB.XYZProxy> proxyList, _api_publictype_tag_ilist tag)
    {
        if (publicList == null)
        {
            proxyList = null;
            return;
        }
        proxyList = new List<Autodesk.Revit.Proxy.DB.XYZProxy>(publicList.Count);
        using (IEnumerator<XYZ> enumerator = publicList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                XYZ current = enumerator.Current;
                // Same null rule as the other lists: a null point gives a null proxy in the same
                // position.
                Autodesk.Revit.Proxy.DB.XYZProxy item = ((current == null) ? null : current.getProxy());
                proxyList.Add(item);
            }
        }
    }

    internal static void ToProxy(IList<Reference> publicList, ref IList<Autodesk.Revit.Proxy.DB.ReferenceProxy> proxyList, _api_publictype_tag_ilist tag)
    {
        if (publicList == null)
        {
            proxyList = null;
            return;
        }
        proxyList = new List<Autodesk.Revit.Proxy.DB.ReferenceProxy>(publicList.Count);
        using (IEnumerator<Reference> enumerator = publicList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Reference current = enumerator.Current;
                // Reference takes its proxy through APIObject.getProxy and then narrows it with
                // as. The explicit cast to APIObject throws if a Reference does not derive from
                // it.
                Autodesk.Revit.Proxy.DB.ReferenceProxy item = ((current == null) ? null : ((APIObject)current).getProxy() as Autodesk.Revit.Proxy.DB.ReferenceProxy);
                proxyList.Add(item);
            }
        }
    }

    /// <summary>
    /// Two proxies that give equal public ids end up as one element, so the result can be smaller
    /// than the input.
    /// </summary>
    internal static void ToPublic(ISet<Autodesk.Revit.Proxy.DB.ElementIdProxy> proxySet, ref ISet<ElementId> publicSet, _api_publictype_tag_iset tag)
    {
        if (proxySet == null)
        {
            publicSet = null;
            return;
        }
        // Resetting before each call means every failed conversion gives null; several failures
        // therefore collapse into one null entry.
        publicSet = new HashSet<ElementId>();
        ElementId pPublicObj = null;
        using (IEnumerator<Autodesk.Revit.Proxy.DB.ElementIdProxy> enumerator = proxySet.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Autodesk.Revit.Proxy.DB.ElementIdProxy current = enumerator.Current;
                pPublicObj = null;
                ToPublic(current, ref pPublicObj);
                publicSet.Add(pPublicObj);
            }
        }
    }

    internal static void ToProxy(IList<SteelElementGeometryHistoryData> publicList, ref IList<Autodesk.Revit.Proxy.DB.Steel.SteelElementGeometryHistoryDataProxy> proxyList, _api_publictype_tag_ilist tag)
    {
        if (publicList == null)
        {
            proxyList = null;
            return;
        }
        // The capacity matches the input, and null elements give null entries instead of being
        // skipped.
        proxyList = new List<Autodesk.Revit.Proxy.DB.Steel.SteelElementGeometryHistoryDataProxy>(publicList.Count);
        using (IEnumerator<SteelElementGeometryHistoryData> enumerator = publicList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                SteelElementGeometryHistoryData current = enumerator.Current;
                // m_proxy is read directly rather than through a getProxy call.
                Autodesk.Revit.Proxy.DB.Steel.SteelElementGeometryHistoryDataProxy item = ((current == null) ? null : current.m_proxy);
                proxyList.Add(item);
            }
        }
    }

    /// <summary>
    /// Dictionary.Add throws if a key converts to null or to a duplicate ElementId.
    /// </summary>
    internal static void ToPublic(IDictionary<Autodesk.Revit.Proxy.DB.ElementIdProxy, Guid> proxyDictionary, ref IDictionary<ElementId, Guid> publicDictionary, _api_publictype_tag_idictionary tag)
    {
        if (proxyDictionary == null)
        {
            publicDictionary = null;
            return;
        }
        publicDictionary = new Dictionary<ElementId, Guid>(proxyDictionary.Count);
        ElementId pPublicObj = null;
        using (IEnumerator<KeyValuePair<Autodesk.Revit.Proxy.DB.ElementIdProxy, Guid>> enumerator = proxyDictionary.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<Autodesk.Revit.Proxy.DB.ElementIdProxy, Guid> current = enumerator.Current;
                pPublicObj = null;
                Autodesk.Revit.Proxy.DB.ElementIdProxy key = current.Key;
                // The key is reset before conversion, so a missing creator gives a null key and
                // Add throws instead of reusing the previous key.
                ToPublic(key, ref pPublicObj);
                Guid value = current.Value;
                publicDictionary.Add(pPublicObj, value);
            }
        }
    }

    /// <summary>
    /// Both key and value are reset before conversion so a missing creator gives null instead of
    /// the previous pair's result.
    /// </summary>
    internal static void ToPublic(IDictionary<Autodesk.Revit.Proxy.DB.ElementIdProxy, Autodesk.Revit.Proxy.DB.ElementIdProxy> proxyDictionary, ref IDictionary<ElementId, ElementId> publicDictionary, _api_publictype_tag_idictionary tag)
    {
        if (proxyDictionary == null)
        {
            publicDictionary = null;
            return;
        }
        publicDictionary = new Dictionary<ElementId, ElementId>(proxyDictionary.Count);
        ElementId publicKey = null;
        ElementId publicValue = null;
        using (IEnumerator<KeyValuePair<Autodesk.Revit.Proxy.DB.ElementIdProxy, Autodesk.Revit.Proxy.DB.ElementIdProxy>> enumerator = proxyDictionary.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<Autodesk.Revit.Proxy.DB.ElementIdProxy, Autodesk.Revit.Proxy.DB.ElementIdProxy> current = enumerator.Current;
                publicKey = null;
                publicValue = null;
                Autodesk.Revit.Proxy.DB.ElementIdProxy key = current.Key;
                ToPublic(key, ref publicKey);
                Autodesk.Revit.Proxy.DB.ElementIdProxy value = current.Value;
                ToPublic(value, ref publicValue);
                // Example: two proxy keys that produce ElementIds comparing equal make the second
                // Add throw ArgumentException; equal values are allowed.
                publicDictionary.Add(publicKey, publicValue);
            }
        }
    }

    internal static void ToPublic(IDictionary<Guid, Guid> proxyDictionary, ref IDictionary<Guid, Guid> publicDictionary, _api_publictype_tag_idictionary tag)
    {
        if (proxyDictionary == null)
        {
            publicDictionary = null;
            return;
        }
        // Plain copy; the keys of the source are unique, so Add does not throw.
        publicDictionary = new Dictionary<Guid, Guid>(proxyDictionary.Count);
        using (IEnumerator<KeyValuePair<Guid, Guid>> enumerator = proxyDictionary.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<Guid, Guid> current = enumerator.Current;
                Guid key = current.Key;
                Guid value = current.Value;
                publicDictionary.Add(key, value);
            }
        }
    }

    internal static void ToProxy(IList<Plane> publicList, ref IList<Autodesk.Revit.Proxy.DB.PlaneProxy> proxyList, _api_publictype_tag_ilist tag)
    {
        if (publicList == null)
        {
            proxyList = null;
            return;
        }
        // The capacity matches the input; each entry maps to one output entry, null or not.
        proxyList = new List<Autodesk.Revit.Proxy.DB.PlaneProxy>(publicList.Count);
        using (IEnumerator<Plane> enumerator = publicList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Plane current = enumerator.Current;
                // The proxy is taken from the Surface base; a non-plane proxy becomes null through
                // the as cast.
                Autodesk.Revit.Proxy.DB.PlaneProxy item = ((current == null) ? null : ((Surface)current).getProxy() as Autodesk.Revit.Proxy.DB.PlaneProxy);
                proxyList.Add(item);
            }
        }
    }

    internal static void ToProxy(IList<SteelBeamVoidInterval> publicList, ref IList<Autodesk.Revit.Proxy.DB.Steel.SteelBeamVoidIntervalProxy> proxyList, _api_publictype_tag_ilist tag)
    {
        if (publicList == null)
        {
            proxyList = null;
            return;
        }
        proxyList = new List<Autodesk.Revit.Proxy.DB.Steel.SteelBeamVoidIntervalProxy>(publicList.Count);
        using (IEnumerator<SteelBeamVoidInterval> enumerator = publicList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                SteelBeamVoidInterval current = enumerator.Current;
                // As with the history data list, the field is used without a getProxy call, and a
                // null element stays null.
                Autodesk.Revit.Proxy.DB.Steel.SteelBeamVoidIntervalProxy item = ((current == null) ? null : current.m_proxy);
                proxyList.Add(item);
            }
        }
    }

    internal static void ToPublic(IList<Autodesk.Revit.Proxy.DB.XYZProxy> proxyList, ref IList<XYZ> publicList, _api_publictype_tag_ilist tag)
    {
        if (proxyList == null)
        {
            publicList = null;
            return;
        }
        // The result has exactly as many entries as the input, with null where a point has no
        // creator.
        publicList = new List<XYZ>(proxyList.Count);
        XYZ pPublicObj = null;
        using (IEnumerator<Autodesk.Revit.Proxy.DB.XYZProxy> enumerator = proxyList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Autodesk.Revit.Proxy.DB.XYZProxy current = enumerator.Current;
                pPublicObj = null;
                ToPublic(current, ref pPublicObj);
                publicList.Add(pPublicObj);
            }
        }
    }

    internal static void ToPublic(IList<Autodesk.Revit.Proxy.DB.CurveLoopProxy> proxyList, ref IList<CurveLoop> publicList, _api_publictype_tag_ilist tag)
    {
        if (proxyList == null)
        {
            publicList = null;
            return;
        }
        // Same reset-then-convert loop; the order of the loops matches the input order.
        publicList = new List<CurveLoop>(proxyList.Count);
        CurveLoop pPublicObj = null;
        using (IEnumerator<Autodesk.Revit.Proxy.DB.CurveLoopProxy> enumerator = proxyList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Autodesk.Revit.Proxy.DB.CurveLoopProxy current = enumerator.Current;
                pPublicObj = null;
                ToPublic(current, ref pPublicObj);
                publicList.Add(pPublicObj);
            }
        }
    }

    internal static void ToPublic(IList<Autodesk.Revit.Proxy.DB.ReferenceProxy> proxyList, ref IList<Reference> publicList, _api_publictype_tag_ilist tag)
    {
        if (proxyList == null)
        {
            publicList = null;
            return;
        }
        // Each entry is cleared first so a reference with no creator does not repeat the one
        // before it.
        publicList = new List<Reference>(proxyList.Count);
        Reference pPublicObj = null;
        using (IEnumerator<Autodesk.Revit.Proxy.DB.ReferenceProxy> enumerator = proxyList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Autodesk.Revit.Proxy.DB.ReferenceProxy current = enumerator.Current;
                pPublicObj = null;
                ToPublic(current, ref pPublicObj);
                publicList.Add(pPublicObj);
            }
        }
    }

    internal static void ToPublic(IList<Autodesk.Revit.Proxy.DB.Steel.SteelElementGeometryHistoryDataProxy> proxyList, ref IList<SteelElementGeometryHistoryData> publicList, _api_publictype_tag_ilist tag)
    {
        if (proxyList == null)
        {
            publicList = null;
            return;
        }
        // Each history proxy is converted on its own; a null proxy gives null.
        publicList = new List<SteelElementGeometryHistoryData>(proxyList.Count);
        SteelElementGeometryHistoryData pPublicObj = null;
        using (IEnumerator<Autodesk.Revit.Proxy.DB.Steel.SteelElementGeometryHistoryDataProxy> enumerator = proxyList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Autodesk.Revit.Proxy.DB.Steel.SteelElementGeometryHistoryDataProxy current = enumerator.Current;
                pPublicObj = null;
                ToPublic(current, ref pPublicObj);
                publicList.Add(pPublicObj);
            }
        }
    }

    internal static void ToPublic(IList<string> proxyList, ref IList<string> publicList, _api_publictype_tag_ilist tag)
    {
        if (proxyList == null)
        {
            publicList = null;
            return;
        }
        // Strings are copied by reference. The new list can be changed without touching the
        // source, but its entries are the same string instances.
        publicList = new List<string>(proxyList.Count);
        using (IEnumerator<string> enumerator = proxyList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                string item = enumerator.Current;
                publicList.Add(item);
            }
        }
    }

    internal static void ToProxy(IList<string> publicList, ref IList<string> proxyList, _api_publictype_tag_ilist tag)
    {
        if (publicList == null)
        {
            proxyList = null;
            return;
        }
        // Same copy in the other direction; null strings are kept.
        proxyList = new List<string>(publicList.Count);
        using (IEnumerator<string> enumerator = publicList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                string item = enumerator.Current;
                proxyList.Add(item);
            }
        }
    }

    internal static void ToProxy(IList<ConnectionInputPoint> publicList, ref IList<Autodesk.Revit.Proxy.DB.Structure.ConnectionInputPointProxy> proxyList, _api_publictype_tag_ilist tag)
    {
        if (publicList == null)
        {
            proxyList = null;
            return;
        }
        proxyList = new List<Autodesk.Revit.Proxy.DB.Structure.ConnectionInputPointProxy>(publicList.Count);
        using (IEnumerator<ConnectionInputPoint> enumerator = publicList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                ConnectionInputPoint current = enumerator.Current;
                // ConnectionInputPoint gives its proxy through getProxy directly, with no cast; a
                // null point gives a null proxy.
                Autodesk.Revit.Proxy.DB.Structure.ConnectionInputPointProxy item = ((current == null) ? null : current.getProxy());
                proxyList.Add(item);
            }
        }
    }

    internal static void ToPublic(IList<Autodesk.Revit.Proxy.DB.SolidProxy> proxyList, ref IList<Solid> publicList, _api_publictype_tag_ilist tag)
    {
        if (proxyList == null)
        {
            publicList = null;
            return;
        }
        // The result has the same length as the input, with null where a solid has no creator.
        publicList = new List<Solid>(proxyList.Count);
        Solid pPublicObj = null;
        using (IEnumerator<Autodesk.Revit.Proxy.DB.SolidProxy> enumerator = proxyList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Autodesk.Revit.Proxy.DB.SolidProxy current = enumerator.Current;
                pPublicObj = null;
                ToPublic(current, ref pPublicObj);
                publicList.Add(pPublicObj);
            }
        }
    }

    internal static void ToProxy(IList<GeometryObject> publicList, ref IList<Autodesk.Revit.Proxy.DB.GeometryObjectProxy> proxyList, _api_publictype_tag_ilist tag)
    {
        if (publicList == null)
        {
            proxyList = null;
            return;
        }
        proxyList = new List<Autodesk.Revit.Proxy.DB.GeometryObjectProxy>(publicList.Count);
        using (IEnumerator<GeometryObject> enumerator = publicList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                GeometryObject current = enumerator.Current;
                // Same route as the single GeometryObject conversion: cast to APIObject, then
                // narrow with as.
                Autodesk.Revit.Proxy.DB.GeometryObjectProxy item = ((current == null) ? null : ((APIObject)current).getProxy() as Autodesk.Revit.Proxy.DB.GeometryObjectProxy);
                proxyList.Add(item);
            }
        }
    }

    /// <summary>
    /// The creator is looked up from the runtime map for the proxy's type; if none is found,
    /// pPublicObj keeps its incoming value, and if the created object is not a FITManager it
    /// becomes null.
    /// </summary>
    internal static void ToPublic(Autodesk.Revit.Proxy.DB.Steel.FITManagerProxy pProxyObj, ref FITManager pPublicObj)
    {
        if (pProxyObj == null)
        {
            pPublicObj = null;
            return;
        }
        // The creator is found from the proxy object alone; the ref parameter plays no part in the
        // lookup.
        PublicAPICreator publicAPICreator = PublicAPIRuntimeMap.getPublicAPICreator(pProxyObj);
        if (null != publicAPICreator)
        {
            // If the creator returns something that is not a FITManager, as gives null and that
            // null replaces the incoming value.
            pPublicObj = publicAPICreator(pProxyObj) as FITManager;
        }
    }

    /// <summary>
    /// A null proxy always clears pPublicObj, so only a non-null proxy with no creator keeps the
    /// value passed in.
    /// </summary>
    internal static void ToPublic(Autodesk.Revit.Proxy.DB.DocumentProxy pProxyObj, ref Document pPublicObj)
    {
        if (pProxyObj == null)
        {
            pPublicObj = null;
            return;
        }
        PublicAPICreator publicAPICreator = PublicAPIRuntimeMap.getPublicAPICreator(pProxyObj);
        if (null != publicAPICreator)
        {
            // The document comes from the creator found at run time; this method does no caching,
            // so each call invokes the creator again.
            pPublicObj = publicAPICreator(pProxyObj) as Document;
        }
    }

    /// <summary>
    /// When no creator is registered the output is left untouched, which is why the list and
    /// dictionary converters clear it first.
    /// </summary>
    internal static void ToPublic(Autodesk.Revit.Proxy.DB.ElementIdProxy pProxyObj, ref ElementId pPublicObj)
    {
        if (pProxyObj == null)
        {
            pPublicObj = null;
            return;
        }
        PublicAPICreator publicAPICreator = PublicAPIRuntimeMap.getPublicAPICreator(pProxyObj);
        if (null != publicAPICreator)
        {
            // A creator that returns some other type leaves null here, not the old value.
            pPublicObj = publicAPICreator(pProxyObj) as ElementId;
        }
    }

    /// <summary>
    /// Same lookup as the other single-object ToPublic methods, for framing profile service data.
    /// </summary>
    internal static void ToPublic(Autodesk.Revit.Proxy.DB.Steel.FramingProfileServiceDataProxy pProxyObj, ref FramingProfileServiceData pPublicObj)
    {
        if (pProxyObj == null)
        {
            pPublicObj = null;
            return;
        }
        PublicAPICreator publicAPICreator = PublicAPIRuntimeMap.getPublicAPICreator(pProxyObj);
        if (null != publicAPICreator)
        {
            // The as cast gives null if the creator returns a type other than
            // FramingProfileServiceData.
            pPublicObj = publicAPICreator(pProxyObj) as FramingProfileServiceData;
        }
    }

    internal static void ToPublic(Autodesk.Revit.Proxy.DB.Structure.HoleDefinitionServiceDataProxy pProxyObj, ref HoleDefinitionServiceData pPublicObj)
    {
        if (pProxyObj == null)
        {
            pPublicObj = null;
            return;
        }
        PublicAPICreator publicAPICreator = PublicAPIRuntimeMap.getPublicAPICreator(pProxyObj);
        if (null != publicAPICreator)
        {
            // One creator call per conversion, so each call gives a fresh public object when the
            // creator builds one.
            pPublicObj = publicAPICreator(pProxyObj) as HoleDefinitionServiceData;
        }
    }

    internal static void ToPublic(Autodesk.Revit.Proxy.DB.Structure.ModifyConnectionParametersServiceDataProxy pProxyObj, ref ModifyConnectionParametersServiceData pPublicObj)
    {
        if (pProxyObj == null)
        {
            pPublicObj = null;
            return;
        }
        PublicAPICreator publicAPICreator = PublicAPIRuntimeMap.getPublicAPICreator(pProxyObj);
        if (null != publicAPICreator)
        {
            // The as cast keeps only a ModifyConnectionParametersServiceData result; anything else
            // becomes null.
            pPublicObj = publicAPICreator(pProxyObj) as ModifyConnectionParametersServiceData;
        }
    }

    internal static void ToPublic(Autodesk.Revit.Proxy.DB.Structure.ModifyConnectionRangesServiceDataProxy pProxyObj, ref ModifyConnectionRangesServiceData pPublicObj)
    {
        if (pProxyObj == null)
        {
            pPublicObj = null;
            return;
        }
        PublicAPICreator publicAPICreator = PublicAPIRuntimeMap.getPublicAPICreator(pProxyObj);
        if (null != publicAPICreator)
        {
            // A non-null proxy with no creator leaves pPublicObj as passed in.
            pPublicObj = publicAPICreator(pProxyObj) as ModifyConnectionRangesServiceData;
        }
    }

    internal static void ToPublic(Autodesk.Revit.Proxy.DB.TransformProxy pProxyObj, ref Transform pPublicObj)
    {
        if (pProxyObj == null)
        {
            pPublicObj = null;
            return;
        }
        PublicAPICreator publicAPICreator = PublicAPIRuntimeMap.getPublicAPICreator(pProxyObj);
        if (null != publicAPICreator)
        {
            // The as cast keeps only a Transform result; any other type from the creator becomes
            // null.
            pPublicObj = publicAPICreator(pProxyObj) as Transform;
        }
    }

    internal static void ToPublic(Autodesk.Revit.Proxy.DB.ParameterValueProxy pProxyObj, ref ParameterValue pPublicObj)
    {
        if (pProxyObj == null)
        {
            pPublicObj = null;
            return;
        }
        PublicAPICreator publicAPICreator = PublicAPIRuntimeMap.getPublicAPICreator(pProxyObj);
        if (null != publicAPICreator)
        {
            // Each call runs the creator again, so the result is not shared between calls unless
            // the creator shares it.
            pPublicObj = publicAPICreator(pProxyObj) as ParameterValue;
        }
    }

    internal static void ToPublic(Autodesk.Revit.Proxy.DB.CurveLoopProxy pProxyObj, ref CurveLoop pPublicObj)
    {
        if (pProxyObj == null)
        {
            pPublicObj = null;
            return;
        }
        PublicAPICreator publicAPICreator = PublicAPIRuntimeMap.getPublicAPICreator(pProxyObj);
        if (null != publicAPICreator)
        {
            // The single-object conversion that the CurveLoop list converter calls for each entry.
            pPublicObj = publicAPICreator(pProxyObj) as CurveLoop;
        }
    }

    internal static void ToPublic(Autodesk.Revit.Proxy.DB.XYZProxy pProxyObj, ref XYZ pPublicObj)
    {
        if (pProxyObj == null)
        {
            pPublicObj = null;
            return;
        }
        PublicAPICreator publicAPICreator = PublicAPIRuntimeMap.getPublicAPICreator(pProxyObj);
        if (null != publicAPICreator)
        {
            // The single-object conversion that the XYZ list and dictionary converters call for
            // each entry.
            pPublicObj = publicAPICreator(pProxyObj) as XYZ;
        }
    }

    internal static void ToPublic(Autodesk.Revit.Proxy.DB.Steel.SteelElementGeometryDataProxy pProxyObj, ref SteelElementGeometryData pPublicObj)
    {
        if (pProxyObj == null)
        {
            pPublicObj = null;
            return;
        }
        PublicAPICreator publicAPICreator = PublicAPIRuntimeMap.getPublicAPICreator(pProxyObj);
        if (null != publicAPICreator)
        {
            // Same lookup and cast, for geometry data.
            pPublicObj = publicAPICreator(pProxyObj) as SteelElementGeometryData;
        }
    }

    internal static void ToPublic(Autodesk.Revit.Proxy.DB.ReferenceProxy pProxyObj, ref Reference pPublicObj)
    {
        if (pProxyObj == null)
        {
            pPublicObj = null;
            return;
        }
        PublicAPICreator publicAPICreator = PublicAPIRuntimeMap.getPublicAPICreator(pProxyObj);
        if (null != publicAPICreator)
        {
            // The single-object conversion that the Reference list converter calls for each entry.
            pPublicObj = publicAPICreator(pProxyObj) as Reference;
        }
    }

    internal static void ToPublic(Autodesk.Revit.Proxy.UI.ModelessUIManagerProxy pProxyObj, ref ModelessUIManager pPublicObj)
    {
        if (pProxyObj == null)
        {
            pPublicObj = null;
            return;
        }
        PublicAPICreator publicAPICreator = PublicAPIRuntimeMap.getPublicAPICreator(pProxyObj);
        if (null != publicAPICreator)
        {
            // The as cast keeps only a ModelessUIManager result; anything else becomes null.
            pPublicObj = publicAPICreator(pProxyObj) as ModelessUIManager;
        }
    }

    internal static void ToPublic(Autodesk.Revit.Proxy.DB.Structure.StructuralConnectionHandlerProxy pProxyObj, ref StructuralConnectionHandler pPublicObj)
    {
        if (pProxyObj == null)
        {
            pPublicObj = null;
            return;
        }
        PublicAPICreator publicAPICreator = PublicAPIRuntimeMap.getPublicAPICreator(pProxyObj);
        if (null != publicAPICreator)
        {
            // Same lookup and cast, for the Structure connection handler proxy.
            pPublicObj = publicAPICreator(pProxyObj) as StructuralConnectionHandler;
        }
    }

    internal static void ToPublic(Autodesk.Revit.Proxy.DB.Steel.SteelElementGeometryHistoryDataProxy pProxyObj, ref SteelElementGeometryHistoryData pPublicObj)
    {
        if (pProxyObj == null)
        {
            pPublicObj = null;
            return;
        }
        PublicAPICreator publicAPICreator = PublicAPIRuntimeMap.getPublicAPICreator(pProxyObj);
        if (null != publicAPICreator)
        {
            // The single-object conversion that the history data list converter calls for each
            // entry.
            pPublicObj = publicAPICreator(pProxyObj) as SteelElementGeometryHistoryData;
        }
    }

    internal static void ToPublic(Autodesk.Revit.Proxy.DB.Steel.SteelModelInfoProxy pProxyObj, ref SteelModelInfo pPublicObj)
    {
        if (pProxyObj == null)
        {
            pPublicObj = null;
            return;
        }
        PublicAPICreator publicAPICreator = PublicAPIRuntimeMap.getPublicAPICreator(pProxyObj);
        if (null != publicAPICreator)
        {
            // A creator returning another type gives null here.
            pPublicObj = publicAPICreator(pProxyObj) as SteelModelInfo;
        }
    }

    internal static void ToPublic(Autodesk.Revit.Proxy.DB.Steel.SteelModelManagerProxy pProxyObj, ref SteelModelManager pPublicObj)
    {
        if (pProxyObj == null)
        {
            pPublicObj = null;
            return;
        }
        PublicAPICreator publicAPICreator = PublicAPIRuntimeMap.getPublicAPICreator(pProxyObj);
        if (null != publicAPICreator)
        {
            // Same lookup and cast, for the steel model manager.
            pPublicObj = publicAPICreator(pProxyObj) as SteelModelManager;
        }
    }

    internal static void ToPublic(Autodesk.Revit.Proxy.DB.Steel.SteelElementTempGeometryContainerProxy pProxyObj, ref SteelElementTempGeometryContainer pPublicObj)
    {
        if (pProxyObj == null)
        {
            pPublicObj = null;
            return;
        }
        PublicAPICreator publicAPICreator = PublicAPIRuntimeMap.getPublicAPICreator(pProxyObj);
        if (null != publicAPICreator)
        {
            // Same lookup and cast, for the temporary geometry container.
            pPublicObj = publicAPICreator(pProxyObj) as SteelElementTempGeometryContainer;
        }
    }

    internal static void ToPublic(Autodesk.Revit.Proxy.DB.Steel.SteelProxyElementProxy pProxyObj, ref SteelProxyElement pPublicObj)
    {
        if (pProxyObj == null)
        {
            pPublicObj = null;
            return;
        }
        PublicAPICreator publicAPICreator = PublicAPIRuntimeMap.getPublicAPICreator(pProxyObj);
        if (null != publicAPICreator)
        {
            // A non-null proxy with no creator keeps the incoming value.
            pPublicObj = publicAPICreator(pProxyObj) as SteelProxyElement;
        }
    }

    internal static void ToPublic(Autodesk.Revit.Proxy.DB.PlaneProxy pProxyObj, ref Plane pPublicObj)
    {
        if (pProxyObj == null)
        {
            pPublicObj = null;
            return;
        }
        PublicAPICreator publicAPICreator = PublicAPIRuntimeMap.getPublicAPICreator(pProxyObj);
        if (null != publicAPICreator)
        {
            // The single-object conversion that the Plane list converter calls for each entry.
            pPublicObj = publicAPICreator(pProxyObj) as Plane;
        }
    }

    internal static void ToPublic(Autodesk.Revit.Proxy.DB.Steel.SteelBeamVoidIntervalProxy pProxyObj, ref SteelBeamVoidInterval pPublicObj)
    {
        if (pProxyObj == null)
        {
            pPublicObj = null;
            return;
        }
        PublicAPICreator publicAPICreator = PublicAPIRuntimeMap.getPublicAPICreator(pProxyObj);
        if (null != publicAPICreator)
        {
            // The single-object conversion that the void interval list converter calls for each
            // entry.
            pPublicObj = publicAPICreator(pProxyObj) as SteelBeamVoidInterval;
        }
    }

    internal static void ToPublic(Autodesk.Revit.Proxy.DB.SolidProxy pProxyObj, ref Solid pPublicObj)
    {
        if (pProxyObj == null)
        {
            pPublicObj = null;
            return;
        }
        PublicAPICreator publicAPICreator = PublicAPIRuntimeMap.getPublicAPICreator(pProxyObj);
        if (null != publicAPICreator)
        {
            // The single-object conversion that the Solid list converter calls for each entry.
            pPublicObj = publicAPICreator(pProxyObj) as Solid;
        }
    }

    /// <summary>
    /// This placement form of delete is empty, so memory given to placement new is not released
    /// here.
    /// </summary>
    internal unsafe static void delete(void* A_0, void* A_1, c.__clr_placement_new_t A_2)
    {
    }

    /// <summary>
    /// Used when cleanup after a failed load throws a second time; both exceptions travel in the
    /// new one.
    /// </summary>
    internal static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException)
    {
        // The message is fixed; the two exceptions carry the details.
        throw new b.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    internal static void ThrowModuleLoadException(string errorMessage)
    {
        // Never returns normally; the catch blocks in InitializeLanguageSupport call it last so
        // the handler ends with this throw.
        throw new b.ModuleLoadException(errorMessage);
    }

    internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
    {
        // The inner exception is kept so the cause of the failed stage stays reachable from the
        // thrown exception.
        throw new b.ModuleLoadException(errorMessage, innerException);
    }

    internal static void RegisterModuleUninitializer(EventHandler handler)
    {
        // InitializeUninitializer passes DomainUnload here, so DomainUnload runs when
        // ModuleUninitializer raises its event.
        b.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool __scrt_is_safe_for_managed_code()
    {
        // Read once into a local so both the test and the result come from one value; for example
        // a reason of 2 or more returns true.
        uint reason = __scrt_native_dllmain_reason;
        // A reason of 0 or 1 means the native DllMain is running a detach or attach notification,
        // when managed code must not run; any larger value allows it.
        if (reason <= 1u)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Takes a cookie it never reads and returns an int, the same form as
    /// UninitializeDefaultDomainCallback.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static int DoNothing(void* cookie)
    {
        // Passing a constant to GC.KeepAlive gives the method a body with no effect; it always
        // returns 0.
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    /// <summary>
    /// Only reads flags and the native startup state and changes nothing, so it can be asked more
    /// than once before acting.
    /// </summary>
    [SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NeedsInitialization()
    {
        // Initialization is needed when ko holds and ep is still false, or when kp holds, ev is
        // still false and native startup has not begun.
        if ((ko() && !ep) || (kp() && !ev && __scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized))
        {
            return true;
        }
        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NeedsUninitialization()
    {
        // Reports en as it stands; nothing in this method changes it.
        return en;
    }

    internal static void ResetInitialized()
    {
        // The Reset methods only clear their own flag and do not undo any work done under it.
        Initialized = 0;
    }

    internal static void ResetUninitialized()
    {
        Uninitialized = 0;
    }

    internal static void ResetIsDefaultDomain()
    {
        IsDefaultDomain = false;
    }

    internal static void ResetInitializedPerProcess()
    {
        // Each Progress reset returns its field to NotStarted, the state the NeedsInitialization
        // checks do not read.
        InitializedPerProcess = b.Progress.NotStarted;
    }

    internal static void ResetInitializedVtables()
    {
        InitializedVtables = b.Progress.NotStarted;
    }

    internal static void ResetInitializedPerAppDomain()
    {
        InitializedPerAppDomain = b.Progress.NotStarted;
    }

    internal static void ResetInitializedNative()
    {
        InitializedNative = b.Progress.NotStarted;
    }

    /// <summary>
    /// The block at t must already hold a handle from ConstructLanguageSupport, since
    /// SetHandleTarget reads it.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static void InitializeDefaultAppDomain(b.LanguageSupport* t)
    {
        // The handle target is set before ks runs so that a failure in it reports the
        // default-domain message.
        SetHandleTarget((q*)t, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        ks();
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void InitializeUninitializer(b.LanguageSupport* t)
    {
        // DomainUnload is registered as the unload handler; its own guards make repeated calls
        // harmless.
        SetHandleTarget((q*)t, "The C++ module failed to load during registration for the unload events.\n");
        // If this registration throws, the handle target names the unload-event stage, and that
        // message goes into the ModuleLoadException.
        RegisterModuleUninitializer(DomainUnload);
    }

    [SecurityCritical]
    internal static void UninitializeAppDomain()
    {
        // Runs this domain's registered exit callbacks.
        _app_exit_callback();
    }

    [SecurityCritical]
    internal unsafe static int UninitializeDefaultDomainCallback(void* cookie)
    {
        // Process-level exit callbacks run first, then the native runtime is shut down with _cexit
        // only if es is set, and the startup state is put back to uninitialized so a later load
        // can start again.
        _exit_callback();
        // Clearing ep makes the first test in NeedsInitialization pass again when ko holds.
        ep = false;
        if (es)
        {
            _cexit();
            __scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
            es = false;
        }
        // ev is cleared whether or not es was set, so the second test in NeedsInitialization can
        // pass again once the startup state is uninitialized.
        ev = false;
        // Returns 0, the same value DoNothing gives.
        return 0;
    }

    /// <summary>
    /// PrePrepareMethod marks the method to be prepared ahead of time for constrained execution
    /// regions, so it can run during unload without extra preparation.
    /// </summary>
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [PrePrepareMethod]
    [SecurityCritical]
    internal static void DomainUnload(object A_0, EventArgs A_1)
    {
        // Initialized being zero means this domain never finished loading, so there is nothing to
        // tear down. The Exchange on Uninitialized makes teardown run at most once even if the
        // unload handler fires more than once.
        if (Initialized == 0 || Interlocked.Exchange(ref Uninitialized, 1) != 0)
        {
            return;
        }
        // eq counts domains that initialized this module; only the domain that brings it to zero
        // runs lj, after its own per-domain exit callbacks.
        bool lastDomain = Interlocked.Decrement(ref eq) == 0;
        // Per-domain callbacks always run before lj, even in the last domain.
        UninitializeAppDomain();
        if (lastDomain)
        {
            lj();
        }
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal unsafe static void Cleanup(b.LanguageSupport* t, Exception innerException)
    {
        // Cleanup runs while a load failure is already in flight; any exception raised here is
        // wrapped together with the original one so neither is lost.
        try
        {
            // The count is lowered before callbacks run, the same order as in DomainUnload. A
            // failed load in the only domain takes eq from 1 to 0 and so also runs lj.
            bool lastDomain = Interlocked.Decrement(ref eq) == 0;
            UninitializeAppDomain();
            if (lastDomain)
            {
                lj();
            }
        }
        catch (Exception ex)
        {
            // ThrowNestedModuleLoadException always throws, so a failure here replaces the
            // ThrowModuleLoadException that InitializeLanguageSupport would otherwise raise after
            // Cleanup.
            ThrowNestedModuleLoadException(innerException, ex);
        }
        catch
        {
            // The bare catch covers thrown objects that do not derive from Exception; there is no
            // object to pass, so null stands in as the nested exception.
            ThrowNestedModuleLoadException(innerException, null);
        }
    }

    [SecurityCritical]
    internal unsafe static b.LanguageSupport* ConstructLanguageSupport(b.LanguageSupport* t)
    {
        // The GCHandle slot must exist before any SetHandleTarget call, since those read the
        // handle stored at t.
        AllocHandle((q*)t);
        return t;
    }

    [SecurityCritical]
    internal unsafe static void DestructLanguageSupport(b.LanguageSupport* t)
    {
        // Releases the message handle made in ConstructLanguageSupport.
        FreeHandle((q*)t);
    }

    [System.Security.SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DebuggerStepThrough]
    internal unsafe static void InitializeLanguageSupport(b.LanguageSupport* t)
    {
        // Stays false if SetHandleTarget throws, so the catch then skips Cleanup and eq is left
        // unchanged.
        bool countIncremented = false;
        // The increment of eq runs inside an empty try's finally so a thread abort cannot land
        // between the increment and setting countIncremented; the catch blocks rely on that flag
        // to know whether Cleanup must undo the count.
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            SetHandleTarget((q*)t, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref eq);
                countIncremented = true;
            }
            // The handle target still holds the general failure message at this point, for use if
            // lg throws.
            lg(t);
        }
        catch (Exception ex)
        {
            // Cleanup only runs when the count was raised, so a failure before the increment does
            // not decrement eq below the number of domains that really initialized.
            if (countIncremented)
            {
                Cleanup(t, ex);
            }
            // The message comes from the handle target, which each initialization stage overwrites
            // with its own text, so the exception names the last stage that was entered.
            ThrowModuleLoadException(GetHandleTarget((q*)t), ex);
        }
        catch
        {
            if (countIncremented)
            {
                Cleanup(t, null);
            }
            ThrowModuleLoadException(GetHandleTarget((q*)t), null);
        }
    }

    [SecuritySafeCritical]
    internal unsafe static string GetHandleTarget(q* t)
    {
        // The first eight bytes at t hold a GCHandle stored as a raw 64-bit value by AllocHandle;
        // it is read back into a handle to reach the message string.
        IntPtr intPtr = new IntPtr(*(long*)t);
        GCHandle gCHandle = (GCHandle)intPtr;
        // The cast throws if the target is not a string; a handle fresh from AllocHandle has a
        // null target, which casts to a null string.
        return (string)gCHandle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static q* SetHandleTarget(q* t, string A_1)
    {
        // Reads the handle the same way GetHandleTarget does; only what the handle points at
        // changes, so t is returned as given.
        IntPtr intPtr = new IntPtr(*(long*)t);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Target = A_1;
        return t;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void FreeHandle(q* t)
    {
        IntPtr intPtr = new IntPtr(*(long*)t);
        GCHandle gCHandle = (GCHandle)intPtr;
        // The handle is freed and the slot zeroed so a later read sees no handle instead of a
        // freed one.
        gCHandle.Free();
        *(long*)t = 0L;
    }

    /// <summary>
    /// GCHandle.Alloc with one argument makes a normal handle, which keeps its target string alive
    /// until Free is called.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal unsafe static q* AllocHandle(q* t)
    {
        // The handle is allocated with no target and the target string is filled in later by
        // SetHandleTarget.
        IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
        *(long*)t = (long)intPtr.ToPointer();
        return t;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static ValueType GetLockHandle()
    {
        // A null LockHandle gives a null result rather than a handle wrapping a zero pointer.
        if (LockHandle != null)
        {
            IntPtr ptr = new IntPtr(LockHandle);
            // The handle is boxed into a ValueType so that null can stand for no handle.
            return (ValueType)GCHandle.FromIntPtr(ptr);
        }
        return null;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void ConstructLock(object value)
    {
        // LockHandle is cleared before lv sets up the new lock from the given object.
        LockHandle = null;
        lv(value);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static bool IsLockInitialized()
    {
        // Only the lw result is tested; LockRefCount plays no part.
        if (lw() != null)
        {
            return true;
        }
        return false;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void AddLockRef()
    {
        // The lock object is made lazily on the first reference, and the count restarts at zero so
        // the increment below makes it exactly one.
        if (!IsLockInitialized())
        {
            ConstructLock(new object());
            LockRefCount = 0;
        }
        // Example: the first call creates the lock and leaves the count at 1; a second call with
        // the lock in place makes it 2.
        LockRefCount++;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void RemoveLockRef()
    {
        // When the last reference goes, lx runs; every AddLockRef must be paired with exactly one
        // RemoveLockRef or the lock is released early or never.
        LockRefCount--;
        // Example: from a count of 2, one call leaves 1 and lx does not run; the next call brings
        // it to 0 and lx runs.
        if (LockRefCount == 0)
        {
            lx();
        }
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void EnterLock()
    {
        // lw supplies the lock object; Monitor.Enter throws if it is null, so callers check
        // IsLockInitialized first.
        Monitor.Enter(lw());
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void ExitLock()
    {
        // Uses the same lw object as EnterLock, so both see one lock object and the enter and exit
        // match.
        Monitor.Exit(lw());
    }

    [return: MarshalAs(UnmanagedType.U1)]
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static bool GlobalLock()
    {
        // Returns false without locking when no lock object exists, so a caller must call
        // GlobalUnlock only when GlobalLock returned true.
        bool result = false;
        if (IsLockInitialized())
        {
            EnterLock();
            result = true;
        }
        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static bool GlobalUnlock()
    {
        // Mirrors GlobalLock: it exits only when the lock object exists, and Monitor.Exit throws
        // if the current thread does not hold it.
        bool result = false;
        if (IsLockInitialized())
        {
            ExitLock();
            result = true;
        }
        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static bool AllocGlobalLock()
    {
        // Returns whether a lock object now exists, which the exit list setup uses as its success
        // test.
        AddLockRef();
        return IsLockInitialized();
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void DeallocGlobalLock()
    {
        // One call undoes one AllocGlobalLock; lx runs only when the count reaches zero.
        RemoveLockRef();
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static int _initatexit_m()
    {
        int result = 0;
        // _initatexit_m reports failure with 0 when the global lock could not be made, and in that
        // case no list is allocated.
        if (AllocGlobalLock())
        {
            // 256 bytes holds 32 eight-byte function pointers, matching the capacity of 32
            // recorded just after. Begin and end start equal, so the list starts empty.
            IntPtr intPtr = Marshal.AllocHGlobal(256);
            // The list start is stored encoded, so it must be passed through DecodePointer before
            // it is read.
            fh = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
            // fl gets the same encoded value as fh and fi the count 32, the same setup the
            // per-domain list gets below.
            fl = fh;
            fi = 32ul;
            result = 1;
        }
        return result;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static int _initatexit_app_domain()
    {
        // Unlike _initatexit_m this always returns 1, even if the lock could not be made and the
        // list was not allocated.
        if (AllocGlobalLock())
        {
            // Marshal.AllocHGlobal throws OutOfMemoryException rather than returning zero when it
            // cannot allocate, so no zero pointer is ever encoded here.
            IntPtr intPtr = Marshal.AllocHGlobal(256);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32uL;
        }
        return 1;
    }

    [DebuggerStepThrough]
    internal static ModuleHandle GetThisModuleHandle()
    {
        // b.ThisModule serves only to reach the module that contains this code.
        return typeof(b.ThisModule).Module.ModuleHandle;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
    {
        // The function pointer value is treated as a metadata method token in this module and
        // resolved to its native entry point.
        IntPtr intPtr = GetThisModuleHandle().ResolveMethodHandle((int)(nint)methodToken).GetFunctionPointer();
        // The int cast keeps only the low 32 bits of the pointer value, which is where the token
        // must fit, and ResolveMethodHandle throws if that value is not a valid method token in
        // this module.
        return (delegate*<void*>)intPtr.ToPointer();
    }
}
