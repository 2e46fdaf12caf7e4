// Stands in for the packing formats a request or master data may travel in; Undefined defers to Config.
namespace Network.Util
{
	public enum SerializeType { Undefined, MsgPackCliArray, MsgPackCliMap, JsonUtility }
}
