namespace Gameplay
{
    /// <summary>
    /// A menu cursor: the selected link or page (cev) and the column or line (cew).
    /// </summary>
    public class ContentCursor
    {
        public int cev;
        public int cew;

        public ContentCursor(int page, int column)
        {
            this.cev = page;
            this.cew = column;
        }
    }
}
