/*
 * Metadata and delegate types for JSON import, export and wrapper creation. PropertyMetadata holds
 * a reflected member, its type and a field flag. Internal delegates work on object, while the
 * public ones are generic.
 */
using System;
using System.Reflection;

namespace LitJson
{
    internal struct PropertyMetadata
    {
        public MemberInfo Info;
        public bool       IsField;
        public Type       Type;
    }

    internal delegate object ImporterFunc(object input);

    public delegate TValue ImporterFunc<TJson,TValue>(TJson input);

    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);
    internal delegate void ExporterFunc(object obj, JsonWriter writer);

    public delegate IJsonWrapper WrapperFactory();
}
