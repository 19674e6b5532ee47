using Microsoft.VisualC;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Security.Policy;
using System.Threading;
using System.Windows.Forms;
using JHDrawLib;

internal partial class Module1 {
    /// <summary>
    /// FixedAddressValueType gives each of these statics one address for the whole process instead
    /// of one per application domain. Native code can then keep pointers to them.
    /// </summary>
    [FixedAddressValueType]
    internal static int unloading;

    [FixedAddressValueType]
    internal static b.Progress.State nativeState;

    [FixedAddressValueType]
    internal static bool isDefaultDomain;

    [FixedAddressValueType]
    internal static b.Progress.State vtablesState;

    [FixedAddressValueType]
    internal static int initialized;

    [FixedAddressValueType]
    internal static b.Progress.State perAppDomainState;

    [FixedAddressValueType]
    internal static b.Progress.State perProcessState;

    /// <summary>
    /// This is the capacity, in slots, of the list between __onexitbegin_app_domain and
    /// __onexitend_app_domain.
    /// </summary>
    [FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;

    [FixedAddressValueType]
    internal static b.i moduleRoot;

    /// <summary>
    /// This and the next field bound the application-domain exit list. They are equal while the
    /// list is empty.
    /// </summary>
    [FixedAddressValueType]
    internal unsafe static delegate*<void>* __onexitbegin_app_domain;

    [FixedAddressValueType]
    internal unsafe static delegate*<void>* __onexitend_app_domain;

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void* _getFiberPtrId();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void _amsg_exit(int p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void __security_init_cookie();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void Sleep(uint p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void ThrowModuleLoadException(string p0, Exception p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void ThrowModuleLoadException(string p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void AbortModuleLoad();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void ThrowNestedModuleLoadException(Exception p0, Exception p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void RegisterModuleUninitializer(EventHandler p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void _cexit();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void terminate();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int GuidEquals(_GUID* p0, _GUID* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int GuidNotEquals(_GUID* p0, _GUID* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern _AMOVIESETUP_FILTER* GetSetupData(CBaseFilter* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern long GetMediaTypeVersion(CBasePin* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int GetMediaType(CTransInPlaceFilter* p0, int p1, CMediaType* p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int CheckTransform(CTransInPlaceFilter* p0, CMediaType* p1, CMediaType* p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern IUnknown* GetOwner(IUnknown* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int IsDirty(CPersistStream* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int GetSizeMax(CPersistStream* p0, _ULARGE_INTEGER* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int SetDirty(CPersistStream* p0, int p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern uint GetSoftwareVersion(CPersistStream* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int SizeMax(CPersistStream* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void DestroyTransInPlaceFilter(CTransInPlaceFilter* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern ISpecifyPropertyPages* GetSpecifyPropertyPages(ISpecifyPropertyPages* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void* @new(uint p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void DeleteCriticalSection(_RTL_CRITICAL_SECTION* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int DllEntryPoint(HINSTANCE__* p0, uint p1, void* p2);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void* CoTaskMemAlloc(uint p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int NonDelegatingQueryInterface(CBaseFilter* p0, _GUID* p1, void** p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int GetState(CBaseFilter* p0, uint p1, _FilterState* p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int SetSyncSource(CBaseFilter* p0, IReferenceClock* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int GetSyncSource(CBaseFilter* p0, IReferenceClock** p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int Run(CBaseFilter* p0, long p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int StreamTime(CBaseFilter* p0, CRefTime* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int EnumPins(CBaseFilter* p0, IEnumPins** p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int QueryFilterInfo(CBaseFilter* p0, _FilterInfo* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int JoinFilterGraph(CBaseFilter* p0, IFilterGraph* p1, char* p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int QueryVendorInfo(CBaseFilter* p0, char** p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int Stop(CBaseFilter* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int Pause(CBaseFilter* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int GetPinVersion(CBaseFilter* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void delete(void* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern CBasePin* GetPin(CTransInPlaceFilter* p0, int p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern CTransInPlaceFilter* ConstructTransInPlaceFilter(CTransInPlaceFilter* p0, char* p1, IUnknown* p2, _GUID* p3, int* p4, [MarshalAs(UnmanagedType.U1)] bool p5);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int DecideBufferSize(CTransInPlaceFilter* p0, IMemAllocator* p1, _AllocatorProperties* p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int CompleteConnect(CTransInPlaceFilter* p0, _PinDirection p1, IPin* p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int Receive(CTransInPlaceFilter* p0, IMediaSample* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int GetPinCount(CTransformFilter* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int FindPin(CTransformFilter* p0, char* p1, IPin** p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int Stop(CTransformFilter* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int Pause(CTransformFilter* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void DestroyTransformFilter(CTransformFilter* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int Transform(CTransformFilter* p0, IMediaSample* p1, IMediaSample* p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int EndOfStream(CTransformFilter* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int BeginFlush(CTransformFilter* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int AlterQuality(CTransformFilter* p0, tagQuality p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int CheckConnect(CTransformFilter* p0, _PinDirection p1, IPin* p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int BreakConnect(CTransformFilter* p0, _PinDirection p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int EndFlush(CTransformFilter* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int StartStreaming(CTransformFilter* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int StopStreaming(CTransformFilter* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int NewSegment(CTransformFilter* p0, long p1, long p2, double p3);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void DeleteArray(void* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int Load(CPersistStream* p0, IStream* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int Save(CPersistStream* p0, IStream* p1, int p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern CPersistStream* ConstructPersistStream(CPersistStream* p0, IUnknown* p1, int* p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void DestroyPersistStream(CPersistStream* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int ReadFromStream(CPersistStream* p0, IStream* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int WriteToStream(CPersistStream* p0, IStream* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern char* wcsncpy(char* p0, char* p1, uint p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern uint NonDelegatingAddRef(CUnknown* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern uint NonDelegatingRelease(CUnknown* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int GetInterface(IUnknown* p0, void** p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int AMovieDllRegisterServer2(int p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern CBasePropertyPage* ConstructPropertyPage(CBasePropertyPage* p0, char* p1, IUnknown* p2, int p3, int p4);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int NonDelegatingQueryInterface(CBasePropertyPage* p0, _GUID* p1, void** p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern uint NonDelegatingAddRef(CBasePropertyPage* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern uint NonDelegatingRelease(CBasePropertyPage* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int SetPageSite(CBasePropertyPage* p0, IPropertyPageSite* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int Activate(CBasePropertyPage* p0, HWND__* p1, tagRECT* p2, int p3);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int Deactivate(CBasePropertyPage* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int GetPageInfo(CBasePropertyPage* p0, tagPROPPAGEINFO* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int SetObjects(CBasePropertyPage* p0, uint p1, IUnknown** p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int Show(CBasePropertyPage* p0, uint p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int Move(CBasePropertyPage* p0, tagRECT* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int Apply(CBasePropertyPage* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern HWND__* SetParent(HWND__* p0, HWND__* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void DestroyBaseObject(CBaseObject* p0);

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsInitializationSafe() {
        // uint.MaxValue means no DllMain reason has been recorded, so managed initialization is
        // allowed.
        if (__native_dllmain_reason == uint.MaxValue) {
            return true;
        }
        if (__native_vcclrit_reason != uint.MaxValue) {
            return true;
        }
        // Reasons 1 and 0 are the DllMain process attach and detach calls. Managed initialization
        // must not start inside them.
        return __native_dllmain_reason != 1u && __native_dllmain_reason != 0u;
    }

    internal static unsafe int KeepAliveCallback(void* cookie) {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NeedsInitialization() {
        return iu() && !ca || iv() && !cc && __native_startup_state == __enative_startup_state.__uninitialized;
    }

    /// <summary>
    /// These Reset methods return each flag or state to its starting value, so a later load begins
    /// from NotStarted.
    /// </summary>
    internal static void ResetInitialized() {
        initialized = 0;
    }

    internal static void ResetUnloading() {
        unloading = 0;
    }

    internal static void ResetIsDefaultDomain() {
        isDefaultDomain = false;
    }

    internal static void ResetPerAppDomainState() {
        perAppDomainState = b.Progress.State.NotStarted;
    }

    internal static void ResetVtablesState() {
        vtablesState = b.Progress.State.NotStarted;
    }

    internal static void ResetPerProcessState() {
        perProcessState = b.Progress.State.NotStarted;
    }

    internal static void ResetNativeState() {
        nativeState = b.Progress.State.NotStarted;
    }

    internal static unsafe void InitializeDefaultDomain(b.LanguageSupport* e) {
        // The message is assigned before ix runs, so a failure there is reported with this text.
        AssignString((d*)e, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        ix();
    }

    [DebuggerStepThrough]
    internal static unsafe void RegisterUnloadEvents(b.LanguageSupport* e) {
        AssignString((d*)e, "The C++ module failed to load during registration for the unload events.\n");
        // DomainUnload is registered here, and it is the only path that sets unloading.
        RegisterModuleUninitializer(new EventHandler(DomainUnload));
    }

    internal static void RunAppExitCallback() {
        _app_exit_callback();
    }

    internal static unsafe int ProcessExitCallback(void* cookie) {
        _exit_callback();
        ca = false;
        // _cexit runs only if cg was set. Clearing cg afterwards makes a second exit callback skip
        // it, and resetting the startup state allows a later start to initialize again.
        if (cg) {
            _cexit();
            __native_startup_state = __enative_startup_state.__uninitialized;
            cg = false;
        }
        cc = false;
        return 0;
    }

    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [PrePrepareMethod]
    internal static void DomainUnload(object source, EventArgs arguments) {
        // DomainUnload can be raised more than once. The exchange lets only the first call
        // through, and only after initialization has set the flag. Later calls find unloading
        // already at 1 and do nothing.
        if (initialized != 0 && Interlocked.Exchange(ref unloading, 1) == 0) {
            // The decrement and the test are one atomic step, so only the caller that brings cd to
            // zero sees last as true. The exit callbacks run for every domain, but jo runs once.
            bool last = Interlocked.Decrement(ref cd) == 0;
            _app_exit_callback();
            if (last) {
                jo();
            }
        }
    }

    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DebuggerStepThrough]
    internal static unsafe void Cleanup(b.LanguageSupport* e, Exception innerException) {
        try {
            // This mirrors the unload path. The decrement undoes the increment made in Initialize
            // before the exit callbacks run.
            bool last = Interlocked.Decrement(ref cd) == 0;
            RunAppExitCallback();
            if (last) {
                jo();
            }
        } catch (Exception ex) {
            // If cleanup fails too, both exceptions are passed on together, so the original load
            // failure is not hidden by the cleanup failure.
            ThrowNestedModuleLoadException(innerException, ex);
        }
    }

    [DebuggerStepThrough]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe void Initialize(b.LanguageSupport* e) {
        bool counted = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try {
            AssignString((d*)e, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            // The increment sits in a finally block under a constrained region, so a thread abort
            // cannot land between raising cd and setting counted. Cleanup then undoes the
            // increment only when it really happened.
            try {
            } finally {
                Interlocked.Increment(ref cd);
                counted = true;
            }
            jl(e);
        } catch (Exception ex) {
            // When counted is false, cd was never raised, so running Cleanup would lower it below
            // its real value.
            if (counted) {
                Cleanup(e, ex);
            }
            // Every stage calls AssignString before it does its work, so the text read here names
            // the last stage that was entered, not the one that succeeded.
            ThrowModuleLoadException(GetString((d*)e), ex);
        }
    }

    /// <summary>
    /// Construct must run before any AssignString or GetString on e, because they convert the
    /// stored int back into a handle.
    /// </summary>
    internal static unsafe b.LanguageSupport* Construct(b.LanguageSupport* e) {
        AllocRoot((d*)e);
        return e;
    }

    internal static unsafe void Destruct(b.LanguageSupport* e) {
        FreeRoot((d*)e);
    }

    [DebuggerStepThrough]
    internal static unsafe d* AllocRoot(d* e) {
        // The handle starts with a null target. GetString returns null until AssignString has run.
        IntPtr value = (IntPtr)GCHandle.Alloc(null);
        *(int*)e = value.ToInt32();
        return e;
    }

    [DebuggerStepThrough]
    internal static unsafe void FreeRoot(d* e) {
        IntPtr value = new IntPtr(*(int*)e);
        GCHandle gchandle = (GCHandle)value;
        // The slot is zeroed after Free, so a later check reads zero as no handle instead of
        // reusing a freed one. Converting a zero IntPtr to GCHandle throws.
        gchandle.Free();
        *(int*)e = 0;
    }

    [DebuggerStepThrough]
    internal static unsafe d* AssignString(d* e, string t) {
        IntPtr value = new IntPtr(*(int*)e);
        GCHandle gchandle = (GCHandle)value;
        gchandle.Target = t;
        return e;
    }

    internal static unsafe string GetString(d* e) {
        IntPtr value = new IntPtr(*(int*)e);
        GCHandle gchandle = (GCHandle)value;
        return (string)gchandle.Target;
    }

    internal static unsafe void RegisterAppDomainExit() {
        _atexit_m_appdomain((delegate*<void>)(&kc));
    }

    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool EnsureInitialized() {
        // ka is checked a second time after jz, so a failed attempt makes this method return false
        // instead of assuming success.
        if (!ka()) {
            jz();
        }
        return ka();
    }

    [DebuggerStepThrough]
    internal static unsafe int _initatexit_m() {
        bool flag = true;
        int result = 0;
        if (EnsureInitialized() == flag) {
            // 128 bytes hold 32 four-byte function pointers, which matches the capacity of 32 set
            // below. Begin equal to end marks an empty list. The method returns 0 if
            // initialization fails.
            IntPtr intPtr = Marshal.AllocHGlobal(128);
            co = (delegate*<void>*)intPtr.ToPointer();
            cn = co;
            cm = 32u;
            result = 1;
        }
        return result;
    }

    [DebuggerStepThrough]
    internal static unsafe int _initatexit_app_domain() {
        bool flag = true;
        if (EnsureInitialized() == flag) {
            // Same layout as _initatexit_m, 32 slots. This variant reports 1 even when
            // initialization fails.
            IntPtr intPtr = Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = (delegate*<void>*)intPtr.ToPointer();
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32u;
        }
        return 1;
    }

    [DebuggerStepThrough]
    internal static unsafe ValueType GetRootHandle(b.i* e) {
        uint num = (uint)(*(int*)e);
        // A zero slot means no handle was allocated, and null is returned instead of a GCHandle.
        if (num != 0) {
            IntPtr intPtr = new IntPtr(num);
            return GCHandle.FromIntPtr(intPtr);
        }
        return null;
    }

    [DebuggerStepThrough]
    internal static ModuleHandle GetThisModuleHandle() {
        return typeof(b.ThisModule).Module.ModuleHandle;
    }

    [DebuggerStepThrough]
    internal unsafe static delegate*<void*> ResolveMethod(delegate*<void*> methodToken) {
        // The pointer value is treated as a metadata token of this module. It is resolved to a
        // method handle and then to a real function pointer.
        return (delegate*<void*>)GetThisModuleHandle().ResolveMethodHandle((int)(void*)methodToken).GetFunctionPointer().ToPointer();
    }

    internal static unsafe void RegisterProcessExit() {
        _atexit_m((delegate*<void>)(&kn));
    }

    internal static unsafe CUnknown* CreateInstance(IUnknown* punk, int* phr) {
        // The filter is allocated as 752 raw bytes and built by kr in place. If kr throws, flag
        // stays false and the finally block frees the memory before the exception leaves.
        CDirectJoyHack* ptr = (CDirectJoyHack*)@new(752u);
        CDirectJoyHack* ptr2 = null;
        bool flag = false;
        try {
            if (ptr != null) {
                ptr2 = kr(ptr, 0, punk, phr);
            }
            flag = true;
        } finally {
            if (!flag) {
                delete((void*)ptr);
            }
        }
        // If allocation returns null, or construction yields null, phr gets a failing HRESULT and
        // null is returned. A null phr is never written.
        if (ptr2 == null && phr != null) {
            *phr = -2147024882;
        }
        return (CUnknown*)ptr2;
    }

    internal static unsafe int GetFileName(CDirectJoyHack* e, char* fn) {
        // The caller's buffer must hold at least 260 characters. The name is read from the buffer
        // at offset 36 of the filter.
        wcsncpy(fn, (char*)((IntPtr)e + 36), 260u);
        return 0;
    }

    internal static unsafe int Reload(CDirectJoyHack* e) {
        string value = "";
        // The handle at offset 568 holds the last load error. Clearing it first means a successful
        // reload leaves an empty message, not the text of an earlier failure.
        GCHandle gchandle = (GCHandle)new IntPtr(*(int*)((IntPtr)e + 568));
        gchandle.Target = value;
        char* fileName = (char*)((IntPtr)e + 36);
        // If the name buffer is empty, the method fails without touching the drawing. The message
        // is left empty.
        if (*fileName == '\0') {
            return -2147467259;
        }
        *(sbyte*)((IntPtr)e + 565) = 1;
        // The byte at offset 565 stays 1 for the whole load. The finally block clears it on every
        // exit, including the early return from the catch block.
        try {
            try {
                GetDrawing((s*)((IntPtr)e + 20)).load_data(new string(fileName));
            } catch (Exception ex) {
                // The exception text is kept in the handle at offset 568 so it can be read after
                // the failing HRESULT is returned.
                AssignString((d*)((IntPtr)e + 568), ex.Message);
                return -2147467259;
            }
        } finally {
            *(sbyte*)((IntPtr)e + 565) = 0;
        }
        // The object is marked dirty only after a load that succeeded. A failed load returns
        // before this line.
        SetDirty((CPersistStream*)((IntPtr)e - 12), 1);
        return 0;
    }

    internal static unsafe int GetImmediate(CDirectJoyHack* e, bool* fImmediate) {
        *(byte*)fImmediate = *(byte*)((IntPtr)e + 556);
        return 0;
    }

    internal static unsafe int SetImmediate(CDirectJoyHack* e, [MarshalAs(UnmanagedType.U1)] bool fImmediate) {
        *(bool*)((IntPtr)e + 556) = fImmediate;
        // The handle at offset 24 holds the FileSystemWatcher. Events are enabled exactly when the
        // byte at offset 556 is nonzero, so automatic reload follows this flag.
        GCHandle gchandle = (GCHandle)new IntPtr(*(int*)((IntPtr)e + 24));
        ((FileSystemWatcher)gchandle.Target).EnableRaisingEvents = (*(byte*)((IntPtr)e + 556) != 0);
        return 0;
    }

    internal static unsafe int GetHideSubtitles(CDirectJoyHack* e, bool* fHideSubtitles) {
        *(byte*)fHideSubtitles = *(byte*)((IntPtr)e + 557);
        return 0;
    }

    internal static unsafe int SetHideSubtitles(CDirectJoyHack* e, [MarshalAs(UnmanagedType.U1)] bool fHideSubtitles) {
        *(bool*)((IntPtr)e + 557) = fHideSubtitles;
        // The hide-subtitles byte at offset 557 is only stored here; nothing else reads it in this
        // method.
        SetDirty((CPersistStream*)((IntPtr)e - 12), 1);
        return 0;
    }

    internal static unsafe int GetDelay(CDirectJoyHack* e, int* fDelay) {
        *fDelay = *(int*)((IntPtr)e + 560);
        return 0;
    }

    internal static unsafe int SetDelay(CDirectJoyHack* e, int fDelay) {
        *(int*)((IntPtr)e + 560) = fDelay;
        // The delay is stored at offset 560 and also copied into the drawing's timeUserFix, so the
        // new value takes effect without a reload. Negative and zero values are passed through as
        // they are.
        GCHandle gchandle = (GCHandle)new IntPtr(*(int*)((IntPtr)e + 20));
        ((DrawJoyHack)gchandle.Target).timeUserFix = *(int*)((IntPtr)e + 560);
        SetDirty((CPersistStream*)((IntPtr)e - 12), 1);
        return 0;
    }

    internal static unsafe int GetDebugOut(CDirectJoyHack* e, bool* fDebugOut) {
        *(byte*)fDebugOut = *(byte*)((IntPtr)e + 564);
        return 0;
    }

    internal static unsafe int SetDebugOut(CDirectJoyHack* e, [MarshalAs(UnmanagedType.U1)] bool fDebugOut) {
        *(bool*)((IntPtr)e + 564) = fDebugOut;
        // The flag is pushed straight to the drawing through the handle at offset 20, as well as
        // being stored at offset 564.
        GCHandle gchandle = (GCHandle)new IntPtr(*(int*)((IntPtr)e + 20));
        ((DrawJoyHack)gchandle.Target).debug = fDebugOut;
        SetDirty((CPersistStream*)((IntPtr)e - 12), 1);
        return 0;
    }

    [DebuggerStepThrough]
    internal static unsafe void FreeRoot(s* e) {
        IntPtr value = new IntPtr(*(int*)e);
        GCHandle gchandle = (GCHandle)value;
        gchandle.Free();
        *(int*)e = 0;
    }

    /// <summary>
    /// This throws if the slot at e is zero or if its target is not a DrawJoyHack.
    /// </summary>
    internal static unsafe DrawJoyHack GetDrawing(s* e) {
        IntPtr value = new IntPtr(*(int*)e);
        GCHandle gchandle = (GCHandle)value;
        return (DrawJoyHack)gchandle.Target;
    }

    [DebuggerStepThrough]
    internal static unsafe void FreeRoot(u* e) {
        IntPtr value = new IntPtr(*(int*)e);
        GCHandle gchandle = (GCHandle)value;
        gchandle.Free();
        *(int*)e = 0;
    }

    /// <summary>
    /// The same rules apply for the watcher: the slot must hold a live handle whose target is a
    /// FileSystemWatcher.
    /// </summary>
    internal static unsafe FileSystemWatcher GetWatcher(u* e) {
        IntPtr value = new IntPtr(*(int*)e);
        GCHandle gchandle = (GCHandle)value;
        return (FileSystemWatcher)gchandle.Target;
    }

    [DebuggerStepThrough]
    internal static unsafe void FreeRoot(v* e) {
        IntPtr value = new IntPtr(*(int*)e);
        GCHandle gchandle = (GCHandle)value;
        gchandle.Free();
        *(int*)e = 0;
    }

    internal static unsafe void DestroyPropertyPage(CBasePropertyPage* e) {
        CBasePropertyPage* ptr;
        if (e != null) {
            // The page pointer is moved 4 bytes twice to reach the CBaseObject part. Each step
            // keeps null as null, so a null page destroys a null base.
            ptr = (CBasePropertyPage*)((IntPtr)e + 4);
        } else {
            ptr = (CBasePropertyPage*)0;
        }
        CBasePropertyPage* ptr2;
        if (ptr != null) {
            ptr2 = (CBasePropertyPage*)((IntPtr)ptr + 4);
        } else {
            ptr2 = (CBasePropertyPage*)0;
        }
        DestroyBaseObject((CBaseObject*)ptr2);
    }

    internal static unsafe int OnActivate(CBasePropertyPage* e) {
        return 0;
    }

    internal static unsafe int OnDeactivate(CBasePropertyPage* e) {
        return 0;
    }

    internal static unsafe int IsPageDirty(CBasePropertyPage* e) {
        int result;
        // Under IPropertyPage, 0 means the page has changes and 1 means it has none. A zero at
        // offset 28 therefore reports an unchanged page.
        if (*(int*)((IntPtr)e + 28) == 0) {
            result = 1;
        } else {
            result = 0;
        }
        return result;
    }

    internal static unsafe int Help(CBasePropertyPage* e, char* lpszHelpDir) {
        // Help, like TranslateAccelerator below, always returns a failing HRESULT and does no
        // work.
        return -2147467263;
    }

    internal static unsafe int TranslateAccelerator(CBasePropertyPage* e, tagMSG* lpMsg) {
        return -2147467263;
    }

    internal static unsafe CUnknown* CreatePropertiesInstance(IUnknown* lpunk, int* phr) {
        // This follows the same allocate, construct and free-on-throw pattern as CreateInstance,
        // but with a 56-byte object.
        CDirectJoyHackProperties* ptr = (CDirectJoyHackProperties*)@new(56u);
        CDirectJoyHackProperties* ptr2 = null;
        bool flag = false;
        try {
            if (ptr != null) {
                ptr2 = mp(ptr, lpunk, phr);
            }
            flag = true;
        } finally {
            if (!flag) {
                delete((void*)ptr);
            }
        }
        // The caller gets the CUnknown part, which lies 4 bytes into the properties object. A null
        // stays null so the failure check below still works.
        CUnknown* result = ptr2 != null ? (CUnknown*)((IntPtr)ptr2 + 4) : null;
        if (result == null && phr != null) {
            *phr = -2147024882;
        }
        return result;
    }

    internal static unsafe int OnDisconnect(CDirectJoyHackProperties* e) {
        return 0;
    }

    [DebuggerStepThrough]
    internal static unsafe void FreeRoot(bb* e) {
        IntPtr value = new IntPtr(*(int*)e);
        GCHandle gchandle = (GCHandle)value;
        gchandle.Free();
        *(int*)e = 0;
    }
}
