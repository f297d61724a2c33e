/*
 * Splits two collections of identifiable items into items to add, remove and update, matching them
 * by Id, and treats null collections as empty. Example: old ids 1 and 2 with new ids 2 and 3 give
 * ToAdd 3, ToRemove 1 and ToUpdate 2. The added and updated items come from the new collection and
 * the removed item from the old one. All three results are arrays, and items that repeat an Id
 * appear once.
 */
using System.Collections.Generic;
using System.Linq;

namespace Devart.Shell.DocumentHistory.ViewModel
{
	internal static class UpdateInfo
	{
		public static UpdateInfo<T> GetInfo<T>(IEnumerable<T> oldModels, IEnumerable<T> newModels)
			where T : IIdentifiable
		{
			oldModels = oldModels ?? Enumerable.Empty<T>();
			newModels = newModels ?? Enumerable.Empty<T>();
			IdentifiableComparer<T> comparer = new IdentifiableComparer<T>();
			return new UpdateInfo<T>(
				newModels.Except(oldModels, comparer).ToArray(),
				oldModels.Except(newModels, comparer).ToArray(),
				newModels.Intersect(oldModels, comparer).ToArray()
			);
		}

		/// <summary>
		/// Equality and hashing both use Id, so two instances with the same Id count as the same
		/// item.
		/// </summary>
		class IdentifiableComparer<T> : IEqualityComparer<T> where T : IIdentifiable
		{
			public bool Equals(T x, T y)
			{
				return x.Id.Equals(y.Id);
			}

			public int GetHashCode(T obj)
			{
				return obj.Id.GetHashCode();
			}
		}
	}

	internal class UpdateInfo<T> where T : IIdentifiable
	{
		public UpdateInfo(IEnumerable<T> toAdd, IEnumerable<T> toRemove, IEnumerable<T> toUpdate)
		{
			ToUpdate = toUpdate;
			ToRemove = toRemove;
			ToAdd = toAdd;
		}

		public IEnumerable<T> ToUpdate { get; private set; }

		public IEnumerable<T> ToRemove { get; private set; }

		public IEnumerable<T> ToAdd { get; private set; }
	}
}
