namespace Performace
{
    /// <summary>
    /// The outcome of a download and the storage object its caller handed in.
    /// </summary>
    public class ReturenStorage
    {
        public int Result { get; set; }

        public object Storage { get; set; }
    }
}
