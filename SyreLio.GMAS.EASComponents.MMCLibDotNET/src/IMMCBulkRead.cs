/*
 * Contract for reading values from several nodes in one request, with results held as raw words in
 * ReadResult next to a float factor array. Init takes either one of five presets or an explicit
 * list of parameter codes, together with a configuration and the node references. Init, Config and
 * Perform each return a boolean, and GetException hands back an MMCException.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public interface IMMCBulkRead
    {
        NC_BULKREAD_PRESET_1[] Preset_1 { get;}
        NC_BULKREAD_PRESET_2[] Preset_2 { get;}
        NC_BULKREAD_PRESET_3[] Preset_3 { get;}
        NC_BULKREAD_PRESET_4[] Preset_4 { get;}
        NC_BULKREAD_PRESET_5[] Preset_5 { get;}

        NC_BULKREAD_CONFIG_ENUM ConfigEnum { get; }
        NC_BULKREAD_PRESET_ENUM PresetEnum { get; }
        ushort NodesNum { get; }
        int ReadBufSize { get; }
        float[] FloatFactor { get; }
        UInt32[] ReadResult { get; }

        /// <summary>
        /// nodesNumber is passed separately from nodesRefs, so the node count is not taken from the
        /// array length.
        /// </summary>
        bool Init(NC_BULKREAD_PRESET_ENUM bulkreadPresetEnum, NC_BULKREAD_CONFIG_ENUM bulkreadConfigEnum, ushort[] nodesRefs, ushort nodesNumber);
        bool Init(UInt32[] parametersToRead, NC_BULKREAD_CONFIG_ENUM bulkreadConfigEnum, ushort[] nodesRefs, ushort nodesNumber);
        bool Config();
        bool Perform();

        MMCException GetException();
    }
}
