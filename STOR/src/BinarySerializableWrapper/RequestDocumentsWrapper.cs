/*
 * Serialises a RequestDocuments as a presence flag, then its filter in DocFilterWrapper's format,
 * then start_from and count as Int32. UnPack reads the parts back in that order.
 */
using System;
using System.IO;

using GEst.Common;
using STOR.MarkServiceType;

namespace STOR.BinarySerializableWrapper
{
    public class RequestDocumentsWrapper:IBinarySerializableWrapper
    {
        public void Pack(BinaryWriter writer, object value)
        {
            RequestDocuments item = value as RequestDocuments;
            if (item != null)
            {
                writer.Write(true);
                // The nested wrapper writes its own flag, so a null filter costs one byte and
                // comes back as null.
                IBinarySerializableWrapper packer = new DocFilterWrapper();
                packer.Pack(writer, item.filter);
                writer.Write(item.start_from);
                writer.Write(item.count);
            }
            else
            {
                writer.Write(false);
            }
        }
        public Object UnPack(BinaryReader reader)
        {
            if (reader.ReadBoolean())
            {
                RequestDocuments obj = new RequestDocuments();
                IBinarySerializableWrapper unpacker = new DocFilterWrapper();
                obj.filter = unpacker.UnPack(reader) as DocFilter;
                // start_from must be read before count, mirroring the write order in Pack.
                obj.start_from = reader.ReadInt32();
                obj.count = reader.ReadInt32();
                return obj;
            }
            return null;
        }
    }
}
