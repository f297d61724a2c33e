/*
 * Keeps a list of ShowInfo records holding a name and the date each was last shown. The list is
 * read from and written to JSON. UpdateFromCampaigns rebuilds it so it holds one entry per
 * campaign, in campaign order, reusing stored entries that match by name. Every method works on
 * the same shows field, which LoadFromJson and UpdateFromCampaigns replace rather than edit.
 */
using Devart.SytaTor.Ad.Model;
using Devart.Shell;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ShowScheduling
{
	internal sealed class ShowInfoStore : IDisposable
	{
		/// <summary>
		/// Dispose sets this to null.
		/// </summary>
		private List<ShowInfo> shows = new List<ShowInfo>();

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			if (this.shows != null)
			{
				this.shows.Clear();
				this.shows = null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<ShowInfo> GetShows()
		{
			// Returns the stored list itself, not a copy, so callers see later additions.
			return this.shows;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddShow(ShowInfo c)
		{
			this.shows.Add(c);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LoadFromJson(StreamReader c)
		{
			try
			{
				using (JsonTextReader jsonTextReader = new JsonTextReader(c))
				{
					this.shows = JsonSerializer.Create(null).Deserialize<List<ShowInfo>>(jsonTextReader);
					// A JSON null document deserializes to null; throwing sends it to the catch
					// below so the store ends up empty rather than null.
					if (this.shows == null)
					{
						throw new JsonReaderException();
					}
					this.RemoveUnnamed(this.shows);
				}
			}
			catch (JsonException e)
			{
				// Any JSON failure leaves an empty list instead of partial data; the error is
				// traced, not rethrown.
				this.shows = new List<ShowInfo>();
				ServiceManager.TraceException(this, e);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SaveToJson(StreamWriter c)
		{
			try
			{
				using (JsonTextWriter jsonTextWriter = new JsonTextWriter(c))
				{
					JsonSerializer.Create(null).Serialize(jsonTextWriter, this.shows);
				}
			}
			catch (JsonReaderException)
			{
				this.shows = null;
				throw;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void UpdateFromCampaigns(IEnumerable<Campaign> c)
		{
			List<ShowInfo> list = new List<ShowInfo>();
			using (IEnumerator<Campaign> enumerator = c.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Campaign campaign = enumerator.Current;
					// Matches by exact, case-sensitive name; the first matching stored entry is
					// kept with its saved LastShowed.
					ShowInfo showInfo = this.shows.FirstOrDefault((ShowInfo si) => si.Name == campaign.Name);
					if (showInfo != null)
					{
						list.Add(showInfo);
					}
					else
					{
						ShowInfo newShowInfo = new ShowInfo();
						newShowInfo.Name = campaign.Name;
						// A new campaign starts at the earliest possible date.
						newShowInfo.LastShowed = DateTime.MinValue.Date;
						list.Add(newShowInfo);
					}
				}
			}
			// Stored entries whose names match no campaign are dropped here.
			this.shows = list;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemoveUnnamed(List<ShowInfo> c)
		{
			// Runs after loading, so every kept entry has a name for UpdateFromCampaigns to match.
			c.RemoveAll((ShowInfo si) => string.IsNullOrEmpty(si.Name));
		}
	}
}
