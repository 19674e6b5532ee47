using System;
using System.Windows.Forms;

/// <summary>
/// The example host: it does the host's part only. It creates the filter and its property page,
/// connects them, shows the page in a window that stands for the host's property window, and
/// prints the filter's settings when that window is closed.
/// </summary>
internal static unsafe class Program
{
    [STAThread]
    private static int Main()
    {
        int hr = 0;
        CUnknown* filter = Module1.CreateInstance(null, &hr);
        CUnknown* page = Module1.CreatePropertiesInstance(null, &hr);
        CDirectJoyHackProperties* properties = (CDirectJoyHackProperties*)((IntPtr)page - 4);
        Module1.OnConnect(properties, (IUnknown*)filter);

        Form host = new Form();
        host.Text = "DirectJoyHack Properties";
        host.ClientSize = new System.Drawing.Size(370, 160);
        host.Load += (sender, e) => Module1.Activate(properties, (HWND__*)host.Handle, null, 0);
        Application.Run(host);

        Guid iid = Module1.IID_IDirectJoyHack;
        CDirectJoyHack* settings;
        Module1.NonDelegatingQueryInterface((CDirectJoyHack*)filter, (_GUID*)&iid, (void**)&settings);
        char* fileName = stackalloc char[261];
        bool hideSubtitles, immediate, debug;
        int delay;
        Module1.GetFileName(settings, fileName);
        Module1.GetHideSubtitles(settings, &hideSubtitles);
        Module1.GetImmediate(settings, &immediate);
        Module1.GetDelay(settings, &delay);
        Module1.GetDebugOut(settings, &debug);
        Console.WriteLine("file name: " + new string(fileName));
        Console.WriteLine("hide subtitles: " + hideSubtitles);
        Console.WriteLine("immediate: " + immediate);
        Console.WriteLine("delay: " + delay);
        Console.WriteLine("debug: " + debug);

        Module1.DestroyDirectJoyHackProperties(properties);
        Module1.DestroyDirectJoyHack((CDirectJoyHack*)filter);
        return 0;
    }
}
