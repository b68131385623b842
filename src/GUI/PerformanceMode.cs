namespace XEL.GUI
{
    /// <summary>
    /// Trades drawing quality against computation time.
    /// </summary>
    public enum PerformanceMode
    {
        /// <summary>
        /// Settings that produce the best effect at the cost of more computation time
        /// </summary>
        Default,
        /// <summary>
        /// Settings that produce the exact desired effect at the cost of more computation time
        /// </summary>
        Exact = Default,
        /// <summary>
        /// Settings that produce an average effect with average computation time
        /// </summary>
        Average,
        /// <summary>
        /// Settings that produce a passable effect with the least computation time
        /// </summary>
        Minimum,
        /// <summary>
        /// Settings that produce a slightly compromised effect with the most computation time
        /// </summary>
        Maximum
    }
}
