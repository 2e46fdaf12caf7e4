/*
 * Base for request parameter objects. The public instance fields are the parameters:
 * PutRequestParam fills them by name, and ToRequestParam reads them back for HTTPRequest to send.
 * HTTPRequest sets isSuccess and the raw Curl object during the call.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Engine.HTTP
{
    /* 请求参数描述 */
    public abstract class RequestDescription : BaseDataObject
    {
        protected object _rawData;

        public RequestDescription() { }

        public bool isSuccess { get; set; }

        public void SetRawData(object data)
        {
            _rawData = data;
        }

        public virtual void PutRequestParam(Dictionary<string, object> args)
        {
            foreach (var arg in args)
            {
                FieldInfo field = GetType().GetField(arg.Key, BindingFlags.Public | BindingFlags.Instance);
                // Unknown keys are logged and skipped; a value the field rejects is logged and
                // rethrown, leaving the fields set before it already changed.
                if (field != null)
                {
                    try
                    {
                        field.SetValue(this, arg.Value);
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.LogError("fail to set value for " + arg.Key + " to type " + GetType() + " error: " + e.Message);
                        throw e;
                    }
                }
                else
                {
                    UnityEngine.Debug.LogError("try to set value to " + arg.Key + " but field not exists.");
                }
            }
        }

        public virtual Dictionary<string, object> ToRequestParam()
        {
            Dictionary<string, object> map = new Dictionary<string, object>();

            // Only public instance fields are included, so isSuccess and _rawData are never sent;
            // null values are kept here and dropped by HTTPRequest.
            FieldInfo[] fields = GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
            foreach (var field in fields)
            {
                map.Add(field.Name, field.GetValue(this));
            }

            return map;
        }
    }
}
