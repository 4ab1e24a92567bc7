namespace Class_Digger_WPF {
    
    
    /// <summary>
    /// MainWindow
    /// </summary>
    public partial class MainWindow : System.Windows.Window {
        
        private System.Collections.ArrayList jar;
        private System.Collections.ArrayList plg;
        
        public MainWindow() {
            InitializeComponent();
            jar = new System.Collections.ArrayList();
            jar.Add(null);
            plg = new System.Collections.ArrayList();
            plg.Add(null);
        }
        
        private void jarList_Drop(object sender, System.Windows.DragEventArgs e) {
            string[] s = (string [])e.Data.GetData(System.Windows.DataFormats.FileDrop, true);
            for(int i = 0; i < s.Length; i++) {
                if(s[i].Substring(s[i].LastIndexOf('.') + 1).ToLower().Equals("jar")) {
                    System.Windows.Controls.ListBoxItem item = new System.Windows.Controls.ListBoxItem();
                    item.Content = s[i].Substring(1 + s[i].LastIndexOf("\\"));
                    item.Effect = jarItem.Effect;
                    item.Background = jarItem.Background;
                    item.HorizontalAlignment = jarItem.HorizontalAlignment;
                    jarList.Items.Add(item);
                    jar.Add(s[i]);
                }
            }
        }
        
        private void jarList_DragEnter(object sender, System.Windows.DragEventArgs e) {
            e.Effects = e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop) ? System.Windows.DragDropEffects.Copy | System.Windows.DragDropEffects.Scroll : System.Windows.DragDropEffects.None;
        }
        
        private void pluginList_Drop(object sender, System.Windows.DragEventArgs e) {
            string[] s = (string [])e.Data.GetData(System.Windows.DataFormats.FileDrop, true);
            for(int i = 0; i < s.Length; i++) {
                if(s[i].Substring(s[i].LastIndexOf('.') + 1).ToLower().Equals("zip")) {
                    if(checkZip(s[i]))
                    {
                        System.Windows.Controls.ListBoxItem item = new System.Windows.Controls.ListBoxItem();
                        item.Content = s[i].Substring(1 + s[i].LastIndexOf("\\"));
                        item.Effect = plgItem.Effect;
                        item.Background = plgItem.Background;
                        item.HorizontalAlignment = plgItem.HorizontalAlignment;
                        pluginList.Items.Add(item);
                        plg.Add(s[i]);
                    }
                }
            }
        }
        
        private void pluginList_DragEnter(object sender, System.Windows.DragEventArgs e) {
            e.Effects = e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop) ? System.Windows.DragDropEffects.Copy | System.Windows.DragDropEffects.Scroll : System.Windows.DragDropEffects.None;
        }
        
        /// <summary>
        /// Удаление плагина из списка
        /// </summary>
        private void pluginList_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            if(pluginList.SelectedIndex > 0) {
                plg.RemoveAt(pluginList.SelectedIndex);
                pluginList.Items.Remove(pluginList.SelectedItem);
            }
        }
        
        /// <summary>
        /// Удаление jar-файла из списка
        /// </summary>
        private void jarList_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            if(jarList.SelectedIndex > 0) {
                jar.RemoveAt(jarList.SelectedIndex);
                jarList.Items.Remove(jarList.SelectedItem);
            }
        }
        
        private void button_Click(object sender, System.Windows.RoutedEventArgs e) {
            int jarListSize = jar.Count;
            int plgListSize = plg.Count;
            if(jarListSize > 1) {
                if(plgListSize > 1)
                {
                    while(jarList.Items.Count > 1)
                    {
                        jarProcess(jar[1].ToString(), plg);
                        jarList.Items.Remove(jarList.Items[1]);
                        jar.RemoveAt(1);
                    }
                }
                else
                {
                    while(jarList.Items.Count > 1)
                    {
                        jarProcess(jar[1].ToString());
                        jarList.Items.Remove(jarList.Items[1]);
                        jar.RemoveAt(1);
                    }
                }
            }
        }
        
        /// <summary>
        /// Проверяет архив на наличие нужного плагина
        /// </summary>
        private bool checkZip(string strfile) {
            try {
                using(ICSharpCode.SharpZipLib.Zip.ZipFile zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(strfile))
                return zip.FindEntry("com/cytator/Canvaz.class", false) >= 0;
            } catch(System.Exception) {
                return false;
            }
        }
        
        private void jarProcess(string strfile) {
            try {
                string filename = strfile.Substring(1 + strfile.LastIndexOf("\\"));
                string destdir = strfile.Substring(0, strfile.LastIndexOf("\\")) + "\\" + filename.Substring(0, filename.LastIndexOf("."));
                if(!System.IO.Directory.Exists(destdir)) {
                    System.IO.Directory.CreateDirectory(destdir);
                }
                using System.IO.FileStream fis = System.IO.File.Open(strfile, System.IO.FileMode.Open);
                ICSharpCode.SharpZipLib.Zip.ZipInputStream zipInputStream = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(fis);
                ICSharpCode.SharpZipLib.Zip.ZipEntry entry = null;
                System.IO.FileStream fos = null;
                while((entry = zipInputStream.GetNextEntry()) != null) {
                    if(!entry.IsDirectory) {
                        string name = entry.Name;
                        if(name.EndsWith(".class")) {
                            byte[] data = new byte[4096];
                            int count = -1;
                            System.IO.MemoryStream bytestream = new System.IO.MemoryStream(8192);
                            while((count = zipInputStream.Read(data, 0, data.Length)) > 0) {
                                bytestream.Write(data, 0, count);
                            }
                            bytestream.Position = 0;
                            System.IO.BinaryReader sr = new System.IO.BinaryReader(bytestream);
                            byte[] sdata = isIn(sr);
                            sr.Close();
                            bytestream.Close();
                            if(sdata != null) {
                                // create dirs
                                write(destdir);
                                if(name.IndexOf('/') > 0) {
                                    string[] sname = name.Split('/');
                                    string t = "/";
                                    for(int q = 0; q < sname.Length - 1; q++) {
                                        t = t + sname[q] + "/";
                                        write(destdir + t);
                                    }
                                }
                                // files
                                fos = write(destdir + "/" + name);
                                fos.Write(sdata, 0, sdata.Length);
                                fos.Flush();
                                fos.Close();
                            }
                        }
                    }
                }
                zipInputStream.Close();
            } catch(System.Exception ex) {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        
        private void jarProcess(string strfile, System.Collections.ArrayList plg) {
            try {
                string filename = strfile.Substring(1 + strfile.LastIndexOf("\\"));
                string destdir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName());
                string outputdir = strfile.Substring(0, strfile.LastIndexOf("\\")) + "\\ssjar_out\\";
                if(!System.IO.Directory.Exists(destdir)) {
                    System.IO.Directory.CreateDirectory(destdir);
                }
                ICSharpCode.SharpZipLib.Zip.FastZip fz = new ICSharpCode.SharpZipLib.Zip.FastZip();
                fz.CreateEmptyDirectories = true;
                fz.ExtractZip(strfile, destdir, "" );
                using System.IO.FileStream fis = System.IO.File.Open(strfile, System.IO.FileMode.Open);
                ICSharpCode.SharpZipLib.Zip.ZipInputStream zipInputStream = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(fis);
                int edited = 0;
                ICSharpCode.SharpZipLib.Zip.ZipEntry entry = null;
                System.IO.FileStream fos = null;
                while((entry = zipInputStream.GetNextEntry()) != null) {
                    if(!entry.IsDirectory) {
                        string name = entry.Name;
                        if(name.EndsWith(".class")) {
                            byte[] data = new byte[4096];
                            int count = -1;
                            System.IO.MemoryStream bytestream = new System.IO.MemoryStream(8192);
                            while((count = zipInputStream.Read(data, 0, data.Length)) > 0) {
                                bytestream.Write(data, 0, count);
                            }
                            bytestream.Position = 0;
                            System.IO.BinaryReader sr = new System.IO.BinaryReader(bytestream);
                            byte[] sdata = isIn(sr);
                            sr.Close();
                            bytestream.Close();
                            if(sdata != null) {
                                // create dirs
                                write(destdir);
                                if(name.IndexOf('/') > 0) {
                                    string[] sname = name.Split('/');
                                    string t = "/";
                                    for(int q = 0; q < sname.Length - 1; q++) {
                                        t = t + sname[q] + "/";
                                        write(destdir + t);
                                    }
                                }
                                // files
                                fos = write(destdir + "/" + name);
                                fos.Write(sdata, 0, sdata.Length);
                                fos.Flush();
                                fos.Close();
                                edited++;
                            }
                        }
                    }
                }
                zipInputStream.Close();
                if(edited > 0) {
                    changeMeta(destdir);
                    for(int k = 1; k < plg.Count; k++) {
                        string p = plg[k].ToString();
                        fz.ExtractZip(p, destdir + "_" + k, "");
                        DirectoryCopy(destdir, destdir + "_" + k, true);
                        if(!System.IO.Directory.Exists(outputdir)) {
                            System.IO.Directory.CreateDirectory(outputdir);
                        }
                        fz.CreateZip(outputdir + filename.Substring(0, filename.LastIndexOf(".")) + "_" + k + ".jar", destdir + "_" + k, true, "");
                        System.IO.Directory.Delete(destdir + "_" + k, true);
                    }
                }
                // delete firstfolder
                System.IO.Directory.Delete(destdir, true);
            } catch(System.Exception ex) {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        
        /// <summary>
        /// Заменяет поле Delete Confirm в манифесте
        /// </summary>
        /// <param name="path"></param>
        void changeMeta(string path) {
            try {
                string path2 = path + "\\META-INF\\MANIFEST.MF";
                if(System.IO.File.Exists(path2)) {
                    using System.IO.StreamReader sr = new System.IO.StreamReader(path2);
                    System.Collections.ArrayList list = new System.Collections.ArrayList();
                    bool condition = true;
                    bool finded = false;
                    while(condition) {
                        try {
                            string s = sr.ReadLine();
                            if(s.ToLower().StartsWith("midlet-delete-confirm")) {
                                s = "MIDlet-Delete-Confirm: ScreenShotter added by ClassDigger PC: http://tools.example";
                                finded = true;
                            }
                            if(s != null) {
                                list.Add(s);
                            }
                        } catch(System.Exception) {
                            condition = false;
                        }
                    }
                    if(!finded) {
                        // Вставляем после имени мидлета
                        list.Insert(2, "MIDlet-Delete-Confirm: ScreenShotter added by ClassDigger PC: http://tools.example");
                    }
                    string[] meta = new string[list.Count];
                    list.CopyTo(meta);
                    sr.Close();
                    System.IO.StreamWriter sw = new System.IO.StreamWriter(path2);
                    for(int j = 0; j < meta.Length; j++) {
                        sw.WriteLine(meta[j]);
                    }
                    sw.Flush();
                    sw.Close();
                }
            } catch(System.Exception ex) {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
            
        private System.IO.FileStream write(string path)  {
            try {
                if(path.EndsWith("/") || path.EndsWith("\\")) {
                    if(!System.IO.Directory.Exists(path.Replace('/', '\\'))) {
                        System.IO.Directory.CreateDirectory(path.Replace('/','\\'));
                    }
                    return null;
                }
                return System.IO.File.Open(path.Replace('/','\\'), System.IO.FileMode.Create);
            } catch(System.Exception) {
                return null;
            }
        }
            
        /// <summary>
        /// Заменяет блоки констант
        /// </summary>
        /// <param name="dis"></param>
        private byte[] isIn(System.IO.BinaryReader dis)  {
            try {
                byte[] key = {107,101,121,80,114,101,115,115,101,100};
                byte[] b = new byte[dis.BaseStream.Length];
                dis.Read(b, 0, b.Length);

                int i = 0;
                int pos = 0;
                bool found = false;
                for (i = 0; i <= b.Length - key.Length; i++) {
                    int c = 0;
                    if (b[i] == key[0]) {
                        for (int j = 0; j < key.Length; j++) {
                            if (b[i + j] != key[j]) {
                                break;
                            }
                            c++;
                        }
                    }
                    if (c == key.Length) {
                        pos = i;
                        b[i] = 75;
                        found = true;
                        break;
                    }
                }
                if (!found) {
                    return null;
                }
                found = false;
                i = 0;
                pos = 0;

                byte[] value = {0x63, 0x6f, 0x6d, 0x2f, 0x63, 0x79, 0x74, 0x61, 0x74, 0x6f, 0x72, 0x2f, 0x43, 0x61, 0x6e, 0x76, 0x61, 0x7a};
                byte[] remove = {0x6a, 0x61, 0x76, 0x61, 0x78, 0x2f, 0x6d, 0x69, 0x63, 0x72, 0x6f, 0x65, 0x64, 0x69, 0x74, 0x69, 0x6f, 0x6e, 0x2f, 0x6c, 0x63, 0x64, 0x75, 0x69, 0x2f, 0x43, 0x61, 0x6e, 0x76, 0x61, 0x73};
                for (i = 0; i <= b.Length - remove.Length; i++) {
                    int c = 0;
                    if (b[i] == remove[0]) {
                        for (int j = 0; j < remove.Length; j++) {
                            if (b[i + j] != remove[j]) {
                                break;
                            }
                            c++;
                        }
                    }
                    if (c == remove.Length) {
                        try {
                            pos = i;
                            byte[] replaced = new byte[b.Length - (remove.Length - value.Length)];
                            for (int j = 0; j < pos - 1; j++) {
                                replaced[j] = b[j];
                            }
                            replaced[pos - 1] = (byte)value.Length;
                            for (int j = 0; j < value.Length; j++) {
                                replaced[pos + j] = value[j];
                            }
                            for (int j = 0; j < b.Length - i - remove.Length; j++) {
                                replaced[pos + j + value.Length] = b[pos + remove.Length + j];
                            }
                            return replaced;
                        } catch(System.Exception ex) {
                             System.Windows.MessageBox.Show(ex.Message);
                        }
                    }
                }
                return null;
            } catch(System.Exception e) {
                System.Windows.MessageBox.Show(e.Message);
                return null;
            }
        }
        
        private void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs) {
            // Get the subdirectories for the specified directory.
            System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(sourceDirName);
            System.IO.DirectoryInfo[] dirs = dir.GetDirectories();

            if(!System.IO.Directory.Exists(destDirName)) {
                System.IO.Directory.CreateDirectory(destDirName);
            }

            // Get the files in the directory and copy them to the new location.
            System.IO.FileInfo[] files = dir.GetFiles();
            foreach(System.IO.FileInfo file in files) {
                string temppath = System.IO.Path.Combine(destDirName, file.Name);
                file.CopyTo(temppath, true);
            }

            // If copying subdirectories, copy them and their contents to new location.
            if(copySubDirs) {
                foreach(System.IO.DirectoryInfo subdir in dirs) {
                    string temppath = System.IO.Path.Combine(destDirName, subdir.Name);
                    DirectoryCopy(subdir.FullName, temppath, copySubDirs);
                }
            }
        }
    }
}
