using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Contains a reference to the sub-structure array that contain diagnostics per EtherCAT slave.
    /// </summary>
    public class MmcCommdiagnostics
    {
        /// <summary>
        /// Status flag
        /// </summary>
        public UInt16 usStatus;

        /// <summary>
        /// error ID returned from the execution
        /// </summary>
        public Int16 usErrorID;

        /// <summary>
        /// An array of structures containing EtherCAT diagnostics information per EtherCAT slave
        /// </summary>
        [MarshalAsAttribute(UnmanagedType.ByValArray)]
        public MMC_ETHERCAT_DIAGNOSTICS_INFO[] DiagnosticsSlavesArr;


        /// <summary>
        /// The slave array is fixed at 100 entries. Initialize only runs default constructors on
        /// value-type elements, so the entries stay at their default values.
        /// </summary>
        public MmcCommdiagnostics()
        {
           
            //Create a c# array of 100 slaves of struct MMC_ETHERCAT_DIAGNOSTICS_INFO
            DiagnosticsSlavesArr = new MMC_ETHERCAT_DIAGNOSTICS_INFO[100];

            // For struct elements without a parameterless constructor this call has no effect. The
            // array is already zeroed when it is created.
            DiagnosticsSlavesArr.Initialize();
        }
    }
}
