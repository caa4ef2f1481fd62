namespace BlogBotDataLayer
{
    /// <summary>
    /// The three link tables; each member name is the name of its table.
    /// </summary>
    public enum LinkTables
    {
        Pending,
        Downloaded,
        Dead
    }
}
