/*
 * Checks shell controls one at a time: the category list's refresh, the checkable edit's toggle, a
 * saved grid column layout applied twice, and the display text of the date-time-offset editor.
 */
using System;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using Devart.Shell.Controls;
using Xunit;

namespace Devart.Shell.Tests
{
  public class ShellControlsTests
  {
    [Fact]
    public void CategoryListWithCategoriesHiddenShowsEveryGroupOnRefresh()
    {
      // As the export's file format page does: groups added with the categories hidden, then the items refreshed.
      using (new ProgramShell())
      using (var list = new CategoryListView())
      {
        var group = new GroupInfo { Name = "Text", DisplayName = "Text" };
        group.Items.Add(new ItemInfo { Name = "csv", DisplayName = "CSV" });
        list.AddCategory(group.DisplayName, group);
        list.RefreshItems();
        // SelectItem finds the item by its display text, "CSV", and SelectedItem then gives back
        // its Name.
        Assert.True(list.SelectItem("CSV"));
        Assert.Equal("csv", list.SelectedItem.Name);
      }
    }

    [Fact]
    public void CheckableEditWithNoValueTogglesToChecked()
    {
      using (var edit = new ICheckableEdit())
      {
        edit.Toggle();
        Assert.True(edit.Checked);
      }
    }

    [Fact]
    public void SavedColumnLayoutKeepsTheColumnFilterWhenAppliedAgain()
    {
      var column = new GridColumn { FieldName = "Name" };
      column.FilterInfo = new ColumnFilterInfo("[Name] = 'a'");
      var saved = new ColumnInfo(column);
      Assert.True(saved.Update(column));
      // Applied a second time, Update must still succeed and leave the column's filter as it was
      // set.
      Assert.True(saved.Update(column));
      Assert.Equal("[Name] = 'a'", column.FilterInfo.DisplayText);
    }

    [Fact]
    public void DateTimeOffsetIsShownInItsOwnClockTimeBesideItsOffset()
    {
      // An offset other than the local one.
      TimeSpan offset = TimeZoneInfo.Local.BaseUtcOffset < TimeSpan.Zero ? TimeSpan.FromHours(5) : TimeSpan.FromHours(-5);
      var value = new DateTimeOffset(2024, 5, 1, 10, 30, 0, offset);
      var item = new RepositoryItemDateTimeOffsetEdit();
      string text = item.GetDisplayText(new FormatInfo { FormatString = "yyyy-MM-dd HH:mm" }, value);
      // The clock time stays 10:30 as given rather than being turned into local time, and %K adds
      // the offset, such as +05:00 or -05:00.
      Assert.Equal("2024-05-01 10:30 " + value.ToString("%K"), text);
    }
  }
}
