/*
 * Serialises a ResponseExistsSscc as a presence flag, then total and failed as two Int32 values,
 * then entries via ListSsccShortInfoWrapper and failed_entries via ListFailedSSCCWrapper. UnPack
 * restores the parts in exactly that order.
 */
using System;
using System.Collections.Generic;
using System.IO;

using GEst.Common;
using STOR.MarkServiceType;

namespace STOR.BinarySerializableWrapper
{
    public class ResponseExistsSsccWrapper:IBinarySerializableWrapper
    {
        public void Pack(BinaryWriter writer, object value)
        {
            ResponseExistsSscc item = value as ResponseExistsSscc;
            if (item != null)
            {
                writer.Write(true);
                writer.Write(item.total);
                writer.Write(item.failed);
                // The two lists follow the counters. Each nested wrapper writes its own flag, so
                // either list may be null.
                IBinarySerializableWrapper packer = new ListSsccShortInfoWrapper();
                packer.Pack(writer,item.entries);
                packer = new ListFailedSSCCWrapper();
                packer.Pack(writer, item.failed_entries);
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
                // Object initializer members are assigned in textual order, so total takes the
                // first Int32 and failed the second. Swapping the two lines would swap the values.
                ResponseExistsSscc item = new ResponseExistsSscc
                {
                    total = reader.ReadInt32(),
                    failed = reader.ReadInt32()
                };
                IBinarySerializableWrapper unpacker = new ListSsccShortInfoWrapper();
                item.entries = unpacker.UnPack(reader) as List<SsccShortInfo>;
                unpacker = new ListFailedSSCCWrapper();
                item.failed_entries = unpacker.UnPack(reader) as List<FailedSSCC>;
                return item;
            }
            return null;
        }
    }
}
