/*
 * Two immutable result types: one holds either a value or an error, the other either succeeds with
 * nothing or carries an error. Match runs exactly one of its two callbacks, picked by the success
 * or error state.
 */
using System.Diagnostics.CodeAnalysis;

namespace Belrirel.Results;

public readonly struct Result<TValue, TError>
{
    private readonly TValue _value;
    private readonly TError _error;
    /// <summary>
    /// Only the error constructor sets this, so a default-constructed struct reads as success with
    /// a default value.
    /// </summary>
    private readonly bool _isError;

    public TValue Value => _value;
    public TError Error => _error;

    public Result(TValue value)
    {
        _isError = false;
        _value = value;
        _error = default!;
    }

    public Result(TError error)
    {
        _isError = true;
        _error = error;
        _value = default!;
    }

    /// <summary>
    /// These attributes let nullable analysis treat Error as non-null after a true check, and Value
    /// after a false one.
    /// </summary>
    [MemberNotNullWhen(true, nameof(Error))]
    [MemberNotNullWhen(false, nameof(Value))]
    public bool IsError => _isError;

    [MemberNotNullWhen(true, nameof(Value))]
    [MemberNotNullWhen(false, nameof(Error))]
    public bool IsSuccess => !IsError;

    public static implicit operator Result<TValue, TError>(TValue value) => new(value);
    public static implicit operator Result<TValue, TError>(TError error) => new(error);

    public TResult Match<TResult>(Func<TValue, TResult> success, Func<TError, TResult> failure)
    {
        return IsSuccess ? success(Value) : failure(Error);
    }

    public void Match(Action<TValue> success, Action<TError> failure)
    {
        if (IsSuccess)
        {
            success(Value);
        }
        else
        {
            failure(Error);
        }
    }
}

public readonly struct Result<TError>
{
    private readonly TError _error;
    private readonly bool _isError;

    public TError Error => _error;

    private Result(TError error)
    {
        _error = error;
        // Here the content decides the state: a null error means success, so implicitly converting
        // a null error also gives success.
        _isError = error != null;
    }

    [MemberNotNullWhen(true, nameof(Error))]
    public bool IsError => _isError;

    [MemberNotNullWhen(false, nameof(Error))]
    public bool IsSuccess => !IsError;

    /// <summary>
    /// For a reference-type error, default is null, which the constructor reads as success.
    /// </summary>
    public static Result<TError> Success() => new(default!);
    public static implicit operator Result<TError>(TError error) => new(error);

    public TResult Match<TResult>(Func<TResult> success, Func<TError, TResult> failure)
    {
        return IsSuccess ? success() : failure(Error);
    }
}
