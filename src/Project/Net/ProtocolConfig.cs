using System;
using System.Collections.Generic;

namespace Project.Net
{
    /// <summary>
    /// Keeps a two-way table between protocol ids and message types. Init fills it; receivers use
    /// it to pick the type to deserialize, and senders use it to pick the id to stamp on a message.
    /// </summary>
    public class ProtocolConfig
    {
        private static Dictionary<int, Type> _id2TypeDic = new Dictionary<int, Type>();
        private static Dictionary<Type, int> _type2IDDic = new Dictionary<Type, int>();
		//CmdId 的定义写在config里
        public static void Init()
        {
			// Init runs from every NetworkInstance.Awake, and AddPair overwrites existing entries,
			// so repeating it is harmless.
			AddPair((int)pelvavio.game.kAccount.kMessageAccount_UploadScore_C, typeof(pelvavio.game.MessageUploadScoreReq));
			AddPair((int)pelvavio.game.kAccount.kMessageAccount_UploadScoreNoti_S, typeof(pelvavio.game.MessageUploadScoreNoti));
		}

        public static void AddPair(int protocolID, Type type)
        {
            // Mapping an id to a different type leaves the old type's reverse entry in place.
            _id2TypeDic[protocolID] = type;
            _type2IDDic[type] = protocolID;
        }

        /// <summary>
        /// An unknown id gives null, which makes TCPConnectionAsync drop the packet.
        /// </summary>
        public static Type GetProtocolType(int id)
        {
            if (_id2TypeDic.ContainsKey(id))
                return _id2TypeDic[id];
            else
                return null;
        }

        public static int GetProtocolID(Type type)
        {
            if (_type2IDDic.ContainsKey(type))
                return _type2IDDic[type];
            else
                return 0;
        }
    }
}
