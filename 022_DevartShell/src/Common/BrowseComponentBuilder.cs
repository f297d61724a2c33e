/*
 * Turns any object into a read-only Component that a property grid can show. It does this by
 * emitting a Component subclass at run time with one property for each browsable public field and
 * property of the object and of an optional extra object. GetBrowseComponent builds that type once
 * per source object type through CreateType and DefineTypeMemebers. It caches the type together
 * with a map from each generated property name to the source member behind it. It then creates an
 * instance and copies the current values in through AssignPropertiesValue, AssignFieldsValue and
 * AssignProperties. One lazily created instance holds the emitted assemblies, the type cache and
 * one Container shared by the Site of every component.
 */
using System;
using System.Collections.Generic;
using System.Reflection.Emit;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using Wintellect.PowerCollections;

namespace Devart.Shell.Common
{
	public class BrowseComponentBuilder
	{
		#region Fields
		/// <summary>
		/// Maps each emitted AssemblyBuilder to its single ModuleBuilder; CreateType searches the
		/// keys for an assembly that can still take a given type name.
		/// </summary>
		private Hashtable builders = new Hashtable();
		private Container container = new Container();
		/// <summary>
		/// Keyed only by the source object's type: holds the emitted type plus the dictionary from
		/// generated property name to the source field or property that feeds it.
		/// </summary>
		private Dictionary<Type, Pair<Type, Dictionary<string, MemberInfo>>> types = new Dictionary<Type, Pair<Type, Dictionary<string, MemberInfo>>>();

		private static BrowseComponentBuilder instance;
		private AssemblyName assemblyName;
		private AppDomain appDomain;
		#endregion

		#region Public Methods
		public static IComponent GetBrowseComponent(string typeName, object sourceObject, string componentName, bool explicitBrowsable)
		{
			return GetBrowseComponent(typeName, sourceObject, componentName, null, explicitBrowsable);
		}

		public static IComponent GetBrowseComponent(string typeName, object sourceObject, string componentName)
		{
			return GetBrowseComponent(typeName, sourceObject, componentName, null, false);
		}

		/// <summary>
		/// On a cache miss the type is built from this call's typeName, additionalMembers and
		/// explicitBrowsable. Later calls for the same source type reuse that type, so these
		/// arguments no longer change which properties it has. sourceObject must not be null, since
		/// its type is read first.
		/// </summary>
		public static IComponent GetBrowseComponent(string typeName, object sourceObject, string componentName, object additionalMembers, bool explicitBrowsable)
		{
			if (instance == null)
				instance = new BrowseComponentBuilder();

			Type sourceObjectType = sourceObject.GetType();
			Type browseComponentType;

			Pair<Type, Dictionary<string, MemberInfo>> pair;
			if (!instance.types.TryGetValue(sourceObjectType, out pair))
			{
				Dictionary<string, MemberInfo> browsableMembers = new Dictionary<string, MemberInfo>();
				browseComponentType = instance.CreateType(typeName, sourceObjectType, additionalMembers, explicitBrowsable, browsableMembers);
				// The emitted type and its name map are stored together so that
				// AssignPropertiesValue and AssignFieldsValue can find the map again by source
				// type.
				pair.First = browseComponentType;
				pair.Second = browsableMembers;
				instance.types[sourceObjectType] = pair;
			}
			else
			{
				browseComponentType = pair.First;
			}
			Component browseComponent = (Component)Activator.CreateInstance(browseComponentType);

			// Properties are copied before fields, and both passes resolve generated properties
			// through the same name map.
			instance.AssignPropertiesValue(sourceObject, browseComponent, additionalMembers);
			instance.AssignFieldsValue(sourceObject, browseComponent, additionalMembers);

			// Every component is sited in the one shared container under componentName.
			browseComponent.Site = new Site(browseComponent, instance.container, componentName);

			return browseComponent;
		}
		#endregion 

		#region Constructors

		private BrowseComponentBuilder()
		{
			appDomain = Thread.GetDomain();
			// All dynamic assemblies are defined in the current thread's application domain under
			// this same simple name.
			assemblyName = new AssemblyName();
			assemblyName.Name = "Devart.BrowseObjects";
		}
		#endregion

		#region Private Methods
		private AssemblyBuilder CreateDynamicAssembly()
		{
			// Run-only access, so the emitted assembly exists in memory only and cannot be saved.
			AssemblyBuilder assemblyBilder = appDomain.DefineDynamicAssembly(assemblyName, AssemblyBuilderAccess.Run);

			ModuleBuilder moduleBuilder = assemblyBilder.DefineDynamicModule("Devart.BrowseObjects");

			builders.Add(assemblyBilder, moduleBuilder);
			return assemblyBilder;
		}

