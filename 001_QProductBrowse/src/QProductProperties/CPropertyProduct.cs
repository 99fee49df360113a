/*
 * Exposes a dynamic list of product property items to component-model consumers such as a property
 * grid. The ICustomTypeDescriptor members other than GetProperties and GetPropertyOwner defer to
 * TypeDescriptor with noCustomTypeDesc set. That makes TypeDescriptor use the type's own metadata
 * instead of calling back into this object. Properties are built from m_props instead, one
 * read-only string descriptor per item keyed by its description text. Values are read and written
 * through propertyValueStr and setPropertyValueStr.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using MagiQpdSrv;

namespace QProductProperties
{
    class CPropertyProduct : ICustomTypeDescriptor
    {
        /// <summary>
        /// Filled by addProperties; items are matched by desc, which acts as the property name.
        /// </summary>
        protected List<CPropertyItem> m_props;

        /// <summary>
        /// Built on the first GetProperties call and then reused, so properties added later do not
        /// appear in it.
        /// </summary>
        protected PropertyDescriptorCollection m_ProductProps;


        public CPropertyProduct()
        {
            m_props = new List<CPropertyItem>();
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // The attribute filter is ignored, so every property is returned.
            return GetProperties();
        }

        public PropertyDescriptorCollection GetProperties()
        {
            if (m_ProductProps == null)
            {
                m_ProductProps = new PropertyDescriptorCollection(null);
                CategoryAttribute[] attrs = null;
                foreach (CPropertyItem pItem in m_props)
                    m_ProductProps.Add(new CProductPropertyDescriptor(pItem.desc, attrs));
            }

            return m_ProductProps;
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            // All descriptors read values from this object, so it owns every property.
            return this;
        }

        public void addProperties(List<CPropertyItem> props)
        {
            m_props.AddRange(props);
        }

        public string propertyValueStr(string propName)
        {
            // Returns the first item with a matching name, or an empty string when none matches.
            foreach (CPropertyItem pItem in m_props)
            {
                if (pItem.desc == propName)
                    return pItem.txtValue;
            }
            return string.Empty;
        }

        public void setPropertyValueStr(string propName, string value)
        {
            // Every item with the name is updated, not just the first.
            foreach (CPropertyItem pItem in m_props)
            {
                if (pItem.desc == propName)
                    pItem.txtValue = value;
            }
        }
    }
}
