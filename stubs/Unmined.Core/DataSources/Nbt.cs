// Part of the plain stand-in for the maker's renderer library: the NBT format of the world files.
namespace Unmined.Level.DataSources;

using System.Buffers.Binary;
using System.Text;

/// <summary>
/// Reads big-endian NBT: a compound becomes a Dictionary&lt;string, object&gt;, a list a
/// List&lt;object&gt;, the array tags arrays, the numbers their own types.
/// </summary>
public static class Nbt
{
    /// <summary>
    /// Reads the named root tag and returns its value.
    /// </summary>
    public static object Read(Stream stream)
    {
        var reader = new BinaryReader(stream);
        byte type = reader.ReadByte();
        ReadString(reader);
        return ReadValue(reader, type);
    }

    private static object ReadValue(BinaryReader reader, byte type) =>
        type switch
        {
            1 => (object)reader.ReadSByte(),
            2 => BinaryPrimitives.ReadInt16BigEndian(reader.ReadBytes(2)),
            3 => ReadInt(reader),
            4 => ReadLong(reader),
            5 => BinaryPrimitives.ReadSingleBigEndian(reader.ReadBytes(4)),
            6 => BinaryPrimitives.ReadDoubleBigEndian(reader.ReadBytes(8)),
            7 => reader.ReadBytes(ReadInt(reader)),
            8 => ReadString(reader),
            9 => ReadList(reader),
            10 => ReadCompound(reader),
            11 => Enumerable.Range(0, ReadInt(reader)).Select(_ => ReadInt(reader)).ToArray(),
            12 => Enumerable.Range(0, ReadInt(reader)).Select(_ => ReadLong(reader)).ToArray(),
            _ => throw new InvalidDataException($"Unknown NBT tag type {type}")
        };

    private static int ReadInt(BinaryReader reader) => BinaryPrimitives.ReadInt32BigEndian(reader.ReadBytes(4));

    private static long ReadLong(BinaryReader reader) => BinaryPrimitives.ReadInt64BigEndian(reader.ReadBytes(8));

    private static string ReadString(BinaryReader reader) =>
        Encoding.UTF8.GetString(reader.ReadBytes(BinaryPrimitives.ReadUInt16BigEndian(reader.ReadBytes(2))));

    private static List<object> ReadList(BinaryReader reader)
    {
        byte type = reader.ReadByte();
        return Enumerable.Range(0, ReadInt(reader)).Select(_ => ReadValue(reader, type)).ToList();
    }

    private static Dictionary<string, object> ReadCompound(BinaryReader reader)
    {
        var compound = new Dictionary<string, object>();
        for (byte type = reader.ReadByte(); type != 0; type = reader.ReadByte())
        {
            compound[ReadString(reader)] = ReadValue(reader, type);
        }

        return compound;
    }
}
