/*
 * Event payload carrying an error's code and message as strings; both are set once in the
 * constructor and are read-only outside.
 */
using System;

namespace Microsoft.Xbox {
    public class ErrorEventArgs : EventArgs {
        public string ErrorCode { get; private set; }

        public string ErrorMessage { get; private set; }

        public ErrorEventArgs(string errorCode, string errorMessage) {
            this.ErrorCode = errorCode;
            this.ErrorMessage = errorMessage;
        }
    }
}
