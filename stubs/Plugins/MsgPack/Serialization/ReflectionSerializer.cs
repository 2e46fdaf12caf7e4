// Stands in for MsgPack.Cli's generated serializers: packs any type by reflection, objects by [MessagePackMember] ids.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace MsgPack.Serialization
{
    internal sealed class ReflectionSerializer<T> : MessagePackSerializer<T>
    {
        public ReflectionSerializer(SerializationContext ownerContext) : base(ownerContext)
        {
        }

        protected override void PackToCore(Packer packer, T objectTree)
        {
            Reflection.Pack(packer, objectTree, typeof(T), OwnerContext);
        }

        protected override T UnpackFromCore(Unpacker unpacker)
        {
            return (T)Reflection.Unpack(unpacker, typeof(T), OwnerContext);
        }
    }

    internal static class Reflection
    {
        private sealed class Member
        {
            public int Id;
            public string Name;
            public Type Type;
            public FieldInfo Field;
            public PropertyInfo Property;

            public object Get(object o)
            {
                return Field != null ? Field.GetValue(o) : Property.GetValue(o);
            }

            public void Set(object o, object v)
            {
                if (Field != null) Field.SetValue(o, v); else Property.SetValue(o, v);
            }
        }

        private sealed class Layout
        {
            public Member[] Members;
            public Member[] ById;
            public Dictionary<string, Member> ByName;
        }

        private static readonly ConcurrentDictionary<Type, Layout> layouts = new ConcurrentDictionary<Type, Layout>();

        // Members with [MessagePackMember] by id; without any, the public fields and properties in declaration order.
        private static Layout GetLayout(Type t)
        {
            return layouts.GetOrAdd(t, type =>
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                var all = type.GetFields(flags).Where(f => !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsDefined(typeof(CompilerGeneratedAttribute)))
                    .Select(f => new Member { Name = f.Name, Type = f.FieldType, Field = f })
                    .Concat(type.GetProperties(flags).Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
                    .Select(p => new Member { Name = p.Name, Type = p.PropertyType, Property = p }))
                    .ToList();
                var tagged = all.Where(m => Attr(m) != null).ToList();
                Member[] members;
                if (tagged.Count > 0)
                {
                    tagged.ForEach(m => m.Id = Attr(m).Id);
                    members = tagged.OrderBy(m => m.Id).ToArray();
                }
                else
                {
                    members = all.Where(m => m.Field != null ? m.Field.IsPublic : m.Property.GetMethod.IsPublic && m.Property.SetMethod.IsPublic)
                        .OrderBy(m => ((MemberInfo)m.Field ?? m.Property).MetadataToken).ToArray();
                    for (int i = 0; i < members.Length; i++) members[i].Id = i;
                }
                var byId = new Member[members.Length == 0 ? 0 : members[members.Length - 1].Id + 1];
                foreach (var m in members) byId[m.Id] = m;
                return new Layout { Members = members, ById = byId, ByName = members.ToDictionary(m => m.Name) };
            });
        }

        private static MessagePackMemberAttribute Attr(Member m)
        {
            return ((MemberInfo)m.Field ?? m.Property).GetCustomAttribute<MessagePackMemberAttribute>();
        }

        // The element types of the generic collection interface `definition` that t implements, or null.
        private static Type[] Args(Type t, Type definition)
        {
            var i = (t.IsGenericType && t.GetGenericTypeDefinition() == definition) ? t
                : t.GetInterfaces().FirstOrDefault(x => x.IsGenericType && x.GetGenericTypeDefinition() == definition);
            return i == null ? null : i.GetGenericArguments();
        }

        private static void PackItem(Packer p, object v, Type declared, SerializationContext c)
        {
            var t = v != null && (declared == typeof(object) || declared.IsInterface || declared.IsAbstract) ? v.GetType() : declared;
            MessagePackSerializer.Get(Nullable.GetUnderlyingType(t) ?? t, c).PackObject(p, v);
        }

        private static object UnpackItem(Unpacker u, Type t, SerializationContext c)
        {
            if (!u.Read()) throw new System.Runtime.Serialization.SerializationException("Unexpected end of data reading " + t);
            var underlying = Nullable.GetUnderlyingType(t);
            return underlying != null && u.LastReadData.IsNil ? null : MessagePackSerializer.Get(underlying ?? t, c).UnpackObject(u);
        }

        public static void Pack(Packer p, object v, Type t, SerializationContext c)
        {
            t = Nullable.GetUnderlyingType(t) ?? t;
            if (t.IsEnum)
            {
                p.Write(c.EnumSerializationMethod == EnumSerializationMethod.ByName ? v.ToString() : Convert.ChangeType(v, Enum.GetUnderlyingType(t)));
            }
            else if (t.IsPrimitive || v is string || v is byte[])
            {
                p.Write(v is char ? (object)(int)(char)v : v);
            }
            else if (v is IDictionary d)
            {
                var a = Args(t, typeof(IDictionary<,>)) ?? new[] { typeof(object), typeof(object) };
                p.PackMapHeader(d.Count);
                foreach (DictionaryEntry e in d)
                {
                    PackItem(p, e.Key, a[0], c);
                    PackItem(p, e.Value, a[1], c);
                }
            }
            else if (v is IList l)
            {
                var e = t.IsArray ? t.GetElementType() : (Args(t, typeof(IList<>)) ?? new[] { typeof(object) })[0];
                p.PackArrayHeader(l.Count);
                foreach (var x in l) PackItem(p, x, e, c);
            }
            else
            {
                var layout = GetLayout(t);
                if (c.SerializationMethod == SerializationMethod.Map)
                {
                    p.PackMapHeader(layout.Members.Length);
                    foreach (var m in layout.Members)
                    {
                        // Map keys here are always the member names, whereas MsgPack.Cli uses the
                        // Name set on [MessagePackMember] when one is given.
                        p.Write(m.Name);
                        PackItem(p, m.Get(v), m.Type, c);
                    }
                }
                else
                {
                    p.PackArrayHeader(layout.ById.Length);
                    foreach (var m in layout.ById)
                    {
                        if (m == null) p.Write(null); else PackItem(p, m.Get(v), m.Type, c);
                    }
                }
            }
        }

        /// <summary>
        /// A type with no parameterless constructor is created uninitialized here, so no
        /// constructor or field initializer runs. MsgPack.Cli instead requires a default or
        /// deserialization constructor.
        /// </summary>
        private static object New(Type t)
        {
            return t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        public static object Unpack(Unpacker u, Type t, SerializationContext c)
        {
            t = Nullable.GetUnderlyingType(t) ?? t;
            var o = u.LastReadData.Value;
            if (t.IsEnum)
            {
                return o is string s ? Enum.Parse(t, s, true) : Enum.ToObject(t, o);
            }
            if (t == typeof(string))
            {
                return o is byte[] b ? Encoding.UTF8.GetString(b) : Convert.ToString(o, CultureInfo.InvariantCulture);
            }
            if (t == typeof(byte[]) && !u.IsArrayHeader)
            {
                return o as byte[] ?? Encoding.UTF8.GetBytes((string)o);
            }
            if (t.IsPrimitive)
            {
                return Convert.ChangeType(o, t, CultureInfo.InvariantCulture);
            }
            if (t == typeof(object) && !u.IsArrayHeader && !u.IsMapHeader)
            {
                return o;
            }
            var n = Convert.ToInt32(o);
            if (u.IsMapHeader)
            {
                var a = t == typeof(object) ? new[] { t, t } : Args(t, typeof(IDictionary<,>));
                if (a != null)
                {
                    var d = (IDictionary)(t == typeof(object) ? new Dictionary<object, object>() : New(t));
                    for (int i = 0; i < n; i++)
                    {
                        var k = UnpackItem(u, a[0], c);
                        d[k] = UnpackItem(u, a[1], c);
                    }
                    return d;
                }
                var obj = New(t);
                var byName = GetLayout(t).ByName;
                for (int i = 0; i < n; i++)
                {
                    var key = (string)UnpackItem(u, typeof(string), c);
                    if (key != null && byName.TryGetValue(key, out var m))
                    {
                        m.Set(obj, UnpackItem(u, m.Type, c));
                    }
                    else
                    {
                        u.Read();
                        u.SkipChildren();
                    }
                }
                return obj;
            }
            if (u.IsArrayHeader)
            {
                if (t.IsArray || t == typeof(object))
                {
                    var e = t == typeof(object) ? t : t.GetElementType();
                    var array = Array.CreateInstance(e, n);
                    for (int i = 0; i < n; i++) array.SetValue(UnpackItem(u, e, c), i);
                    return array;
                }
                if (typeof(IList).IsAssignableFrom(t))
                {
                    var e = (Args(t, typeof(IList<>)) ?? new[] { typeof(object) })[0];
                    var list = (IList)New(t);
                    for (int i = 0; i < n; i++) list.Add(UnpackItem(u, e, c));
                    return list;
                }
                var obj = New(t);
                var byId = GetLayout(t).ById;
                for (int i = 0; i < n; i++)
                {
                    var m = i < byId.Length ? byId[i] : null;
                    if (m != null)
                    {
                        m.Set(obj, UnpackItem(u, m.Type, c));
                    }
                    else
                    {
                        u.Read();
                        u.SkipChildren();
                    }
                }
                return obj;
            }
            throw new System.Runtime.Serialization.SerializationException("Cannot unpack " + t + " from " + o);
        }
    }
}
