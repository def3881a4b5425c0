/*
 * Packs an array of DocumentInfo as a presence flag, an Int32 length and then each element in
 * DocumentInfoWrapper's format, and unpacks it back into an array of the same length.
 * DocumentInfoWrapper writes its own flag per element, so null slots survive the round trip. A
 * null array is a single false.
 */
using System;
using System.IO;

using GEst.Common;
using STOR.MarkServiceType;

namespace STOR.BinarySerializableWrapper
{
    public class DocumentInfoArrayWrapper:IBinarySerializableWrapper
    {
        public void Pack(BinaryWriter writer, object value)
        {
            DocumentInfo[] list = value as DocumentInfo[];
            if (list != null)
            {
                writer.Write(true);
                DocumentInfo[] docs = list as DocumentInfo[];
                writer.Write(docs.Length);
                for (int i = 0; i < docs.Length; i++)
                {
                    // A new wrapper is created per element. DocumentInfoWrapper holds no fields,
                    // so one shared instance would behave the same.
                    IBinarySerializableWrapper packer = new DocumentInfoWrapper();
                    packer.Pack(writer, docs[i]);
                }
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
                // Example: a stream holding true, 2, one packed document and false yields a
                // two-slot array whose second slot is null.
                DocumentInfo[] entries = new DocumentInfo[reader.ReadInt32()];
                for (int i = 0; i < entries.Length; i++)
                {
                    IBinarySerializableWrapper unpacker = new DocumentInfoWrapper();
                    entries[i] = unpacker.UnPack(reader) as DocumentInfo;
                }
                return entries;
            }
            else
            {
                return null;
            }
        }
    }
}
