/*
 * Tests the property page against a live filter. Host.OpenPage connects the page and activates it
 * in a new window, and controls are found by type and text. Each test closes the window, then
 * destroys the page and then the filter. The tests check that opening writes nothing back, that a
 * change reaches the filter at once, and that a failed reload shows the filter's error text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

public unsafe class PageTests
{
    [Fact]
    public void OpeningThePageWritesNothingBack()
    {
        CDirectJoyHack* filter = Host.CreateFilter(out CUnknown* unknown);
        fixed (char* name = "/tmp/shown.txt")
        {
            Module1.SetFileName(filter, name);
        }
        Module1.SetDebugOut(filter, true);
        Module1.SetDelay(filter, 7);
        // Cleared so the later check shows that filling the page's controls left the filter clean.
        Module1.SetDirty(Host.PersistStream(filter), 0);

        CDirectJoyHackProperties* page = Host.OpenPage(unknown, out Form window);
        Assert.Equal("/tmp/shown.txt", Host.Control<TextBox>(page, null).Text);
        Assert.True(Host.Control<CheckBox>(page, "&Show Debug Informations").Checked);
        Assert.False(Host.Control<CheckBox>(page, "&Hide Subtitles").Checked);
        Assert.Equal(7, Host.Control<NumericUpDown>(page, null).Value);
        Assert.Equal(1, Module1.IsDirty(Host.PersistStream(filter)));
        // The page is not dirty either after opening.
        Assert.Equal(1, Module1.IsPageDirty((CBasePropertyPage*)page));
        // Connecting with a null filter fails with a negative HRESULT.
        Assert.Equal(-2147467261, Module1.OnConnect(page, null));

        window.Close();
        Module1.DestroyDirectJoyHackProperties(page);
        Module1.DestroyDirectJoyHack((CDirectJoyHack*)unknown);
    }

    [Fact]
    public void AChangeReachesTheFilterAtOnce()
    {
        CDirectJoyHack* filter = Host.CreateFilter(out CUnknown* unknown);
        CDirectJoyHackProperties* page = Host.OpenPage(unknown, out Form window);
        // Setting a control raises its change event, which sends the settings to the filter
        // without any apply step.
        Host.Control<CheckBox>(page, "&Hide Subtitles").Checked = true;
        bool flag;
        Module1.GetHideSubtitles(filter, &flag);
        Assert.True(flag);
        Host.Control<NumericUpDown>(page, null).Value = 4;
        int delay;
        Module1.GetDelay(filter, &delay);
        Assert.Equal(4, delay);

        window.Close();
        Module1.DestroyDirectJoyHackProperties(page);
        Module1.DestroyDirectJoyHack((CDirectJoyHack*)unknown);
    }

    [Fact]
    public void ReloadShowsTheErrorText()
    {
        CDirectJoyHack* filter = Host.CreateFilter(out CUnknown* unknown);
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
        fixed (char* name = path)
        {
            Module1.SetFileName(filter, name);
        }
        CDirectJoyHackProperties* page = Host.OpenPage(unknown, out Form window);

        // The message box is modal: a timer reads and closes it.
        string shown = null;
        // This is the WinForms timer, so Tick runs on this thread inside the message box's modal
        // loop.
        Timer timer = new Timer();
        timer.Interval = 200;
        timer.Tick += (sender, e) =>
        {
            // The list is copied first, since closing a form changes Application.OpenForms during
            // the loop.
            foreach (Form form in new List<Form>(Application.OpenForms.Cast<Form>()))
            {
                if (form.Text == "Reload")
                {
                    // Reads the message-box form's private msgbox_text field by reflection.
                    shown = (string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                    form.Close();
                }
            }
        };
        timer.Start();
        Host.Control<Button>(page, "&Reload").PerformClick();
        timer.Stop();
        Assert.Contains(path, shown);
        // The text shown is exactly the filter's error text from +568.
        Assert.Equal(Module1.GetString((StringRoot*)((IntPtr)filter + 568)), shown);

        window.Close();
        Module1.DestroyDirectJoyHackProperties(page);
        Module1.DestroyDirectJoyHack((CDirectJoyHack*)unknown);
    }
}
