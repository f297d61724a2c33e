/*
 * Supplies editors and value handling for the CopyDatabase option group in an options grid.
 * MaxParallelCopying gets a whole-number spin editor limited to 1 through 20, and every other
 * option shares one check box editor. Values and defaults are read straight from the group. Names,
 * descriptions and display texts are returned as null. Writes of MaxParallelCopying go through the
 * typed property.
 */
using System;
using System.Collections.Generic;

using DevExpress.XtraEditors.Repository;

using Devart.Shell;
using Devart.Shell.Controls;

namespace Devart.SytaTor.SchemaTools.CopyDatabase
{
	public class CopyDatabaseOptionGroupController : IOptionGroupEditorController
	{
    private RepositoryItemCheckEdit checkEdit;
    private RepositoryItemSpinEdit spinEditMaxParallelCopying;

    public CopyDatabaseOptionGroupController()
		{
			checkEdit = new RepositoryItemCheckEdit();

      spinEditMaxParallelCopying = new RepositoryItemSpinEdit();
      // Fractional input is off and the range is 1 to 20; the property's default of 4 lies inside
      // it.
      spinEditMaxParallelCopying.IsFloatValue = false;
      spinEditMaxParallelCopying.MaxValue = 20;
      spinEditMaxParallelCopying.MinValue = 1;
		}

		public RepositoryItem GetEditor(object context, IOptionGroup group, string name)
		{
			if (name == nameof(Devart.SytaTor.SchemaTools.CopyDatabase.CopyDatabaseOptions.MaxParallelCopying))
				return spinEditMaxParallelCopying;

			return checkEdit;
		}

		public bool Edit(object context, IOptionGroup group, string name, IList<string> optionsToRefresh)
		{
			return false;
		}

		public object GetDefaultValue(object context, IOptionGroup group, string name)
		{
			return group.GetDefaultValue(name);
		}

		public string GetDescription(object context, IOptionGroup group, string name)
		{
			return null;
		}

		public string GetDisplayText(object context, IOptionGroup group, string name)
		{
			return null;
		}

		public string GetName(object context, IOptionGroup group, string name)
		{
			return null;
		}

		public object GetValue(object context, IOptionGroup group, string name)
		{
			return group.GetValue(name);
		}

		public bool HasSpecialEditor(object context, IOptionGroup group, string name)
		{
			// Only MaxParallelCopying is flagged as special, matching the editor choice in
			// GetEditor.
			return name == nameof(Devart.SytaTor.SchemaTools.CopyDatabase.CopyDatabaseOptions.MaxParallelCopying);
		}

		public bool IsEnabled(object context, IOptionGroup group, string name)
		{
			return true;
		}

		public bool IsVisible(object context, IOptionGroup group, string name)
		{
			return true;
		}

		public bool OnValueChanging(object context, IOptionGroup group, string name, object newValue, IList<string> optionsToRefresh)
		{
			return true;
		}

		public bool SetValue(object context, IOptionGroup group, string name, object value, IList<string> optionsToRefresh)
		{
			switch (name)
			{ 
				case nameof(Devart.SytaTor.SchemaTools.CopyDatabase.CopyDatabaseOptions.MaxParallelCopying):
					((Devart.SytaTor.SchemaTools.CopyDatabase.CopyDatabaseOptions)group).MaxParallelCopying = Convert.ToInt32(value);
					break;
				default:
					// All other options are stored through the generic SetValue under their own
					// name.
					group.SetValue(name, value);
					break;
			}
			
			return true;
		}
	}
}
