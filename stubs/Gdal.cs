// Stand-in for GDAL's C# bindings (OSGeo.GDAL), which no registry serves here. It holds only the
// members PhotoClass calls and hands each of them to the real GDAL, Debian's libgdal.so.32.
using System;
using System.Runtime.InteropServices;

namespace OSGeo.GDAL
{
    public enum Access
    {
        /// <summary>
        /// Only GA_ReadOnly is declared; GDAL's bindings also have GA_Update.
        /// </summary>
        GA_ReadOnly = 0
    }

    public enum DataType
    {
        /// <summary>
        /// Only three pixel types are named, with GDAL's own numbers; the real enum has more, so a
        /// band of another type gives a value with no name here.
        /// </summary>
        GDT_Byte = 1,
        GDT_UInt16 = 2,
        GDT_Int32 = 5
    }

    public static class Gdal
    {
        internal const string Lib = "libgdal.so.32";

        [DllImport(Lib)]
        private static extern void GDALAllRegister();

        [DllImport(Lib)]
        private static extern IntPtr GDALOpen(string path, Access access);

        public static void AllRegister()
        {
            GDALAllRegister();
        }

        /// <summary>
        /// Returns null when GDAL cannot open the file.
        /// </summary>
        public static Dataset Open(string path, Access access)
        {
            IntPtr handle = GDALOpen(path, access);
            if (handle == IntPtr.Zero)
            {
                return null;
            }
            return new Dataset(handle);
        }
    }

    public class Dataset : IDisposable
    {
        [DllImport(Gdal.Lib)]
        private static extern int GDALGetRasterXSize(IntPtr ds);

        [DllImport(Gdal.Lib)]
        private static extern int GDALGetRasterYSize(IntPtr ds);

        [DllImport(Gdal.Lib)]
        private static extern int GDALGetRasterCount(IntPtr ds);

        [DllImport(Gdal.Lib)]
        private static extern IntPtr GDALGetRasterBand(IntPtr ds, int band);

        [DllImport(Gdal.Lib)]
        private static extern void GDALClose(IntPtr ds);

        private IntPtr handle;

        internal Dataset(IntPtr handle)
        {
            this.handle = handle;
        }

        public int RasterXSize
        {
            get { return GDALGetRasterXSize(handle); }
        }

        public int RasterYSize
        {
            get { return GDALGetRasterYSize(handle); }
        }

        public int RasterCount
        {
            get { return GDALGetRasterCount(handle); }
        }

        public Band GetRasterBand(int band)
        {
            return new Band(GDALGetRasterBand(handle, band));
        }

        public void Dispose()
        {
            if (handle != IntPtr.Zero)
            {
                GDALClose(handle);
                handle = IntPtr.Zero;
            }
        }
    }

    public class Band
    {
        [DllImport(Gdal.Lib)]
        private static extern DataType GDALGetRasterDataType(IntPtr band);

        [DllImport(Gdal.Lib)]
        private static extern int GDALRasterIO(IntPtr band, int rwFlag, int xOff, int yOff, int xSize, int ySize,
            IntPtr buffer, int bufXSize, int bufYSize, DataType bufType, int pixelSpace, int lineSpace);

        private IntPtr handle;

        internal Band(IntPtr handle)
        {
            this.handle = handle;
        }

        public DataType DataType
        {
            get { return GDALGetRasterDataType(handle); }
        }

        /// <summary>
        /// This returns nothing and throws when GDAL fails, while the bindings' ReadRaster returns
        /// a CPLErr.
        /// </summary>
        public void ReadRaster(int xOff, int yOff, int xSize, int ySize, byte[] buffer, int bufXSize, int bufYSize, int pixelSpace, int lineSpace)
        {
            Read(xOff, yOff, xSize, ySize, buffer, bufXSize, bufYSize, DataType.GDT_Byte, pixelSpace, lineSpace);
        }

        public void ReadRaster(int xOff, int yOff, int xSize, int ySize, int[] buffer, int bufXSize, int bufYSize, int pixelSpace, int lineSpace)
        {
            Read(xOff, yOff, xSize, ySize, buffer, bufXSize, bufYSize, DataType.GDT_Int32, pixelSpace, lineSpace);
        }

        /// <summary>
        /// Resamples the window into the buffer in the buffer's own type. Throws when GDAL fails.
        /// </summary>
        private void Read(int xOff, int yOff, int xSize, int ySize, Array buffer, int bufXSize, int bufYSize, DataType bufType, int pixelSpace, int lineSpace)
        {
            GCHandle pin = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            try
            {
                // 0 is GF_Read.
                if (GDALRasterIO(handle, 0, xOff, yOff, xSize, ySize, pin.AddrOfPinnedObject(), bufXSize, bufYSize, bufType, pixelSpace, lineSpace) != 0)
                {
                    throw new ApplicationException("GDALRasterIO failed");
                }
            }
            finally
            {
                pin.Free();
            }
        }
    }
}
