namespace Mirilix.SDK.Batch
{
    using System;
    using System.Runtime.InteropServices;


    /// <summary>
    /// interface for managing the commands that will be processed in a batch
    /// </summary>
    [Guid("31C31720-2CE9-38AE-A8FC-3B944053DD36")]
    public interface IBatchCommandManager
    {
        /// <summary>
        /// Each command factory below returns the BatchCommand it creates.
        /// </summary>
        [DispId(1)]
        bool Show(int Hwnd);

        [DispId(2)]
        bool ShowOptions(int Hwnd);

        [DispId(3)]
        BatchCommand AuditDoc(string pFileName, bool pSaveFile);

        [DispId(4)]
        BatchCommand OpenDoc(string pFileName);

        [DispId(5)]
        BatchCommand CloseDoc(string pFileName, bool pSaveFile);

        /// <summary>
        /// pID ties a plot command to the SaveAsPDF command that has the same id.
        /// </summary>
        [DispId(6)]
        BatchCommand PlotDoc(uint pID, string pFileName, string pLayoutName, string pPageSetup, string[] pCustomSettings);

        [DispId(7)]
        BatchCommand SaveAsPDF(uint pID, string pFileName);

        [DispId(8)]
        BatchCommand CurrentCommand
        {
            get;
        }


        [DispId(9)]
        bool CheckOpenDoc(string pFilename);

        [DispId(10)]
        object GetOpenDoc(string pFileName);

        /// <summary>
        /// The queued commands are processed in order, with each one stepping through the
        /// BatchCommandState values.
        /// </summary>
        [DispId(11)]
        void ProcessCommands(int Hwnd, bool pShowProcess);

        // used for PageSetup and MarkupList based on settings of the BatchCommand to the ANativeDoc
        //returns 0 all fine, start plot
        //returns <> 0 one or more layout could not setup, and the bool  <pDisplay> defines the further process of the batch
        [DispId(12)]
        int PageSetupSwitch(ANativeDoc adoc, string pSheetName, ref string pType, ref string[] pCustomSettings, bool pDisplay);

        /// <summary>
        /// Undoes PageSetupSwitch and is expected to be called after the plot has finished.
        /// </summary>
        [DispId(13)]
        bool PageSetupRestore();

        [DispId(14)]
        bool BatchBluePrint(System.Windows.Forms.IWin32Window pOwner, bool pShowForm);
    }

    [Guid("C400B970-0AF5-4b2d-B337-FE1EC3B55F6A")]
    public enum BatchCommandEnum
    {
        BATCH_NOTHING,
        BATCH_OPEN,
        BATCH_CLOSE,
        BATCH_AUDIT,
        BATCH_PLOT_DOC,
        BATCH_SAVE_PDF,
    };

    [Guid("C400B971-0AF5-4b2d-B337-FE1EC3B55F6A")]
    public enum BatchCommandState
    {
        /// <summary>
        /// A command starts at CMD_IDLE; CMD_FINISH, CMD_CANCEL and CMD_ERROR are the end states.
        /// </summary>
        CMD_IDLE,
        CMD_START,
        CMD_PROCESSING,
        CMD_FINISH,
        CMD_CANCEL,
        CMD_ERROR,
    };


    /// <summary>
    /// interface for batch-commands
    /// </summary>
    [Guid("C400B977-0AF5-4b2d-B337-FE1EC3B55F6A")]
    public interface IBatchCommand
    {
        [DispId(1)]
        BatchCommandEnum Command
        { get; set; }

        [DispId(2)]
        UInt32 ID
        { get; set; }

        [DispId(3)]
        string FileName
        { get; set; }

        [DispId(4)]
        BatchCommandState CommandState
        { get; set; }

        /// <summary>
        /// The meaning of SValue1, SValue2 and BFlag depends on the value of Command.
        /// </summary>
        [DispId(5)]
        string SValue1
        { get; set; }

        [DispId(6)]
        string SValue2
        { get; set; }

        [DispId(7)]
        bool BFlag
        { get; set; }

        [DispId(8)]
        string ToString();

        [DispId(9)]
        string[] Settings
        { get; set; }

        [DispId(10)]
        string StateString();
    }
}
