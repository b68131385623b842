namespace XEL.GUI
{
    /// <summary>
    /// Tells how an asset's value string should be read and loaded.
    /// </summary>
    public enum ResourceLoadType
    {
        /// <summary>
        /// Value represents the asset name of a predefined xnb asset
        /// </summary>
        Content,
        /// <summary>
        /// Value represents the path of an asset (supports xnb and raw images)
        /// </summary>
        Path,
        /// <summary>
        /// Value represents a network address for an asset (supports xnb and raw images)
        /// </summary>
        Storage,
        /// <summary>
        /// Value is used in a variable in the assembly (supports Texture2D variable and byte[] for rgb pixel data with a given size)
        /// </summary>
        InstanceOnly
    }
}
