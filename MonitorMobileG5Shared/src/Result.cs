namespace Monitor.MobileG5.Shared
{
    /// <summary>
    /// A value, and whether it was got.
    /// </summary>
    public class Result<T>
    {
        public bool Success { get; }
        public T Value { get; }

        public Result(bool success, T value)
        {
            Success = success;
            Value = value;
        }
    }
}
