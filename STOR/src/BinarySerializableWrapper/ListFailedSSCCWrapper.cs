/*
 * Packs a List<FailedSSCC> as a presence flag, an Int32 count and the elements in
 * FailedSSCCWrapper's format, and rebuilds the list from the same layout.
 * ResponseExistsSsccWrapper uses it for failed_entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using GEst.Common;
using STOR.MarkServiceType;

namespace STOR.BinarySerializableWrapper
{
    public class ListFailedSSCCWrapper:IBinarySerializableWrapper
    {
        public void Pack(BinaryWriter writer, object value)
        {
            var items = value as List<FailedSSCC>;
            if (items != null)
            {
                writer.Write(true);
                writer.Write(items.Count);
                // One FailedSSCCWrapper serves all elements, since it holds no fields between
                // calls.
                FailedSSCCWrapper packer = new FailedSSCCWrapper();
                foreach (var item in items)
                {
                    packer.Pack(writer, item);
                }
            }
            else
            {
                writer.Write(false);
            }
        }
        public Object UnPack(BinaryReader reader)
        {
            // Stays null when the flag is false, so a null list round-trips as null and an empty
            // list as an empty one.
            List<FailedSSCC> items = null;
            if (reader.ReadBoolean())
            {
                int count = reader.ReadInt32();
                // The stored count is used as the list's initial capacity.
                items = new List<FailedSSCC>(count);
                FailedSSCCWrapper unpacker = new FailedSSCCWrapper();
                for (int i = 0; i < count; i++)
                {
                    items.Add(unpacker.UnPack(reader) as FailedSSCC);
                }
            }
            return items;
        }
    }
}
