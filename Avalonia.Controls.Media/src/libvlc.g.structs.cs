/*
 * Width and height stored as two unsigned 32-bit integers.
 */
using System.Runtime.CompilerServices;

internal struct Size2
{
    public uint Width;
    public uint Height;
}
