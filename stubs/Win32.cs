// Stand-in for the Win32 and COM pieces that the module uses and this machine lacks: the opaque
// handle and interface types, wcsncpy on two-byte characters (the C library's are four bytes
// here), GUID comparison, and SetParent, which reparents WinForms controls by their handles.
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

internal struct IUnknown { }
internal struct IStream { }
internal struct HWND__ { }
internal struct HINSTANCE__ { }
internal struct tagRECT { }
internal struct tagMSG { }
internal struct _RTL_CRITICAL_SECTION { }
internal struct _ULARGE_INTEGER { }
internal struct _EXCEPTION_POINTERS { }
internal struct _s__ThrowInfo { }

[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct _GUID { }

internal static unsafe class Win32
{
    /// <summary>
    /// Copies at most n characters, stops after the terminator and pads the rest with zeros.
    /// </summary>
    internal static char* wcsncpy(char* dest, char* src, uint n)
    {
        uint i = 0;
        for (; i < n && src[i] != '\0'; i++) {
            dest[i] = src[i];
        }
        for (; i < n; i++) {
            dest[i] = '\0';
        }
        return dest;
    }

    internal static int GuidEquals(_GUID* left, _GUID* right)
    {
        return *(Guid*)left == *(Guid*)right ? 1 : 0;
    }

    /// <summary>
    /// Makes the control of the first handle a child of the control of the second, and returns the
    /// handle of its old parent.
    /// </summary>
    internal static HWND__* SetParent(HWND__* child, HWND__* parent)
    {
        Control c = Control.FromHandle((IntPtr)child);
        HWND__* old = c.Parent != null ? (HWND__*)c.Parent.Handle : null;
        if (c is Form form) {
            form.TopLevel = false;
        }
        Control.FromHandle((IntPtr)parent).Controls.Add(c);
        return old;
    }
}
