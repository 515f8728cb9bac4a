namespace MideDex.FavoriteDocuments
{
    /// <summary>
    /// Caret position in a document; lineHash is the StringHash of the line's text, used to find
    /// the line again after the document changed. Serialized as XML inside Favorite.
    /// </summary>
    public class Position
    {
        public uint line;

        public uint column;

        public int lineHash;
    }
}
