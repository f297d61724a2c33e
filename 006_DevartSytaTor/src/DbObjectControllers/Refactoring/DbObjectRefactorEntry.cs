/*
 * Groups one refactoring target with related items: a main item plus lists of siblings and
 * dependencies, all fixed at construction and stored as passed without copying or null checks.
 */
using System.Collections.Generic;

namespace Devart.SytaTor.DbObjectControllers.Refactoring
{
    public class DbObjectRefactorEntry : IDbObjectRefactorEntry
    {
        #region IDbObjectRefactorEntry Members

        public IDbObjectRefactorItem MainItem { get; private set; }
        public IList<IDbObjectRefactorItem> Siblings { get; private set; }
        public IList<IDbObjectRefactorItem> Dependencies { get; private set; }
        /// <summary>
        /// The only member that can change after construction; it supplies the main object's
        /// script.
        /// </summary>
        public GetScriptAction MainObjectScriptGetter { get; set; }

        #endregion

        #region Constructors

        public DbObjectRefactorEntry(IDbObjectRefactorItem mainItem, IList<IDbObjectRefactorItem> siblings, IList<IDbObjectRefactorItem> dependencies)
        {
            this.MainItem = mainItem;
            this.Siblings = siblings;
            this.Dependencies = dependencies;
        }

        #endregion
    }
}
