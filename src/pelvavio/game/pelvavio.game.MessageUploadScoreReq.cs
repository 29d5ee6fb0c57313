/*
 * Defines a request message carrying a kAccount id, a mac string and a new score, serializable by
 * protobuf-net and XmlSerializer. The tags are 1 for id, 2 for mac and 3 for newscore, independent
 * of the order the fields are declared in. The constructor presets id to
 * kMessageAccount_UploadScore_C, mac to empty and newscore to 0, matching the DefaultValue
 * attributes.
 */
namespace pelvavio.game
{
    using System;
    using System.ComponentModel;
    using System.Xml.Serialization;
    using ProtoBuf;
    using UnityEngine;

    [Serializable, XmlType(TypeName="MessageUploadScoreReq"), ProtoContract(Name="MessageUploadScoreReq")]
    public class MessageUploadScoreReq : IExtensible
    {
        [SerializeField]
        private int _newscore;
        [SerializeField]
        private kAccount _id;
        private IExtension extensionObject;
        [SerializeField]
        private string _mac;

        /// <summary>
        /// Because these match the DefaultValue attributes, a message with an empty mac and a score
        /// of 0 is written with neither field.
        /// </summary>
        public MessageUploadScoreReq()
        {
            this._id = kAccount.kMessageAccount_UploadScore_C;
            this._mac = string.Empty;
            this._newscore = 0;
        }

        [ProtoMember(1, IsRequired=false, Name="id", DataFormat=DataFormat.TwosComplement), XmlElement("id", Order=1), DefaultValue(kAccount.kMessageAccount_UploadScore_C)]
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

        [DefaultValue(""), ProtoMember(2, IsRequired=false, Name="mac", DataFormat=DataFormat.Default), XmlElement("mac", Order=2)]
        public string mac
        {
            get
            {
                return this._mac;
            }
            set
            {
                this._mac = value;
            }
        }

        /// <summary>
        /// With two's-complement varint encoding, a score of 0 is left off the wire entirely and a
        /// negative score takes ten bytes.
        /// </summary>
        [XmlElement("newscore", Order=3), DefaultValue(0), ProtoMember(3, IsRequired=false, Name="newscore", DataFormat=DataFormat.TwosComplement)]
        public int newscore
        {
            get
            {
                return this._newscore;
            }
            set
            {
                this._newscore = value;
            }
        }

        /// <summary>
        /// Returns the store for unknown wire fields, creating it only when createIfMissing is
        /// true.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
