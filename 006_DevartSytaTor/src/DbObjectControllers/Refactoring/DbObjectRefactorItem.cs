/*
 * Holds the data for one rename location: where the text sits, its original text, replacement text
 * in validated and unvalidated forms, the objects involved in the rename, and a dependent object
 * with its text.
 */
using Devart.Shell;

namespace Devart.SytaTor.DbObjectControllers.Refactoring
{
    public class DbObjectRefactorItem : IDbObjectRefactorItem, IRefactorItem
    {
        #region IDbObjectRefactorItem Members

        public ITextMarker TextMarker { get; set; }
        public ITextAddress Address { get; set; }
        public string OriginalText { get; set; }
        public bool PerformRenaming { get; set; }

        public string MatchTextLine { get; set; }
        public string RenameWithText { get; set; }

        public string RenameWithNotValidatedText { get; set; }

        public IDbObject RenamingOriginalObject { get; set; }
        public IDbObject RenamingLocalObject { get; set; }
        public IDbObject DependentObject { get; set; }

        public string DependentObjectText { get; set; }

        #endregion

        #region Constructors
        
        /// <summary>
        /// PerformRenaming starts true; every other property keeps its default of null.
        /// </summary>
        public  DbObjectRefactorItem()
        {
            this.PerformRenaming = true;
        }

        #endregion

    }
}
