/*
 * Drives Program.Run with scripts held in memory and collects the printed output in a
 * StringWriter. The tests check the echoed commands, the results and the messages around each "> "
 * marker, together with the count of failed commands. They cover a full import, configure, save,
 * clear and open cycle, an import of a CAN network, and open commands that must fail: on a network
 * file that is missing or changed, and on a file holding types no project holds.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using torneTec.FlexRayMM;
using Xunit;

namespace torneTec.FlexRayMM.DataManager.Tests
{
    public class ConsoleStartTests
    {
        private static string Run(string script, out int failed)
        {
            StringWriter output = new StringWriter();
            // Run returns the number of failed commands, and the text printed along the way is
            // read back from the writer.
            failed = Program.Run(new StringReader(script), output);
            return output.ToString();
        }

        [Fact]
        public void ScriptImportsChoosesTheHardwareSavesClearsAndOpensTheProject()
        {
            string network = SampleNode.Sample();
            // A fresh temporary path keeps runs from sharing a project file.
            string project = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prj");

            string output = Run("import " + network + "\n"
                + "supporter SetHardwareType torneTecNode DS1006 DS2210 DS2210_FLEXRAY_4CHN true\n"
                + "show OUT_Engine\n"
                + "supporter AssignSignalToSimulation torneTecNode SI_EngineSpeed OUT_Engine\n"
                + "show FR_EngineStatus network\n"
                + "show FR_EngineStatus\n"
                + "save " + project + "\n"
                + "clear\n"
                + "list ECU node\n"
                + "open " + project + "\n"
                + "show torneTecNode\n"
                + "checker CheckConfigurationConsistency false\n", out int failed);

            Assert.Equal(0, failed);
            // parts[0] holds the output before the "open" command and parts[1] everything after
            // it.
            string[] parts = output.Split("> open ");
            // The marker also matches the first of the two FR_EngineStatus shows, so shows[1]
            // starts with " network" and a newline, while shows[2] starts directly with the
            // newline.
            string[] shows = parts[0].Split("> show FR_EngineStatus");
            Assert.Contains("child ECUSignalInstance SI_Engine", shows[0].Substring(shows[0].IndexOf("> show OUT_Engine")));
            Assert.StartsWith(" network" + Environment.NewLine + "ECUFrame FR_EngineStatus", shows[1]);
            Assert.Contains("  SlotId = 1", shows[1]);
            Assert.Contains("  child ECUSignalInstance SI_EngineSpeed", shows[1]);
            Assert.StartsWith(Environment.NewLine + "HILFrame FR_EngineStatus", shows[2]);
            // After "clear", listing the node's ECU elements no longer prints the HIL node.
            Assert.DoesNotContain("torneTecNode", parts[0].Substring(parts[0].IndexOf("> list ECU node")));
            // Opening the project re-imports the network, and that import's message names the
            // network file.
            Assert.Contains("[SuperImportant] EIDProjectReadImport " + network, parts[1]);
            Assert.Contains("  BoardType = DS1006", parts[1]);
            Assert.Contains("  CCType = DS2210_FLEXRAY_4CHN", parts[1]);
            Assert.Contains("Synchronization task", parts[1]);
            // The last command is the consistency check, so the output ends with its result.
            Assert.EndsWith("True" + Environment.NewLine, output);
        }

        [Fact]
        public void CanNetworkImportRefreshesTheNodeWithoutFlexRayTiming()
        {
            string output = Run("import " + SampleNode.Sample("network_can.xml") + "\nlist ECU node\n", out int failed);

            Assert.Equal(0, failed);
            Assert.Contains(" torneTecNode", output);
        }

        [Fact]
        public void OpenFailsWhenTheFibexFileIsMissingOrNoLongerImports()
        {
            // A copy of the sample lets the test change and delete the network file without
            // touching the sample.
            string network = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            string project = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prj");
            string text = File.ReadAllText(SampleNode.Sample());
            File.WriteAllText(network, text);
            Run("import " + network + "\nsave " + project + "\n", out int failed);
            Assert.Equal(0, failed);

            // Changing a byte length in the copy makes the re-import during "open" fail.
            File.WriteAllText(network, text.Replace("<fx:BYTE-LENGTH>8</fx:BYTE-LENGTH>", "<fx:BYTE-LENGTH>16</fx:BYTE-LENGTH>"));
            string changed = Run("open " + project + "\nlist ECU node\n", out failed);
            Assert.Equal(1, failed);
            Assert.Contains("I880", changed);
            Assert.Contains("error: ArgumentException: Fibex load failed", changed);
            // The failed "open" does not stop the script: the next command is still echoed and
            // prints nothing.
            Assert.EndsWith("> list ECU node" + Environment.NewLine, changed);

            File.Delete(network);
            string missing = Run("open " + project + "\n", out failed);
            Assert.Equal(1, failed);
            // The message ids I880 and ID408_F are checked as they stand; the second one names the
            // missing file.
            Assert.Contains("ID408_F " + network, missing);
            Assert.Contains("error: ArgumentException: Fibex load failed", missing);

            // A file that holds a type no project holds is refused before that type is built.
            using (Stream stream = File.Create(project))
            {
                // Two objects copy the two-part layout of a project file, and StringBuilder is not
                // among the types ProjectBinder accepts.
                new BinaryFormatter().Serialize(stream, new StringBuilder("not a project"));
                new BinaryFormatter().Serialize(stream, new StringBuilder("not a project"));
            }
            string foreign = Run("open " + project + "\n", out failed);
            Assert.Equal(1, failed);
            Assert.Contains("error: SerializationException", foreign);
        }
    }
}
