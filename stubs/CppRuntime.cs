// Stand-in for the managed helpers of the C++ runtime that a mixed module links in: the
// exceptions of a failed module load and the hook of the module's unload handler.
using System;

internal class ModuleLoadException : Exception
{
    public Exception NestedException;

    public ModuleLoadException(string message, Exception inner, Exception nested = null) : base(message, inner)
    {
        NestedException = nested;
    }
}

internal static class CppRuntime
{
    internal static void ThrowModuleLoadException(string text, Exception inner)
    {
        throw new ModuleLoadException(text, inner);
    }

    internal static void ThrowModuleLoadException(string text)
    {
        throw new ModuleLoadException(text, null);
    }

    internal static void ThrowNestedModuleLoadException(Exception inner, Exception nested)
    {
        throw new ModuleLoadException("The C++ module failed to load, and undoing its start failed too.\n", inner, nested);
    }

    /// <summary>The handler runs when the domain unloads, and at process exit.</summary>
    internal static void RegisterModuleUninitializer(EventHandler handler)
    {
        AppDomain.CurrentDomain.DomainUnload += handler;
        AppDomain.CurrentDomain.ProcessExit += handler;
    }
}
