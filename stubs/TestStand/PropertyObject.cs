// Stand-in for TestStand's PropertyObject (NationalInstruments.TestStand.Interop.API): a tree of named
// values (string, number, boolean, container, array) looked up by dotted paths. As in TestStand, a
// missing path or a value of another type raises a COMException; PropOption_InsertIfMissing creates
// what a set needs. The host (example, tests) builds trees from JSON and prints them back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using Newtonsoft.Json.Linq;

namespace NationalInstruments.TestStand.Interop.API
{
    /// <summary>
    /// Only four value types exist in this stub; TestStand's PropertyValueTypes has further kinds,
    /// such as references.
    /// </summary>
    public enum PropertyValueTypes
    {
        PropValType_Number,
        PropValType_String,
        PropValType_Boolean,
        PropValType_Container
    }

    [Flags]
    public enum PropertyOptions
    {
        PropOption_NoOptions = 0,
        PropOption_InsertIfMissing = 1
    }

    public class PropertyObject
    {
        private const int UnknownPropertyError = unchecked((int)0x80040000);
        private const int TypeMismatchError = unchecked((int)0x80040001);

        private readonly List<PropertyObject> _children = new List<PropertyObject>();
        private readonly List<PropertyObject> _elements = new List<PropertyObject>();
        private PropertyValueTypes _type;
        private bool _isArray;
        private object _value;

        public PropertyObject()
            : this(PropertyValueTypes.PropValType_Container, false)
        {
        }

        internal PropertyObject(PropertyValueTypes type, bool isArray)
        {
            _type = type;
            _isArray = isArray;
            _value = DefaultValue(type);
        }

        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// The getters here ignore options, and only the setters read the insert flag; TestStand
        /// applies the PropertyOptions flags passed to any of these calls.
        /// </summary>
        public string GetValString(string lookupString, int options) => (string)Get(lookupString, PropertyValueTypes.PropValType_String);

        public double GetValNumber(string lookupString, int options) => (double)Get(lookupString, PropertyValueTypes.PropValType_Number);

        public bool GetValBoolean(string lookupString, int options) => (bool)Get(lookupString, PropertyValueTypes.PropValType_Boolean);

        public void SetValString(string lookupString, int options, string newValue) => Set(lookupString, options, PropertyValueTypes.PropValType_String, newValue ?? string.Empty);

        public void SetValNumber(string lookupString, int options, double newValue) => Set(lookupString, options, PropertyValueTypes.PropValType_Number, newValue);

        public void SetValBoolean(string lookupString, int options, bool newValue) => Set(lookupString, options, PropertyValueTypes.PropValType_Boolean, newValue);

        public bool Exists(string lookupString, int options) => Find(lookupString, false) != null;

        public PropertyObject GetPropertyObject(string lookupString, int options)
        {
            return Find(lookupString, false) ?? throw Missing(lookupString);
        }

        public void SetPropertyObject(string lookupString, int options, PropertyObject newValue)
        {
            int dot = lookupString.LastIndexOf('.');
            string name = lookupString.Substring(dot + 1);
            PropertyObject parent = dot < 0 ? this : Find(lookupString.Substring(0, dot), Inserts(options)) ?? throw Missing(lookupString);
            int index = parent._children.FindIndex(child => SameName(child.Name, name));
            if (index < 0 && !Inserts(options))
            {
                throw Missing(lookupString);
            }

            newValue.Name = name;
            if (index < 0)
            {
                parent._children.Add(newValue);
            }
            else
            {
                parent._children[index] = newValue;
            }
        }

        /// <summary>
        /// Elements of an array; for a container, its subproperties in order.
        /// </summary>
        public int GetNumElements()
        {
            if (_isArray)
            {
                return _elements.Count;
            }
            if (_type == PropertyValueTypes.PropValType_Container)
            {
                return _children.Count;
            }
            throw new COMException($"'{Name}' is not an array.", TypeMismatchError);
        }

        public PropertyObject GetPropertyObjectByOffset(int arrayOffset, int options)
        {
            List<PropertyObject> items = _isArray ? _elements : _children;
            if (arrayOffset < 0 || arrayOffset >= GetNumElements())
            {
                throw new COMException($"Offset {arrayOffset} is out of the bounds of '{Name}'.", UnknownPropertyError);
            }
            return items[arrayOffset];
        }

        public double GetValNumberByOffset(int arrayOffset, int options)
        {
            return GetPropertyObjectByOffset(arrayOffset, options).GetValNumber(string.Empty, options);
        }

        public void SetValStringByOffset(int arrayOffset, int options, string newValue)
        {
            var element = new PropertyObject(PropertyValueTypes.PropValType_String, false) { _value = newValue ?? string.Empty };
            SetPropertyObjectByOffset(arrayOffset, options, element);
        }

