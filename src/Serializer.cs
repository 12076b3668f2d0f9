/*
 * Writes an int-to-string dictionary as its count followed by key and length-prefixed string
 * pairs; Deserialize reads that same layout back. The writer is flushed, but neither method closes
 * the stream. A truncated stream makes reads throw, and a repeated key makes Add throw.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public static class Serializer
{
    public static void Serialize(Dictionary<int, string> dictionary, Stream stream)
    {
        BinaryWriter bw = new BinaryWriter(stream);
        bw.Write(dictionary.Count);
        foreach (KeyValuePair<int, string> pair in dictionary)
        {
            bw.Write(pair.Key);
            bw.Write(pair.Value);
        }
        bw.Flush();
    }

    public static Dictionary<int, string> Deserialize(Stream stream)
    {
        var br = new BinaryReader(stream);
        int count = br.ReadInt32();
        var dict = new Dictionary<int, string>(count);
        for (int n = 0; n < count; n++)
        {
            var key = br.ReadInt32();
            var value = br.ReadString();
            dict.Add(key, value);
        }
        return dict;
    }
}
