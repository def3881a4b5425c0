/*
 * Writes and reads one DocumentInfo as a fixed sequence of fields, and DocumentInfoArrayWrapper
 * uses it per element. Nullable strings travel as a bool flag plus the string. The fields date,
 * processed_date, doc_type and file_uploadtype are always written with no flag: the two dates as
 * Int64 ticks and the other two as Int32. Pack and UnPack must list the fields in the same order,
 * since the stream carries no field names.
 */
using System;
using System.IO;

using GEst.Common;
using STOR.MarkServiceType;

namespace STOR.BinarySerializableWrapper
{
    public class DocumentInfoWrapper:IBinarySerializableWrapper
    {
        /// <summary>
        /// The value is cast directly rather than with as, so a non-null value of another type
        /// throws InvalidCastException instead of being written as absent.
        /// </summary>
        public void Pack(BinaryWriter writer, object value)
        {
            if (value != null)
            {
                writer.Write(true);
                DocumentInfo item = (DocumentInfo)value;
                if (item.request_id != null)
                {
                    writer.Write(true);
                    writer.Write(item.request_id);
                }
                else
                {
                    writer.Write(false);
                }
                if (item.document_id != null)
                {
                    writer.Write(true);
                    writer.Write(item.document_id);
                }
                else
                {
                    writer.Write(false);
                }
                // Only Ticks is stored, so DateTimeKind is not kept: a UTC value comes back as
                // Unspecified with the same tick count. Example: DateTime.MinValue writes 0 and
                // reads back as MinValue.
                writer.Write(item.date.Ticks);
                writer.Write(item.processed_date.Ticks);
                if (item.sender != null)
                {
                    writer.Write(true);
                    writer.Write(item.sender);
                }
                else
                {
                    writer.Write(false);
                }
                if (item.receiver != null)
                {
                    writer.Write(true);
                    writer.Write(item.receiver);
                }
                else
                {
                    writer.Write(false);
                }
                if (item.sys_id != null)
                {
                    writer.Write(true);
                    writer.Write(item.sys_id);
                }
                else
                {
                    writer.Write(false);
                }
                // doc_type is read back with ReadInt32, so it always costs four bytes at this
                // position.
                writer.Write(item.doc_type);
                if (item.doc_status != null)
                {
                    writer.Write(true);
                    writer.Write(item.doc_status);
                }
                else
                {
                    writer.Write(false);
                }
                // The enum is stored as its Int32 number and cast back on read, so a number with
                // no named member is restored unchanged.
                writer.Write((int)item.file_uploadtype);
                if (item.version != null)
                {
                    writer.Write(true);
                    writer.Write(item.version);
                }
                else
                {
                    writer.Write(false);
                }
                if (item.doc_num != null)
                {
                    writer.Write(true);
                    writer.Write(item.doc_num);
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
        /// Returns null for a false leading flag. String fields whose flags are false keep the
        /// defaults of a new DocumentInfo.
        /// </summary>
        public Object UnPack(BinaryReader reader)
        {
            if (reader.ReadBoolean())
            {
                DocumentInfo result = new DocumentInfo();
                if (reader.ReadBoolean())
                {
                    result.request_id = reader.ReadString();
                }
                if (reader.ReadBoolean())
                {
                    result.document_id = reader.ReadString();
                }
                result.date = new DateTime(reader.ReadInt64());
                result.processed_date = new DateTime(reader.ReadInt64());
                if (reader.ReadBoolean())
                {
                    result.sender = reader.ReadString();
                }
                if (reader.ReadBoolean())
                {
                    result.receiver = reader.ReadString();
                }
                if (reader.ReadBoolean())
                {
                    result.sys_id = reader.ReadString();
                }
                result.doc_type = reader.ReadInt32();
                if (reader.ReadBoolean())
                {
                    result.doc_status = reader.ReadString();
                }
                result.file_uploadtype = (FileUploadType)reader.ReadInt32();
                if (reader.ReadBoolean())
                {
                    result.version = reader.ReadString();
                }
                if (reader.ReadBoolean())
                {
                    result.doc_num = reader.ReadString();
                }
                return result;
            }
            else
            {
                return null;
            }
        }
    }
}
