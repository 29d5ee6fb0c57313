/*
 * Message-id enum named identically for protobuf-net and XmlSerializer, with explicit values.
 */
using System.Xml.Serialization;
using ProtoBuf;
namespace pelvavio
{
    [global::ProtoBuf.ProtoContract(Name=@"SS")]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName="SS")]
    public enum SS
    {
        /// <summary>
        /// kAccount reuses 4353 and 4354, so a raw number alone does not say which enum it belongs
        /// to.
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name=@"kMessageSS_GetSSInfo_C", Value=4353)]
        [global::System.Xml.Serialization.XmlEnumAttribute("kMessageSS_GetSSInfo_C")]
        kMessageSS_GetSSInfo_C = 4353,
        [global::ProtoBuf.ProtoEnum(Name=@"kMessageSS_SSNoti_S", Value=4354)]
        [global::System.Xml.Serialization.XmlEnumAttribute("kMessageSS_SSNoti_S")]
        kMessageSS_SSNoti_S = 4354,
    }
}
