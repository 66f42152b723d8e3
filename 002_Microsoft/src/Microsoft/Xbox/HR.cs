namespace Microsoft.Xbox {
    internal class HR {
        internal static bool SUCCEEDED(int hr) {
            // negative values indicate failure, positive indicate success
            return hr >= 0;
        }

        /// <summary>
        /// Zero counts as success, so this is the exact negation of SUCCEEDED.
        /// </summary>
        internal static bool FAILED(int hr) {
            return hr < 0;
        }
    }
}