		private Type CreateType(string typeName, Type sourceType, object additionalMembers, bool explicitBrowsable, Dictionary<string, MemberInfo> browsableMembers)
		{
			AssemblyBuilder currAssemblyBuilder = null;
			// A type name can be defined only once per module, so the first assembly whose module
			// lacks that name is reused. If every assembly already has the name, a new one is
			// made. Example: building two types both named X puts the second in a second dynamic
			// assembly.
			foreach (AssemblyBuilder builder in builders.Keys)
				if (builder.GetType(typeName, false) == null)
				{
					currAssemblyBuilder = builder;
					break;
				}
			if (currAssemblyBuilder == null)
				currAssemblyBuilder = CreateDynamicAssembly();

			// The generated class is public and derives from Component, so it can be sited and
			// listed like any component.
			TypeBuilder typeBuilder = (builders[currAssemblyBuilder] as ModuleBuilder).DefineType(typeName, TypeAttributes.Public, typeof(Component));

			ILGenerator gen = typeBuilder.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, null).GetILGenerator();

			// The emitted parameterless constructor loads this, calls the first public constructor
			// of Object and returns. Activator.CreateInstance later uses this constructor.
			gen.Emit(OpCodes.Ldarg_0);
			Type baseType = typeof(Object);
			gen.Emit(OpCodes.Call, baseType.GetConstructors()[0]);
			gen.Emit(OpCodes.Ret);

			int memberLength = 0;

			FieldInfo[] sourceTypeFields = sourceType.GetFields(BindingFlags.Public | BindingFlags.Instance);
			memberLength = sourceTypeFields.Length;

			FieldInfo[] sourceAdditionalFields = null;
			if (additionalMembers != null)
			{
				sourceAdditionalFields = additionalMembers.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
				memberLength += sourceAdditionalFields.Length;
			}

			// Fields of the source type come first in the combined array, followed by fields of
			// the additional object; properties are combined the same way below.
			FieldInfo[] sourceFieldsInfo = new FieldInfo[memberLength];

			sourceTypeFields.CopyTo(sourceFieldsInfo, 0);
			if (sourceAdditionalFields != null)
				sourceAdditionalFields.CopyTo(sourceFieldsInfo, sourceTypeFields.Length);

			DefineTypeMemebers(gen, typeBuilder, sourceFieldsInfo, explicitBrowsable, browsableMembers);

			memberLength = 0;

			PropertyInfo[] sourceTypeProperties = sourceType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
			memberLength = sourceTypeProperties.Length;

			PropertyInfo[] sourceAdditionalProperties = null;
			if (additionalMembers != null)
			{
				sourceAdditionalProperties = additionalMembers.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
				memberLength += sourceAdditionalProperties.Length;
			}
			PropertyInfo[] sourcePropertiesInfo = new PropertyInfo[memberLength];

			sourceTypeProperties.CopyTo(sourcePropertiesInfo, 0);
			if (sourceAdditionalProperties != null)
				sourceAdditionalProperties.CopyTo(sourcePropertiesInfo, sourceTypeProperties.Length);

			// Both passes fill the same browsableMembers map, so a property whose generated name
			// matches an earlier field's replaces that field's entry.
			DefineTypeMemebers(gen, typeBuilder, sourcePropertiesInfo, explicitBrowsable, browsableMembers);

			// After CreateType no more members can be added to the type.
			return typeBuilder.CreateType();
		}

