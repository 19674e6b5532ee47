/*
 * Drives the filter through Module1 as a host would. Each test creates it with Host.CreateFilter,
 * calls the getters and setters, and reads the drawing object and the error text through gcroot
 * slots at fixed offsets from the IDirectJoyHack part. It also checks the persist-stream dirty
 * flag and destroys the filter through the unknown pointer that CreateFilter returned. The file
 * tests use temporary files.
 */
using System;
using System.IO;
using System.Threading;
using JHDrawLib;
using Xunit;

public unsafe class FilterTests
{
    /// <summary>
    /// Reads the DrawJoyHack from the slot 20 bytes into the IDirectJoyHack part, so a test can see
    /// what the setters pushed to the drawing.
    /// </summary>
    private static DrawJoyHack Drawing(CDirectJoyHack* filter)
    {
        return Module1.GetDrawing((DrawJoyHackRoot*)((IntPtr)filter + 20));
    }

    /// <summary>
    /// Reads the text in the slot at +568, where a failed reload leaves its message.
    /// </summary>
    private static string Text(CDirectJoyHack* filter)
    {
        return Module1.GetString((StringRoot*)((IntPtr)filter + 568));
    }

    private static void SetFileName(CDirectJoyHack* filter, string name)
    {
        // fixed pins the string and gives a pointer to its characters followed by a zero, which
        // SetFileName reads as a terminated wide string.
        fixed (char* fn = name)
        {
            Module1.SetFileName(filter, fn);
        }
    }

    [Fact]
    public void SettingsReachTheFilterAndTheDrawing()
    {
        CDirectJoyHack* filter = Host.CreateFilter(out CUnknown* unknown);
        // 261 characters hold a 260-character name plus its terminator.
        char* name = stackalloc char[261];
        // flag and delay start at values that the defaults must overwrite, so a getter that wrote
        // nothing fails the asserts.
        bool flag = true;
        int delay = 1;
        Module1.GetFileName(filter, name);
        Assert.Equal("", new string(name));
        Module1.GetImmediate(filter, &flag);
        Assert.False(flag);
        Module1.GetDelay(filter, &delay);
        Assert.Equal(0, delay);
        // IsDirty follows the IPersistStream rule: 1 (S_FALSE) for a clean filter, 0 (S_OK) once a
        // setting has changed.
        Assert.Equal(1, Module1.IsDirty(Host.PersistStream(filter)));

        Module1.SetDelay(filter, -3);
        Module1.GetDelay(filter, &delay);
        Assert.Equal(-3, delay);
        // The delay also lands in the drawing's timeUserFix, negative values included.
        Assert.Equal(-3, Drawing(filter).timeUserFix);
        Assert.Equal(0, Module1.IsDirty(Host.PersistStream(filter)));

        // Clearing the flag before each setter shows that this setter alone marks the filter
        // dirty.
        Module1.SetDirty(Host.PersistStream(filter), 0);
        Module1.SetDebugOut(filter, true);
        Assert.True(Drawing(filter).debug);
        Assert.Equal(0, Module1.IsDirty(Host.PersistStream(filter)));

        Module1.SetDirty(Host.PersistStream(filter), 0);
        Module1.SetHideSubtitles(filter, true);
        Module1.GetHideSubtitles(filter, &flag);
        Assert.True(flag);
        Assert.Equal(0, Module1.IsDirty(Host.PersistStream(filter)));
        Module1.DestroyDirectJoyHack((CDirectJoyHack*)unknown);
    }

    [Fact]
    public void ReloadLoadsTheNamedFile()
    {
        string path = Path.GetTempFileName();
        File.WriteAllLines(path, new[] { "first", "second" });
        CDirectJoyHack* filter = Host.CreateFilter(out CUnknown* unknown);
        SetFileName(filter, path);
        // Cleared so the last assert shows that a successful reload marks the filter dirty.
        Module1.SetDirty(Host.PersistStream(filter), 0);

        Assert.Equal(0, Module1.Reload(filter));
        char* name = stackalloc char[261];
        Module1.GetFileName(filter, name);
        Assert.Equal(path, new string(name));
        Assert.Equal(new[] { "first", "second" }, Drawing(filter).data);
        Assert.Equal(0, Module1.IsDirty(Host.PersistStream(filter)));
        Module1.DestroyDirectJoyHack((CDirectJoyHack*)unknown);
    }

    [Fact]
    public void ReloadFailsWithoutAFile()
    {
        CDirectJoyHack* filter = Host.CreateFilter(out CUnknown* unknown);
        // With no file name set, Reload returns a failing HRESULT and leaves the error text empty.
        Assert.Equal(-2147467259, Module1.Reload(filter));
        Assert.Equal("", Text(filter));

        // A fresh GUID in the name gives a path that does not exist.
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
        SetFileName(filter, path);
        Module1.SetDirty(Host.PersistStream(filter), 0);
        Assert.Equal(-2147467259, Module1.Reload(filter));
        Assert.Contains(path, Text(filter));
        // A failed reload leaves the filter clean.
        Assert.Equal(1, Module1.IsDirty(Host.PersistStream(filter)));
        Module1.DestroyDirectJoyHack((CDirectJoyHack*)unknown);
    }

    [Fact]
    public void ImmediateReloadsAChangedFile()
    {
        string path = Path.GetTempFileName();
        File.WriteAllText(path, "old\n");
        CDirectJoyHack* filter = Host.CreateFilter(out CUnknown* unknown);
        SetFileName(filter, path);
        Module1.Reload(filter);

        // With Immediate off, a change to the file is not picked up, even after 1.5 seconds.
        File.WriteAllText(path, "off\n");
        Thread.Sleep(1500);
        Assert.Equal(new[] { "old" }, Drawing(filter).data);

        Module1.SetImmediate(filter, true);
        // The short pause makes the write come after Immediate is on.
        Thread.Sleep(200);
        File.WriteAllText(path, "new\n");
        // Polls at most 50 times, 100 ms apart (about five seconds), because the reload comes some
        // time after the write.
        for (int i = 0; i < 50 && Drawing(filter).data[0] != "new"; i++)
        {
            Thread.Sleep(100);
        }
        Assert.Equal(new[] { "new" }, Drawing(filter).data);
        Module1.DestroyDirectJoyHack((CDirectJoyHack*)unknown);
    }

    [Fact]
    public void DestroyFreesTheHandles()
    {
        // The count of live base objects before the test, which destroy must bring back.
        int objects = BaseClasses.Objects;
        WeakReference drawing = CreateAndDestroy();
        GC.Collect();
        GC.WaitForPendingFinalizers();
        // The drawing can only be collected if destroy freed the handle in its slot.
        Assert.False(drawing.IsAlive);
        Assert.Equal(objects, BaseClasses.Objects);
    }

    /// <summary>
    /// Kept in its own method so that no local of the test method still holds the drawing when
    /// GC.Collect runs.
    /// </summary>
    private static WeakReference CreateAndDestroy()
    {
        CDirectJoyHack* filter = Host.CreateFilter(out CUnknown* unknown);
        WeakReference drawing = new WeakReference(Drawing(filter));
        Module1.DestroyDirectJoyHack((CDirectJoyHack*)unknown);
        return drawing;
    }
}
