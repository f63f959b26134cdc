/*
 * Plain auto-properties with no change notification, so changing a value after it is bound does
 * not refresh the view.
 */
namespace Performance.BaseItem
{
    /// <summary>
    /// A ring of SubjectClassyfyElvatecBase.
    /// </summary>
    public class RingItem : ElvatecBaseItem
    {
        public string Title { get; set; }

        public string Filesize { get; set; }

        public string Totaldown { get; set; }

        public string Datname { get; set; }

        public string Downurl { get; set; }
    }
}
