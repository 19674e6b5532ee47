using System;
using System.Windows.Forms;

internal partial class FilterPropertyFrom
{
    /// <summary>
    /// Fills the controls from the filter. The pointer is kept only afterwards, so the change
    /// events that filling raises send nothing back.
    /// </summary>
    public unsafe FilterPropertyFrom(IDirectJoyHack* pDirectJoyHack)
    {
        InitializeComponent();
        CDirectJoyHack* filter = (CDirectJoyHack*)pDirectJoyHack;
        // One character more than the name's 260, so the text always ends.
        char* fileName = stackalloc char[261];
        bool flag;
        int delay;
        Module1.GetFileName(filter, fileName);
        text_filename.Text = new string(fileName);
        Module1.GetHideSubtitles(filter, &flag);
        check_hidesub.Checked = flag;
        Module1.GetImmediate(filter, &flag);
        check_immediate.Checked = flag;
        Module1.GetDebugOut(filter, &flag);
        check_debugout.Checked = flag;
        Module1.GetDelay(filter, &delay);
        num_delay.Value = delay;
        m_pDirectJoyHack = pDirectJoyHack;
    }

    /// <summary>
    /// Sends every setting to the filter; nothing while the constructor fills the controls.
    /// </summary>
    private unsafe void put_Settings()
    {
        CDirectJoyHack* filter = (CDirectJoyHack*)m_pDirectJoyHack;
        if (filter == null)
        {
            return;
        }
        fixed (char* fileName = text_filename.Text)
        {
            Module1.SetFileName(filter, fileName);
        }
        Module1.SetHideSubtitles(filter, check_hidesub.Checked);
        Module1.SetImmediate(filter, check_immediate.Checked);
        Module1.SetDebugOut(filter, check_debugout.Checked);
        Module1.SetDelay(filter, (int)num_delay.Value);
    }

    /// <summary>
    /// Sends the settings and reloads the file; a failed load shows the filter's error text.
    /// </summary>
    private unsafe void button_reload_Click(object sender, EventArgs e)
    {
        put_Settings();
        CDirectJoyHack* filter = (CDirectJoyHack*)m_pDirectJoyHack;
        if (Module1.Reload(filter) != 0)
        {
            MessageBox.Show(Module1.GetString((StringRoot*)((IntPtr)filter + 568)), "Reload");
        }
    }
}
