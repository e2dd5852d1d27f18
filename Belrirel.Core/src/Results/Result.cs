/*
 * Provides two result types: Result<TValue, TError> holds either a success value or an error, and
 * Result<TError> holds either no value or an error. Callers create them through constructors,
 * implicit conversion or Success/Failure, then branch with IsError/IsSuccess or Match. The
 * nullability attributes let the compiler treat Value or Error as non-null once the matching flag
 * has been checked.
 */
using System.Diagnostics.CodeAnalysis;

namespace Belrirel.Core.Results
{
    public readonly struct Result<TValue, TError>
    {
        private readonly TValue? _value;
        private readonly TError? _error;
        /// <summary>
        /// Only the error constructor sets this to true, so a default(Result&lt;TValue, TError&gt;)
        /// reads as a success whose Value is default.
        /// </summary>
        private readonly bool _isError;

        /// <summary>
        /// Returns the field without checking the state, so reading Value on an error result gives
        /// default rather than throwing.
        /// </summary>
        public TValue Value => _value!;
        public TError Error => _error!;

        public Result(TValue value)
        {
            _isError = false;
            _value = value;
            _error = default;
        }

        public Result(TError error)
        {
            _isError = true;
            _error = error;
            _value = default;
        }

        [MemberNotNullWhen(true, nameof(Error))]
        [MemberNotNullWhen(false, nameof(Value))]
        public bool IsError => _isError;

        [MemberNotNullWhen(true, nameof(Value))]
        [MemberNotNullWhen(false, nameof(Error))]
        public bool IsSuccess => !IsError;

        /// <summary>
        /// These conversions let a method return a plain TValue or TError where a Result is
        /// expected.
        /// </summary>
        public static implicit operator Result<TValue, TError>(TValue value) => new(value);

        public static implicit operator Result<TValue, TError>(TError error) => new(error);

        public TResult Match<TResult>(
            Func<TValue, TResult> success,
            Func<TError, TResult> failure) => IsSuccess ? success(Value) : failure(Error);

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

        private readonly TError? _error;
        private readonly bool _isError;

        public TError Error => _error!;
        private Result(TError? error)
        {
            _error = error;
            // The error flag comes only from whether error is null, so for a reference-type TError
            // both Success(), which passes default, and a null error produce a success.
            _isError = error is not null;
        }

        public static Result<TError> Success() => new(default);

        public static Result<TError> Failure(TError error) => new(error);

        public static implicit operator Result<TError>(TError error) => new(error);

        [MemberNotNullWhen(true, nameof(Error))]
        public bool IsError => _isError;

        [MemberNotNullWhen(false, nameof(Error))]
        public bool IsSuccess => !IsError;

        public TResult Match<TResult>(
            Func<TResult> success,
            Func<TError, TResult> failure) => IsSuccess ? success() : failure(Error);

        public void Match(Action success, Action<TError> failure)
        {
            if (IsSuccess)
            {
                success();
            }
            else
            {
                failure(Error);
            }
        }
    }
}
