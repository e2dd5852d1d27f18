using System.Buffers.Binary;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Poker.Solvers.LucFiles;

internal static class LucFileSourceExtensions
{
    /// <summary>
    /// Both Luc file kinds end with their index followed by the index length as an int32, so the
    /// index is found from the end of the file: [data ...][index][int32 index length].
    /// All numbers are little-endian and strings are length-prefixed UTF-8, as BinaryWriter
    /// writes them.
    /// </summary>
    public static async Task<BinaryReader> ReadIndexAsync(this ILucFileSource source, CancellationToken token)
    {
        long length = await source.GetLengthAsync(token).ConfigureAwait(false);
        byte[] lengthBytes = await source.ReadRangeAsync(length - 4, length, token).ConfigureAwait(false);
        int indexLength = BinaryPrimitives.ReadInt32LittleEndian(lengthBytes);
        byte[] index = await source.ReadRangeAsync(length - 4 - indexLength, length - 4, token).ConfigureAwait(false);
        return new BinaryReader(new MemoryStream(index), Encoding.UTF8);
    }
}
