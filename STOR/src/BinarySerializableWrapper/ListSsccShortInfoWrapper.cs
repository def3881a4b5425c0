/*
 * Packs a List<SsccShortInfo> as a presence flag, an Int32 count and each element in
 * SsccShortInfoWrapper's format, and UnPack reverses this. ResponseExistsSsccWrapper uses it for
 * its entries list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using GEst.Common;
using STOR.MarkServiceType;

namespace STOR.BinarySerializableWrapper
{
    public class ListSsccShortInfoWrapper:IBinarySerializableWrapper
    {
        public void Pack(BinaryWriter writer, object value)
        {
            List<SsccShortInfo> items = value as List<SsccShortInfo>;
            if (items != null)
            {
                writer.Write(true);
                writer.Write(items.Count);
                // A single element wrapper is reused. It keeps no state between calls, so each
                // Pack is independent.
                SsccShortInfoWrapper packer = new SsccShortInfoWrapper();
                foreach (SsccShortInfo item in items)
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
            // Stays null unless the flag is true. An empty list packs as true and 0, and comes
            // back empty rather than null.
            List <SsccShortInfo> items = null;
            if (reader.ReadBoolean())
            {
                int count = reader.ReadInt32();
                items = new List<SsccShortInfo>(count);
                SsccShortInfoWrapper unpacker = new SsccShortInfoWrapper();
                for (int i = 0; i < count; i++)
                {
                    // Each element carries its own flag, so a null item in the list is restored as
                    // null.
                    items.Add(unpacker.UnPack(reader) as SsccShortInfo);
                }
            }
            return items;
        }
    }
}
