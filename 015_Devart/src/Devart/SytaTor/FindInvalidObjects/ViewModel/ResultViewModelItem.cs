/*
 * Defines the grid row for one invalid-object error, along with the names and headers of its
 * columns. Each ResultViewModelItem wraps an InvalidObjectModel together with one of its errors,
 * splits the model's name parts into Database and Name, and exposes its columns in the order set
 * by Display. ResourceDisplayNameAttribute turns each header into text looked up by reflection on
 * a resource class.
 */
using System;
using System.ComponentModel;
using Devart.SytaTor.FindInvalidObjects.Models;
using System.ComponentModel.DataAnnotations;

namespace Devart.SytaTor.FindInvalidObjects.ViewModel
{
	public class ResourceDisplayNameAttribute : DisplayNameAttribute
	{
		public ResourceDisplayNameAttribute(Type resourceFinder, string resourceName)
		{
			ResourceFinder = resourceFinder;
			ResourceName = resourceName;
		}

		public override string DisplayName
		{
			get
			{
				// The named property is read as a static property, with a null target, on every
				// access, so the header follows the current resource value; a name with no
				// matching property makes GetProperty return null and this line throw.
				return (string) ResourceFinder.GetProperty(ResourceName).GetValue(null);
			}
		}

		protected string ResourceName { get; private set; }
		protected Type ResourceFinder { get; private set; }
	}

	/// <summary>
	/// Each value equals a property name of ResultViewModelItem, so these serve as grid column keys
	/// and as the PropertyChanged name for Checked.
	/// </summary>
	public class InvalidObjectGridColumnNames
	{
		public const string Checked = "Checked";
		public const string Type = "Type";
		public const string Database = "Database";
		public const string Name = "Name";
		public const string InvalidReason = "InvalidReason";
		public const string SqlViewerViewModel = "SqlViewerViewModel";
	}

	/// <summary>
	/// Names of properties on the resource class, read by ResourceDisplayNameAttribute to produce
	/// localized headers.
	/// </summary>
	public class InvalidObjectGridColumnRes
	{
		public const string Type = "InvalidObjectsColumnType";
		public const string Database = "InvalidObjectsColumnDatabase";
		public const string Name = "InvalidObjectsColumnName";
		public const string InvalidReason = "InvalidObjectsColumnInvalidReason";
	}

	public class ResultViewModelItem : INotifyPropertyChanged, IDisposable
	{
		protected InvalidObjectModel invalidObjectModel;
		private bool _checked;

		public ResultViewModelItem(InvalidObjectModel invalidObjectModel, InvalidObjectError error)
		{
			this.invalidObjectModel = invalidObjectModel;
			// InitializeObjectName runs while only the model field is set; an override in a
			// derived class runs before the derived constructor body, so it may rely only on
			// invalidObjectModel.
			InitializeObjectName();

			Type = invalidObjectModel.Type;
			InvalidReason = error.Message;

			SqlViewerViewModel = new SqlViewerViewModelItem(invalidObjectModel, error.Position);
		}

		public void Dispose()
		{
			// Disposing a row disposes the model it wraps.
			invalidObjectModel?.Dispose();
		}

		[Display(Order = 1)]
		public bool Checked
		{
			get
			{
				return _checked;
			}
			set
			{
				if (_checked != value)
				{
					_checked = value;
					if (PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs(InvalidObjectGridColumnNames.Checked));
				}
			}
		}

		[Display(Order = 2)]
		[ResourceDisplayName(typeof(FindInvalidObjectsSR), InvalidObjectGridColumnRes.Type)]
		public string Type { get; private set; }

		[Display(Order = 3)]
		[ResourceDisplayName(typeof(FindInvalidObjectsSR), InvalidObjectGridColumnRes.Database)]
		public string Database { get; protected set; }

		[Display(Order = 5)]
		[ResourceDisplayName(typeof(FindInvalidObjectsSR), InvalidObjectGridColumnRes.Name)]
		public string Name { get; protected set; }

		[ResourceDisplayName(typeof(FindInvalidObjectsSR), InvalidObjectGridColumnRes.InvalidReason)]
		[Display(Order = 6)]
		public string InvalidReason { get; private set; }

		/// <summary>
		/// Order 0 places the SQL viewer column first, ahead of Checked at 1.
		/// </summary>
		[Display(Order = 0)]
		public SqlViewerViewModelItem SqlViewerViewModel { get; private set; }

		protected virtual void InitializeObjectName()
		{
			// A single part is taken as the object name, read under the "database" key; two parts
			// give Database and Name; any other count leaves both null.
			if (invalidObjectModel.FullNameParts.Count == 1)
			{
				Name = invalidObjectModel.FullNameParts["database"];
			}
			else if (invalidObjectModel.FullNameParts.Count == 2)
			{
				Database = invalidObjectModel.FullNameParts["database"];
				Name = invalidObjectModel.FullNameParts["object"];
			}
		}


		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Hands back the wrapped model; the result view model uses this cast to map rows to
		/// models.
		/// </summary>
		public static explicit operator InvalidObjectModel(ResultViewModelItem item)
		{
			return item.invalidObjectModel;
		}
	}
}
