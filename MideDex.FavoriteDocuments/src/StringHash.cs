namespace MideDex.FavoriteDocuments
{
    /// <summary>
    /// 32-bit FNV-1a over the UTF-16 code units. Unlike string.GetHashCode the result is the same
    /// in every run, so it can be saved to disk.
    /// </summary>
    internal static class StringHash
    {
        public static int Hash(string s)
        {
            uint hash = 2166136261;
            foreach (char c in s)
            {
                hash = unchecked((hash ^ c) * 16777619);
            }
            return unchecked((int)hash);
        }
    }
}
