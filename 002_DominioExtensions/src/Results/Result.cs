/*
 * Holds an operation's outcome: success carries Value with a null Error, and every failure carries
 * a non-null Error.
 */
namespace Dominio.Results
{
    /// <summary>
    /// The value of an operation or the error that stopped it.
    /// </summary>
    public class Result<T>
    {
        public T Value { get; set; }
        public Error Error { get; set; }

        public bool IsSuccess => Error == null;
        public bool IsFail => !IsSuccess;

        public static Result<T> Success(T value) => new() { Value = value };

        public static Result<T> Fail() => Fail(new Error());

        /// <summary>
        /// A null error is replaced by an empty one, so IsFail still reports the failure.
        /// </summary>
        public static Result<T> Fail(Error error) => new() { Error = error ?? new Error() };

        public static Result<T> Fail(int code, string? description = null) => Fail(new Error(code, description));

        /// <summary>
        /// Lets a method return a plain value where a Result is expected.
        /// </summary>
        public static implicit operator Result<T>(T value) => Success(value);

        public static implicit operator Result<T>(Error error) => Fail(error);
    }
}
