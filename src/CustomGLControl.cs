/*
 * OpenTK GL control that requests 32-bit color, 16-bit depth, two buffers and stereo rendering.
 */
using OpenTK;
using OpenTK.Graphics;

namespace EasyStereoscopicView
{
    internal class CustomGLControl:GLControl
    {
        public CustomGLControl()
            : base(new GraphicsMode(32, 16, 0, 0, ColorFormat.Empty, 2, true))
        {
        }
    }
}
