namespace Performace
{
    /// <summary>
    /// Told the outcome of a download: Result is the parse method's return value, or a negative
    /// NetConst code.
    /// </summary>
    public delegate void HandleException(ReturenStorage resultobj);
}
