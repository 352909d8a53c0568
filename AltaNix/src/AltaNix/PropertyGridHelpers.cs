/*
 * Helpers for showing objects in a PropertyGrid. One registers the stock expandable converter on a
 * type. FieldTypeConverter adds an object's fields to its property list, wrapping each in a
 * FieldPropertyDescriptor that reads and writes the field by reflection. Non-public fields are
 * included only when the grid's BrowsableAttributes carry ShowPrivatesAttribute; SetShowPrivates
 * sets that attribute and GetProperties looks for it in its attributes argument.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace AltaNix
{
	public class PropertyGridExpander
	{
		public static void MakeTypeExpandable<T>()
		{
			// Registered at runtime through TypeDescriptor, so the type itself needs no attribute.
			TypeDescriptor.AddAttributes(typeof(T), new TypeConverterAttribute(typeof(ExpandableObjectConverter)));
		}
	}

	public class FieldTypeConverter : TypeConverter
	{		
		/// <summary>
		/// Ensure objects of the specified type use this type converter.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		public static void ApplyToType<T>()
		{
			TypeDescriptor.AddAttributes(typeof(T), new TypeConverterAttribute(typeof(FieldTypeConverter)));
		}

		/// <summary>
		/// Controls whether to show private/protected fields in the PropertyGrid.
		/// </summary>		
		public class ShowPrivatesAttribute : Attribute { }

		public static void SetShowPrivates(PropertyGrid grid, bool showPrivates)
		{
			//
			// To show private fields, pass this attribute to the PropertyGrid:
			//  "System.Windows.Forms.PropertyGrid.BrowsableAttributes"
			//
			if (showPrivates)
				grid.BrowsableAttributes = new AttributeCollection(new Attribute[] { new ShowPrivatesAttribute() });
			else
				grid.BrowsableAttributes = null;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// Starts from the normal property list and appends fields after it, so a field and a
			// property with the same name both stay in the list.
			List<PropertyDescriptor> result = TypeDescriptor.GetProperties(value).Cast<PropertyDescriptor>().ToList();

			var bindingFlags = BindingFlags.Public | BindingFlags.Instance;
			// Static fields are always left out. Non-public instance fields are added only when
			// the grid passed ShowPrivatesAttribute.
			bool showPrivates = attributes.OfType<ShowPrivatesAttribute>().Count() > 0;

			if (showPrivates)
				bindingFlags |= BindingFlags.NonPublic;

			FieldInfo[] fields = value.GetType().GetFields(bindingFlags);
			foreach (var field in fields)
				result.Add(new FieldPropertyDescriptor(field));

			return new PropertyDescriptorCollection(result.ToArray());
		}

		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
	}

	/// <summary>
	/// Custom PropertyDescriptor used for each field.
	/// </summary>
	public class FieldPropertyDescriptor : PropertyDescriptor
	{
		FieldInfo field;

		public FieldPropertyDescriptor(FieldInfo field)
			: base(field.Name, null)
		{
			this.field = field;
		}

		public override bool CanResetValue(object component)
		{
			return false;
		}

		public override Type ComponentType
		{
			// This is the class that declares the field, which can be a base of the inspected
			// object's type.
			get { return this.field.DeclaringType; }
		}

		public override object GetValue(object component)
		{
			return field.GetValue(component);
		}

		/// <summary>
		/// Every field is reported writable. SetValue writes the field directly and then raises
		/// ValueChanged for listeners.
		/// </summary>
		public override bool IsReadOnly
		{
			get { return false; }
		}

		public override Type PropertyType
		{
			get { return this.field.FieldType; }
		}

		public override void ResetValue(object component)
		{
			throw new NotImplementedException();
		}

		public override void SetValue(object component, object value)
		{
			field.SetValue(component, value);
			OnValueChanged(component, EventArgs.Empty);
		}

		public override bool ShouldSerializeValue(object component)
		{
			return true;
		}
	}
		
}
