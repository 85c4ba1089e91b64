/*
 * Opens a raster image with GDAL, or a pre-shrunk copy of it chosen by scale, and serves it as
 * square textures of 1024x1024 packed pixels. SetTextureImg picks a tile size from the view size
 * and finds the tile under the view centre. It makes sure that tile and its in-range neighbours
 * are in tileList, loading the centre at once and, when Mode is true, the neighbours on a
 * thread-pool work item. GetRectImage reads each tile with a margin, resamples it into the texture
 * and records which fraction of the texture belongs to the tile itself. tileList and LoadNotFinish
 * are shared between the caller and that work item.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;

using OSGeo.GDAL;

using OpenCvSharp;

namespace EasyStereoscopicView
{



    class PhotoClass
    {

        /// <summary>
        /// Used only by ThreadMethod, which asks the form to redraw after each background tile is
        /// loaded.
        /// </summary>
        MainForm _MainForm;

        /// <summary>
        /// Side length, in texture pixels, that holds a tile's own image: (int)(0.984375 * 1024) =
        /// 1008. The remaining 16 pixels are margins, 8 on each side. SetTextureImg makes every
        /// tile size 1008 times a power of two.
        /// </summary>
        private int UsePictureWidth;
        private int UsePictureHeight;



        //画像サイズが２の累乗でないとき用
        int TwoPowerWidth = 1024;
        /// <summary>
        /// Every tile is resampled into a buffer of this size. The pixel loops use TwoPowerHeight
        /// as the row stride for both the source and the texture, which addresses row and column
        /// correctly only while width and height stay equal.
        /// </summary>
        int TwoPowerHeight = 1024;


        /// <summary>
        /// Equals 1008/1024. GetRectImage derives the margin from it as (size / ratio - size) / 2,
        /// so a 1008 tile gets 8 pixels per side and a 2016 tile gets 16.
        /// </summary>
        double _UsePictureRatio = 0.984375;


        //読み込み解像度レベル 1:original 2:resolution * 1/2 4:resolution * 1/4
        int _CutNum = 1; //0.5m用

        /// <summary>
        /// All raster reads in GetRectImage go through this dataset. It stays null when opening
        /// fails; the constructors then return early and every size field keeps its default of
        /// zero.
        /// </summary>
        private OSGeo.GDAL.Dataset ds;

        /// <summary>
        /// Filled from the .sup file next to the image. It is null when that file is absent or its
        /// TRI_PARAMETERS line has fewer than six values.
        /// </summary>
        private EoInfo eo_Info;

        /// <summary>
        /// Tiles for the current tile size. GetRectImage adds to it under a lock from either the
        /// caller or the pool thread. SetTextureImg relabels entries, and TileListClean removes
        /// them.
        /// </summary>
        private List<TextureTile> tileList = new List<TextureTile>();

        private IplImage p_frame;
        private IplImage p_resizeframe;

        /// <summary>
        /// Corner coordinates in pixels, with the origin at the image centre, x to the right and y
        /// up. A 4000x3000 raster gives UL (-2000, 1500) and LR (2000, -1500).
        /// </summary>
        private double LR_x;
        private double LR_y;
        private double LL_x;
        private double LL_y;
        private double UL_x;
        private double UL_y;
        private double UR_x;
        private double UR_y;

        private double meterPerPixel;

        /// <summary>
        /// Size of the opened raster, which may be a shrunk copy. The tile grid and all window
        /// clamping in GetRectImage are measured against these values.
        /// </summary>
        private int pixelsize_X;
        private int pixelsize_Y;

        private string extension;


        public EoInfo EO_Info
        {
            get { return eo_Info; }
        }

        public IplImage ResizeFrame
        {
            get { return p_resizeframe; }
        }

        public double LR_X
        {
            get { return LR_x; }
        }
        public double LR_Y
        {
            get { return LR_y; }
        }
        public double LL_X
        {
            get { return LL_x; }
        }
        public double LL_Y
        {
            get { return LL_y; }
        }
        public double UL_X
        {
            get { return UL_x; }
        }
        public double UL_Y
        {
            get { return UL_y; }
        }
        public double UR_X
        {
            get { return UR_x; }
        }
        public double UR_Y
        {
            get { return UR_y; }
        }

        public double MeterPerPixel
        {
            get { return meterPerPixel; }
        }

        public int Pixelsize_X
        {
            get { return pixelsize_X; }
        }
        public int Pixelsize_Y
        {
            get { return pixelsize_Y; }
        }
        public string Extinsion
        {
            get { return extension; }
        }

        public List<TextureTile> TileList
        {
            get { return tileList; }
        }

        /// <summary>
        /// Both constructors set these to the 1024 texture size.
        /// </summary>
        private int resizeHeight;
        private int resizeWidth;
        public int ResizeH
        {
            get { return resizeHeight; }
        }
        public int ResizeW
        {
            get { return resizeWidth; }
        }

        //倍率対応
        private int pixelsize_X_x1;
        /// <summary>
        /// Raster size multiplied by the scale, so a copy opened with scale 2 that is 2000 pixels
        /// wide reports 4000. The one-argument constructor stores the raster size unchanged.
        /// </summary>
        private int pixelsize_Y_x1;
        public int Pixelsize_X_x1
        {
            get { return pixelsize_X_x1; }
        }
        public int Pixelsize_Y_x1
        {
            get { return pixelsize_Y_x1; }
        }



        /// <summary>
        /// True while ThreadMethod is loading queued tiles. During that time SetTextureImg in Mode
        /// true returns false immediately without touching tileList.
        /// </summary>
        private bool _loadNotFinish;
        public bool LoadNotFinish
        {
            get { return _loadNotFinish; }
            set { _loadNotFinish = value; }
        }


        //倍率追加
        public PhotoClass(string path, int scale, MainForm mainform)
        {

            // 0.984375 * 1024 truncates to 1008 for both sides.
            UsePictureWidth = (int)(_UsePictureRatio * TwoPowerWidth);
            UsePictureHeight = (int)(_UsePictureRatio * TwoPowerHeight);
            // The comparison ignores case, so ".TIF" also picks the .tif_N sibling. Any other
            // extension picks the .jpg_N sibling.
            bool CheckEx = false;


            if (string.Equals(Path.GetExtension(path), ".tif", StringComparison.CurrentCultureIgnoreCase))
            {
                CheckEx = true;
            }

            // GDAL drivers must be registered before Gdal.Open can recognise any format.
            Gdal.AllRegister();

            string newpath = "";

            // Only the scales 1, 2, 4, 8, 16 and 32 open a file. For example, photo.tif with scale
            // 4 opens photo.tif_4, and photo.jpg with scale 4 opens photo.jpg_4. Any other scale
            // leaves ds null and ends in the error box below.
            if (scale == 1)
            {
                ds = Gdal.Open(path, Access.GA_ReadOnly);
            }
            else if (scale == 2)
            {
                if (CheckEx)
                {
                    newpath = Path.ChangeExtension(path, ".tif_2");
                }
                else
                {
                    newpath = Path.ChangeExtension(path, ".jpg_2");
                }

                ds = Gdal.Open(newpath, Access.GA_ReadOnly);
            }
            else if (scale == 4)
            {

                if (CheckEx)
                {
                    newpath = Path.ChangeExtension(path, ".tif_4");
                }
                else
                {
                    newpath = Path.ChangeExtension(path, ".jpg_4");
                }

                ds = Gdal.Open(newpath, Access.GA_ReadOnly);
            }
            else if (scale == 8)
            {
                if (CheckEx)
                {
                    newpath = Path.ChangeExtension(path, ".tif_8");
                }
                else
                {
                    newpath = Path.ChangeExtension(path, ".jpg_8");
                }

                ds = Gdal.Open(newpath, Access.GA_ReadOnly);
            }
            else if (scale == 16)
            {
                if (CheckEx)
                {
                    newpath = Path.ChangeExtension(path, ".tif_16");
                }
                else
                {
                    newpath = Path.ChangeExtension(path, ".jpg_16");
                }

                ds = Gdal.Open(newpath, Access.GA_ReadOnly);
            }
            else if (scale == 32)
            {
                if (CheckEx)
                {
                    newpath = Path.ChangeExtension(path, ".tif_32");
                }
                else
                {
                    newpath = Path.ChangeExtension(path, ".jpg_32");
                }

                ds = Gdal.Open(newpath, Access.GA_ReadOnly);
            }

            // On failure the object is still constructed, but it holds no dataset and all sizes
            // are zero.
            if (ds == null)
            {
                MessageBox.Show("ファイルオープン失敗", "Error");
                return;
            }


            // Every corner is half the raster size away from the centre, with the sign set by the
            // side: negative x on the left and negative y at the bottom.
            LR_x = (double)ds.RasterXSize / 2;
            LR_y = -(double)ds.RasterYSize / 2;
            LL_x = -(double)ds.RasterXSize / 2;
            LL_y = -(double)ds.RasterYSize / 2;
            UL_x = -(double)ds.RasterXSize / 2;
            UL_y = (double)ds.RasterYSize / 2;
            UR_x = (double)ds.RasterXSize / 2;
            UR_y = (double)ds.RasterYSize / 2;

            pixelsize_X = ds.RasterXSize;
            pixelsize_Y = ds.RasterYSize;
            resizeHeight = TwoPowerHeight;
            resizeWidth = TwoPowerWidth;

            //倍率対応
            pixelsize_X_x1 = ds.RasterXSize * scale;
            // The full-resolution size is recovered by multiplying by the scale. For example, a
            // 1500x1000 copy opened with scale 4 gives 6000x4000.
            pixelsize_Y_x1 = ds.RasterYSize * scale;


            _MainForm = mainform;

            // The .sup file is looked up beside the original path, not beside the scaled copy.
            // Every scale of the same photo therefore reads the same orientation data.
            if (File.Exists(Path.ChangeExtension(path, ".sup")))
            {
                eo_Info = ReadSupFile(Path.ChangeExtension(path, ".sup"));
            }


        }

        /// <summary>
        /// Opens the given file directly, as scale 1 does, so the x1 sizes equal the raster size.
        /// </summary>
        public PhotoClass(string path, MainForm mainform)
        {

            UsePictureWidth = (int)(_UsePictureRatio * TwoPowerWidth);
            UsePictureHeight = (int)(_UsePictureRatio * TwoPowerHeight);


            Gdal.AllRegister();

            ds = Gdal.Open(path, Access.GA_ReadOnly);

            if (ds == null)
            {
                MessageBox.Show("ファイルオープン失敗", "Error");
                return;
            }



            LR_x = (double)ds.RasterXSize / 2;
            LR_y = -(double)ds.RasterYSize / 2;
            LL_x = -(double)ds.RasterXSize / 2;
            LL_y = -(double)ds.RasterYSize / 2;
            UL_x = -(double)ds.RasterXSize / 2;
            UL_y = (double)ds.RasterYSize / 2;
            UR_x = (double)ds.RasterXSize / 2;
            UR_y = (double)ds.RasterYSize / 2;

            pixelsize_X = ds.RasterXSize;
            pixelsize_Y = ds.RasterYSize;
            resizeHeight = TwoPowerHeight;
            resizeWidth = TwoPowerWidth;


            //倍率対応
            pixelsize_X_x1 = ds.RasterXSize;
            pixelsize_Y_x1 = ds.RasterYSize;


            _MainForm = mainform;

            if (File.Exists(Path.ChangeExtension(path, ".sup")))
            {
                eo_Info = ReadSupFile(Path.ChangeExtension(path, ".sup"));
            }



        }

        /// <summary>
        /// Builds an EoInfo from a text file in Shift_JIS encoding. It takes the value from the
        /// GROUND_ZERO line, then reads the six numbers on the line after a line that reads exactly
        /// TRI_PARAMETERS.
        /// </summary>
        private EoInfo ReadSupFile(String path)
        {
            EoInfo eo_Info = new EoInfo();

            String[] lines = System.IO.File.ReadAllLines(path, Encoding.GetEncoding("shift_jis"));
            char[] splitChar = { ' ' };
            int i;
            int j;
            int check = 0;
            double seconds = 0;
            for (i = 0; i < lines.Length; i++)
            {
                // The line is split on single spaces, so runs of spaces produce empty tokens.
                // Index 3 is therefore the fourth space-separated field, counting empty ones.
                if (lines[i].StartsWith("GROUND_ZERO"))
                {
                    String[] words = lines[i].Split(splitChar);
                    eo_Info.ground0_Z = Double.Parse(words[3]);
                }

                // The whole line must equal the keyword. The values are taken from the following
                // line, not from this one.
                if (lines[i] == "TRI_PARAMETERS")
                {
                    String[] words = lines[i + 1].Split(splitChar);
                    check = 0;
                    // Empty tokens from repeated spaces are skipped, so only non-empty fields
                    // advance check. The fields are filled in order: X, Y, Z, omega, phi, kappa.
                    for (j = 0; j < words.Length; j++)
                    {
                        if (words[j].Length != 0)
                        {
                            switch (check)
                            {
                                case 0:
                                    eo_Info.pic_eo_X = Double.Parse(words[j]);
                                    check++;
                                    break;

                                case 1:
                                    eo_Info.pic_eo_Y = Double.Parse(words[j]);
                                    check++;
                                    break;

                                case 2:
                                    eo_Info.pic_eo_Z = Double.Parse(words[j]);
                                    check++;
                                    break;

                                case 3:

                                    // The three angles are stored exactly as parsed, with no unit
                                    // conversion.
                                    seconds = Double.Parse(words[j]);
                                    eo_Info.pic_eo_Omega = seconds;
                                    check++;
                                    break;

                                case 4:

                                    seconds = Double.Parse(words[j]);
                                    eo_Info.pic_eo_Phi = seconds;
                                    check++;
                                    break;

                                case 5:
                                    seconds = Double.Parse(words[j]);
                                    eo_Info.pic_eo_Kappa = seconds;
                                    check++;
                                    break;

                            }

                        }
                    }

                    // Fewer than six values discard the whole result, including any GROUND_ZERO
                    // value already read. Values past the sixth are ignored because the switch has
                    // no case for them.
                    if (check != 6) return null;

                }


            }
            return eo_Info;
        }


        //倍率に対応
        //サイズが範囲内にあれば飛ばす
        public void GetRectImage(int row, int col, int size, int pos)
        {

            // Worked example: size 1008 gives (1024 - 1008) / 2 = 8, and size 2016 gives (2048 -
            // 2016) / 2 = 16.
            int mirrorPel = (int)((size / _UsePictureRatio - size) / 2);

            // flagX/flagY mean the read window is exactly size wide and aligned to the image end.
            // flagChangeoX/flagChangeoY mean a window of size + 2 * margin aligned to the image
            // end. flagChangeuX/flagChangeuY mean the image was read from 0 across its whole
            // extent. These flags choose localx and localy below.
            bool flagX = false;
            bool flagY = false;
            bool flagChangeuX = false;
            bool flagChangeoX = false;
            bool flagChangeuY = false;
            bool flagChangeoY = false;


            //non tif
            if (ds.RasterCount == 1)
            {

                // A single band is treated as grey, and its value is copied into all three colour
                // bytes.
                TextureTile tile = new TextureTile();
                Band band = ds.GetRasterBand(1);

                // The Memo values are the tile's own extent in source pixels, stored as tile.width
                // and tile.height. GetPixelWidth/GetPixelHeight are the size of the source window
                // that gets resampled into 1024x1024.
                int GetwidthMemo = 0;
                int GetheightMemo = 0;
                int GetPixelWidth = 0;
                int GetPixelHeight = 0;

                // This is the last column, which reaches past the image. Example: width 5000 and
                // size 1008 leave 5000 % 1008 = 968 pixels for column 4.
                if (size * (col + 1) > pixelsize_X)
                {

                    // This holds when the whole image is narrower than one tile. For example,
                    // width 600 gives 600 % 1008 = 600, and 608 > 600. The full width is then
                    // stretched across the texture.
                    if (pixelsize_X % size + mirrorPel > pixelsize_X)
                    {
                        GetPixelWidth = pixelsize_X;
                        GetwidthMemo = pixelsize_X % size;
                        tile.framePos_Left = 0;
                        tile.framePos_Right = 1;
                    }
                    else
                    {
                        // With width 5000 the window is 1024 wide and ends at the image edge. The
                        // tile's 968 pixels fill the right part, from 1 - 968/1024 = 0.0546875 to
                        // 1.
                        if (size + mirrorPel * 2 <= pixelsize_X)
                        {
                            GetPixelWidth = size + mirrorPel * 2;
                            GetwidthMemo = pixelsize_X % size;
                            tile.framePos_Left = 1 - (double)(pixelsize_X % size) / (double)GetPixelWidth;
                            tile.framePos_Right = 1;
                            flagChangeoX = true;
                        }
                        else if (size + mirrorPel * 2 > pixelsize_X)
                        {
                            GetPixelWidth = size;
                            GetwidthMemo = pixelsize_X % size;
                            tile.framePos_Left = 1 - (double)(pixelsize_X % size) / (double)size;
                            tile.framePos_Right = 1;
                            flagX = true;
                        }
                    }

                }
                else
                {
                    // The column fits, but the image is too narrow for a full margined window, so
                    // the whole width is read. With width 1016, column 0 covers 0 to 1008/1016 of
                    // the texture.
                    if (size + mirrorPel * 2 > pixelsize_X)
                    {
                        GetPixelWidth = pixelsize_X;

                        if (col == 0)
                        {
                            GetwidthMemo = size;
                            tile.framePos_Left = 0;
                            tile.framePos_Right = (double)size / (double)pixelsize_X;
                        }
                        else
                        {
                            GetwidthMemo = pixelsize_X - size;
                            tile.framePos_Left = (double)(pixelsize_X % size) / (double)size;
                            tile.framePos_Right = 1;
                            flagChangeuX = true;
                        }

                    }
                    else
                    {
                        GetwidthMemo = size;

                        // The column itself fits, but its right margin would pass the edge.
                        if (size * (col + 1) + mirrorPel > pixelsize_X)
                        {

                            GetPixelWidth = size;

                            // For column 0 the window is exactly size wide from x = 0, so the tile
                            // fills the whole texture.
                            if (col == 0)
                            {
                                GetPixelWidth = size;
                                tile.framePos_Left = 0;
                                tile.framePos_Right = 1;
                            }
                            else
                            {
                                // For other columns a margined window is aligned to the right
                                // edge, and the tile starts at 1 - 0.984375 = 0.015625.
                                GetPixelWidth = size + mirrorPel * 2;
                                tile.framePos_Left = 1 - _UsePictureRatio;
                                tile.framePos_Right = 1;
                                flagChangeoX = true;
                            }

                        }
                        else
                        {
                            // This is an interior column. Column 0 has no left margin, so its
                            // window starts at 0 and the tile fills the first 1008/1024. Other
                            // columns are centred, covering 0.0078125 to 0.9921875.
                            if (col == 0)
                            {
                                GetPixelWidth = size + mirrorPel * 2;
                                tile.framePos_Left = 0;
                                tile.framePos_Right = _UsePictureRatio;
                            }
                            else
                            {
                                GetPixelWidth = size + mirrorPel * 2;
                                tile.framePos_Left = (1 - _UsePictureRatio) / 2;
                                tile.framePos_Right = 1 - (1 - _UsePictureRatio) / 2;

                            }
                        }
                    }

                }

                // Rows follow the same cases as columns. Upper is the top of the tile in texture
                // terms, 1 at the top and 0 at the bottom, because rows are stored flipped.
                if (size * (row + 1) > pixelsize_Y)
                {

                    if (pixelsize_Y % size + mirrorPel > pixelsize_Y)
                    {
                        GetPixelHeight = pixelsize_Y;
                        GetheightMemo = pixelsize_Y % size;
                        tile.framePos_Upper = 1;
                        tile.framePos_Lower = 0;
                    }
                    else
                    {
                        if (size + mirrorPel * 2 <= pixelsize_Y)
                        {
                            GetPixelHeight = size + mirrorPel * 2;
                            GetheightMemo = pixelsize_Y % size;
                            // Example: height 3100 and size 1008 leave 3100 % 1008 = 76 rows for
                            // row 3. These occupy the bottom 76/1024 of the texture.
                            tile.framePos_Upper = (double)(pixelsize_Y % size) / (double)GetPixelHeight;
                            tile.framePos_Lower = 0;
                            flagChangeoY = true;
                        }
                        else if (size + mirrorPel * 2 > pixelsize_Y)
                        {
                            GetPixelHeight = size;
                            GetheightMemo = pixelsize_Y % size;
                            tile.framePos_Upper = (double)(pixelsize_Y % size) / (double)size;
                            tile.framePos_Lower = 0;
                            flagY = true;
                        }
                    }

                }
                else
                {
                    if (size + mirrorPel * 2 > pixelsize_Y)
                    {
                        GetPixelHeight = pixelsize_Y;

                        if (row == 0)
                        {
                            // With height 1016, row 0 spans from the top of the texture down to 1
                            // - 1008/1016.
                            GetheightMemo = size;
                            tile.framePos_Upper = 1.0;
                            tile.framePos_Lower = 1 - (double)size / (double)pixelsize_Y;
                        }
                        else
                        {
                            GetheightMemo = pixelsize_Y - size;
                            tile.framePos_Upper = 1 - (double)(pixelsize_Y % size) / (double)size;
                            tile.framePos_Lower = 0;
                            flagChangeuY = true;
                        }

                    }
                    else
                    {
                        GetheightMemo = size;

                        if (size * (row + 1) + mirrorPel > pixelsize_Y)
                        {
                            GetPixelHeight = size;

                            if (row == 0)
                            {
                                GetPixelHeight = size;
                                tile.framePos_Upper = 1;
                                tile.framePos_Lower = 0;


                            }
                            else
                            {
                                GetPixelHeight = size + mirrorPel * 2;
                                tile.framePos_Upper = _UsePictureRatio;
                                tile.framePos_Lower = 0;
                                flagChangeoY = true;
                            }

                        }
                        else
                        {
                            if (row == 0)
                            {
                                GetPixelHeight = size + mirrorPel * 2;
                                tile.framePos_Upper = 1.0;
                                // Row 0 has no top margin, so its tile fills the top 0.984375 of
                                // the texture.
                                tile.framePos_Lower = 1 - _UsePictureRatio;
                            }
                            else
                            {
                                GetPixelHeight = size + mirrorPel * 2;
                                tile.framePos_Upper = 1 - (1 - _UsePictureRatio) / 2;
                                tile.framePos_Lower = (1 - _UsePictureRatio) / 2;
                            }
                        }
                    }

                }

                int localx;

                // By default the window starts at col * size and moves left by the margin when the
                // tile does not begin at texture 0. Example: column 2 at size 1008 starts at 2016
                // - 8 = 2008.
                if (flagX == false && flagChangeoX == false)
                {
                    localx = col * size;
                    if (tile.framePos_Left != 0 && flagChangeuX == false)
                        localx = localx - mirrorPel;
                }
                else if (flagChangeoX)
                {
                    // The window is aligned to the right edge. With width 5000 it starts at 5000 -
                    // 1024 = 3976.
                    localx = pixelsize_X - (size + mirrorPel * 2);
                }
                else
                {
                    // This is the flagX case: with width 1010 the window starts at 1010 - 1008 =
                    // 2.
                    localx = pixelsize_X - size;
                }

                int localy;
                // The vertical start uses the same rule. The margin is subtracted when Upper is
                // not 1, meaning the tile does not start at the top row of the texture.
                if (flagY == false && flagChangeoY == false)
                {
                    localy = row * size;
                    if (tile.framePos_Upper != 1 && flagChangeuY == false)
                        localy = localy - mirrorPel;
                }
                else if (flagChangeoY)
                {
                    localy = pixelsize_Y - (size + mirrorPel * 2);
                }
                else
                {
                    localy = pixelsize_Y - size;
                }


                // A failure anywhere in reading or packing is reported on the console, and no tile
                // is added for that cell.
                try
                {

                    // 16-bit samples are read into an int buffer, and GDAL converts each sample to
                    // the buffer type.
                    if (band.DataType == DataType.GDT_UInt16)
                    {
                        int[] data = new int[TwoPowerWidth * TwoPowerHeight];

                        // ReadRaster resamples the window into the 1024x1024 buffer. A 1024 window
                        // is copied pixel for pixel, and a 2048 window for size 2016 is halved.
                        band.ReadRaster(localx, localy, GetPixelWidth, GetPixelHeight, data, TwoPowerWidth, TwoPowerHeight, 0, 0);

                        tile.pixelData = new int[TwoPowerWidth * TwoPowerHeight];

                        int a;
                        int b;

                        int work = 0;

                        for (a = 0; a < TwoPowerHeight; a++)
                        {
                            for (b = 0; b < TwoPowerWidth; b++)
                            {
                                work = 0;
                                // Dividing by 256 keeps the high byte of each sample, so 40000
                                // becomes 156. That byte goes into all three colour bytes.
                                work = (byte)(data[a * TwoPowerHeight + b] / 256);
                                work = (byte)(data[a * TwoPowerHeight + b] / 256) << 8 | work;
                                work = (byte)(data[a * TwoPowerHeight + b] / 256) << 16 | work;
                                // Source row a lands in texture row 1023 - a, which flips the
                                // image vertically. This flip is why Upper = 1 marks the top.
                                tile.pixelData[(TwoPowerHeight - a - 1) * TwoPowerHeight + b] = (int)work;

                            }
                        }

                        // CheckExistTile and TileListClean identify a tile by row, col and
                        // tilesize. position records where it sits around the centre.
                        tile.row = row;
                        tile.col = col;
                        tile.position = pos;
                        tile.tilesize = size;
                        tile.width = GetwidthMemo;
                        tile.height = GetheightMemo;

                        // Tiles can be added at the same time from the caller's thread and the
                        // pool thread.
                        lock (tileList)
                        {
                            tileList.Add(tile);
                        }

                    }
                    else
                    {

                        // Any other sample type is read into a byte buffer, and GDAL converts each
                        // sample to 8 bits.
                        byte[] data = new byte[TwoPowerWidth * TwoPowerHeight];

                        band.ReadRaster(localx, localy, GetPixelWidth, GetPixelHeight, data, TwoPowerWidth, TwoPowerHeight, 0, 0);

                        tile.pixelData = new int[TwoPowerWidth * TwoPowerHeight];

                        int a;
                        int b;

                        int work = 0;

                        for (a = 0; a < TwoPowerHeight; a++)
                        {
                            for (b = 0; b < TwoPowerWidth; b++)
                            {
                                work = 0;
                                // The grey value is replicated into bits 0-7, 8-15 and 16-23, so
                                // 200 becomes 0x00C8C8C8. The top byte stays 0.
                                work = data[a * TwoPowerHeight + b];
                                work = (byte)(data[a * TwoPowerHeight + b]) << 8 | work;
                                work = (byte)(data[a * TwoPowerHeight + b]) << 16 | work;
                                tile.pixelData[(TwoPowerHeight - a - 1) * TwoPowerHeight + b] = (int)work;

                            }
                        }

                        tile.row = row;
                        tile.col = col;
                        tile.position = pos;
                        tile.tilesize = size;
                        tile.width = GetwidthMemo;
                        tile.height = GetheightMemo;

                        lock (tileList)
                        {
                            tileList.Add(tile);
                        }
                    }



                }
                catch
                {
                    Console.WriteLine("Image取得でエラー起きたよ！！");
                }

            }
            else //tif
            {

                // Bands 1, 2 and 3 are read as separate channels and packed into the low, middle
                // and high bytes of each pixel.
                TextureTile tile = new TextureTile();
                Band bandR = ds.GetRasterBand(1);
                Band bandG = ds.GetRasterBand(2);
                Band bandB = ds.GetRasterBand(3);
                int GetwidthMemo = 0;
                int GetheightMemo = 0;
                int GetPixelWidth = 0;
                int GetPixelHeight = 0;


                if (size * (col + 1) > pixelsize_X)
                {
                    // The tile's own width is the remainder for every case of the last column.
                    // This gives the same values as the single-band path.
                    GetwidthMemo = pixelsize_X % size;

                    if (pixelsize_X % size + mirrorPel > pixelsize_X)
                    {
                        GetPixelWidth = pixelsize_X;
                        tile.framePos_Left = 0;
                        tile.framePos_Right = 1;
                    }
                    else
                    {
                        if (size + mirrorPel * 2 <= pixelsize_X)
                        {
                            GetPixelWidth = size + mirrorPel * 2;
                            tile.framePos_Left = 1 - (double)(pixelsize_X % size) / (double)GetPixelWidth;
                            tile.framePos_Right = 1;
                            flagChangeoX = true;
                        }
                        else if (size + mirrorPel * 2 > pixelsize_X)
                        {
                            GetPixelWidth = size;
                            tile.framePos_Left = 1 - (double)(pixelsize_X % size) / (double)size;
                            tile.framePos_Right = 1;
                            flagX = true;
                        }
                    }

                }
                else
                {
                    if (size + mirrorPel * 2 > pixelsize_X)
                    {
                        GetPixelWidth = pixelsize_X;

                        if (col == 0)
                        {
                            GetwidthMemo = size;
                            tile.framePos_Left = 0;
                            tile.framePos_Right = (double)size / (double)pixelsize_X;
                        }
                        else
                        {
                            GetwidthMemo = pixelsize_X - size;
                            tile.framePos_Left = (double)(pixelsize_X % size) / (double)size;
                            tile.framePos_Right = 1;
                            flagChangeuX = true;
                        }

                    }
                    else
                    {
                        GetwidthMemo = size;

                        if (size * (col + 1) + mirrorPel > pixelsize_X)
                        {

                            GetPixelWidth = size;

                            if (col == 0)
                            {
                                GetPixelWidth = size;
                                tile.framePos_Left = 0;
                                tile.framePos_Right = 1;
                            }
                            else
                            {
                                GetPixelWidth = size + mirrorPel * 2;
                                tile.framePos_Left = 1 - _UsePictureRatio;
                                tile.framePos_Right = 1;
                                flagChangeoX = true;
                            }

                        }
                        else
                        {
                            if (col == 0)
                            {
                                GetPixelWidth = size + mirrorPel * 2;
                                tile.framePos_Left = 0;
                                tile.framePos_Right = _UsePictureRatio;
                            }
                            else
                            {
                                GetPixelWidth = size + mirrorPel * 2;
                                tile.framePos_Left = (1 - _UsePictureRatio) / 2;
                                tile.framePos_Right = 1 - (1 - _UsePictureRatio) / 2;

                            }
                        }
                    }

                }

                if (size * (row + 1) > pixelsize_Y)
                {
                    // As for width, the last row keeps only the remainder rows as its height.
                    GetheightMemo = pixelsize_Y % size;

                    if (pixelsize_Y % size + mirrorPel > pixelsize_Y)
                    {
                        GetPixelHeight = pixelsize_Y;
                        tile.framePos_Upper = 1;
                        tile.framePos_Lower = 0;
                    }
                    else
                    {
                        if (size + mirrorPel * 2 <= pixelsize_Y)
                        {
                            GetPixelHeight = size + mirrorPel * 2;
                            tile.framePos_Upper = (double)(pixelsize_Y % size) / (double)GetPixelHeight;
                            tile.framePos_Lower = 0;
                            flagChangeoY = true;
                        }
                        else if (size + mirrorPel * 2 > pixelsize_Y)
                        {
                            GetPixelHeight = size;
                            tile.framePos_Upper = (double)(pixelsize_Y % size) / (double)size;
                            tile.framePos_Lower = 0;
                            flagY = true;
                        }
                    }

                }
                else
                {
                    if (size + mirrorPel * 2 > pixelsize_Y)
                    {
                        GetPixelHeight = pixelsize_Y;

                        if (row == 0)
                        {
                            GetheightMemo = size;
                            tile.framePos_Upper = 1.0;
                            tile.framePos_Lower = 1 - (double)size / (double)pixelsize_Y;
                        }
                        else
                        {
                            GetheightMemo = pixelsize_Y - size;
                            tile.framePos_Upper = 1 - (double)(pixelsize_Y % size) / (double)size;
                            tile.framePos_Lower = 0;
                            flagChangeuY = true;
                        }

                    }
                    else
                    {
                        GetheightMemo = size;

                        if (size * (row + 1) + mirrorPel > pixelsize_Y)
                        {
                            GetPixelHeight = size;

                            if (row == 0)
                            {
                                GetPixelHeight = size;
                                tile.framePos_Upper = 1;
                                tile.framePos_Lower = 0;


                            }
                            else
                            {
                                GetPixelHeight = size + mirrorPel * 2;
                                tile.framePos_Upper = _UsePictureRatio;
                                tile.framePos_Lower = 0;
                                flagChangeoY = true;
                            }

                        }
                        else
                        {
                            if (row == 0)
                            {
                                GetPixelHeight = size + mirrorPel * 2;
                                tile.framePos_Upper = 1.0;
                                tile.framePos_Lower = 1 - _UsePictureRatio;
                            }
                            else
                            {
                                GetPixelHeight = size + mirrorPel * 2;
                                tile.framePos_Upper = 1 - (1 - _UsePictureRatio) / 2;
                                tile.framePos_Lower = (1 - _UsePictureRatio) / 2;

                            }
                        }
                    }

                }

                int localx;

                // The window start follows the same rules as in the single-band path, so both
                // paths read identical rectangles.
                if (flagX == false && flagChangeoX == false)
                {
                    localx = col * size;
                    if (tile.framePos_Left != 0 && flagChangeuX == false)
                        localx = localx - mirrorPel;
                }
                else if (flagChangeoX)
                {
                    localx = pixelsize_X - (size + mirrorPel * 2);
                }
                else
                {
                    localx = pixelsize_X - size;
                }

                int localy;
                if (flagY == false && flagChangeoY == false)
                {
                    localy = row * size;
                    if (tile.framePos_Upper != 1 && flagChangeuY == false)
                        localy = localy - mirrorPel;
                }
                else if (flagChangeoY)
                {
                    localy = pixelsize_Y - (size + mirrorPel * 2);
                }
                else
                {
                    localy = pixelsize_Y - size;
                }


                try
                {

                    if (bandR.DataType == DataType.GDT_UInt16)
                    {
                        int[] dataR = new int[TwoPowerWidth * TwoPowerHeight];
                        int[] dataG = new int[TwoPowerWidth * TwoPowerHeight];
                        int[] dataB = new int[TwoPowerWidth * TwoPowerHeight];

                        // The three bands are read with the same window and buffer size, so pixel
                        // index k refers to the same spot in each band.
                        bandR.ReadRaster(localx, localy, GetPixelWidth, GetPixelHeight, dataR, TwoPowerWidth, TwoPowerHeight, 0, 0);
                        bandG.ReadRaster(localx, localy, GetPixelWidth, GetPixelHeight, dataG, TwoPowerWidth, TwoPowerHeight, 0, 0);
                        bandB.ReadRaster(localx, localy, GetPixelWidth, GetPixelHeight, dataB, TwoPowerWidth, TwoPowerHeight, 0, 0);

                        tile.pixelData = new int[TwoPowerWidth * TwoPowerHeight];

                        int a;
                        int b;

                        int work = 0;

                        for (a = 0; a < TwoPowerHeight; a++)
                        {
                            for (b = 0; b < TwoPowerWidth; b++)
                            {
                                work = 0;
                                // The R sample lands in the low byte, G in the middle and B in the
                                // high byte, each reduced to its top 8 bits.
                                work = (byte)(dataR[a * TwoPowerHeight + b] / 256);
                                work = (byte)(dataG[a * TwoPowerHeight + b] / 256) << 8 | work;
                                work = (byte)(dataB[a * TwoPowerHeight + b] / 256) << 16 | work;
                                tile.pixelData[(TwoPowerHeight - a - 1) * TwoPowerHeight + b] = (int)work;

                            }
                        }

                        tile.row = row;
                        tile.col = col;
                        tile.position = pos;
                        tile.tilesize = size;
                        tile.width = GetwidthMemo;
                        tile.height = GetheightMemo;

                        // The lock is taken for the same reason as in the single-band path.
                        lock (tileList)
                        {
                            tileList.Add(tile);
                        }

                    }
                    else
                    {

                        byte[] dataR = new byte[TwoPowerWidth * TwoPowerHeight];
                        byte[] dataG = new byte[TwoPowerWidth * TwoPowerHeight];
                        byte[] dataB = new byte[TwoPowerWidth * TwoPowerHeight];

                        bandR.ReadRaster(localx, localy, GetPixelWidth, GetPixelHeight, dataR, TwoPowerWidth, TwoPowerHeight, 0, 0);
                        bandG.ReadRaster(localx, localy, GetPixelWidth, GetPixelHeight, dataG, TwoPowerWidth, TwoPowerHeight, 0, 0);
                        bandB.ReadRaster(localx, localy, GetPixelWidth, GetPixelHeight, dataB, TwoPowerWidth, TwoPowerHeight, 0, 0);

                        tile.pixelData = new int[TwoPowerWidth * TwoPowerHeight];

                        int a;
                        int b;

                        int work = 0;

                        for (a = 0; a < TwoPowerHeight; a++)
                        {
                            for (b = 0; b < TwoPowerWidth; b++)
                            {
                                work = 0;
                                // 8-bit values are packed unchanged. For example, R=10, G=20, B=30
                                // gives 0x001E140A.
                                work = (byte)(dataR[a * TwoPowerHeight + b]);
                                work = (byte)(dataG[a * TwoPowerHeight + b]) << 8 | work;
                                work = (byte)(dataB[a * TwoPowerHeight + b]) << 16 | work;
                                tile.pixelData[(TwoPowerHeight - a - 1) * TwoPowerHeight + b] = (int)work;

                            }
                        }

                        tile.row = row;
                        tile.col = col;
                        tile.position = pos;
                        tile.tilesize = size;
                        tile.width = GetwidthMemo;
                        tile.height = GetheightMemo;

                        lock (tileList)
                        {
                            tileList.Add(tile);
                        }
                    }



                }
                catch
                {
                    Console.WriteLine("Image取得でエラー起きたよ！！");
                }
            }


        }

        /// <summary>
        /// Loads the tile under the view centre and its in-range neighbours at a tile size fitted
        /// to the view. It returns true only if some tile was read synchronously during this call.
        /// When Mode is false every missing tile is read before returning. When Mode is true only
        /// the centre is, and the neighbours are queued.
        /// </summary>
        public bool SetTextureImg(int viewWidth, int viewHeight, int centerPixelX, int centerPixelY, bool Mode)
        {
            // While a background load is running, a call in Mode true does nothing and reports
            // that no tile was loaded. A call in Mode false proceeds anyway.
            if (LoadNotFinish == true)
            {
                if (Mode == true)
                {
                    return false;
                }
            }
            bool retflag = false;

            int powernum;


            powernum = 0;
            int size;
            // Half of the larger view side is the minimum tile size.
            if (viewWidth >= viewHeight)
                size = viewWidth / 2;
            else
                size = viewHeight / 2;

            // Finds the smallest power of two with 1008 * 2^n at least as large as the target. A
            // view 3000 wide gives a target of 1500, so n = 1.
            while (true)
            {
                if (size <= UsePictureWidth * Math.Pow(2, powernum))
                {
                    break;
                }
                powernum = powernum + 1;
            }


            // Continuing the example, size becomes 1008 * 2 = 2016. Each texture then holds a
            // 2016-pixel tile shrunk to 1008 texels.
            size = UsePictureWidth * (int)Math.Pow(2, powernum);

            int ExistCheck;
            // With a 5000x3100 raster at size 2016 there are ceil(2.48) = 3 columns and ceil(1.54)
            // = 2 rows.
            int maxCol = (int)Math.Ceiling((double)pixelsize_X / (double)size);
            int maxRow = (int)Math.Ceiling((double)pixelsize_Y / (double)size);

            System.Threading.WaitCallback wcb = new System.Threading.WaitCallback(ThreadMethod);
            List<GetRectImgParam> pList = new List<GetRectImgParam>();
            GetRectImgParam prm;

            int i;
            int j;

            // The scan runs one cell past each side of the grid, so a centre just outside the
            // image still lands in a cell. In that case only its neighbours that fall inside the
            // grid are handled.
            for (i = -1; i < maxCol + 1; i++)
            {
                if (centerPixelX >= size * i && centerPixelX < size * (i + 1))
                {
                    for (j = -1; j < maxRow + 1; j++)
                    {
                        if (centerPixelY >= size * j && centerPixelY < size * (j + 1))
                        {

                            // The centre tile is always read synchronously, even in Mode true, and
                            // is labelled 5.
                            if (i >= 0 && i < maxCol && j >= 0 && j < maxRow)
                            {
                                ExistCheck = CheckExistTile(j, i, size);
                                if (ExistCheck < 0)
                                {
                                    GetRectImage(j, i, size, 5);
                                    retflag = true;
                                }
                                else
                                {
                                    // An existing tile is not reloaded; it only gets relabelled
                                    // for its new place around the centre.
                                    tileList[ExistCheck].position = 5;
                                }
                            }


                            // Neighbour labels follow a keypad layout: 7 8 9 on the row above (j -
                            // 1), 4 5 6 on the centre row and 1 2 3 on the row below.
                            if (i > 0 && i - 1 >= 0 && i - 1 < maxCol && j >= 0 && j < maxRow)
                            {
                                ExistCheck = CheckExistTile(j, i - 1, size);
                                if (ExistCheck < 0)
                                {
                                    if (Mode == true)
                                    {
                                        // prm is a struct, so each Add stores a separate copy, and
                                        // refilling prm for the next neighbour does not change
                                        // entries already in pList.
                                        prm.row = j;
                                        prm.col = i - 1;
                                        prm.size = size;
                                        prm.pos = 4;

                                        pList.Add(prm);
                                    }
                                    else
                                    {
                                        GetRectImage(j, i - 1, size, 4);
                                        retflag = true;
                                    }

                                }
                                else
                                {
                                    tileList[ExistCheck].position = 4;
                                }
                            }

                            if (i < maxCol - 1 && i + 1 >= 0 && i + 1 < maxCol && j >= 0 && j < maxRow)
                            {
                                ExistCheck = CheckExistTile(j, i + 1, size);
                                if (ExistCheck < 0)
                                {
                                    if (Mode == true)
                                    {
                                        prm.row = j;
                                        prm.col = i + 1;
                                        prm.size = size;
                                        prm.pos = 6;

                                        pList.Add(prm);
                                    }
                                    else
                                    {
                                        GetRectImage(j, i + 1, size, 6);
                                        retflag = true;
                                    }

                                }
                                else
                                {
                                    tileList[ExistCheck].position = 6;
                                }
                            }

                            // The row above exists only when the centre is not on row 0.
                            if (j > 0)
                            {

                                if (i >= 0 && i < maxCol && j - 1 >= 0 && j - 1 < maxRow)
                                {
                                    ExistCheck = CheckExistTile(j - 1, i, size);
                                    if (ExistCheck < 0)
                                    {
                                        if (Mode == true)
                                        {
                                            prm.row = j - 1;
                                            prm.col = i;
                                            prm.size = size;
                                            prm.pos = 8;

                                            pList.Add(prm);
                                        }
                                        else
                                        {
                                            GetRectImage(j - 1, i, size, 8);
                                            retflag = true;
                                        }

                                    }
                                    else
                                    {
                                        tileList[ExistCheck].position = 8;
                                    }
                                }

                                if (i > 0 && i - 1 >= 0 && i - 1 < maxCol && j - 1 >= 0 && j - 1 < maxRow)
                                {
                                    ExistCheck = CheckExistTile(j - 1, i - 1, size);
                                    if (ExistCheck < 0)
                                    {
                                        if (Mode == true)
                                        {
                                            prm.row = j - 1;
                                            prm.col = i - 1;
                                            prm.size = size;
                                            prm.pos = 7;

                                            pList.Add(prm);
                                        }
                                        else
                                        {
                                            GetRectImage(j - 1, i - 1, size, 7);
                                            retflag = true;
                                        }

                                    }
                                    else
                                    {
                                        tileList[ExistCheck].position = 7;
                                    }
                                }

                                if (i < maxCol - 1 && i + 1 >= 0 && i + 1 < maxCol && j - 1 >= 0 && j - 1 < maxRow)
                                {
                                    ExistCheck = CheckExistTile(j - 1, i + 1, size);
                                    if (ExistCheck < 0)
                                    {
                                        if (Mode == true)
                                        {
                                            prm.row = j - 1;
                                            prm.col = i + 1;
                                            prm.size = size;
                                            prm.pos = 9;

                                            pList.Add(prm);
                                        }
                                        else
                                        {
                                            GetRectImage(j - 1, i + 1, size, 9);
                                            retflag = true;
                                        }

                                    }
                                    else
                                    {
                                        tileList[ExistCheck].position = 9;
                                    }
                                }
                            }

                            // The row below exists only when the centre is not on the last row.
                            if (j < maxRow - 1)
                            {

                                if (i >= 0 && i < maxCol && j + 1 >= 0 && j + 1 < maxRow)
                                {
                                    ExistCheck = CheckExistTile(j + 1, i, size);
                                    if (ExistCheck < 0)
                                    {
                                        if (Mode == true)
                                        {
                                            prm.row = j + 1;
                                            prm.col = i;
                                            prm.size = size;
                                            prm.pos = 2;

                                            pList.Add(prm);
                                        }
                                        else
                                        {
                                            GetRectImage(j + 1, i, size, 2);
                                            retflag = true;
                                        }

                                    }
                                    else
                                    {
                                        tileList[ExistCheck].position = 2;
                                    }
                                }

                                if (i > 0 && i - 1 >= 0 && i - 1 < maxCol && j + 1 >= 0 && j + 1 < maxRow)
                                {
                                    ExistCheck = CheckExistTile(j + 1, i - 1, size);
                                    if (ExistCheck < 0)
                                    {
                                        if (Mode == true)
                                        {
                                            prm.row = j + 1;
                                            prm.col = i - 1;
                                            prm.size = size;
                                            prm.pos = 1;

                                            pList.Add(prm);
                                        }
                                        else
                                        {
                                            GetRectImage(j + 1, i - 1, size, 1);
                                            retflag = true;
                                        }

                                    }
                                    else
                                    {
                                        tileList[ExistCheck].position = 1;
                                    }
                                }

                                if (i < maxCol - 1 && i + 1 >= 0 && i + 1 < maxCol && j + 1 >= 0 && j + 1 < maxRow)
                                {
                                    ExistCheck = CheckExistTile(j + 1, i + 1, size);
                                    if (ExistCheck < 0)
                                    {
                                        if (Mode == true)
                                        {
                                            prm.row = j + 1;
                                            prm.col = i + 1;
                                            prm.size = size;
                                            prm.pos = 3;

                                            pList.Add(prm);
                                        }
                                        else
                                        {
                                            GetRectImage(j + 1, i + 1, size, 3);
                                            retflag = true;
                                        }

                                    }
                                    else
                                    {
                                        tileList[ExistCheck].position = 3;
                                    }
                                }
                            }

                            // After the 3x3 block is labelled, every tile outside it or of a
                            // different size is dropped from tileList.
                            TileListClean(j, i, size);
                        }
                    }
                }
            }

            if (Mode == true)
            {
                if (pList.Count > 0)
                {
                    // A single work item loads the whole list in order. The flag is set before
                    // the item is queued, so a call before the worker starts queues no second one.
                    LoadNotFinish = true;
                    System.Threading.ThreadPool.QueueUserWorkItem(wcb, pList);
                }
            }

            return retflag;

        }

        /// <summary>
        /// Returns the index of the first tile with the same row, column and size, or -1. Tiles
        /// from another zoom level never match because their size differs.
        /// </summary>
        private int CheckExistTile(int row, int col, int size)
        {
            int i;
            for (i = 0; i < tileList.Count; i++)
            {
                if (tileList[i].row == row && tileList[i].col == col && tileList[i].tilesize == size)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Keeps only tiles of this size within one row and one column of the centre. A centre at
        /// row 2, column 3 keeps rows 1-3 and columns 2-4.
        /// </summary>
        private void TileListClean(int row, int col, int size)
        {
            int i;
            for (i = 0; i < tileList.Count; i++)
            {
                if (tileList[i].row < row - 1 || tileList[i].row > row + 1 || tileList[i].col < col - 1 || tileList[i].col > col + 1 || tileList[i].tilesize != size)
                {
                    tileList.RemoveAt(i);
                    // The index steps back after a removal so the element that shifted into slot i
                    // is still checked.
                    i--;
                }
            }
        }



        /// <summary>
        /// Releases the GDAL dataset. GetRectImage reads through ds, so call this only when no more
        /// tiles will be requested.
        /// </summary>
        public void Crear()
        {
            ds.Dispose();
        }

        /// <summary>
        /// Runs on a thread-pool thread with the list queued by SetTextureImg. It loads the tiles
        /// in list order and clears LoadNotFinish once all of them are done.
        /// </summary>
        private void ThreadMethod(object param)
        {
            LoadNotFinish = true;

            int tmpRow;
            int tmpCol;
            int tmpPos;
            int tmpSize;

            for (int i = 0; i < ((List<GetRectImgParam>)param).Count; i++)
            {
                tmpRow = ((List<GetRectImgParam>)param)[i].row;
                tmpCol = ((List<GetRectImgParam>)param)[i].col;
                tmpSize = ((List<GetRectImgParam>)param)[i].size;
                tmpPos = ((List<GetRectImgParam>)param)[i].pos;
                // A tile that fails to read is skipped inside GetRectImage, so the loop continues
                // with the next entry.
                GetRectImage(tmpRow, tmpCol, tmpSize, tmpPos);

                // The view is redrawn after every tile, so neighbours appear one by one rather
                // than all at the end.
                _MainForm.ViewRedraw();

            }




            // Clearing the flag lets the next Mode-true call of SetTextureImg queue more tiles.
            LoadNotFinish = false;
        }
    }
}
