using System;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Does the host's part for the tests: creates the filter and its page as the host does.
/// </summary>
internal static unsafe class Host
{
    internal static CDirectJoyHack* CreateFilter(out CUnknown* unknown)
    {
        int hr = 0;
        unknown = Module1.CreateInstance(null, &hr);
        Guid iid = Module1.IID_IDirectJoyHack;
        CDirectJoyHack* filter;
        Assert.Equal(0, Module1.NonDelegatingQueryInterface((CDirectJoyHack*)unknown, (_GUID*)&iid, (void**)&filter));
        return filter;
    }

    internal static CPersistStream* PersistStream(CDirectJoyHack* filter)
    {
        return (CPersistStream*)((IntPtr)filter - 12);
    }

    /// <summary>
    /// Creates the page, connects it to the filter and shows it in a new host window.
    /// </summary>
    internal static CDirectJoyHackProperties* OpenPage(CUnknown* filter, out Form window)
    {
        int hr = 0;
        CDirectJoyHackProperties* page = (CDirectJoyHackProperties*)((IntPtr)Module1.CreatePropertiesInstance(null, &hr) - 4);
        Assert.Equal(0, Module1.OnConnect(page, (IUnknown*)filter));
        window = new Form();
        window.Show();
        Module1.Activate(page, (HWND__*)window.Handle, null, 0);
        return page;
    }

    internal static T Control<T>(CDirectJoyHackProperties* page, string text) where T : Control
    {
        foreach (Control control in Module1.GetForm((FilterPropertyFromRoot*)((IntPtr)page + 48)).Controls)
        {
            if (control is T found && (text == null || control.Text == text))
            {
                return found;
            }
        }
        throw new ArgumentException(text);
    }
}
