// Stand-in for the game's HG library: the serialized fields of entity-state configurations, the
// string serializer for their values, and EnsureComponent.
using System;
using System.Globalization;
using UnityEngine;

namespace HG
{
    public static class GeneralSerializer
    {
        public struct SerializedValue
        {
            public UnityEngine.Object objectValue;
            public string stringValue;
        }

        public struct SerializedField
        {
            public string fieldName;
            public SerializedValue fieldValue;
        }

        public class SerializedFieldCollection
        {
            public SerializedField[] serializedFields = new SerializedField[0];

            /// <summary>
            /// A reference to the entry of that name, added empty where there is none.
            /// </summary>
            public ref SerializedField GetOrCreateField(string fieldName)
            {
                int index = Array.FindIndex(serializedFields, field => field.fieldName == fieldName);
                if (index < 0)
                {
                    index = serializedFields.Length;
                    Array.Resize(ref serializedFields, index + 1);
                    serializedFields[index].fieldName = fieldName;
                }

                return ref serializedFields[index];
            }
        }

        /// <summary>
        /// Numbers, bools and strings, as text in the invariant culture.
        /// </summary>
        public static class StringSerializer
        {
            public static bool CanSerializeType(Type type)
            {
                TypeCode code = Type.GetTypeCode(type);
                return code == TypeCode.Boolean || code == TypeCode.String || (code >= TypeCode.SByte && code <= TypeCode.Decimal);
            }

            public static string Serialize(Type type, object value)
            {
                return Convert.ToString(Convert.ChangeType(value, type, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            }
        }
    }

    public static class GameObjectExtensions
    {
        public static T EnsureComponent<T>(this GameObject gameObject) where T : Component, new()
        {
            return gameObject.TryGetComponent(out T component) ? component : gameObject.AddComponent<T>();
        }
    }
}
