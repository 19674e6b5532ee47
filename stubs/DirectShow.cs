// Stand-in for the DirectShow base classes (CBaseFilter, CTransInPlaceFilter, CPersistStream,
// CBasePropertyPage, ...), which are not on this machine. Their types are opaque, but for the
// dirty flags that a called member reads; the functions are those that the filter and its page
// call. It keeps the count of live base objects, as CBaseObject does for the DLL.
using System.Runtime.InteropServices;

internal struct _AMOVIESETUP_FILTER { }
internal struct CBaseObject { }
internal struct CUnknown { }
internal struct CBaseFilter { }
internal struct CTransformFilter { }
internal struct CTransInPlaceFilter { }
internal struct CBasePin { }
internal struct CMediaType { }
internal struct CRefTime { }
internal struct CBasePropertyPage { }
internal struct ISpecifyPropertyPages { }
internal struct IReferenceClock { }
internal struct IEnumPins { }
internal struct IFilterGraph { }
internal struct IMemAllocator { }
internal struct IPin { }
internal struct IMediaSample { }
internal struct IPropertyPageSite { }
internal struct _FilterInfo { }
internal struct _AllocatorProperties { }
internal struct tagQuality { }
internal struct tagPROPPAGEINFO { }
internal enum _FilterState { }
internal enum _PinDirection { }

/// <summary>
/// The persist-stream part: its vtable slot (4 bytes in the module's layout), the dirty flag at +4
/// and the file version at +8.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct CPersistStream { }

internal static unsafe class BaseClasses
{
    internal static int Objects;

    internal static CTransInPlaceFilter* ConstructTransInPlaceFilter(CTransInPlaceFilter* filter, char* name, IUnknown* punk, _GUID* clsid, int* phr, bool modifiesData)
    {
        Objects++;
        return filter;
    }

    internal static void DestroyTransInPlaceFilter(CTransInPlaceFilter* filter)
    {
        Objects--;
    }

    internal static CPersistStream* ConstructPersistStream(CPersistStream* stream, IUnknown* punk, int* phr)
    {
        *(int*)((byte*)stream + 4) = 0;
        *(int*)((byte*)stream + 8) = 0;
        return stream;
    }

    /// <summary>The persist-stream part holds nothing to release.</summary>
    internal static void DestroyPersistStream(CPersistStream* stream) { }

    internal static int SetDirty(CPersistStream* stream, int fDirty)
    {
        *(int*)((byte*)stream + 4) = fDirty;
        return 0;
    }

    /// <summary>S_OK when dirty, S_FALSE when not.</summary>
    internal static int IsDirty(CPersistStream* stream)
    {
        return *(int*)((byte*)stream + 4) != 0 ? 0 : 1;
    }

    internal static int GetInterface(IUnknown* unknown, void** ppv)
    {
        *ppv = unknown;
        return 0;
    }

    /// <summary>The page's dirty flag is at +28; a new page is not dirty.</summary>
    internal static CBasePropertyPage* ConstructPropertyPage(CBasePropertyPage* page, char* name, IUnknown* punk, int dialogId, int titleId)
    {
        *(int*)((byte*)page + 28) = 0;
        Objects++;
        return page;
    }

    internal static void DestroyBaseObject(CBaseObject* baseObject)
    {
        Objects--;
    }
}
