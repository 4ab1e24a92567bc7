using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace Class_Digger_PC
{
    public partial class Form1 : Form
    {
        private ArrayList jar;
        private ArrayList plg;
        private bool chMF = true;
        public Form1()
        {
            InitializeComponent();
            Icon = Properties.Resources.icon;
            jar = new ArrayList();
            jar.Add(null);
            plg = new ArrayList();
            plg.Add(null);

            if (File.Exists(Application.StartupPath + "\\key.in")) chMF = false;
        }

        private void Form1_Resize(object sender, EventArgs e)
        {
            pluginList.Width = jarList.Width = button.Width / 2-1;
        }

        private void jarList_Drop(object sender, DragEventArgs e)
        {
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop, true);
            foreach (string file in files)
            {
                if (file.Substring(file.LastIndexOf('.') + 1).ToLower().Equals("jar"))
                {
                    jarList.Items.Add(file.Substring(1+file.LastIndexOf(Path.DirectorySeparatorChar)));
                    jar.Add(file);
                }
            }
        }

        private void jarList_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.All : DragDropEffects.None;
        }

        private void pluginList_Drop(object sender, DragEventArgs e)
        {
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop, true);
            foreach (string file in files)
            {
                if (file.Substring(file.LastIndexOf('.') + 1).ToLower().Equals("zip") && checkZip(file))
                {
                    pluginList.Items.Add(file.Substring(1+file.LastIndexOf(Path.DirectorySeparatorChar)));
                    plg.Add(file);
                }
            }
        }

        private void pluginList_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.All : DragDropEffects.None;
        }

        private void pluginList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (pluginList.SelectedIndex > 0)
            {
                plg.RemoveAt(pluginList.SelectedIndex);
                pluginList.Items.Remove(pluginList.SelectedItem);
            }
        }

        private void jarList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (jarList.SelectedIndex > 0)
            {
                jar.RemoveAt(jarList.SelectedIndex);
                jarList.Items.Remove(jarList.SelectedItem);
            }
        }

        private void button_Click(object sender, EventArgs e)
        {
            int j = jar.Count;
            int p = plg.Count;
            if (j > 1)
            {
                if (p > 1)
                {
                    while (jarList.Items.Count > 1)
                    {
                        jarProcess(jar[1].ToString(), plg);
                        jarList.Items.Remove(jarList.Items[1]);
                        jar.RemoveAt(1);
                    }
                    return;
                }
                while (jarList.Items.Count > 1)
                {
                    jarProcess(jar[1].ToString());
                    jarList.Items.Remove(jarList.Items[1]);
                    jar.RemoveAt(1);
                }
            }
        }

        private bool checkZip(string strfile)
        {
            try
            {
                using (ZipFile zip = new ZipFile(strfile))
                if (zip.FindEntry("com/cytator/Canvaz.class", false) >= 0) return true;
                else return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void jarProcess(string strfile)
        {
            try
            {
                string filename = strfile.Substring(1+strfile.LastIndexOf(Path.DirectorySeparatorChar));
                string path = strfile.Substring(0, strfile.LastIndexOf(Path.DirectorySeparatorChar)) + "\\" + filename.Substring(0, filename.LastIndexOf("."));

                if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                
                using FileStream f_in = File.Open(strfile, FileMode.Open);
                ZipInputStream zip = new ZipInputStream(f_in);

                ZipEntry entry;
                FileStream f_out = null;
                while ((entry = zip.GetNextEntry()) != null)
                {
                    if (entry.IsDirectory) continue;
                    string name = entry.Name;
                    if (name.EndsWith(".class"))
                    {
                        //read
                        byte[] buffer = new byte[4096];
                        int size = -1;
                        MemoryStream mem = new MemoryStream(8192);
                        while ((size = zip.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            mem.Write(buffer, 0, size);
                        }
                        mem.Position = 0;
                        BinaryReader dis = new BinaryReader(mem);
                        byte[] buf = isIn(dis);
                        dis.Close();
                        mem.Close();
                        if (buf != null && isInside(path, path + "/" + name))
                        {
                            write(path);
                            if (name.IndexOf('/') > 0)
                            {
                                string[] tmppac = name.Split(new char[] { '/' });
                                string pac = "/";
                                for (int i = 0; i < tmppac.Length - 1; i++)
                                {
                                    pac += tmppac[i] + "/";
                                    if (isInside(path, path + pac)) write(path + pac);
                                }
                            }
                            //write
                            f_out = write(path + "/" + name);
                            f_out.Write(buf, 0, buf.Length);
                            f_out.Flush();
                            f_out.Close();
                        }
                    }
                }
                zip.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void jarProcess(string strfile, ArrayList plg)
        {
            try
            {
                string filename = strfile.Substring(1+strfile.LastIndexOf(Path.DirectorySeparatorChar));
                string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

                if (!Directory.Exists(path)) Directory.CreateDirectory(path);

                FastZip zip = new FastZip();
                zip.CreateEmptyDirectories = true;
                zip.ExtractZip(strfile, path, "");

                using FileStream f_in = File.Open(strfile, FileMode.Open);
                ZipInputStream z = new ZipInputStream(f_in);

                ZipEntry entry;
                FileStream f_out = null;
                int num = 0;
                while ((entry = z.GetNextEntry()) != null)
                {
                    if (entry.IsDirectory) continue;
                    string name = entry.Name;
                    if (name.EndsWith(".class"))
                    {
                        //read
                        byte[] buffer = new byte[4096];
                        int size = -1;
                        MemoryStream mem = new MemoryStream(8192);
                        while ((size = z.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            mem.Write(buffer, 0, size);
                        }
                        mem.Position = 0;
                        BinaryReader dis = new BinaryReader(mem);
                        byte[] buf = isIn(dis);
                        dis.Close();
                        mem.Close();
                        if (buf != null && isInside(path, path + "/" + name))
                        {
                            write(path);
                            if (name.IndexOf('/') > 0)
                            {
                                string[] tmppac = name.Split(new char[] { '/' });
                                string pac = "/";
                                for (int i = 0; i < tmppac.Length - 1; i++)
                                {
                                    pac += tmppac[i] + "/";
                                    if (isInside(path, path + pac)) write(path + pac);
                                }
                            }
                            //write
                            f_out = write(path + "/" + name);
                            f_out.Write(buf, 0, buf.Length);
                            f_out.Flush();
                            f_out.Close();
                            num++;
                        }
                    }
                }
                z.Close();

                if (num > 0)
                {
                    if (chMF) changeMeta(path);

                    for (int i = 1; i < plg.Count; i++)
                    {
                        string zipplg = plg[i].ToString();
                        zip.ExtractZip(zipplg, path+"_"+i, "");
                        DirectoryCopy(path, path+"_"+i, true);

                        string outsspath = strfile.Substring(0, strfile.LastIndexOf(Path.DirectorySeparatorChar)) + "\\ssjar_out\\";
                        if (!Directory.Exists(outsspath)) Directory.CreateDirectory(outsspath);

                        zip.CreateZip(outsspath + filename.Substring(0, filename.LastIndexOf("."))+"_"+i+".jar", 
                            path+"_"+i, true, "");

                        Directory.Delete(path+"_"+i, true);
                    }
                }
                Directory.Delete(path, true);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void changeMeta(string path)
        {
            try
            {
                string strmf=path+"\\META-INF\\MANIFEST.MF";
                if (!File.Exists(strmf)) return;
                using StreamReader mf=new StreamReader(strmf);
                ArrayList arl=new ArrayList();
                bool ok=true;
                bool isfl=false;
                string nam;
                while (ok)
                {
                    try
                    {
                        nam=mf.ReadLine();
                        if(nam.ToLower().StartsWith("midlet-delete-confirm"))
                        {
                            nam = "MIDlet-Delete-Confirm: ScreenShotter added by ClassDigger PC: http://cytator.example";
                            isfl = true;
                        }
                        if(nam!=null)arl.Add(nam);
                    }
                    catch(Exception)
                    {
                        ok=false;
                    }
                }
                if(!isfl)arl.Insert(2,"MIDlet-Delete-Confirm: ScreenShotter added by ClassDigger PC: http://cytator.example");

                string[] str = new string[arl.Count];
                arl.CopyTo(str);
                mf.Close();

                StreamWriter newmf = new StreamWriter(strmf);
                for(int i=0;i<str.Length;i++)
                    newmf.WriteLine(str[i]);
                newmf.Flush();
                newmf.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private FileStream write(string path)
        {
            try
            {
                if(path.EndsWith("/")||path.EndsWith("\\"))
                {
                    if(!Directory.Exists(path.Replace('/','\\')))Directory.CreateDirectory(path.Replace('/','\\'));
                    return null;
                }
                return File.Open(path.Replace('/','\\'), FileMode.Create);
            }
            catch(Exception)
            {
                return null;
            }
        }

        private bool isInside(string basePath, string target)
        {
            try
            {
                string root = Path.GetFullPath(basePath.Replace('/', '\\')).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string full = Path.GetFullPath(target.Replace('/', '\\'));
                return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private byte[] isIn(BinaryReader dis)
        {
            try
            {
                byte[] kP = new byte[]{
										107,101,121,80,114,101,115,115,101,100//keyPressed
								};
                byte[] in1 = new byte[dis.BaseStream.Length];
                dis.Read(in1, 0, in1.Length);
                int ifl = 0;
                int ifi = 0;
                bool ok = false;
                for (int i=0;i<=in1.Length-kP.Length;i++)
                {
                    ifl=0;
                    if (in1[i]==kP[0])
                    {
                        for (int j=0;j<kP.Length;j++)
                        {
                            if (in1[i+j]!=kP[j])break;
                            ifl++;
                        }
                    }
                    if (ifl==kP.Length)
                    {
                        ifi=i;
                        in1[i]=75;//K
                        ok = true;
                        break;
                    }
                }
                if (!ok) return null;

                ok = false;
                ifl = 0;
                ifi = 0;
                byte[] zamena = new byte[]{
										99,111,109,47,99,121,116,97,116,111,114,47,67,97,110,118,97,122//com.cytator.Canvaz
								};
                byte[] poisk = new byte[]{
										106,97,118,97,120,47,109,105,99,114,111,101,100,105,116,105,111,110,47,108,99,100,117,105,47,67,97,110,118,97,115//javax.microedition.lcdui.Canvas
								};
                for (int i=0;i<=in1.Length-poisk.Length;i++)
                {
                    ifl=0;
                    if (in1[i]==poisk[0])
                    {
                        for (int j=0;j<poisk.Length;j++)
                        {
                            if (in1[i+j]!=poisk[j])break;
                            ifl++;
                        }
                    }
                    if (ifl==poisk.Length)
                    {
                        ifi=i;
                        try
                        {
                            byte[] replaced=new byte[in1.Length-(poisk.Length-zamena.Length)];
                            for(int n=0;n<ifi-1;n++)replaced[n]=in1[n];
                            replaced[ifi-1]=(byte)zamena.Length;
                            for(int n=0;n<zamena.Length;n++)replaced[ifi+n]=zamena[n];
                            for(int n=0;n<in1.Length-i-poisk.Length;n++)replaced[ifi+n+zamena.Length]=in1[ifi+poisk.Length+n];
                            return replaced;
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return null;
            }
        }

        private void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
        {
        	DirectoryInfo dir = new DirectoryInfo(sourceDirName);
            DirectoryInfo[] dirs = dir.GetDirectories();
        	
        	if (!Directory.Exists(destDirName))
            {
            		Directory.CreateDirectory(destDirName);
            }
        	
            FileInfo[] files = dir.GetFiles();
        	foreach (FileInfo file in files)
            {
        		string temppath = Path.Combine(destDirName, file.Name);
                file.CopyTo(temppath, true);
            }
        	
            if (copySubDirs)
            {
        		foreach (DirectoryInfo subdir in dirs)
                {
        			string temppath = Path.Combine(destDirName, subdir.Name);
                    DirectoryCopy(subdir.FullName, temppath, copySubDirs);
                }
            }
        }

        private void jarList_MouseEnter(object sender, EventArgs e)
        {
            jarList.BackColor = System.Drawing.Color.FromArgb(70, 70, 70);
        }

        private void pluginList_MouseEnter(object sender, EventArgs e)
        {
            pluginList.BackColor = System.Drawing.Color.FromArgb(70, 70, 70);
        }

        private void jarList_MouseLeave(object sender, EventArgs e)
        {
            jarList.BackColor = System.Drawing.Color.FromArgb(64, 64, 64);
        }

        private void pluginList_MouseLeave(object sender, EventArgs e)
        {
            pluginList.BackColor = System.Drawing.Color.FromArgb(64, 64, 64);
        }

        private void jarList_MouseDown(object sender, MouseEventArgs e)
        {
            jarList.BackColor = System.Drawing.Color.FromArgb(55, 55, 55);
        }

        private void jarList_MouseUp(object sender, MouseEventArgs e)
        {
            jarList.BackColor = System.Drawing.Color.FromArgb(70, 70, 70);
        }

        private void pluginList_MouseDown(object sender, MouseEventArgs e)
        {
            pluginList.BackColor = System.Drawing.Color.FromArgb(55, 55, 55);
        }

        private void pluginList_MouseUp(object sender, MouseEventArgs e)
        {
            pluginList.BackColor = System.Drawing.Color.FromArgb(70, 70, 70);
        }
    }
    
    
}
