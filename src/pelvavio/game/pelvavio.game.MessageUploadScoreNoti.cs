/*
 * Defines a notification message carrying a kAccount id, a percent and a rank, serializable by
 * protobuf-net and XmlSerializer. The constructor presets id to kMessageAccount_UploadScoreNoti_S
 * and the two numbers to 0, matching their DefaultValue attributes. protobuf-net therefore skips
 * any field left at its default. The tags are 1 for id, 2 for percent and 3 for rank.
 */
namespace pelvavio.game
{
    using System;
    using System.ComponentModel;
    using System.Xml.Serialization;
    using ProtoBuf;
    using UnityEngine;

    [XmlType(TypeName="MessageUploadScoreNoti"), Serializable, ProtoContract(Name="MessageUploadScoreNoti")]
    public class MessageUploadScoreNoti : IExtensible
    {
        [SerializeField]
        private kAccount _id;
        [SerializeField]
        private int _percent;
        [SerializeField]
        private int _rank;
        private IExtension extensionObject;

        public MessageUploadScoreNoti()
        {
            this._id = kAccount.kMessageAccount_UploadScoreNoti_S;
            this._rank = 0;
            this._percent = 0;
        }

        [XmlElement("id", Order=1), ProtoMember(1, IsRequired=false, Name="id", DataFormat=DataFormat.TwosComplement), DefaultValue(kAccount.kMessageAccount_UploadScoreNoti_S)]
        public kAccount id
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }

        /// <summary>
        /// Tag 2 is a plain varint, so a negative percent is written with the full ten-byte
        /// encoding.
        /// </summary>
        [DefaultValue(0), ProtoMember(2, IsRequired=false, Name="percent", DataFormat=DataFormat.TwosComplement), XmlElement("percent", Order=2)]
        public int percent
        {
            get
            {
                return this._percent;
            }
            set
            {
                this._percent = value;
            }
        }

        [DefaultValue(0), ProtoMember(3, IsRequired=false, Name="rank", DataFormat=DataFormat.TwosComplement), XmlElement("rank", Order=3)]
        public int rank
        {
            get
            {
                return this._rank;
            }
            set
            {
                this._rank = value;
            }
        }

        /// <summary>
        /// Hands protobuf-net the store for fields this contract does not declare, creating it only
        /// on request.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
