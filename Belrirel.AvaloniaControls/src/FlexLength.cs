/*
 * Represents a length as either absolute pixels or a percentage of some total, and converts
 * between the two once that total is known. It also writes and reads text in invariant culture,
 * and parses comma-separated lists. The constructor rejects negative, NaN and infinite values, and
 * percentages above 100. Equality compares the number and the unit together, so 50 pixels and 50
 * percent are not equal.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Belrirel.AvaloniaControls;

public readonly struct FlexLength : IEquatable<FlexLength>
{
	private readonly double length;

	private readonly FlexUnit unit;

	public double Length => length;

	public FlexUnit Unit => unit;

	public FlexLength(double length, FlexUnit unit = FlexUnit.Pixel)
	{
		if (length < 0d || double.IsNaN(length) || double.IsInfinity(length) || (length > 100d && unit == FlexUnit.Percent))
		{
			throw new ArgumentException("Invalid value", "length");
		}
		this.length = length;
		this.unit = unit;
	}

	public double ToPercent(double totalLength)
	{
		return Unit switch
		{
			FlexUnit.Pixel => Length / totalLength * 100.0, 
			FlexUnit.Percent => Length, 
			_ => throw new NotSupportedException(), 
		};
	}

	public double ToPixels(double totalLength)
	{
		// A percentage is floored to whole pixels, so 33 percent of 250 gives 82.5 and then 82.
		return Unit switch
		{
			FlexUnit.Pixel => Length, 
			FlexUnit.Percent => Math.Floor(totalLength * Length / 100.0), 
			_ => throw new NotSupportedException(), 
		};
	}

	public override string ToString()
	{
		return Unit switch
		{
			FlexUnit.Pixel => Length.ToString(CultureInfo.InvariantCulture), 
			FlexUnit.Percent => $"{Length.ToString(CultureInfo.InvariantCulture)}%", 
			_ => throw new NotSupportedException(), 
		};
	}

	public static FlexLength Parse(string s)
	{
		if (!s.EndsWith("%"))
		{
			return new FlexLength(double.Parse(s, CultureInfo.InvariantCulture), FlexUnit.Pixel);
		}
		// Only the trailing '%' is removed before trimming, so "25 %" parses as 25 percent. A bare
		// "%" leaves empty text and becomes 1 percent.
		ReadOnlySpan<char> span = s.AsSpan(0, s.Length - 1);
		string text = span.Trim().ToString();
		return new FlexLength((text.Length > 0) ? double.Parse(text, CultureInfo.InvariantCulture) : 1.0, FlexUnit.Percent);
	}

	public static IEnumerable<FlexLength> ParseLengths(string s)
	{
		// Entries are trimmed and empty ones are dropped, so "10, ,50%" yields 10 pixels and 50
		// percent. ToList parses every entry now, so a bad entry throws here and not later.
		return s.Split(",", StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Select(Parse).ToList();
	}

	private bool PrintMembers(StringBuilder builder)
	{
		builder.Append("Length = ");
		builder.Append(Length.ToString());
		builder.Append(", Unit = ");
		builder.Append(Unit.ToString());
		return true;
	}

	public static bool operator !=(FlexLength left, FlexLength right)
	{
		return !(left == right);
	}

	public static bool operator ==(FlexLength left, FlexLength right)
	{
		return left.Equals(right);
	}

	public override int GetHashCode()
	{
		return EqualityComparer<double>.Default.GetHashCode(length) * -1521134295 + EqualityComparer<FlexUnit>.Default.GetHashCode(unit);
	}

	public override bool Equals(object? obj)
	{
		return obj is FlexLength other && Equals(other);
	}

	public bool Equals(FlexLength other)
	{
		if (EqualityComparer<double>.Default.Equals(length, other.length))
		{
			return EqualityComparer<FlexUnit>.Default.Equals(unit, other.unit);
		}
		return false;
	}
}
