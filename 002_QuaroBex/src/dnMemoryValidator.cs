/*
 * Exposes five public static methods, each passing straight through to the export of a native DLL
 * with the same name via P/Invoke. The class holds no state and adds no checks, so it enforces no
 * call order or argument rules itself.
 */
using System.Runtime.InteropServices;
namespace QuaroBex
{
    public class dnMemoryValidator
    {
        /// <summary>
        /// EntryPoint binds each private t_ declaration to the exported name. The DLL is resolved
        /// on first call, so a missing library or export surfaces only then, as
        /// DllNotFoundException or EntryPointNotFoundException.
        /// </summary>
        [DllImport("svlDNMVStub.dll", EntryPoint = "startDataCollection")]
        private extern static void t_startDataCollection();
        [DllImport("svlDNMVStub.dll", EntryPoint = "stopDataCollection")]
        private extern static void t_stopDataCollection();
        [DllImport("svlDNMVStub.dll", EntryPoint = "makeSnapshot")]
        private extern static void t_makeSnapshot([MarshalAs(UnmanagedType.LPWStr)] string snapshotName);
        [DllImport("svlDNMVStub.dll", EntryPoint = "setWatermark")]
        private extern static void t_setWatermark([MarshalAs(UnmanagedType.LPWStr)] string watermarkName);
        [DllImport("svlDNMVStub.dll", EntryPoint = "makeSnapshotComparison")]
        private extern static void t_makeSnapshotComparison([MarshalAs(UnmanagedType.LPWStr)] string comparisonName);

        public static void startDataCollection()
        {
            t_startDataCollection();
        }

        public static void stopDataCollection()
        {
            t_stopDataCollection();
        }

        public static void makeSnapshot(string snapshotName)
        {
            t_makeSnapshot(snapshotName);
        }

        public static void setWatermark(string watermarkName)
        {
            t_setWatermark(watermarkName);
        }

        public static void makeSnapshotComparison(string comparisonName)
        {
            t_makeSnapshotComparison(comparisonName);
        }
    }
}
