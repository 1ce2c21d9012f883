/*
 * Base type converter that lets design-time code serialization rebuild a property object as a call
 * to its type's parameterless constructor. Subclasses name the type through ContentType. The
 * descriptor carries no arguments and is marked incomplete, so the serializer writes the property
 * values separately.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Collections;

namespace MelriLia.GTP{	
	abstract class CollectionContentConverter:ExpandableObjectConverter{
		public abstract Type ContentType();
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType){
			if(destinationType == typeof(InstanceDescriptor)) return true;
			return base.CanConvertTo (context, destinationType);
		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType){
			if(destinationType == typeof(InstanceDescriptor) && value != null){
				Type cType = ContentType();				
				ConstructorInfo ci = cType.GetConstructor(new Type[]{});
				return new InstanceDescriptor(ci, new object[]{}, false);									
			}
			return base.ConvertTo (context, culture, value, destinationType);
		}
	}
}
