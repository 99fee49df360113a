/*
 * Describes one product property to a property grid as a read-only string, named by the property's
 * description text. Values are fetched by name from a CPropertyProduct on each read, so the grid
 * shows the item's current text; any other component shows an empty string.
 * CPropertyProduct.GetProperties creates one of these per property item.
 */
using System;
using System.ComponentModel;

namespace QProductProperties
{
    class CProductPropertyDescriptor : PropertyDescriptor
    {
        public CProductPropertyDescriptor(string name, Attribute[] attrs) : base(name, attrs)
        {
        }

        /// <summary>
        /// Only product components can be reset, and resetting clears the property's text to an
        /// empty string.
        /// </summary>
        public override bool CanResetValue(object component)
        {
            return component is CPropertyProduct;
        }

        public override Type ComponentType
        {
            get { return typeof(CPropertyProduct); }
        }

        public override object GetValue(object component)
        {
            if (component is CPropertyProduct)
            {
                CPropertyProduct pProp = component as CPropertyProduct;
                // Lookup uses the descriptor name, so when names repeat, only the first match's
                // value is shown.
                return pProp.propertyValueStr(this.Name);
            }

            return string.Empty;
        }

        public override bool IsReadOnly
        {
            get { return true; }
        }

        public override Type PropertyType
        {
            get { return typeof(string); }
        }

        public override void ResetValue(object component)
        {
            if (component is CPropertyProduct)
            {
                CPropertyProduct pProp = component as CPropertyProduct;
                pProp.setPropertyValueStr(this.Name, "");
            }
        }

        public override bool ShouldSerializeValue(object component)
        {
            return true;
        }

        public override void SetValue(object component, object value)
        {
            if (component is CPropertyProduct)
            {
                CPropertyProduct pProp = component as CPropertyProduct;
                pProp.setPropertyValueStr(this.Name, "");
            }
        }

        public override string Description
        {
            get
            {
                return string.Empty;
            }
        }

        public override string DisplayName
        {
            get
            {
                return this.Name;
            }
        }
    }
}
