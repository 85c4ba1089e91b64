/*
 * Drives a shown MainForm with photo files written on the fly and checks what the GL control draws
 * by reading single pixels back from its back buffer. Red and green encode the image position and
 * blue tells left from right, so one pixel shows which photo is drawn and which image point sits
 * there. The tests cover opening a pair with its status line, reopening both at a lower reading
 * level, drags and wheel zoom raised through reflection, and a failed open that must keep the
 * earlier photo.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Xunit;

namespace EasyStereoscopicView.Tests
{
    public class MainFormTests
    {
        // 20-pixel blocks, so that a spot read back from the screen is the same whatever the
        // filtering. The right photo differs from the left in blue.
        static int Sample(int x, int y, int b)
        {
            // Red and green are the block column and row times 4, so (670, 450) gives 33*4=132 and
            // 22*4=88; the largest, 59*4=236 at x 1199, still fits a byte.
            return b == 0 ? x / 20 * 4 : b == 1 ? y / 20 * 4 : 77;
        }

        static string WritePhoto(string dir, string name, int scale, int blue)
        {
            // A copy reduced by scale takes each pixel from original pixel (x*scale, y*scale), so
            // a half-size copy of 600 by 500 shows the same blocks at the same original
            // coordinates.
            return TestImage.Write(Path.Combine(dir, name), 1200 / scale, 1000 / scale, 3, 255,
                (x, y, b) => b == 2 ? blue : Sample(x * scale, y * scale, b));
        }

        static MainForm ShowForm()
        {
            MainForm form = new MainForm();
            form.Show();
            TestImage.Pump(() => form.Visible);
            return form;
        }

        static GLControl GLView(MainForm form)
        {
            return form.Controls.OfType<CustomGLControl>().Single();
        }

        /// <summary>
        /// Paints the window and reads back the pixel x from the left, y from the bottom. Mesa
        /// reads the front buffer as black, and keeps the back buffer after the swap.
        /// </summary>
        static byte[] ReadPixel(GLControl gl, int x, int y)
        {
            // Refresh paints at once instead of queueing, so the back buffer holds this frame when
            // it is read.
            gl.Refresh();
            gl.MakeCurrent();
            GL.ReadBuffer(ReadBufferMode.Back);
            byte[] rgba = new byte[4];
            GL.ReadPixels(x, y, 1, 1, PixelFormat.Rgba, PixelType.UnsignedByte, rgba);
            return rgba;
        }

        static void AssertShows(int x, int y, int blue, byte[] rgba)
        {
            Assert.Equal(new[] { Sample(x, y, 0), Sample(x, y, 1), blue }, new[] { (int)rgba[0], rgba[1], rgba[2] });
        }

        static void Raise(Control control, string method, MouseButtons button, int x, int y, int delta)
        {
            // The mouse handlers are protected, so they are called through reflection; each raises
            // the event MainForm listens to, as real input would.
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { new MouseEventArgs(button, 0, x, y, delta) });
        }

        [Fact]
        public void OpenedPairShowsTheLeftPhotoAroundItsCentre()
        {
            string dir = TestImage.Dir();
            // The side file next to left.tif supplies what the status line is checked for:
            // X=1000.5 from the TRI_PARAMETERS line and 地面高=35.5 from GROUND_ZERO.
            File.WriteAllText(Path.Combine(dir, "left.sup"), "GROUND_ZERO m 1 35.5\nTRI_PARAMETERS\n1000.5 2000 3000 0.1 0.2 0.3\n");
            using (MainForm form = ShowForm())
            {
                Assert.True(form.OpenPhoto(WritePhoto(dir, "left.tif", 1, 77), 0));
                Assert.True(form.OpenPhoto(WritePhoto(dir, "right.tif", 1, 200), 1));
                GLControl gl = GLView(form);
                // Without stereo only photo 0 is drawn, so the pixel must carry the left photo's
                // blue of 77, not 200.
                Assert.False(gl.GraphicsMode.Stereo);

                // The centre (600, 500) is in the middle of the view; 70 right and 50 up of it is
                // image pixel (670, 450).
                AssertShows(670, 450, 77, ReadPixel(gl, gl.Width / 2 + 70, gl.Height / 2 + 50));

                string status = form.Controls.OfType<StatusStrip>().Single().Items[0].Text;
                // Items[0] is the left label; 1/1 is the original width 1200 over the width read,
                // 1200.
                Assert.StartsWith("左: left.tif 1200x1000 1/1 X=1000.5", status);
                Assert.EndsWith("地面高=35.5", status);
                // Closing raises FormClosed, which waits for both photos' background loads before
                // the form is disposed.
                form.Close();
            }
        }

        [Fact]
        public void LevelMenuReopensBothPhotosAndKeepsTheCentre()
        {
            string dir = TestImage.Dir();
            // The asserts below show that level 1/2 opens these _2 copies: width 600 against the
            // original 1200.
            WritePhoto(dir, "left.tif_2", 2, 77);
            WritePhoto(dir, "right.tif_2", 2, 200);
            using (MainForm form = ShowForm())
            {
                form.OpenPhoto(WritePhoto(dir, "left.tif", 1, 77), 0);
                form.OpenPhoto(WritePhoto(dir, "right.tif", 1, 200), 1);
                // OpenPhoto centred the left photo at (600, 500); this moves it in original
                // pixels, which the level change must keep.
                form.centerX[0] = 300;
                form.centerY[0] = 200;

                ToolStripMenuItem levels = (ToolStripMenuItem)form.MainMenuStrip.Items[1];
                levels.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "1/2").PerformClick();

                Assert.All(form.photos, p => Assert.Equal(600, p.Pixelsize_X));
                Assert.All(form.photos, p => Assert.Equal(1200, p.Pixelsize_X_x1));
                Assert.Equal(new[] { 300.0, 200.0 }, new[] { form.centerX[0], form.centerY[0] });
                GLControl gl = GLView(form);
                // At zoom 1 and scale 2, 10 screen pixels are 10 original pixels, and down on
                // screen is larger image y, so the spot is (310, 210): red 60, green 40.
                AssertShows(310, 210, 77, ReadPixel(gl, gl.Width / 2 + 10, gl.Height / 2 - 10));
                form.Close();
            }
        }

        [Fact]
        public void DragsMoveThePhotosAndTheWheelZooms()
        {
            using (MainForm form = ShowForm())
            {
                GLControl gl = GLView(form);

                Raise(gl, "OnMouseDown", MouseButtons.Left, 100, 100, 0);
                Raise(gl, "OnMouseMove", MouseButtons.Left, 130, 120, 0);
                // No photo is open, so the centres start at 0 and a left drag of (30, 20) at zoom
                // 1 subtracts it from both sides.
                Assert.Equal(new[] { -30.0, -20.0, -30.0, -20.0 }, new[] { form.centerX[0], form.centerY[0], form.centerX[1], form.centerY[1] });

                Raise(gl, "OnMouseDown", MouseButtons.Right, 100, 100, 0);
                // Only side 1 moves: centerX[1] goes from -30 to -30+10=-20.
                Raise(gl, "OnMouseMove", MouseButtons.Right, 90, 100, 0);
                Assert.Equal(new[] { -30.0, -20.0 }, new[] { form.centerX[0], form.centerX[1] });

                // A positive delta doubles zoom and any other halves it: 1 to 2, then 1, then 0.5.
                Raise(gl, "OnMouseWheel", MouseButtons.None, 100, 100, 120);
                Assert.Equal(2, form.zoom);
                Raise(gl, "OnMouseWheel", MouseButtons.None, 100, 100, -120);
                Raise(gl, "OnMouseWheel", MouseButtons.None, 100, 100, -120);
                Assert.Equal(0.5, form.zoom);

                // At half size, a drag of 10 screen pixels is 20 image pixels.
                Raise(gl, "OnMouseDown", MouseButtons.Left, 100, 100, 0);
                // The mouse down reset the last position to (100, 100), so centerX[0] goes from
                // -30 to -50.
                Raise(gl, "OnMouseMove", MouseButtons.Left, 110, 100, 0);
                Assert.Equal(-50.0, form.centerX[0]);
                form.Close();
            }
        }

        [Fact]
        public void FailedOpenKeepsThePhotoShownBefore()
        {
            string dir = TestImage.Dir();
            using (MainForm form = ShowForm())
            {
                string path = WritePhoto(dir, "left.tif", 1, 77);
                form.OpenPhoto(path, 0);
                PhotoClass shown = form.photos[0];

                // PhotoClass's message box is modal: a timer on this thread closes it.
                Timer closer = new Timer { Interval = 200 };
                closer.Tick += (s, e) =>
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList())
                    {
                        closer.Stop();
                        box.Close();
                    }
                };
                closer.Start();
                // missing.tif is never written, so OpenPhoto returns false and leaves photoPaths
                // and the centres as they were.
                Assert.False(form.OpenPhoto(Path.Combine(dir, "missing.tif"), 0));
                closer.Dispose();

                Assert.Same(shown, form.photos[0]);
                Assert.Equal(path, form.photoPaths[0]);
                GLControl gl = GLView(form);
                // The centre is still (600, 500), so 10 right and 10 up is (610, 490): red 120,
                // green 96.
                AssertShows(610, 490, 77, ReadPixel(gl, gl.Width / 2 + 10, gl.Height / 2 + 10));
                form.Close();
            }
        }
    }
}
