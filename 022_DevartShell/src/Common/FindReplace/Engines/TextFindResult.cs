/*
 * Holds the index and length of one match, with a negative index standing for no match.
 */
namespace Devart.Shell.Common.FindReplace.Engines
{
    public class TextFindResult
    {
        private int _index;
        private int _length;

        public static TextFindResult Empty
        {
            get { return _empty; }
        }

        /// <summary>
        /// One shared no-match instance, with index -1 and length 0.
        /// </summary>
        private static readonly TextFindResult _empty = new TextFindResult(-1, 0);

        public TextFindResult(int index, int length)
        {
            this.Index = index;
            this.Length = length;
        }

        public int Index
        {
            get { return _index; }
            private set { _index = value; }
        }

        public int Length
        {
            get { return _length; }
            private set { _length = value; }
        }

        /// <summary>
        /// Only the index decides emptiness; a zero-length result at index 0 is not empty.
        /// </summary>
        public bool IsEmpty
        {
            get { return this.Index < 0; }
        }
    }
}