		private void DefineTypeMemebers(ILGenerator gen, TypeBuilder typeBuilder, MemberInfo[] sourceFieldsInfo, bool explicitBrowsable, Dictionary<string, MemberInfo> dictionary)
		{
			// Every generated property is marked ReadOnly(true), so a property grid does not let
			// the user edit it even though a setter is emitted.
			CustomAttributeBuilder readOnlyAttribute = new CustomAttributeBuilder(typeof(ReadOnlyAttribute).GetConstructors()[0], new object[1] { true });

			// The one-argument ParenthesizePropertyName constructor is wanted, but reflection does
			// not fix constructor order. Index 1 is therefore checked, and index 0 is used when
			// index 1 takes no parameters.
			ConstructorInfo parConstrInfo = typeof(ParenthesizePropertyNameAttribute).GetConstructors()[1];
			if (parConstrInfo.GetParameters().Length == 0)
				parConstrInfo = typeof(ParenthesizePropertyNameAttribute).GetConstructors()[0];
			CustomAttributeBuilder parenthesizePropertyNameAttribute = new CustomAttributeBuilder(parConstrInfo, new object[1] { true });

			foreach (MemberInfo sourceField in sourceFieldsInfo)
			{
				if (IsBrowsable(sourceField, explicitBrowsable))
				{
					Type propertyType;
					if (sourceField.MemberType == MemberTypes.Field)
						propertyType = (sourceField as FieldInfo).FieldType;
					else
						propertyType = (sourceField as PropertyInfo).PropertyType;

					//Replace DateTime to string because of property grigd incorrect work with DateTime
					if (propertyType == typeof(DateTime))
						propertyType = typeof(string);

					// A DisplayNameAttribute on the member, inherited ones included, supplies the
					// property name as written. Otherwise FormatPropertyName splits the member
					// name into words.
					object[] displayNameAttr = sourceField.GetCustomAttributes(typeof(DisplayNameAttribute), true);
					string propName;
					if (displayNameAttr.Length != 0)
						propName = (displayNameAttr[0] as DisplayNameAttribute).DisplayName;
					else
						propName = FormatPropertyName(sourceField.Name);

					PropertyBuilder propertyBuilder = typeBuilder.DefineProperty(propName, PropertyAttributes.None, propertyType, null);

					// The map is keyed by the shown name, which is how AssignProperties later
					// finds the source member for each generated property.
					dictionary[propName] = sourceField;

					propertyBuilder.SetCustomAttribute(readOnlyAttribute);

					if (sourceField.GetCustomAttributes(typeof(ParenthesizePropertyNameAttribute), true).Length != 0)
						propertyBuilder.SetCustomAttribute(parenthesizePropertyNameAttribute);

					// The backing field, getter and setter are named from the source member name,
					// not the shown name. The getter only loads the field and the setter only
					// stores its argument; AssignProperties fills the field through this setter.
					FieldBuilder fieldBuilder = typeBuilder.DefineField("m_" + sourceField.Name, propertyType, FieldAttributes.Private);

					MethodBuilder getPropertyMethodBuilder = typeBuilder.DefineMethod("get_" + sourceField.Name, MethodAttributes.Public, CallingConventions.Standard, propertyType, null);
					gen = getPropertyMethodBuilder.GetILGenerator();
					gen.Emit(OpCodes.Ldarg_0);
					gen.Emit(OpCodes.Ldfld, fieldBuilder);
					gen.Emit(OpCodes.Ret);

					propertyBuilder.SetGetMethod(getPropertyMethodBuilder);

					MethodBuilder setPropertyMethodBuilder = typeBuilder.DefineMethod("set_" + sourceField.Name, MethodAttributes.Public, CallingConventions.Standard, null, new Type[] { propertyType });
					gen = setPropertyMethodBuilder.GetILGenerator();
					gen.Emit(OpCodes.Ldarg_0);
					gen.Emit(OpCodes.Ldarg_1);
					gen.Emit(OpCodes.Stfld, fieldBuilder);
					gen.Emit(OpCodes.Ret);

					propertyBuilder.SetSetMethod(setPropertyMethodBuilder);
				}
			}
		}

		/// <summary>
		/// Inserts a space before each character that is not lowercase and follows a lowercase one.
		/// index tracks the position in the growing result and moves one extra step per inserted
		/// space. Examples: ServerName becomes Server Name, maxValue2 becomes max Value 2, and
		/// IPAddress stays as it is because P is not lowercase.
		/// </summary>
		private string FormatPropertyName(string text)
		{
			bool isLastCharLower = false;
			string resultString = text;
			int index = 0;
			foreach (char c in text.ToCharArray())
			{
				if (Char.IsLower(c))
				{
					isLastCharLower = true;
				}
				else
				{
					if (isLastCharLower)
					{
						resultString = resultString.Insert(index++, " ");
					}
					isLastCharLower = false;
				}
				index++;
			}
			return resultString;
		}

