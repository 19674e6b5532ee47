/*
 * Starts and shuts down a mixed native and managed module, and holds the glue for an in-place
 * transform filter and its property page, both of which live in raw native memory. ModuleLoad
 * makes a message holder and calls Initialize, which counts the domain and runs InitializeStages.
 * InitializeStages resolves token tables into methods and runs them stage by stage, and creates
 * the exit lists onto which RegisterProcessExit and RegisterAppDomainExit push the reset methods.
 * DomainUnload and ProcessExitCallback later run those lists last-in first-out. Filter and page
 * state sits at fixed byte offsets in malloc'd blocks, and the managed objects they use are
 * reached through GCHandle values stored there as ints.
 */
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
using CrtImplementationDetails;

internal partial class Module1 {
    /// <summary>
    /// The first DomainUnload sets this to 1 through Interlocked.Exchange, so later unload events
    /// do nothing. It stays 1 until ResetAppDomain clears it.
    /// </summary>
    [FixedAddressValueType]
    internal static int unloading;

    /// <summary>
    /// Each Progress.State field moves from Started to Finished around its stage in
    /// InitializeStages. If a stage throws, its field is left at Started.
    /// </summary>
    [FixedAddressValueType]
    internal static Progress.State nativeState;

    /// <summary>
    /// Set from AppDomain.IsDefaultAppDomain during InitializeStages. When it is false, the
    /// default-domain callback runs first.
    /// </summary>
    [FixedAddressValueType]
    internal static bool isDefaultDomain;

    [FixedAddressValueType]
    internal static Progress.State vtablesState;

    /// <summary>
    /// Set to 1 only as the last step of InitializeStages before the unload events are registered.
    /// DomainUnload does nothing while it is 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int initialized;

    [FixedAddressValueType]
    internal static Progress.State perAppDomainState;

    [FixedAddressValueType]
    internal static Progress.State perProcessState;

