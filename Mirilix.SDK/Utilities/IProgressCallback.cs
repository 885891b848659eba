namespace Mirilix.Utilities.GUI
{
    /// <summary>
    /// Status of a job that runs on a worker thread while a progress dialog is shown. The worker
    /// calls these members; End() closes the dialog.
    /// </summary>
    public interface IProgressCallback
    {
        void Begin(int pMinimum, int pMaximum);
        void SetText(string pText);
        void StepTo(int pValue);
        int Result { get; set; }
        void End();
    }
}
