/*
 * Turns binary blobs into a lookup table from string keys to (offset, length) pairs and, when
 * given, a preflop header, and passes the two URL strings through unchanged. Both constructors
 * build the table the same way through GetLookupTableFromBytes. Only the four-argument constructor
 * reads the header bytes, so PreflopSimFileInfo stays null with the three-argument one. The header
 * is read field by field in a fixed order. Its leading version number decides whether a straddle
 * field comes at the end.
 */
using System.IO;
using System.Collections.Generic;

namespace Poker.Solvers.UniversalSolver
{
    public class CloudSimFile
    {
        public CloudSimFile(string sasUrl, string sasRefreshUrl, byte[] lookupTableBytes,
               byte[] simInformationBytes)
        {
            SasUrl = sasUrl;
            SasRefreshUrl = sasRefreshUrl;
            LookupTable = GetLookupTableFromBytes(lookupTableBytes);
            using var ms = new MemoryStream(simInformationBytes);
            using var reader = new BinaryReader(ms);
            int fileVersion = reader.ReadInt32();
            // This integer is read and thrown away only to move the reader on to the pot field;
            // dropping the read would shift every later field.
            reader.ReadInt32();
            int pot = reader.ReadInt32();
            // The count says how many stack integers follow, so a count of 3 uses 12 bytes before
            // the blind fields.
            int count = reader.ReadInt32();
            int[] stacks = new int[count];
            for (int i = 0; i < count; i++)
            {
                stacks[i] = reader.ReadInt32();
            }
            int bb = reader.ReadInt32();
            int sb = reader.ReadInt32();
            int ante = reader.ReadInt32();
            float rake = reader.ReadSingle();
            int rakecap = reader.ReadInt32();
            Poker.Enums.StraddleType straddleType = Poker.Enums.StraddleType.None;
            // Version 1 headers end at the rake cap and keep None; from version 2 a straddle
            // integer follows.
            if (fileVersion >= 2)
            {
                straddleType = (Poker.Enums.StraddleType)reader.ReadInt32();
            }
            PreflopSimFileInfo = new PreflopSimFileInfo(
                pot,
                stacks,
                bb,
                sb,
                ante,
                rake,
                rakecap,
                straddleType
            );
        }

        public CloudSimFile(string sasUrl, string sasRefreshUrl, byte[] lookupTableBytes)
        {
            SasUrl = sasUrl;
            SasRefreshUrl = sasRefreshUrl;
            LookupTable = GetLookupTableFromBytes(lookupTableBytes);
        }

        public string SasUrl { get; set; }

        public string SasRefreshUrl { get; }

        public Dictionary<string, (long y, long length)> LookupTable { get; }

        public PreflopSimFileInfo? PreflopSimFileInfo { get; }

        private static Dictionary<string, (long y, long length)> GetLookupTableFromBytes(
            byte[] data
        )
        {
            var lookupTable = new Dictionary<string, (long y, long length)>();
            using var ms = new MemoryStream(data);
            using var reader = new BinaryReader(ms);
            // The layout is an integer key count, then for each entry a length-prefixed string and
            // two 64-bit integers. A duplicate key makes Add throw, and a short buffer makes a
            // read throw.
            int keys = reader.ReadInt32();
            for (int i = 0; i < keys; i++)
            {
                string key = reader.ReadString();
                long offset = reader.ReadInt64();
                long length = reader.ReadInt64();
                lookupTable.Add(key, (offset, length));
            }
            return lookupTable;
        }
    }
}
