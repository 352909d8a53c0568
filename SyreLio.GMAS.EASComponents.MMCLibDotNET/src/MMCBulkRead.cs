/*
 * Configures and runs a bulk read of drive values over a controller connection, either as one of
 * five fixed presets or as a caller-given list of parameter ids, and keeps the latest results for
 * the caller. An Init overload records the nodes, config and mode and sizes the buffer. Config
 * then registers that setup with MMCConnection.ConfigBulkRead and receives the float factors.
 * Perform fetches the raw words with MMCConnection.PerformBulkRead and unpacks them into the
 * preset array or into ReadResult. Config and Perform report controller failures by returning
 * false and keeping the MMCException for GetException, and the calls must go Init, Config, then
 * Perform.
 */
using System;
using System.Collections.Generic;
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{ 
   public class MMCBulkRead:IMMCBulkRead
   {
        /// <summary>
        /// Connection handle given at construction and passed to every MMCConnection call; nothing
        /// in the class changes it afterwards.
        /// </summary>
        private int _hndl;

        /// <summary>
        /// Per-node results for preset 1; like the four properties below, only the array that
        /// matches the preset of the last successful Init is non-null, and the others return null.
        /// </summary>
        public NC_BULKREAD_PRESET_1[] Preset_1
        {
            get { return preset_1; }
        }

        public NC_BULKREAD_PRESET_2[] Preset_2
        {
            get { return preset_2; }
        }

        public NC_BULKREAD_PRESET_3[] Preset_3
        {
            get { return preset_3; }
        }

        public NC_BULKREAD_PRESET_4[] Preset_4
        {
            get { return preset_4; }
        }

        public NC_BULKREAD_PRESET_5[] Preset_5
        {
            get { return preset_5; }
        }

        private NC_BULKREAD_PRESET_1[] preset_1;
        private NC_BULKREAD_PRESET_2[] preset_2;
        private NC_BULKREAD_PRESET_3[] preset_3;
        /// <summary>
        /// Preset chosen by the last Init; eNC_BULKREAD_PRESET_NONE marks the parameter-list mode
        /// and makes Perform skip its preset check.
        /// </summary>
        private NC_BULKREAD_PRESET_ENUM preset;
        private NC_BULKREAD_PRESET_4[] preset_4;
        private NC_BULKREAD_PRESET_5[] preset_5;
        private NC_BULKREAD_CONFIG_ENUM config;
        /// <summary>
        /// Copy of the parameter ids from the parameter-list Init, used by Config only when
        /// usePreset is false.
        /// </summary>
        private uint[] readParameters;
        private float[] fFactor;
        private ushort[] nodes;
        /// <summary>
        /// Selects which ConfigBulkRead overload Config calls and whether Perform unpacks into
        /// preset structures or copies raw words.
        /// </summary>
        private bool usePreset;
        /// <summary>
        /// Last MMCException caught by Config or Perform; Config clears it on success, while a
        /// successful Perform leaves it as it was.
        /// </summary>
        private MMCException mmex;
        private uint[] result;
       
        /// <summary>
        /// Gets the configuration Enum for the bulk read
        /// </summary>
        public NC_BULKREAD_CONFIG_ENUM ConfigEnum
        {
            get { return config; }
        }
        /// <summary>
        /// Gets the preset Enum for the bulk read
        /// </summary>
        public NC_BULKREAD_PRESET_ENUM PresetEnum
        {
            get { return preset; }
        }
        /// <summary>
        /// Gets the number of nodes for the bulk read
        /// </summary>
        public ushort NodesNum { get; private set; }
        /// <summary>
        /// Gets a buffer size for the read data
        /// </summary>
        public  int ReadBufSize { get; private set; }

        /// <summary>
        /// Filled through the out argument of ConfigBulkRead on each Config call; it is null before
        /// the first Config call.
        /// </summary>
        public float[] FloatFactor { get { return fFactor; } }

        /// <summary>
        /// Raw words of the last parameter-list Perform; preset reads never update it, so it may
        /// hold older data or be null.
        /// </summary>
        public uint[] ReadResult { get { return result; } }

        /// <summary>
        /// Starts in preset NONE, so every preset array stays null until an Init allocates one.
        /// </summary>
        public MMCBulkRead(int hndl)
        {
            _hndl = hndl;
            preset = NC_BULKREAD_PRESET_ENUM.eNC_BULKREAD_PRESET_NONE;
        }

        /// <summary>
        /// Preset-mode setup: copies the node list, stores config and preset, allocates 100 fresh
        /// structures for the chosen preset, nulls the other four arrays, then scales ReadBufSize
        /// by the node count. It returns false for NONE or MAX after NodesNum, nodes, config and
        /// preset have already been overwritten, and without touching usePreset.
        /// </summary>
        public bool Init(NC_BULKREAD_PRESET_ENUM bulkreadPresetEnum, NC_BULKREAD_CONFIG_ENUM bulkreadConfigEnum, 
            ushort[] nodesRefs, ushort nodesNumber)
        {
            NodesNum = nodesNumber;
            nodes = new ushort[NodesNum];
            // CopyTo throws ArgumentException when nodesRefs is longer than nodesNumber and
            // NullReferenceException when it is null; a shorter array leaves the remaining entries
            // zero.
            nodesRefs.CopyTo(nodes, 0);
            config = bulkreadConfigEnum;
            preset = bulkreadPresetEnum;

            switch (preset)
            {
                case NC_BULKREAD_PRESET_ENUM.eNC_BULKREAD_PRESET_NONE:
                // NONE and MAX get no structure array and a zero buffer size, and the method ends
                // here with false.
                case NC_BULKREAD_PRESET_ENUM.eNC_BULKREAD_PRESET_MAX:
                    {
                        preset_1 = null;
                        preset_2 = null;
                        preset_3 = null;
                        preset_4 = null;
                        preset_5 = null;
                        ReadBufSize = 0;
                        return false;
                    }
                case NC_BULKREAD_PRESET_ENUM.eNC_BULKREAD_PRESET_1:
                    {
                        // The array always has 100 entries whatever nodesNumber is; Perform fills
                        // only the first NodesNum of them.
                        preset_1 = new NC_BULKREAD_PRESET_1[100];
                        for(int i=0;i<100;i++)
                        {
                            preset_1[i] = new NC_BULKREAD_PRESET_1();
                        }
                        preset_2 = null;
                        preset_3 = null;
                        preset_4 = null;
                        preset_5 = null;
                        // Words per node for this preset; this is multiplied by nodesNumber after
                        // the switch.
                        ReadBufSize = NC_BULKREAD_PRESET_1.DataSize;
                    }
                    break;
                case NC_BULKREAD_PRESET_ENUM.eNC_BULKREAD_PRESET_2:
                    {
                        preset_1 = null;
                        preset_2 = new NC_BULKREAD_PRESET_2[100];
                        for (int i = 0; i < 100; i++)
                        {
                            preset_2[i] = new NC_BULKREAD_PRESET_2();
                        }
                        preset_3 = null;
                        preset_4 = null;
                        preset_5 = null;
                        ReadBufSize = NC_BULKREAD_PRESET_2.DataSize;
                    }
                    break;
                case NC_BULKREAD_PRESET_ENUM.eNC_BULKREAD_PRESET_3:
                    {
                        preset_1 = null;
                        preset_2 = null;
                        preset_3 = new NC_BULKREAD_PRESET_3[100];
                        for (int i = 0; i < 100; i++)
                        {
                            preset_3[i] = new NC_BULKREAD_PRESET_3();
                        }
                        preset_4 = null;
                        preset_5 = null;
                        ReadBufSize = NC_BULKREAD_PRESET_3.DataSize;
                    }
                    break;
                case NC_BULKREAD_PRESET_ENUM.eNC_BULKREAD_PRESET_4:
                    {
                        preset_1 = null;
                        preset_2 = null;
                        preset_3 = null;
                        preset_4 = new NC_BULKREAD_PRESET_4[100];
                        for (int i = 0; i < 100; i++)
                        {
                            preset_4[i] = new NC_BULKREAD_PRESET_4();
                        }
                        preset_5 = null;
                        ReadBufSize = NC_BULKREAD_PRESET_4.DataSize;
                    }
                    break;
                case NC_BULKREAD_PRESET_ENUM.eNC_BULKREAD_PRESET_5:
                    {
                        preset_1 = null;
                        preset_2 = null;
                        preset_3 = null;
                        preset_4 = null;
                        preset_5 = new NC_BULKREAD_PRESET_5[100];
                        for (int i = 0; i < 100; i++)
                        {
                            preset_5[i] = new NC_BULKREAD_PRESET_5();
                        }
                        ReadBufSize = NC_BULKREAD_PRESET_5.DataSize;
                    }
                    break;
            }

            usePreset = true;
            // Turns the per-node size into the total: a preset whose DataSize is d, read from 4
            // nodes, gives ReadBufSize = 4·d words.
            ReadBufSize *= nodesNumber;
            return true;
        }
        /// <summary>
        /// Parameter-list setup: returns false only for a null id list, before changing any state.
        /// Otherwise it leaves preset mode, clears all five preset arrays, and copies the ids and
        /// nodes.
        /// </summary>
        public bool Init(uint[] parametersToRead, NC_BULKREAD_CONFIG_ENUM bulkreadConfigEnum, ushort[] nodesRefs, ushort nodesNumber)
        {
            if (parametersToRead == null)
            {
                return false;
            }

            usePreset = false;
            // Setting NONE here disables the preset check in Perform, which in this mode accepts
            // whatever preset the controller reports.
            preset = NC_BULKREAD_PRESET_ENUM.eNC_BULKREAD_PRESET_NONE;

            preset_1 = null;
            preset_2 = null;
            preset_3 = null;
            preset_4 = null;
            preset_5 = null;

            readParameters = new uint[parametersToRead.Length];
            parametersToRead.CopyTo(readParameters, 0);

            NodesNum = nodesNumber;
            nodes = new ushort[NodesNum];
            nodesRefs.CopyTo(nodes, 0);

            config = bulkreadConfigEnum;


            // One word per parameter per node, e.g. 3 ids read from 4 nodes give a ReadBufSize of
            // 12.
            ReadBufSize = parametersToRead.Length * nodesNumber;

            return true;
        }

        /// <summary>
        /// Registers the setup from the last Init with the controller, so it must run after Init
        /// and before Perform. It returns false and keeps the exception for GetException when
        /// ConfigBulkRead throws an MMCException; other exception types pass through.
        /// </summary>
        public bool Config()
        {
            try
            {
                if (usePreset)
                {
                    // Preset mode sends the preset enum, while the other branch sends the copied
                    // parameter id list; both return the float factors through fFactor.
                    MMCConnection.ConfigBulkRead(_hndl, preset, config, nodes, NodesNum, out fFactor);
                }
                else
                {
                    MMCConnection.ConfigBulkRead(_hndl, readParameters, config, nodes, NodesNum, out fFactor);
                }

            }
            catch (MMCException e)
            {
                mmex = e;
                return false;
            }
            mmex = null;
            return true;
        }
        /// <summary>
        /// Reads one cycle of bulk data for the stored config and puts it in the preset array or in
        /// ReadResult. An MMCException from PerformBulkRead yields false with the exception kept in
        /// mmex. A reported preset that differs from a configured preset throws a plain Exception
        /// instead.
        /// </summary>
        public bool Perform()
        {
            // Placeholder only; PerformBulkRead must assign it through its out argument.
            NC_BULKREAD_PRESET_ENUM chosenPreset = NC_BULKREAD_PRESET_ENUM.eNC_BULKREAD_PRESET_MAX;
            uint[] pwMeasParam;
            try
            {
                MMCConnection.PerformBulkRead(_hndl, config, out chosenPreset, out pwMeasParam);
            }
            catch(MMCException e)
            {
                mmex = e;
                return false;
            }

            // Only checked when a preset was configured: e.g. Init with PRESET_3 and a reported
            // PRESET_1 throws, while parameter-list mode (NONE) accepts any reported value.
            if (chosenPreset != preset && preset != NC_BULKREAD_PRESET_ENUM.eNC_BULKREAD_PRESET_NONE)
            {
                throw new Exception("Chosen preset not equal to configured");
            }

            // The switch follows the reported preset, which the check above has tied to the
            // configured one in preset mode.
            if (usePreset)
            {
                switch (chosenPreset)
                {
                    case NC_BULKREAD_PRESET_ENUM.eNC_BULKREAD_PRESET_1:
                        {
                            // Each node takes DataSize consecutive words and node i starts at
                            // i·DataSize, so for node 2 the status word at offset 3 is
                            // pwMeasParam[2·DataSize + 3].
                            for (int i = 0; i < NodesNum; i++)
                            {
                                // In the default unchecked context the (int) cast keeps the bit
                                // pattern, so a word of 0xFFFFFFFF becomes -1.
                                preset_1[i].aPos =
                                    (int)pwMeasParam[i * NC_BULKREAD_PRESET_1.DataSize];
                                preset_1[i].aVel =
                                    (int)pwMeasParam[i * NC_BULKREAD_PRESET_1.DataSize + 1];
                                preset_1[i].aTorque =
                                    (int)pwMeasParam[i * NC_BULKREAD_PRESET_1.DataSize + 2];
                                preset_1[i].ulAxisStatus =
                                    pwMeasParam[i * NC_BULKREAD_PRESET_1.DataSize + 3];
                                preset_1[i].uiInputs =
                                    pwMeasParam[i * NC_BULKREAD_PRESET_1.DataSize + 4];
                                // Any word value converts to OPM402, including values that have no
                                // named member.
                                preset_1[i].eOpMode =
                                    (OPM402)(pwMeasParam[i * NC_BULKREAD_PRESET_1.DataSize + 5]);
                            }
                        }
                        break;
                    case NC_BULKREAD_PRESET_ENUM.eNC_BULKREAD_PRESET_2:
                        {
                            for (int i = 0; i < NodesNum; i++)
                            {
                                // Preset 2 stores the same six axis values as preset 1, nested in
                                // stAxisParams, followed by three count fields at offsets 6 to 8.
                                preset_2[i].stAxisParams.aPos =
                                    (int)pwMeasParam[i * NC_BULKREAD_PRESET_2.DataSize];
                                preset_2[i].stAxisParams.aVel =
                                    (int)pwMeasParam[i * NC_BULKREAD_PRESET_2.DataSize + 1];
                                preset_2[i].stAxisParams.aTorque =
                                    (int)pwMeasParam[i * NC_BULKREAD_PRESET_2.DataSize + 2];
                                preset_2[i].stAxisParams.ulAxisStatus =
                                    pwMeasParam[i * NC_BULKREAD_PRESET_2.DataSize + 3];
                                preset_2[i].stAxisParams.uiInputs =
                                    pwMeasParam[i * NC_BULKREAD_PRESET_2.DataSize + 4];
                                preset_2[i].stAxisParams.eOpMode =
                                    (OPM402)(pwMeasParam[i * NC_BULKREAD_PRESET_2.DataSize + 5]);
                                preset_2[i].iFreeLargeFbsNumber =
                                    (int)pwMeasParam[i * NC_BULKREAD_PRESET_2.DataSize + 6];
                                preset_2[i].iFreeMediumFbsNumber =
                                    (int)pwMeasParam[i * NC_BULKREAD_PRESET_2.DataSize + 7];
                                preset_2[i].iFreeSmallFbsNumber =
                                    (int)pwMeasParam[i * NC_BULKREAD_PRESET_2.DataSize + 8];
                            }
                        }
                        break;
                    case NC_BULKREAD_PRESET_ENUM.eNC_BULKREAD_PRESET_3:
                        {
                            for (int i = 0; i < NodesNum; i++)
                            {
                                preset_3[i].aPos =
                                    (int)pwMeasParam[i * NC_BULKREAD_PRESET_3.DataSize];
                                preset_3[i].aVel =
                                    (int)pwMeasParam[i * NC_BULKREAD_PRESET_3.DataSize + 1];
                                preset_3[i].aTorque =
                                    (int)pwMeasParam[i * NC_BULKREAD_PRESET_3.DataSize + 2];
                                preset_3[i].ulAxisStatus =
                                    pwMeasParam[i * NC_BULKREAD_PRESET_3.DataSize + 3];
                                preset_3[i].uiInputs =
                                    pwMeasParam[i * NC_BULKREAD_PRESET_3.DataSize + 4];
                                preset_3[i].eOpMode =
                                    (OPM402)(pwMeasParam[i * NC_BULKREAD_PRESET_3.DataSize + 5]);
                                // Offsets 6 to 9 go into the ulVar member of each of these four
                                // fields, one whole word each.
                                preset_3[i].ucCommError.ulVar =
                                    pwMeasParam[i * NC_BULKREAD_PRESET_3.DataSize + 6];
                                preset_3[i].usLastEmcyErrorCode.ulVar =
                                    pwMeasParam[i * NC_BULKREAD_PRESET_3.DataSize + 7];
                                preset_3[i].usControlWord.ulVar =
                                    pwMeasParam[i * NC_BULKREAD_PRESET_3.DataSize + 8];
                                preset_3[i].usStatusWord.ulVar =
                                    pwMeasParam[i * NC_BULKREAD_PRESET_3.DataSize + 9];
                            }
                        }
                        break;
                    case NC_BULKREAD_PRESET_ENUM.eNC_BULKREAD_PRESET_4:
                        {
                            for (int i = 0; i < NodesNum; i++)
                            {
                                // Presets 4 and 5 insert the hardware position and following error
                                // at offsets 1 and 2, so velocity and torque move to offsets 3 and
                                // 4 compared with preset 1.
                                preset_4[i].aPos =
                                    (int)pwMeasParam[i * NC_BULKREAD_PRESET_4.DataSize];
                                preset_4[i].aHWPos =
                                    (int)pwMeasParam[i * NC_BULKREAD_PRESET_4.DataSize + 1];
                                preset_4[i].iPosFollowingErr =
                                    (int)pwMeasParam[i * NC_BULKREAD_PRESET_4.DataSize + 2];
                                preset_4[i].aVel =
                                    (int)pwMeasParam[i * NC_BULKREAD_PRESET_4.DataSize + 3];
                                preset_4[i].aTorque =
                                    (int)pwMeasParam[i * NC_BULKREAD_PRESET_4.DataSize + 4];
                                preset_4[i].ulAxisStatus =
                                    pwMeasParam[i * NC_BULKREAD_PRESET_4.DataSize + 5];
                                preset_4[i].uiInputs =
                                    pwMeasParam[i * NC_BULKREAD_PRESET_4.DataSize + 6];
                                preset_4[i].eOpMode =
                                    (OPM402)(pwMeasParam[i * NC_BULKREAD_PRESET_4.DataSize + 7]);
                                preset_4[i].uiStatusRegister =
                                    pwMeasParam[i * NC_BULKREAD_PRESET_4.DataSize + 8];
                                preset_4[i].uiMcsLimitRegister =
                                    pwMeasParam[i * NC_BULKREAD_PRESET_4.DataSize + 9];        
                            }
                        }
                        break;
                    case NC_BULKREAD_PRESET_ENUM.eNC_BULKREAD_PRESET_5:
                        {
                            for (int i = 0; i < NodesNum; i++)
                            {
                                preset_5[i].aPos =
                                    (int)pwMeasParam[i * NC_BULKREAD_PRESET_5.DataSize];
                                preset_5[i].aHWPos =
                                    (int)pwMeasParam[i * NC_BULKREAD_PRESET_5.DataSize + 1];
                                preset_5[i].iPosFollowingErr =
                                    (int)pwMeasParam[i * NC_BULKREAD_PRESET_5.DataSize + 2];
                                preset_5[i].aVel =
                                    (int)pwMeasParam[i * NC_BULKREAD_PRESET_5.DataSize + 3];
                                preset_5[i].aTorque =
                                    (int)pwMeasParam[i * NC_BULKREAD_PRESET_5.DataSize + 4];
                                preset_5[i].ulAxisStatus =
                                    pwMeasParam[i * NC_BULKREAD_PRESET_5.DataSize + 5];
                                preset_5[i].uiInputs =
                                    pwMeasParam[i * NC_BULKREAD_PRESET_5.DataSize + 6];
                                preset_5[i].eOpMode =
                                    (OPM402)(pwMeasParam[i * NC_BULKREAD_PRESET_5.DataSize + 7]);
                                preset_5[i].uiStatusRegister =
                                    pwMeasParam[i * NC_BULKREAD_PRESET_5.DataSize + 8];
                                preset_5[i].uiMcsLimitRegister =
                                    pwMeasParam[i * NC_BULKREAD_PRESET_5.DataSize + 9];
                                // Preset 5 extends the preset 4 layout with four more words at
                                // offsets 10 to 13, in an order that differs from preset 3.
                                preset_5[i].usLastEmcyErrorCode.ulVar =
                                    pwMeasParam[i * NC_BULKREAD_PRESET_5.DataSize + 10];
                                preset_5[i].usControlWord.ulVar =
                                    pwMeasParam[i * NC_BULKREAD_PRESET_5.DataSize + 11];
                                preset_5[i].usStatusWord.ulVar =
                                    pwMeasParam[i * NC_BULKREAD_PRESET_5.DataSize + 12];
                                preset_5[i].ucCommError.ulVar =
                                    pwMeasParam[i * NC_BULKREAD_PRESET_5.DataSize + 13];
                            }
                        }
                        break;
                }
            }
            else
            {
                // Parameter-list mode keeps the words in a new array in the order returned, so
                // ReadResult is replaced on each call and an array handed out earlier is not
                // changed.
                result = new uint[pwMeasParam.Length];
                pwMeasParam.CopyTo(result, 0);            
            }
            return true;
        }
        /// <summary>
        /// Returns the exception kept by the last failing Config or Perform, or null after a
        /// successful Config; check it after either returns false.
        /// </summary>
        public MMCException GetException()
        {
            return mmex;
        }
   }
}
