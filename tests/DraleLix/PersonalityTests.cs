/*
 * Checks how single personality-file XML elements are read into signal metadata, and how the small
 * parameter and error types format their values. Each test builds its input inline, so the
 * expected strings record the parsing rules the code is held to.
 */
using System.Xml;
using DraleLix.Common.EASComponents.Personality;
using DraleLix.Common.EASComponents.Recording;
using Xunit;

namespace Tests.DraleLix
{
    public class PersonalityTests
    {
        /// <summary>
        /// Parses the string and passes its root element to SignalMetaData; malformed XML makes
        /// LoadXml throw before any assertion runs.
        /// </summary>
        static SignalMetaData Signal(string xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            return new SignalMetaData(doc.DocumentElement);
        }

        [Fact]
        public void RecorderSignalIsReadFromPersonalityXml()
        {
            // The assertions expect the unit attribute to replace the last word of Name (Speed CNT
            // gives Speed rpm) and User 2 to map to Expert.
            SignalMetaData s = Signal("<Signal Number=\"12\" Type=\"float\" Size=\"32\" User=\"2\" CAT=\"3\" unit=\"rpm\" Slave_Related=\"1\"><Name>Speed CNT</Name></Signal>");
            Assert.Equal(12, s.SignalId);
            Assert.Equal(3, s.SignalType);
            Assert.Equal("Expert", s.NameUser);
            Assert.Equal("Speed rpm", s.Name);
            Assert.Equal("Speed", s.BaseName);
            Assert.True(s.SlaveRelated);
            Assert.True(s.Equals(s.Clone()));
            Assert.Equal(SignalNumberFormat.Hex64Bits, s.GetHexFormat());   // 32 counted as bytes
        }

        [Fact]
        public void SignalWithoutUserLevelDefaultsToUserAndUnknownTypeToZero()
        {
            // This element has neither a User nor a CAT attribute; the test expects the user level
            // name User and signal type 0.
            SignalMetaData s = Signal("<Signal Number=\"4\" Type=\"bool\" Size=\"1\"><Name>Flag</Name></Signal>");
            Assert.Equal("User", s.NameUser);
            Assert.Equal(0, s.SignalType);
            Assert.Equal(SignalNumberFormat.Hex8Bits, s.GetHexFormat());
        }

        [Fact]
        public void SraParameterNameAndErrorItems()
        {
            // The #x prefix of Index is dropped and SubIndex goes in brackets, so #x6040 and 1
            // give OJ.6040[1].
            Assert.Equal("OJ.6040[1]", new SraParameter { Index = "#x6040", SubIndex = "1" }.ParameterName);
            // ErrorDescription is assigned from a plain string, so it converts implicitly and the
            // test expects no exception attached.
            ErrorDescription e = "Bad personality file";
            Assert.Null(e.exception);
            var item = new ErrorItem(0x5441, "Over current", "Lower the gains");
            Assert.Equal("Lower the gains", item.ErrorResolution);
        }
    }
}
