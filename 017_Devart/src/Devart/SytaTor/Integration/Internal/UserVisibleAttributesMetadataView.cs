/*
 * Answers the Name and UserVisible getters of a proxied metadata interface from the attributes on
 * type T, read once in the constructor.
 */
using System;
using System.Reflection;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Utilities;
using Castle.DynamicProxy;

namespace Devart.SytaTor.Integration.Internal
{
	internal class UserVisibleAttributesMetadataView<T>: IInterceptor
	{
		public virtual void Intercept(IInvocation invocation)
		{
            switch(invocation.Method.Name)
            {
                case "get_Name":
			        invocation.ReturnValue = _name;
					break;
				case "get_UserVisible":
					invocation.ReturnValue = _userVisible;
					break;
			}
		}
		public UserVisibleAttributesMetadataView()
        {
			Type tmpType = typeof(T);
			object[] attribs = tmpType.GetCustomAttributes(typeof(NameAttribute), false);
			// T must carry a NameAttribute, otherwise indexing the empty array throws.
			_name = ((NameAttribute)attribs[0]).Name;
			attribs = tmpType.GetCustomAttributes(typeof(UserVisibleAttribute), false);
			// Without a UserVisibleAttribute the value stays false.
			if (attribs.Length != 0)
				_userVisible = ((UserVisibleAttribute)attribs[0]).UserVisible;
        }
		private readonly string _name;
		private readonly bool _userVisible;
	}
}
