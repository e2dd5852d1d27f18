using System;
using System.Collections;
using System.ComponentModel;

namespace Belrirel.Ui.Features.SimPicker;

/// <summary>
/// One narrowing dimension of the simulation picker: board texture, either hero or villain's
/// position, opener position, the facing lineage, turn and river cards, run size, tags, or the
/// spot name. The page binds this as the current axis of the empty state, whatever the axis is.
///
/// Options derive lazily from the all-unfiltered baseline loaded for the service seed and always
/// carry their count there, so an absent axis renders its real options with count zero. Values
/// match the artifact pack's authored axis wire strings. A selection resets when a change leaves
/// the axis without choices but kept when no change made. Narrowing never resets another axis
/// explicitly, because a previously selected option drops off the loaded list on the next query
/// and then reads zero. Selected is single for a uniquely matching language and multi otherwise,
/// the same contract as the flow of action facet.
/// </summary>
public interface ISimPickerFilterAxis : INotifyPropertyChanged
{
	string Header { get; }

	string CrumbText { get; }

	/// <summary>
	/// Non-generic IEnumerable, so items reach the binding untyped.
	/// </summary>
	IEnumerable Options { get; }

	/// <summary>
	/// Typed object? so one property can hold either a single value or a multi selection.
	/// </summary>
	object? Selected { get; set; }

	bool HasChoices { get; }

	/// <summary>
	/// True while the axis has a non-empty selection. The terminal failure states are gated
	/// out on a first null-result load and otherwise describe an active axis value this build
	/// does not hold; the exhausted and retried-empty states are not gated, their zero is the
	/// axis value's legitimate outcome.
	/// </summary>
	bool IsFiltering { get; }

	/// <summary>
	/// Raised separately from PropertyChanged, so a listener may need both.
	/// </summary>
	event Action? SelectionChanged;

	void Reset();
}
