/*
 * Holds one error found on a database object: its message, the broken object's name and name
 * parts, a severity, and two text spans. ToString prefixes the message with a label for its
 * severity.
 */
using System;
using System.Collections.Specialized;
using System.Runtime.Serialization;

using Devart.Shell;

namespace Devart.SytaTor.FindInvalidObjects.Models
{
	public enum ErrorType
	{
		Critical = 0,
		NonCritical = 1
	}

	public class InvalidObjectError
	{
		private string _message;
		private string _name;
		private readonly NameValueCollection _nameParts;
		private ErrorType _type;
		private TextSpan _position;
		private TextSpan _scriptPosition;

		public InvalidObjectError()
		{
			// The collection is created once and only filled through the getter; 3 is just an
			// initial capacity.
			_nameParts = new NameValueCollection(3);
		}

		public string Message
		{
			get { return _message; }
			set { _message = value; }
		}

		public string BrokenObjectName
		{
			get { return _name; }
			set { _name = value; }
		}

		public NameValueCollection BrokenObjectNameParts
		{
			get { return _nameParts; }
		}

		public ErrorType Type
		{
			get { return _type; }
			set { _type = value; }
		}

		public TextSpan Position
		{
			get { return _position; }
			set { _position = value; }
		}

		[DataMember]
		public TextSpan ScriptPosition
		{
			get { return _scriptPosition; }
			set { _scriptPosition = value; }
		}

		public override string ToString()
		{
			switch (Type)
			{
				case ErrorType.Critical:
					return $"Critical Error: {Message}";
				case ErrorType.NonCritical:
					return $"Non Critical Error: {Message}";
				default:
					// Reached only for a Type cast from an integer other than 0 or 1, for example
					// (ErrorType)2.
					throw new InvalidOperationException($"Unknown the {Type} error type.");
			}
		}
	}
}
