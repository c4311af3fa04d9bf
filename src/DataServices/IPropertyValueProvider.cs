using System.Globalization;
using System.Reflection;

namespace Special.DataServices
{
	/// <summary>
	/// Reads and writes properties that are described at run time rather than compiled.
	/// </summary>
	public interface IPropertyValueProvider
	{
		bool CanReadProperty( PropertyInfo propertyInfo );
		bool CanWriteProperty( PropertyInfo propertyInfo );
		ParameterInfo[] GetIndexParameters( PropertyInfo propertyInfo );
		object GetPropertyValue( PropertyInfo propertyInfo, object instance, object[] index, CultureInfo culture );
		void SetPropertyValue( PropertyInfo propertyInfo, object instance, object value, object[] index, CultureInfo culture );
	}
}
