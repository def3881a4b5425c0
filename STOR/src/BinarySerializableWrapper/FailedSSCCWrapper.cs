/*
 * Serialises one FailedSSCC as a presence flag, then sscc as a flag plus string, error_code as a
 * bare Int32 and error_desc as a flag plus string. UnPack reads them back in the same order.
 * ListFailedSSCCWrapper calls it once per list element.
 */
using System;
using System.IO;

using GEst.Common;
using STOR.MarkServiceType;

namespace STOR.BinarySerializableWrapper
{
    public class FailedSSCCWrapper:IBinarySerializableWrapper
    {
        public void Pack(BinaryWriter writer, object value)
        {
            FailedSSCC item = value as FailedSSCC;
            if (item != null)
            {
                writer.Write(true);
                if (item.sscc != null)
                {
                    writer.Write(true);
                    writer.Write(item.sscc);
                }
                else
                {
                    writer.Write(false);
                }
                // error_code has no flag and is always present. UnPack reads it with ReadInt32
                // between the two strings, so it must stay in this position.
                writer.Write(item.error_code);
                if (item.error_desc != null)
                {
                    writer.Write(true);
                    writer.Write(item.error_desc);
                }
                else
                {
                    writer.Write(false);
                }
            }
            else
            {
                writer.Write(false);
            }
        }
        public Object UnPack(BinaryReader reader)
        {
            // entry starts as null, so a false leading flag returns null without building an
            // object.
            FailedSSCC entry = null;
            if (reader.ReadBoolean())
            {
                entry = new FailedSSCC();
                if (reader.ReadBoolean())
                {
                    entry.sscc = reader.ReadString();
                }
                entry.error_code = reader.ReadInt32();
                if (reader.ReadBoolean())
                {
                    entry.error_desc = reader.ReadString();
                }
                return entry;
            }
            return entry;
        }
    }
}