		/// <summary>
		/// An explicit BrowsableAttribute decides; without one the member is shown unless
		/// explicitBrowsable requires an explicit opt-in.
		/// </summary>
		private bool IsBrowsable(MemberInfo member, bool explicitBrowsable)
		{
			// find inherited hidden property
			for (Object[] attrsValue = new object[] { }; attrsValue.Length == 0 && member != null; member = member.DeclaringType.BaseType.GetProperty(member.Name))
			{
				attrsValue = member.GetCustomAttributes(typeof(BrowsableAttribute), false);
				if (attrsValue.Length != 0)
					return ((BrowsableAttribute)attrsValue[0]).Browsable;
				if (member.MemberType != MemberTypes.Property)
					break;
			}

			return !explicitBrowsable;
		}

		private void AssignPropertiesValue(object source, Component component, object additionalMembers)
		{
			PropertyInfo[] sourceTypeProperties = source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
			PropertyInfo[] aditionalTypeProperties = null;
			if (additionalMembers != null)
				aditionalTypeProperties = additionalMembers.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
			PropertyInfo[] browseTypeProperties = component.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
			// This indexer relies on GetBrowseComponent having cached the type for this source
			// type first.
			Dictionary<string, MemberInfo> dictionary = types[source.GetType()].Second;
			AssignProperties(component, browseTypeProperties, source, sourceTypeProperties, dictionary);
			if (aditionalTypeProperties != null)
				AssignProperties(component, browseTypeProperties, additionalMembers, aditionalTypeProperties, dictionary);
		}

		private void AssignFieldsValue(object source, Component component, object additionalMembers)
		{
			FieldInfo[] sourceTypeFields = source.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
			FieldInfo[] aditionalTypeFields = null;
			if (additionalMembers != null)
				aditionalTypeFields = additionalMembers.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
			PropertyInfo[] browseTypeProperties = component.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
			Dictionary<string, MemberInfo> dictionary = types[source.GetType()].Second;
			if (sourceTypeFields.Length != 0)
				AssignProperties(component, browseTypeProperties, source, sourceTypeFields, dictionary);
			if (aditionalTypeFields != null && aditionalTypeFields.Length != 0)
				AssignProperties(component, browseTypeProperties, additionalMembers, aditionalTypeFields, dictionary);
		}

		private void AssignProperties(object target, PropertyInfo[] propertyInfo, object source, MemberInfo[] memberInfo, Dictionary<string, MemberInfo> dictionary)
		{
			Type sourceType = source.GetType();
			foreach (PropertyInfo propInfo in propertyInfo)
			{
				// GetProperties also returns the public properties inherited from Component, which
				// have no source member and are skipped.
				if(propInfo.DeclaringType == typeof(Component))
					continue;

				MemberInfo member = dictionary[propInfo.Name];

				// Only members that belong to the array passed in are read, so each call reads
				// values only from the object that owns those members.
				if (Array.IndexOf<MemberInfo>(memberInfo, member) != -1)
				{
					object val = null;
					// A getter or field read that throws leaves the value null instead of stopping
					// the copy.
					try
					{
						if (member.MemberType == MemberTypes.Field)
							val = (member as FieldInfo).GetValue(source);
						else
							val = (member as PropertyInfo).GetValue(source, null);
					}
					catch (Exception)
					{ }

					Type ptype;
					if (member.MemberType == MemberTypes.Field)
						ptype = (member as FieldInfo).FieldType;
					else
						ptype = (member as PropertyInfo).PropertyType;

					// DateTime values become their ToString text to match the string type given to
					// the generated property.
					if (val != null && ptype == typeof(DateTime))
						val = val.ToString();

					propInfo.SetValue(target, val, null);
				}
			}
		}

		/// <summary>
		/// Minimal ISite giving the component its name and container. GetService answers only for
		/// ISite, returning the site itself, and returns null for any other type.
		/// </summary>
		class Site : ISite
		{
			private IComponent component;
			private Container container;
			private string name;

			internal Site(IComponent component, Container container, string name)
			{
				this.component = component;
				this.container = container;
				this.name = name;
			}

			#region ISite Members

			public IComponent Component
			{
				get { return component; }
			}

			public IContainer Container
			{
				get { return container; }
			}

			public bool DesignMode
			{
				get { return false; }
			}

			public string Name
			{
				get { return name; }
				set
				{
					// Assigning a name equal to the current one does nothing; null is accepted and
					// stored.
					if ((value != null) && (this.name != null))
					{
						if (value.Equals(this.name))
							return;
					}
					this.name = value;
				}
			}
			#endregion

			#region IServiceProvider Members

			public object GetService(Type serviceType)
			{
				if (serviceType == typeof(ISite))
					return this;
				return null;
			}
			#endregion
		}
		#endregion
	}
}
