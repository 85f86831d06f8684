// Common data types of the display-screen messages (proto file jalvetia_ex1_common_datatypes).
// The callers use these messages only as field types; their content travels through the
// extension data, so a read and re-write keeps it.
namespace jalvetia_ex1_common_datatypes
{
    [global::ProtoBuf.ProtoContract(Name = @"Text")]
    public partial class Text : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Null until an unknown field is read or an extension is added, so a Text created in code
        /// serializes as an empty message of zero bytes.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        /// <summary>
        /// Implemented explicitly, so the store is reached only through IExtensible or the
        /// ProtoBuf.Extensible helpers. Passing false gets null when nothing is stored, and passing
        /// true creates the store first.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"TextAsString")]
    public partial class TextAsString : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Because it declares no fields of its own, TextAsString accepts any well-formed message
        /// bytes, and nothing in the type stops another message's bytes from being read into it.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"TextAsStringLong")]
    public partial class TextAsStringLong : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"Icon")]
    public partial class Icon : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Its content is reached by field number, for example through Extensible.GetValue, since
        /// no property maps it.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"IconOrText")]
    public partial class IconOrText : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// The class holds no field telling which kind of content it carries; only its unknown
        /// fields show that.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"ValueUInt32")]
    public partial class ValueUInt32 : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// The same holds for each value type below: its number sits in the extension store, and
        /// this class checks no range.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"ValueInt32")]
    public partial class ValueInt32 : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"ValueFloat")]
    public partial class ValueFloat : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        /// <summary>
        /// Creating the store on an empty ValueFloat still serializes zero bytes until a field is
        /// added.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
}
