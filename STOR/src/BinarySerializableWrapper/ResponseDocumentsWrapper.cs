/*
 * Serialises a ResponseDocuments as a presence flag, its documents array through
 * DocumentInfoArrayWrapper and then total as an Int32. UnPack reads them back in the same
 * sequence.
 */
using System;
using System.IO;

using GEst.Common;
using STOR.MarkServiceType;

namespace STOR.BinarySerializableWrapper
{
    public class ResponseDocumentsWrapper:IBinarySerializableWrapper
    {
        public void Pack(BinaryWriter writer, object value)
        {
            ResponseDocuments item = value as ResponseDocuments;
            if (item != null)
            {
                writer.Write(true);
                IBinarySerializableWrapper packer = new DocumentInfoArrayWrapper();
                // The array format starts with its own flag, so a null documents array is
                // preserved. total follows the variable-length array, so it can only be read after
                // the whole array has been consumed.
                packer.Pack(writer, item.documents);
                writer.Write(item.total);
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
                ResponseDocuments obj = new ResponseDocuments();
                IBinarySerializableWrapper unpacker = new DocumentInfoArrayWrapper();
                obj.documents = unpacker.UnPack(reader) as DocumentInfo[];
                obj.total = reader.ReadInt32();
                return obj;
            }
            return null;
        }
    }
}
