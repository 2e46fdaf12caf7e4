/*
 * Base for request and response objects. It serializes itself with LitJson and prints all of its
 * fields for logging. It fills itself from JSON by letting JsonMapper build a fresh instance of
 * the runtime type, then copying that instance's public fields and writable properties onto this
 * one.
 */
using System.Reflection;
using LitJson;

namespace Engine.HTTP
{
    /* 请求、响应结果基类 */
    public abstract class BaseDataObject
    {
        /// <summary>
        /// The ToObject overload that takes a string and does not return JsonData, found by
        /// reflection in the constructor and made generic over the concrete type in BuildFromJson.
        /// </summary>
        protected MethodInfo _jsonToObject;

        public BaseDataObject()
        {
            // LitJson.JsonMapper.ToObject(jsonString) 
            // 需要依赖AOT Generic类型分析工具，把所有 IOS 平台需要使用到的泛型都提前添加到代码中。否则会报错 ExecutionEngineException: Attempting to call method 'System.Int32 LitJson.JsonMapper::Process` at runtime。
            if (_jsonToObject == null)
            {
                MethodInfo[] methods = typeof(JsonMapper).GetMethods();
                foreach (var method in methods)
                {
                    if (method.Name == "ToObject"
                        && method.ReturnType != typeof(JsonData)
                        && method.GetParameters()[0].ParameterType == typeof(string))
                    {
                        _jsonToObject = method;
                        break;
                    }
                }
            }
        }

        public virtual string ToJson()
        {
            return JsonMapper.ToJson(this);
        }

        public override string ToString()
        {
            FieldInfo[] fields = GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);

            string ret = "{  __" + GetType().ToString() + "__ ";
            foreach (FieldInfo field in fields)
            {
                ret += field.Name + " : " + field.GetValue(this) + ", ";
            }
            ret += " }";

            return ret;
        }

        protected bool CopyParam(BaseDataObject source)
        {
            // Copies only from an object of exactly the same runtime type; otherwise nothing
            // changes and false is returned.
            if (GetType() != source.GetType()) return false;

            FieldInfo[] fs = source.GetType().GetFields();
            foreach (var f in fs)
            {
                f.SetValue(this, f.GetValue(source));
            }

            var pros = source.GetType().GetProperties();
            foreach (var p in pros)
            {
                if (p.CanWrite)
                {
                    p.SetValue(this, p.GetValue(source, null), null);
                }
            }

            return true;
        }

        public virtual void BuildFromJson(string jsonString)
        {
            // The target passed to Invoke is ignored for a static method, and the parsed copy then
            // overwrites this object's public members.
            CopyParam(_jsonToObject.MakeGenericMethod(GetType()).Invoke(this, new object[] { jsonString }) as BaseDataObject);
        }
    }
}
