/*
 * Converts a DocFilter to and from a flat binary stream through the Pack and UnPack pair of
 * IBinarySerializableWrapper. Pack writes a leading bool for the object itself. Then, for each of
 * the fourteen properties, it writes a bool presence flag, followed by the value only when that
 * flag is true. UnPack consumes the same flags in the same order and fills a new DocFilter.
 * Nothing in the stream names a field, so both methods must list the properties in identical order
 * and with matching value types, or every later read is misaligned. RequestDocumentsWrapper nests
 * this format inside its own.
 */
using System;
using System.IO;

using GEst.Common;
using STOR.MarkServiceType;

namespace STOR.BinarySerializableWrapper
{
    public class DocFilterWrapper:IBinarySerializableWrapper
    {
        /// <summary>
        /// Anything that is not a DocFilter, including null, is packed as a single false byte.
        /// Example: a filter with only doc_type set to 5 takes 19 bytes: true, five false flags,
        /// true plus a four-byte 5, then eight false flags.
        /// </summary>
        public void Pack(BinaryWriter writer, object value)
        {
            DocFilter item = value as DocFilter;
            if (item != null)
            {
                writer.Write(true);
                // Every value written under a true flag here is read back with ReadString, so it
                // must be written in BinaryWriter's length-prefixed string form to keep the stream
                // aligned.
                if (item.start_date != null)
                {
                    writer.Write(true);
                    writer.Write(item.start_date);
                }
                else
                {
                    writer.Write(false);
                }
                if (item.end_date != null)
                {
                    writer.Write(true);
                    writer.Write(item.end_date);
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
                // The array goes out as an Int32 count followed by each string. An empty array
                // packs as true plus a zero count and comes back as an empty array, not as null.
                if (item.document_ids != null)
                {
                    writer.Write(true);
                    string[] document_ids = item.document_ids as string[];
                    writer.Write(document_ids.Length);
                    for (int i = 0; i < document_ids.Length; i++)
                    {
                        writer.Write(document_ids[i]);
                    }
                }
                else
                {
                    writer.Write(false);
                }
                if (item.request_id != null)
                {
                    writer.Write(true);
                    writer.Write(item.request_id);
                }
                else
                {
                    writer.Write(false);
                }
                // Only the underlying value is written, and the flag records whether it was null.
                // UnPack reads this value with ReadInt32, so it has to take four bytes.
                if (item.doc_type != null)
                {
                    writer.Write(true);
                    writer.Write(item.doc_type.Value);
                }
                else
                {
                    writer.Write(false);
                }
                if (item.doc_status != null)
                {
                    writer.Write(true);
                    writer.Write(item.doc_status);
                }
                else
                {
                    writer.Write(false);
                }
                // Handled like doc_type: a flag, then the bare value, which is read back as an
                // Int32.
                if (item.file_uploadtype != null)
                {
                    writer.Write(true);
                    writer.Write(item.file_uploadtype.Value);
                }
                else
                {
                    writer.Write(false);
                }
                if (item.processed_date_from != null)
                {
                    writer.Write(true);
                    writer.Write(item.processed_date_from);
                }
                else
                {
                    writer.Write(false);
                }
                if (item.processed_date_to != null)
                {
                    writer.Write(true);
                    writer.Write(item.processed_date_to);
                }
                else
                {
                    writer.Write(false);
                }
                if (item.sender_id != null)
                {
                    writer.Write(true);
                    writer.Write(item.sender_id);
                }
                else
                {
                    writer.Write(false);
                }
                if (item.receiver_id != null)
                {
                    writer.Write(true);
                    writer.Write(item.receiver_id);
                }
                else
                {
                    writer.Write(false);
                }
                if (item.skzkm_report_id != null)
                {
                    writer.Write(true);
                    writer.Write(item.skzkm_report_id);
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
        /// Returns null when the leading flag is false. Otherwise, each property whose flag is
        /// false keeps whatever a new DocFilter holds by default.
        /// </summary>
        public Object UnPack(BinaryReader reader)
        {
            if (reader.ReadBoolean())
            {
                DocFilter entry = new DocFilter();
                if (reader.ReadBoolean())
                {
                    entry.start_date = reader.ReadString();
                }
                if (reader.ReadBoolean())
                {
                    entry.end_date = reader.ReadString();
                }
                if (reader.ReadBoolean())
                {
                    entry.document_id = reader.ReadString();
                }
                if (reader.ReadBoolean())
                {
                    // The length is read first, then exactly that many strings. A count that
                    // disagrees with what Pack wrote misreads everything after it.
                    string[] document_ids = new string[reader.ReadInt32()];
                    for (int i = 0; i < document_ids.Length; i++)
                    {
                        document_ids[i] = reader.ReadString();
                    }
                    entry.document_ids = document_ids;
                }
                if (reader.ReadBoolean())
                {
                    entry.request_id = reader.ReadString();
                }
                if (reader.ReadBoolean())
                {
                    entry.doc_type = reader.ReadInt32();
                }
                if (reader.ReadBoolean())
                {
                    entry.doc_status = reader.ReadString();
                }
                if (reader.ReadBoolean())
                {
                    entry.file_uploadtype = reader.ReadInt32();
                }
                if (reader.ReadBoolean())
                {
                    entry.processed_date_from = reader.ReadString();
                }
                if (reader.ReadBoolean())
                {
                    entry.processed_date_to = reader.ReadString();
                }
                if (reader.ReadBoolean())
                {
                    entry.sender_id = reader.ReadString();
                }
                if (reader.ReadBoolean())
                {
                    entry.receiver_id = reader.ReadString();
                }
                if (reader.ReadBoolean())
                {
                    entry.skzkm_report_id = reader.ReadString();
                }
                if (reader.ReadBoolean())
                {
                    entry.doc_num = reader.ReadString();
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
