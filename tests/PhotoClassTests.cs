/*
 * Exercises PhotoClass against generated netpbm images whose pixel values encode their own
 * coordinates, so any texel read from a tile can be checked against the image position it should
 * show. Most tests call SetTextureImg and then check TileList for the tile count, size, position
 * and sampled texels. The background test runs a MainForm and pumps its messages while a held
 * thread pool delays the neighbour tiles. Other tests cover level-2 sibling files, the orientation
 * file and 16-bit grey input.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace EasyStereoscopicView.Tests
{
    public class PhotoClassTests
    {
        // 2500 x 2200 at tile size 1008 gives three columns (the last 484 wide) and three rows
        // (the last 184 high).
        const int W = 2500;
        const int H = 2200;

        /// <summary>
        /// Each band holds a different value: band 0 is the low byte of x, band 1 the low byte of
        /// y, and band 2 the 256-pixel block index (x &gt;&gt; 8) + 16 * (y &gt;&gt; 8), at most 9
        /// + 16 * 8 = 137 here, so no two pixels of this image share an RGB triple.
        /// </summary>
        static int Sample(int x, int y, int b)
        {
            return b == 0 ? x & 255 : b == 1 ? y & 255 : (x >> 8) + 16 * (y >> 8);
        }

        static int Packed(int bands, int x, int y)
        {
            // Builds the texel value the tests expect: grey repeats the byte into all three bytes,
            // while RGB puts band 0 in the low byte; e.g. (1000, 800) gives 0xE8, 0x20 and 3 + 16
            // * 3 = 51 = 0x33, so 0x3320E8.
            return bands == 1 ? Sample(x, y, 0) * 0x010101 : Sample(x, y, 0) | Sample(x, y, 1) << 8 | Sample(x, y, 2) << 16;
        }

        /// <summary>
        /// Checks that the texture, cut by the tile's framePos and stretched over its width and
        /// height, shows the image pixels from (col * size, row * size) on.
        /// </summary>
        static void AssertTileShowsImage(TextureTile tile, int bands)
        {
            // Only the first, middle and last column and row are sampled, nine points per tile,
            // which is enough to catch an offset or a reversed axis.
            foreach (int k in new[] { 0, tile.width / 2, tile.width - 1 })
            {
                foreach (int m in new[] { 0, tile.height / 2, tile.height - 1 })
                {
                    // Texture coordinates are taken at pixel centres (k + 0.5); v falls from
                    // framePos_Upper as m grows, so image row 0 maps to the upper edge.
                    double u = tile.framePos_Left + (k + 0.5) / tile.width * (tile.framePos_Right - tile.framePos_Left);
                    double v = tile.framePos_Upper - (m + 0.5) / tile.height * (tile.framePos_Upper - tile.framePos_Lower);
                    // pixelData is indexed as a 1024 by 1024 row-major texture, with v selecting
                    // the row and u the column.
                    int texel = tile.pixelData[(int)(v * 1024) * 1024 + (int)(u * 1024)];
                    Assert.Equal(Packed(bands, tile.col * tile.tilesize + k, tile.row * tile.tilesize + m), texel);
                }
            }
        }

        [Theory]
        [InlineData(3)]
        [InlineData(1)]
        public void SynchronousReadLoadsTheBlockAroundTheCentre(int bands)
        {
            string path = TestImage.Write(Path.Combine(TestImage.Dir(), "a.tif"), W, H, bands, 255, Sample);
            PhotoClass photo = new PhotoClass(path, 1, null);

            Assert.True(photo.SetTextureImg(1000, 800, 1200, 1100, false));

            // At 1008 the image needs exactly three tiles each way, so the block around the centre
            // is the whole image.
            Assert.Equal(9, photo.TileList.Count);
            foreach (TextureTile tile in photo.TileList)
            {
                Assert.Equal(1008, tile.tilesize);
                Assert.Equal(tile.col < 2 ? 1008 : 484, tile.width);
                Assert.Equal(tile.row < 2 ? 1008 : 184, tile.height);
                // Positions follow a numeric keypad: the centre tile (1,1) is 5, row 0 reads 7 8 9
                // and row 2 reads 1 2 3.
                Assert.Equal(5 + (tile.col - 1) - 3 * (tile.row - 1), tile.position);
                AssertTileShowsImage(tile, bands);
            }
            // row * 3 + col differs for each cell, so nine distinct values mean no tile is
            // repeated.
            Assert.Equal(9, photo.TileList.Select(t => t.row * 3 + t.col).Distinct().Count());
            photo.Crear();
        }

        [Fact]
        public void MovingAndWideningTheViewDropsTilesOutsideTheBlock()
        {
            string path = TestImage.Write(Path.Combine(TestImage.Dir(), "a.png"), W, H, 1, 255, Sample);
            PhotoClass photo = new PhotoClass(path, 1, null);
            photo.SetTextureImg(1000, 800, 1200, 1100, false);

            // Only rows and columns 1 and 2 may remain after this call, so tiles in row 0 or
            // column 0 must have been dropped.
            photo.SetTextureImg(1000, 800, 2100, 2100, false);
            Assert.Equal(new[] { "1,1", "1,2", "2,1", "2,2" }, photo.TileList.Select(t => t.row + "," + t.col).OrderBy(s => s));

            // Half of 3000 is over 1008, so the next size, 2016, covers it.
            photo.SetTextureImg(3000, 800, 1200, 1100, false);
            // At 2016 the image needs two columns (2016 and 484) and two rows (2016 and 184), so
            // four tiles cover it all.
            Assert.Equal(4, photo.TileList.Count);
            Assert.All(photo.TileList, t => Assert.Equal(2016, t.tilesize));
            photo.Crear();
        }

        [Fact]
        public void BackgroundModeReadsTheCentreAtOnceAndTheNeighboursInTheWorker()
        {
            string path = TestImage.Write(Path.Combine(TestImage.Dir(), "a.tif"), W, H, 3, 255, Sample);
            using (MainForm form = new MainForm())
            {
                form.Show();
                Control gl = form.Controls.OfType<CustomGLControl>().Single();
                TestImage.Pump(() => gl.IsHandleCreated);
                int redraws = 0;
                // Counting Invalidated events lets the test see each redraw requested after a tile
                // loads.
                gl.Invalidated += (s, e) => redraws++;
                PhotoClass photo = new PhotoClass(path, 1, form);

                // The thread pool is held, so the batch is still queued at the second call,
                // which must queue no second batch.
                ManualResetEvent hold = new ManualResetEvent(false);
                for (int i = 0; i < 64; i++)
                {
                    // Each item blocks on hold until the Set after the second call, keeping pool
                    // threads busy.
                    ThreadPool.QueueUserWorkItem(s => hold.WaitOne());
                }
                Assert.True(photo.SetTextureImg(1000, 800, 1200, 1100, true));
                // In background mode the first call returns with only the centre tile, position 5,
                // in TileList.
                Assert.Equal(5, Assert.Single(photo.TileList).position);
                photo.SetTextureImg(1000, 800, 1200, 1100, true);
                hold.Set();

                // Waits for all nine tiles, LoadNotFinish cleared, and exactly eight redraws, the
                // number of neighbour tiles.
                Assert.True(TestImage.Pump(() => photo.TileList.Count == 9 && !photo.LoadNotFinish && redraws == 8));
                Assert.All(photo.TileList, t => AssertTileShowsImage(t, 3));
                photo.Crear();
            }
        }

        [Fact]
        public void ReducedLevelOpensTheSiblingFile()
        {
            string dir = TestImage.Dir();
            // Only the _2 siblings are written, so the paths given to PhotoClass name files that
            // do not exist.
            TestImage.Write(Path.Combine(dir, "x.tif_2"), 300, 200, 1, 255, Sample);
            TestImage.Write(Path.Combine(dir, "y.jpg_2"), 150, 100, 1, 255, Sample);

            PhotoClass tif = new PhotoClass(Path.Combine(dir, "x.tif"), 2, null);
            // A .png path at level 2 is expected to open y.jpg_2, the only file whose width is
            // 150.
            PhotoClass other = new PhotoClass(Path.Combine(dir, "y.png"), 2, null);

            Assert.Equal(300, tif.Pixelsize_X);
            // The _x1 sizes are the level-2 sizes times 2: 300 gives 600 and 200 gives 400.
            Assert.Equal(600, tif.Pixelsize_X_x1);
            Assert.Equal(400, tif.Pixelsize_Y_x1);
            Assert.Equal(150, other.Pixelsize_X);
            Assert.Equal(300, other.Pixelsize_X_x1);
        }

        [Fact]
        public void OrientationFileBesideTheOriginalIsRead()
        {
            string dir = TestImage.Dir();
            string path = Path.Combine(dir, "p.tif");
            TestImage.Write(path + "_2", 100, 100, 1, 255, Sample);
            // The .sup file sits beside p.tif with its extension replaced; GROUND_ZERO's last
            // value becomes ground0_Z, and the line after TRI_PARAMETERS holds six unevenly spaced
            // numbers.
            File.WriteAllText(Path.Combine(dir, "p.sup"), "GROUND_ZERO m 1 35.25\nTRI_PARAMETERS\n  1000.5   2000.25  3000 0.1  -0.2   1.5\n");

            EoInfo eo = new PhotoClass(path, 2, null).EO_Info;

            Assert.Equal(new[] { 1000.5, 2000.25, 3000, 0.1, -0.2, 1.5, 35.25 },
                new[] { eo.pic_eo_X, eo.pic_eo_Y, eo.pic_eo_Z, eo.pic_eo_Omega, eo.pic_eo_Phi, eo.pic_eo_Kappa, eo.ground0_Z });

            File.WriteAllText(Path.Combine(dir, "p.sup"), "GROUND_ZERO m 1 35.25\nTRI_PARAMETERS\n1 2 3 4 5\n");
            // Five parameters instead of six make EO_Info null rather than a partial value.
            Assert.Null(new PhotoClass(path, 2, null).EO_Info);
        }

        [Fact]
        public void SixteenBitGreyKeepsItsHighByte()
        {
            // Every sample is 40000, which is 0x9C40 in 16 bits.
            string path = TestImage.Write(Path.Combine(TestImage.Dir(), "g.tif"), 600, 500, 1, 65535, (x, y, b) => 40000);
            PhotoClass photo = new PhotoClass(path, 1, null);

            photo.SetTextureImg(600, 500, 300, 250, false);

            // Only the high byte 0x9C survives, repeated into three bytes, and every texel of the
            // tile holds it.
            Assert.Equal(new[] { 0x9C9C9C }, photo.TileList[0].pixelData.Distinct());
        }
    }
}
