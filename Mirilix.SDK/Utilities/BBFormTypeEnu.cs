namespace Mirilix.PbPdf2.Order
{
    /// <summary>
    /// Kind of online print order; its value is the count of PDF files the order starts with.
    /// </summary>
    public enum BBFormTypeEnu
    {
        eBlue = 1
    }
}
