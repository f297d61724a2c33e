/*
 * Search and highlight helpers for DevExpress grids. ApplyGridFilter sets a grid's find text and
 * reports the visible and total row counts back through ApplyFilterEventArgs. DrawColorEntrances
 * paints text with the first filter match highlighted in MatchColor and returns whether it painted
 * anything. CreateFilterString joins escaped LIKE conditions for the visible columns. The image
 * combo box repository item copies its FilterString into each group row painter it creates, and
 * that painter highlights both parts of the group text.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

using Devart.Shell.Common.Utils;

using DevExpress.Data;
using DevExpress.Data.Filtering;

using DevExpress.Utils.Drawing;
using DevExpress.Utils.Paint;

using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

using DevExpress.XtraEditors;

using DevExpress.XtraEditors.Drawing;

using StringAlignment = System.Drawing.StringAlignment;

namespace Devart.Shell.Controls
{
  /// <summary>
  /// Carries the filter text in Value. ApplyGridFilter fills in the counts so the handler can show
  /// how many rows matched out of how many.
  /// </summary>
  public sealed class ApplyFilterEventArgs: EventArgs<string>
  {
    public ApplyFilterEventArgs(string filterValue): base(filterValue)
    {
    }
     
    public int TotalCount
    {
      get { return totalCount; }
      set { totalCount = value; } 
    }

    public int FilteredCount
    {
      get { return filteredCommandsCount; }
      set { filteredCommandsCount = value; }
    }

    private int totalCount;
    private int filteredCommandsCount;
  }

  public static class FilterControlUtils
  {
    public static void ApplyGridFilter(GridView gridView, ApplyFilterEventArgs e, bool navigateToFirstRow = false)
    {
      gridView.FindFilterText = e.Value;
      // The counts are read after FindFilterText is set, so they reflect the new filter.
      e.FilteredCount = gridView.DataControllerCore.VisibleListSourceRowCount;
      e.TotalCount = gridView.DataControllerCore.ListSourceRowCount;
      if (navigateToFirstRow)
      {
        NavigateToFirstRow(gridView);
      }
    }

    public static void NavigateToFirstRow(GridView view)
    {
      // Wrapping the changes in BeginSelection and EndSelection delivers them as one batch. The
      // finally block makes sure EndSelection runs even if a step throws.
      view.BeginSelection();
      try
      {
        // Groups are expanded first so the rows inside them are visible before a visible row
        // handle is looked up.
        view.ExpandAllGroups();
        view.ClearSelection();
        view.FocusedRowHandle = view.GetVisibleRowHandle(1);
        view.SelectRow(view.FocusedRowHandle);
        view.TopRowIndex = 0;
      }
      finally
      {
        view.EndSelection();
      }
    }

    public static Color MatchColor = Color.FromArgb(255, 201, 14);
    public static Color MatchBorderColor = Color.FromArgb(255, 201, 14);

    /// <summary>
    /// Characters that EscapeSearchFilter wraps in brackets so that LIKE treats them as literal
    /// characters.
    /// </summary>
    private static readonly List<char> sqlSpecialChars = new List<char>() { '%', '[' };

    public static bool DrawColorEntrances(string text, string filter, CustomDrawEventArgs e, Rectangle bounds, bool selected, StringFormat format, bool ignoreCase = true, bool wholeWords = false, bool useWildCards = true)
    {
      // Forwards to the full overload with an offset of 1.
      return DrawColorEntrances(text, filter, e, bounds, selected, format, 1, ignoreCase, wholeWords, useWildCards);
    }
    
    public static bool DrawColorEntrances(string text, string filter, CustomDrawEventArgs e, Rectangle bounds, bool selected, StringFormat format, int offset, bool ignoreCase = true, bool wholeWords = false, bool useWildCards = true)
    {
      // Returns false without drawing, so when either string is empty the caller must paint the
      // text itself.
      if (String.IsNullOrEmpty(filter) || String.IsNullOrEmpty(text))
        return false;

      if (format == null)
        format = e.Appearance.GetStringFormat();

      char[] ch = { '_' };

      // A filter made only of underscores is replaced by a prefix of the text of the same length.
      // For example, "___" against "abcdef" becomes "abc", so those leading characters are
      // highlighted.
      if (filter.Except(ch).Count() == 0)
        filter = text.Substring(0, Math.Min(text.Length, filter.Length));

      string pattern;
      try
      {
        pattern = MiscUtils.GetRegexpPattern(filter, useWildCards, wholeWords, false);
      }
      catch (ArgumentException)
      {
        // If the pattern cannot be built, nothing is drawn and false is returned.
        return false;
      }

      // Each underscore in the pattern becomes the regex "." so it matches any single character,
      // as in SQL LIKE.
      pattern = Regex.Replace(pattern, @"(_)", ".");

      RegexOptions options = ignoreCase ? RegexOptions.CultureInvariant | RegexOptions.IgnoreCase : RegexOptions.CultureInvariant;
      MatchCollection matches = Regex.Matches(text, pattern, options);
      bool result = matches.Count > 0;
      if (result)
      {
        // The highlight starts at the index of the first match only. Later matches are not
        // coloured.
        e.Cache.Paint.DrawMultiColorString(e.Cache, bounds, text, filter, 
          e.Appearance, e.Appearance.ForeColor, MatchColor, false, matches[0].Index);
        return result;
      }

      // With no match, the text is drawn plainly but false is still returned.
      e.Appearance.DrawString(e.Cache, text, bounds, format); 
      return result;
    }

    public static string CreateFilterString(string filterText, ColumnView columnView)
    {
      // An empty filter text yields an empty criteria string. So does a view with no eligible
      // columns.
      if (string.IsNullOrEmpty(filterText))
        return string.Empty;

      StringBuilder result = new StringBuilder();
      const string OR = " Or ";

      foreach (GridColumn col in columnView.Columns)
      {
        // Hidden columns, columns without a field name, and bool or bool? columns are left out of
        // the search.
        if (!col.Visible || string.IsNullOrEmpty(col.FieldName) || (col.ColumnType == typeof(bool)) || (col.ColumnType == typeof(bool?)))
          continue;
              
        if (result.Length > 0)
          result.Append(OR);
        
        // For example, the filter text "a%b" becomes the pattern "%a[%]b%" for each column. The
        // conditions are joined with " Or ", so a row matches if any column contains the text.
        BinaryOperator filter = new BinaryOperator(col.FieldName, "%" + EscapeSearchFilter(filterText) + "%", BinaryOperatorType.Like);
        result.Append(filter.ToString());
      }

      return result.ToString();
    }

    public static string EscapeSearchFilter(string searchFilter)
    {
      // If the text has no special characters, the same string is returned without building a new
      // one.
      if (searchFilter.IndexOfAny(sqlSpecialChars.ToArray()) < 0)
        return searchFilter;
      
      StringBuilder result = new StringBuilder();

      StringReader input = new StringReader(searchFilter);
      while (true)
      {
        int inputChar = input.Read();
        if (inputChar == (-1))
          break;
            
        char outputChar = (char) inputChar;
        if (sqlSpecialChars.Contains(outputChar))
        {
          // Each special character is wrapped in brackets, so "50%" becomes "50[%]".
          result.Append('[');
          result.Append(outputChar);
          result.Append(']');
        }
        else
        {
          result.Append(outputChar);
        }
      }

      return result.ToString();
    }
  }

  public class RepositoryItemFilteredImageComboBox : RepositoryItemImageComboBox
  {
    public RepositoryItemFilteredImageComboBox()
    {
    }

    public string FilterString
    {
      get { return filterString; }
      set { filterString = value; }
    }

    private string filterString;

    /// <summary>
    /// The painter receives the FilterString value at creation time. Setting FilterString later
    /// does not change painters that already exist.
    /// </summary>
    public override BaseEditorGroupRowPainter CreateGroupPainter()
    {
      return new FilteredImageComboBoxEditorGroupRowPainter() { FilterString = FilterString };
    }
  }

  public class FilteredImageComboBoxEditorGroupRowPainter : ImageComboBoxEditorGroupRowPainter
  {
    public string FilterString
    {
      get { return filterString; }
      set { filterString = value; }
    }

    private string filterString;

    public override void DrawObject(ObjectInfoArgs e)
    {
      EditorGroupRowArgs info = (EditorGroupRowArgs) e;
      ImageComboBoxItem item = GetItem(info);
      Size imageSize = GetImageSize(info, item);
      string displayText;
      string otherText;
      ParseText(info, out displayText, out otherText);
      // Group text with no second part, or an item without an image, falls back to the base
      // painter.
      if (otherText.Length == 0 || imageSize.IsEmpty)
      {
        base.DrawObject(e);
        return;
      }
      Size textSize = CalcTextSize(e, displayText, 0);
      Rectangle textRect = e.Bounds,
                 imageRect = e.Bounds;

      // The first text area is only as wide as the measured display text. The image follows it, 4
      // pixels to the right.
      textRect.Width = textSize.Width;

      CustomDrawEventArgs drawArgs = new CustomDrawEventArgs(e.Cache, e.Bounds, info.Appearance);
      FilterControlUtils.DrawColorEntrances(displayText, FilterString, drawArgs, textRect, false, info.Appearance.GetStringFormat(), 0);      
      info.Appearance.DrawString(e.Cache, displayText, textRect, info.Cache.GetSolidBrush(info.ForeColor));

      imageRect.Size = imageSize;
      imageRect.X = textRect.Right + 4;
      // Centres the image vertically within the row bounds.
      imageRect.Y += (e.Bounds.Height - imageSize.Height) / 2;

      textRect.X = imageRect.Right + 4;
      // The image is drawn only if it fits inside the row bounds unclipped, since only then is the
      // rectangle unchanged. Otherwise the second text starts where the image would have been,
      // right after the display text.
      if (UpdateRectangle(info.Bounds, imageRect) == imageRect)
        e.Cache.Paint.DrawImage(e, GetImages(e), item.ImageIndex, imageRect, true);
      else
        textRect.X = imageRect.X - 4;
      // The second text runs to the right edge of the row.
      textRect.Width = info.Bounds.Right - textRect.X;

      FilterControlUtils.DrawColorEntrances(otherText, FilterString, drawArgs, textRect, false, info.Appearance.GetStringFormat(), 0);
      info.Appearance.DrawString(e.Cache, otherText, textRect, info.Cache.GetSolidBrush(info.ForeColor));
    }

    /// <summary>
    /// Clips r to maxBounds side by side and returns Rectangle.Empty when less than one pixel is
    /// left. For example, r at X=95 with width 16 inside bounds ending at 100 keeps a width of 5.
    /// </summary>
    protected internal static Rectangle UpdateRectangle(Rectangle maxBounds, Rectangle r)
    {
      if (r.X < maxBounds.X)
      {
        r.Width = r.Width - (maxBounds.X - r.X);
        r.X = maxBounds.X;
      }
      if (r.Y < maxBounds.Y)
      {
        r.Height = r.Height - (maxBounds.Y - r.Y);
        r.Y = maxBounds.Y;
      }
      if (r.Right > maxBounds.Right)
        r.Width -= r.Right - maxBounds.Right;
      if (r.Bottom > maxBounds.Bottom)
        r.Height -= r.Bottom - maxBounds.Bottom;
      if (r.Width < 1 || r.Height < 1)
        r = Rectangle.Empty;
      return r;
    }
  }
}
