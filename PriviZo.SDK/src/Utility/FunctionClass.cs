using System;

namespace PriviZo.SDK.Utility
{
    /// <summary>
    /// The delegates of a file transfer to or from the phone.
    /// </summary>
    public class FunctionClass
    {
        /// <summary>Progress of a transfer; setting cancel stops it.</summary>
        public delegate void DataTransferDelegate(long totalSize, long completeSize, int speed, string file, ref bool cancel);

        /// <summary>The end of a transfer.</summary>
        public delegate void DataTransferCompletedDelegate(DataTransferCompletedEventArgs e);
    }

    public class DataTransferEventArgs : EventArgs
    {
        public DataTransferEventArgs(long totalSize, long completeSize, int speed, string file, bool cancel)
        {
            TotalSize = totalSize;
            CompleteSize = completeSize;
            Speed = speed;
            File = file;
            Cancel = cancel;
        }

        public long TotalSize { get; private set; }
        public long CompleteSize { get; private set; }
        public int Speed { get; private set; }
        public string File { get; private set; }
        public bool Cancel { get; set; }
    }

    public class DataTransferCompletedEventArgs : EventArgs
    {
        public DataTransferCompletedEventArgs(string file, bool success, bool cancelled)
        {
            File = file;
            Success = success;
            Cancelled = cancelled;
        }

        public string File { get; private set; }
        public bool Success { get; private set; }
        public bool Cancelled { get; private set; }
    }

    /// <summary>Progress of an import or export; setting Cancel stops it.</summary>
    public class ImOrExportEventArgs : EventArgs
    {
        public ImOrExportEventArgs(int current, int total, string stateText, bool cancel)
        {
            Current = current;
            Total = total;
            StateText = stateText;
            Cancel = cancel;
        }

        public int Current { get; set; }
        public int Total { get; set; }
        public string StateText { get; set; }
        public bool Cancel { get; set; }
    }

    /// <summary>Progress of a job of Total steps.</summary>
    public class ExecutingEventArgs : EventArgs
    {
        public ExecutingEventArgs(int total, int current)
        {
            Total = total;
            Current = current;
        }

        public int Total { get; set; }
        public int Current { get; set; }
    }

    /// <summary>What to do with an imported item that is already there.</summary>
    public enum ConflictHandleType
    {
        SkipOne,
        CoverOne,
        CreateNew
    }
}
