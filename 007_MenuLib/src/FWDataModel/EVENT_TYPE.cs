namespace FWDataModel
{
    /// <summary>
    /// Level of an error raised by the data model.
    /// </summary>
    public enum EVENT_TYPE
    {
        WARNING,
        ERROR,
        FATAL
    }
}
