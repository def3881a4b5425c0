/*
 * Converts one SsccShortInfo to and from the binary stream, and ListSsccShortInfoWrapper uses it
 * per element. The strings sscc, owner_id, status and parent_sscc travel as a bool flag, followed
 * by the string when it is non-null. status_date and last_tracing_op_date are always written as
 * Int64 ticks, and count as an Int32. The field order in Pack and UnPack has to match exactly,
 * because nothing in the stream identifies a field.
 */
using System;
using System.IO;

using GEst.Common;
using STOR.MarkServiceType;

namespace STOR.BinarySerializableWrapper
{
    public class SsccShortInfoWrapper:IBinarySerializableWrapper
    {
        public void Pack(BinaryWriter writer, object value)
        {
            // A null value or a value of a different type produces just a false flag.
            SsccShortInfo item = value as SsccShortInfo;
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
                if (item.owner_id != null)
                {
                    writer.Write(true);
                    writer.Write(item.owner_id);
                }
                else
                {
                    writer.Write(false);
                }
                // Dates are stored as raw ticks without their DateTimeKind, so they come back as
                // Unspecified. For example, a default DateTime writes 0 and reads back as default.
                writer.Write(item.status_date.Ticks);
                writer.Write(item.last_tracing_op_date.Ticks);
                if (item.status != null)
                {
                    writer.Write(true);
                    writer.Write(item.status);
                }
                else
                {
                    writer.Write(false);
                }
                // count has no flag and sits between status and parent_sscc in both methods.
                writer.Write(item.count);
                if (item.parent_sscc != null)
                {
                    writer.Write(true);
                    writer.Write(item.parent_sscc);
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
        /// <summary>
        /// Returns null for a false leading flag. Strings whose flags are false keep
        /// SsccShortInfo's defaults.
        /// </summary>
        public Object UnPack(BinaryReader reader)
        {
            if (reader.ReadBoolean())
            {
                SsccShortInfo entry = new SsccShortInfo();
                if (reader.ReadBoolean())
                {
                    entry.sscc = reader.ReadString();
                }
                if (reader.ReadBoolean())
                {
                    entry.owner_id = reader.ReadString();
                }
                entry.status_date = new DateTime(reader.ReadInt64());
                entry.last_tracing_op_date = new DateTime(reader.ReadInt64());
                if (reader.ReadBoolean())
                {
                    entry.status = reader.ReadString();
                }
                entry.count = reader.ReadInt32();
                if (reader.ReadBoolean())
                {
                    entry.parent_sscc = reader.ReadString();
                }
                return entry;
            }
            else
            {
                return null;
            }
        }
    }
}
