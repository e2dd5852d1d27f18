/*
 * Declares unmanaged struct layouts for a media track and a video frame format, read from native
 * memory through pointers.
 */
using System.Runtime.InteropServices;

/// <summary>
/// Without a StructLayout attribute a C# struct is laid out sequentially, so field order here is
/// the native order and must not change.
/// </summary>
internal unsafe struct LibVlcMediaTrack
{
	public uint Id;
	public uint Length;
	public int Index;
	public TrackKind Kind;
	public int Rank;
	public int Tag;
	public FramePayload Payload;
	public uint Extra;
	public byte* Data;
	public byte* Metadata;

	/// <summary>
	/// All three pointers sit at offset 0, so they share one slot and each member reinterprets the
	/// same address.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public unsafe struct FramePayload
	{
		[FieldOffset(0)]
		public Size2* Context;

		[FieldOffset(0)]
		public VideoFormatInfo* Info;

		[FieldOffset(0)]
		public FrameBuffer* Buffer;
	}
}

internal unsafe struct FrameBuffer
{
	public byte* Data;
}

internal enum TrackKind
{
	Unknown = -1,
	Audio = 0,
	Video = 1,
	Text = 2
}

internal enum FrameFlags
{
	None = 0,
	Enabled = 1,
	Accelerated = 256
}

internal struct VideoFormatInfo
{
	public uint Width;
	public uint Height;
	public uint Pitch;
	public uint Rows;
	public uint Planes;
	public uint Bits;
	public NativeFormat Format;
	public FrameFlags Flags;
	public FrameBounds Bounds;
}

internal struct FrameBounds
{
	public float Left;
	public float Top;
	public float Right;
	public float Bottom;
}
