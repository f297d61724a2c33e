/*
 * Tests the show store: saved to JSON and loaded back, it keeps only named entries with their show
 * times; JSON that doesn't parse loads as no entries; updating from campaigns rebuilds the list in
 * the campaigns' order.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Devart.SytaTor.Ad.Model;
using ShowScheduling;
using Xunit;

public class ShowInfoStoreTests
{
	/// <summary>
	/// Reads the JSON text through a UTF-8 stream into a new store.
	/// </summary>
	static ShowInfoStore Load(string json)
	{
		var store = new ShowInfoStore();
		store.LoadFromJson(new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(json))));
		return store;
	}

	[Fact]
	public void SavesAndLoadsDroppingUnnamedEntries()
	{
		var shown = new DateTime(2024, 5, 6, 7, 8, 9);
		var store = new ShowInfoStore();
		store.AddShow(new ShowInfo { Name = "A", LastShowed = shown });
		// The null and empty names are added, but they are absent after the round trip, so a
		// single entry is expected.
		store.AddShow(new ShowInfo { Name = null, LastShowed = shown });
		store.AddShow(new ShowInfo { Name = "", LastShowed = shown });
		var file = new MemoryStream();
		store.SaveToJson(new StreamWriter(file));

		ShowInfo loaded = Assert.Single(Load(Encoding.UTF8.GetString(file.ToArray())).GetShows());
		Assert.Equal("A", loaded.Name);
		Assert.Equal(shown, loaded.LastShowed);
	}

	[Theory]
	[InlineData("[{\"Name\":\"A\",")]
	[InlineData("not json")]
	[InlineData("null")]
	public void MalformedJsonLoadsAsEmptyList(string json)
	{
		Assert.Empty(Load(json).GetShows());
	}

	[Fact]
	public void UpdateFromCampaignsKeepsKnownAddsNewDropsGone()
	{
		var shown = new DateTime(2024, 5, 6);
		var store = new ShowInfoStore();
		store.AddShow(new ShowInfo { Name = "Kept", LastShowed = shown });
		store.AddShow(new ShowInfo { Name = "Gone", LastShowed = shown });

		// Expected: entries follow the campaigns' order, "Gone" is dropped, "Kept" keeps its time
		// and "New" starts at DateTime.MinValue.
		store.UpdateFromCampaigns(new[] { new Campaign { Name = "New" }, new Campaign { Name = "Kept" } });

		Assert.Equal(new[] { "New", "Kept" }, store.GetShows().Select(s => s.Name));
		Assert.Equal(new[] { DateTime.MinValue, shown }, store.GetShows().Select(s => s.LastShowed));
	}
}
