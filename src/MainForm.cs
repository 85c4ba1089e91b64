using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using OpenTK.Graphics.OpenGL;

namespace EasyStereoscopicView
{
    /// <summary>
    /// Main window. Shows the left photo to the left eye and the right photo to the right eye
    /// through the stereo back buffers of the GL control. Index 0 of each array is the left
    /// photo and index 1 the right photo. Centres are kept in original-resolution pixels, so a
    /// change of reading level keeps the same place in view.
    /// </summary>
    public partial class MainForm : Form
    {
        internal PhotoClass[] photos = new PhotoClass[2];
        internal string[] photoPaths = new string[2];
        internal double[] centerX = new double[2];
        internal double[] centerY = new double[2];

        //読み込み解像度レベル 1:original 2:resolution * 1/2 4:resolution * 1/4
        internal int readLevel = 1;

        //画面ピクセル / オリジナルピクセル
        internal double zoom = 1;

        private int lastMouseX;
        private int lastMouseY;

        private int textureId;

        public MainForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opens the photo at path for side 0 (left) or 1 (right) at the current reading level
        /// and puts its centre in view. On failure PhotoClass has already shown its message, and
        /// the photo shown before stays.
        /// </summary>
        internal bool OpenPhoto(string path, int side)
        {
            if (!ReplacePhoto(path, side))
            {
                return false;
            }

            photoPaths[side] = path;
            centerX[side] = photos[side].Pixelsize_X_x1 / 2;
            centerY[side] = photos[side].Pixelsize_Y_x1 / 2;

            ShowStatus();
            glControl1.Invalidate();
            return true;
        }

        /// <summary>
        /// Opens path at the current reading level and, when that works, releases the photo on
        /// that side and puts the new one in its place.
        /// </summary>
        private bool ReplacePhoto(string path, int side)
        {
            PhotoClass photo = new PhotoClass(path, readLevel, this);
            if (photo.Pixelsize_X == 0)
            {
                return false;
            }

            ReleasePhoto(photos[side]);
            photos[side] = photo;
            return true;
        }

        /// <summary>
        /// Waits for the background batch, which may still read from the dataset, then closes it.
        /// </summary>
        private void ReleasePhoto(PhotoClass photo)
        {
            if (photo == null)
            {
                return;
            }
            while (photo.LoadNotFinish)
            {
                Thread.Sleep(10);
            }
            photo.Crear();
        }

        private void ShowStatus()
        {
            leftStatusLabel.Text = "左: " + PhotoStatus(0);
            rightStatusLabel.Text = "右: " + PhotoStatus(1);
        }

        private string PhotoStatus(int side)
        {
            PhotoClass photo = photos[side];
            if (photo == null)
            {
                return "なし";
            }

            string text = string.Format("{0} {1}x{2} 1/{3}", Path.GetFileName(photoPaths[side]),
                photo.Pixelsize_X, photo.Pixelsize_Y, photo.Pixelsize_X_x1 / photo.Pixelsize_X);

            EoInfo eo = photo.EO_Info;
            if (eo != null)
            {
                text += string.Format(" X={0} Y={1} Z={2} ω={3} φ={4} κ={5} 地面高={6}",
                    eo.pic_eo_X, eo.pic_eo_Y, eo.pic_eo_Z, eo.pic_eo_Omega, eo.pic_eo_Phi, eo.pic_eo_Kappa, eo.ground0_Z);
            }
            return text;
        }

        /// <summary>
        /// Called from PhotoClass's worker thread after each tile it reads.
        /// </summary>
        public void ViewRedraw()
        {
            if (glControl1.IsHandleCreated)
            {
                glControl1.BeginInvoke(new MethodInvoker(glControl1.Invalidate));
            }
        }

        private void openLeftToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenWithDialog(0);
        }

