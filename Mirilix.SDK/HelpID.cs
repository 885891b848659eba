namespace Mirilix.SDK
{
    /// <summary>
    /// Help topics of the help file, passed to PushbuttonPub.ShowHelp.
    /// </summary>
    public enum HelpID
    {
        AcadOptions = 410,
    }
}
