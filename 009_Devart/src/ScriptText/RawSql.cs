/*
 * Carries SQL text that is already in final form, so the template group renders it through
 * SqlTextRenderer instead of as a plain string.
 */
namespace ScriptText
{
    using System.Runtime.CompilerServices;
    using Antlr4.StringTemplate;

    internal class RawSql
    {
        private string name;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RawSql(string text)
        {
            this.Name = text;
        }

        /// <summary>
        /// The setter is private and is called only by the constructor, so the text cannot change
        /// after construction.
        /// </summary>
        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.name;
            }
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.name = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static implicit operator string(RawSql sql)
        {
            // Converting a null RawSql to string throws NullReferenceException, because Name is
            // read directly.
            return sql.Name;
        }
    }
}
