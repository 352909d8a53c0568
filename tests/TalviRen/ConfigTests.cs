using System.Collections;
using System.IO;
using TalviRen.Config;
using TalviRen.Scripting;
using Xunit;

namespace Tests.TalviRen
{
    public class ConfigTests
    {
        class SiteGroup : SettingsGroup
        {
            public Setting<double> Latitude;
            public Setting<bool> Enabled;
            public SettingsGroup Server;
            public Setting<int> Port;

            public SiteGroup()
            {
                Latitude = Add("Latitude", 33.5);
                Enabled = Add("Enabled", false);
                Server = Add(new SettingsGroup("Server"));
                Port = Server.Add("Port", 8220);
                // This limit is what rejects Server.Port = 70000 in the malformed-lines test.
                Port.Validators.AtMost(65535);
            }
        }

        class ShutterLikeConfig : ConfigurationBase
        {
            public int Port;
            public ShutterLikeConfig(string dir) : base("x.cfg") { DefaultDirectory = dir; }
            public override void LoadDefaultValues() { }
            protected override void GetValues() { Port = GetInt("TcpPort", 2242); }
            protected override void SetValues() { Set("TcpPort", Port); }
        }

        static string TempDir()
        {
            var dir = Path.Combine(Path.GetTempPath(), "talviren-tests", Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void SettingsGroupRoundTripsThroughFileAndTracksChanges()
        {
            var dir = TempDir();
            var saved = new SiteGroup { DefaultDirectory = dir, DefaultFilename = "site.cfg" };
            saved.Latitude.Value = -31.25;
            saved.Port.Value = 9000;
            saved.Save();
            // A nested setting is saved with its group's name as a prefix.
            Assert.Contains("Server.Port = 9000", File.ReadAllText(Path.Combine(dir, "site.cfg")));

            var loaded = new SiteGroup { DefaultDirectory = dir, DefaultFilename = "site.cfg" };
            int changes = 0;
            // Registered before Load, so the values that Load changes are counted.
            var tracker = loaded.SetAndTrackChanges(() => changes++);
            var result = loaded.Load();
            Assert.Equal(-31.25, loaded.Latitude.Value);
            Assert.Equal(9000, (int)loaded.Port);
            Assert.Equal(3, changes); // once at once, then Latitude and Port
            tracker.Unregister();
            loaded.Enabled.Value = true;
            // After Unregister, changes are no longer counted.
            Assert.Equal(3, changes);
            Assert.Equal("", result.GetWarningsAndError(true, false, true));
        }

        [Fact]
        public void NestedSettingHiddenAtItsDefaultLeavesTheSavedFile()
        {
            var dir = TempDir();
            var group = new SiteGroup { DefaultDirectory = dir, DefaultFilename = "site.cfg" };
            // The value is saved once away from its default first, so the second save must remove
            // a line that already exists.
            group.Port.HideIfValueEqualsDefault = true;
            group.Port.Value = 9000;
            group.Save();
            group.Port.Value = 8220;
            group.Save();
            Assert.DoesNotContain("Server.Port", File.ReadAllText(Path.Combine(dir, "site.cfg")));
        }

        [Fact]
        public void MalformedLinesAndBadValuesAreReportedAndDefaulted()
        {
            var group = new SiteGroup();
            var result = group.LoadFromString("no equals sign here\nLatitude = north\nServer.Port = 70000\nUnknown.Key = 1\n");
            string report = result.GetWarningsAndError(false, false, true);
            Assert.Contains("no '=' character", report);
            Assert.Contains("Unable to parse value for keyword: Latitude", report);
            Assert.Contains("Unknown keyword: Unknown.Key", report);
            Assert.Contains("Validation error: Port: Must be at most 65535", report);
            // A value that does not parse leaves the default 33.5.
            Assert.Equal(33.5, group.Latitude.Value);
        }

        [Fact]
        public void ConfigurationBaseLoadsSavesAndRaisesConfigChanged()
        {
            var dir = TempDir();
            var config = new ShutterLikeConfig(dir);
            int changed = 0;
            config.ConfigChanged += () => changed++;
            config.Load();
            // With no file yet, GetValues falls back to its default of 2242.
            Assert.False(config.FileExists);
            Assert.Equal(2242, config.Port);
            config.Port = 4000;
            config.Save();
            var plain = new Configuration(Path.Combine(dir, "x.cfg"));
            plain.Load();
            // The saved int is read back as a double through a plain Configuration.
            Assert.True(plain.HasDouble("TcpPort", out double port));
            Assert.Equal(4000, port);
            // Two changes are counted here, one by Load and one by Save.
            Assert.Equal(2, changed);
        }

        [Fact]
        public void YieldScriptWaitsAndRunsCancelHandlersOnCancel()
        {
            int steps = 0, cancelled = 0;
            YieldScript script = new YieldScript(ctx => Run(ctx));
            IEnumerator Run(YieldScript ctx)
            {
                ctx.AddCancelHandler(() => cancelled++);
                steps++;
                yield return ctx.NextCycle;
                steps++;
                yield return ctx.WaitTime(60);
                steps++;
            }
            // The first Step runs to NextCycle (steps 1), the second to WaitTime (steps 2).
            YieldScript.Step(ref script);
            YieldScript.Step(ref script);
            YieldScript.Step(ref script); // still waiting out the 60 s
            Assert.Equal(2, steps);
            // Kept because Step sets the variable to null once the script has finished.
            var held = script;
            script.Cancel();
            Assert.True(held.IsCancelling && held.IsFinished);
            YieldScript.Step(ref script);
            Assert.Null(script);
            Assert.Equal(1, cancelled);
            // The cancel handler ran once, and the code after the wait never ran.
            Assert.Equal(2, steps);
        }
    }
}
