using System;
using System.Runtime.InteropServices;

/// <summary>
/// The filter: 752 bytes. Its IDirectJoyHack part, which the IDirectJoyHack functions get as e,
/// starts at byte 180; the persist-stream part sits 12 bytes before it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 752)]
internal struct CDirectJoyHack { }

/// <summary>
/// The property page: 56 bytes. The IDirectJoyHack pointer is kept at +40, the form's slot at +48.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 56)]
internal struct CDirectJoyHackProperties { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct IDirectJoyHack { }

/// <summary>
/// gcroot slots: each holds a GCHandle stored as int, to the object its name says.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct StringRoot { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct DrawJoyHackRoot { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct FileSystemWatcherRoot { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct DelegateWrapperRoot { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct FilterPropertyFromRoot { }

internal enum __enative_startup_state {
    __uninitialized,
    __initializing,
    __initialized
}

namespace CrtImplementationDetails {
    internal class Progress {
        internal enum State {
            NotStarted,
            Started,
            Finished
        }
    }

    /// <summary>
    /// Holds the slot of the text that a failed load reports; used as StringRoot*.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct LanguageSupport { }

    /// <summary>
    /// The module root slot: a GCHandle to the object that locks the exit lists.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct ObjectRoot { }

    internal class ThisModule { }
}

namespace System.Runtime.CompilerServices {
    /// <summary>
    /// net48 lacks this attribute; the compiler and Mono use it by name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute { }
}
