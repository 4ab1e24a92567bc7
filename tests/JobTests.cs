using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace Class_Digger_PC.Tests
{
    // Each job of ../shared/JOBS.md, driven through Form1's own handlers.
    public class JobTests : IDisposable
    {
        const string Patchable = "AAkeyPressedBB\u0000\u001fjavax/microedition/lcdui/CanvasCC";
        const string Patched = "AAKeyPressedBB\u0000\u0012com/cytator/CanvazCC";
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        private readonly string dir = Path.Combine(Path.GetTempPath(), "cd_" + Guid.NewGuid().ToString("N"));
        private readonly Form1 form = new Form1();

        public JobTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            form.Dispose();
            Directory.Delete(dir, true);
        }

        private object Field(string name)
        {
            return typeof(Form1).GetField(name, Private).GetValue(form);
        }

        private void Call(string handler, EventArgs e)
        {
            typeof(Form1).GetMethod(handler, Private).Invoke(form, new object[] { null, e });
        }

        private void Drop(string handler, params string[] paths)
        {
            Call(handler, new DragEventArgs(new DataObject(DataFormats.FileDrop, paths), 0, 0, 0, DragDropEffects.All, DragDropEffects.None));
        }

        // Writes a zip of name/content pairs and returns its path.
        private string Zip(string name, params string[] entries)
        {
            string path = Path.Combine(dir, name);
            using (ZipOutputStream zip = new ZipOutputStream(File.Create(path)))
            {
                for (int i = 0; i < entries.Length; i += 2)
                {
                    zip.PutNextEntry(new ZipEntry(entries[i]));
                    byte[] data = Encoding.ASCII.GetBytes(entries[i + 1]);
                    zip.Write(data, 0, data.Length);
                }
            }
            return path;
        }

        private static string Read(ZipFile zip, string entry)
        {
            using (StreamReader reader = new StreamReader(zip.GetInputStream(zip.GetEntry(entry)), Encoding.ASCII))
                return reader.ReadToEnd();
        }

        [Fact]
        public void Start_ShowsIconListsAndButton_AndKeepsListsAtHalfTheButton()
        {
            Icon icon = (Icon)typeof(Form1).Assembly.GetType("Class_Digger_PC.Properties.Resources")
                .GetProperty("icon", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            ListBox jarList = (ListBox)Field("jarList");
            ListBox pluginList = (ListBox)Field("pluginList");
            Button button = (Button)Field("button");

            MemoryStream expected = new MemoryStream(), actual = new MemoryStream();
            icon.Save(expected);
            form.Icon.Save(actual);
            Assert.Equal(expected.ToArray(), actual.ToArray());
            Assert.Equal("Перетащите jar-файл", jarList.Items[0]);
            Assert.Equal("Перетащите zip-архив со скриншоттером", pluginList.Items[0]);
            Assert.Equal("Преобразовать", button.Text);

            form.Width = 700;
            Assert.Equal(button.Width / 2 - 1, jarList.Width);
            Assert.Equal(button.Width / 2 - 1, pluginList.Width);

            typeof(ListBox).GetMethod("OnMouseEnter", Private).Invoke(jarList, new object[] { EventArgs.Empty });
            Assert.Equal(Color.FromArgb(70, 70, 70), jarList.BackColor);
        }

        [Fact]
        public void AddGames_AddsJarsByFileName_IgnoresOtherFiles()
        {
            string game = Zip("game.jar", "a.txt", "a");
            string text = Zip("notes.txt", "a.txt", "a");

            Drop("jarList_Drop", game, text);

            Assert.Equal(new object[] { "Перетащите jar-файл", "game.jar" }, ((ListBox)Field("jarList")).Items.Cast<object>());
            Assert.Equal(new object[] { null, game }, ((ArrayList)Field("jar")).ToArray());
        }

        [Fact]
        public void AddPlugins_AddsOnlyZipsHoldingCanvaz()
        {
            string good = Zip("ss.zip", "com/cytator/Canvaz.class", "x");
            string other = Zip("other.zip", "com/other/Canvaz.class", "x");
            string notZip = Zip("ss.jar", "com/cytator/Canvaz.class", "x");

            Drop("pluginList_Drop", good, other, notZip);

            Assert.Equal(new object[] { "Перетащите zip-архив со скриншоттером", "ss.zip" }, ((ListBox)Field("pluginList")).Items.Cast<object>());
            Assert.Equal(new object[] { null, good }, ((ArrayList)Field("plg")).ToArray());
        }

        [Fact]
        public void Remove_DoubleClickRemovesSelectedItem_ButNeverTheHint()
        {
            string a = Zip("a.jar", "a.txt", "a");
            string b = Zip("b.jar", "a.txt", "a");
            string ss = Zip("ss.zip", "com/cytator/Canvaz.class", "x");
            Drop("jarList_Drop", a, b);
            Drop("pluginList_Drop", ss);
            ListBox jarList = (ListBox)Field("jarList");
            ListBox pluginList = (ListBox)Field("pluginList");

            jarList.SelectedIndex = 1;
            Call("jarList_MouseDoubleClick", null);
            pluginList.SelectedIndex = 1;
            Call("pluginList_MouseDoubleClick", null);
            Assert.Equal(new object[] { "Перетащите jar-файл", "b.jar" }, jarList.Items.Cast<object>());
            Assert.Equal(new object[] { null, b }, ((ArrayList)Field("jar")).ToArray());
            Assert.Single(pluginList.Items);
            Assert.Equal(new object[] { null }, ((ArrayList)Field("plg")).ToArray());

            jarList.SelectedIndex = 0;
            Call("jarList_MouseDoubleClick", null);
            pluginList.SelectedIndex = 0;
            Call("pluginList_MouseDoubleClick", null);
            Assert.Equal(2, jarList.Items.Count);
            Assert.Single(pluginList.Items);
        }

        [Fact]
        public void ProcessWithoutPlugins_WritesOnlyPatchedClassesBesideTheJar()
        {
            string game = Zip("game.jar", "g/A.class", Patchable, "g/B.class", "plain", "res.txt", "r");
            Drop("jarList_Drop", game);

            Call("button_Click", EventArgs.Empty);

            byte[] patched = File.ReadAllBytes(Path.Combine(dir, "game", "g", "A.class"));
            Assert.Equal(Encoding.ASCII.GetBytes(Patched), patched);
            Assert.Equal(Patchable.Length - 13, patched.Length);
            Assert.Equal(new[] { Path.Combine(dir, "game", "g", "A.class") }, Directory.GetFiles(Path.Combine(dir, "game"), "*", SearchOption.AllDirectories));
            Assert.Single(((ListBox)Field("jarList")).Items);
            Assert.Single((ArrayList)Field("jar"));
        }

        [Fact]
        public void ProcessWithPlugins_BuildsOneJarPerPlugin_WithManifestLine()
        {
            const string line = "MIDlet-Delete-Confirm: ScreenShotter added by ClassDigger PC: http://cytator.example";
            string game = Zip("game.jar", "META-INF/MANIFEST.MF", "Manifest-Version: 1.0\nMIDlet-Name: G\nMIDlet-Vendor: V\n",
                "g/A.class", Patchable, "g/B.class", "plain", "res.txt", "r");
            string old = Zip("old.jar", "META-INF/MANIFEST.MF", "Manifest-Version: 1.0\nMIDlet-Name: G\nMIDlet-Vendor: V\nMIDlet-Delete-Confirm: Sure?\n",
                "g/A.class", Patchable);
            string plain = Zip("plain.jar", "g/B.class", "plain");
            Drop("jarList_Drop", game, old, plain);
            Drop("pluginList_Drop", Zip("ss.zip", "com/cytator/Canvaz.class", "canvaz"));
            string mine = Path.Combine(dir, "game", "mine.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(mine));
            File.WriteAllText(mine, "user's own file");
            string[] temp = Directory.GetDirectories(Path.GetTempPath());

            Call("button_Click", EventArgs.Empty);

            using (ZipFile jar = new ZipFile(Path.Combine(dir, "ssjar_out", "game_1.jar")))
            {
                Assert.Equal("canvaz", Read(jar, "com/cytator/Canvaz.class"));
                Assert.Equal(Patched, Read(jar, "g/A.class"));
                Assert.Equal("plain", Read(jar, "g/B.class"));
                Assert.Equal("r", Read(jar, "res.txt"));
                Assert.Equal("Manifest-Version: 1.0\nMIDlet-Name: G\n" + line + "\nMIDlet-Vendor: V\n", Read(jar, "META-INF/MANIFEST.MF").Replace("\r", ""));
            }
            using (ZipFile jar = new ZipFile(Path.Combine(dir, "ssjar_out", "old_1.jar")))
                Assert.Equal("Manifest-Version: 1.0\nMIDlet-Name: G\nMIDlet-Vendor: V\n" + line + "\n", Read(jar, "META-INF/MANIFEST.MF").Replace("\r", ""));
            Assert.Equal(new[] { "game_1.jar", "old_1.jar" }, Directory.GetFiles(Path.Combine(dir, "ssjar_out")).Select(Path.GetFileName).OrderBy(n => n));
            Assert.Equal(new[] { "game", "ssjar_out" }, Directory.GetDirectories(dir).Select(Path.GetFileName).OrderBy(n => n));
            Assert.Equal(new[] { mine }, Directory.GetFiles(Path.Combine(dir, "game"), "*", SearchOption.AllDirectories));
            Assert.Equal(temp.OrderBy(n => n), Directory.GetDirectories(Path.GetTempPath()).OrderBy(n => n));
            Assert.Single(((ListBox)Field("jarList")).Items);
        }
    }
}
