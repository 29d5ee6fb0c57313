/*
 * Account message-id enum for protobuf-net and XmlSerializer, numbered consecutively from 4353 to
 * 4356; each ProtoEnum Value equals its C# constant and each name matches its identifier.
 */
using System.Xml.Serialization;
using ProtoBuf;

namespace pelvavio.game
{
	[global::ProtoBuf.ProtoContract(Name=@"kAccount")]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName="kAccount")]
	public enum kAccount
	{
        
		/// <summary>
		/// Shares the value 4353 with SS.kMessageSS_GetSSInfo_C.
		/// </summary>
		[global::ProtoBuf.ProtoEnum(Name=@"kMessageAccount_GetMacAccountInfo_C", Value=4353)]
		[global::System.Xml.Serialization.XmlEnumAttribute("kMessageAccount_GetMacAccountInfo_C")]
		kMessageAccount_GetMacAccountInfo_C = 4353,
		[global::ProtoBuf.ProtoEnum(Name=@"kMessageAccount_MacAccountInfoNoti_S", Value=4354)]
		[global::System.Xml.Serialization.XmlEnumAttribute("kMessageAccount_MacAccountInfoNoti_S")]
		kMessageAccount_MacAccountInfoNoti_S = 4354,
		/// <summary>
		/// Members come in pairs, a _C id followed by a _S id one higher, e.g. UploadScore_C 4355
		/// and UploadScoreNoti_S 4356.
		/// </summary>
		[global::ProtoBuf.ProtoEnum(Name=@"kMessageAccount_UploadScore_C", Value=4355)]
		[global::System.Xml.Serialization.XmlEnumAttribute("kMessageAccount_UploadScore_C")]
		kMessageAccount_UploadScore_C = 4355,
		[global::ProtoBuf.ProtoEnum(Name=@"kMessageAccount_UploadScoreNoti_S", Value=4356)]
		[global::System.Xml.Serialization.XmlEnumAttribute("kMessageAccount_UploadScoreNoti_S")]
		kMessageAccount_UploadScoreNoti_S = 4356
	}
	
}
