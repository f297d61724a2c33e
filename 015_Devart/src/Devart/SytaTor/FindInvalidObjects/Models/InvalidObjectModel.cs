/*
 * Describes an invalid database object found by a search. It holds the object's id, its full name
 * and name parts, its type, an underlying DbObjectModel, and its errors. Its source text is kept
 * in a TextCache rather than in a field, and Dispose clears that cache.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Devart.SytaTor.FindInvalidObjects.Models
{
	public class InvalidObjectModel : IDisposable
	{
		private readonly TextCache _textCache;
		private int _id;
		private string _name;
		private readonly NameValueCollection _fullNameParts;
		private string _type;
		private IDbObjectModel _dbObjectModel;
		private List<InvalidObjectError> _errors;

		public InvalidObjectModel()
		{
			// Each instance creates its own TextCache; the SourceText getter and setter both go
			// through it, and Dispose clears it.
			_textCache = new TextCache();
			// Errors starts as an empty list, so a model with no errors contributes nothing when
			// its errors are enumerated; the public setter can replace the list.
			Errors = new List<InvalidObjectError>(0);
			_fullNameParts = new NameValueCollection(3);
		}

		public int Id
		{
			get { return _id; }
			set { _id = value; }
		}

		/// <summary>
		/// Gets an object name with all parts.
		/// </summary>
		public string FullName
		{
			get { return _name; }
			set { _name = value; }
		}

		public NameValueCollection FullNameParts
		{
			get { return _fullNameParts; }
		}

		public string Type
		{
			get { return _type; }
			set { _type = value; }
		}

		public IDbObjectModel DbObjectModel
		{
			get { return _dbObjectModel; }
			set { _dbObjectModel = value; }
		}

		public string SourceText
		{
			get { return _textCache.GetObjectText(this); }
			set { _textCache.AddObject(this, value); }
		}

		public List<InvalidObjectError> Errors
		{
			get { return _errors; }
			set { _errors = value; }
		}

		#region IDisposable Members

		public void Dispose()
		{
			_textCache.Clear();
		}

		#endregion
	}
}
