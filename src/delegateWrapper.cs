using System.Windows.Forms;

internal class delegateWrapper
{
    public unsafe CDirectJoyHack* pclass;

    /// <summary>
    /// Only stores the pointer it is given, with no null check and no change of ownership.
    /// </summary>
    public unsafe delegateWrapper(CDirectJoyHack* p)
    {
        pclass = p;
    }

    /// <summary>
    /// The watcher's Changed event: the file changed, so the filter reloads it.
    /// </summary>
    public unsafe void OnChanged(object source, System.IO.FileSystemEventArgs e)
    {
        Module1.Reload(pclass);
    }
}
