/*
 * Exposes an IExtension object; createIfMissing asks for one when none exists.
 */
namespace ProtoBuf
{
    public interface IExtensible
    {
        IExtension GetExtensionObject(bool createIfMissing);
    }
}
