/*
 * Plain data for one texture tile: its row, column, position, tile size, width and height, four
 * frame-edge coordinates, and pixel data as ints.
 */
namespace EasyStereoscopicView
{
    internal class TextureTile
    {
        public int row;
        public int col;
        public int position;
        public int tilesize;
        public int width;
        public int height;

        //frame position
        public double framePos_Upper;
        public double framePos_Lower;
        public double framePos_Left;
        public double framePos_Right;

        public int[] pixelData;
    }
}
