/*
 * Base for the response types that HTTPRequest fills from the reply JSON.
 */
namespace Engine.HTTP
{
    /* web 请求响应结果 */
    public abstract class ResponseObject : BaseDataObject
    {
        public ResponseObject() { }
    }
}
