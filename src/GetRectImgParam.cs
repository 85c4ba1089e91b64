namespace EasyStereoscopicView
{
    /// <summary>
    /// One tile for the background worker to read: its grid row and column, its size and its
    /// position code.
    /// </summary>
    internal struct GetRectImgParam
    {
        public int row;
        public int col;
        public int size;
        public int pos;
    }
}
