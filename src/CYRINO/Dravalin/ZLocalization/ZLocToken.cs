namespace CYRINO.Dravalin.ZLocalization
{
    // Token made by ZLoc.TK (text looked up, plural form by count) or ZLoc.TN (a literal name).
    public class ZLocToken : ILocalizerToken
    {
        public const int NoCount = int.MinValue;

        private readonly string package;
        private readonly string key;
        private readonly string literal;
        public readonly string Gender;
        public readonly int Count;

        public ZLocToken(string package, string key, string gender, int count)
        {
            this.package = package;
            this.key = key;
            Gender = gender ?? string.Empty;
            Count = count;
        }

        public ZLocToken(string literal, string gender)
        {
            this.literal = literal ?? string.Empty;
            Gender = gender ?? string.Empty;
            Count = NoCount;
        }

        // Looked up on each use, so a token made before a language change still reads right.
        public string Text
        {
            get
            {
                if (literal != null)
                {
                    return literal;
                }
                string text = ZLocManager.Lookup(package, key, Count);
                return Count == NoCount ? text : text.Replace("{count}", Count.ToString());
            }
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
