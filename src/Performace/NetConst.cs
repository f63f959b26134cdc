namespace Performace
{
    /// <summary>
    /// Failure codes; every page treats a negative Result as a failed load.
    /// </summary>
    public enum NetConst
    {
        NET_ERROR = -1,
        PARA_ERROR = -2,
        PARSE_XML_ERROR = -3,
        FILE_ERROR = -4
    }
}
