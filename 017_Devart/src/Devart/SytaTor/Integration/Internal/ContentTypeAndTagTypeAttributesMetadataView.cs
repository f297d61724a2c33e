/*
 * Answers the content type, tag type and text view role getters of a proxied metadata interface
 * from the attributes on type T. The constructor collects the values once, and Intercept returns
 * the stored arrays. Derived interceptors call this Intercept before handling their own getters.
 */
using System;
using System.Reflection;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Tagging;
using Microsoft.VisualStudio.Utilities;
using Castle.DynamicProxy;

namespace Devart.SytaTor.Integration.Internal
{
	internal class ContentTypeAndTagTypeAttributesMetadataView<T>: IInterceptor
	{
		public virtual void Intercept(IInvocation invocation)
		{
			// Unmatched getter names leave ReturnValue as it was.
			switch (invocation.Method.Name)
			{
				case "get_ContentTypes":
					invocation.ReturnValue = _nameValues;
					break;
				case "get_TagTypes":
					invocation.ReturnValue = _tagTypeValues;
					break;
                case "get_TextViewRoles":
                    invocation.ReturnValue = _tvrValues;
                    break;
			}
		}
		public ContentTypeAndTagTypeAttributesMetadataView():base()
		{
			Type tmpType = typeof(T);			
			object[] attribs = tmpType.GetCustomAttributes(typeof(ContentTypeAttribute), false);
			// With no ContentTypeAttribute this yields an empty array, not null.
			_nameValues = Array.ConvertAll<object, string>(
				attribs, delegate(object val) { return ((ContentTypeAttribute)val).ContentTypes; });
			attribs = tmpType.GetCustomAttributes(typeof(TagTypeAttribute), false);
			_tagTypeValues = Array.ConvertAll<object, Type>(
				attribs, delegate(object val) { return ((TagTypeAttribute)val).TagTypes; });

            attribs = tmpType.GetCustomAttributes(typeof(TextViewRoleAttribute), false);
            // Unlike content and tag types, text view roles become null when T has no
            // TextViewRoleAttribute.
            if (attribs.Length == 0)
                _tvrValues = null;
            else
                _tvrValues = Array.ConvertAll<object, string>(
                    attribs, delegate(object val) { return ((TextViewRoleAttribute)val).TextViewRoles; });
		}
		private readonly string[] _nameValues;
		private readonly Type[] _tagTypeValues;
        private readonly string[] _tvrValues;
	}
}
