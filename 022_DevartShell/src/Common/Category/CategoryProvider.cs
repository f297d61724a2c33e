using System;
using System.Collections.Generic;

namespace Devart.Shell.Common.Category {
	/// <summary>
	/// Defines basic implementation of a category provider.
	/// </summary>
	public class CategoryProvider: ICategoryProvider {
		
		#region Events

		public event EventHandler<EventArgs<ICategory>> CategoryAdded;
		public event EventHandler<EventArgs<ICategory>> CategoryRemoved;
		public event EventHandler<EventArgs<ICategory>> CategoryChanged;
		#endregion

		/// <summary>
		/// Holds the live instances; GetCategories hands out clones, so callers only change
		/// categories through Add, Remove, Update or Reset.
		/// </summary>
		private IList<ICategory> list = new List<ICategory>();

		#region Constructors

		public CategoryProvider() {
			// Fills the list from CreateDefaultCategories. This is a virtual call made from the
			// constructor, so an override runs before the derived constructor body.
			this.Reset();
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets the number of elements in the collection.
		/// </summary>
		public int Count {
			get { return Categories.Count; }
		}

		/// <summary>
		/// Gets the list of categories.
		/// </summary>
		protected IList<ICategory> Categories {
			get { return list; }
		}
		#endregion

		#region Methods

		/// <summary>
		/// Gets an enumerable collection of clones of all categories included in the collection.
		/// </summary>
		public IEnumerable<ICategory> GetCategories() {
			var result = new List<ICategory>(list.Count);
			foreach (ICategory well in list) {
				result.Add((ICategory)well.Clone());
			}

			return result;
		}

		/// <summary>
		/// Gets the category with the specified identifier.
		/// </summary>
		/// <returns>The category with specified identifier.</returns>
		public ICategory GetCategory(Guid categoryId) {
			return GetCategory(list, categoryId);
		}

		/// <summary>
		/// Adds the new category to view.
		/// </summary>
		/// <param name="category"> The category that should be added into a collection.</param>
		public void Add(ICategory category) {
			// Ids must be unique. A duplicate throws before anything is added, and no event is
			// raised.
			if (this.GetCategory(category.Id) != null) {
				throw new ArgumentException(string.Format("Category with id '{0}' allready exists.", category.Id));
			}

			list.Add(category);

			if (this.CategoryAdded != null) {
				this.CategoryAdded(this, new EventArgs<ICategory>(category));
			}
		}
		
		/// <summary>
		/// Removes the specified category from a collection.
		/// </summary>
		/// <param name="category">The category that should be removed from a collection.</param>
		/// <returns><b>True</b> if the category is successfylly removed; otherwise, <b>false</b>.</returns>
		public bool Remove(ICategory category) {
			// Remove matches by the list's equality rule rather than by Id. If nothing matches, it
			// returns false and no event is raised.
			if (list.Remove(category)) {
				if (this.CategoryRemoved != null) {
					this.CategoryRemoved(this, new EventArgs<ICategory>(category));
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Updates the category with the specified identifier.
		/// </summary>
		public bool Update(Guid categoryId, ICategory newCategory) {
			// Casts to Category, so it throws InvalidCastException if the stored item is another
			// ICategory type. Only Name, Shape and Color are copied; the Id stays the same.
			Category category = (Category)GetCategory(categoryId);

			// Equal values count as no change, so there is no event and the method returns false.
			if (category != null && !category.Equals(newCategory)) {
				category.Name = newCategory.Name;
				category.Shape = newCategory.Shape;
				category.Color = newCategory.Color;

				if (this.CategoryChanged != null) {
					this.CategoryChanged(this, new EventArgs<ICategory>(category));
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Resets a collection.
		/// </summary>
		public void Reset() {
			IList<ICategory> defaults = CreateDefaultCategories();

			// Brings the list back to the defaults in place, so existing instances keep their
			// identity. Matching ids are updated, unmatched items are removed, and any defaults
			// left over are added. For example, list {A,B} with defaults {B',C} updates B, removes
			// A, then adds C.
			for (int i = 0; i < list.Count; i++) {
				ICategory category = list[i];

				ICategory category2 = GetCategory(defaults, category.Id);

				if (category2 != null) {
					this.Update(category.Id, category2);
					defaults.Remove(category2);
				} else {
					this.Remove(category);
					// Remove shifts later items down by one, so the index steps back to avoid
					// skipping the next item.
					i--;
				}
			}

			// Only defaults with no match in the list are left at this point, so Add cannot hit a
			// duplicate id.
			foreach (ICategory category in defaults) {
				this.Add(category);
			}
		}

		/// <summary>
		/// Creates the default categories for a categories provider.
		/// </summary>
		/// <returns>A list of default categories.</returns>
		protected virtual IList<ICategory> CreateDefaultCategories() {
			// The base provider has no defaults, so Reset empties the list.
			return new List<ICategory>();
		}

		/// <summary>
		/// Linear search by Id; returns null when the id is not found.
		/// </summary>
		private ICategory GetCategory(IList<ICategory> list, Guid categoryId) {
			foreach (ICategory item in list) {
				if (item.Id == categoryId) {
					return item;
				}
			}

			return null;
		}
		#endregion
	}
}
