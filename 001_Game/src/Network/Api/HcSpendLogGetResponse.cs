/*
 * Holds the spend-log list returned by the server. The static constructor prepares MsgPack
 * serialization for the type once, and UnPack returns null for null bytes or otherwise
 * deserializes them in the given format.
 */
using MsgPack.Serialization;
using System;
using Network;


namespace Network.Api
{
    [Serializable]
    public class HcSpendLogGetResponse:MessageBase
    {
        [MessagePackMember(0)]
        public HcSpendLog[] list;
      static HcSpendLogGetResponse(){
        Util.MsgPackManager.PrepareType< HcSpendLogGetResponse >();
      }

      public static HcSpendLogGetResponse UnPack( byte[] bytes, Util.SerializeType serializeType ){
        if( bytes == null ){
          return null;
        }
        return Util.SerializationUtil.Unpack< HcSpendLogGetResponse >( bytes, serializeType );
      }
    }
}
