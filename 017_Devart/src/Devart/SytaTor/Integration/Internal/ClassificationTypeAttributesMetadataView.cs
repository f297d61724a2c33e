/*
 * Answers classification format metadata for type T. Before, After and ClassificationTypeNames are
 * answered here, and Name and UserVisible by the base interceptor. All values are read from T's
 * attributes in the constructor, so repeated getter calls return the same stored objects.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Utilities;
using Castle.DynamicProxy;

namespace Devart.SytaTor.Integration.Internal
{
	internal class ClassificationTypeAttributesMetadataView<T>: UserVisibleAttributesMetadataView<T>
	{
		/// <summary>
		/// The base constructor runs first and throws if T has no NameAttribute.
		/// </summary>
		public ClassificationTypeAttributesMetadataView():base()
        {
			Type tmpType = typeof(T);
			_after = new List<string>();
			_before = new List<string>();
			object[] attribs = tmpType.GetCustomAttributes(typeof(OrderAttribute), false);
			foreach (OrderAttribute attrib in attribs)
			{
				if (!string.IsNullOrEmpty(attrib.After))
					_after.AddRange(new string[] { attrib.After });
				if (!string.IsNullOrEmpty(attrib.Before))
					_before.AddRange(new string[] { attrib.Before });
			}
			attribs = tmpType.GetCustomAttributes(typeof(ClassificationTypeAttribute), false);
			// With no ClassificationTypeAttribute the names stay null rather than an empty array,
			// so the getter returns null.
			if (attribs.Length == 0)
				_classificationTypenameSetValues = null;
			else
				_classificationTypenameSetValues = Array.ConvertAll<object, string>(
					attribs, delegate(object val) { return ((ClassificationTypeAttribute)val).ClassificationTypeNames; });
        }
		public override void Intercept(IInvocation invocation)
		{
            // The base sets Name and UserVisible; names matched by neither switch leave
            // ReturnValue untouched.
            base.Intercept(invocation);
			switch (invocation.Method.Name)
			{
				case "get_Before":
					invocation.ReturnValue = _before;
					break;
				case "get_After":
					invocation.ReturnValue = _after;
					break;
			    case "get_ClassificationTypeNames":
			        invocation.ReturnValue = _classificationTypenameSetValues;
			        break;
			}
		}

		private readonly List<string> _before;
		private readonly List<string> _after;
		private readonly string[] _classificationTypenameSetValues;
	}
}
