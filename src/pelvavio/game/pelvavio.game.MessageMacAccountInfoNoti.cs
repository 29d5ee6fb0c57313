/*
 * Defines a notification message with a kAccount id, a character id and a score, serializable by
 * protobuf-net and XmlSerializer. The wire tags and XML orders are 1 for id, 2 for charid and 3
 * for score, whatever order the properties are declared in. Unknown fields read from the wire go
 * to the extension object.
 */
namespace pelvavio.game
{
    using System;
    using System.ComponentModel;
    using System.Xml.Serialization;
    using ProtoBuf;
    using UnityEngine;

    [ProtoContract(Name="MessageMacAccountInfoNoti")]
    [Serializable, XmlType(TypeName="MessageMacAccountInfoNoti")]
    public class MessageMacAccountInfoNoti : IExtensible
    {
        [SerializeField]
        private int _charid;
        [SerializeField]
        private kAccount _id;
        [SerializeField]
        private int _score;
        private IExtension extensionObject;

        /// <summary>
        /// These defaults match the DefaultValue attributes. A message whose charid and score are
        /// still 0 is written without those fields, and reading it back leaves both at 0 from this
        /// constructor.
        /// </summary>
        public MessageMacAccountInfoNoti()
        {
            this._id = kAccount.kMessageAccount_MacAccountInfoNoti_S;
            this._charid = 0;
            this._score = 0;
        }

        /// <summary>
        /// Tag 2 uses two's-complement varint encoding, so a negative charid takes the full
        /// ten-byte varint form.
        /// </summary>
        [ProtoMember(2, IsRequired=false, Name="charid", DataFormat=DataFormat.TwosComplement), DefaultValue(0), XmlElement("charid", Order=2)]
        public int charid
        {
            get
            {
                return this._charid;
            }
            set
            {
                this._charid = value;
            }
        }

        [DefaultValue(kAccount.kMessageAccount_MacAccountInfoNoti_S), ProtoMember(1, IsRequired=false, Name="id", DataFormat=DataFormat.TwosComplement), XmlElement("id", Order=1)]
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

        [XmlElement("score", Order=3), ProtoMember(3, IsRequired=false, Name="score", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int score
        {
            get
            {
                return this._score;
            }
            set
            {
                this._score = value;
            }
        }

        /// <summary>
        /// Returns the unknown-field store, creating it only when createIfMissing is true.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
