using System.IO;

namespace JHDrawLib
{
    /// <summary>
    /// Draws a HackENT text file over the video. It keeps the file's lines, the delay in frames
    /// and whether debug output is shown.
    /// </summary>
    internal class DrawJoyHack
    {
        public string[] data = new string[0];
        public int timeUserFix;
        public bool debug;

        /// <summary>
        /// Reads the HackENT file's lines and keeps them. Throws when the file cannot be read, and
        /// then keeps the lines it had.
        /// </summary>
        public void load_data(string path)
        {
            data = File.ReadAllLines(path);
        }
    }
}
