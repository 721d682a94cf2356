using System;
using SOLRELIO.Common;

namespace SOLRELIO.UI
{
    /// <summary>
    /// Base of a task that a data source runs on its device (DataSource.Tasks, GetTask).
    /// </summary>
    public abstract class SOLRELIOTask : IDPITask
    {
        public abstract string Name { get; }

        public abstract string ID { get; }

        public abstract SOLRELIOTaskStatus Status { get; }

        public abstract int Priority { get; }

        public abstract bool Start();

        public abstract bool Stop();

        public abstract void Resume();

        public abstract void Pause();

        public abstract void Abort();

        public abstract void Dispose();
    }
}