        public void SetPropertyObjectByOffset(int arrayOffset, int options, PropertyObject newValue)
        {
            if (!_isArray)
            {
                throw new COMException($"'{Name}' is not an array.", TypeMismatchError);
            }
            if (arrayOffset == _elements.Count && Inserts(options))
            {
                _elements.Add(newValue);
            }
            else if (arrayOffset >= 0 && arrayOffset < _elements.Count)
            {
                _elements[arrayOffset] = newValue;
            }
            else
            {
                throw new COMException($"Offset {arrayOffset} is out of the bounds of '{Name}'.", UnknownPropertyError);
            }
        }

        /// <summary>
        /// The value as text; the format string and the value-format flag are not interpreted.
        /// </summary>
        public string GetFormattedValue(string lookupString, int options, string formatString, bool useValueFormatIfDefined)
        {
            PropertyObject property = Find(lookupString, false) ?? throw Missing(lookupString);
            if (property._isArray || property._type == PropertyValueTypes.PropValType_Container)
            {
                throw new COMException($"'{lookupString}' has no single value to format.", TypeMismatchError);
            }
            return Convert.ToString(property._value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Builds a tree from JSON: objects are containers, arrays are arrays, numbers are numbers.
        /// </summary>
        public static PropertyObject FromJson(string json) => FromToken(JToken.Parse(json));

        public static PropertyObject FromToken(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var container = new PropertyObject();
                    foreach (JProperty property in ((JObject)token).Properties())
                    {
                        PropertyObject child = FromToken(property.Value);
                        child.Name = property.Name;
                        container._children.Add(child);
                    }
                    return container;
                case JTokenType.Array:
                    var items = token.Select(FromToken).ToList();
                    var array = new PropertyObject(items.Count > 0 ? items[0]._type : PropertyValueTypes.PropValType_Number, true);
                    for (int i = 0; i < items.Count; i++)
                    {
                        array.SetPropertyObjectByOffset(i, (int)PropertyOptions.PropOption_InsertIfMissing, items[i]);
                    }
                    return array;
                case JTokenType.Integer:
                case JTokenType.Float:
                    return new PropertyObject(PropertyValueTypes.PropValType_Number, false) { _value = token.Value<double>() };
                case JTokenType.Boolean:
                    return new PropertyObject(PropertyValueTypes.PropValType_Boolean, false) { _value = token.Value<bool>() };
                case JTokenType.Null:
                    return new PropertyObject();
                default:
                    return new PropertyObject(PropertyValueTypes.PropValType_String, false) { _value = token.ToString() };
            }
        }

        public JToken ToJson()
        {
            if (_isArray)
            {
                return new JArray(_elements.Select(element => element.ToJson()));
            }
            if (_type == PropertyValueTypes.PropValType_Container || _children.Count > 0)
            {
                return new JObject(_children.Select(child => new JProperty(child.Name, child.ToJson())));
            }
            return new JValue(_value);
        }

        private object Get(string lookupString, PropertyValueTypes type)
        {
            PropertyObject property = Find(lookupString, false) ?? throw Missing(lookupString);
            if (property._isArray || property._type != type)
            {
                throw new COMException($"'{lookupString}' is not of type {type}.", TypeMismatchError);
            }
            return property._value;
        }

        private void Set(string lookupString, int options, PropertyValueTypes type, object value)
        {
            PropertyObject property = Find(lookupString, Inserts(options), type) ?? throw Missing(lookupString);
            if (property._isArray || property._type != type)
            {
                throw new COMException($"'{lookupString}' is not of type {type}.", TypeMismatchError);
            }
            property._value = value;
        }

        /// <summary>
        /// Follows a dotted path; "" is this object. With insert, missing containers are made on the
        /// way and the last name is made with the given type.
        /// </summary>
        private PropertyObject Find(string lookupString, bool insert, PropertyValueTypes leafType = PropertyValueTypes.PropValType_Container)
        {
            if (string.IsNullOrEmpty(lookupString))
            {
                return this;
            }

            string[] names = lookupString.Split('.');
            PropertyObject current = this;
            for (int i = 0; i < names.Length; i++)
            {
                PropertyObject next = current._children.FirstOrDefault(child => SameName(child.Name, names[i]));
                if (next == null)
                {
                    if (!insert)
                    {
                        return null;
                    }
                    next = new PropertyObject(i == names.Length - 1 ? leafType : PropertyValueTypes.PropValType_Container, false) { Name = names[i] };
                    if (current._type != PropertyValueTypes.PropValType_Container && !current._isArray)
                    {
                        current._type = PropertyValueTypes.PropValType_Container;
                    }
                    current._children.Add(next);
                }
                current = next;
            }
            return current;
        }

        private static object DefaultValue(PropertyValueTypes type)
        {
            switch (type)
            {
                case PropertyValueTypes.PropValType_Number: return 0.0;
                case PropertyValueTypes.PropValType_String: return string.Empty;
                case PropertyValueTypes.PropValType_Boolean: return false;
                default: return null;
            }
        }

        private static bool Inserts(int options) => (options & (int)PropertyOptions.PropOption_InsertIfMissing) != 0;

        private static bool SameName(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        private static COMException Missing(string lookupString) => new COMException($"Unknown variable or property name '{lookupString}'.", UnknownPropertyError);
    }
}
