using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace Tools
{
    /// <summary>
    /// Binder for a BinaryFormatter that reads back only the types it is given: a stream that
    /// names any other type stops with a SerializationException, as a damaged file does. Types
    /// are matched by name and assembly name whatever the version that wrote them, as the
    /// formatter itself does.
    /// </summary>
    public class KnownTypesBinder : SerializationBinder
    {
        private Dictionary<string, Type> KnownTypes = new Dictionary<string, Type>();

        public KnownTypesBinder(params Type[] knownTypes)
        {
            foreach (Type type in knownTypes)
            {
                KnownTypes[Key(type.Assembly.FullName, type.FullName)] = type;
            }
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type;
            if (!KnownTypes.TryGetValue(Key(assemblyName, typeName), out type))
            {
                throw new SerializationException("Unexpected type " + typeName + " in the stream");
            }
            return type;
        }

        private static string Key(string assemblyName, string typeName)
        {
            return Regex.Replace(typeName + ", " + assemblyName, @", (Version|Culture|PublicKeyToken)=[^,\]]*", "");
        }
    }
}