        private void openRightToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenWithDialog(1);
        }

        private void OpenWithDialog(int side)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = side == 0 ? "左写真を開く" : "右写真を開く";
                dialog.Filter = "画像ファイル|*.tif;*.tiff;*.jpg;*.jpeg;*.png;*.bmp|すべてのファイル|*.*";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    OpenPhoto(dialog.FileName, side);
                }
            }
        }

        /// <summary>
        /// Reopens both photos from their original paths at the chosen scale. A photo whose
        /// reduced copy cannot be opened stays at its old scale.
        /// </summary>
        private void levelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            readLevel = (int)item.Tag;
            foreach (ToolStripMenuItem levelItem in levelToolStripMenuItem.DropDownItems)
            {
                levelItem.Checked = levelItem == item;
            }

            for (int side = 0; side < 2; side++)
            {
                if (photos[side] != null)
                {
                    ReplacePhoto(photoPaths[side], side);
                }
            }

            ShowStatus();
            glControl1.Invalidate();
        }

        private void glControl1_Load(object sender, EventArgs e)
        {
            glControl1.MakeCurrent();
            GL.ClearColor(0, 0, 0, 1);
            GL.Enable(EnableCap.Texture2D);
            textureId = GL.GenTexture();
            GL.BindTexture(TextureTarget.Texture2D, textureId);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Linear);
        }

        private void glControl1_Resize(object sender, EventArgs e)
        {
            glControl1.Invalidate();
        }

        /// <summary>
        /// Draws the left photo into the left back buffer and the right photo into the right one.
        /// A context without stereo has no right buffer, so only the left photo is shown.
        /// </summary>
        private void glControl1_Paint(object sender, PaintEventArgs e)
        {
            glControl1.MakeCurrent();
            GL.Viewport(0, 0, glControl1.Width, glControl1.Height);

            if (glControl1.GraphicsMode.Stereo)
            {
                GL.DrawBuffer(DrawBufferMode.BackLeft);
                DrawPhoto(0);
                GL.DrawBuffer(DrawBufferMode.BackRight);
                DrawPhoto(1);
            }
            else
            {
                GL.DrawBuffer(DrawBufferMode.Back);
                DrawPhoto(0);
            }

            glControl1.SwapBuffers();
        }

        private void DrawPhoto(int side)
        {
            GL.Clear(ClearBufferMask.ColorBufferBit);

            PhotoClass photo = photos[side];
            if (photo == null)
            {
                return;
            }

            // View and centre in the pixels of the file that is open at this level.
            double scale = (double)photo.Pixelsize_X_x1 / photo.Pixelsize_X;
            double viewWidth = glControl1.Width / zoom / scale;
            double viewHeight = glControl1.Height / zoom / scale;
            double x = centerX[side] / scale;
            double y = centerY[side] / scale;

            photo.SetTextureImg((int)viewWidth, (int)viewHeight, (int)x, (int)y, true);

            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadIdentity();
            GL.Ortho(x - viewWidth / 2, x + viewWidth / 2, y + viewHeight / 2, y - viewHeight / 2, -1, 1);
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadIdentity();

            GL.BindTexture(TextureTarget.Texture2D, textureId);

            // The worker adds tiles while this loop runs, so the list is walked by index and each
            // tile is taken under the lock that the worker adds it under.
            for (int i = 0; i < photo.TileList.Count; i++)
            {
                TextureTile tile;
                lock (photo.TileList)
                {
                    tile = photo.TileList[i];
                }
                double left = tile.col * tile.tilesize;
                double right = left + tile.width;
                double top = tile.row * tile.tilesize;
                double bottom = top + tile.height;

                GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgb, photo.ResizeW, photo.ResizeH, 0,
                    PixelFormat.Rgba, PixelType.UnsignedByte, tile.pixelData);

                GL.Begin(PrimitiveType.Quads);
                GL.TexCoord2(tile.framePos_Left, tile.framePos_Upper);
                GL.Vertex2(left, top);
                GL.TexCoord2(tile.framePos_Right, tile.framePos_Upper);
                GL.Vertex2(right, top);
                GL.TexCoord2(tile.framePos_Right, tile.framePos_Lower);
                GL.Vertex2(right, bottom);
                GL.TexCoord2(tile.framePos_Left, tile.framePos_Lower);
                GL.Vertex2(left, bottom);
                GL.End();
            }
        }

        private void glControl1_MouseDown(object sender, MouseEventArgs e)
        {
            glControl1.Focus();
            lastMouseX = e.X;
            lastMouseY = e.Y;
        }

        /// <summary>
        /// A left drag moves both photos, a right drag moves the right photo alone so that the
        /// pair can be fused.
        /// </summary>
        private void glControl1_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left && e.Button != MouseButtons.Right)
            {
                return;
            }

            double dx = (e.X - lastMouseX) / zoom;
            double dy = (e.Y - lastMouseY) / zoom;
            lastMouseX = e.X;
            lastMouseY = e.Y;

            for (int side = e.Button == MouseButtons.Left ? 0 : 1; side < 2; side++)
            {
                centerX[side] -= dx;
                centerY[side] -= dy;
            }
            glControl1.Invalidate();
        }

        private void glControl1_MouseWheel(object sender, MouseEventArgs e)
        {
            if (e.Delta > 0)
            {
                zoom = zoom * 2;
            }
            else
            {
                zoom = zoom / 2;
            }
            glControl1.Invalidate();
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            ReleasePhoto(photos[0]);
            ReleasePhoto(photos[1]);
        }
    }
}
