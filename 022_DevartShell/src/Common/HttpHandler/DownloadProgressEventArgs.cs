/*
 * Carries a download's caller-supplied state object and its percent complete to progress
 * subscribers. Both values are fixed at construction because the setters are private.
 */
using System;

namespace Devart.Shell.Common.HttpHandler {
    public class DownloadProgressEventArgs : EventArgs {
        public DownloadProgressEventArgs(object objectState, int progressPercentage) {
            ObjectState = objectState;
            ProgressPercentage = progressPercentage;
        }
        object objectState;
        public object ObjectState {
            get { return objectState; }
            private set { objectState = value; }
        }
        int progressPercentage;
        public int ProgressPercentage {
            get { return progressPercentage; }
            private set { progressPercentage = value; }
        }
    }
}
