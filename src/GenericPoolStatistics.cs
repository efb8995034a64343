namespace QuaraNo.Common.Pool
{
    /// <summary>
    /// Plain counter snapshot filled by GenericPoolContainer.Statistics.
    /// </summary>
    public class GenericPoolStatistics
    {
        public int Created { get; set; }
        public int Outside { get; set; }
        public int Returned { get; set; }
        public int Unhandled { get; set; }
    }
}
