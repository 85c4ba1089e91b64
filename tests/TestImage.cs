using System;
using System.IO;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace EasyStereoscopicView.Tests
{
    /// <summary>
    /// Writes netpbm images, which GDAL reads whatever their name: "P5" grey or "P6" RGB, 8-bit,
    /// or 16-bit big-endian when maxValue is over 255.
    /// </summary>
    internal static class TestImage
    {
        /// <summary>
        /// An empty folder for one test's images; the previous test's folder is removed.
        /// </summary>
        public static string Dir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "esv-test");
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static string Write(string path, int width, int height, int bands, int maxValue, Func<int, int, int, int> sample)
        {
            int bytes = maxValue > 255 ? 2 : 1;
            byte[] header = System.Text.Encoding.ASCII.GetBytes(string.Format("P{0}\n{1} {2}\n{3}\n", bands == 1 ? 5 : 6, width, height, maxValue));
            byte[] data = new byte[width * height * bands * bytes];
            int i = 0;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    for (int b = 0; b < bands; b++)
                    {
                        int v = sample(x, y, b);
                        if (bytes == 2)
                        {
                            data[i++] = (byte)(v >> 8);
                        }
                        data[i++] = (byte)v;
                    }
                }
            }
            using (FileStream stream = File.Create(path))
            {
                stream.Write(header, 0, header.Length);
                stream.Write(data, 0, data.Length);
            }
            return path;
        }

        /// <summary>
        /// Runs the window's messages until done holds, for at most 20 seconds.
        /// </summary>
        public static bool Pump(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            Application.DoEvents();
            return done();
        }
    }
}
