namespace Class_Digger_PC
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.button = new System.Windows.Forms.Button();
            this.pluginList = new System.Windows.Forms.ListBox();
            this.jarList = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // button
            // 
            this.button.AutoSize = true;
            this.button.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.button.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.button.FlatAppearance.BorderColor = System.Drawing.Color.Silver;
            this.button.FlatAppearance.BorderSize = 3;
            this.button.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(55)))), ((int)(((byte)(55)))));
            this.button.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(70)))), ((int)(((byte)(70)))), ((int)(((byte)(70)))));
            this.button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button.ForeColor = System.Drawing.Color.White;
            this.button.Location = new System.Drawing.Point(0, 229);
            this.button.Name = "button";
            this.button.Size = new System.Drawing.Size(450, 33);
            this.button.TabIndex = 0;
            this.button.Text = "Преобразовать";
            this.button.UseVisualStyleBackColor = false;
            this.button.Click += new System.EventHandler(this.button_Click);
            // 
            // pluginList
            // 
            this.pluginList.AllowDrop = true;
            this.pluginList.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.pluginList.Dock = System.Windows.Forms.DockStyle.Left;
            this.pluginList.ForeColor = System.Drawing.Color.White;
            this.pluginList.FormattingEnabled = true;
            this.pluginList.Items.AddRange(new object[] {
            "Перетащите zip-архив со скриншоттером"});
            this.pluginList.Location = new System.Drawing.Point(0, 0);
            this.pluginList.Name = "pluginList";
            this.pluginList.Size = new System.Drawing.Size(224, 229);
            this.pluginList.TabIndex = 1;
            this.pluginList.DragDrop += new System.Windows.Forms.DragEventHandler(this.pluginList_Drop);
            this.pluginList.DragEnter += new System.Windows.Forms.DragEventHandler(this.pluginList_DragEnter);
            this.pluginList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.pluginList_MouseDoubleClick);
            this.pluginList.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pluginList_MouseDown);
            this.pluginList.MouseEnter += new System.EventHandler(this.pluginList_MouseEnter);
            this.pluginList.MouseLeave += new System.EventHandler(this.pluginList_MouseLeave);
            this.pluginList.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pluginList_MouseUp);
            // 
            // jarList
            // 
            this.jarList.AllowDrop = true;
            this.jarList.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.jarList.Dock = System.Windows.Forms.DockStyle.Right;
            this.jarList.ForeColor = System.Drawing.Color.White;
            this.jarList.FormattingEnabled = true;
            this.jarList.Items.AddRange(new object[] {
            "Перетащите jar-файл"});
            this.jarList.Location = new System.Drawing.Point(226, 0);
            this.jarList.Name = "jarList";
            this.jarList.Size = new System.Drawing.Size(224, 229);
            this.jarList.TabIndex = 2;
            this.jarList.DragDrop += new System.Windows.Forms.DragEventHandler(this.jarList_Drop);
            this.jarList.DragEnter += new System.Windows.Forms.DragEventHandler(this.jarList_DragEnter);
            this.jarList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.jarList_MouseDoubleClick);
            this.jarList.MouseDown += new System.Windows.Forms.MouseEventHandler(this.jarList_MouseDown);
            this.jarList.MouseEnter += new System.EventHandler(this.jarList_MouseEnter);
            this.jarList.MouseLeave += new System.EventHandler(this.jarList_MouseLeave);
            this.jarList.MouseUp += new System.Windows.Forms.MouseEventHandler(this.jarList_MouseUp);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(450, 262);
            this.Controls.Add(this.jarList);
            this.Controls.Add(this.pluginList);
            this.Controls.Add(this.button);
            this.Name = "Form1";
            this.Text = "Class Digger PC by cytaTor";
            this.Resize += new System.EventHandler(this.Form1_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button button;
        private System.Windows.Forms.ListBox pluginList;
        private System.Windows.Forms.ListBox jarList;
    }
}
