// Stand-in for the server library's ResultTuple (NationalInstruments.Skyline.SkylineUtilities).
using NationalInstruments.Skyline.MessageBus;

namespace NationalInstruments.Skyline.SkylineUtilities
{
    /// <summary>
    /// A result or the error that took its place.
    /// </summary>
    public class ResultTuple<T>
    {
        public ResultTuple(T result)
        {
            Result = result;
        }

        public ResultTuple(Error error)
        {
            Error = error;
        }

        public T Result { get; }

        public Error Error { get; }

        public bool HasError => Error != null;
    }
}
