// Stand-in of the host platform (not STOR's code): the binary serializer of values that have a registered wrapper.
using System;
using System.Collections.Generic;
using System.IO;

namespace GEst.Common
{
    /// <summary>Writes and reads one registered type's values.</summary>
    public interface IBinarySerializableWrapper
    {
        void Pack(BinaryWriter writer, object value);
        object UnPack(BinaryReader reader);
    }

    /// <summary>Packs values by the wrapper registered for their type, under the type's registered name.</summary>
    public static class BinarySerializer
    {
        private static readonly Dictionary<global::System.Type, (string name, IBinarySerializableWrapper wrapper)> byType = new Dictionary<global::System.Type, (string, IBinarySerializableWrapper)>();
        private static readonly Dictionary<string, IBinarySerializableWrapper> byName = new Dictionary<string, IBinarySerializableWrapper>();

        public static void RegisterType<T>(string name, IBinarySerializableWrapper wrapper)
        {
            byType[typeof(T)] = (name, wrapper);
            byName[name] = wrapper;
        }

        public static byte[] Serialize(object value)
        {
            var (name, wrapper) = byType[value.GetType()];
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(name);
                wrapper.Pack(writer, value);
                writer.Flush();
                return stream.ToArray();
            }
        }

        public static object Deserialize(byte[] data)
        {
            using (var reader = new BinaryReader(new MemoryStream(data)))
                return byName[reader.ReadString()].UnPack(reader);
        }
    }
}
