/*
 * Answers a proxied metadata interface from the attributes on type T. The constructor reads T's
 * Name and Order attributes once. Intercept lets the base class answer content types, tag types
 * and text view roles, then answers Name, Before and After from the stored values.
 */
using System;
using System.Collections.Generic;
using Castle.DynamicProxy;
using Microsoft.VisualStudio.Utilities;
using Devart.SytaTor;

namespace Devart.SytaTor.Integration.Internal
{
	internal class BaseAttributesMetadataViewInterceptor<T>: ContentTypeAndTagTypeAttributesMetadataView<T>
	{
		public BaseAttributesMetadataViewInterceptor()
        {
			Type tmpType = typeof(T);
			object[] attribs = tmpType.GetCustomAttributes(typeof(NameAttribute), false);
			// T must carry a NameAttribute; without one, attribs is empty and indexing it throws.
			_name = ((NameAttribute)attribs[0]).Name;
			_before = new List<string>();
			_after = new List<string>();
			attribs = tmpType.GetCustomAttributes(typeof(OrderAttribute), false);
			// Each OrderAttribute adds its non-empty After and Before names to the matching list,
			// so a type with no Order attributes gets two empty lists.
			foreach (OrderAttribute attrib in attribs)
			{
				if (!string.IsNullOrEmpty(attrib.After))
					_after.AddRange(new string[] { attrib.After });
				if (!string.IsNullOrEmpty(attrib.Before))
					_before.AddRange(new string[] { attrib.Before });
			}
        }
		public override void Intercept(IInvocation invocation)
		{
			base.Intercept(invocation);
			switch (invocation.Method.Name)
			{
				case "get_Name":
					invocation.ReturnValue = _name;
					break;
				case "get_Before":
					invocation.ReturnValue = _before;
					break;
				case "get_After":
					invocation.ReturnValue = _after;
					break;
			}
		}

		private readonly string _name;
		private readonly List<string> _before;
		private readonly List<string> _after;
	}
}
