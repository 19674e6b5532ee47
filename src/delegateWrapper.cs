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
}
