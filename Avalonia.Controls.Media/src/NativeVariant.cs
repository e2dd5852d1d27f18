/*
 * Mirrors a native tagged record in managed memory: a header of type EventType, a raw data
 * pointer, then a payload union. VariantPayload overlays thirty holder structs at offset 0, each
 * naming the fields for one case, so every As member reads the same bytes under a different type.
 * The union takes the size of its largest holder, and no member converts between cases: picking
 * the right one is up to the reader.
 */
using System.Runtime.InteropServices;

internal unsafe struct NativeVariant
{
	public EventType Header;
	public void* Data;
	/// <summary>
	/// Nothing in this struct records which payload member was written, so reading a member other
	/// than the written one just reinterprets its bytes.
	/// </summary>
	public VariantPayload Payload;

	[StructLayout(LayoutKind.Explicit)]
	public struct VariantPayload
	{
		[FieldOffset(0)]
		public ObjectHolder AsObject;

		[FieldOffset(0)]
		public HandlePointerHolder AsHandle;

		/// <summary>
		/// AsNumber and AsCount share their first bytes, so on a little-endian machine a long of 5
		/// written here reads back as 5 through AsCount, which takes the low 32 bits.
		/// </summary>
		[FieldOffset(0)]
		public LongValueHolder AsNumber;

		[FieldOffset(0)]
		public IntValueHolder AsCount;

		[FieldOffset(0)]
		public HandleListHolder AsHandles;

		[FieldOffset(0)]
		public IndexHolder AsIndex;

		[FieldOffset(0)]
		public HandleReferenceHolder AsReference;

		[FieldOffset(0)]
		public FloatScaleHolder AsScale;

		[FieldOffset(0)]
		public SizeHolder AsSize;

		[FieldOffset(0)]
		public FloatRatioHolder AsRatio;

		[FieldOffset(0)]
		public LongOffsetHolder AsOffset;

		[FieldOffset(0)]
		public LengthHolder AsLength;

		[FieldOffset(0)]
		public FlagHolder AsFlag;

		[FieldOffset(0)]
		public TimeHolder AsTime;

		[FieldOffset(0)]
		public DepthHolder AsDepth;

		[FieldOffset(0)]
		public TrackHolder AsTrack;

		[FieldOffset(0)]
		public HandleLengthHolder AsHandleLength;

		[FieldOffset(0)]
		public HandleCountHolder AsHandleCount;

		[FieldOffset(0)]
		public HandlePositionHolder AsHandlePosition;

		[FieldOffset(0)]
		public HandleCapacityHolder AsHandleCapacity;

		[FieldOffset(0)]
		public SourceHolder AsSource;

		[FieldOffset(0)]
		public PathHolder AsPath;

		[FieldOffset(0)]
		public DurationHolder AsDuration;

		[FieldOffset(0)]
		public KeyLabelHolder AsKeyLabel;

		[FieldOffset(0)]
		public HandleContextHolder AsContext;

		[FieldOffset(0)]
		public KindIndexHolder AsKindIndex;

		[FieldOffset(0)]
		public FloatValueHolder AsValue;

		[FieldOffset(0)]
		public TextPointerHolder AsText;

		[FieldOffset(0)]
		public ItemPointerHolder AsItem;

		[FieldOffset(0)]
		public ItemListHolder AsItems;

		public struct ObjectHolder
		{
			public ObjectHandle Object;
		}

		public struct FloatValueHolder
		{
			public float Value;
		}

		/// <summary>
		/// sbyte* matches the C char type, one signed byte per element.
		/// </summary>
		public unsafe struct TextPointerHolder
		{
			public sbyte* Text;
		}

		public unsafe struct ItemPointerHolder
		{
			public NativeItem* Item;
		}

		public unsafe struct ItemListHolder
		{
			public NativeItem* Items;
		}

		public unsafe struct HandlePointerHolder
		{
			public LibVlcMedia* Handle;
		}

		public struct LongValueHolder
		{
			public long Number;
		}

		public struct IntValueHolder
		{
			public int Count;
		}

		public unsafe struct HandleListHolder
		{
			public LibVlcMedia* Handles;
		}

		public struct IndexHolder
		{
			public int Index;
		}

		public unsafe struct HandleReferenceHolder
		{
			public LibVlcMedia* Reference;
		}

		public struct FloatScaleHolder
		{
			public float Scale;
		}

		public struct SizeHolder
		{
			public int Size;
		}

		public struct FloatRatioHolder
		{
			public float Ratio;
		}

		public struct LongOffsetHolder
		{
			public long Offset;
		}

		public struct LengthHolder
		{
			public int Length;
		}

		public struct FlagHolder
		{
			public int Flag;
		}

		public struct TimeHolder
		{
			public int Time;
		}

		public struct DepthHolder
		{
			public int Depth;
		}

		public struct TrackHolder
		{
			public int Track;
		}

		/// <summary>
		/// The int follows the pointer under sequential layout, so on a 64-bit target it starts at
		/// offset 8 and padding brings the holder to 16 bytes, while a 32-bit target gives offset 4
		/// and 8 bytes; the following three holders share this shape.
		/// </summary>
		public unsafe struct HandleLengthHolder
		{
			public LibVlcMedia* Handle;
			public int Length;
		}

		public unsafe struct HandleCountHolder
		{
			public LibVlcMedia* Handle;
			public int Count;
		}

		public unsafe struct HandlePositionHolder
		{
			public LibVlcMedia* Handle;
			public int Position;
		}

		public unsafe struct HandleCapacityHolder
		{
			public LibVlcMedia* Handle;
			public int Capacity;
		}

		public unsafe struct SourceHolder
		{
			public LibVlcMedia* Source;
		}

		public unsafe struct PathHolder
		{
			public sbyte* Path;
		}

		public struct DurationHolder
		{
			public long Duration;
		}

		/// <summary>
		/// Two pointers in order, at offsets 0 and 8 on a 64-bit target.
		/// </summary>
		public unsafe struct KeyLabelHolder
		{
			public sbyte* Key;
			public sbyte* Label;
		}

		public unsafe struct HandleContextHolder
		{
			public LibVlcMedia* Context;
		}

		/// <summary>
		/// TrackKind has the default int backing type, so Kind takes offset 0 and Index offset 4,
		/// for 8 bytes in all.
		/// </summary>
		public struct KindIndexHolder
		{
			public TrackKind Kind;
			public int Index;
		}
	}
}
