using System;
using System.Xml.Linq;
using Performance;

namespace Performace
{
    /// <summary>
    /// One queued download: the list it fills, the method that parses the reply into it, and the
    /// callback told the result.
    /// </summary>
    public class Director
    {
        public ElvatecBase<ElvatecBaseItem> ElvatecBase { get; set; }

        public Func<ElvatecBase<ElvatecBaseItem>, XDocument, int> DirectorParseXml { get; set; }

        public HandleException DirectorHandleException { get; set; }
    }
}
