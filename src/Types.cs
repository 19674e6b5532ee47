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
/// gcroot slots: each holds a GCHandle stored as int. d is the error text, s the DrawJoyHack,
/// u the FileSystemWatcher, v the delegateWrapper and bb the FilterPropertyFrom.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct d { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct s { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct u { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct v { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct bb { }

internal enum __enative_startup_state {
    __uninitialized,
    __initializing,
    __initialized
}

namespace b {
    internal class Progress {
        internal enum State {
            NotStarted,
            Started,
            Finished
        }
    }

    /// <summary>
    /// Holds the slot of the text that a failed load reports; used as d*.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct LanguageSupport { }

    /// <summary>
    /// The module root slot: a GCHandle to the object that locks the exit lists.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct i { }

    internal class ThisModule { }
}

namespace System.Runtime.CompilerServices {
    /// <summary>
    /// net48 lacks this attribute; the compiler and Mono use it by name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute { }
}
