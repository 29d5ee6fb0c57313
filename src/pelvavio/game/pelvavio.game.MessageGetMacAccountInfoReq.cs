/*
 * Defines a request message that carries a kAccount message id and a mac string, serializable by
 * protobuf-net and XmlSerializer. The constructor presets id to
 * kMessageAccount_GetMacAccountInfo_C and mac to empty. These match the DefaultValue attributes,
 * which protobuf-net uses to skip writing fields that still hold their default. The extension
 * object keeps any wire fields this contract does not declare.
 */
namespace pelvavio.game
{
    using System;
    using System.ComponentModel;
    using System.Xml.Serialization;
    using ProtoBuf;
    using UnityEngine;

    [ProtoContract(Name="MessageGetMacAccountInfoReq")]
    [Serializable, XmlType(TypeName="MessageGetMacAccountInfoReq")]
    public class MessageGetMacAccountInfoReq : IExtensible
    {
        [SerializeField]
        private kAccount _id;
        [SerializeField]
        private string _mac;
        private IExtension extensionObject;

        public MessageGetMacAccountInfoReq()
        {
            this._id = kAccount.kMessageAccount_GetMacAccountInfo_C;
            this._mac = string.Empty;
        }

        /// <summary>
        /// Tag 1 is written as a varint, so the enum goes on the wire as its integer value.
        /// </summary>
        [ProtoMember(1, IsRequired=false, Name="id", DataFormat=DataFormat.TwosComplement), XmlElement("id", Order=1), DefaultValue(kAccount.kMessageAccount_GetMacAccountInfo_C)]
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

        [ProtoMember(2, IsRequired=false, Name="mac", DataFormat=DataFormat.Default), DefaultValue(""), XmlElement("mac", Order=2)]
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
        /// Lets protobuf-net store unknown fields read from the wire and return them. The store is
        /// created only when createIfMissing is true.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