    [FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;

    /// <summary>
    /// The exit lock. It holds a GCHandle, stored as an int, to a plain object that AppendExit
    /// locks on; 0 means it has not been made yet.
    /// </summary>
    [FixedAddressValueType]
    internal static ObjectRoot moduleRoot;

    /// <summary>
    /// The application-domain exit list, from __onexitbegin_app_domain up to but not including
    /// __onexitend_app_domain. __exit_list_size_app_domain is its capacity in slots.
    /// </summary>
    [FixedAddressValueType]
    internal unsafe static void** __onexitbegin_app_domain;

    [FixedAddressValueType]
    internal unsafe static void** __onexitend_app_domain;

    /// <summary>
    /// uint.MaxValue in both means that no reason has been recorded.
    /// </summary>
    [FixedAddressValueType]
    internal static uint __native_dllmain_reason = uint.MaxValue;

    [FixedAddressValueType]
    internal static uint __native_vcclrit_reason = uint.MaxValue;

    /// <summary>
    /// Moves from __uninitialized to __initializing to __initialized around the native stage.
    /// ProcessExitCallback returns it to __uninitialized only when this module did the native
    /// start.
    /// </summary>
    [FixedAddressValueType]
    internal static __enative_startup_state __native_startup_state;

    /// <summary>
    /// Whether the per-process and the native start are done, whether this module did the native
    /// start, and how many domains have started the module.
    /// </summary>
    [FixedAddressValueType]
    internal static bool perProcessInitialized;

    [FixedAddressValueType]
    internal static bool nativeInitialized;

    [FixedAddressValueType]
    internal static bool nativeInitializedByModule;

    [FixedAddressValueType]
    internal static int domainCount;

    /// <summary>
    /// The process exit list: __onexitbegin_m and __onexitend_m bound it as the application-domain
    /// list is bound, and __exit_list_size is its capacity in slots. Both lists hold their function
    /// pointers as void*, since Mono cannot compile a pointer to a function pointer.
    /// </summary>
    [FixedAddressValueType]
    internal unsafe static void** __onexitbegin_m;

    [FixedAddressValueType]
    internal unsafe static void** __onexitend_m;

    [FixedAddressValueType]
    internal static uint __exit_list_size;

    /// <summary>
    /// The initializer tables hold metadata tokens of this module's methods, run through
    /// ResolveMethod.
    /// </summary>
    internal static readonly int[] vtableInitializers = { };

    /// <summary>
    /// Empty, so HasNative is false and the native stage in InitializeStages never runs.
    /// </summary>
    internal static readonly int[] nativeInitializers = { };

    /// <summary>
    /// Holds one token, so HasPerProcess is true and the per-process stage runs once per process
    /// until ProcessExitCallback clears perProcessInitialized.
    /// </summary>
    internal static readonly int[] perProcessInitializers = { ((Action)RegisterProcessExit).Method.MetadataToken };

    internal static readonly int[] perAppDomainInitializers = { ((Action)RegisterAppDomainExit).Method.MetadataToken };

    /// <summary>
    /// The identifier matched in the filter's NonDelegatingQueryInterface and requested in
    /// OnConnect.
    /// </summary>
    internal static readonly Guid IID_IDirectJoyHack = new Guid("6b1f3c52-8e0d-4a7b-9c21-d4e5f6a7b8c9");

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void* _getFiberPtrId();

    /// <summary>
    /// Each DllImport here binds a runtime or system entry point by its exported name; the methods
    /// with bodies forward to CppRuntime, Win32 or BaseClasses.
    /// </summary>
    [DllImport("msvcrt", EntryPoint = "_amsg_exit", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void _amsg_exit(int p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void __security_init_cookie();

    [DllImport("kernel32", EntryPoint = "Sleep", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void Sleep(uint p0);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static void ThrowModuleLoadException(string p0, Exception p1) => CppRuntime.ThrowModuleLoadException(p0, p1);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static void ThrowModuleLoadException(string p0) => CppRuntime.ThrowModuleLoadException(p0);

    [DllImport("msvcrt", EntryPoint = "AbortModuleLoad", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void AbortModuleLoad();

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static void ThrowNestedModuleLoadException(Exception p0, Exception p1) => CppRuntime.ThrowNestedModuleLoadException(p0, p1);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static void RegisterModuleUninitializer(EventHandler p0) => CppRuntime.RegisterModuleUninitializer(p0);

    [DllImport("msvcrt", EntryPoint = "_cexit", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void _cexit();

    [DllImport("msvcrt", EntryPoint = "?terminate@@YAXXZ", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void terminate();

    [DllImport("msvcrt", EntryPoint = "__FrameUnwindFilter", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

    /// <summary>
    /// Callers read a nonzero result as a match, as NonDelegatingQueryInterface does.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static int GuidEquals(_GUID* p0, _GUID* p1) => Win32.GuidEquals(p0, p1);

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
    public unsafe static int IsDirty(CPersistStream* p0) => BaseClasses.IsDirty(p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int GetSizeMax(CPersistStream* p0, _ULARGE_INTEGER* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static int SetDirty(CPersistStream* p0, int p1) => BaseClasses.SetDirty(p0, p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern uint GetSoftwareVersion(CPersistStream* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int SizeMax(CPersistStream* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static void DestroyTransInPlaceFilter(CTransInPlaceFilter* p0) => BaseClasses.DestroyTransInPlaceFilter(p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern ISpecifyPropertyPages* GetSpecifyPropertyPages(ISpecifyPropertyPages* p0);

    /// <summary>
    /// Returns malloc memory, which is not zeroed; ConstructDirectJoyHack clears its settings bytes
    /// for that reason.
    /// </summary>
    [DllImport("msvcrt", EntryPoint = "malloc", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void* @new(uint p0);

    [DllImport("kernel32", EntryPoint = "DeleteCriticalSection", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void DeleteCriticalSection(_RTL_CRITICAL_SECTION* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int DllEntryPoint(HINSTANCE__* p0, uint p1, void* p2);

    [DllImport("ole32", EntryPoint = "CoTaskMemAlloc", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void* CoTaskMemAlloc(uint p0);

    [DllImport("msvcrt", EntryPoint = "_CxxThrowException", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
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

    [DllImport("msvcrt", EntryPoint = "free", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void delete(void* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern CBasePin* GetPin(CTransInPlaceFilter* p0, int p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static CTransInPlaceFilter* ConstructTransInPlaceFilter(CTransInPlaceFilter* p0, char* p1, IUnknown* p2, _GUID* p3, int* p4, [MarshalAs(UnmanagedType.U1)] bool p5) => BaseClasses.ConstructTransInPlaceFilter(p0, p1, p2, p3, p4, p5);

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

    /// <summary>
    /// Also maps to free, the same entry point as delete.
    /// </summary>
    [DllImport("msvcrt", EntryPoint = "free", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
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
    public unsafe static CPersistStream* ConstructPersistStream(CPersistStream* p0, IUnknown* p1, int* p2) => BaseClasses.ConstructPersistStream(p0, p1, p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static void DestroyPersistStream(CPersistStream* p0) => BaseClasses.DestroyPersistStream(p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int ReadFromStream(CPersistStream* p0, IStream* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int WriteToStream(CPersistStream* p0, IStream* p1);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static char* wcsncpy(char* p0, char* p1, uint p2) => Win32.wcsncpy(p0, p1, p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern uint NonDelegatingAddRef(CUnknown* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern uint NonDelegatingRelease(CUnknown* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static int GetInterface(IUnknown* p0, void** p1) => BaseClasses.GetInterface(p0, p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int AMovieDllRegisterServer2(int p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static CBasePropertyPage* ConstructPropertyPage(CBasePropertyPage* p0, char* p1, IUnknown* p2, int p3, int p4) => BaseClasses.ConstructPropertyPage(p0, p1, p2, p3, p4);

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

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static HWND__* SetParent(HWND__* p0, HWND__* p1) => Win32.SetParent(p0, p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static void DestroyBaseObject(CBaseObject* p0) => BaseClasses.DestroyBaseObject(p0);

    /// <summary>
    /// Returns true in three cases. No dllmain reason recorded (uint.MaxValue) gives true. A
    /// recorded vcclrit reason gives true. Otherwise the result is true only when the dllmain
    /// reason is neither 0 nor 1; for example, a reason of 1 with no vcclrit reason gives false and
    /// skips the native and per-process stages.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsInitializationSafe() {
        if (__native_dllmain_reason == uint.MaxValue) {
            return true;
        }
        if (__native_vcclrit_reason != uint.MaxValue) {
            return true;
        }
        return __native_dllmain_reason != 1u && __native_dllmain_reason != 0u;
    }

    /// <summary>
    /// Touches no module state and always returns 0. It is the body that DoCallBackInDefaultDomain
    /// runs.
    /// </summary>
    internal static unsafe int KeepAliveCallback(void* cookie) {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    /// <summary>
    /// With the current tables HasNative is false, so this reduces to HasPerProcess and not
    /// perProcessInitialized. It is true on the first load in a process and false after that, until
    /// ProcessExitCallback resets the flag.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NeedsInitialization() {
        return HasPerProcess() && !perProcessInitialized || HasNative() && !nativeInitialized && __native_startup_state == __enative_startup_state.__uninitialized;
    }

    /// <summary>
    /// The Reset methods return single fields to their start values so that a later ModuleLoad can
    /// run every stage again. ResetAppDomain and ResetProcess call them in groups.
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
        perAppDomainState = Progress.State.NotStarted;
    }

    internal static void ResetVtablesState() {
        vtablesState = Progress.State.NotStarted;
    }

    internal static void ResetPerProcessState() {
        perProcessState = Progress.State.NotStarted;
    }

    internal static void ResetNativeState() {
        nativeState = Progress.State.NotStarted;
    }

    /// <summary>
    /// Runs only when the current domain is not the default one.
    /// </summary>
    internal static unsafe void InitializeDefaultDomain(LanguageSupport* e) {
        // The message is assigned before DoCallBackInDefaultDomain runs, so a failure there is
        // reported with this text.
        AssignString((StringRoot*)e, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        DoCallBackInDefaultDomain();
    }

    /// <summary>
    /// After this, DomainUnload is called when the module is uninitialized. The message is set
    /// first, so a failure to register is reported with it.
    /// </summary>
    [DebuggerStepThrough]
    internal static unsafe void RegisterUnloadEvents(LanguageSupport* e) {
        AssignString((StringRoot*)e, "The C++ module failed to load during registration for the unload events.\n");
        RegisterModuleUninitializer(new EventHandler(DomainUnload));
    }

    internal static void RunAppExitCallback() {
        _app_exit_callback();
    }

    /// <summary>
    /// Runs the process exit list, which holds ResetProcess once RegisterProcessExit has run, and
    /// then clears the per-process and native flags. UninitializeDefaultDomain calls it only while
    /// one of those flags is set.
    /// </summary>
    internal static unsafe int ProcessExitCallback(void* cookie) {
        _exit_callback();
        perProcessInitialized = false;
        // _cexit runs only if nativeInitializedByModule was set. Clearing it afterwards makes a
        // second exit callback skip it, and resetting the startup state allows a later start to
        // initialize again.
        if (nativeInitializedByModule) {
            _cexit();
            __native_startup_state = __enative_startup_state.__uninitialized;
            nativeInitializedByModule = false;
        }
        nativeInitialized = false;
        return 0;
    }

    /// <summary>
    /// Fires once per domain. The exit list for the domain runs ResetAppDomain, which clears both
    /// initialized and unloading again.
    /// </summary>
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [PrePrepareMethod]
    internal static void DomainUnload(object source, EventArgs arguments) {
        if (initialized != 0 && Interlocked.Exchange(ref unloading, 1) == 0) {
            // The decrement and the test are one atomic step, so only the caller that brings
            // domainCount to zero sees last as true. The exit callbacks run for every domain, but
            // UninitializeDefaultDomain runs once.
            bool last = Interlocked.Decrement(ref domainCount) == 0;
            _app_exit_callback();
            if (last) {
                UninitializeDefaultDomain();
            }
        }
    }

    /// <summary>
    /// Undoes Initialize's domainCount increment after a failed start, running the same exit steps
    /// as DomainUnload. An exception here is wrapped together with the original one, so neither is
    /// lost.
    /// </summary>
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DebuggerStepThrough]
    internal static unsafe void Cleanup(LanguageSupport* e, Exception innerException) {
        try {
            bool last = Interlocked.Decrement(ref domainCount) == 0;
            RunAppExitCallback();
            if (last) {
                UninitializeDefaultDomain();
            }
        } catch (Exception ex) {
            ThrowNestedModuleLoadException(innerException, ex);
        }
    }

    /// <summary>
    /// Called once from ModuleLoad. Any exception from the stages is rethrown as a module load
    /// exception carrying the text that the failing stage put in e.
    /// </summary>
    [DebuggerStepThrough]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe void Initialize(LanguageSupport* e) {
        bool counted = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try {
            AssignString((StringRoot*)e, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            // The increment sits in a finally block under a constrained region, so a thread abort
            // cannot land between raising domainCount and setting counted. Cleanup then undoes the
            // increment only when it really happened.
            try {
            } finally {
                Interlocked.Increment(ref domainCount);
                counted = true;
            }
            InitializeStages(e);
        } catch (Exception ex) {
            // When counted is false, domainCount was never raised, so running Cleanup would
            // lower it below its real value.
            if (counted) {
                Cleanup(e, ex);
            }
            ThrowModuleLoadException(GetString((StringRoot*)e), ex);
        }
    }

    /// <summary>
    /// Construct and Destruct bracket the LanguageSupport holder. Its first int is a GCHandle slot
    /// used for the failure text, so it must be constructed before AssignString or GetString touch
    /// it.
    /// </summary>
    internal static unsafe LanguageSupport* Construct(LanguageSupport* e) {
        AllocRoot((StringRoot*)e);
        return e;
    }

    internal static unsafe void Destruct(LanguageSupport* e) {
        FreeRoot((StringRoot*)e);
    }

    /// <summary>
    /// Allocates a normal GCHandle with no target and stores its value as an int in the first four
    /// bytes of e. AssignString later gives it a target.
    /// </summary>
    [DebuggerStepThrough]
    internal static unsafe StringRoot* AllocRoot(StringRoot* e) {
        *(int*)e = ((IntPtr)GCHandle.Alloc(null)).ToInt32();
        return e;
    }

    /// <summary>
    /// Frees the handle and writes 0 back, so a zero slot marks a freed or never-made root.
    /// GetRootHandle and DestroyDirectJoyHackProperties test for that 0.
    /// </summary>
    [DebuggerStepThrough]
    internal static unsafe void FreeRoot(StringRoot* e) {
        ((GCHandle)new IntPtr(*(int*)e)).Free();
        *(int*)e = 0;
    }

    /// <summary>
    /// Replaces the target of the existing handle in place. The handle must already exist through
    /// AllocRoot; the string is not copied into native memory.
    /// </summary>
    [DebuggerStepThrough]
    internal static unsafe StringRoot* AssignString(StringRoot* e, string t) {
        GCHandle gchandle = (GCHandle)new IntPtr(*(int*)e);
        gchandle.Target = t;
        return e;
    }

    internal static unsafe string GetString(StringRoot* e) {
        return (string)((GCHandle)new IntPtr(*(int*)e)).Target;
    }

    /// <summary>
    /// Listed in perAppDomainInitializers, so it runs in the appdomain stage after
    /// _initatexit_app_domain has made the list. Without the list, AppendExit returns -1 and
    /// ResetAppDomain is never queued.
    /// </summary>
    internal static unsafe void RegisterAppDomainExit() {
        _atexit_m_appdomain(&ResetAppDomain);
    }

    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool EnsureInitialized() {
        // ExitLockExists is checked a second time after CreateExitLock, so a failed attempt makes
        // this method return false instead of assuming success.
        if (!ExitLockExists()) {
            CreateExitLock();
        }
        return ExitLockExists();
    }

    /// <summary>
    /// Returns 1 only when the exit lock exists. Then it allocates a 128-byte block, sets the list
    /// to empty (end equals begin) and records a capacity of 32 slots. It returns 0 and leaves the
    /// list null otherwise.
    /// </summary>
    [DebuggerStepThrough]
    internal static unsafe int _initatexit_m() {
        int result = 0;
        if (EnsureInitialized()) {
            __onexitbegin_m = (void**)Marshal.AllocHGlobal(128);
            __onexitend_m = __onexitbegin_m;
            __exit_list_size = 32u;
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// Returns 1 even when the lock could not be made. In that case the list stays null, and
    /// AppendExit later refuses every entry with -1.
    /// </summary>
    [DebuggerStepThrough]
    internal static unsafe int _initatexit_app_domain() {
        if (EnsureInitialized()) {
            __onexitbegin_app_domain = (void**)Marshal.AllocHGlobal(128);
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32u;
        }
        return 1;
    }

    /// <summary>
    /// Reads the int slot at e. A value of 0 gives null; any other value gives the boxed GCHandle
    /// rebuilt from it.
    /// </summary>
    [DebuggerStepThrough]
    internal static unsafe ValueType GetRootHandle(ObjectRoot* e) {
        uint num = (uint)(*(int*)e);
        if (num != 0) {
            return GCHandle.FromIntPtr(new IntPtr(num));
        }
        return null;
    }

    [DebuggerStepThrough]
    internal static ModuleHandle GetThisModuleHandle() {
        return typeof(ThisModule).Module.ModuleHandle;
    }

    /// <summary>
    /// The token is carried in the pointer's value. It is cast back to int, resolved against this
    /// module's handle, and the compiled method's function pointer is returned. A token from
    /// another module, or a stale one, makes ResolveMethodHandle throw.
    /// </summary>
    [DebuggerStepThrough]
    internal unsafe static delegate*<void*> ResolveMethod(delegate*<void*> methodToken) {
        return (delegate*<void*>)GetThisModuleHandle().ResolveMethodHandle((int)(void*)methodToken).GetFunctionPointer().ToPointer();
    }

    /// <summary>
    /// Listed in perProcessInitializers, and _initatexit_m runs just before it. ResetProcess
    /// therefore lands on the process exit list that ProcessExitCallback drains.
    /// </summary>
    internal static unsafe void RegisterProcessExit() {
        _atexit_m(&ResetProcess);
    }

    /// <summary>
    /// Creates a filter for a caller and returns it as its CUnknown.
    /// </summary>
    internal static unsafe CUnknown* CreateInstance(IUnknown* punk, int* phr) {
        // The filter is allocated as 752 raw bytes and built by ConstructDirectJoyHack in place. If
        // ConstructDirectJoyHack throws, constructed stays false and the finally block frees the
        // memory before the exception leaves.
        CDirectJoyHack* memory = (CDirectJoyHack*)@new((uint)sizeof(CDirectJoyHack));
        CDirectJoyHack* filter = null;
        bool constructed = false;
        try {
            if (memory != null) {
                filter = ConstructDirectJoyHack(memory, 0, punk, phr);
            }
            constructed = true;
        } finally {
            if (!constructed) {
                delete(memory);
            }
        }
        // A null malloc result skips construction, so filter stays null. The failure is reported
        // through phr only when phr is not null, and null is returned.
        if (filter == null && phr != null) {
            *phr = -2147024882;
        }
        return (CUnknown*)filter;
    }

    /// <summary>
    /// e must point at the IDirectJoyHack part (the p of ConstructDirectJoyHack), since the name
    /// buffer at +36 and the other offsets in these accessors count from there. This copies at most
    /// 260 characters out and always reports success.
    /// </summary>
    internal static unsafe int GetFileName(CDirectJoyHack* e, char* fn) {
        wcsncpy(fn, (char*)((IntPtr)e + 36), 260u);
        return 0;
    }

    /// <summary>
    /// Clears the last error text first, so a successful reload leaves it empty. An empty name
    /// fails at once without touching the drawing.
    /// </summary>
    internal static unsafe int Reload(CDirectJoyHack* e) {
        AssignString((StringRoot*)((IntPtr)e + 568), "");
        char* fileName = (char*)((IntPtr)e + 36);
        if (*fileName == '\0') {
            return -2147467259;
        }
        *(sbyte*)((IntPtr)e + 565) = 1;
        try {
            try {
                GetDrawing((DrawJoyHackRoot*)((IntPtr)e + 20)).load_data(new string(fileName));
            } catch (Exception ex) {
                // The exception's message is kept in the string slot at +568 for later reading,
                // and the call returns a failure HRESULT instead of throwing.
                AssignString((StringRoot*)((IntPtr)e + 568), ex.Message);
                return -2147467259;
            }
        } finally {
            *(sbyte*)((IntPtr)e + 565) = 0;
        }
        // The filter is marked dirty only after a load that did not throw.
        SetDirty((CPersistStream*)((IntPtr)e - 12), 1);
        return 0;
    }

    /// <summary>
    /// The Get accessors copy one settings byte or int out through the caller's pointer and always
    /// return 0. The pointer must not be null.
    /// </summary>
    internal static unsafe int GetImmediate(CDirectJoyHack* e, bool* fImmediate) {
        *(byte*)fImmediate = *(byte*)((IntPtr)e + 556);
        return 0;
    }

    /// <summary>
    /// The stored flag also switches the file watcher's events on or off, so file changes trigger
    /// OnChanged only while immediate is on. This setter does not call SetDirty.
    /// </summary>
    internal static unsafe int SetImmediate(CDirectJoyHack* e, [MarshalAs(UnmanagedType.U1)] bool fImmediate) {
        *(bool*)((IntPtr)e + 556) = fImmediate;
        GCHandle gchandle = (GCHandle)new IntPtr(*(int*)((IntPtr)e + 24));
        ((FileSystemWatcher)gchandle.Target).EnableRaisingEvents = (*(byte*)((IntPtr)e + 556) != 0);
        return 0;
    }

    internal static unsafe int GetHideSubtitles(CDirectJoyHack* e, bool* fHideSubtitles) {
        *(byte*)fHideSubtitles = *(byte*)((IntPtr)e + 557);
        return 0;
    }

    /// <summary>
    /// Stores the flag byte at +557 and marks the persisted state dirty. No other object is
    /// updated.
    /// </summary>
    internal static unsafe int SetHideSubtitles(CDirectJoyHack* e, [MarshalAs(UnmanagedType.U1)] bool fHideSubtitles) {
        *(bool*)((IntPtr)e + 557) = fHideSubtitles;
        SetDirty((CPersistStream*)((IntPtr)e - 12), 1);
        return 0;
    }

    internal static unsafe int GetDelay(CDirectJoyHack* e, int* fDelay) {
        *fDelay = *(int*)((IntPtr)e + 560);
        return 0;
    }

    /// <summary>
    /// Stores the delay at +560 and copies it into the drawing object's timeUserFix, so the next
    /// drawing uses the new value without a reload.
    /// </summary>
    internal static unsafe int SetDelay(CDirectJoyHack* e, int fDelay) {
        *(int*)((IntPtr)e + 560) = fDelay;
        GCHandle gchandle = (GCHandle)new IntPtr(*(int*)((IntPtr)e + 20));
        ((DrawJoyHack)gchandle.Target).timeUserFix = *(int*)((IntPtr)e + 560);
        SetDirty((CPersistStream*)((IntPtr)e - 12), 1);
        return 0;
    }

    internal static unsafe int GetDebugOut(CDirectJoyHack* e, bool* fDebugOut) {
        *(byte*)fDebugOut = *(byte*)((IntPtr)e + 564);
        return 0;
    }

    /// <summary>
    /// Stores the flag at +564 and passes it straight to the drawing object's debug field before
    /// marking the state dirty.
    /// </summary>
    internal static unsafe int SetDebugOut(CDirectJoyHack* e, [MarshalAs(UnmanagedType.U1)] bool fDebugOut) {
        *(bool*)((IntPtr)e + 564) = fDebugOut;
        GCHandle gchandle = (GCHandle)new IntPtr(*(int*)((IntPtr)e + 20));
        ((DrawJoyHack)gchandle.Target).debug = fDebugOut;
        SetDirty((CPersistStream*)((IntPtr)e - 12), 1);
        return 0;
    }

    /// <summary>
    /// Each FreeRoot overload does the same thing for a different slot type: it frees the handle
    /// and zeroes the slot. Each root must be freed at most once, because a second call would free
    /// handle 0.
    /// </summary>
    [DebuggerStepThrough]
    internal static unsafe void FreeRoot(DrawJoyHackRoot* e) {
        ((GCHandle)new IntPtr(*(int*)e)).Free();
        *(int*)e = 0;
    }

    /// <summary>
    /// GetDrawing, GetWatcher and GetForm cast the handle's target to the expected type, so the
    /// slot must have been filled by ConstructDirectJoyHack or OnConnect.
    /// </summary>
    internal static unsafe DrawJoyHack GetDrawing(DrawJoyHackRoot* e) {
        return (DrawJoyHack)((GCHandle)new IntPtr(*(int*)e)).Target;
    }

    [DebuggerStepThrough]
    internal static unsafe void FreeRoot(FileSystemWatcherRoot* e) {
        ((GCHandle)new IntPtr(*(int*)e)).Free();
        *(int*)e = 0;
    }

    internal static unsafe FileSystemWatcher GetWatcher(FileSystemWatcherRoot* e) {
        return (FileSystemWatcher)((GCHandle)new IntPtr(*(int*)e)).Target;
    }

    [DebuggerStepThrough]
    internal static unsafe void FreeRoot(DelegateWrapperRoot* e) {
        ((GCHandle)new IntPtr(*(int*)e)).Free();
        *(int*)e = 0;
    }

    /// <summary>
    /// Walks two 4-byte steps into e and keeps null as null. For example, e at 0x1000 becomes
    /// 0x1004 and then 0x1008, which is what DestroyBaseObject receives; a null e passes null.
    /// </summary>
    internal static unsafe void DestroyPropertyPage(CBasePropertyPage* e) {
        CBasePropertyPage* ptr;
        if (e != null) {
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

    /// <summary>
    /// OnActivate, OnDeactivate and OnDisconnect add nothing to the base page and report success
    /// with 0.
    /// </summary>
    internal static unsafe int OnActivate(CBasePropertyPage* e) {
        return 0;
    }

    internal static unsafe int OnDeactivate(CBasePropertyPage* e) {
        return 0;
    }

    /// <summary>
    /// Reads the int at +28 and inverts it. A stored 0 makes this return 1, and any nonzero value
    /// makes it return 0.
    /// </summary>
    internal static unsafe int IsPageDirty(CBasePropertyPage* e) {
        int result;
        if (*(int*)((IntPtr)e + 28) == 0) {
            result = 1;
        } else {
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// Help and TranslateAccelerator always return the same failure HRESULT and do not look at
    /// their arguments.
    /// </summary>
    internal static unsafe int Help(CBasePropertyPage* e, char* lpszHelpDir) {
        return -2147467263;
    }

    internal static unsafe int TranslateAccelerator(CBasePropertyPage* e, tagMSG* lpMsg) {
        return -2147467263;
    }

    /// <summary>
    /// Follows the same allocate, construct and free-on-throw pattern as CreateInstance.
    /// </summary>
    internal static unsafe CUnknown* CreatePropertiesInstance(IUnknown* lpunk, int* phr) {
        CDirectJoyHackProperties* memory = (CDirectJoyHackProperties*)@new((uint)sizeof(CDirectJoyHackProperties));
        CDirectJoyHackProperties* page = null;
        bool constructed = false;
        try {
            if (memory != null) {
                page = ConstructDirectJoyHackProperties(memory, lpunk, phr);
            }
            constructed = true;
        } finally {
            if (!constructed) {
                delete(memory);
            }
        }
        // The returned interface is the page's CUnknown part, 4 bytes into the block, not the
        // block's start. A null page stays null, so the failure code is written.
        CUnknown* result = page != null ? (CUnknown*)((IntPtr)page + 4) : null;
        if (result == null && phr != null) {
            *phr = -2147024882;
        }
        return result;
    }

    internal static unsafe int OnDisconnect(CDirectJoyHackProperties* e) {
        return 0;
    }

    [DebuggerStepThrough]
    internal static unsafe void FreeRoot(FilterPropertyFromRoot* e) {
        ((GCHandle)new IntPtr(*(int*)e)).Free();
        *(int*)e = 0;
    }

    /// <summary>
    /// The start: runs when the module loads.
    /// </summary>
    [ModuleInitializer]
    internal static unsafe void ModuleLoad() {
        // The holder lives on this stack frame. Destruct in finally frees its GCHandle even when
        // Initialize throws a module load exception.
        LanguageSupport languageSupport;
        Construct(&languageSupport);
        try {
            Initialize(&languageSupport);
        } finally {
            Destruct(&languageSupport);
        }
    }

    /// <summary>
    /// These two tests decide from table length alone whether a stage exists. An empty table skips
    /// the whole stage, including its exit-list setup.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasPerProcess() {
        return perProcessInitializers.Length != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasNative() {
        return nativeInitializers.Length != 0;
    }

    internal static unsafe void DoCallBackInDefaultDomain() {
        // Mono has no call into another domain, so the callback runs on this thread.
        KeepAliveCallback(null);
    }

    /// <summary>
    /// Runs the tokens in array order. An empty array does nothing, and an exception from one
    /// method stops the loop, so later entries never run.
    /// </summary>
    internal static unsafe void _initterm_m(int[] tokens) {
        foreach (int token in tokens) {
            ((delegate*<void>)ResolveMethod((delegate*<void*>)token))();
        }
    }

    /// <summary>
    /// The staged start. Each stage assigns its own text before it does its work, so a failure
    /// is reported with the text of the stage that was running.
    /// </summary>
    [DebuggerStepThrough]
    internal static unsafe void InitializeStages(LanguageSupport* e) {
        AssignString((StringRoot*)e, "The C++ module failed to load during vtable initialization.\n");
        vtablesState = Progress.State.Started;
        _initterm_m(vtableInitializers);
        vtablesState = Progress.State.Finished;
        // Vtable setup runs before this check, so it happens in every domain, default or not.
        isDefaultDomain = AppDomain.CurrentDomain.IsDefaultAppDomain();
        if (!isDefaultDomain) {
            InitializeDefaultDomain(e);
        }
        // Both checks must pass. Once the native and per-process flags are set, later domains in
        // the same process go straight to the appdomain stage.
        if (NeedsInitialization() && IsInitializationSafe()) {
            if (HasNative() && !nativeInitialized && __native_startup_state == __enative_startup_state.__uninitialized) {
                AssignString((StringRoot*)e, "The C++ module failed to load during native initialization.\n");
                nativeState = Progress.State.Started;
                __native_startup_state = __enative_startup_state.__initializing;
                _initterm_m(nativeInitializers);
                __native_startup_state = __enative_startup_state.__initialized;
                nativeInitialized = true;
                nativeInitializedByModule = true;
                nativeState = Progress.State.Finished;
            }
            if (HasPerProcess() && !perProcessInitialized) {
                AssignString((StringRoot*)e, "The C++ module failed to load during process initialization.\n");
                perProcessState = Progress.State.Started;
                // The process exit list has to exist before the per-process initializers run,
                // because RegisterProcessExit appends to it.
                _initatexit_m();
                _initterm_m(perProcessInitializers);
                perProcessInitialized = true;
                perProcessState = Progress.State.Finished;
            }
        }
        // This stage runs for every domain, whether or not the earlier stages were skipped.
        AssignString((StringRoot*)e, "The C++ module failed to load during appdomain initialization.\n");
        perAppDomainState = Progress.State.Started;
        _initatexit_app_domain();
        _initterm_m(perAppDomainInitializers);
        perAppDomainState = Progress.State.Finished;
        // Set before the unload events are registered, so a DomainUnload arriving right after
        // registration already sees the domain as started.
        initialized = 1;
        RegisterUnloadEvents(e);
    }

    /// <summary>
    /// The default domain's unload. Only a module whose native or per-process start is done has
    /// anything to undo.
    /// </summary>
    internal static unsafe void UninitializeDefaultDomain() {
        // ProcessExitCallback itself clears both flags, so a second call through here does
        // nothing.
        if (perProcessInitialized || nativeInitialized) {
            ProcessExitCallback(null);
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ExitLockExists() {
        fixed (ObjectRoot* root = &moduleRoot) {
            return GetRootHandle(root) != null;
        }
    }

    /// <summary>
    /// The object it pins is never used except as the target of lock in AppendExit. The handle
    /// value is stored as an int in moduleRoot.
    /// </summary>
    internal static unsafe void CreateExitLock() {
        fixed (ObjectRoot* root = &moduleRoot) {
            *(int*)root = ((IntPtr)GCHandle.Alloc(new object())).ToInt32();
        }
    }

    /// <summary>
    /// Both wrappers pass the static end pointer by reference, so a successful append moves the
    /// list's end for everyone. The return value is 0 on success or -1 from AppendExit.
    /// </summary>
    internal static unsafe int _atexit_m(delegate*<void> f) {
        return AppendExit(__onexitbegin_m, ref __onexitend_m, __exit_list_size, f);
    }

    internal static unsafe int _atexit_m_appdomain(delegate*<void> f) {
        return AppendExit(__onexitbegin_app_domain, ref __onexitend_app_domain, __exit_list_size_app_domain, f);
    }

    /// <summary>
    /// Appends f to a list under the lock. A list that was not made, or that is full, takes
    /// nothing, and -1 is returned.
    /// </summary>
    internal static unsafe int AppendExit(void** begin, ref void** end, uint size, delegate*<void> f) {
        fixed (ObjectRoot* root = &moduleRoot) {
            lock (((GCHandle)GetRootHandle(root)).Target) {
                // end - begin counts filled slots. With a capacity of 32, the 33rd append finds 32
                // >= 32 and is refused.
                if (begin == null || end - begin >= size) {
                    return -1;
                }
                *end = f;
                end++;
            }
        }
        return 0;
    }

    /// <summary>
    /// Each drains and frees its own list; a list that is already null is skipped.
    /// </summary>
    internal static unsafe void _exit_callback() {
        RunExits(ref __onexitbegin_m, ref __onexitend_m);
    }

    internal static unsafe void _app_exit_callback() {
        RunExits(ref __onexitbegin_app_domain, ref __onexitend_app_domain);
    }

    /// <summary>
    /// Runs a list last-in first-out, then frees it and leaves it empty.
    /// </summary>
    internal static unsafe void RunExits(ref void** begin, ref void** end) {
        // Entries run last-in first-out: if ResetAppDomain was appended after another entry, it
        // runs first. Setting both pointers to null afterwards makes any later call do nothing,
        // and makes AppendExit refuse new entries.
        if (begin != null) {
            while (end > begin) {
                end--;
                ((delegate*<void>)*end)();
            }
            Marshal.FreeHGlobal((IntPtr)begin);
            begin = null;
            end = null;
        }
    }

    /// <summary>
    /// ResetAppDomain undoes the start of this domain and ResetProcess that of the process.
    /// RegisterAppDomainExit and RegisterProcessExit put them on the exit lists.
    /// </summary>
    internal static void ResetAppDomain() {
        ResetInitialized();
        ResetUnloading();
        ResetIsDefaultDomain();
        ResetPerAppDomainState();
    }

    internal static void ResetProcess() {
        ResetVtablesState();
        ResetPerProcessState();
        ResetNativeState();
    }

    /// <summary>
    /// Builds the filter in the 752 bytes at e and returns e. pName is the object's name, which
    /// release builds leave null. The IDirectJoyHack part, p, starts at byte 180.
    /// </summary>
    internal static unsafe CDirectJoyHack* ConstructDirectJoyHack(CDirectJoyHack* e, int pName, IUnknown* punk, int* phr) {
        // Every slot of the filter after this line is addressed from p. The accessor methods,
        // which take e, use the same offsets, so they must be handed this part.
        CDirectJoyHack* p = (CDirectJoyHack*)((IntPtr)e + 180);
        // The base filter is built at the block's start and the persist-stream part at p-12.
        // SetDirty uses that same p-12 address.
        ConstructTransInPlaceFilter((CTransInPlaceFilter*)e, (char*)pName, punk, null, phr, true);
        ConstructPersistStream((CPersistStream*)((IntPtr)p - 12), punk, phr);
        // The block comes from malloc, so the name and the settings are zeroed here.
        for (int i = 36; i < 568; i++) {
            *(byte*)((IntPtr)p + i) = 0;
        }
        // The wrapper keeps p so that the watcher's Changed events can reach this filter. The
        // watcher is made with no path and stays idle until SetFileName sets one.
        delegateWrapper wrapper = new delegateWrapper(p);
        FileSystemWatcher watcher = new FileSystemWatcher();
        watcher.Changed += new FileSystemEventHandler(wrapper.OnChanged);
        *(int*)((IntPtr)p + 20) = ((IntPtr)GCHandle.Alloc(new DrawJoyHack())).ToInt32();
        *(int*)((IntPtr)p + 24) = ((IntPtr)GCHandle.Alloc(watcher)).ToInt32();
        *(int*)((IntPtr)p + 28) = ((IntPtr)GCHandle.Alloc(wrapper)).ToInt32();
        // The error-text slot is allocated and set to an empty string, so Reload's AssignString
        // calls and the root's later FreeRoot always find a live handle.
        AssignString(AllocRoot((StringRoot*)((IntPtr)p + 568)), "");
        return e;
    }

    /// <summary>
    /// The filter's answer to IID_IDirectJoyHack is its IDirectJoyHack part; the base filter
    /// answers the rest.
    /// </summary>
    internal static unsafe int NonDelegatingQueryInterface(CDirectJoyHack* e, _GUID* riid, void** ppv) {
        // The static identifier is copied to a local so that its address can be passed as a _GUID
        // pointer.
        Guid iid = IID_IDirectJoyHack;
        if (GuidEquals(riid, (_GUID*)&iid) != 0) {
            return GetInterface((IUnknown*)((IntPtr)e + 180), ppv);
        }
        return NonDelegatingQueryInterface((CBaseFilter*)e, riid, ppv);
    }

    /// <summary>
    /// Copies at most 260 characters of fn into the name buffer.
    /// </summary>
    internal static unsafe int SetFileName(CDirectJoyHack* e, char* fn) {
        char* fileName = (char*)((IntPtr)e + 36);
        wcsncpy(fileName, fn, 260u);
        // The watcher follows the file, so a change to it reloads it while immediate is on.
        if (*fileName != '\0') {
            // The watcher is split into a directory and a file filter. For example, a name of
            // subs\a.txt is made absolute against the current directory, the watcher watches that
            // directory, and its Filter is a.txt. An empty name leaves the watcher's previous
            // settings in place.
            string path = Path.GetFullPath(new string(fileName));
            FileSystemWatcher watcher = GetWatcher((FileSystemWatcherRoot*)((IntPtr)e + 24));
            watcher.Path = Path.GetDirectoryName(path);
            watcher.Filter = Path.GetFileName(path);
        }
        SetDirty((CPersistStream*)((IntPtr)e - 12), 1);
        return 0;
    }

    /// <summary>
    /// Frees the filter that starts at e: its slots, its base parts and its memory. The watcher is
    /// stopped first, so no change reaches a freed filter.
    /// </summary>
    internal static unsafe void DestroyDirectJoyHack(CDirectJoyHack* e) {
        CDirectJoyHack* p = (CDirectJoyHack*)((IntPtr)e + 180);
        // Disposing the watcher ends its events. The handle slots are then freed and zeroed in
        // reverse order of creation, and the base parts are torn down after them.
        GetWatcher((FileSystemWatcherRoot*)((IntPtr)p + 24)).Dispose();
        FreeRoot((StringRoot*)((IntPtr)p + 568));
        FreeRoot((DelegateWrapperRoot*)((IntPtr)p + 28));
        FreeRoot((FileSystemWatcherRoot*)((IntPtr)p + 24));
        FreeRoot((DrawJoyHackRoot*)((IntPtr)p + 20));
        DestroyPersistStream((CPersistStream*)((IntPtr)p - 12));
        DestroyTransInPlaceFilter((CTransInPlaceFilter*)e);
        // The block itself goes last, after every part that lives inside it.
        delete(e);
    }

    /// <summary>
    /// Builds the page in the 56 bytes at e and returns e. The form stands for the dialog, so the
    /// base gets no resource ids. The filter's IDirectJoyHack pointer (+40) and the form's slot
    /// (+48) stay empty until OnConnect.
    /// </summary>
    internal static unsafe CDirectJoyHackProperties* ConstructDirectJoyHackProperties(CDirectJoyHackProperties* e, IUnknown* lpunk, int* phr) {
        // The name passed is null and both resource ids are 0.
        ConstructPropertyPage((CBasePropertyPage*)e, null, lpunk, 0, 0);
        *(IDirectJoyHack**)((IntPtr)e + 40) = null;
        *(int*)((IntPtr)e + 48) = 0;
        return e;
    }

    /// <summary>
    /// A null pUnknown returns a failure HRESULT at once and leaves both slots empty.
    /// </summary>
    internal static unsafe int OnConnect(CDirectJoyHackProperties* e, IUnknown* pUnknown) {
        if (pUnknown == null) {
            return -2147467261;
        }
        Guid iid = IID_IDirectJoyHack;
        IDirectJoyHack* filter;
        // pUnknown is treated as the filter's block and queried through its own overload, which
        // answers with the IDirectJoyHack part at +180. The form is then created around that
        // pointer and kept alive through a GCHandle in the slot at +48.
        NonDelegatingQueryInterface((CDirectJoyHack*)pUnknown, (_GUID*)&iid, (void**)&filter);
        *(IDirectJoyHack**)((IntPtr)e + 40) = filter;
        *(int*)((IntPtr)e + 48) = ((IntPtr)GCHandle.Alloc(new FilterPropertyFrom(filter))).ToInt32();
        return 0;
    }

    /// <summary>
    /// Shows the form inside the host's window.
    /// </summary>
    internal static unsafe int Activate(CDirectJoyHackProperties* e, HWND__* hwndParent, tagRECT* pRect, int fModal) {
        FilterPropertyFrom form = GetForm((FilterPropertyFromRoot*)((IntPtr)e + 48));
        SetParent((HWND__*)form.Handle, hwndParent);
        form.Show();
        return OnActivate((CBasePropertyPage*)e);
    }

    internal static unsafe FilterPropertyFrom GetForm(FilterPropertyFromRoot* e) {
        return (FilterPropertyFrom)((GCHandle)new IntPtr(*(int*)e)).Target;
    }

    /// <summary>
    /// Frees the page at e. A page that was never connected has no form.
    /// </summary>
    internal static unsafe void DestroyDirectJoyHackProperties(CDirectJoyHackProperties* e) {
        FilterPropertyFromRoot* form = (FilterPropertyFromRoot*)((IntPtr)e + 48);
        // A zero slot means OnConnect never ran. The form is closed before its handle is freed so
        // that Close still reaches a live object.
        if (*(int*)form != 0) {
            GetForm(form).Close();
            FreeRoot(form);
        }
        // The base page is destroyed before the block is returned with delete.
        DestroyPropertyPage((CBasePropertyPage*)e);
        delete(e);
    }
}
